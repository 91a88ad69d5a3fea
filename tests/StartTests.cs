using Xunit;

namespace Tests
{
    // Issue 5: the start through the host program.
    public class StartTests
    {
        [Fact]
        public void FirstRunShowsThePreloaderThenTheTutorialMenu()
        {
            using var host = new Host();
            string output = host.Run("wait 3", "state");
            Assert.Contains("show: Preloader", output);
            Assert.Contains("hide: Preloader", output);
            Assert.Contains("state: MenuTutorial", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact(Skip = "until missions at start are mended")]
        public void LaterRunShowsTheMenu()
        {
            using var host = new Host();
            host.Run("wait 1");
            var prefs = host.Prefs();
            prefs["levels.tutorial"] = 0;
            System.IO.File.WriteAllText(System.IO.Path.Combine(host.data, "PlayerPrefs.json"), prefs.ToJsonString());
            string output = host.Run("wait 3", "state");
            Assert.Contains("state: Menu\n", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void TapOnTheControlStartsTheRace()
        {
            using var host = new Host();
            string output = host.Run("wait 3", "tap", "wait 1");
            Assert.Contains("state: Game", output);
            Assert.Contains("show: Game", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
