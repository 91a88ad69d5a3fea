/*
 * Adds no members and inherits all behaviour through Content from GenerationItem.
 */
namespace Telretor.Application.Entities
{
    public class Content1_11 : Content
    {
        
    }
}
