/*
 * In-game HUD that shows on the game state and hides on the finish, missions or pause states,
 * through handlers wired in Subscribe and removed in Unsubscribe. Flips and coin pickups add to
 * collectedCoins, and that total is shown as a "+N" popup that follows the player on screen. The
 * popup multiplies the total by the current coin boost. A perfect landing with flips shows a
 * flip-boost banner.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Managers;

namespace Telretor.Application.Screens
{
	using Entities;
	using Platform;
    using Managers;

	public class Game : Screen
	{
		public Text flipBoostText;
		public Text collectedText;
		public RectTransform collectedTextRect;

		/// <summary>
		/// Fetched on the first show and reused; Update depends on it being set.
		/// </summary>
		protected UnityEngine.Camera currentCamera;
		protected int collectedCoins;

		/// <summary>
		/// Read from settings on every access.
		/// </summary>
		protected int flipReward => SettingsManager.application.rewardFlip;
		protected int perfectLandingReward => SettingsManager.application.rewardPerfectLanding;

		public override void Subscribe()
		{
			Events.GameState += OnGameState;
			Events.FinishState += OnFinishState;
			Events.MissionsState += OnMissionsState;
			Events.PauseState += OnPauseState;
			Events.PlayerLanded += OnPlayerLanded;
			Events.PlayerFlipped += OnPlayerFlipped;
			Events.PlayerCoinCollected += OnPlayerCoinCollected;
		}

		public override void Unsubscribe()
		{
			Events.GameState -= OnGameState;
			Events.FinishState -= OnFinishState;
			Events.MissionsState -= OnMissionsState;
			Events.PauseState -= OnPauseState;
			Events.PlayerLanded -= OnPlayerLanded;
			Events.PlayerFlipped -= OnPlayerFlipped;
			Events.PlayerCoinCollected -= OnPlayerCoinCollected;
		}

		protected override void OnStartShowing()
		{
			base.OnStartShowing();

			if (currentCamera == null)
			{
				currentCamera = CameraManager.camera.GetCamera();
			}

			// Resets the counter and hides both labels, so a new run starts clean.
			collectedCoins = 0;
			collectedText.SetFade(0.0f);
			flipBoostText.SetScale(0.0f);
			flipBoostText.SetRotationZ(0);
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

		protected virtual void OnGameState()
		{
			Show();
		}

		protected virtual void OnFinishState()
		{
			Hide();
		}

		protected virtual void OnMissionsState()
		{
			Hide();
		}

		protected virtual void OnPauseState()
		{
			Hide();
		}

		/// <summary>
		/// Only perfect landings with at least one flip show the banner; from two flips up, the
		/// count is added as a multiplier.
		/// </summary>
		protected virtual void OnPlayerLanded(bool perfect, int flips)
		{
			if (perfect && flips > 0)
			{
				if (flips > 1)
				{
					flipBoostText.SetData("FLIPBOOST! x" + flips);
				}
				else
				{
					flipBoostText.SetData("FLIPBOOST!");
				}

				ShowFlipBoostLabel();
			}
		}

		/// <summary>
		/// The flip reward goes into the level's coins immediately, and the popup is refreshed at
		/// once.
		/// </summary>
		protected virtual void OnPlayerFlipped()
		{
			collectedCoins += flipReward;
			AddCoins(flipReward);
			ShowCoins();
		}

		/// <summary>
		/// A pickup only adds to the popup counter here, not to the level's coins. Each pickup
		/// restarts a 0.75 s timer, or shows the popup at once if one is already visible. For
		/// example, three pickups within half a second give a single "+3".
		/// </summary>
		protected virtual void OnPlayerCoinCollected()
		{
			collectedCoins++;

			var delay = 0.75f;

			if (collectedText.GetTween("showCoins") != null)
			{
				delay = 0.0f;
			}
			
			collectedText.StopTweens();
			StopTween("collectCoinTimer");

			Sequence
			(
				Delay(delay, () => { ShowCoins(); }),
				Name("collectCoinTimer")
			);
		}

		protected virtual void AddCoins(int value = 1)
		{
			CounterManager.AddLevelCoins(value);
		}

		protected virtual void ShowFlipBoostLabel()
		{
			flipBoostText.StopTweens();
			flipBoostText.SetScale(0.0f);
			flipBoostText.SetRotationZ(-70);

			flipBoostText.Sequence
			(
				flipBoostText.Scale(0.4f, 1.0f).SetEase(Ease.OutCirc),
				flipBoostText.Delay(0.3f),
				flipBoostText.Scale(0.12f, 0.0f)
			);

			// A separate sequence, so the rotation runs alongside the scale tween.
			flipBoostText.Sequence
			(
				flipBoostText.Rotate(0.2f, 0.0f).SetEase(Ease.InOutSine)
			);
		}

		protected virtual void ShowCoins()
		{
			// For example, 3 coins with a boost of 1.5 give 4.5, which rounds up to "+5".
			var coins = Mathf.CeilToInt(collectedCoins * UpgradeManager.GetCurrentBoostCoin());

			collectedText.Create();
			collectedText.StopTweens();
			collectedText.SetText("+" + coins);

			collectedText.Sequence
			(
				collectedText.Move(0.1f, 75.0f, 0.0f, 0.0f).SetEase(Ease.InSine)
			);

			// Runs in parallel with the move: fade in, hold for 1 s, fade out.
			collectedText.Sequence
			(
				collectedText.Fade(0.1f, 1.0f).SetEase(Ease.OutSine),
				collectedText.Delay(1.0f),
				collectedText.Fade(0.1f, 0.0f).SetEase(Ease.InSine),
				collectedText.Finish(() =>
				{
					// Resets the label and zeroes the counter, so the next popup counts from 0.
					collectedText.SetPosition();
					collectedText.SetFade(0.0f);
					collectedText.Destroy();
					collectedCoins = 0;
				}),
				collectedText.Name("showCoins")
			);
		}

        /// <summary>
        /// While the popup is active, its anchors follow the player's viewport position, raised by
        /// 5% of the screen height.
        /// </summary>
        protected virtual void Update()
        {
            if (collectedText.gameObject.activeInHierarchy)
            {
                var viewPortPos = currentCamera.WorldToViewportPoint(PlayerManager.player.transform.position);
                viewPortPos = viewPortPos + new Vector3(0.0f, 0.05f);

                collectedTextRect.anchorMin = viewPortPos;
                collectedTextRect.anchorMax = viewPortPos;
            }
        }
    }
}
