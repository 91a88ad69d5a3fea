/*
 * Tutorial overlay screen driven by state events. The menu state fades it in with its text hidden,
 * while the menu tutorial and prepare states show it with the text. The game state fades it out.
 * Settings, missions, store, gift and exchange states hide it instantly.
 */
namespace Telretor.Application.Screens {
    using Managers;
    using Telretor.Entities;

    public class Tutorial : Screen {
        public Text tutorialText;

        public override void Subscribe() {
            base.Subscribe();

            Events.GameState += OnGameState;
            Events.SettingsState += OnSettingsState;
            Events.MenuState += OnMenuState;
            Events.MissionsState += OnMissionsState;
            Events.StoreState += OnStoreState;
            Events.GiftState += OnGiftState;
            Events.MenuTutorialState += OnMenuTutorialState;
            Events.ExchangeState += OnExchangeState;
            Events.PrepareState += OnPrepareState;
        }


        public override void Unsubscribe() {
            base.Unsubscribe();

            Events.GameState -= OnGameState;
            Events.SettingsState -= OnSettingsState;
            Events.MenuState -= OnMenuState;
            Events.MissionsState -= OnMissionsState;
            Events.StoreState -= OnStoreState;
            Events.GiftState -= OnGiftState;
            Events.MenuTutorialState -= OnMenuTutorialState;
            Events.ExchangeState -= OnExchangeState;
            Events.PrepareState -= OnPrepareState;
        }

        protected override void OnStartShowing() {
            base.OnStartShowing();
        }

        protected override void OnFinishShowing() {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding() {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding() {
            base.OnFinishHiding();
        }

        protected virtual void OnMenuState() {
            FadeShow();
            // The text is deactivated after the fade starts, so only the overlay remains on the
            // plain menu.
            tutorialText.Deactivate();
        }

        protected virtual void OnMenuTutorialState() {
            Show();
            tutorialText.Activate();
        }

        protected virtual void OnGameState() {
            // If the current state still reports Prepare when the game state fires, the overlay
            // simply fades out. In other cases the three fade tweens that FadeHide started are
            // additionally set with DOTween's SetUpdate(true). That makes them run independently
            // of Time.timeScale, so they finish even if the game time scale is changed.
            if(StatesManager.currentState == StatesManager.State.Prepare) {
                FadeHide();
                return;
            }
            FadeHide();

            GetTween(fadeScreenTweenName).SetUpdate(true);
            GetTween(fadeSpinesTweenName).SetUpdate(true);
            GetTween(fadeMaterialsTweenName).SetUpdate(true);
        }

        protected virtual void OnExchangeState() {
            // These states hide the overlay at once, without a fade, so it never overlaps the
            // incoming screen.
            InstantHide();
        }

        protected virtual void OnPrepareState() {
            Show();
            tutorialText.Activate();
        }

        protected virtual void OnSettingsState() {
            InstantHide();
        }

        protected virtual void OnMissionsState() {
            InstantHide();
        }

        protected virtual void OnStoreState() {
            InstantHide();
        }

        protected virtual void OnGiftState() {
            InstantHide();
        }
    }
}
