/*
 * Pooled floating message. StartMove attaches it to the given node's parent, sets its text, and
 * lifts the shadow text 50 units over 0.5 s while both the shadow and front text fade out. Either
 * fade's finish destroys the effect, and any state change destroys it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Telretor;
using Telretor.Application;
using Telretor.Entities;
using DG.Tweening;
using DG.Tweening.Core;

namespace Telretor.Application.Entities
{
    public class NotEnoughTextEffect : Element, IPoolable
    {
        public ShadowText notEnoughText;
        private readonly string sequenceName = "notEnough";
        private readonly float durationTime = 0.5f;
        private readonly float delayBeforeHiding = 0.2f;

        public override void Subscribe()
        {
            base.Subscribe();
            Events.StateChanged += OnStateChanged;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.StateChanged -= OnStateChanged;
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Restores the full opacity and zero offset that a previous fade and lift left behind.
            notEnoughText.SetFade(1);
            notEnoughText.frontText.SetFade(1);
            notEnoughText.SetPosition(Vector2.zero);
        }


        protected virtual void OnStateChanged()
        {
            Destroy();
        }

        public void StartMove(Node parent, Vector2 startPosition, string text)
        {
            SetParent(parent.GetParent(), false);
            transform.localPosition = startPosition;
            notEnoughText.SetText(text);
            // Stops the lift of a previous run on notEnoughText before starting a new one under
            // the same name.
            notEnoughText.StopTween(sequenceName);
            
                notEnoughText.Sequence(
                notEnoughText.MoveBy(durationTime, 0, 50),
                    notEnoughText.Name(sequenceName)
                    );
            FadeText(notEnoughText);
            FadeText(notEnoughText.frontText);
        }

        void FadeText(Node text)
        {
            text.Sequence(
                text.Delay(delayBeforeHiding),
                text.Fade(durationTime - delayBeforeHiding, 0),
                text.Finish(() => { Destroy(); }),
                text.Name(sequenceName)
                );
        }
        public override int GetPoolStartElementsCount()
        {
            return 3;
        }
    }
}
