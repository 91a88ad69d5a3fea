/*
 * Sets an audio mixer's lowpass parameter to the configured enabled value in menu, pause, lose and
 * complete states and on start or music enable, and to the disabled value in game state or, after
 * a delay, in store state. Two static handles keep the running parameter tween and the pending
 * delayed disable so a later request can cancel them. Handlers read SettingsManager.music, so it
 * must be loaded before any of these events fire.
 */
using DG.Tweening;
using Telretor.Managers;

namespace Telretor.Application.Managers
{
	public static class MixerManager
	{
		/// <summary>
		/// Each enable or disable kills this before starting a new one, so only one tween writes
		/// the parameter at a time.
		/// </summary>
		private static Tween lowpassTween;
		private static Sequence delayedDisable;

		private static readonly string lowpassKey = "lowpass";

		public static void Initialize()
		{
			Subscribe();
		}

		private static void Subscribe()
		{
			Telretor.Events.ApplicationStarted += OnApplicationStarted;

			Telretor.Events.MusicEnabled += OnMusicEnabled;

			Application.Events.MenuState += OnMenuState;
			Application.Events.GameState += OnGameState;
			Application.Events.LoseState += OnLoseState;
			Application.Events.PauseState += OnPauseState;
			Application.Events.CompleteState += OnCompleteState;
			Application.Events.StoreState += OnStoreState;
		}

		private static void OnApplicationStarted()
		{
			EnableFilter(false);
		}

		private static void OnMusicEnabled()
		{
			EnableFilter(false);
		}

		private static void OnMenuState()
		{
			EnableFilter(false);
		}

		private static void OnStoreState()
		{
			// The wait equals the theme fade-out that MusicManager runs on entering the store, so
			// the filter opens as the store theme starts fading in.
			delayedDisable = DOTween.Sequence().AppendInterval(SettingsManager.music.themeChangeFadeDuration).AppendCallback(() => { DisableFilter(true); });
		}

		private static void OnGameState()
		{
			DisableFilter(true);
		}

		private static void OnLoseState()
		{
			EnableFilter(true);
		}

		private static void OnPauseState()
		{
			EnableFilter(false);
		}

		private static void OnCompleteState()
		{
			EnableFilter(true);
		}

		public static void EnableFilter(bool animation = true)
		{
			// Cancelling the pending store-state disable keeps it from reopening the filter after
			// a later state has enabled it.
			delayedDisable?.Kill();
			lowpassTween?.Kill();

			if (animation)
			{
				float oldValue = 0.0f;
				// Reading the current value lets the tween start from wherever an interrupted
				// tween left the parameter.
				SettingsManager.music.lowpassMixer.GetFloat(lowpassKey, out oldValue);
				lowpassTween = DOTween.To(value => { SettingsManager.music.lowpassMixer.SetFloat(lowpassKey, value); }, oldValue, SettingsManager.music.lowpassFilterEnabled, SettingsManager.music.lowpassFilterDuration);
			}
			else
			{
				SettingsManager.music.lowpassMixer.SetFloat(lowpassKey, SettingsManager.music.lowpassFilterEnabled);
			}
		}

		public static void DisableFilter(bool animation = true)
		{
			// Only the parameter tween is stopped here; a pending delayed disable still runs.
			lowpassTween?.Kill();

			if (animation)
			{
				float oldValue = 0.0f;
				SettingsManager.music.lowpassMixer.GetFloat(lowpassKey, out oldValue);
				lowpassTween = DOTween.To(value => { SettingsManager.music.lowpassMixer.SetFloat(lowpassKey, value); }, oldValue, SettingsManager.music.lowpassFilterDisabled, SettingsManager.music.lowpassFilterDuration);
			}
			else
			{
				SettingsManager.music.lowpassMixer.SetFloat(lowpassKey, SettingsManager.music.lowpassFilterDisabled);
			}
		}
	}
}
