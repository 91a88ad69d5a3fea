using UnityEngine;
using DG.Tweening;

using Telretor.Screens;
using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    /// <summary>
    /// Visible only during the Game state outside tutorials. Each other subscribed state hides it.
    /// </summary>
    public class PauseButton : Screen
    {
        [Header("PauseButton References")]
        public ButtonCorner pauseButton;

        //- Override
        public override void Subscribe()
        {
            Events.GameState += OnGameState;
            Events.MissionsState += OnMissionState;
            Events.CompleteState += OnCompleteState;
            Events.LoseState += OnLoseState;
            Events.PauseState += OnPauseState;
            Events.GiftState += OnGiftState;
        }
        /// <summary>
        /// Must remove exactly the handlers added in Subscribe, or the handlers keep firing after
        /// unsubscribing.
        /// </summary>
        public override void Unsubscribe()
        {
            Events.GameState -= OnGameState;
            Events.MissionsState -= OnMissionState;
            Events.CompleteState -= OnCompleteState;
            Events.LoseState -= OnLoseState;
            Events.PauseState -= OnPauseState;
            Events.GiftState -= OnGiftState;
        }

        //- Protected
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            // The corner button runs its own show and hide, started alongside the screen's.
            pauseButton.Show();
        }
        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }
        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            pauseButton.Hide();
        }
        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected virtual void OnGameState()
        {
            // Tutorial levels run without a pause button.
            if (!LevelsManager.isTutorial)
            {
                Show();
            }
        }
        protected virtual void OnPauseState()
        {
            Hide();
        }
        protected virtual void OnMissionState()
        {
            Hide();
        }
        protected virtual void OnLoseState()
        {
            Hide();
        }
        protected virtual void OnCompleteState()
        {
            Hide();
        }
        protected virtual void OnGiftState()
        {
            Hide();
        }

        //- Public
        public virtual void OnPauseButtonClicked()
        {
            // This only requests the Pause state. The screen hides itself when the PauseState
            // event comes back.
            StatesManager.ChangeState(StatesManager.State.Pause);
        }
    }
}
