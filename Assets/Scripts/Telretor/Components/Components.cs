namespace Telretor.Components
{
    // The game imports this namespace; nothing in it is used.
    internal static class Placeholder
    {
    }
}
