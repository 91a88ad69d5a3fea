/*
 * Victory screen, shown on the Finish state only when the level succeeded or the run was the
 * tutorial. OnStartShowing picks tutorial or normal visuals. ShowScreen then either plays the
 * staged entry animation or snaps everything into place, depending on whether the player is
 * returning from Settings. The collect button locks itself, may play the coin-collect animation,
 * waits, fades the screen out and switches to the Menu state. The Menu, Store and Settings states
 * hide the screen instantly. It builds on members of Finish such as animatedParent, the video
 * reward buttons, ScaleNodeFromZero and FadeHide.
 */
namespace Telretor.Application.Screens
{
    using System;
    using DG.Tweening;
    using Telretor.Application.Managers;
    using Telretor.Entities;
    using UnityEngine;

    public class Complete : Finish
    {
        [Header("Finish references")]
        public Texts texts;
        /// <summary>
        /// Spine rays restarted from the start by ActivateRayAnimation on every show.
        /// </summary>
        public Spine rays;
        public Button collect;
        public Node defaultCup;
        public Node tutorialCup;
        public ParticleSystem cupStars;

        public override void Subscribe()
        {
            base.Subscribe(); 
            Events.FinishState += OnFinishState;
            Events.MenuState += OnMenuState;
            Events.SettingsState += OnSettingsState;
            Events.StoreState += OnStoreState;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.FinishState -= OnFinishState;
            Events.MenuState -= OnMenuState;
            Events.SettingsState -= OnSettingsState;
            Events.StoreState -= OnStoreState;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            // In tutorial mode the win and place texts, the default cup and both video reward
            // buttons are hidden. The else branch reactivates the texts and the cup, but does not
            // touch the video buttons.
            if (LevelsManager.isTutorial)
            {
                tutorialCup.Activate();
                texts.tutorialCompleted.Activate();
                texts.win.Deactivate();
                texts.place.Deactivate();
                defaultCup.Deactivate();
                videoButtonGems.Deactivate();
                videoButtonCoins.Deactivate();
            }
            else
            {
                tutorialCup.Deactivate();
                texts.tutorialCompleted.Deactivate();
                texts.win.Activate();
                texts.place.Activate();
                defaultCup.Activate();
            }
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();

            if (LevelsManager.isTutorial)
            {
                // This runs only after the show has fully finished, so the tutorial-finish request
                // is raised once the screen is on display.
                Events.OnTutorialFinishRequest();
            }
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected virtual void OnFinishState()
        {
            // A failed, non-tutorial level leaves this screen hidden.
            if (LevelsManager.currentLevelSucceed || LevelsManager.isTutorial)
            {
                Show();
            }
        }

        protected virtual void OnMenuState()
        {
            InstantHide();
        }

        protected virtual void OnStoreState()
        {
            InstantHide();
        }

        protected virtual void OnSettingsState()
        {
            InstantHide();
        }

        public virtual void OnCollectButtonClicked()
        {
            // Interaction is turned off before anything else, so extra taps cannot start a second
            // hide sequence. ShowAnimated and ShowImmediately turn it back on.
            collect.SetInteractions(false);

            float delay = 0;
            // The delay depends on whether coins were earned. With levelCoins 0 the delay is 0 and
            // the fade-out starts at once. With 25 coins, AnimateCollect runs and the fade-out
            // waits 1 s.
            if (CounterManager.values.levelCoins > 0)
            {
                delay = 1;
                AnimateCollect();
            }
            // The Menu state change is placed inside FadeHide's completion, so the state switches
            // only after the screen has faded out.
            Sequence (Delay(delay, () =>
            {
                FadeHide (() =>
                {
                    StatesManager.ChangeState(StatesManager.State.Menu);
                });
            }));

            // These two events fire immediately on click, not after the delay above.
            Events.OnFinishNextButtonClicked();
            Events.OnAdSquareHideRequest();
        }

        protected override void ShowScreen()
        {
            // The SettingsState handler hides this screen instantly. Coming back from Settings
            // therefore restores it at full scale instead of replaying the entry animation.
            if (StatesManager.previousState != StatesManager.State.Settings)
            {
                ShowAnimated();
            }
            else
            {
                ShowImmediately();
            }
        }
            
        protected virtual void ShowAnimated()
        {
            // Entry order: the panel scales up first, the cup stars start after 0.2 s, then the
            // video reward button scales up (normal levels only), then the collect button.
            ScaleNodeFromZero(animatedParent, 0.2f, 0, Ease.OutSine);

            Sequence (Delay (0.2f), Finish (() =>
            {
                cupStars.Play();
            }));

            ActivateRayAnimation();

            if (!LevelsManager.isTutorial)
            {
                RefreshVideoRewardButtonState(true);
                ScaleNodeFromZero(GetVideoRewardButton(), 0.4f, 0.25f, Ease.OutBack);
            }
            ScaleNodeFromZero(collect, 0.4f, 0.5f, Ease.OutBack);
            // Collect becomes clickable right away, while its scale-in animation is still playing.
            collect.SetInteractions(true);
        }

        /// <summary>
        /// Reaches the same end state as ShowAnimated without any tweens: full scale, rays looping,
        /// stars playing and collect enabled.
        /// </summary>
        protected virtual void ShowImmediately()
        {
            ActivateRayAnimation();
            animatedParent.SetScale(1);
            if (!LevelsManager.isTutorial)
            {
                GetVideoRewardButton().SetScale(1);
            }
            collect.SetScale(1);
            collect.SetInteractions(true);
            cupStars.Play();
        }

        protected virtual void ActivateRayAnimation()
        {
            // Stopping and resetting before StartAnimation makes a reshown screen begin the
            // looping "Idle" animation from its first frame.
            rays.StopAnimations();
            rays.Reset();
            rays.StartAnimation("Idle", true);
        }

        private void OnApplicationFocus(bool focus)
        {
            // Unity calls this when the app gains or loses focus. On focus loss the collect button
            // is set to full scale, which matches the final state of its entry animation.
            if (!focus)
            {
                collect.SetScale(1);
            }
        }

        /// <summary>
        /// Serializable lets Unity show the nested text references in the inspector.
        /// </summary>
        [Serializable]
        public struct Texts
        {
            public Text win;
            public Text place;
            public Text ending;
            public Text tutorialCompleted;
        }
    }
}
