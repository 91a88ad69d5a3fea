using UnityEngine;
using DG.Tweening;

using Telretor.Entities;
using Telretor.Screens;
using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    public class Preloader : Screen
    {
        [Header("Preloader references")]
        public Node background;
        public Node foreground;
        public CanvasGroup canvasGroup;
        public float fadeTime;
        public Text text;

        //- Unity lifecycle
        protected virtual void Awake()
        {
            // Subscribing in Awake rather than on show lets load-step events reach the preloader
            // before it is first displayed.
            Subscribe();
        }

        //- Override
        public override void Subscribe()
        {
            Telretor.Events.ApplicationStarted += OnApplicationStarted;
            Telretor.Events.ApplicationLoadedStep += OnApplicationLoadedStep;
        }

        //- Protected
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
        }
        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }
        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }
        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
            // Control is unlocked only once hiding has fully finished, so input stays blocked for
            // the whole fade.
            Events.OnUnlockControlRequest();
        }

        //- Protected Virtual
        protected virtual void OnApplicationStarted()
        {
            // The canvas fades from 1 to 0 over fadeTime, then waits another fadeTime before
            // hiding. With fadeTime 0.5 the screen hides after 1 s.
            Sequence(Value(fadeTime, 1f, 0f, (float v) => 
                {
                    canvasGroup.alpha = v;
                }),
                Delay(fadeTime),
                Complete(() => 
                {
                    Hide();
                })
            );
        }
        protected virtual void OnApplicationLoadedStep(float currentStep)
        {
            SetProgress(currentStep);
        }
        protected virtual void SetProgress(float progress)
        {
            // Progress arrives as a 0–100 percentage. The text shows the truncated integer and the
            // bar gets a 0–1 fraction, so 47.8 gives text 47 and a bar of 0.478.
            text.SetData((int)progress);
            foreground.SetProgress(progress / 100f);
        }
    }
}
