/*
 * Drives the player's bike from pointer input. Horizontal drag sets a target X that is eased
 * toward each frame. A press starts movement on the ground or ramps up the flip rate in the air,
 * and a release reverses this. Airborne, LateUpdate spins the bike frame and counts full turns
 * into flip events; landing and finishing become global events and game-state changes. The player
 * also owns a pooled CharacterCollider that it creates, rebinds on reset and destroys with itself.
 */
#pragma warning disable IDE0005
using UnityEngine;

using DG.Tweening;

using Telretor.Managers;
using Telretor.Application.Managers;
using Telretor.Entities;

namespace Telretor.Application.Entities
{

public class Player : Character, IPoolable
{

	float                               targetX;

	const float                         lerpXFactor = 0.06f;

	/// <summary>
	/// Static, so the pressed state is shared by every Player instance and is not touched by Reset.
	/// </summary>
	static bool                         pointerDown;

	protected bool                      perfect;
	protected bool                      isPerfectParticlesRunning;

	protected CharacterCollider         characterCollider;

	float                               controlRangeX
    {
	    get
	    {
	        return SettingsManager.application.controlRangeX;
	    }
	}


	bool isPreFlipAvailable;
	bool isFlipStarted;
	float flipDirection;

	protected void OnPointerDown()
	{
		pointerDown = true;

		targetX = GetPositionX();

		if (StatesManager.currentState == StatesManager.State.Game)
		{
			if (IsGrounded())
			{
				StartMove();
			}
			else
			{
				// In the air a press leaves movement alone and only raises the flip interpolation
				// toward full flip rate.
				StartFlipInterpolationTween();
			}
		}
	}

	protected virtual void OnPointerUp()
	{
		pointerDown = false;

		// At tutorial step 0 the player keeps moving after release; see IsStopMoveShouldCalled.
		if (IsGrounded() && StatesManager.currentState == StatesManager.State.Game && IsStopMoveShouldCalled())
		{
			StopMove();
		}

		StopFlipInterpolationTween();
	}

	void OnPointerMove(Vector2 delta)
	{
		switch (state)
		{
			case State.Start:
			case State.Normal:
				// Example: sensitivity 0.01 times a player multiplier of 2 turns a delta.x of 100
				// into a 2-unit shift of targetX.
				float controlSensitivity = SettingsManager.application.controlSensitivity * PlayerManager.GetSensitivity();

				targetX += delta.x * controlSensitivity;
				break;
		}
	}

	void ControlUpdate()
	{
		UpdatePositionX();
		// Example: at speed factor 1 and time scale 1 the factor is 0.06; with time scale 0 the
		// easing stops.
		LerpPositionX(targetX, lerpXFactor * GetSpeedFactor() * Time.timeScale);
	}

	void UpdatePositionX()
	{
		// First limits the target to the configured track width, then narrows it further by nearby
		// side obstacles.
		targetX = Mathf.Clamp(targetX, -controlRangeX, controlRangeX);

		Vector3 origin = GetPosition() + new Vector3(0, 0.5f);

		bool isRightBlocked = Physics.Raycast(new Ray(origin, Vector3.right), out var rightHit, 1, LayerMask.GetMask("Trampoline", "BoostPlatform"));
		bool isLeftBlocked  = Physics.Raycast(new Ray(origin, Vector3.left ), out var leftHit , 1, LayerMask.GetMask("Trampoline", "BoostPlatform"));

		// A hit within one unit to the side caps targetX half a unit short of it; example: range 2
		// and a right hit at x 1.2 give a maximum of 0.7.
		targetX = Mathf.Clamp(targetX,
			                isLeftBlocked  ? leftHit.point.x  + 0.5f : -controlRangeX, 
			                isRightBlocked ? rightHit.point.x - 0.5f :  controlRangeX);
	}

	public override void Subscribe()
	{
		base.Subscribe();

		Events.PointerDown                  += OnPointerDown;
		Events.PointerUp                    += OnPointerUp;
		Events.PointerMove                  += OnPointerMove;

		Events.PlayerLanded                 += OnPlayerLanded;
		Events.PlayerFlipped                += OnPlayerFlipped;

		Events.PlayerPerfectParticlesStart  += OnPlayerPerfectParticlesStart;
		Events.PlayerPerfectParticlesEnd    += OnPlayerPerfectParticlesEnd;
	}

