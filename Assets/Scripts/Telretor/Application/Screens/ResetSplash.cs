using UnityEngine;
using DG.Tweening;

using Telretor.Entities;
using Telretor.Screens;
using Telretor.Managers;
using Telretor.Application.Entities;
using Telretor.Platform;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    public class ResetSplash : Screen
    {
        [Header("ResetSplash References")]
        public Node background;

        //- Override
        public override void Subscribe()
        {
            Events.CoinToCounterFinish += OnCoinToCounterFinish;
            Events.FinishRestartButtonClicked += OnFinishRestartButtonClicked;
            Events.PauseRestartButtonClicked += OnPauseRestartButtonClicked;
            Events.MenuState += OnMenuState;
            Events.MenuTutorialState += OnMenuTutorialState;
            Events.WhiteSplashRequest += OnWhiteSplashRequest;
        }
        public override void Unsubscribe()
        {
            Events.CoinToCounterFinish -= OnCoinToCounterFinish;
            Events.FinishRestartButtonClicked -= OnFinishRestartButtonClicked;
            Events.PauseRestartButtonClicked -= OnPauseRestartButtonClicked;
            Events.MenuState -= OnMenuState;
            Events.MenuTutorialState -= OnMenuTutorialState;
            Events.WhiteSplashRequest -= OnWhiteSplashRequest;
        }

        //- Events
        private void OnCoinToCounterFinish()
        {
            // Only reacts while in the Finish state, because coin-to-counter events can also
            // arrive in other states.
            if (StatesManager.currentState == StatesManager.State.Finish)
            {
                // The splash is shown unless the player both finished first and did not crash.
                if (CharactersManager.GetPlayerPosition() != 1 || PlayerManager.player.GetState() == Character.State.Crash)
                {
                    ShowSplash();
                }
            }
        }
        private void OnFinishRestartButtonClicked()
        {
            // On restart from the finish screen, the splash is shown here only when the level
            // earned no coins.
            if (CounterManager.values.levelCoins == 0)
            {
                ShowSplash();
            }
        }
        private void OnPauseRestartButtonClicked()
        {
            ShowSplash();
        }
        private void OnMenuState()
        {
            HideSplash();
        }
        private void OnMenuTutorialState()
        {
            HideSplash();
        }
        private void OnWhiteSplashRequest()
        {
            // The named tween marks an active flash. A second request during it is logged and
            // ignored rather than restarting the flash.
            if (background.GetTween("WhiteFlash") != null)
            {
                Debug.LogError("White splash already active!");
                return;
            }
            Show();
            // The flash fades in over 0.15 s, holds for 0.5 s and fades out over 0.35 s, which is
            // 1.0 s in total.
            background.SetColor(Color.white);
            background.SetFade(0d);
            background.Sequence(background.Fade(0.15f, 1d).SetEase(Ease.InQuart),
                                background.Delay(0.5),
                                background.Fade(0.35f, 0d).SetEase(Ease.OutQuart),
                                background.Complete(() => 
                                {
                                    // Restores black because ShowSplash only changes the fade and
                                    // reuses whatever colour the background has.
                                    background.SetColor(Color.black);
                                    Hide();
                                }),
                                background.Name("WhiteFlash"));
        }

        //- Protected
        private void ShowSplash()
        {
            Show();
            // Starts from transparent so the splash always fades from 0 to 1 over 0.25 s, even if
            // a previous fade was interrupted.
            background.SetFade(0d);
            background.Sequence(background.Fade(0.25d, 1d));
        }
        private void HideSplash()
        {
            // Skipped when the screen is inactive, so entering the menu without a splash showing
            // starts no fade and calls no Hide.
            if (isActiveAndEnabled)
            {
                // Snaps to opaque first, so the 0.25 s fade-out has a known starting point.
                background.SetFade(1d);
                background.Sequence(background.Fade(0.25d, 0d),
                                    background.Finish(() =>
                                    {
                                        Hide();
                                    }));
            }
        }
    }
}
