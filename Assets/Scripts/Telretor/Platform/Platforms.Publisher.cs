/*
 * Holds only the enum of publisher kinds.
 */
namespace Telretor
{
    public static class Publisher
    {
        public enum Type { Telretor, Ketchapp }
    }
}
