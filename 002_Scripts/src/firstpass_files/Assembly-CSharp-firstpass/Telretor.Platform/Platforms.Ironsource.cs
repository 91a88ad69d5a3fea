namespace Telretor.Platform
{
    // The IronSource SDK is not rebuilt: fill and results come from the Development asset.
    public class Ironsource : Provider
    {
        private int promotion;
        private int interstitial;
        private int incentivized;

        public override bool IsPromotionAvailable() { return Settings.development.promotionAvailable; }
        public override bool IsInterstitialAvailable() { return Settings.development.interstitialAvailable; }
        public override bool IsIncentivizedAvailable() { return Settings.development.incentivizedAvailable; }
        public override bool IsVideoAvailable() { return Settings.development.videoAvailable; }

        public override void ShowPromotion()
        {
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
            Show(Ad.Type.Interstitial, Next(Settings.development.interstitial, ref interstitial));
        }

        public override void ShowIncentivized()
        {
            Show(Ad.Type.Incentivized, Next(Settings.development.incentivized, ref incentivized));
        }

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

        private static Ad.Result Next(Ad.Result[] results, ref int index)
        {
            return results.Length > 0 ? results[index++ % results.Length] : Ad.Result.None;
        }
    }
}
