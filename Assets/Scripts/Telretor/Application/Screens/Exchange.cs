/*
 * Popup that exchanges gems for coins. ExchangeScreenRequest computes an offer, fills in the texts
 * and switches to the Exchange state, and that state's event then shows the screen. Payment is
 * either the gem cost or a watched rewarded ad, which grants the coins without removing gems.
 * MakePurchase launches the coin particle and locks control. It credits the counters after 0.45 s,
 * and after 0.8 s it hides the screen, unlocks control and returns to the state that was active
 * before Exchange.
 */
namespace Telretor.Application.Screens
{
    using System;
    using DG.Tweening;
    using Telretor.Application.Entities;
    using Telretor.Application.Managers;
    using Telretor.Entities;
    using Telretor.Platform;
    using UnityEngine;

    public class Exchange : Screen
    {
        public Node panelParent;
        public Button purchaseButton;
        public ExtendedButton adButton;
        public Text gemsText;
        public Text coinsPanelText;
        public Text coinsButtonText;
        public Node coinsIcon;
        public ButtonCorner backButton;

        /// <summary>
        /// Both values are set by each ExchangeScreenRequest and read later by MakePurchase, so a
        /// purchase always pays out the most recent offer.
        /// </summary>
        protected int gemsToExchange;
        protected int resultCoins;

        public override void Subscribe()
        {
            Events.ExchangeScreenRequest += OnExchangeScreenRequest;
            Events.ExchangeState += OnExchangeState;
        }

        public override void Unsubscribe()
        {
            Events.ExchangeScreenRequest -= OnExchangeScreenRequest;
            Events.ExchangeState -= OnExchangeState;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            backButton.Show();
            SetFade(0);
            Sequence(Fade(0.15f, 1).SetEase(Ease.OutQuad));
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();

            backButton.Hide();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected void OnExchangeScreenRequest(int neededCoins)
        {
            gemsToExchange = SettingsManager.application.minimumGemsQuantityForExchange; 
            int minValue = SettingsManager.application.minimumAmountOfCoinsPerPurchase;
            // The coin reward is the minimum plus a random number of steps times the per-step
            // amount. For example, with a minimum of 100, 3 steps and 50 coins per step, the
            // reward is 250 coins.
            int steps = Telretor.Math.Random(SettingsManager.application.minStep, SettingsManager.application.maxStep);
            resultCoins = minValue + steps * SettingsManager.application.coinsPerStep;

            gemsText.SetText(FormatManager.FormatNumberForButtons(gemsToExchange));

            string text = FormatManager.FormatNumberForButtons(resultCoins);
            coinsPanelText.SetText(text);
            coinsButtonText.SetText(text);
            // The texts are filled in before the state change, so the screen is never shown with
            // an old offer.
            StatesManager.ChangeState(StatesManager.State.Exchange);
        }

        protected void OnExchangeState()
        {
            Show();
        }

        public void OnBackButtonClicked()
        {
            // Back goes to whatever state preceded Exchange, and only after the hide has
            // completed.
            Hide(() => StatesManager.ChangeState(StatesManager.previousState));
        }

        public void OnAdButtonClicked()
        {
            Ad.Show(Ad.Type.Incentivized, result =>
            {
                // Only Succeed and Failed are handled. Any other ad result leaves the screen as it
                // is.
                if (result == Ad.Result.Succeed)
                {
                    MakePurchase(false);
                }
                else if (result == Ad.Result.Failed)
                {
                    adButton.Shake();
                }
            });
        }

        public void OnExchangeButtonClicked()
        {
            MakePurchase();
        }

        protected void MakePurchase(bool removeGems = true)
        {
            Events.OnCoinsParticleNodeRequest(coinsIcon);
            Events.OnLockControlRequest();

            // Both delays start from the same moment. Coins are credited and saved at 0.45 s.
            // Because the state is still Exchange at that point, the Currency counter animates the
            // gain. Gems are removed only when the purchase was not paid for by an ad.
            Sequence(Delay(0.45f, () =>
            {
                CounterManager.AddCoins(resultCoins);
                if (removeGems)
                {
                    CounterManager.RemoveGems(gemsToExchange);
                }
                CounterManager.Save();
            }));

            // The hide begins 0.35 s after the credit. Control is unlocked only in the hide's
            // completion, so input stays locked for the whole exchange.
            Sequence(Delay(0.8f, () =>
            {
                Hide(() =>
                {
                    Events.OnUnlockControlRequest();
                    StatesManager.ChangeState(StatesManager.previousState);
                });
            }));
        }
    }
}
