/*
 * Fetches five settings objects from Platform.Settings by string key and casts each with as, so a
 * type mismatch leaves that field null. Other managers read these statics, so Initialize must run
 * before their handlers need them.
 */
using Telretor.Application.Settings;

namespace Telretor.Application.Managers
{
	public static class SettingsManager
	{
		public static ApplicationSettings application;
		public static SoundSettings sound;
		public static MusicSettings music;
		public static GenerationSettings generation;
		public static ItemsSettings items;

		public static void Initialize()
		{
			application = Platform.Settings.GetSettings()["settings.application"] as ApplicationSettings;
			sound = Platform.Settings.GetSettings()["settings.sound"] as SoundSettings;
			music = Platform.Settings.GetSettings()["settings.music"] as MusicSettings;
			generation = Platform.Settings.GetSettings()["settings.generation"] as GenerationSettings;
			items = Platform.Settings.GetSettings()["settings.items"] as ItemsSettings;
		}
	}
}
