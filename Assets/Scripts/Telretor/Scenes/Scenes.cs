namespace Telretor.Scenes.Game.Entities
{
    // The game imports this namespace; nothing in it is used.
    internal static class Placeholder
    {
    }
}