	public override void Unsubscribe()
	{
		base.Unsubscribe();

		Events.PointerDown                  -= OnPointerDown;
		Events.PointerUp                    -= OnPointerUp;
		Events.PointerMove                  -= OnPointerMove;

		Events.PlayerLanded                 -= OnPlayerLanded;
		Events.PlayerFlipped                -= OnPlayerFlipped;

		Events.PlayerPerfectParticlesStart  -= OnPlayerPerfectParticlesStart;
		Events.PlayerPerfectParticlesEnd    -= OnPlayerPerfectParticlesEnd;
	}

	public override void Reset()
	{
		base.Reset();

		targetX                             = GetPositionX();

		isFlipStarted                       = false;
		perfect                             = false;
		isPerfectParticlesRunning           = false;

		// The null-conditional skips rebinding while no collider has been created.
		characterCollider?.BindToCharacter(this);

        SetRiderColor(new Color32(255, 255, 255, 0));
	}

	protected override void OnMenuState()
	{
		base.OnMenuState();

		UpdatePoints();
		UpdatePosition();

		Events.OnCameraResetRequest();
	}

	protected override void OnCreate()
	{
		SetRiderTexture(Resources.Load("Textures/Characters/Character.1") as Texture);

		// The collider is a separate pooled element that follows this player; OnDestroy returns
		// it.
		characterCollider = PoolsManager.CreateElement<CharacterCollider>();
		characterCollider.BindToCharacter(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		characterCollider.Destroy();
	}

	public void AnimateRevive()
	{
		animator.Play("Idle");

		if (pointerDown)
		{
			currentRegularSpeed = 0.25f;

			StartMove();
		}
		else
		{
			currentRegularSpeed = 0.25f;

			StopMove();
		}

		float duration    = 0.1f;
		float maxAlpha    = 200;

		// Six flashes, each starting duration*(i-1) seconds in while duration grows by 0.01:
		// delays 0, 0.11, 0.24, 0.39, 0.56 and 0.75, each raising alpha from 50 to 200 and fading
		// to 0 over its duration.
		for (int i = 1; i <= 6; i++)
		{
			Sequence
			(
				Delay(duration * (i - 1)),
				Value(duration * 0.5f, 50, maxAlpha, v => { SetRiderColor(new Color32(255, 255, 255, (byte)v)); }),
				Value(duration * 0.5f, maxAlpha, 0, v => { SetRiderColor(new Color32(255, 255, 255, (byte)v)); })
			);

			duration    += 0.01f;
		}
	}

	protected void OnPlayerLanded(bool perfect, int flips)
	{
		// PlayerLanded is raised by this player's OnGrounded, so a perfect landing boosts by the
		// flip count it reported there.
		if (perfect)
		{
			PerfectBoost(flips);
		}
	}

	protected void OnPlayerFlipped()
	{
		flipCount ++;
	}

	public bool IsFlipStarted()
	{
		return isFlipStarted;
	}

	protected void OnPlayerPerfectParticlesStart()
	{
		isPerfectParticlesRunning = true;

		CreateTrail();
		trail.SetColor(new Color(1f, 0.5f, 0f));
	}

	protected void OnPlayerPerfectParticlesEnd()
	{
		isPerfectParticlesRunning = false;

		DestroyTrail();
	}
	
	protected override void StartMove()
	{
		base         .StartMove();
		Events.OnPlayerStartMove();

		Sequence(
			Delay(1,() =>
			{
				Events.OnPlayerSpeedUp();
			}));
	}

	protected override void StopMove()
	{
		base         .StopMove();
		Events.OnPlayerStopMove();

		Sequence(
			Delay(1,() =>
			{
				Events.OnPlayerSlowDown();
			}));
	}

	protected override void OnGrounded()
	{
		base.OnGrounded();

		StopFlipInterpolationTween();

		if (StatesManager.currentState == StatesManager.State.Game)
		{
			if (!ControlManager.action)
			{
				if(IsStopMoveShouldCalled())
				{
					StopMove();
				}
			}
			else
			{
				StartMove();
			}

			// Raised after movement has been updated; OnPlayerLanded here and PlayerBike both
			// react to it, and perfect comes from the first ground touch.
			Events.OnPlayerLanded(perfect, flipCount);
		}

		isFlipStarted = false;
	}

	protected override void OnFirstGroundTouching()
	{
		base.OnFirstGroundTouching();

		Events.OnPlayerFirstWheelLanded();

		// Perfect is set before the angle test; a wrapped pitch beyond plus or minus the death
		// angle, such as 50 with a death angle of 40, crashes the player instead.
		perfect = true;

		float deathAngle    = SettingsManager.application.playerLandingDeathAngle;
		float currentAngle  = Math.WrapAngle(bike.frame.transform.eulerAngles.x);

		if (currentAngle > deathAngle || currentAngle < -deathAngle)
		{
			SetState(State.Crash);
		}
	}

	protected override void OnStartFalling()
	{
		base.OnStartFalling();

		StopMoveTweens();

		if (ControlManager.action)
		{
			StartFlipInterpolationTween();
		}

		Events.OnPlayerFallStarted();

		// Re-arms the 270-degree pre-flip event for this jump.
		isPreFlipAvailable = true;

		// From level 3 the spin direction comes from Math.Chance; earlier levels always use -1.
		if(CounterManager.values.level >= 3)
		{
			flipDirection = Math.Chance(50f);
		}
		else
		{
			flipDirection = -1;
		}

		if (LevelsManager.isTutorial) {
			StartFlipInterpolationTween();
		}
	}

	protected override void OnFinish()
	{
		base.OnFinish();

		Events.OnPlayerFinished();

		if(CharactersManager.GetPlayerPosition() == 1)
		{
			StatesManager.ChangeState(StatesManager.State.Complete);
		}
		else
		{
			StatesManager.ChangeState(StatesManager.State.Lose);
		}
	}

	protected override void OnGameState()
	{
		base.OnGameState();

		isFlipStarted = false;
	}

	protected override void OnStop()
	{
		base.OnStop();

		HideCrown();

		StatesManager.ChangeState(StatesManager.State.Finish);
	}

	protected override void OnCrash()
	{
		base.OnCrash();

		Events.OnPlayerCrashed();
	}

	protected override void OnTriggerEnter(Collider collider)
	{
		base.OnTriggerEnter(collider);

		// Searches upward from the hit collider, so child colliders of a coin or gift box still
		// resolve to it.
		Node node = collider.gameObject.GetComponentInParent<Node>();

		if (node != null)
		{
			switch (node)
			{
				case Coin coin:
					OnTriggerEnterWithCoin(coin);
					break;

				case GiftBox giftBox:
					OnTriggerEnterWithGiftBox(giftBox);
					break;
			}
		}
	}

	protected virtual void OnTriggerEnterWithCoin(Coin coin)
	{
		coin.AnimateCollect();

		CounterManager.AddLevelCoins(1);

		Events.OnPlayerCoinCollected();
	}

	protected virtual void OnTriggerEnterWithGiftBox(GiftBox giftBox)
	{
		giftBox.AnimateCollect();

		Events.OnPlayerGiftBoxCollected();
	}

	protected override void OnCollisionWithMisc(Node obj)
	{
		base.OnCollisionWithMisc(obj);

		if(LayerMask.LayerToName(obj.gameObject.layer) == "Box")
		{
			Events.OnPlayerCollidedWithBox();
		}
	}

	public float GetFlipAngle()
	{
		return flipAngle;
	}

	public float GetFlipCount()
	{
		return flipCount;
	}

	protected override void Boost()
	{
		base.Boost();

		Events.OnPlayerBoosted();
	}

	public override float GetPerfectTime()
	{
		// Example: an end time of 2 with a multiplier of 1.5 gives a 3-second perfect window.
		return SettingsManager.application.playerPerfectEndTime * UpgradeManager.GetFlipBoostTimeMultiplier();
	}

	protected virtual void StartFlipInterpolationTween()
	{
		// Stopping the named tween first keeps a single interpolation tween running, and the ramp
		// continues from the current value instead of jumping.
		StopTween("flipInterpolation", false);

		// Slow or falling bikes reach full flip rate in 30% of the start time.
		float interpolationMultiplier = verticalVelocity > 0.04 ? 1f : 0.3f;

		Sequence(Name("flipInterpolation"),
			Value(flipInterpolationTimeStart * interpolationMultiplier, currentFlipInterpolation, 1,(float value) =>
			{
				currentFlipInterpolation = value;
			}));
	}

	protected virtual void StopFlipInterpolationTween()
	{
		// Ramps back to 0 from the current value, so a flip in progress slows down rather than
		// stopping at once.
		StopTween("flipInterpolation", false);

		Sequence(Name("flipInterpolation"),
			Value(flipInterpolationTimeFinish, currentFlipInterpolation, 0,(float value) =>
			{
				currentFlipInterpolation = value;
			}));
	}

	protected override void Push(float horForce, float forwForce)
	{

	}

	protected void CheckFlip(float flip)
	{
		isFlipStarted = true;

		// Example: flipAngle 350 plus 15 gives 365, which wraps to 5, raises PlayerFlipped and
		// re-arms the pre-flip; passing 270 raises PlayerPreFlipped once per turn.
		flipAngle += flip;

		if(flipAngle > 270 && isPreFlipAvailable)
		{
			isPreFlipAvailable = false;
			Events.OnPlayerPreFlipped();
		}

		if(flipAngle > 360)
		{
			flipAngle -= 360;
			isPreFlipAvailable = true;

			Events.OnPlayerFlipped();
		}
	}

	protected override bool IsCrownShouldShowed()
	{
		return !LevelsManager.isTutorial;
	}

	protected override bool IsStopMoveShouldCalled()
	{
		// Movement is kept only at tutorial step 0 of a tutorial level; everywhere else stopping
		// is allowed.
		return !LevelsManager.isTutorial || TutorialManager.tutorialStep != 0;
	}

	protected override bool IsTrailDestroyNeeded()
	{
		return base.IsTrailDestroyNeeded() && !isPerfectParticlesRunning;
	}

	protected void UpdateFlip()
	{
		if (IsAnyPointsGrounded())
		{
			// On the ground, while perfect particles run, the frame leans back up to 60 degrees
			// and lifts up to 0.2, scaled by the boost value; otherwise it eases back to level.
			float normalizedBoostValue = isPerfectParticlesRunning ? GetNormalizedBoostValue() : 0;

			bike.frame.LerpRotationX(-60 * normalizedBoostValue, 0.15f);
			bike.frame.LerpPositionY(0.2f * normalizedBoostValue, 0.15f);
		}
		else
		{
			bool downsideCheck = bike.transform.forward.y > 0.15f;
			bool speedupCheck = GetSpeedFactor() > 0.5f;

			// A flip begins only with the nose up (forward.y above 0.15) and speed factor above
			// 0.5; once started it continues until landing clears isFlipStarted.
			if(downsideCheck & speedupCheck || isFlipStarted)
			{
				// With the interpolation at 0 the product is 0, so there is no rotation and no
				// flip progress until the ramp rises.
				float powerFactor = flipPower * currentFlipInterpolation * Time.timeScale;

				CheckFlip(powerFactor);

				bike.frame.transform.Rotate(new Vector3(flipDirection * powerFactor, 0, 0));
			}
		}
	}

	protected void UpdateGroundDistance()
	{
		Ray ray = new Ray(transform.position + new Vector3(0, 0.5f), Vector3.down);
		float maxDistance = 3f;

		isNearGround = Physics.Raycast(ray, maxDistance, LayerMask.GetMask("BoostPlatform", "Trampoline", "Ground"));
	}

	protected override void Update()
	{
		base.Update();
		
		switch (StatesManager.currentState)
		{
			case StatesManager.State.Complete:
			case StatesManager.State.Lose:
				break;

			default:
				switch (GetState())
				{
					case State.Start:
					case State.Normal:
						ControlUpdate();
						break;
				}
				break;
		}
	}
	
	protected void LateUpdate()
	{
		switch (StatesManager.currentState)
		{
			case StatesManager.State.Complete:
			case StatesManager.State.Lose:
				break;

			default:
				switch (GetState())
				{
					case State.Start:
					case State.Normal:
						UpdateGroundDistance();
						UpdateFlip();
						break;
				}
				break;
		}
	}

}

}
