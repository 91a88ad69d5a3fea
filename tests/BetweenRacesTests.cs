/*
 * Checks settings, pause, rate-us and saved progress in two ways. BetweenRacesTests drives the
 * game through a Host with scripted commands, then reads its console output and saved PlayerPrefs.
 * BetweenRacesRuleTests calls the screens and managers in-process and puts the shared static state
 * back in Dispose. Seed writes PlayerPrefs.json before a run so the tutorial counts as done.
 * Screens cuts the output down to its state, show and hide lines so that order checks ignore all
 * other logging.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using Telretor.Managers;
using Telretor.Platform;
using Xunit;
using Events = Telretor.Application.Events;
using State = Telretor.Application.Managers.StatesManager.State;

namespace Tests
{
    // Settings, pause, rate-us and saved progress between races.
    public class BetweenRacesTests
    {
        // What the game saves once the tutorial is done.
        static void Seed(Host host, string prefs)
        {
            // The data folder is created before the first Run so the prefs file can be written
            // there; CreateDirectory does nothing if it already exists.
            Directory.CreateDirectory(host.data);
            // The extra prefs are spliced in after the tutorial key, so callers start them with a
            // comma. For example, `, "counter.coins": 500` gives {"levels.tutorial": 0,
            // "counter.coins": 500}.
            File.WriteAllText(Path.Combine(host.data, "PlayerPrefs.json"), "{\"levels.tutorial\": 0" + prefs + "}");
        }

        // The states and screens only, in their order.
        static string Screens(string output) =>
            string.Join("\n", Array.FindAll(output.Split('\n'), l => l.StartsWith("state:") || l.StartsWith("show:") || l.StartsWith("hide:")));

        /// <summary>
        /// The art commands place the toggles and scrollbar before the Settings screen opens.
        /// Restore and no-ads each play DeniedPurchase, which is why two plays are expected.
        /// Vibration is clicked while hidden, and the run must end back in Menu.
        /// </summary>
        [Fact]
        public void SettingsSwitchSaveAndGoBack()
        {
            using var host = new Host();
            Seed(host, "");
            string output = host.Run("art Settings ButtonToggleSound", "art Settings ButtonToggleMusic",
                "art Settings.vibrationToggle ButtonToggleVibration", "art Settings SensitivityScrollbar", "wait 3",
                "press SettingsButton.OnSettingsButtonClicked", "wait 1", "development {\"purchases\": 1}", // no store answer from the data
                "press Settings.OnRestorePurchasesButtonClicked", "press Settings.OnNoAdsButtonClicked", "press Settings.OnLeaderboardsButtonClicked",
                "click ButtonToggleMusic", "state", "click ButtonToggleMusic", "click ButtonToggleSound", "click ButtonToggleVibration",
                "scroll SensitivityScrollbar 0.8", "press Settings.OnBackButtonClicked", "wait 1", "state");
            Assert.Contains("state: Settings", output);
            // Splitting on a phrase and subtracting one counts its occurrences, so three pieces
            // mean two plays.
            Assert.Equal(2, output.Split("AudioSource.Play DeniedPurchase").Length - 1);
            Assert.Contains("ShowLeaderboards", output);
            // The last MainTheme play coming after the first stop shows the music was switched off
            // and then on again. The trailing newline limits the match to a stop of exactly
            // MainTheme.
            Assert.True(output.LastIndexOf("AudioSource.Play MainTheme") > output.IndexOf("AudioSource.Stop MainTheme\n"));
            Assert.Contains("click: ButtonToggleVibration is not shown", output);
            Assert.EndsWith("state: Menu\n", output);
            // Read from the saved prefs after the run ends: sound 1, music 0, ad 0, and
            // Sensitivity 1.3 after the scrollbar was moved to 0.8.
            Assert.Equal(1, host.Pref("states.sound"));
            Assert.Equal(0, host.Pref("states.music"));
            Assert.Equal(0, host.Pref("states.ad"));
            Assert.Equal(1.3, host.Prefs()["Sensitivity"].GetValue<double>(), 3);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void PauseContinueAndRestart()
        {
            using var host = new Host();
            Seed(host, "");
            // Each use prints the rider's z position as
            // "PlayerManager.player.transform.position.z: value".
            const string z = "print PlayerManager player.transform.position.z";
            string output = host.Run("ground", "wait 3", "tap", "wait 1", "press PauseButton.OnPauseButtonClicked", "wait 0.1", z, "wait 1", z,
                "press Pause.OnContinueButtonClicked", "wait 1", z, "tap", "wait 1", "pause", "wait 0.1", z, "wait 1", z, "resume",
                "press Pause.OnRestartButtonClicked", "wait 2");
            string screens = Screens(output);
            // The second space-separated field of each print line is the z value. The five prints,
            // in order, fill held[0] to held[4].
            float[] held = output.Split('\n').Where(l => l.StartsWith("PlayerManager.player")).Select(l => float.Parse(l.Split(' ')[1])).ToArray();
            Assert.True(held[0] == held[1] && held[1] == held[2] && held[2] < held[3] && held[3] == held[4]); // the riders hold through Pause and Prepare
            Assert.Contains("state: Pause\nshow: Background\nhide: Game", screens);
            Assert.Contains("hide: Pause\nstate: Prepare\nshow: Tutorial\nstate: Game", screens);
            // Pause is shown twice, once by the pause button and once by the pause command.
            Assert.Equal(2, screens.Split("show: Pause\n").Length - 1);
            Assert.Contains("show: ResetSplash\nhide: Pause\nstate: Menu", screens);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void ProgressSurvivesARestart()
        {
            using var host = new Host();
            // Starts with 500 coins and the tutorial done.
            Seed(host, ", \"counter.coins\": 500");
            string first = host.Run("art Settings ButtonToggleSound", "art Settings ButtonToggleMusic", "art Settings SensitivityScrollbar", "wait 3",
                "press Upgrades.OnUpgradeCoinButtonClicked", "press SettingsButton.OnSettingsButtonClicked", "wait 1",
                "click ButtonToggleSound", "click ButtonToggleMusic", "scroll SensitivityScrollbar 0", "press Settings.OnBackButtonClicked", "wait 1");
            // Kept so the second run can be checked not to change the first mission.
            var missions = host.Prefs()["missions.0.index"].GetValue<int>();
            Assert.Equal(1, host.Pref("counter.level"));
            Assert.Equal(0, host.Pref("counter.gems"));
            // The second run clicks no toggles, yet no AudioSource.Play appears. This shows that
            // switching sound and music once in the first run was saved.
            string second = host.Run("art Settings SensitivityScrollbar", "wait 3", "press Upgrades.OnUpgradeCoinButtonClicked",
                "press SettingsButton.OnSettingsButtonClicked", "wait 1", "press Settings.OnBackButtonClicked", "wait 1");
            // Two coin upgrades across the two runs. 500 minus 0 for the first and 150 for the
            // second leaves 350, matching the prices UpgradesRaisePriceAndBoost expects.
            Assert.Equal(2, host.Pref("upgrade.coin"));
            Assert.Equal(350, host.Pref("counter.coins"));
            Assert.Equal(missions, host.Pref("missions.0.index"));
            // The scrollbar moved to 0 in the first run is saved as a Sensitivity of 0.5.
            Assert.Equal(0.5, host.Prefs()["Sensitivity"].GetValue<double>(), 3);
            Assert.DoesNotContain("AudioSource.Play", second);
            Assert.DoesNotContain("Exception", first + second);
        }

        [Fact]
        public void RateUsAfterTheFifthGame()
        {
            using var host = new Host();
            // Level 3 with four games played makes this race the fifth. The long hold of "down"
            // carries it to the finish.
            Seed(host, ", \"counter.level\": 3, \"counter.gamesCount\": 4");
            string output = host.Run("ground", "wait 3", "down", "wait 120", "up", "wait 5",
                "press RateUs.OnStarsButtonClicked 5", "press RateUs.OnRateUsButtonClicked", "wait 1");
            Assert.Contains("state: Finish\nshow: RateUs", Screens(output));
            Assert.Contains("OpenURL", output);
            Assert.Contains("hide: RateUs", output);
            Assert.Equal(5, host.Pref("counter.gamesCount"));
            Assert.DoesNotContain("Exception", output);
            // A separate run prints ratingSet, showing the rating was saved and is loaded again.
            Assert.Contains("CounterManager.values.ratingSet: True", host.Run("print CounterManager values.ratingSet")); // saved when given
        }
    }

    // The rules these runs rest on, in-process.
    public class BetweenRacesRuleTests : IDisposable
    {
        /// <summary>
        /// Counts rate-us requests. It is static and subscribed once in the static constructor, so
        /// the handler is not added again for each test instance and each row resets it.
        /// </summary>
        static int requests;

        static BetweenRacesRuleTests()
        {
            InProcess.Initialize();
            Events.RateUsPopupShowRequest += () => requests++;
        }

        /// <summary>
        /// Puts back the static state the tests change: the purchase answer, the ad state, the
        /// tutorial flag and both states. It also resumes any tweens left paused by the
        /// background-pause test.
        /// </summary>
        public void Dispose()
        {
            Purchases.result = Purchases.Result.Canceled;
            Ad.state = Ad.State.Enabled;
            LevelsManager.isTutorial = false;
            StatesManager.currentState = StatesManager.previousState = State.None;
            DOTween.PlayAll();
        }

        /// <summary>
        /// Instantiates, starts and shows a screen in that order, so its button handlers run on a
        /// started, visible screen.
        /// </summary>
        static T Screen<T>() where T : Telretor.Presentations.Presentation
        {
            T screen = PrefabsManager.Instantiate<T>();
            screen.Start();
            screen.Show();
            return screen;
        }

        [Fact]
        public void PaidRestoreAndNoAdsSwitchAdsOff()
        {
            // With purchases answering Completed, restore disables ads. Ads are enabled again in
            // between so that no-ads is checked on its own.
            Purchases.result = Purchases.Result.Completed;
            var settings = Screen<Telretor.Application.Screens.Settings>();
            settings.OnRestorePurchasesButtonClicked();
            Assert.Equal(Ad.State.Disabled, Ad.state);

            Ad.state = Ad.State.Enabled;
            settings.OnNoAdsButtonClicked();
            Assert.Equal(Ad.State.Disabled, Ad.state);
        }

        [Fact]
        public void BackgroundPausesOnlyARealRaceAndTheTapResumesIt()
        {
            // During the tutorial, backgrounding the app leaves the state at Game.
            LevelsManager.isTutorial = true;
            StatesManager.ChangeState(State.Game);
            Telretor.Events.OnApplicationPaused(true);
            Assert.Equal(State.Game, StatesManager.currentState);

            LevelsManager.isTutorial = false;
            bool done = false;
            // A half-second tween that is still unfinished after a full second of ticks shows the
            // pause holds tweens. It finishes once Game is entered again by way of Prepare.
            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => done = true);
            Telretor.Events.OnApplicationPaused(true);
            Assert.Equal(State.Pause, StatesManager.currentState);
            for (int i = 0; i < 60; i++) UnityEngine.Engine.Tick(1f / 60);
            Assert.False(done);

            StatesManager.ChangeState(State.Prepare);
            StatesManager.ChangeState(PauseManager.previousState);
            for (int i = 0; i < 60; i++) UnityEngine.Engine.Tick(1f / 60);
            Assert.Equal(State.Game, StatesManager.currentState);
            Assert.True(done);
        }

        /// <summary>
        /// The first row shows the popup. Each other row changes one condition from it: four games,
        /// level two, already rated, or a previous state of Settings.
        /// </summary>
        [Theory]
        [InlineData(5, 3, false, State.Game, 1)]
        [InlineData(4, 3, false, State.Game, 0)]
        [InlineData(5, 2, false, State.Game, 0)]
        [InlineData(5, 3, true, State.Game, 0)]
        [InlineData(5, 3, false, State.Settings, 0)]
        public void RateUsShowsEveryFifthGamePastLevelTwoUntilRated(int games, int level, bool rated, State previous, int shown)
        {
            requests = 0;
            CounterManager.values.gamesCount = games;
            CounterManager.values.level = level;
            CounterManager.values.ratingSet = rated;
            StatesManager.previousState = previous;
            Events.OnFinish();
            Assert.Equal(shown, requests);
        }

        [Theory]
        [InlineData(4, true)]
        [InlineData(3, false)]
        public void RateOpensTheStoreOnlyForMoreThanThreeStars(int stars, bool rated)
        {
            // Console output is captured around the clicks so the OpenURL log can be checked, and
            // restored before the assertions.
            CounterManager.values.ratingSet = false;
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            var rate = Screen<RateUs>();
            rate.OnStarsButtonClicked(stars);
            rate.OnRateUsButtonClicked();
            Console.SetOut(console);
            Assert.Equal(rated, CounterManager.values.ratingSet);
            Assert.Equal(rated, output.ToString().Contains("OpenURL"));
        }
    }
}
