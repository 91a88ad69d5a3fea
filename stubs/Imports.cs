// Stand-in for namespaces that this code only imports and never uses: Coffee.UIEffects, Esoteric.UIGradient
// and DG.Tweening.Core. A C# namespace exists only with a type in it, so each holds one unused placeholder.
namespace Coffee.UIEffects
{
    internal static class Placeholder { }
}

namespace Esoteric.UIGradient
{
    internal static class Placeholder { }
}

namespace DG.Tweening.Core
{
    internal static class Placeholder { }
}
