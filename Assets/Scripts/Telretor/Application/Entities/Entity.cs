/*
 * Adds pause handling to Node: while subscribed, the global Pause and Resume events pause and
 * resume this object's tweens. Subscribe and Unsubscribe must stay paired, so handlers are neither
 * added twice nor left attached.
 */
using UnityEngine;
using Telretor.Entities;
using Telretor.Application.Managers;
using DG.Tweening;

namespace Telretor.Application.Entities
{
    public class Entity : Node
    {
        public override void Subscribe()
        {
            base.Subscribe();
            Events.Pause += OnPause;
            Events.Resume += OnResume;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.Pause -= OnPause;
            Events.Resume -= OnResume;
        }

        protected virtual void OnPause()
        {
            PauseTweens();
        }

        protected virtual void OnResume()
        {
            ResumeTweens();
        }

    }
}
