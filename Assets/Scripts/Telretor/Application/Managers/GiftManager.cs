using Telretor.Managers;

namespace Telretor.Application.Managers
{
	public static class GiftManager
	{
		#region Properties

		//- A gift box waits on the finish of every third level
		public const int levelsPerGift = 3;

		/// <summary>
		/// Set when the player picks up the box in this race, cleared on reset.
		/// </summary>
		static bool collected;

		/// <summary>
		/// Levels 3 to 5 share index 1, levels 6 to 8 share index 2, and so on.
		/// </summary>
		static int giftIndex => CounterManager.values.level / levelsPerGift;

		#endregion

		#region Methods

		public static void Initialize()
		{
			Subscribe();
		}

		#region Subscribe

		static void Subscribe()
		{
			Events.Reset += OnReset;
			Events.PlayerGiftBoxCollected += OnPlayerGiftBoxCollected;
			Events.GiftBoxOpenFinish += OnGiftBoxOpenFinish;
		}

		#endregion

		static void OnReset()
		{
			collected = false;
		}

		static void OnPlayerGiftBoxCollected()
		{
			collected = true;
		}

		//- The gift counts as received once its box is opened and its reward given
		static void OnGiftBoxOpenFinish()
		{
			// Stores the opened index, so IsGiftReceived stays true until the level reaches the
			// next multiple of three.
			StorageManager.SetInt("gift.received", giftIndex);
			StorageManager.Save();
		}

		public static bool IsGiftBoxCollected()
		{
			return collected;
		}

		public static bool IsGiftReceived()
		{
			// With the default of 0, levels 1 and 2 (index 0) count as already received.
			return StorageManager.GetInt("gift.received", 0) == giftIndex;
		}

		#endregion
	}
}
