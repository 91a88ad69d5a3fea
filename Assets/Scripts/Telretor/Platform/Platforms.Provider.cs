/*
 * Base class whose defaults make a provider show nothing: every availability check returns false,
 * and every show, hide and fetch method does nothing until a subclass overrides it. The Type enum
 * names the provider kinds, and None is the subclass that overrides nothing.
 */
namespace Telretor
{
    public abstract class Provider
    {
        public enum Type { None, Ironsource, Heyzap, Applovin }

        #region Available

        /// <summary>
        /// A subclass should override an availability check together with its show method, or
        /// callers that check first never reach the show.
        /// </summary>
        public virtual bool IsMediationsAvailable() { return false; }
        public virtual bool IsPromotionAvailable() { return false; }
        public virtual bool IsSquareAvailable() { return false; }
        public virtual bool IsBannerAvailable() { return false; }
        public virtual bool IsInterstitialAvailable() { return false; }
        public virtual bool IsIncentivizedAvailable() { return false; }
        public virtual bool IsVideoAvailable() { return false; }

        #endregion

        #region Show

        public virtual void ShowMediations() { }
        public virtual void ShowPromotion() { }
        public virtual void ShowSquare(double x, double y) { }
        public virtual void ShowBanner() { }
        public virtual void ShowInterstitial() { }
        public virtual void ShowIncentivized() { }
        public virtual void ShowVideo() { }

        #endregion

        #region Hide

        public virtual void HideMediations() { }
        public virtual void HidePromotion() { }
        public virtual void HideSquare() { }
        public virtual void HideBanner() { }
        public virtual void HideInterstitial() { }
        public virtual void HideIncentivized() { }
        public virtual void HideVideo() { }

        #endregion

        #region Fetch

        /// <summary>
        /// Mediations has no fetch method, unlike the other six kinds.
        /// </summary>
        public virtual void FetchPromotion() { }
        public virtual void FetchSquare() { }
        public virtual void FetchBanner() { }
        public virtual void FetchInterstitial() { }
        public virtual void FetchIncentivized() { }
        public virtual void FetchVideo() { }

        #endregion
    }
}
