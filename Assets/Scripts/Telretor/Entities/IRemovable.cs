/*
 * Marker interface with no members; it adds no behaviour by itself.
 */
namespace Telretor.Entities
{
    public interface IRemovable
    {
    }
}
