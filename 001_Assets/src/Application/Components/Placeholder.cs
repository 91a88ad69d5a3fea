// SoundManager.cs imports this namespace; none of its names is used yet.
namespace Telretor.Application.Components
{
	internal static class Placeholder
	{
	}
}
