/*
 * Keeps a timed set of missions drawn from the settings, counts gameplay events toward them and
 * persists their progress. Each mission copies its goal from a settings entry and is stored by
 * that entry's index, so Load rebuilds text and goals from the current settings and restores only
 * progress. Each Update checks the timer. When it runs out, or when nothing is stored,
 * ResetMissions draws a new set. Progress is saved on level finish and on reset, not on every
 * event.
 */
using System;
using System.Collections.Generic;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class MissionsManager
	{
		#region Properties

		[Serializable]
		public class Mission
		{
			public enum Type
			{
				Flips,
				PerfectLandings,
				Coins,
				Boxes,
				Races,
				Wins,
			}

			public int index;
			public Type type;
			public string description;
			public float reachValue;
			public int reward;

			public float currentValue;
			/// <summary>
			/// Stored and restored with the progress but not read in this class.
			/// </summary>
			public float lastShownValue;
			public bool completed;
			public bool rewardReceived;

			public void AddProgress(float value)
			{
				if (!completed)
				{
					// Clamped at reachValue and frozen once completed: with reachValue 5 and
					// currentValue 4, adding 1 completes it, and later adds change nothing.
					currentValue = Mathf.Min(currentValue + value, reachValue);
					completed = currentValue >= reachValue;
				}
			}

			public void ReceiveReward()
			{
				// Sets the flag and adds gems without calling Save here, so the flag is only
				// stored by the next Save.
				rewardReceived = true;
				CounterManager.AddGems(reward);
			}
		}

		static List<Mission> missions = new List<Mission>();
		/// <summary>
		/// Seconds value from Times.NowSeconds at the last reset; 0 when nothing is stored.
		/// </summary>
		static int missionsTime;

		static int refreshTime => SettingsManager.application.missionsRefreshTime;

		#endregion

		#region Methods

		public static void Initialize()
		{
			Load();
			Subscribe();
		}

		#region Subscribe

		static void Subscribe()
		{
			Events.Update += OnUpdate;
			Events.PlayerFlipped += OnPlayerFlipped;
			Events.PlayerLanded += OnPlayerLanded;
			Events.PlayerCoinCollected += OnPlayerCoinCollected;
			Events.PlayerCollidedWithBox += OnPlayerCollidedWithBox;
			Events.LevelFinished += OnLevelFinished;
		}

		#endregion

		static void OnUpdate()
		{
			// Checked every frame; a reset restarts the timer, so it fires once per refresh
			// period.
			if (GetRemainingTime() == 0)
				ResetMissions();
		}

		static void OnPlayerFlipped()
		{
			AddProgress(Mission.Type.Flips);
		}

		static void OnPlayerLanded(bool perfect, int flips)
		{
			// Only a perfect landing after at least one flip counts.
			if (perfect && flips > 0)
				AddProgress(Mission.Type.PerfectLandings);
		}

		static void OnPlayerCoinCollected()
		{
			AddProgress(Mission.Type.Coins);
		}

		static void OnPlayerCollidedWithBox()
		{
			AddProgress(Mission.Type.Boxes);
		}

		static void OnLevelFinished()
		{
			// Relies on LevelsManager setting currentLevelSucceed before it raises LevelFinished;
			// a won race counts for both Wins and Races.
			if (LevelsManager.currentLevelSucceed)
				AddProgress(Mission.Type.Wins);

			AddProgress(Mission.Type.Races);
			Save();
		}

		static void AddProgress(Mission.Type type)
		{
			//- The tutorial race is no level of the missions, as StatesManager's Finish has it
			if (LevelsManager.isTutorial)
				return;

			foreach (Mission mission in missions)
			{
				// Several missions may share a type, and each gets one unit.
				if (mission.type == type)
					mission.AddProgress(1);
			}
		}

		public static List<Mission> GetMissions()
		{
			return missions;
		}

		//- A mission in progress: started and not completed yet
		public static bool IsAnyMissionActive()
		{
			return missions.Exists(mission => mission.currentValue > 0 && !mission.completed);
		}

		public static bool IsAnyMissionWaitingForReward()
		{
			return missions.Exists(mission => mission.completed && !mission.rewardReceived);
		}

		public static int GetRemainingTime()
		{
			// Reset at 1000 s with a 3600 s refresh gives 600 at 4000 s; at 5000 s, -400 is
			// clamped to 0.
			return System.Math.Max(missionsTime + refreshTime - Times.NowSeconds(), 0);
		}

		//- A new random set of missions from the settings, with a new timer
		public static void ResetMissions()
		{
			List<int> indexes = new List<int>();

			for (int i = 0; i < SettingsManager.application.missions.Length; i++)
				indexes.Add(i);

			// Missions come from the first missionsCount positions of this list, so missionsCount
			// must not exceed the settings missions length.
			indexes.Shuffle();

			missions.Clear();

			for (int i = 0; i < SettingsManager.application.missionsCount; i++)
				missions.Add(CreateMission(indexes[i]));

			missionsTime = Times.NowSeconds();

			Save();

			Events.OnMissionsReset();
		}

		static Mission CreateMission(int index)
		{
			// Only the configured fields are copied into a new Mission, so progress never changes
			// the settings asset's entry.
			Mission mission = SettingsManager.application.missions[index];

			return new Mission
			{
				index = index,
				type = mission.type,
				description = mission.description,
				reachValue = mission.reachValue,
				reward = mission.reward,
			};
		}

		//- Storage
		static void Load()
		{
			missionsTime = StorageManager.GetInt("missions.time", 0);

			for (int i = 0; i < StorageManager.GetInt("missions.count", 0); i++)
			{
				string key = "missions." + i;
				// The stored index must still exist in the settings missions array, since
				// CreateMission indexes it directly.
				Mission mission = CreateMission(StorageManager.GetInt(key + ".index", 0));

				mission.currentValue = StorageManager.GetFloat(key + ".currentValue", 0);
				mission.lastShownValue = StorageManager.GetFloat(key + ".lastShownValue", 0);
				mission.completed = StorageManager.GetInt(key + ".completed", 0) == 1;
				mission.rewardReceived = StorageManager.GetInt(key + ".rewardReceived", 0) == 1;

				missions.Add(mission);
			}

			// A store with no missions, as on a first run, gets a fresh set at once.
			if (missions.Count == 0)
				ResetMissions();
		}

		public static void Save()
		{
			StorageManager.SetInt("missions.time", missionsTime);
			// Load reads exactly this many numbered entries; entries stored beyond it are ignored.
			StorageManager.SetInt("missions.count", missions.Count);

			for (int i = 0; i < missions.Count; i++)
			{
				string key = "missions." + i;
				Mission mission = missions[i];

				StorageManager.SetInt(key + ".index", mission.index);
				StorageManager.SetFloat(key + ".currentValue", mission.currentValue);
				StorageManager.SetFloat(key + ".lastShownValue", mission.lastShownValue);
				StorageManager.SetInt(key + ".completed", mission.completed ? 1 : 0);
				StorageManager.SetInt(key + ".rewardReceived", mission.rewardReceived ? 1 : 0);
			}

			StorageManager.Save();
		}

		#endregion
	}
}
