/*
 * Runs the tutorial by slowing or freezing Time.timeScale while hint events ask for drag, release
 * and flip hints. Handlers are subscribed only in a tutorial level and removed when a finish is
 * requested. tutorialStep moves from 0 to 1 when the first jump starts in Game, and from 1 to 2 in
 * OnUpdate once the player is airborne, low, rising and turning; the pointer handlers branch on
 * it. All time-scale changes go through one named tween in StartTimeScale, and its latest value is
 * cached so a resume can restore it.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Scenes.Game.Entities;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class TutorialManager
    {
        #region Properties

        public static int tutorialStep = 0;

        static float flipAngle => PlayerManager.player.GetFlipAngle();

        static bool isHintShowed = false;
        static string timeScaleTweenName = "TimeScaleTween";
        /// <summary>
        /// Last value written by the time-scale tween; it starts at Times.targetTimeScale as read
        /// when the class is first used.
        /// </summary>
        static float currentTimeScale = Times.targetTimeScale;

        static bool isPlayerGrounded => PlayerManager.player.IsGrounded();
        static bool isPointerPressed => ControlManager.action;

        #endregion

        #region Methods

        public static void Initialize()
        {
            if (LevelsManager.isTutorial)
                Subscribe();
        }

        #region Subscribe

        static void Subscribe()
        {
            Events.TutorialFinishRequest += OnTutorialFinishRequest;

            Events.PointerDown += OnPointerDown;
            Events.PointerUp += OnPointerUp;

            Events.PlayerFallStarted += OnPlayerFallStarted;
            Events.PlayerLanded += OnPlayerLanded;

            Events.Update += OnUpdate;
            Events.Reset += OnReset;

            Telretor.Events.ApplicationResumed += OnApplicationResumed;
        }

        static void Unsubscribe()
        {
            Events.TutorialFinishRequest -= OnTutorialFinishRequest;

            Events.PointerDown -= OnPointerDown;
            Events.PointerUp -= OnPointerUp;

            Events.PlayerFallStarted -= OnPlayerFallStarted;
            Events.PlayerLanded -= OnPlayerLanded;

            Events.Update -= OnUpdate;
            Events.Reset -= OnReset;

            Telretor.Events.ApplicationResumed -= OnApplicationResumed;
        }

        #endregion

        static void OnApplicationResumed()
        {
            // Writes the cached value back, so a resume restores the tutorial's slowed or frozen
            // time rather than whatever Time.timeScale then holds.
            Time.timeScale = currentTimeScale;
        }

        static void OnReset()
        {
            tutorialStep = 0;
        }

        static void OnPointerDown()
        {
            switch (tutorialStep)
            {
                case 0:  StopDragHint();                            break;
                // Step 1: pressing again in the air freezes time at once (duration 0) with the
                // release hint. Releasing in the air hides it and runs at half speed.
                case 1: if (!isPlayerGrounded) StartReleaseHint(0f); break;
                case 2: if (!isPlayerGrounded) StopFlipHint();      break;
            }
        }

        static void OnPointerUp()
        {
            switch (tutorialStep)
            {
                // Step 0: every release freezes time over 0.3 s with the drag hint, and pressing
                // hides it and restores normal speed.
                case 0: StartDragHint();                                                                break;
                case 1: if (!isPlayerGrounded)      StopReleaseHint();                                  break;
                // Step 2 offers the flip hint on release only while airborne in the Normal
                // character state, and StartFlipHint also needs a flip angle above 150.
                case 2: if (!isPlayerGrounded && PlayerManager.player.GetState() == Character.State.Normal)      StartFlipHint(0f);                                    break;
            }
        }

        static void OnPlayerFallStarted()
        {
            if(StatesManager.currentState == StatesManager.State.Game)
            {
                if(tutorialStep == 0)
                {
                    // If the pointer is still held at takeoff, the release hint appears and time
                    // freezes over 0.5 s before the step advances.
                    if (isPointerPressed) StartReleaseHint(0.5f);
                    NextStep();
                }
            }
        }

        static void OnPlayerLanded(bool perfect, int flips)
        {
            // Every landing, whatever its flips, tweens time back to the target scale over 0.5 s,
            // replacing any freeze still running.
            StartTimeScale(0.5f, Times.targetTimeScale);
        }

        static void OnTutorialFinishRequest()
        {
            Unsubscribe();
        }

        static void StartDragHint()
        {
            isHintShowed = true;
            Events.OnTutorialDragHintShowRequest();
            StartTimeScale(0.3f, 0);
        }

        static void StopDragHint()
        {
            isHintShowed = false;
            Events.OnTutorialDragHintHideRequest();
            StartTimeScale(0.5f, Times.targetTimeScale);
        }
        static void StartReleaseHint(float duration = 0.5f)
        {
            isHintShowed = true;
            Events.OnTutorialReleaseHintShowRequest();
            StartTimeScale(duration, 0);
        }

        static void StopReleaseHint()
        {
            isHintShowed = false;
            Events.OnTutorialReleaseHintHideRequest();
            StartTimeScale(0.5f, 0.5f);
        }

        static void StartFlipHint(float duration = 0.3f)
        {
            if (flipAngle > 150)
            {
                isHintShowed = true;
                Events.OnTutorialFlipHintShowRequest();
                StartTimeScale(duration, 0);
            }
        }

        static void StopFlipHint()
        {
            isHintShowed = false;
            Events.OnTutorialFlipHintHideRequest();
            StartTimeScale(0.5f, Times.targetTimeScale);
        }

        static void StartTimeScale(float duration, float endTimeScale)
        {
            // Killing by id first keeps a single time-scale tween running, so a new hint overrides
            // a pending change. SetUpdate(true) makes the tween run on unscaled time, which it
            // needs because it can drive Time.timeScale to 0, where a scaled tween would stall.
            DOTween.Kill(timeScaleTweenName);
            DOTween.To(v =>
            {
                currentTimeScale = v;
                Time.timeScale = currentTimeScale;
            }, Time.timeScale, endTimeScale, duration).SetUpdate(true).SetId(timeScaleTweenName);
        }

        static void SecondStep()
        {
            StartFlipHint();
        }

        static void NextStep()
        {
            // Reaching step 2 immediately tries the flip hint; later steps match no case in the
            // pointer handlers, so no more hints show.
            tutorialStep++;
            if (tutorialStep == 2) SecondStep();
        }

        static void OnUpdate()
        {
            if (tutorialStep == 1)
            {
                Player player = PlayerManager.player;

                // Step 1 advances when the player is airborne, below height 3 and moving upward
                // faster than 0.05, and has either turned past 200 or already counted a flip.
                bool yCondition = player.GetPositionY() < 3 && player.verticalVelocity > 0.05;
                bool flipCondition = player.GetFlipAngle() > 200 || player.GetFlipCount() > 0;

                if (!isPlayerGrounded && flipCondition && yCondition) NextStep();
            }
        }

        #endregion
    }
}
