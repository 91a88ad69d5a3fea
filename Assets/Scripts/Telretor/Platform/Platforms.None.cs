namespace Telretor.Platform
{
    // No ad provider: nothing is available and nothing shows.
    public class None : Provider
    {
    }
}
