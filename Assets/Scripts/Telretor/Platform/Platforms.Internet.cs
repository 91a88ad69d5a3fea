/*
 * Reports connectivity from a development settings value instead of checking the network.
 */
namespace Telretor.Platform
{
    public static class Internet
    {
        public enum Type { None, Wifi }

        public static Type Status()
        {
            return Settings.development.internetType;
        }
    }
}
