/*
 * Holds the tutorial flag, the length of the current race and whether the race was won. The length
 * is recomputed on each Reset, and the win flag is set just before LevelFinished is raised, so
 * that event's handlers read the result of the race that just ended.
 */
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class LevelsManager
	{
		#region Properties

		public static bool isTutorial;
		public static bool currentLevelSucceed;

		static float levelLength;

		#endregion

		#region Methods

		public static void Initialize()
		{
			// A stored default of 1 keeps a fresh install in the tutorial until
			// OnTutorialFinishRequest writes 0.
			isTutorial = StorageManager.GetInt("levels.tutorial", 1) == 1;

			Subscribe();
		}

		#region Subscribe

		static void Subscribe()
		{
			Events.Reset += OnReset;
			Events.CompleteState += OnCompleteState;
			Events.LoseState += OnLoseState;
			Events.TutorialFinishRequest += OnTutorialFinishRequest;
		}

		#endregion

		static void OnReset()
		{
			var settings = SettingsManager.application;

			// With length 100, step 20 and max 200, level 3 gives 140; level 7 would give 220 and
			// is capped at 200.
			if (isTutorial)
				levelLength = settings.tutorialLevelLength;
			else
				levelLength = Mathf.Min(settings.levelLength + settings.levelLengthStep * (CounterManager.values.level - 1), settings.levelLengthMax);
		}

		static void OnCompleteState()
		{
			currentLevelSucceed = true;
			Events.OnLevelFinished();
		}

		static void OnLoseState()
		{
			currentLevelSucceed = false;
			Events.OnLevelFinished();
		}

		static void OnTutorialFinishRequest()
		{
			isTutorial = false;
			StorageManager.SetInt("levels.tutorial", 0);
			StorageManager.Save();
		}

		public static float GetLevelLength()
		{
			return levelLength;
		}

		public static float GetPlayerProgress()
		{
			// Passing the finish still reads as 1.
			return Mathf.Clamp01(PlayerManager.player.GetPositionZ() / levelLength);
		}

		#endregion
	}
}
