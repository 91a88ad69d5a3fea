using Telretor.Application.Entities;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class ControlManager
	{
		#region Properties

		/// <summary>
		/// True between a pointer down and the next pointer up.
		/// </summary>
		public static bool action;
		/// <summary>
		/// The last requested interaction state; it starts unlocked.
		/// </summary>
		public static bool interactions = true;

		#endregion

		#region Methods

		public static void Initialize()
		{
			Subscribe();
		}

		#region Subscribe

		static void Subscribe()
		{
			Events.PointerDown += OnPointerDown;
			Events.PointerUp += OnPointerUp;
			Events.LockControlRequest += OnLockControlRequest;
			Events.UnlockControlRequest += OnUnlockControlRequest;
		}

		#endregion

		static void OnPointerDown()
		{
			action = true;
		}

		static void OnPointerUp()
		{
			action = false;
		}

		//- The Control stops taking touches while locked; the first lock comes before it exists, so the state is kept for it
		static void OnLockControlRequest()
		{
			SetInteractions(false);
		}

		static void OnUnlockControlRequest()
		{
			SetInteractions(true);
		}

		static void SetInteractions(bool enabled)
		{
			interactions = enabled;
			// The ?. skips the call when FindObjectOfType finds no Control in the scene; the flag
			// above still holds the state.
			Object.FindObjectOfType<Control>()?.SetInteractions(enabled);
		}

		#endregion
	}
}
