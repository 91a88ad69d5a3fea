using System;
using UnityEngine;
using DG.Tweening;

using Telretor.Entities;
using Telretor.Screens;
using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    /// <summary>
    /// HUD with the level number, progress bar and the player's place. It is shown in menu, game,
    /// finish and complete states and hidden under overlay states.
    /// </summary>
    public class Progress : Screen
    {
        [Header("Progress references")]
        public Node progressBar;
        public Texts texts;
        public Node tutorialText;

        /// <summary>
        /// Places come from CharactersManager.GetPlayerPosition. They are compared each Game frame
        /// to detect a change.
        /// </summary>
        protected int currentPlace;
        protected int previousPlace;

        //- Override
        public override void Subscribe()
        {
            Events.MenuState += OnMenuState;
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;
            Events.CompleteState += OnCompleteState;
            Events.SettingsState += OnSettingsState;
            Events.MissionsState += OnMissionsState;
            Events.StoreState += OnStoreState;
            Events.GiftState += OnGiftState;
            Events.PauseState += OnPauseState;
            Events.MenuTutorialState += OnMenuTutorialState;
            Events.ExchangeState += OnExchangeState;
        }
        public override void Unsubscribe()
        {
            Events.MenuState -= OnMenuState;
            Events.GameState -= OnGameState;
            Events.FinishState -= OnFinishState;
            Events.CompleteState -= OnCompleteState;
            Events.SettingsState -= OnSettingsState;
            Events.MissionsState -= OnMissionsState;
            Events.StoreState -= OnStoreState;
            Events.GiftState -= OnGiftState;
            Events.PauseState -= OnPauseState;
            Events.MenuTutorialState -= OnMenuTutorialState;
            Events.ExchangeState -= OnExchangeState;
        }

        //- Protected
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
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

        protected virtual void OnExchangeState()
        {
            Hide();
        }
        protected virtual void OnMenuState()
        {
            Show();
            // The menu starts from a bar of 0 and a fresh level number, with no place text.
            texts.placeText.Destroy();
            progressBar.SetProgress(0);
            UpdateLevel();
            tutorialText.Destroy();
        }
        protected virtual void OnMenuTutorialState()
        {
            Show();
            texts.placeText.Destroy();
            progressBar.SetProgress(0);
            UpdateLevel();
            // Same as the menu state, except the tutorial text is shown.
            tutorialText.Create(true);
        }
        protected virtual void OnGameState()
        {
            Show();
            // Place text exists only in non-tutorial levels.
            if (!LevelsManager.isTutorial)
            {
                previousPlace = -1;
                currentPlace = CharactersManager.GetPlayerPosition();
                // The text is the place number followed by the suffix Math.Position returns for
                // it.
                texts.placeText.SetText(currentPlace.ToString() + Math.Position(currentPlace));
                ShowPlaceText();
            }
        }
        protected virtual void OnFinishState()
        {
            Show();
            texts.placeText.Destroy();
            tutorialText.Destroy();
            // On finish, the bar is set straight to the player's progress instead of being eased.
            progressBar.SetProgress(LevelsManager.GetPlayerProgress());
        }
        protected virtual void OnCompleteState()
        {
            Show();
            texts.placeText.Destroy();
        }
        protected virtual void OnSettingsState()
        {
            Hide();
        }
        protected virtual void OnMissionsState()
        {
            Hide();
        }
        protected virtual void OnStoreState()
        {
            Hide();
        }
        protected virtual void OnGiftState()
        {
            Hide();
        }
        protected virtual void OnPauseState()
        {
            Hide();
        }

        //- Protected Virtual
        protected virtual void ShowPlaceText()
        {
            texts.placeText.Create(true);
            texts.placeText.SetScale(0d);
            // Pops in after 0.5. It grows from 0 to 1.2 over 0.2, then settles to 1 over 0.2, so
            // it ends 0.9 after showing.
            texts.placeText.Sequence(texts.placeText.Delay(0.5d),
                                     texts.placeText.Scale(0.2d, 1.2d)
                                         .SetEase(Ease.OutQuad),
                                     texts.placeText.Scale(0.2d, 1d)
                                         .SetEase(Ease.OutQuad));
        }
        protected virtual void AnimatePlaceChange()
        {
            // A new place change cuts off the previous pulse instead of stacking on it.
            texts.placeText.StopTweens(false, false);
            texts.placeText.Sequence(texts.placeText.Scale(0.1d, 1.2d)
                                         .SetEase(Ease.OutQuad),
                                     texts.placeText.Finish(() =>
                                     {
                                         // The number is swapped at the peak of the 0.1 grow,
                                         // before the 0.1 shrink.
                                         texts.placeText.SetText(currentPlace.ToString() + Math.Position(currentPlace));
                                     }),
                                     texts.placeText.Scale(0.1d, 1d)
                                         .SetEase(Ease.InQuad));
        }
        protected virtual void UpdateLevel()
        {
            texts.currentLevel.SetText(CounterManager.values.level.ToString());
        }
        protected virtual void UpdatePlace()
        {
            previousPlace = currentPlace;
            currentPlace = CharactersManager.GetPlayerPosition();
            // Pulses only when the place actually changed, not on every frame.
            if (previousPlace != currentPlace)
            {
                AnimatePlaceChange();
            }
        }
        protected virtual void UpdateProgress()
        {
            // Moves the bar part of the way toward the target each frame, with factor 0.2. Being
            // per frame, the easing speed follows the frame rate.
            progressBar.SetProgress(Math.Lerp(progressBar.GetProgress(), LevelsManager.GetPlayerProgress(), 0.2f));
        }

        //- Virtual
        protected virtual void Update()
        {
            // Only the Game state drives the per-frame bar and place updates. In other states both
            // stay as last set.
            switch (StatesManager.currentState)
            {
                case StatesManager.State.Game:
                    UpdateProgress();
                    UpdatePlace();
                    break;
            }
        }

        /// <summary>
        /// Serializable so both text references can be assigned in the inspector.
        /// </summary>
        [Serializable]
        public struct Texts
        {
            public Text currentLevel;
            public ShadowText placeText;
        }
    }
}
