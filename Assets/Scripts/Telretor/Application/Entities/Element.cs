/*
 * Base for placeable elements, whose length is 0 unless a subclass overrides it.
 */
namespace Telretor.Application.Entities
{
    public class Element : Entity
    {
        public virtual float GetLength()
        {
            return 0;
        }
    }
}
