/*
 * Declares an empty class in the platform namespace, with no members.
 */
namespace Telretor.Platform
{
    public class Internal
    {
        
    }
}
