namespace Telretor.Application.Components
{
	// SoundManager.cs imports this namespace; nothing in it is used.
	internal static class Placeholder
	{
	}
}
