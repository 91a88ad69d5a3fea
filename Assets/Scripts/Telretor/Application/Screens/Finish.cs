/*
 * Base for end-of-level screens: showing puts the level's coin total on the label and then hands
 * off to the subclass's ShowScreen, and AnimateCollect moves those coins into the saved balance
 * while the label counts down. A row of rewarded-video buttons offers one reward at a time, picked
 * by RefreshVideoRewardButtonState and rotated by SwitchVideoButtonType. The choice is kept in a
 * static field, so it carries over between screens and showings. A click plays a video ad; only a
 * successful result runs the matching Give*Reward method, and a failed one shakes the current
 * button.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Entities;

namespace Telretor.Application.Screens
{
    using Entities;
    using Managers;
    using Platform;

    public abstract class Finish : Screen
    {
        public Node animatedParent;
        public Text coinsAmountText;
        public Node coinImage;
        public Transform videoButtonsRoot;

        public ExtendedButton videoButtonCoins;
        public ExtendedButton videoButtonGems;
        public ExtendedButton videoButtonMissions;
        public BikeForAdButton videoButtonBike;

        /// <summary>
        /// Static, so the rotation resumes where the last finish screen left it; the default None
        /// is handled like Coins and moves on to Gems.
        /// </summary>
        protected static VideoButtonType currentVideoButtonType;

        /// <summary>
        /// Runs at the end of OnStartShowing, after the coin label already holds levelCoins.
        /// </summary>
        protected abstract void ShowScreen();

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            coinsAmountText.SetData(CounterManager.values.levelCoins);

            ShowScreen();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
            // Releases the input lock taken by AnimateCollect, since that method never unlocks it
            // itself.
            Events.OnUnlockControlRequest();
        }

        /// <summary>
        /// Locks input, tweens the label from levelCoins down to 0 over 0.3 s, then after another
        /// 0.15 s adds the same amount to the saved balance and saves.
        /// </summary>
        protected virtual void AnimateCollect()
        {
            Events.OnLockControlRequest();

            coinsAmountText.Sequence
            (
                coinsAmountText.Value
                (
                    0.30f, 
                    CounterManager.values.levelCoins,
                    0f,
                    (float x) =>
                    {
                        coinsAmountText.SetData((int)x);
                    }
                ),
                coinsAmountText.Delay
                (
                    0.15f,
                    () =>
                    {
                        // levelCoins is read when the delay fires, not when the sequence is built.
                        CounterManager.AddCoins(CounterManager.values.levelCoins);
                        CounterManager.Save();
                    }
                )
            );

            // The coin particles play only when there is something to collect.
            if (CounterManager.values.levelCoins > 0)
            {
                Events.OnCoinsParticleNodeRequest(coinImage);
            }
        }

        public virtual void OnCoinsForWatchingVideoClicked()
        {
            ShowAds(GiveCoinsReward);
        }

        public virtual void OnGemsForWatchingVideoClicked()
        {
            ShowAds(GiveGemsReward);
        }

        public virtual void OnNewMissionsForWatchingVideoClicked()
        {
            ShowAds(GiveMissionsReward);
        }

        public virtual void OnBikeForWatchingVideoClicked()
        {
            ShowAds(GiveBikeReward);
        }

        /// <summary>
        /// Result values other than Succeed and Failed are ignored.
        /// </summary>
        private void ShowAds(System.Action callback)
        {
            Ad.Show(Ad.Type.Video, (Ad.Result result) =>
            {
                if (result == Ad.Result.Succeed)
                {
                    callback();
                }

                if (result == Ad.Result.Failed)
                {
                    // Shakes whichever button is current when the ad result arrives.
                    GetVideoRewardButton().Shake();
                }
            });
        }

        /// <summary>
        /// Adds the current level amount again, so the label counts from half the new total up to
        /// it; for example 40 coins becomes 80, and the label goes from 40 to 80 over 0.5 s.
        /// </summary>
        protected void GiveCoinsReward()
        {
            CounterManager.AddLevelCoins(CounterManager.values.levelCoins);

            coinsAmountText.Sequence
            (
                coinsAmountText.Value
                (
                    0.50f,
                    CounterManager.values.levelCoins * 0.5f,
                    CounterManager.values.levelCoins,
                    (float x) =>
                    {
                        coinsAmountText.SetData((int)x);
                    }
                )
            );

            // The reward stays in levelCoins; it reaches the saved balance when AnimateCollect
            // runs.
            videoButtonCoins.Deactivate();
        }

        protected void GiveGemsReward()
        {
            Events.OnLockControlRequest();

            // The scale is kept so the button can be restored after it shrinks to zero. Otherwise
            // it would stay invisible if it were activated again.
            var initialScale = videoButtonGems.GetScale();

            videoButtonGems.Sequence
            (
                videoButtonGems.Scale(0.30f, 0.0f),
                videoButtonGems.Finish(() =>
                {
                    Events.OnUnlockControlRequest();

                    // A fixed 20 gems, saved right away rather than waiting for the collect step.
                    CounterManager.AddGems(20);
                    CounterManager.Save();

                    Events.OnGemsParticleRequest(new Vector2(50.0f, -250.0f));

                    videoButtonGems.SetScale(initialScale);
                    videoButtonGems.Deactivate();
                })
            );
        }

        /// <summary>
        /// Uses the same shrink-and-restore pattern as the gems reward, but without locking input.
        /// </summary>
        protected void GiveMissionsReward()
        {
            var initialScale = videoButtonMissions.GetScale();

            videoButtonMissions.Sequence
            (
                videoButtonMissions.Scale(0.30f, 0.0f),
                videoButtonMissions.Finish(() =>
                {
                    MissionsManager.ResetMissions();
                
                    videoButtonMissions.SetScale(initialScale);
                    videoButtonMissions.Deactivate();
                })
            );
        }

        /// <summary>
        /// Banks the level coins here, because leaving for the store skips AnimateCollect. The
        /// reset event goes out before the state change, and the offered bike is passed to the
        /// store.
        /// </summary>
        protected void GiveBikeReward()
        {
            CounterManager.AddCoins(CounterManager.values.levelCoins);
            CounterManager.Save();

            Events.OnReset();

            StatesManager.ChangeState(StatesManager.State.Store);
            Events.OnStoreSetBikeRequest(videoButtonBike.currentBikeData);
        }

        /// <summary>
        /// Starts an endless 1.07 to 1.15 yoyo pulse on the button row; the IsTweening check keeps
        /// repeated calls from stacking a second loop. All four buttons are then hidden, and at
        /// most one is shown again.
        /// </summary>
        protected void RefreshVideoRewardButtonState(bool buttonIsActive)
        {
            if (!DOTween.IsTweening(videoButtonsRoot))
            {
                var initialScale = 1.07f;
                videoButtonsRoot.localScale = new Vector3(initialScale, initialScale, initialScale);
                videoButtonsRoot.DOScale(1.15f, 0.25f).SetLoops(-1, LoopType.Yoyo); 
            }

            videoButtonGems.Deactivate();
            videoButtonCoins.Deactivate();
            videoButtonMissions.Deactivate();
            videoButtonBike.Deactivate();

            if (buttonIsActive)
            {
                int bikeFinishGames = 10;

                // The bike is offered every tenth game when a free cell exists (a negative index
                // means none). For example, gamesCount 20 gives 20 % 10 == 0, and so does 0.
                if (CounterManager.values.gamesCount % bikeFinishGames == 0 && ItemsManager.GetFirstEmptyCell() >= 0)
                {
                    currentVideoButtonType = VideoButtonType.Bike;
                    videoButtonBike.Activate();
                }
                else
                {
                    SwitchVideoButtonType();
                }
            }
        }

        /// <summary>
        /// The cycle goes Gems, then Missions, then Coins, then Gems again, and Bike leads to
        /// Coins. Missions is skipped while a mission is active, and Coins is skipped while
        /// levelCoins is 0. The recursion ends because Gems never asks to shuffle. For example,
        /// starting at Gems with an active mission and no coins, it passes Missions and Coins and
        /// settles on Gems.
        /// </summary>
        protected void SwitchVideoButtonType()
        {
            bool needToShuffle = false;

            switch (currentVideoButtonType)
            {
                case VideoButtonType.None:
                case VideoButtonType.Coins:
                {
                    currentVideoButtonType = VideoButtonType.Gems;
                }
                break;

                case VideoButtonType.Gems:
                {
                    currentVideoButtonType = VideoButtonType.Missions;

                    if (MissionsManager.IsAnyMissionActive())
                    {
                        needToShuffle = true;
                    }
                }
                break;

                case VideoButtonType.Missions:
                {
                    currentVideoButtonType = VideoButtonType.Coins;

                    if (CounterManager.values.levelCoins == 0)
                    {
                        needToShuffle = true;
                    }
                }
                break;

                case VideoButtonType.Bike:
                {
                    currentVideoButtonType = VideoButtonType.Coins;

                    if (CounterManager.values.levelCoins == 0)
                    {
                        needToShuffle = true;
                    }
                }
                break;
            }

            if (needToShuffle)
            {
                SwitchVideoButtonType();
            }
            else
            {
                GetVideoRewardButton().Activate();
            }
        }

        /// <summary>
        /// Throws while the type is still None, its initial value.
        /// </summary>
        public ExtendedButton GetVideoRewardButton()
        {
            switch (currentVideoButtonType)
            {
                case VideoButtonType.Coins:     return videoButtonCoins;
                case VideoButtonType.Gems:      return videoButtonGems;
                case VideoButtonType.Missions:  return videoButtonMissions;
                case VideoButtonType.Bike:      return videoButtonBike;

                default:
                {
                    throw new System.ArgumentException("Wrong video reward button type");
                }
            }
        }

        protected enum VideoButtonType
        {
            None,
            Coins,
            Gems,
            Missions,
            Bike
        }
    }
}
