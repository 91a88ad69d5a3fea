/*
 * Runs the gift box screen. On GiftState the box drops in and bounces, then the open button is
 * enabled. A tap scales the box up, raises the open-finish event, grants and saves gems, and hides
 * the box. After 1.5 seconds the screen hides and the game moves to the Finish state.
 */
namespace Telretor.Application.Screens
{
	using DG.Tweening;
	using Telretor.Application.Managers;
	using Telretor.Entities;

	//- The gift box of the finish: it falls in, opens on a tap, gives its gems and goes on to the finish
	public class Gift : Screen
	{
		public Node box;
		public Button open;
		public int gems = 20;

		public override void Subscribe()
		{
			base.Subscribe();
			Events.GiftState += OnGiftState;
		}

		protected override void OnStartHiding()
		{
			base.OnStartHiding();
			Events.OnGiftCurrencyHideRequest();
		}

		protected virtual void OnGiftState()
		{
			Show();

			// The button stays off until the landing callback, so a tap cannot open the box
			// mid-fall.
			open.SetInteractions(false);
			box.Activate();
			box.SetScale(1);
			// Starts 1000 units up and falls to the origin in 0.3 seconds.
			box.SetPosition(0, 1000);
			box.Sequence
			(
				box.Move(0.3f, 0, 0).SetEase(Ease.InQuad),
				box.Finish(Events.OnGiftBoxFirstFall),
				box.Delay(0.3f, Events.OnGiftBoxJump),
				box.MoveBy(0.2f, 0, 150).SetEase(Ease.OutQuad),
				box.MoveBy(0.2f, 0, -150).SetEase(Ease.InQuad),
				box.Finish(() =>
				{
					Events.OnGiftBoxLand();
					open.SetInteractions(true);
				})
			);
		}

		public virtual void OnOpenButtonClicked()
		{
			// Turned off first so a second tap cannot grant the gems twice.
			open.SetInteractions(false);
			Events.OnGiftBoxOpenStart();

			box.Sequence
			(
				box.Scale(1, 1.3f).SetEase(Ease.InQuad),
				box.Finish(() =>
				{
					Events.OnGiftBoxOpenFinish();
					Events.OnWhiteSplashRequest();
					Events.OnGiftCurrencyShowRequest();

					CounterManager.AddGems(gems);
					CounterManager.Save();
					Events.OnGemsParticleNodeRequest(box);

					box.Deactivate();

					Sequence (Delay(1.5f, () =>
					{
						Hide(() =>
						{
							StatesManager.ChangeState(StatesManager.State.Finish);
						});
					}));
				})
			);
		}
	}
}
