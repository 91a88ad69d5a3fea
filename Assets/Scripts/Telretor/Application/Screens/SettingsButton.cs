/*
 * Corner settings button that appears in the menu state and, outside the tutorial, in the finish
 * state. It hides in the game, store, missions, gift and exchange states. Clicking it hides the
 * button and switches to the settings state.
 */
namespace Telretor.Application.Screens {
    using Entities;
    using Managers;
    using UnityEngine;
    using Telretor.Entities;
    using Telretor.Managers;

    public class SettingsButton : Screen {
        [Header("SettingsButton References")]
        public ButtonCorner settingsButton = default;

        /// <summary>
        /// States without a handler here leave the button's visibility unchanged.
        /// </summary>
        public override void Subscribe() {
            Events.MenuState += OnMenuState;
            Events.GameState += OnGameState;
            Events.StoreState += OnStoreState;
            Events.MissionsState += OnMissionsState;
            Events.FinishState += OnFinishState;
            Events.GiftState += OnGiftState;
            Events.ExchangeState += OnExchangeState;
        }

        protected override void OnStartShowing() {
            base.OnStartShowing();

            settingsButton.Show();
        }

        protected override void OnFinishShowing() {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding() {
            base.OnStartHiding();

            settingsButton.Hide();
        }

        protected override void OnFinishHiding() {
            base.OnFinishHiding();
        }

        protected virtual void OnMenuState() {
            Show();
        }

        protected virtual void OnGameState() {
            Hide();
        }

        protected virtual void OnStoreState() {
            Hide();
        }

        protected virtual void OnMissionsState() {
            Hide();
        }

        protected virtual void OnFinishState() {
            // In the tutorial the finish state leaves the button as it was.
            if(!LevelsManager.isTutorial) {
                Show();
            }
        }

        protected virtual void OnGiftState() {
            Hide();
        }

        protected virtual void OnExchangeState() {
            Hide();
        }

        public virtual void OnSettingsButtonClicked() {
            // The button hides itself before the change because no handler in this class reacts to
            // the settings state.
            Hide();
            StatesManager.ChangeState(StatesManager.State.Settings);
        }
    }
}
