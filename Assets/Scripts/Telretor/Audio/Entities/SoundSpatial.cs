/*
 * Sound subtype with no members of its own; only its type sets it apart.
 */
namespace Telretor.Audio.Entities
{
    public class SoundSpatial : Sound
    {
    }
}
