/*
 * Declares an empty Result enum and nothing else.
 */
namespace Telretor.Platform
{
    public static class Share
    {
        public enum Result { }
    }
}
