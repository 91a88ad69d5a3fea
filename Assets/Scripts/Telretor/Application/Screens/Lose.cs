/*
 * Shows the lose screen on the Finish state only after a lost, non-tutorial race, and hides it at
 * once when the menu, store or settings state begins. Restart runs AnimateCollect and waits one
 * second when the race earned coins, then fades out and changes to Menu.
 */
namespace Telretor.Application.Screens
{
	using Telretor.Application.Managers;
	using Telretor.Entities;

	//- The finish of a lost race: its coins, the video reward and a restart from the menu
	public class Lose : Finish
	{
		public Button restart;

		public override void Subscribe()
		{
			base.Subscribe();
			Events.FinishState += OnFinishState;
			Events.MenuState += OnMenuState;
			Events.SettingsState += OnSettingsState;
			Events.StoreState += OnStoreState;
		}

		public override void Unsubscribe()
		{
			base.Unsubscribe();
			Events.FinishState -= OnFinishState;
			Events.MenuState -= OnMenuState;
			Events.SettingsState -= OnSettingsState;
			Events.StoreState -= OnStoreState;
		}

		protected virtual void OnFinishState()
		{
			if (!LevelsManager.currentLevelSucceed && !LevelsManager.isTutorial)
			{
				Show();
			}
		}

		protected virtual void OnMenuState()
		{
			InstantHide();
		}

		protected virtual void OnStoreState()
		{
			InstantHide();
		}

		protected virtual void OnSettingsState()
		{
			InstantHide();
		}

		public virtual void OnRestartButtonClicked()
		{
			restart.SetInteractions(false);

			float delay = 0;
			if (CounterManager.values.levelCoins > 0)
			{
				delay = 1;
				AnimateCollect();
			}
			// The delay stays 0 when no coins were earned, so the fade starts at once; the two
			// events below fire immediately either way.
			Sequence (Delay(delay, () =>
			{
				FadeHide (() =>
				{
					StatesManager.ChangeState(StatesManager.State.Menu);
				});
			}));

			Events.OnFinishRestartButtonClicked();
			Events.OnAdSquareHideRequest();
		}

		protected override void ShowScreen()
		{
			// Returning from Settings leaves the video reward button as it was instead of
			// refreshing it.
			if (StatesManager.previousState != StatesManager.State.Settings)
			{
				RefreshVideoRewardButtonState(true);
			}
			restart.SetInteractions(true);
		}
	}
}
