/*
 * Runs the ad rules in-process. The static constructor initializes the engine once. Each test's
 * constructor then switches every ad kind off, sets the connection to Wifi, enables ads and zeroes
 * the counters and times. A test switches on one kind and scripts what the development asset
 * answers. It calls Ad.OnFinish or Ad.Show with results.Add as the callback, then compares the
 * ordered results.
 */
using System.Collections.Generic;
using Telretor;
using Telretor.Platform;
using Xunit;
using Display = Telretor.Settings.Settings.DisplaySettings;

namespace Tests
{
    // The ad rules of Platforms.Ad.cs against the Development asset (provider Ironsource).
    public class AdTests
    {
        /// <summary>
        /// Collects each reported result in order. xUnit builds a new instance for every test, so
        /// the list starts empty each time.
        /// </summary>
        private readonly List<Ad.Result> results = new List<Ad.Result>();

        /// <summary>
        /// Runs once for the class, before any instance constructor, so the in-process engine
        /// exists when Settings is initialized.
        /// </summary>
        static AdTests()
        {
            InProcess.Initialize();
        }

        public AdTests()
        {
            // Initialize comes first so the display, connection and state assignments below are
            // applied after it and are the values the test sees.
            Settings.Initialize();
            Settings.settings.promotion.display = Display.None;
            Settings.settings.square.display = Display.None;
            Settings.settings.interstitial.display = Display.None;
            Settings.development.internetType = Internet.Type.Wifi;
            Ad.state = Ad.State.Enabled;
            // Ad keeps its counters and times statically, so they are zeroed here to stop one
            // test's frequency counts leaking into the next.
            Ad.counters = default;
            Ad.times = default;
        }

        [Fact]
        public void FinishWithoutDueAdGoesOn()
        {
            Ad.OnFinish(results.Add);

            Assert.Equal(new[] { Ad.Result.None }, results);
        }

        [Fact]
        public void FinishWithDueUnfilledSquareGoesOn()
        {
            // The square is due on every finish, but nothing marks it available. The finish goes
            // on with None while the square counter still reaches 1.
            Settings.settings.square.display = Display.Display;
            Settings.settings.square.frequency = 1;

            Ad.OnFinish(results.Add);

            Assert.Equal(new[] { Ad.Result.None }, results);
            Assert.Equal(1, Ad.counters.square);
        }

        [Fact]
        public void FinishShowsFilledPromotionOnce()
        {
            // A single scripted Succeed. The first finish gives Showed, Succeed, Hidden and the
            // second gives only None, so the promotion is shown once.
            Settings.settings.promotion.display = Display.Display;
            Settings.development.promotionAvailable = true;
            Settings.development.promotion = new[] { Ad.Result.Succeed };

            Ad.OnFinish(results.Add);
            Ad.OnFinish(results.Add);

            Assert.Equal(new[] { Ad.Result.Showed, Ad.Result.Succeed, Ad.Result.Hidden, Ad.Result.None }, results);
        }

        [Fact]
        public void FinishShowsDueFilledInterstitial()
        {
            Settings.settings.interstitial.display = Display.Display;
            // Skip 0 and frequency 1 make the interstitial due on the first finish. After it is
            // shown, its counter is expected back at 0.
            Settings.settings.interstitial.skip = 0;
            Settings.settings.interstitial.frequency = 1;
            Settings.development.interstitialAvailable = true;
            Settings.development.interstitial = new[] { Ad.Result.Succeed };

            Ad.OnFinish(results.Add);

            Assert.Equal(new[] { Ad.Result.Showed, Ad.Result.Succeed, Ad.Result.Hidden }, results);
            Assert.Equal(0, Ad.counters.interstitial);
        }

        [Fact]
        public void UnfilledIncentivizedFailsThenHidesAfterFifteenSeconds()
        {
            // Nothing is made available. After fourteen one-second ticks no result has arrived,
            // and two more ticks bring Failed and then Hidden.
            Ad.Show(Ad.Type.Incentivized, results.Add);
            for (int i = 0; i < 14; i++) UnityEngine.Engine.Tick(1f);

            Assert.Empty(results);

            UnityEngine.Engine.Tick(1f);
            UnityEngine.Engine.Tick(1f);

            Assert.Equal(new[] { Ad.Result.Failed, Ad.Result.Hidden }, results);
        }
    }
}
