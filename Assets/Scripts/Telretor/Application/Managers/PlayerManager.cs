/*
 * Owns the player entity. Reset empties the player pool and spawns a fresh player at the origin,
 * or at the saved finish position if the level succeeded, raised by its vertical offset. A crash
 * schedules a revive one second later under timerTweenName, and Reset kills that tween. Revive
 * finds a spawn point clear of platforms, moves the camera, clears boxes there and spawns a new
 * player. Input sensitivity is kept under the storage key "Sensitivity" with a default of 1.0.
 */
using DG.Tweening;
using UnityEngine;
using Telretor.Managers;

namespace Telretor.Application.Managers
{
	public static class PlayerManager
	{
		public static Entities.Player player;

		static Vector3 playerFinishPosition;

		static float sensitivity;

		private const string timerTweenName = "timer.tween";

		static readonly Vector3 playerStartPos = new Vector3(0, 0, 0);

		private static bool instantReviveAllowed
		{
			get
			{
				return true;
			}
		}

		public static void Initialize()
		{
			Subscribe();
			LoadSensitivity();
		}

		private static void Subscribe()
		{
			Telretor.Events.ApplicationStarted += OnApplicationStarted;
			Application.Events.Reset += OnReset;
			Application.Events.FinishState += OnFinishState;
			Application.Events.PlayerCrashed += OnPlayerCrash;
		}

		private static void OnApplicationStarted()
		{
		}

		private static void OnReset()
		{
			PoolsManager.GetPool<Entities.Player>().Clear();
			player = PoolsManager.CreateElement<Entities.Player>();

			// The finish position has z set to 0, so a success at (2, 1, 340) spawns at (2, 1 plus
			// offset, 0).
			if (LevelsManager.currentLevelSucceed)
			{
				player.SetPosition(playerFinishPosition + new Vector3(0.0f,
				   player.GetVerticalOffset(), 0));
			}
			else
			{
				player.SetPosition(playerStartPos + new Vector3(0.0f, player.GetVerticalOffset(), 0));
			}
			player.Reset();

			DOTween.Kill(timerTweenName);
		}

		private static void OnFinishState()
		{
			playerFinishPosition = player.GetPosition();
			playerFinishPosition.z = 0;
		}

		public static float GetSensitivity()
		{
			return sensitivity;
		}

		public static void SetSensitivity(float value)
		{
			sensitivity = value;
			SaveSensitivity();
		}

		private static void LoadSensitivity()
		{
			sensitivity = StorageManager.GetFloat("Sensitivity", 1.0f);
		}

		private static void SaveSensitivity()
		{
			StorageManager.SetFloat("Sensitivity", sensitivity);
		}

		/// <summary>
		/// instantReviveAllowed returns true, so a crash takes the revive branch.
		/// </summary>
		private static void OnPlayerCrash()
		{
			if (instantReviveAllowed)
			{
				float delay = 1.0f;
				DOTween.Sequence().AppendInterval(delay).AppendCallback(() => { Revive(); }).SetId(timerTweenName);
			}
			else
			{
				StatesManager.ChangeState(StatesManager.State.Lose);
				DOTween.Sequence().AppendInterval(2.0f).AppendCallback(() => { StatesManager.ChangeState(StatesManager.State.Finish); }).SetId(timerTweenName);
			}
		}

		private static void Revive()
		{
			var camera = CameraManager.camera as Entities.MainCamera;

			Vector3 position = camera.GetPosition();

			// Only z is kept: camera z 100 gives a spawn point of (0, 0, 95).
			Vector3 spawnPoint = Vector3.forward * (position.z - 5f);
			Vector3 spawnExtents = new Vector3(4f, 3f, 4f);

			bool findFreePoint = true;
			// Steps forward 1 unit until a 4×3×4 half-extent box touches no BoostPlatform or
			// Trampoline collider. For example, 95 is blocked, then 96 is free.
			do
			{
				findFreePoint = !Physics.CheckBox(spawnPoint, spawnExtents, Quaternion.identity,
						LayerMask.GetMask("BoostPlatform", "Trampoline"));

				if (!findFreePoint)
				{
					spawnPoint.z += 1f;
				}

			} while (!findFreePoint);


			// The camera target keeps the same 5-unit offset ahead of the spawn point. Boxes are
			// cleared only after the camera arrives.
			camera.MoveToward(spawnPoint.z + 5f, () =>
			{

				// The cast uses double extents (8, 6, 8) and sweeps 0.5 units forward, so it
				// clears boxes over a wider area than the free-point check.
				RaycastHit[] hits = Physics.BoxCastAll(spawnPoint, spawnExtents * 2f, Vector3.forward,
						Quaternion.identity, 0.5f, LayerMask.GetMask("Box"));

				foreach (var hit in hits)
				{
					Entities.Box box = hit.collider.GetComponent<Entities.Box>();
					if (box != null)
					{
						box.Destroy();
					}
				}

				// The pool is not cleared, so the crashed player stays pooled alongside the new
				// one.
				player = PoolsManager.CreateElement<Entities.Player>();
				player.SetPosition(spawnPoint);
				player.Reset();
				player.SetState(Entities.Character.State.Start);
				player.SetState(Entities.Character.State.Normal);
				CharactersManager.UpdatePlayerReference();

				player.AnimateRevive();
			});
		}

		private static void SlowUpdate()
		{
			var camera = CameraManager.camera;
			var pool = PoolsManager.GetPoolActiveElements<Entities.Player>();

			Vector3 position = camera.GetPosition();

			foreach (var item in pool)
			{

				// Removes players other than the current one that lie more than 20 units behind
				// the camera. With camera z 100, z 79 is removed and z 80 is kept.
				if (item.GetPositionZ() + 20 < position.z && item != player)
				{
					item.Destroy();
				}
			}
		}
	}
}
