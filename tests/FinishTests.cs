/*
 * Checks the finish of a won race, a lost race and the level-three gift. FinishTests runs the game
 * through a Host, with scene art and a scripted race. FinishRuleTests calls the managers
 * in-process. Each FinishRuleTests instance points persistent data at its own temporary folder and
 * gives the counters fresh values. Dispose deletes the folder and restores the captured values and
 * platform settings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telretor.Application.Managers;
using Telretor.Managers;
using Xunit;
using AppEvents = Telretor.Application.Events;
using PlatformSettings = Telretor.Platform.Settings;

namespace Tests
{
    // The finish of a won race, of a lost race and the gift, through the host.
    public class FinishTests
    {
        // Scene art: a ramp (its flip pays coins) and boost platforms that carry the rider past the bots.
        static readonly string[] Ramp = Enumerable.Range(0, 16).Select(i => $"box Ground {30 + i} {16 - i} {(i + 1) * 0.3f}").ToArray();
        /// <summary>
        /// Five boost boxes spaced 50 apart, from 130 to 330. Ramp expands to sixteen boxes, from
        /// "box Ground 30 16 0.3" to "box Ground 45 1 4.8".
        /// </summary>
        static readonly string[] Boosts = { "box BoostPlatform 130 4 0.1", "box BoostPlatform 180 4 0.1", "box BoostPlatform 230 4 0.1", "box BoostPlatform 280 4 0.1", "box BoostPlatform 330 4 0.1" };

        /// <summary>
        /// Writes the prefs, then runs a common opening of ground, a three-second wait, tap, down
        /// and one second. The given parts follow, flattened in order.
        /// </summary>
        static string Race(Host host, string prefs, params IEnumerable<string>[] parts)
        {
            Directory.CreateDirectory(host.data);
            File.WriteAllText(Path.Combine(host.data, "PlayerPrefs.json"), prefs);
            return host.Run(new[] { "ground", "wait 3", "tap", "down", "wait 1" }.Concat(parts.SelectMany(part => part)).ToArray());
        }

        [Fact]
        public void WonRaceOffersAnUnfilledVideoThenCollectsTheCoinsAndGoesToTheNextLevel()
        {
            // The video is only fetched, not filled. Collecting returns to Menu on level 2, with
            // coins equal to the level's coins and no gems.
            using var host = new Host();
            string output = Race(host, "{\"levels.tutorial\":0}", Ramp, Boosts, new[] { "wait 20",
                "press Complete.OnGemsForWatchingVideoClicked", "wait 16", "press Complete.OnCollectButtonClicked", "wait 3", "state" });
            Assert.Contains("state: Complete\n", output);
            Assert.Contains("show: Complete", output);
            Assert.Contains("Ironsource.FetchVideo", output);
            Assert.EndsWith("state: Menu\n", output);
            Assert.Contains("Ironsource.HideSquare", output.Split("show: Complete")[1]); // the collect hides the square ad
            Assert.Equal(0, host.Pref("counter.gems"));
            Assert.True(host.Pref("counter.levelCoins") > 0);
            Assert.Equal(host.Pref("counter.levelCoins"), host.Pref("counter.coins"));
            Assert.Equal(2, host.Pref("counter.level"));
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void BikeWonForAFilledVideoOpensTheStoreWhoseThirdCellBecomesTheRidersBike()
        {
            // The race starts with 25 gems. A video is made available just before the bike button,
            // and after the third cell is clicked the rider's mesh is no longer CLASSIC.
            using var host = new Host();
            string output = Race(host, "{\"levels.tutorial\":0,\"counter.gems\":25}", Ramp, Boosts, new[] { "wait 20",
                "print PlayerManager player.bike.frameMesh.sharedMesh.name", "development {\"videoAvailable\": true, \"video\": [1]}",
                "press Complete.OnBikeForWatchingVideoClicked", "wait 5", "press StoreElement[2].OnStoreElementButtonClicked", "wait 2",
                "print Store currentCellIndex", "print PlayerManager player.bike.frameMesh.sharedMesh.name" });
            Assert.Contains("PlayerManager.player.bike.frameMesh.sharedMesh.name: CLASSIC\n", output);
            Assert.Contains("show: Store", output);
            Assert.Contains("Store.currentCellIndex: 2\n", output);
            // Looks only at the output after the cell index is printed, so the CLASSIC mesh
            // printed earlier in the race is not counted.
            Assert.DoesNotContain("sharedMesh.name: CLASSIC", output.Split("Store.currentCellIndex")[1]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void LostRaceShowsLoseWhoseRestartGoesBackToTheMenuOnTheSameLevel()
        {
            using var host = new Host();
            // Without ramp or boosts the race is lost. Restart returns to Menu after one game,
            // still on level 1.
            string output = Race(host, "{\"levels.tutorial\":0}", new[] { "wait 30", "press Lose.OnRestartButtonClicked", "wait 3", "state" });
            Assert.Contains("state: Lose\n", output);
            Assert.Contains("show: Lose", output);
            Assert.Contains("show: ResetSplash", output);
            Assert.Contains("hide: Lose", output);
            Assert.EndsWith("state: Menu\n", output);
            Assert.Equal(1, host.Pref("counter.gamesCount"));
            Assert.Equal(1, host.Pref("counter.level"));
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void GiftBoxOfTheThirdLevelOpensOnTheGiftScreenThenTheFinishGoesOn()
        {
            using var host = new Host();
            // On level 3, the gift box trigger leads to the Gift state. Opening it gives 20 gems
            // and marks the gift received, and the run ends in Finish after Lose is shown.
            string output = Race(host, "{\"levels.tutorial\":0,\"counter.level\":3}", new[] { "wait 17", "trigger Player GiftBox", "wait 15",
                "state", "press Gift.OnOpenButtonClicked", "wait 4", "state" });
            Assert.Contains("AudioSource.Play GiftCollect", output);
            Assert.Contains("state: Gift\n", output);
            Assert.Contains("show: Gift", output);
            Assert.Contains("AudioSource.Play GiftLand", output);
            Assert.Contains("AudioSource.Play GiftExplode", output);
            Assert.Contains("show: Lose", output);
            Assert.EndsWith("state: Finish\n", output);
            Assert.Equal(20, host.Pref("counter.gems"));
            Assert.Equal(1, host.Pref("gift.received"));
            Assert.DoesNotContain("Exception", output);
        }
    }

    // The rules the finish rests on, on the game's classes (each test on PlayerPrefs of its own; what it changes is put back).
    public sealed class FinishRuleTests : System.IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these are the values from before
        /// this test changed the data path and counters.
        /// </summary>
        private readonly (CounterManager.Values, bool, StatesManager.State, string) saved =
            (CounterManager.values, LevelsManager.isTutorial, StatesManager.currentState, UnityEngine.Application.persistentDataPath);

        static FinishRuleTests()
        {
            InProcess.Initialize();
        }

        public FinishRuleTests()
        {
            // A new folder per test keeps each test's saved PlayerPrefs apart.
            UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "telretor-" + System.Guid.NewGuid().ToString("N"));
            CounterManager.values = new CounterManager.Values();
        }

        public void Dispose()
        {
            // Deletes the test's folder, puts back the saved values and initializes the platform
            // settings again, discarding development changes such as the scripted video.
            if (Directory.Exists(UnityEngine.Application.persistentDataPath)) Directory.Delete(UnityEngine.Application.persistentDataPath, true);
            (CounterManager.values, LevelsManager.isTutorial, StatesManager.currentState, UnityEngine.Application.persistentDataPath) = saved;
            PlatformSettings.Initialize();
        }

        [Fact]
        public void GiftOfEveryThirdLevelLeadsToTheGiftStateUntilItsBoxIsOpened()
        {
            // On level 3 the gift is not yet received. Collecting the box turns Finish into Gift.
            // After the box is opened, level 4 counts as received and Finish stays Finish. Level 6
            // asks again, and a reset clears the collected box.
            CounterManager.values.level = 3;
            LevelsManager.isTutorial = true; // no missions waiting on the finish

            Assert.False(GiftManager.IsGiftReceived());
            AppEvents.OnPlayerGiftBoxCollected();
            StatesManager.ChangeState(StatesManager.State.Finish);
            Assert.Equal(StatesManager.State.Gift, StatesManager.currentState);

            AppEvents.OnGiftBoxOpenFinish();
            CounterManager.values.level = 4;
            Assert.True(GiftManager.IsGiftReceived());
            StatesManager.ChangeState(StatesManager.State.Finish);
            Assert.Equal(StatesManager.State.Finish, StatesManager.currentState);

            CounterManager.values.level = 6;
            Assert.False(GiftManager.IsGiftReceived());
            AppEvents.OnReset();
            Assert.False(GiftManager.IsGiftBoxCollected());
        }

        [Fact]
        public void FilledVideoOfTheFinishGivesTheGems()
        {
            // Starting from fresh counters, a filled video followed by half a second of ticks is
            // expected to give 20 gems.
            PlatformSettings.development.videoAvailable = true;
            PlatformSettings.development.video = new[] { Telretor.Platform.Ad.Result.Succeed };
            Telretor.Platform.Ad.state = Telretor.Platform.Ad.State.Enabled;

            PrefabsManager.Instantiate<Telretor.Application.Screens.Lose>().OnGemsForWatchingVideoClicked();
            UnityEngine.Engine.Tick(0.5f);

            Assert.Equal(20, CounterManager.values.gems);
        }
    }
}
