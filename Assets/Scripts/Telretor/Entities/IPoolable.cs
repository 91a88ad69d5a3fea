/*
 * Marker interface with no members; the audio Node implements it.
 */
namespace Telretor.Entities
{
    public interface IPoolable
    {
    }
}
