/*
 * Player version of the bike. It applies the skin ItemsManager reports on enable and whenever the
 * store selects a bike, and bounces the frame and wheels on each landing. During perfect-boost
 * particles it leans the steer to a random side in proportion to the character's boost value. The
 * particle start and end events set and clear the perfect-boost flag.
 */
#pragma warning disable IDE0005
using DG.Tweening;
using Telretor.Application.Managers;

using Telretor.Entities;

namespace Telretor.Application.Entities
{

public class PlayerBike : Bike
{
	protected bool      isPerfectBoost;
	protected int       perfectBoostSteerRotationSide;

	public override void Subscribe()
	{
		base.Subscribe();

		Events.Reset                        += OnReset;
		Events.StoreBikeForGameSelected     += OnStoreBikeForGameSelected;
		Events.PlayerPerfectParticlesStart  += OnPlayerPerfectParticlesStart;
		Events.PlayerPerfectParticlesEnd    += OnPlayerPerfectParticlesEnd;
		Events.PlayerLanded                 += OnPlayerLanded;
	}

	public override void Unsubscribe()
	{
		base.Unsubscribe();

		Events.Reset                        -= OnReset;
		Events.StoreBikeForGameSelected     -= OnStoreBikeForGameSelected;
		Events.PlayerPerfectParticlesStart  -= OnPlayerPerfectParticlesStart;
		Events.PlayerPerfectParticlesEnd    -= OnPlayerPerfectParticlesEnd;
		Events.PlayerLanded                 -= OnPlayerLanded;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		isPerfectBoost = false;
		UpdateSkin();
	}

	protected virtual void OnReset()
	{
		// Runs only the Bike-level enable setup, so the perfect-boost flag and the skin are left
		// as they are on reset.
		base.OnEnable();

		steer.SetRotationZ(0);
	}

	protected void OnStoreBikeForGameSelected(int index)
	{
		UpdateSkin();
	}

	protected virtual void OnPlayerPerfectParticlesStart()
	{
		isPerfectBoost = true;
		perfectBoostSteerRotationSide = Math.Chance(50f);
	}

	protected virtual void OnPlayerPerfectParticlesEnd()
	{
		isPerfectBoost = false;
	}

	protected virtual void OnPlayerLanded(bool perfect, int flips)
	{
		if (character.GetState() != Character.State.Crash)
		{
			// Snapping the frame and wheels to rest positions before the relative MoveBy tweens
			// keeps repeated landings from stacking offsets; each part moves 0.1 and returns over
			// 0.4 seconds.
			frame.SetPosition(0, 0, 0);

			frame.Sequence(frame.MoveBy(0.2, y: -0.1).SetEase(Ease.OutQuad),
			               frame.MoveBy(0.2, y: 0.1 ).SetEase(Ease.InOutQuad));

			backWheel.SetPosition(backWheelDefaultPosition);
			backWheel.Sequence(backWheel.MoveBy(0.2, z: 0.1 ).SetEase(Ease.OutQuad),
			                   backWheel.MoveBy(0.2, z: -0.1).SetEase(Ease.InOutQuad));

			frontWheel.SetPosition(frontWheelDefaultPosition);
			frontWheel.Sequence(frontWheel.MoveBy(0.2, z: 0.1 ).SetEase(Ease.OutQuad),
			                    frontWheel.MoveBy(0.2, z: -0.1).SetEase(Ease.InOutQuad));
		}
	}

	protected override void UpdateSteerRotation()
	{
		if (character.IsAnyPointsGrounded() && isPerfectBoost)
		{
			// Example: side 1 and boost value 0.5 lerp the steer toward 30 degrees around Z.
			steer.LerpRotationZ(60 * perfectBoostSteerRotationSide * character.GetNormalizedBoostValue(), Character.rotationInterpolationZ);
		}
		else
		{
			base.UpdateSteerRotation();
		}
	}

	protected void UpdateSkin()
	{
		SetSkin(ItemsManager.GetCurrentPlayerBikeData());
	}
}

}
