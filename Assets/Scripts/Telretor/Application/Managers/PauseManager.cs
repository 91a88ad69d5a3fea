/*
 * Pauses and resumes all DOTween tweens globally on pause, resume and reset events. On pause it
 * records the prior state, pauses everything and schedules a 0.2 s sequence that sets a flag and
 * pauses again. Once that flag is set, regaining application focus pauses all tweens again. Resume
 * and reset clear the flag, kill the sequence and play all tweens.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class PauseManager
	{
		/// <summary>
		/// Snapshot taken at pause time of the state that preceded the current one.
		/// </summary>
		public static StatesManager.State previousState;

		private const string delayTweenName = "PauseManager.delayTweenName";
		private static bool allowPauseTweensOnFocus = false;

		public static void Initialize()
		{
			Subscribe();
		}

		private static void Subscribe()
		{
			Telretor.Events.ApplicationResumed += OnApplicationResumed;
			Application.Events.Reset += OnReset;
			Application.Events.Pause += OnPause;
			Application.Events.Resume += OnResume;
			Application.Events.PauseRestartButtonClicked += OnPauseRestartButtonClicked;
		}

		private static void OnApplicationResumed()
		{
			if (allowPauseTweensOnFocus)
			{
				DOTween.PauseAll();
			}
		}

		private static void OnReset()
		{
			allowPauseTweensOnFocus = false;
			DOTween.Kill(delayTweenName);
			DOTween.PlayAll();
		}

		private static void OnPause()
		{
			previousState = StatesManager.previousState;
			DOTween.PauseAll();
			// The sequence is created after PauseAll, so it still runs. Its second PauseAll
			// catches tweens started within the 0.2 s window.
			DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() => { allowPauseTweensOnFocus = true; }).AppendCallback(() => { DOTween.PauseAll(); }).SetId(delayTweenName);
		}

		private static void OnResume()
		{
			allowPauseTweensOnFocus = false;
			DOTween.Kill(delayTweenName);
			DOTween.PlayAll();
		}

		private static void OnPauseRestartButtonClicked()
		{
			allowPauseTweensOnFocus = false;
		}
	}
}
