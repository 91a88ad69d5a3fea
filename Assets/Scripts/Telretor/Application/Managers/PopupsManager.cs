/*
 * On finish state, asks for the rate-us popup when no rating is set, the previous state was not
 * Settings, the games count is a multiple of 5 and the level is above 2.
 */
using Telretor.Application.Entities;
using Telretor.Managers;

namespace Telretor.Application.Managers
{
	public static class PopupsManager
	{
		public static void Initialize()
		{
			Subscribe();
		}

		private static void Subscribe()
		{
			Application.Events.FinishState += OnFinishState;
		}

		private static void OnFinishState()
		{
			var rateUsValue = CounterManager.values.ratingSet;
			var isNotFromSettings = StatesManager.previousState != StatesManager.State.Settings;
			// Games count 10 at level 3 passes. Count 7, or level 2, fails.
			var gameCondition = CounterManager.values.gamesCount % 5 == 0 && CounterManager.values.level > 2;

			if (!rateUsValue && isNotFromSettings && gameCondition)
			{
				ShowRateUsPopup();
			}
		}

		public static void ShowRateUsPopup()
		{
			Application.Events.OnRateUsPopupShowRequest();
		}
	}
}
