/*
 * Upgrade panel on the menu with coin and flip upgrades, paid either with coins or by watching a
 * rewarded ad. It shows when the state changes to Menu, fades out for Game, and hides for any
 * other state. While in Menu, coin or gem changes refresh the buttons. Every purchase path ends in
 * ShowNecessaryButtons, which redraws prices, boosts and descriptions. A coin shortfall raises an
 * exchange screen request for the missing amount.
 */
namespace Telretor.Application.Screens {
    using System.Collections.Generic;
    using Entities;
    using Managers;
    using Telretor.Entities;
    using Platform;

    public class Upgrades : Screen {
        public Node background;
        /// <summary>
        /// Seconds to wait before both the show and hide slides start.
        /// </summary>
        public float delay = 0;
        public UpgradeButtonContainer coinContainer;
        public UpgradeButtonContainer flipContainer;

        private float yStartPosition;
        private float yFinishPosition;

        /// <summary>
        /// Containers whose spines are highlighted in turn; the order is reshuffled on each show.
        /// </summary>
        public List<UpgradeButtonContainer> buttonsContainers;

        protected virtual void Awake() {
            Start();

            yStartPosition = background.GetPositionY();
            // The hidden position lies 500 below the background's resting Y, captured after Start
            // runs.
            yFinishPosition = yStartPosition - 500f;
        }

        public override void Subscribe() {
            base.Subscribe();

            Events.StateChanged += OnStateChanged;
            Events.CoinsChanged += OnCoinsChanged;
            Events.GemsChanged += OnGemsChanged;
        }

        public override void Unsubscribe() {
            base.Unsubscribe();

            Events.StateChanged -= OnStateChanged;
            Events.CoinsChanged -= OnCoinsChanged;
            Events.GemsChanged -= OnGemsChanged;
        }

        protected override void OnStartShowing() {
            base.OnStartShowing();

            ShowNecessaryButtons();
            ActivateRandomSpine();

            AnimateShow();
        }

        protected virtual void ActivateRandomSpine() {
            buttonsContainers.Shuffle();
            int index = 0;
            // After each 3 s delay, with infinite loops, the Finish callback activates the next
            // container's spine and wraps with the modulo. With 3 containers the order runs 0, 1,
            // 2, 0 over the shuffled list. The index lives in the closure.
            this.Sequence(this.Delay(3), this.Loops(-1, DG.Tweening.LoopType.Restart), this.Finish(() => {
                buttonsContainers[index].ActivateSpine();
                index++;
                index %= buttonsContainers.Count;
            }));
        }

        protected override void OnStartHiding() {
            base.OnStartHiding();

            AnimateHide();
        }

        public virtual void OnStateChanged() {
            // Menu shows the panel, Game fades it out, and every other state slides it away.
            if(StatesManager.currentState == StatesManager.State.Menu) {
                Show();
                return;
            }
            if (StatesManager.currentState == StatesManager.State.Game) {
                FadeHide();
                return;
            }
            Hide();
        }

        public virtual void OnCoinsChanged(int currency) {
            if(StatesManager.currentState == StatesManager.State.Menu) {
                ShowNecessaryButtons();
            }
        }

        public virtual void OnGemsChanged(int gems) {
            if(StatesManager.currentState == StatesManager.State.Menu) {
                ShowNecessaryButtons();
            }
        }

        public virtual void OnUpgradeCoinButtonClicked() {
            Events.OnUpgradeButtonClicked();
            // The price is read for both the check and the deduction before OnCoinUpgraded runs,
            // so any price change from the upgrade does not affect this charge. Coins are saved
            // before the upgrade is applied.
            if(CounterManager.values.coins >= UpgradeManager.GetCoinPrice()) {
                CounterManager.RemoveCurrency(UpgradeManager.GetCoinPrice());
                CounterManager.Save();
                UpgradeManager.OnCoinUpgraded();
                coinContainer.ActivateParticle();
            } else {
                // The request carries the shortfall: a price of 500 with 320 coins asks for 180.
                Events.OnExchangeScreenRequest(UpgradeManager.GetCoinPrice() - CounterManager.values.coins);
            }
            // The refresh runs on both branches, so the buttons reflect the new price or balance.
            ShowNecessaryButtons();
        }

        public virtual void OnUpgradeFlipButtonClicked() {
            Events.OnUpgradeButtonClicked();
            if(CounterManager.values.coins >= UpgradeManager.GetFlipPrice()) {
                CounterManager.RemoveCurrency(UpgradeManager.GetFlipPrice());
                CounterManager.Save();
                UpgradeManager.OnFlipUpgraded();
                flipContainer.ActivateParticle();
            } else {
                Events.OnExchangeScreenRequest(UpgradeManager.GetFlipPrice() - CounterManager.values.coins);
            }
            ShowNecessaryButtons();
        }

        public virtual void OnUpgradeRewardFlipButtonClicked() {
            TryShowAd(flipContainer, UpgradeManager.OnFlipUpgraded);
        }

        public virtual void OnUpgradeRewardCoinButtonClicked() {
            TryShowAd(coinContainer, UpgradeManager.OnCoinUpgraded);
        }

        protected virtual void TryShowAd(UpgradeButtonContainer buttonContainer, System.Action action) {
            // No coins are charged on this path. Succeed applies the upgrade and plays the
            // particle, and Failed shakes the button. Any other result only refreshes the buttons.
            Ad.Show(Ad.Type.Incentivized, result => {
                switch(result) {
                    case Ad.Result.Succeed:
                        action.Invoke();
                        buttonContainer.ActivateParticle();
                        break;
                    case Ad.Result.Failed:
                        buttonContainer.ShakeButton();
                        break;
                }
                ShowNecessaryButtons();
            });
        }

        protected virtual void AnimateShow() {
            // The background starts 500 below, waits delay seconds, rises to 20 above rest in 0.2
            // s, then settles in 0.1 s.
            background.SetPositionY(yFinishPosition);
            background.Sequence(
                background.Delay(delay),
                background.Move(0.2f, 0f, yStartPosition + 20f).SetEase(DG.Tweening.Ease.OutSine),
                background.Move(0.1f, 0f, yStartPosition).SetEase(DG.Tweening.Ease.InSine)
            );
        }

        protected virtual void AnimateHide() {
            background.Sequence(
                background.Delay(delay),
                background.Move(0.1f, 0f, yStartPosition + 20f).SetEase(DG.Tweening.Ease.OutSine),
                background.Move(0.2f, 0f, yFinishPosition).SetEase(DG.Tweening.Ease.InSine)
            );
        }

        /// <summary>
        /// Each container receives the current price, boost and description and decides which of
        /// its buttons to show.
        /// </summary>
        private void ShowNecessaryButtons() {
            coinContainer.ShowNecessaryButtons(
                UpgradeManager.GetCoinPrice(),
                UpgradeManager.GetCoinBoost(),
                UpgradeManager.GetDescription(UpgradeManager.UpgradeItemType.Coin));

            flipContainer.ShowNecessaryButtons(
                UpgradeManager.GetFlipPrice(),
                UpgradeManager.GetFlipBoost(),
                UpgradeManager.GetDescription(UpgradeManager.UpgradeItemType.Flip));
        }
    }
}
