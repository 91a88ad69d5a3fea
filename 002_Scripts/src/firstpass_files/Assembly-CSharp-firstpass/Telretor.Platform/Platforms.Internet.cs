namespace Telretor.Platform
{
    public static class Internet
    {
        public enum Type { None, Wifi, Mobile }

        public static Type Status()
        {
            return Settings.development.internetType;
        }
    }
}
