/*
 * Keeps one music node and switches it between the main and store themes. Music enable restarts
 * the main theme at once. Entering the store crossfades to the store theme, or starts it directly
 * if nothing plays. Leaving the store crossfades back to the main theme. A crossfade fades out
 * over themeChangeFadeDuration, stops the node, then starts the new theme at volume 0 and fades it
 * up to the theme's volume. Both steps share one id so the next change can stop them.
 */
using DG.Tweening;
using Telretor.Audio;
using Telretor.Audio.Entities;

namespace Telretor.Application.Managers
{
	public static class MusicManager
	{
		public static Node music;
		static string musicChangeTweenName = "musicChange";

		public static void Initialize()
		{
			Subscribe();
		}

		private static void Subscribe()
		{
			Telretor.Events.MusicEnabled += OnMusicEnabled;
			Application.Events.StoreState += OnStoreState;
			Application.Events.StateChanged += OnStateChanged;
		}

		private static void Unsubscribe() { }

		private static void OnMusicEnabled()
		{
			PlayMainMusic();
		}

		private static void OnStoreState()
		{
			PlayStoreMusic();
		}

		private static void OnStateChanged()
		{
			// Runs on every state change but acts only when the state being left is Store.
			if (StatesManager.previousState == StatesManager.State.Store)
			{
				ChangeThemeWithFade(SettingsManager.music.mainTheme);
			}
		}

		private static void PlayMainMusic()
		{
			music?.Stop();
			music = Music.Play(SettingsManager.music.mainTheme, true);
		}

		private static void PlayStoreMusic()
		{
			if (music != null)
			{
				ChangeThemeWithFade(SettingsManager.music.storeTheme);
			}
			else
			{
				music = Music.Play(SettingsManager.music.storeTheme, true);
			}
		}

		private static void ChangeThemeWithFade(Reference newTheme)
		{
			// Stopping an unfinished crossfade by its id keeps two fades from driving the volume
			// at once.
			music?.StopTween(musicChangeTweenName, false);

			// If no node is playing, no crossfade or theme change happens.
			music?.Sequence(music.Volume(SettingsManager.music.themeChangeFadeDuration, 0.0), music.Finish(() =>
			{
				music?.Stop();
				music = Music.Play(newTheme, true);
				music?.SetVolume(0.0);
				music?.Sequence(music.Volume(SettingsManager.music.themeChangeFadeDuration, newTheme.volume)).SetId(musicChangeTweenName);
			})).SetId(musicChangeTweenName);
		}
	}
}
