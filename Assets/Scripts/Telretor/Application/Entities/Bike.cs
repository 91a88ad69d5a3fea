/*
 * Keeps a bike's parts in a fixed start layout and turns its steer toward the rider's tilt each
 * frame.
 */
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
	public abstract class Bike : BikeBase
	{
		public Character character;
		public Node frame;
		public Node steer;
		public Wheel frontWheel;
		public Wheel backWheel;

		protected Vector3 frontWheelDefaultPosition;
		protected Vector3 backWheelDefaultPosition;

		/// <summary>
		/// Unity runs Awake before the first OnEnable, so the wheel positions are recorded before
		/// OnEnable puts the wheels back there.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			frontWheelDefaultPosition = frontWheel.GetPosition();
			backWheelDefaultPosition = backWheel.GetPosition();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			frame.SetPosition(0, 0, 0);
			frame.SetRotation(0, 0, 0);
			frontWheel.SetPosition(frontWheelDefaultPosition);
			backWheel.SetPosition(backWheelDefaultPosition);
		}

		protected virtual void Update()
		{
			UpdateSteerRotation();
		}

		protected virtual void UpdateSteerRotation()
		{
			// Lerps the steer's Z rotation toward the character's local Z angle, passed through
			// Math.WrapAngle, at the rate in Character.rotationInterpolationZ.
			steer.LerpRotationZ(Math.WrapAngle(character.transform.localEulerAngles.z), Character.rotationInterpolationZ);
		}
	}
}
