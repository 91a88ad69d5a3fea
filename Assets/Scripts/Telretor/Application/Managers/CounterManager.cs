/*
 * Holds the coins, gems, level and race counters, loads them from storage at start and writes them
 * back when a level finishes. Coin and gem changes raise events with the signed change but do not
 * save by themselves.
 */
using System;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class CounterManager
	{
		#region Properties

		[Serializable]
		public class Values
		{
			public int coins;
			public int gems;
			public int level;
			public int levelCoins;
			public int gamesCount;
			public bool ratingSet;
		}

		public static Values values;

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
			Events.Reset += OnReset;
			Events.LevelFinished += OnLevelFinished;
		}

		#endregion

		static void OnReset()
		{
			// Race coins start at zero on each reset; AddLevelCoins grows them during the race.
			values.levelCoins = 0;
		}

		//- The coin upgrade multiplies the coins of the race
		static void OnLevelFinished()
		{
			if (LevelsManager.currentLevelSucceed)
				values.level++;

			// Counted on every finish, won or lost.
			values.gamesCount++;
			// Rounds up after the boost: 7 coins with a 1.5 boost give 10.5, stored as 11. The
			// result stays in levelCoins and is not added to coins here.
			values.levelCoins = Mathf.CeilToInt(values.levelCoins * UpgradeManager.GetCurrentBoostCoin());
			Save();
		}

		public static void AddCoins(int amount)
		{
			values.coins += amount;
			Events.OnCoinsChanged(amount);
		}

		public static void RemoveCurrency(int amount)
		{
			values.coins -= amount;
			Events.OnCoinsChanged(-amount);
		}

		public static void AddGems(int amount)
		{
			values.gems += amount;
			Events.OnGemsChanged(amount);
		}

		public static void RemoveGems(int amount)
		{
			values.gems -= amount;
			Events.OnGemsChanged(-amount);
		}

		public static void AddLevelCoins(int amount)
		{
			values.levelCoins += amount;
		}

		//- Storage
		static void Load()
		{
			// Missing keys fall back to zero except level, which starts at 1; ratingSet is stored
			// as an int where only 1 reads as true.
			values = new Values
			{
				coins = StorageManager.GetInt("counter.coins", 0),
				gems = StorageManager.GetInt("counter.gems", 0),
				level = StorageManager.GetInt("counter.level", 1),
				levelCoins = StorageManager.GetInt("counter.levelCoins", 0),
				gamesCount = StorageManager.GetInt("counter.gamesCount", 0),
				ratingSet = StorageManager.GetInt("counter.ratingSet", 0) == 1,
			};
		}

		public static void Save()
		{
			StorageManager.SetInt("counter.coins", values.coins);
			StorageManager.SetInt("counter.gems", values.gems);
			StorageManager.SetInt("counter.level", values.level);
			StorageManager.SetInt("counter.levelCoins", values.levelCoins);
			StorageManager.SetInt("counter.gamesCount", values.gamesCount);
			StorageManager.SetInt("counter.ratingSet", values.ratingSet ? 1 : 0);
			StorageManager.Save();
		}

		#endregion
	}
}
