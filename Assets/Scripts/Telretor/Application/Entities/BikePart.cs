/*
 * A bike piece that is an Entity with no added members.
 */
namespace Telretor.Application.Entities
{
	public class BikePart : Entity
	{
	}
}
