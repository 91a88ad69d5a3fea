/*
 * Checks audio, ads and analytics in two ways. Three tests run the host and read the calls it
 * prints; the rest call the managers in this process, which are initialised once through
 * InProcess.Initialize in the static constructor. xUnit builds a new instance for each test, so
 * the constructor gives each test its own persistentDataPath with sound and music on. Dispose
 * restores the path, clears the states and enables ads again. Tick advances Engine time, and
 * Theme, Lowpass and Playing read back the music clip, the mixer's lowpass value and the playing
 * pooled clips.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telretor;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Managers;
using Telretor.Platform;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using SettingsScreen = Telretor.Application.Screens.Settings;

namespace Tests
{
    // Sound, music and mixer; ads; analytics.
    public class SoundAdsTests : System.IDisposable
    {
        /// <summary>
        /// Field initialisers run after the static constructor, so this keeps the path InProcess
        /// set before the constructor replaces it.
        /// </summary>
        private readonly string data = Application.persistentDataPath;

        static SoundAdsTests()
        {
            // An empty call whose only work is to trigger InProcess's static constructor, once per
            // process.
            InProcess.Initialize();
        }

        public SoundAdsTests()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "telretor-" + System.Guid.NewGuid().ToString("N"));
            Sound.state = Sound.State.Enabled;
            Music.state = Music.State.Enabled;
        }

        public void Dispose()
        {
            Application.persistentDataPath = data;
            // Clears both the current and the previous state, so one test's ChangeState calls do
            // not carry into the next.
            StatesManager.currentState = StatesManager.previousState = StatesManager.State.None;
            Ad.state = Ad.State.Enabled;
        }

        [Fact]
        public void HostPlaysSoundAndMusicUnlessSwitchedOff()
        {
            using var host = new Host();
            string output = host.Run("wait 3", "tap", "wait 1");
            Assert.Contains("AudioSource.Play City", output);
            Assert.Contains("AudioSource.Play MainTheme", output);
            Assert.Contains("AudioSource.Play StartMove", output);

            var prefs = host.Prefs();
            // A value of 1 means switched off, as the saved values in the toggle test show; the
            // edited prefs go back into the file the next run uses.
            prefs["states.sound"] = 1;
            prefs["states.music"] = 1;
            File.WriteAllText(Path.Combine(host.data, "PlayerPrefs.json"), prefs.ToJsonString());
            output = host.Run("wait 3", "tap", "wait 1");
            Assert.Contains("state: Game", output);
            Assert.DoesNotContain("AudioSource.Play", output);
        }

        [Fact]
        public void HostRequestsAdsAtStartAndFinish()
        {
            using var host = new Host();
            Directory.CreateDirectory(host.data);
            File.WriteAllText(Path.Combine(host.data, "PlayerPrefs.json"), "{\"levels.tutorial\":0}");
            string output = host.Run("ground", "wait 3", "tap", "down", "wait 40");
            // The three fetches must appear in this order on consecutive lines.
            Assert.Contains("Ironsource.FetchBanner\nIronsource.FetchInterstitial\nIronsource.FetchIncentivized", output);
            Assert.Contains("state: Finish\nIronsource.ShowBanner", output);
            // Splitting on the marker gives one piece more than its occurrences. With the first
            // piece skipped, Single passes only for exactly one Show call, the banner after
            // Finish.
            Assert.Single(output.Split("Ironsource.Show").Skip(1));
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void HostSendsScreensToTheAnalytics()
        {
            using var host = new Host();
            string output = host.Run("wait 3");
            Assert.Contains("FB.LogAppEvent Screen Showed {name=Tutorial, fb_description=Tutorial}", output);
            Assert.Contains("Firebase.LogEvent Screen_Showed {name=Tutorial}", output);
            Assert.Contains("GameAnalytics.NewDesignEvent Screen Showed", output);
            // No remote config server answers, so the fetch failure line is expected, yet no
            // exception may be printed.
            Assert.Contains("Firebase.RemoteConfig.FetchAsync failed", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void MusicFadesToTheStoreThemeAndBackWhileTheFilterFollowsTheStates()
        {
            Telretor.Events.OnMusicEnabled();
            // Filter values are compared with the settings' own fields, so the test does not
            // depend on their numbers.
            Assert.Equal(("MainTheme", SettingsManager.music.lowpassFilterEnabled), (Theme(), Lowpass()));

            StatesManager.ChangeState(StatesManager.State.Store);
            Tick(1.5f);
            Assert.Equal(("StoreTheme", SettingsManager.music.lowpassFilterDisabled), (Theme(), Lowpass()));
            Assert.Contains("StoreCity", Playing());

            StatesManager.ChangeState(StatesManager.State.Menu);
            // The filter is checked straight after the change, the theme only after 1.5 s of
            // ticks.
            Assert.Equal(SettingsManager.music.lowpassFilterEnabled, Lowpass());
            Tick(1.5f);
            Assert.Equal("MainTheme", Theme());

            StatesManager.ChangeState(StatesManager.State.Game);
            Assert.Contains("Game", Playing());
            Tick(0.5f);
            // The Game sound is checked at once, the disabled filter value only after 0.5 s of
            // ticks.
            Assert.Equal(SettingsManager.music.lowpassFilterDisabled, Lowpass());
        }

        [Fact]
        public void TogglesSwitchSoundAndMusicAndKeepTheChoice()
        {
            Telretor.Events.OnMusicEnabled();
            ButtonToggle sound = Object.Instantiate(Resources.Load<ButtonToggleSound>("ButtonToggleSound"));
            ButtonToggle music = Object.Instantiate(Resources.Load<ButtonToggleMusic>("ButtonToggleMusic"));

            Click(sound);
            Click(music);
            // After one click each, both prefs hold 1, nothing is playing and Sound.Play returns
            // null for the win clip.
            Assert.Equal((1, 1), (PlayerPrefs.GetInt("states.sound"), PlayerPrefs.GetInt("states.music")));
            Assert.Empty(Playing());
            Assert.False(MusicManager.music.source.isPlaying);
            Assert.Null(Sound.Play(SettingsManager.sound.win));

            // A second click each turns both back on: the prefs hold 0, the ToggleOn and City
            // sounds play, and MainTheme is playing.
            Click(sound);
            Click(music);
            Assert.Equal((0, 0), (PlayerPrefs.GetInt("states.sound"), PlayerPrefs.GetInt("states.music")));
            Assert.Contains("ToggleOn", Playing());
            Assert.Contains("City", Playing());
            Assert.Equal("MainTheme", Theme());
            Assert.True(MusicManager.music.source.isPlaying);
        }

        [Fact]
        public void BoughtNoAdsKeepsAdsOff()
        {
            var results = new List<Ad.Result>();
            // Completed makes the no-ads purchase succeed. The finally restores Canceled even if
            // the click throws, since this static result is shared with later tests.
            Purchases.result = Purchases.Result.Completed;
            SettingsScreen screen = PrefabsManager.Instantiate<SettingsScreen>();
            // The counters start from default, so the last assert shows that none of the four
            // calls counted anything.
            Ad.counters = default;
            try
            {
                screen.OnNoAdsButtonClicked();
            }
            finally
            {
                Purchases.result = Purchases.Result.Canceled;
            }

            Assert.Equal(Ad.State.Disabled, Ad.state);
            Assert.Equal(1, PlayerPrefs.GetInt("states.ad"));
            // The square display setting is turned on, yet each of the four calls below reports
            // None while Ad.state is Disabled.
            Settings.settings.square.display = Telretor.Settings.Settings.DisplaySettings.Display;
            Ad.OnMenu(results.Add);
            Ad.OnGame(results.Add);
            Ad.OnFinish(results.Add);
            Ad.Show(Ad.Type.Interstitial, results.Add);
            Assert.Equal(new[] { Ad.Result.None, Ad.Result.None, Ad.Result.None, Ad.Result.None }, results);
            Assert.Equal(default(Ad.Counters), Ad.counters);
            Object.Destroy(screen.gameObject);
        }

        [Fact]
        public void RemoteConfigWithoutServerKeepsTheSettings()
        {
            // With no server, the update requests leave the sound and music settings at the values
            // asserted below.
            Telretor.Events.OnFirebaseUpdateRequest(SettingsManager.sound, SettingsManager.sound.GetType());
            Telretor.Events.OnFirebaseUpdateRequest(SettingsManager.music, SettingsManager.music.GetType());
            Assert.Equal((10, 0.8f, 30), (SettingsManager.sound.scrollbarSteps, SettingsManager.sound.scrollbarPitchMin, SettingsManager.sound.playerJumpVoiceProbability));
            Assert.Equal((800f, 0.5f), (SettingsManager.music.lowpassFilterEnabled, SettingsManager.music.themeChangeFadeDuration));
        }

        private static string Theme() => MusicManager.music.source.clip.name;

        private static float Lowpass()
        {
            SettingsManager.music.lowpassMixer.GetFloat("lowpass", out float value);
            return value;
        }

        /// <summary>
        /// Names of the clips of pooled sounds that are active and playing.
        /// </summary>
        private static List<string> Playing() => PoolsManager.GetPoolsActiveElements<Telretor.Audio.Entities.Sound>()
            .Where(s => s.source.isPlaying).Select(s => s.source.clip.name).ToList();

        private static void Tick(float seconds)
        {
            // Advances in fixed 0.05 s ticks; because 0.05f adds up inexactly, 1.5 s may run 30 or
            // 31 ticks.
            for (float t = 0; t < seconds; t += 0.05f) Engine.Tick(0.05f);
        }

        private static void Click(ButtonToggle toggle)
        {
            ((IPointerClickHandler)toggle).OnPointerClick(new PointerEventData(null));
        }
    }
}
