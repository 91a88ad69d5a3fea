/*
 * Fades a shared backdrop node in and out as the app moves between states. Awake records the
 * node's authored fade level so that every later show can tween back to it. Subscribe maps the
 * Finish, Exchange, Settings, Missions, Gift and Pause states to Show, and maps the Menu, Store,
 * MenuTutorial and Game states to Hide. The Screen base then calls OnStartShowing and
 * OnStartHiding, where the fade tweens run. Unsubscribe removes the same ten handlers that
 * Subscribe adds.
 */
namespace Telretor.Application.Screens
{
    using Telretor.Application.Managers;
    using DG.Tweening;
    using Telretor.Entities;

    public class Background : Screen
    {
        public Node background;

        /// <summary>
        /// The fade level to return to on each show. It is public, but Awake overwrites it with the
        /// node's current fade, so any inspector value is replaced at startup.
        /// </summary>
        public float backgroundDefaultFade;

        protected void Awake()
        {
            // This has to run before the first show, because both branches of OnStartShowing read
            // this value.
            backgroundDefaultFade = background.GetFade();
        }

        public override void Subscribe()
        {
            base.Subscribe();
            Events.MenuState += OnMenuState;
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;
            Events.SettingsState += OnSettingsState;
            Events.MissionsState += OnMissionsState;
            Events.GiftState += OnGiftState;
            Events.PauseState += OnPauseState;
            Events.MenuTutorialState += OnMenuTutorialState;
            Events.ExchangeState += OnExchangeState;
            Events.StoreState += OnStoreState;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.MenuState -= OnMenuState;
            Events.GameState -= OnGameState;
            Events.FinishState -= OnFinishState;
            Events.SettingsState -= OnSettingsState;
            Events.MissionsState -= OnMissionsState;
            Events.GiftState -= OnGiftState;
            Events.PauseState -= OnPauseState;
            Events.MenuTutorialState -= OnMenuTutorialState;
            Events.ExchangeState -= OnExchangeState;
            Events.StoreState -= OnStoreState;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            // On the very first state there is no earlier screen to cross-fade from, so the stored
            // level is applied at once through the screen's own SetFade instead of a tween.
            if (StatesManager.previousState == StatesManager.State.None)
            {
                SetFade(backgroundDefaultFade);
            }
            else
            {
                // The node is forced to 0 before the tween so each show starts from fully
                // transparent. For example, with a stored fade of 0.6 it always runs 0 to 0.6 over
                // 0.2 s, even if a hide tween was stopped halfway.
                background.SetFade(0);
                background.Sequence (background.Fade(0.2f, backgroundDefaultFade).SetEase(Ease.OutCubic));
            }
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            // Fades the node to 0 over 0.2 s with an ease-in. The node itself stays active here.
            background.Sequence (background.Fade(0.2f, 0).SetEase(Ease.InCubic));
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected virtual void OnMenuState()
        {
            Hide();
        }

        protected virtual void OnStoreState()
        {
            Hide();
        }

        protected virtual void OnMenuTutorialState()
        {
            Hide();
        }

        protected virtual void OnGameState()
        {
            Hide();
        }

        protected virtual void OnFinishState()
        {
            Show();
        }

        protected virtual void OnExchangeState()
        {
            Show();
        }

        protected virtual void OnSettingsState()
        {
            Show();
        }

        protected virtual void OnMissionsState()
        {
            Show();
        }

        protected virtual void OnGiftState()
        {
            Show();
        }

        protected virtual void OnPauseState()
        {
            Show();
        }
    }
}
