/*
 * Runs the host through its start: the Preloader, then the tutorial menu on a first run or the
 * plain menu once the tutorial is done. A tap starts the race, and it does so also with a script
 * piped in with Windows line ends.
 */
using Xunit;

namespace Tests
{
    // The start through the host program.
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

        [Fact]
        public void LaterRunAfterTheTutorialSkipsIt()
        {
            using var host = new Host();
            // Holding down for 90 s rides the whole tutorial race, and the second run on the same
            // Host starts from the prefs it saved.
            host.Run("ground", "wait 3", "down", "wait 90", "up", "wait 5");
            Assert.Equal(0, host.Prefs()["levels.tutorial"].GetValue<int>());
            string output = host.Run("wait 3", "state");
            Assert.DoesNotContain("state: MenuTutorial", output);
            Assert.Contains("state: Menu\n", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void TapOnTheControlStartsTheRace()
        {
            using var host = new Host();
            string output = host.Run("wait 0.3", "tap", "wait 3", "tap", "wait 1");
            // The text before the Preloader hides covers the tap at 0.3 s, so no Game state may
            // appear there.
            Assert.DoesNotContain("state: Game", output.Split("hide: Preloader")[0]); // locked while the Preloader fades
            Assert.Contains("state: Game", output);
            Assert.Contains("show: Game", output);
            Assert.DoesNotContain("Exception", output);
            using var piped = new Host();
            Assert.Contains("state: Game", piped.Pipe("wait 3\r\ntap\r\nwait 1\r\n")); // a script with Windows line ends
        }
    }
}
