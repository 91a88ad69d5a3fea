/*
 * Answers ad availability from Settings.development flags and resolves each Show call immediately.
 * The next scripted result for that ad kind decides which events fire, all before the method
 * returns. Every request logs its member name, and the Fetch, square and banner calls do nothing
 * else.
 */
using System.Runtime.CompilerServices;

namespace Telretor.Platform
{
    // Stand-in for the IronSource SDK: fill and results come from the Development asset; requests are printed.
    public class Ironsource : Provider
    {
        /// <summary>
        /// These hold the position in each ad kind's scripted result array and advance on each
        /// show, so the results cycle.
        /// </summary>
        private int promotion;
        private int interstitial;
        private int incentivized;
        private int video;

        public override bool IsPromotionAvailable() { return Settings.development.promotionAvailable; }
        public override bool IsInterstitialAvailable() { return Settings.development.interstitialAvailable; }
        public override bool IsIncentivizedAvailable() { return Settings.development.incentivizedAvailable; }
        public override bool IsVideoAvailable() { return Settings.development.videoAvailable; }

        public override void FetchPromotion() { Log(); }
        public override void FetchSquare() { Log(); }
        public override void FetchBanner() { Log(); }
        public override void FetchInterstitial() { Log(); }
        public override void FetchIncentivized() { Log(); }
        public override void FetchVideo() { Log(); }
        public override void ShowSquare(double x, double y) { Log(); }
        public override void ShowBanner() { Log(); }
        public override void HideSquare() { Log(); }
        public override void HideBanner() { Log(); }

        /// <summary>
        /// The sequence is PromotionShowed(true), then AdSucceed with Promotion or PromotionFailed,
        /// then PromotionHidden. Any other result fires only the first and last events.
        /// </summary>
        public override void ShowPromotion()
        {
            Log();
            Events.OnPromotionShowed(true);

            switch (Next(Settings.development.promotion, ref promotion))
            {
                case Ad.Result.Succeed: Events.OnAdSucceed(Ad.Type.Promotion); break;
                case Ad.Result.Failed: Events.OnPromotionFailed(); break;
            }

            Events.OnPromotionHidden();
        }

        public override void ShowInterstitial()
        {
            Log();
            Show(Ad.Type.Interstitial, Next(Settings.development.interstitial, ref interstitial));
        }

        public override void ShowIncentivized()
        {
            Log();
            Show(Ad.Type.Incentivized, Next(Settings.development.incentivized, ref incentivized));
        }

        public override void ShowVideo()
        {
            Log();
            Show(Ad.Type.Video, Next(Settings.development.video, ref video));
        }

        /// <summary>
        /// Fires Showed, then Succeed or Failed, then Hidden. Any other result skips the middle
        /// step, so listeners still see the ad open and close.
        /// </summary>
        private static void Show(Ad.Type type, Ad.Result result)
        {
            Events.OnAdShowed(type);

            switch (result)
            {
                case Ad.Result.Succeed: Events.OnAdSucceed(type); break;
                case Ad.Result.Failed: Events.OnAdFailed(type); break;
            }

            Events.OnAdHidden(type);
        }

        /// <summary>
        /// CallerMemberName fills in the calling method's name, so ShowVideo logs
        /// "Ironsource.ShowVideo".
        /// </summary>
        private static void Log([CallerMemberName] string request = null)
        {
            UnityEngine.Debug.Log("Ironsource." + request);
        }

        /// <summary>
        /// With results Succeed and Failed, the index runs 0, 1, 2 and gives Succeed, Failed,
        /// Succeed. An empty array returns None without advancing the index.
        /// </summary>
        private static Ad.Result Next(Ad.Result[] results, ref int index)
        {
            return results.Length > 0 ? results[index++ % results.Length] : Ad.Result.None;
        }
    }
}
