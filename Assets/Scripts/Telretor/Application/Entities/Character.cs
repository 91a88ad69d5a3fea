/*
 * Drives one rider-and-bike racer through a state machine (None, Start, Normal, Finish, Stop,
 * Crash). SetState runs an entry handler once per change, and a per-frame update runs only outside
 * the global Menu, Finish, Pause and Prepare states. Movement comes from two pooled ground points,
 * front and rear. They advance along Z by the summed regular, boost and perfect-boost speeds and
 * fall under a growing vertical velocity. The character is then placed at their midpoint and
 * pitched to the slope between them. Speed parts are driven by named tweens cancelled by name
 * before replacement, and collisions are routed by layer name to handlers that call the subclass's
 * Push.
 */
using System;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
	/// <summary>
	/// Subclasses must implement Push, which the collision handlers call with a sideways amount and
	/// a forward amount.
	/// </summary>
	public abstract class Character : Entity
	{
		#region  /// States
		/// <summary>
		/// SetState runs a handler on entering Start, Normal, Finish, Stop or Crash; None has no
		/// handler and is used by Reset to force a fresh Start.
		/// </summary>
		public enum State
		{
			None,
			Start,
			Normal,
			Finish,
			Stop,
			Crash
		}
		#endregion
		
		///////////////////////////////////////////////////////////
		///  /// References / Settings
		#region  /// References
		[Header("Character References")]
		public Animator animator;
		public Skeleton skeleton;
		public Bike bike;
		public Crown crown;
		/// <summary>
		/// Shared by SetRiderColor and SetRiderTexture, so each call reapplies both the color and
		/// the texture set so far to the renderers.
		/// </summary>
		[HideInInspector]
		private MaterialPropertyBlock block;
		#endregion
		#region  /// Settings
		[Header("Character Settings")]
		public float verticalVelocity;
		/// <summary>
		/// Tweened from half of gravityMax up to gravityMax over one second after the character
		/// leaves the ground.
		/// </summary>
		protected float gravityCurrent;
		/// <summary>
		/// Multiplier on forward movement: eased toward 0.85 while airborne and back to 1 on
		/// landing; ResetSpeed sets it to 1.
		/// </summary>
		protected float speedModificationZ;
		public float flipInterpolationTimeFinish;
		public float flipInterpolationTimeStart;
		#endregion
		#region /// Events
		public event Action stateStart;
		public event Action stateNormal;
		public event Action stateFinish;
		public event Action stateStop;
		public event Action stateCrash;
		/// <summary>
		/// Raised from OnStartFalling, and only while the global state is Game.
		/// </summary>
		public event Action characterJumped;
		#endregion
		///////////////////////////////////////////////////////////
		///  /// Variables
		#region /// State variables
		protected State state;
		#endregion
		#region /// General variables
		/// <summary>
		/// Reset in OnStartFalling each time the character leaves the ground.
		/// </summary>
		protected float flipAngle;
		protected int flipCount;
		/// <summary>
		/// True from StartMove until StopMove; it gates platform boosting and drives the animator
		/// move flag.
		/// </summary>
		protected bool isMoved;
		/// <summary>
		/// Set when both points touch ground and cleared only when neither does, so it keeps its
		/// value while just one point touches.
		/// </summary>
		protected bool isGrounded;
		protected bool isNearGround;
		/// <summary>
		/// Cleared on leaving the ground and set when either point touches again, which can happen
		/// before both do.
		/// </summary>
		protected bool isFirstGroundTouching;
		#endregion
		#region /// Interpolation variables
		protected float currentFlipInterpolation;
		/// <summary>
		/// Both offsets are zero, so UpdatePosition places the character exactly at the midpoint of
		/// the points.
		/// </summary>
		protected const float verticalOffset = 0f;
		protected const float horizontalOffset = 0f;
		#endregion
		#region /// Tween Variables
		/// <summary>
		/// Names let StopTween cancel a running tween of the same kind before a new one starts.
		/// </summary>
		protected const string perfectBoostTweenName = "PerfectBoost";
		protected const string zModificationTweenName = "ModZ";
		#endregion
		#region /// Physics variables
		/// <summary>
		/// The bike's collider, found in InitializePhysics; EnableCollider and DisableCollider
		/// toggle all colliders on its GameObject.
		/// </summary>
		protected Collider collider;
		protected new Rigidbody rigidbody;
		#endregion
		#region /// Points variables
		/// <summary>
		/// Pooled ground probes created by ResetPoints; the per-frame point, position, rotation and
		/// grounding updates read them, so they must exist first.
		/// </summary>
		public Point frontPoint;
		public Point rearPoint;
		/// <summary>
		/// The points start this far ahead of and behind the character's Z, one unit apart in
		/// total.
		/// </summary>
		private const float pointOffset = 0.5f;
		private const float pointStartPosY = 0.04f;
		#endregion
		#region /// Global vars
		/// <summary>
		/// Saved at the end of each frame's update; UpdateRotation and the trail checks compare the
		/// new X with it to detect sideways motion.
		/// </summary>
		protected Vector3 previousPosition;
		/// <summary>
		/// Lerp rates (scaled by Time.timeScale) and multipliers that turn the sideways X change
		/// into yaw and roll targets; the Z factor is also subtracted from the pitch angle.
		/// </summary>
		public const float rotationInterpolationY = 0.15f;
		public const float rotationInterpolationZ = 0.15f;
		public const float rotationInterpolationFactorY = 50f;
		public const float rotationInterpolationFactorZ = 90f;
		#endregion
		#region /// Speed variables
		/// <summary>
		/// GetSpeed sums these three; each is driven by its own tweens or, for boost, by Boost and
		/// the decay in UpdateSpeed.
		/// </summary>
		protected float currentRegularSpeed;
		protected float currentBoostSpeed;
		protected float currentPerfectBoostSpeed;
		#endregion
		#region /// Globals tween
		protected const string startMoveTweenName = "StartMove";
		protected const string stopMoveTweenName = "StopMove";
		#endregion
		#region /// Trail variables
		/// <summary>
		/// A sideways shift per frame at or above this can start a trail; at or below it drops the
		/// trail.
		/// </summary>
		protected const float trailCreationEpsilon = 0.005f;
		protected const float trailOffsetY = -0.2f;
		protected Trail trail;
		#endregion
		
		///////////////////////////////////////////////////////////
		///  /// Properties
		#region  /// General
		protected float accelerationTime => SettingsManager.application.playerAccelerationTime;
		protected float speedRegularMax => SettingsManager.application.playerRegularSpeed;
		#endregion
		#region  /// Physics
		protected float gravityMax => SettingsManager.application.playerGravity;
		protected float flipPower => SettingsManager.application.playerFlipPower;
		#endregion
		
		///////////////////////////////////////////////////////////
		///  /// Logic
		#region  /// General
		protected virtual void Awake()
		{
			// Physics references are fetched first so the collider exists for EnableCollider and
			// DisableCollider.
			InitializePhysics();
			block = new MaterialPropertyBlock();
		}
		#region /// Subscribe/Unsubscribe
		/// <summary>
		/// Unsubscribe removes exactly the same handlers, so the two lists must be kept in step.
		/// </summary>
		public override void Subscribe()
		{
			base.Subscribe();
			SubscribeChildren();
			SubscribeBones();
			Events.MenuState += OnMenuState;
			Events.GameState += OnGameState;
			Events.Pause += OnPause;
			Events.Resume += OnResume;
		}
		public override void Unsubscribe()
		{
			base.Unsubscribe();
			UnsubscribeChildren();
			UnsubscribeBones();
			Events.MenuState -= OnMenuState;
			Events.GameState -= OnGameState;
			Events.Pause -= OnPause;
			Events.Resume -= OnResume;
		}
		#endregion
		#region /// On callbacks
		protected override void OnCreate()
		{
			base.OnCreate();
			ResetRotation();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Returns the pooled points; ClearPoints tolerates points that were never created.
			ClearPoints();
		}
		protected override void OnPause()
		{
			base.OnPause();
			// Setting the speed to zero, rather than disabling the animator, holds the current
			// pose; OnResume restores speed 1.
			animator.speed = 0f;
		}
		protected override void OnResume()
		{
			base.OnResume();
			animator.speed = 1f;
		}
		#endregion
		#region /// On events callbacks
		protected virtual void OnMenuState()
		{
			// Entering the menu restarts the character; SetState does nothing if it is already in
			// Start.
			SetState(State.Start);
		}
		protected virtual void OnGameState()
		{
			// Only a character waiting in Start begins racing; characters in other states ignore
			// the game event.
			if (state == State.Start)
				SetState(State.Normal);
		}
		#endregion
		#region /// Subscribe different childrens
		protected virtual void SubscribeBones()
		{
			// Children are looked up on each call, so bones and bike parts present at that moment
			// are included.
			Bone[] bones = GetComponentsInChildren<Bone>();
			foreach (var bone in bones)
				bone.Subscribe();
			BikePart[] parts = GetComponentsInChildren<BikePart>();
			foreach (var part in parts)
				part.Subscribe();
		}
		protected virtual void UnsubscribeBones()
		{
			Bone[] bones = GetComponentsInChildren<Bone>();
			foreach (var bone in bones)
				bone.Unsubscribe();
			BikePart[] parts = GetComponentsInChildren<BikePart>();
			foreach (var part in parts)
				part.Unsubscribe();
		}
		#endregion
		
		#endregion
		#region  /// Animations
		protected const string animatorJumpFlag = "isJumped";
		protected const string animatorMoveFlag = "isMoved";
		protected const string animatorTrampolineFlag = "onTrampoline";
		protected const string animatorSpeedNormal = "speed.normal";
		protected const string animatorBlendNormal = "blend.normal";

		protected virtual void OnStartAnimations()
		{
			// Crash disables the animator, so Start must re-enable it as well as reset its speed.
			animator.enabled = true;
			animator.speed = 1f;
		}
		protected virtual void OnCrashAnimations()
		{
			animator.enabled = false;
		}

		protected virtual void UpdateAnimations()
		{
			// Parameters are fed only in None, Normal, Finish and Stop; in Start and Crash the
			// animator keeps its last values.
			switch (GetState())
			{
				case State.None:
				case State.Normal:
				case State.Finish:
				case State.Stop:
					animator.SetFloat(animatorSpeedNormal, GetSpeed());
					animator.SetFloat(animatorBlendNormal, GetBoostFactor());
					animator.SetBool(animatorJumpFlag, !isGrounded);
					animator.SetBool(animatorMoveFlag, isMoved);
					animator.SetBool(animatorTrampolineFlag, IsAnyPointsOnTrampoline());
					break;
			}
		}
		#endregion
		#region /// Game state handlers
		protected virtual void OnStart()
		{
			OnStartAnimations();
			OnStartPhysics();
			stateStart?.Invoke();
		}
		protected virtual void OnNormal()
		{
			// Speed is zeroed before StartMove, so the acceleration tween starts from rest and
			// runs the full accelerationTime.
			ResetSpeed();
			OnNormalPhysics();
			stateNormal?.Invoke();
			StartMove();
		}
		protected virtual void OnFinish()
		{
			OnFinishPhysics();
			stateFinish?.Invoke();
			float accTime = accelerationTime;
			// StopMove starts its own stop tween and clears isMoved, but StopMoveTweens cancels
			// that tween right after, so the OutSine tween below is what brings regular speed to
			// zero.
			if (IsStopMoveShouldCalled())
				StopMove();
			// The perfect boost tween is stopped so neither of its phases can change the speed
			// while it eases to zero.
			StopTween(perfectBoostTweenName);
			StopMoveTweens();
			Sequence(Value(accTime, currentRegularSpeed, 0f, v => currentRegularSpeed = v).SetEase(Ease.OutSine));
			Sequence(Value(accTime, currentPerfectBoostSpeed, 0f, v => currentPerfectBoostSpeed = v).SetEase(Ease.OutSine));
			Sequence(Value(accTime, currentBoostSpeed, 0f, v => currentBoostSpeed = v).SetEase(Ease.OutSine));
			// The state moves to Stop at 80% of the ease time, e.g. a 2.5 s acceleration time
			// gives Stop after 2 s while speed is still falling.
			Sequence( 
				Delay(accTime * 0.8f),
				Finish(() => SetState(State.Stop))
			 );
			Events.OnCharacterFinished();
		}
		protected virtual void OnStop()
		{
			OnStopPhysics();
			stateStop?.Invoke();
		}
		protected virtual void OnCrash()
		{
			HideCrown();
			OnCrashAnimations();
			OnCrashPhysics();
			stateCrash?.Invoke();
		}
		#endregion
		#region /// Ground touching handlers
		protected virtual void OnGrounded()
		{
			// Landing restores the forward multiplier to 1 over one second, starting from wherever
			// the airborne tween left it.
			verticalVelocity = 0f;
			isGrounded = true;
			StopTween(zModificationTweenName);
			Sequence(
				Value(1f, speedModificationZ, 1f, v => speedModificationZ = v),
				Name(zModificationTweenName)
			);
		}
		protected virtual void OnStartFalling()
		{
			// The jump event fires only during the Game state; falling in other states raises
			// nothing.
			if (StatesManager.currentState == StatesManager.State.Game)
				if (characterJumped != null)
					characterJumped();
			flipAngle = 100f;
			flipCount = 0;
			verticalVelocity = 0f;
			isGrounded = false;
			isFirstGroundTouching = false;
			currentFlipInterpolation = 0f;
			DestroyTrail();
			// Gravity restarts at half strength and ramps to full over one second, e.g. a
			// gravityMax of 0.02 starts at 0.01.
			gravityCurrent = gravityMax / 2f;
			Sequence(Value(1f, gravityCurrent, gravityMax, v => gravityCurrent = v));
			// Forward movement eases down to 85% over 1.5 s while in the air; OnGrounded cancels
			// this by the same name.
			StopTween(zModificationTweenName);
			Sequence(
				Value(1.5f, speedModificationZ, 0.85f, v => speedModificationZ = v),
				Name(zModificationTweenName)
			);
		}
		protected virtual void OnFirstGroundTouching()
		{
			isFirstGroundTouching = true;
		}

		public virtual float GetVerticalVelocity()
		{
			return verticalVelocity;
		}
		public virtual float GetVerticalOffset()
		{
			return verticalOffset;
		}
		#endregion
		#region /// Crown handling
		public virtual void ShowCrown()
		{
			// The crown is shown only if the subclass allows it and it is not already showing.
			if (IsCrownShouldShowed())
				if (!crown.IsShowed())
					crown.ShowCrown();
		}
		public virtual void HideCrown()
		{
			if (crown.IsShowed())
				crown.HideCrown();
		}
		#endregion
		#region /// Colors changing
		public void SetRiderColor(Color32 color)
		{
			// Shader property names; the block keeps earlier values, so color and texture
			// accumulate across calls.
			block.SetColor("_FinalColor", color);
			SetPropertyBlock();
		}
		public void SetRiderTexture(Texture texture)
		{
			block.SetTexture("_MainTex", texture);
			SetPropertyBlock();
		}
		protected void SetPropertyBlock()
		{
			// Each body and helmet object may have a skinned renderer, a mesh renderer, both or
			// neither; each one present gets the block.
			foreach (var item in skeleton.body)
			{
				if (item.GetComponent<SkinnedMeshRenderer>())
					item.GetComponent<SkinnedMeshRenderer>().SetPropertyBlock(block);
				if (item.GetComponent<MeshRenderer>())
					item.GetComponent<MeshRenderer>().SetPropertyBlock(block);
			}
			
			foreach (var item in skeleton.helmet)
			{
				if (item.GetComponent<SkinnedMeshRenderer>())
					item.GetComponent<SkinnedMeshRenderer>().SetPropertyBlock(block);
				if (item.GetComponent<MeshRenderer>())
					item.GetComponent<MeshRenderer>().SetPropertyBlock(block);
			}
		}
		#endregion
		#region  /// Conditions
		/// <summary>
		/// Returns true here; subclasses override it to suppress the crown or to keep moving at the
		/// finish.
		/// </summary>
		protected virtual bool IsCrownShouldShowed()
		{
			return true;
		}
		protected virtual bool IsStopMoveShouldCalled()
		{
			return true;
		}
		#endregion
		public virtual void Reset()
		{
			// Tweens stop first so none overwrite the values reset below.
			StopTweens();
			verticalVelocity = 0f;
			isGrounded = true;
			isFirstGroundTouching = true;
			ResetPhysics();
			ResetTrail();
			ResetSpeed();
			// Points are rebuilt before UpdatePosition because the position is taken from them,
			// and previousPosition is then matched so the first rotation and trail checks see no
			// sideways motion.
			ResetPoints();
			UpdatePosition();
			UpdatePreviousPosition();
			ResetRotation();
			// Passing through None makes the following Start a real change, so OnStart runs even
			// if the character was already in Start.
			SetState(State.None);
			SetState(State.Start);
		}

		#region /// State functions
		public virtual bool IsGrounded()
		{
			return isGrounded;
		}
		public virtual void SetState(State state)
		{
			// Setting the current state again does nothing, so each handler runs once per entry.
			// The field is assigned before the handler, so a nested SetState call sees the new
			// state.
			if (this.state != state)
			{
				this.state = state;
				switch (this.state)
				{
					case State.Start:
						OnStart();
						break;
					case State.Normal:
						OnNormal();
						break;
					case State.Finish:
						OnFinish();
						break;
					case State.Stop:
						OnStop();
						break;
					case State.Crash:
						OnCrash();
						break;
				}
			}
		}
		public virtual State GetState()
		{
			return state;
		}
		#endregion
		#region  /// States update handling
		protected virtual void UpdateStart()
		{
		}
		protected virtual void UpdateNormal()
		{
			// Finishing needs both points on the ground past the level length, so a jump over the
			// line finishes only on landing.
			if (IsPointsGrounded() && (GetPositionZ() > LevelsManager.GetLevelLength()))
				SetState(State.Finish);
		}
		protected virtual void UpdateFinish()
		{
		}
		protected virtual void UpdateStop()
		{
		}
		protected virtual void UpdateCrash()
		{
		}
		protected virtual void UpdateCrown()
		{
			// Place 1 shows the crown, any other place hides it; this runs only in Normal.
			if (CharactersManager.GetCharacterPlace(this) == 1)
				ShowCrown();
			else
				HideCrown();
		}
		protected virtual void UpdateGroundState()
		{
			// Once grounded, the character stays so until neither point touches; once airborne, it
			// lands only when both touch, and a single touching point only marks the first
			// contact.
			switch (state)
			{
				case State.Start:
				case State.Normal:
				case State.Finish:
					if (IsGrounded())
					{
						if (!IsAnyPointsGrounded())
							OnStartFalling();
					}
					else
					{
						if (IsAnyPointsGrounded() && !isFirstGroundTouching)
							OnFirstGroundTouching();
						if (IsPointsGrounded())
							OnGrounded();
					}
					break;
			}
		}
		protected virtual void UpdateStates()
		{
			// The state-specific step runs first and may change state; the second switch reads the
			// possibly updated state, and None and Crash skip the shared updates, so a crashed
			// character stops moving.
			switch (state)
			{
				case State.Start: UpdateStart(); break;
				case State.Normal: UpdateNormal(); break;
				case State.Finish: UpdateFinish(); break;
				case State.Stop: UpdateStop(); break;
				case State.Crash: UpdateCrash(); break;
			}
			switch (state)
			{
				case State.Start:
				case State.Normal:
				case State.Finish:
				case State.Stop:
					// Order matters: ground flags update before speed and points, the points move
					// before position is taken from them, and rotation reads previousPosition
					// before it is overwritten last.
					UpdateGroundState();
					UpdateAnimations();
					UpdateTrail();
					UpdateSpeed();
					UpdatePoints();
					UpdatePosition();
					UpdateRotation();
					if (state == State.Normal)
						UpdateCrown();
					UpdatePreviousPosition();
					break;
			}
		}
		#endregion
		protected virtual void Update()
		{
			// Per-frame updates run in every global state not listed here, such as Game.
			switch(StatesManager.currentState)
			{
				case StatesManager.State.Menu:
				case StatesManager.State.Finish:
				case StatesManager.State.Pause:
				case StatesManager.State.Prepare:
				break;
				default: UpdateStates(); break;
			}
		}
		
		#region  /// Physics
		#region /// General handling
		protected virtual void InitializePhysics()
		{
			collider = bike.GetComponent<Collider>();
			rigidbody = GetComponent<Rigidbody>();
		}
		#endregion
		#region /// On callbacks
		protected virtual void OnStartPhysics()
		{
		}
		protected virtual void OnNormalPhysics()
		{
		}
		protected virtual void OnFinishPhysics()
		{
		}
		protected virtual void OnStopPhysics()
		{
		}
		protected virtual void OnCrashPhysics()
		{
			DisableCollider();
		}
		#endregion
		#region /// Collision callbacks
		protected virtual void OnCollisionWithPickup(Node pickup)
		{
		}
		protected virtual void OnCollisionWithMisc(Node obj)
		{
			Rigidbody body = obj.GetComponent<Rigidbody>();
			if (body != null) {
				// Loose objects get a fixed explosion force of 20 from a point three units behind
				// this character, with radius 8.
				body.AddExplosionForce (20f, transform.position + Vector3.back * 3f, 8f);
			}
		}
		protected virtual void OnCollisionWithCharacter(Character character)
		{
			// If either character is airborne, hitting the player crashes this character; hitting
			// a non-player in the air does nothing.
			if ((!this.isGrounded || !character.isGrounded))
			{
				if (character is Player)
				{
					SetState(State.Crash);
					Events.OnBotCollidedWithPlayer(true);
				}
				return;
			}
			// The force points from the other character to this one. Against the player, a Z
			// difference under 0.3 crashes this character, e.g. this at z 10 and the player at z
			// 9.5 gives 0.5 and a push instead.
			Vector3 force = this.transform.position - character.transform.position;
			if (character is Player)
			{
				if (force.z < 0.3f)
				{
					SetState(State.Crash);
					Events.OnBotCollidedWithPlayer(true);
					return;
				}
				Push(force.x, force.z);
				Events.OnBotCollidedWithPlayer(false);
			}
			else
				Push(force.x, force.z);
		}
		protected virtual void OnCollisionWithObstacle(GameObject obstacle)
		{
			// A player hitting an obstacle while airborne crashes; otherwise it is pushed sideways
			// away from the obstacle with a fixed forward amount of 0.1.
			if (this is Player && !IsGrounded())
			{
				SetState(State.Crash);
				return;
			}
			Vector3 force = this.transform.position - obstacle.transform.position;
			Push(force.x, 0.1f);
		}
		protected virtual void OnTriggerEnter(Collider collider)
		{
		}
		public virtual void OnCollisionEnter(Collision collision)
		{
			// Dispatch is by layer name, so a renamed layer is no longer handled; the Ground layer
			// is handled as an obstacle.
			switch (LayerMask.LayerToName(collision.gameObject.layer))
			{
				case "Pickups":
					OnCollisionWithPickup(collision.gameObject.GetComponent<Node>());
					break;
				case "Character":
					OnCollisionWithCharacter(collision.gameObject.GetComponent<Character>());
					break;
				case "Box":
					OnCollisionWithMisc(collision.gameObject.GetComponent<Node>());
					break;
				case "Ground":
				case "Obstacles":
				case "Trampoline":
				case "BoostPlatform":
					OnCollisionWithObstacle(collision.gameObject);
					break;
			}
		}
		#endregion
		#region  /// Physics handling
		protected abstract void Push(float horForce, float forwForce);
		protected virtual void ResetPhysics()
		{
			EnableCollider();
		}
		protected virtual void EnableCollider()
		{
			// All colliders on the stored collider's GameObject are toggled, not just the stored
			// one.
			Collider[] colliders = collider.gameObject.GetComponents<Collider>();
			foreach (var item in colliders)
				item.enabled = true;
		}
		protected virtual void DisableCollider()
		{
			Collider[] colliders = collider.gameObject.GetComponents<Collider>();
			foreach (var item in colliders)
				item.enabled = false;
		}
		#endregion
		#region  /// Points handling
		protected virtual void ResetPoints()
		{
			// Old points go back to the pool first; new ones start at X 0 and height
			// pointStartPosY, e.g. a character at Z 10 gives front 10.5 and rear 9.5.
			ClearPoints();
			frontPoint = PoolsManager.CreateElement<Point>();
			frontPoint.SetPosition(0.0, pointStartPosY, GetPositionZ() + pointOffset);
			frontPoint.SetCharacter(this);
			rearPoint = PoolsManager.CreateElement<Point>();
			rearPoint.SetPosition(0.0, pointStartPosY, GetPositionZ() - pointOffset);
			rearPoint.SetCharacter(this);
		}
		public Point GetFrontPoint()
		{
			return frontPoint;
		}
		public Point GetRearPoint()
		{
			return rearPoint;
		}
		/// <summary>
		/// The point queries read both points, so they need ResetPoints to have run.
		/// </summary>
		public bool IsPointsGrounded()
		{
			return GetFrontPoint().IsGrounded() && GetRearPoint().IsGrounded();
		}
		public bool IsAnyPointsGrounded()
		{
			return GetFrontPoint().IsGrounded() || GetRearPoint().IsGrounded();
		}
		public bool IsAnyPointsOnPlatform()
		{
			return GetFrontPoint().IsOnPlatform() || GetRearPoint().IsOnPlatform();
		}
		public bool IsAnyPointsOnFlatBoostPlatform()
		{
			return GetFrontPoint().IsOnFlatBoostPlatform() || GetRearPoint().IsOnFlatBoostPlatform();
		}
		public bool IsAnyPointsOnTrampoline()
		{
			return GetFrontPoint().IsOnTrampoline() || GetRearPoint().IsOnTrampoline();
		}
		private void ClearPoints()
		{
			if (frontPoint != null)
				frontPoint.Destroy();
			if (rearPoint != null)
				rearPoint.Destroy();
			frontPoint = null;
			rearPoint = null;
		}
		protected virtual void UpdatePoints()
		{
			switch (state)
			{
				case State.None:
				case State.Start:
				case State.Normal:
				case State.Finish:
				case State.Stop:
					// Velocity changes per frame scaled by Time.timeScale, not by deltaTime.
					// Forward motion is speed times forward Z times the airborne multiplier, e.g.
					// 0.2 × 1 × 0.85 moves 0.17 per frame.
					if (!IsPointsGrounded())
						verticalVelocity += gravityCurrent * Time.timeScale;
					else
						verticalVelocity = 0f;
					float moveZ = GetSpeed() * transform.forward.z * Time.timeScale * speedModificationZ;
					frontPoint.SetPositionZ(frontPoint.GetPositionZ() + moveZ);
					rearPoint.SetPositionZ(rearPoint.GetPositionZ() + moveZ);
					// The Y part of the facing direction, damped to 70%, raises or lowers both
					// points; the airborne multiplier is not applied here.
					float moveY = GetSpeed() * transform.forward.y * 0.7f * Time.timeScale;
					frontPoint.SetPositionY(frontPoint.GetPositionY() + moveY);
					rearPoint.SetPositionY(rearPoint.GetPositionY() + moveY);
					// Only positive velocity lowers the points; when both are grounded it was just
					// zeroed.
					if (verticalVelocity > 0f)
					{
						moveY = verticalVelocity * Time.timeScale;
						frontPoint.SetPositionY(frontPoint.GetPositionY() - moveY);
						rearPoint.SetPositionY(rearPoint.GetPositionY() - moveY);
					}
					break;
			}
		}
		#endregion
		#region  /// Position handling
		protected virtual void UpdatePreviousPosition()
		{
			previousPosition = GetPosition();
		}
		protected virtual void UpdatePosition()
		{
			switch (state)
			{
				case State.Start:
				case State.Normal:
				case State.Finish:
				case State.Stop:
					Vector3 frontPos = frontPoint.transform.position;
					Vector3 rearPos = rearPoint.transform.position;
					// Character Y and Z come from the midpoint of the points; X is not set here.
					SetPositionY((frontPos.y + rearPos.y) * 0.5f + verticalOffset);
					SetPositionZ((frontPos.z + rearPos.z) * 0.5f + horizontalOffset);
					break;
			}
		}
		#endregion
		#region  /// Rotation handling
		protected virtual void ResetRotation()
		{
			SetRotation(0f, 0f, 0f);
		}
		protected virtual void UpdateRotation()
		{
			float previousX = previousPosition.x;
			float currentX = GetPositionX();
			// The X change since last frame, passed through Math.Range with limits ±0.3, is scaled
			// by 50 for the yaw target and 90 for the roll target, and yaw takes its negative.
			float interpY = rotationInterpolationFactorY * Math.Range(previousX - currentX, -0.3f, 0.3f);
			float interpZ = rotationInterpolationFactorZ * Math.Range(previousX - currentX, -0.3f, 0.3f);
			LerpRotationY(-interpY, rotationInterpolationY * Time.timeScale);
			LerpRotationZ(interpZ, rotationInterpolationZ * Time.timeScale);
			switch (state)
			{
				case State.Start:
				case State.Normal:
				case State.Finish:
				case State.Stop:
					Vector3 frontPos = frontPoint.transform.position;
					Vector3 rearPos = rearPoint.transform.position;
					Vector3 diff = frontPos - rearPos;
					// On the ground, pitch follows the slope between the points: Atan2(dz, dy) in
					// degrees minus 90, e.g. level points (dy 0, dz 1) give 0. The rate rises from
					// 0.1 at rest to 0.5 at full regular speed; in the air, pitch eases slowly to
					// 0.
					if (IsPointsGrounded())
						LerpRotationX(Mathf.Atan2(diff.z, diff.y) * Mathf.Rad2Deg - rotationInterpolationFactorZ, 0.1f + 0.4f * GetSpeedFactor());
					else
						LerpRotationX(0f, 0.01f * Time.timeScale);
					break;
			}
		}
		#endregion
		#region  /// Speed handling
		protected virtual void ResetSpeed()
		{
			speedModificationZ = 1f;
			currentPerfectBoostSpeed = 0f;
			currentRegularSpeed = 0f;
			currentBoostSpeed = 0f;
		}
		public virtual float GetSpeed()
		{
			return currentRegularSpeed + currentBoostSpeed + currentPerfectBoostSpeed;
		}
		public virtual float GetSpeedFactor()
		{
			// Ratio of regular speed to its maximum: 0 at rest, 1 once the StartMove tween
			// completes.
			return currentRegularSpeed / speedRegularMax;
		}
		public virtual float GetBoostedSpeedFactor()
		{
			return (currentRegularSpeed + currentBoostSpeed) / speedRegularMax;
		}
		public virtual float GetBoostFactor()
		{
			// The perfect boost is included on top of the capped boost, so this ratio can exceed
			// 1.
			return (currentBoostSpeed + currentPerfectBoostSpeed) / SettingsManager.application.playerMaxBoostSpeed;
		}
		public virtual float GetNormalizedBoostValue()
		{
			return currentBoostSpeed / SettingsManager.application.playerMaxBoostSpeed;
		}
		public virtual float GetPerfectTime()
		{
			return SettingsManager.application.playerPerfectEndTime;
		}
		protected virtual void Boost()
		{
			// Each call adds playerBoostSpeed, kept between 0 and playerMaxBoostSpeed.
			currentBoostSpeed = Mathf.Clamp(currentBoostSpeed + SettingsManager.application.playerBoostSpeed, 0f, SettingsManager.application.playerMaxBoostSpeed);
		}
		protected virtual void UpdateSpeed()
		{
			// Platforms boost only while moving; trampolines boost regardless. Otherwise boost
			// decays by 0.001 per frame, so from 0.05 it reaches zero after 50 frames.
			if ((IsAnyPointsOnPlatform() && isMoved) || IsAnyPointsOnTrampoline())
				Boost();
			else
				currentBoostSpeed = Math.Max(currentBoostSpeed - 0.001f, 0f);
		}
		protected void PerfectBoost(int flips)
		{
			// The perfect boost rises to its target over the start time, then a second tween under
			// the same name eases it to zero over the end time, so a new perfect boost or OnFinish
			// can cancel either phase.
			float startTime = SettingsManager.application.playerPerfectStartTime;
			float endTime = GetPerfectTime();
			float boostSpeed = SettingsManager.application.playerPerfectBoostSpeed;
			boostSpeed *= UpgradeManager.GetCurrentBoostFlip();
			boostSpeed *= Mathf.Pow(flips, 0.0f);
			StopTween(perfectBoostTweenName);
			Sequence(
				Value(startTime, currentPerfectBoostSpeed, boostSpeed, v => currentPerfectBoostSpeed = v),
				Finish(() =>
				{
					Sequence(Value(endTime, currentPerfectBoostSpeed, 0f, v => currentPerfectBoostSpeed = v), Name(perfectBoostTweenName));
				}),
				Name(perfectBoostTweenName)
			);
		}
		protected virtual void StartMove()
		{
			switch (StatesManager.currentState)
			{
				case StatesManager.State.Game:
				case StatesManager.State.Menu:
				case StatesManager.State.Finish:
					StopMoveTweens();
					isMoved = true;
					// Acceleration resumes for the remaining share of the time, e.g. at half of
					// max speed with a 2 s acceleration time the tween runs 1 s; in other global
					// states nothing starts and isMoved is unchanged.
					float remainingAccelerationTime = accelerationTime * (1f - currentRegularSpeed / speedRegularMax);
					Sequence(Value(remainingAccelerationTime, currentRegularSpeed, speedRegularMax, v => currentRegularSpeed = v)
						.SetEase(Ease.InSine), Name(startMoveTweenName));
					break;
			}
		}
		protected virtual void StopMove()
		{
			StopMoveTweens();
			isMoved = false;
			// Regular speed falls linearly to zero over 1.5 s, whatever its starting value.
			Sequence(Value(1.5f, currentRegularSpeed, 0f, v => currentRegularSpeed = v)
					.SetEase(Ease.Linear), Name(stopMoveTweenName));
		}
		protected virtual void StopMoveTweens()
		{
			StopTween(startMoveTweenName);
			StopTween(stopMoveTweenName);
		}
		#endregion
		#region  /// Trail handling
		protected virtual void CreateTrail()
		{
			// Only the player gets a trail; for other characters trail stays null.
			if (this is Player)
			{
				trail = PoolsManager.CreateElement<Trail>();
				// The new trail is placed at the back wheel before its earlier trail data is
				// cleared.
				UpdateTrailPosition();
				ClearTrailPosition();
			}
		}
		protected virtual void DestroyTrail()
		{
			// Only the reference is dropped, after which IsTrailCreated reports false.
			trail = null;
		}
		protected virtual void ResetTrail()
		{
			trail = null;
		}
		protected virtual bool IsTrailCreated()
		{
			return trail != null;
		}
		protected virtual bool IsTrailDestroyNeeded()
		{
			// Both checks include the epsilon itself, so a shift of exactly 0.005 satisfies both.
			return Math.Abs(transform.position.x - previousPosition.x) <= trailCreationEpsilon;
		}
		protected virtual bool IsTrailCreateNeeded()
		{
			return Math.Abs(transform.position.x - previousPosition.x) >= trailCreationEpsilon;
		}
		protected virtual void ClearTrailPosition()
		{
			if (trail != null)
				trail.ClearTrail();
		}
		protected virtual void UpdateTrailPosition()
		{
			trail?.SetPosition(bike.backWheel.transform.position + new Vector3(0f, trailOffsetY, 0f));
		}
		protected virtual void UpdateTrail()
		{
			// In Normal, a grounded sideways move starts a trail and a nearly straight frame drops
			// it; in Finish, a trail is created once grounded and kept. The position update runs
			// whatever the state.
			switch (state)
			{
				case State.Normal:
					if (IsTrailCreated())
					{
						if (IsTrailDestroyNeeded())
							DestroyTrail();
					}
					else
					{
						if (IsPointsGrounded() && IsTrailCreateNeeded())
							CreateTrail();
					}
					break;
				case State.Finish:
					if (IsPointsGrounded() && !IsTrailCreated())
						CreateTrail();
					break;
			}
			UpdateTrailPosition();
		}
		#endregion
		#endregion
	}
}
