/*
 * Tracks a coin and a flip upgrade level as stored ints. It turns them into prices, next-step
 * percentages and current multipliers from the settings. OnCoinUpgraded and OnFlipUpgraded raise a
 * level and save at once; no currency is taken here.
 */
using Telretor.Managers;

namespace Telretor.Application.Managers
{
	public static class UpgradeManager
	{
		#region Properties

		public enum UpgradeItemType
		{
			Coin,
			Flip,
		}

		static int coinLevel;
		static int flipLevel;

		static int priceStep => SettingsManager.application.upgradePriceStep;
		static int coinPercent => SettingsManager.application.upgradeCoinPercent;
		static int flipPercent => SettingsManager.application.upgradeFlipPercent;

		#endregion

		#region Methods

		public static void Initialize()
		{
			coinLevel = StorageManager.GetInt("upgrade.coin", 0);
			flipLevel = StorageManager.GetInt("upgrade.flip", 0);
		}

		//- Prices grow with the level, the first upgrade is free
		public static int GetCoinPrice()
		{
			return priceStep * coinLevel;
		}

		public static int GetFlipPrice()
		{
			return priceStep * flipLevel;
		}

		//- The percentage that the next upgrade gives
		public static int GetCoinBoost()
		{
			// At 10 percent per level and level 2, the next upgrade shows 30.
			return coinPercent * (coinLevel + 1);
		}

		public static int GetFlipBoost()
		{
			return flipPercent * (flipLevel + 1);
		}

		public static string GetDescription(UpgradeItemType type)
		{
			switch (type)
			{
				case UpgradeItemType.Coin: return "COINS +";
				// Any type other than Coin gets the flip text.
				default: return "FLIP BOOST +";
			}
		}

		public static void OnCoinUpgraded()
		{
			coinLevel++;
			Save();
		}

		public static void OnFlipUpgraded()
		{
			flipLevel++;
			Save();
		}

		public static float GetCurrentBoostCoin()
		{
			// The integer product is taken first, then divided by 100f: 10 percent at level 2
			// gives 20 / 100 = 0.2, so 1.2.
			return 1f + coinPercent * coinLevel / 100f;
		}

		public static float GetCurrentBoostFlip()
		{
			return 1f + flipPercent * flipLevel / 100f;
		}

		public static float GetFlipBoostTimeMultiplier()
		{
			return GetCurrentBoostFlip();
		}

		static void Save()
		{
			StorageManager.SetInt("upgrade.coin", coinLevel);
			StorageManager.SetInt("upgrade.flip", flipLevel);
			StorageManager.Save();
		}

		#endregion
	}
}
