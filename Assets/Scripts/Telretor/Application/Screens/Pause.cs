using System;
using UnityEngine;
using DG.Tweening;
using Coffee.UIEffects;

using Telretor.Entities;
using Telretor.Managers;
using Telretor.Screens;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    /// <summary>
    /// Shown whenever the PauseState event fires. Restart leads to the Menu state and continue
    /// leads to the Prepare state, each only after the screen has hidden.
    /// </summary>
    public class Pause : Screen
    {
        [Header("Pause References")]
        public Button restartButton;
        public Button continueButton;
        public Node vibrationToggle;
        public Node foreground;

        //- Override
        public override void Subscribe()
        {
            base.Subscribe();
            Events.PauseState += OnPauseState;
        }
        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.PauseState -= OnPauseState;
        }

        //- Protected
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            // Only the foreground pops in, scaling from 0 to 1 over 0.1. The buttons are set to
            // full size on every showing.
            restartButton.SetScale(1f);
            continueButton.SetScale(1f);
            foreground.SetScale(0d);
            foreground.Sequence(foreground.Scale(0.1d, 1d)
                .SetEase(Ease.OutQuad));
            // The vibration toggle is shown only where Vibration.Available() reports support.
            if (Vibration.Available())
            {
                vibrationToggle.Activate();
            }
            else
            {
                vibrationToggle.Deactivate();
            }
        }
        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }
        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }
        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected virtual void OnPauseState()
        {
            Show();
        }
        
        //- Public
        public virtual void OnRestartButtonClicked()
        {
            // The hide waits 0.25, and Menu is entered only once the hide completes. The restart
            // event below fires at once, before the delay has passed.
            Sequence(Delay(0.25d, () =>
            {
                Hide(() =>
                {
                    StatesManager.ChangeState(StatesManager.State.Menu);
                });
            }));
            Events.OnPauseRestartButtonClicked();
        }
        public virtual void OnContinueButtonClicked()
        {
            Hide(() => 
            {
                StatesManager.ChangeState(StatesManager.State.Prepare);
            });
        }
    }
}
