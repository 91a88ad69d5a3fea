/*
 * Keeps the game's current and previous state in static fields and turns each change into events.
 * ChangeState ignores a request for the state already active, records the old state, raises
 * StateChanged, then raises the event for the new state. Some transitions raise Reset first,
 * Finish can redirect straight on to Gift or Missions by calling ChangeState again, and leaving
 * Prepare also raises Resume.
 */
using Telretor.Scenes.Game.Entities;

namespace Telretor.Application.Managers
{
    public class StatesManager
    {
        #region Properties

        #region Enums

        public enum State
        {
            None,
            Menu,
            Game,
            Finish,
            Lose,
            Complete,
            Settings,
            Pause,
            Prepare,
            Store,
            Missions,
            Gift,
            MenuTutorial,
            Exchange,
        }

        #endregion

        public static State currentState;
        public static State previousState;

        #endregion

        #region Methods

        public static void Initialize()
        {
            Subscribe();
        }

        #region Subscribe

        static void Subscribe()
        {
            Telretor.Events.ApplicationStarted += OnApplicationStarted;
            Telretor.Events.ApplicationPaused += OnApplicationPaused;
        }

        static void Unsubscribe()
        {
            Telretor.Events.ApplicationStarted -= OnApplicationStarted;
            Telretor.Events.ApplicationPaused -= OnApplicationPaused;
        }

        #endregion

        /// <summary>
        /// On launch the tutorial takes priority over active missions, which take priority over the
        /// plain menu. Since the state starts as None, the Menu and Missions branches both raise
        /// Reset.
        /// </summary>
        static void OnApplicationStarted()
        {
            if (LevelsManager.isTutorial)
                ChangeState(State.MenuTutorial);
            else if (MissionsManager.IsAnyMissionActive())
                ChangeState(State.Missions);
            else
                ChangeState(State.Menu);
        }

        static void OnApplicationPaused(bool audio)
        {
            // Pauses only during gameplay outside the tutorial; in other states the pause is
            // ignored.
            if (currentState == State.Game && !LevelsManager.isTutorial)
                ChangeState(State.Pause);
        }

        public static void ChangeState(State state)
        {
            if (currentState != state)
            {
                previousState = currentState;

                currentState = state;

                // Raised before the state-specific event, so handlers of both already see the new
                // currentState and previousState.
                Events.OnStateChanged();

                switch (currentState)
                {
                    case State.Menu:
                        switch (previousState)
                        {
                            // Entering Menu from None, Finish or Pause resets first; from states
                            // such as Settings or Store it does not.
                            case State.None:
                            case State.Finish:
                            case State.Pause: Events.OnReset(); break;
                        }

                        Events.OnMenu();
                        break;

                    case State.Game:
                        Events.OnGame();
                        break;

                    case State.Finish:

                        // When Finish is reached from Missions or Settings, it does not bounce
                        // back to Missions. A collected but unreceived gift box takes priority,
                        // then missions waiting for a reward outside the tutorial; otherwise
                        // Finish stays and its event fires.
                        bool requestMissions = previousState == State.Missions;
                        bool requestSettings = previousState == State.Settings;

                        bool missionState = !requestMissions && !requestSettings && !LevelsManager.isTutorial && MissionsManager.IsAnyMissionWaitingForReward();

                        if (GiftManager.IsGiftBoxCollected() && !GiftManager.IsGiftReceived())
                        {
                            // The nested call makes Finish the previous state of Gift or Missions,
                            // and the outer call then also sees previousState as Finish, so
                            // Finish's own event is not raised.
                            ChangeState(State.Gift);
                        }
                        else if (missionState)
                        {
                            ChangeState(State.Missions);
                        }
                        else
                        {
                            Events.OnFinish();
                        }

                        break;

                    case State.Lose:
                        Events.OnLose();
                        break;

                    case State.Store:
                        Events.OnStore();
                        break;

                    case State.Pause:
                        Events.OnPause();
                        break;

                    case State.Prepare:
                        Events.OnPrepareState();
                        break;

                    case State.Settings:
                        Events.OnSettings();
                        break;

                    case State.Missions:

                        if (previousState == State.None)
                            Events.OnReset();

                        Events.OnMissions();
                        break;

                    case State.Complete:
                        Events.OnComplete();
                        break;

                    case State.Gift:
                        Events.OnGift();
                        break;

                    case State.MenuTutorial:
                        Events.OnReset();
                        Events.OnMenuTutorialState();
                        break;

                    case State.Exchange:
                        Events.OnExchangeState();
                        break;
                }

                // Leaving Prepare for any state raises Resume after the new state's event.
                if (previousState == State.Prepare)
                    Events.OnResume();
            }
        }

        /// <summary>
        /// Swaps back, since the state being left becomes previousState. Unless Finish redirects,
        /// two calls in a row return to where they started.
        /// </summary>
        public static void ChangeStateToPrevious()
        {
            ChangeState(previousState);
        }

        #endregion
    }
}
