/*
 * Routes application state events to ad calls. Menu and finish states request their ad placements.
 * Entering the game hides the square ad and, outside the tutorial, requests the game placement.
 * Leaving the finish state, showing a loading screen or an explicit hide request hides the banner
 * or square ad. Initialize must run for any of this to happen, and calling it twice would attach
 * every handler twice.
 */
namespace Telretor.Application.Managers {
    using Telretor.Managers;
    using Platform;

    public class AdManager {
        public static void Initialize() {
            Subscribe();
        }

        private static void Subscribe() {
            Events.MenuState += OnMenuState;
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;
            Events.StateChanged += OnStateChanged;
            Telretor.Events.LoadingShowed += OnLoadingShowed;
            Events.AdSquareHideRequest += OnAdSquareHideRequest;
        }

        private static void Unsubscribe() {
            Events.MenuState -= OnMenuState;
            Events.GameState -= OnGameState;
            Events.FinishState -= OnFinishState;
            Events.StateChanged -= OnStateChanged;
            Telretor.Events.LoadingShowed -= OnLoadingShowed;
            Events.AdSquareHideRequest -= OnAdSquareHideRequest;
        }

        private static void OnMenuState() {
            // The result callback is empty, so the outcome of the menu ad has no effect here.
            Ad.OnMenu(result => {
            });
        }

        private static void OnGameState() {
            Ad.Hide(Ad.Type.Square);
            // During the tutorial the square ad is still hidden, but no game ad is requested.
            if(!LevelsManager.isTutorial)
                Ad.OnGame(result => {
                });
        }

        private static void OnFinishState() {
            Ad.OnFinish(result => {
            });
        }

        private static void OnStateChanged() {
            // This switches on the state being left, so the banner is hidden whenever the finish
            // state ends, whatever the new state is.
            switch(StatesManager.previousState) {
                case StatesManager.State.Finish:
                    Ad.Hide(Ad.Type.Banner);
                    break;
            }
        }

        private static void OnLoadingShowed(System.Action action) {
            // The banner is hidden as soon as a loading screen appears.
            Ad.Hide(Ad.Type.Banner);
        }

        private static void OnAdSquareHideRequest() {
            Ad.Hide(Ad.Type.Square);
        }
    }
}
