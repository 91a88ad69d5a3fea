/*
 * Makes a bone follow physics while its character is crashed: the rigidbody turns non-kinematic on
 * the crash event and kinematic again on the start event.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
	public class Bone : Entity
	{
		[Header("Bone References")]
		public Character character;

		/// <summary>
		/// Hides Component.rigidbody and is filled from GetComponent in Awake, so Awake must run
		/// before either handler.
		/// </summary>
		protected new Rigidbody rigidbody;

		protected virtual void Awake()
		{
			rigidbody = GetComponent<Rigidbody>();
		}

		public override void Subscribe()
		{
			base.Subscribe();
			character.stateCrash += EnablePhysics;
			character.stateStart += DisablePhysics;
		}

		public override void Unsubscribe()
		{
			base.Unsubscribe();
			character.stateCrash -= EnablePhysics;
			character.stateStart -= DisablePhysics;
		}

		protected virtual void EnablePhysics()
		{
			rigidbody.isKinematic = false;
		}

		protected virtual void DisablePhysics()
		{
			rigidbody.isKinematic = true;
		}
	}
}
