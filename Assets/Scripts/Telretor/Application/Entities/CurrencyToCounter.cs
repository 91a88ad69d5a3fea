/*
 * Flies a pooled currency icon into a counter node. StartMove stops the last burst, places the
 * icon, reparents it under the counter, raises the subclass start hook and tweens it to local zero
 * over coinToCounterTime. On arrival it plays the bang particle and the subclass finish hook, then
 * destroys itself one second later.
 */
using UnityEngine;
using Telretor;
using Telretor.Entities;
using Telretor.Application;
using Telretor.Application.Managers;
using DG.Tweening;
using Telretor.Application.Entities;

namespace Telretor.Application.Entities
{
    public abstract class CurrencyToCounter : Element, IPoolable
    {

        public ParticleSystem bangParticle;

        public void StartMove(Vector3 start, Node finish)
        {
            bangParticle.Stop();
            transform.localPosition = start;
            SetParent(finish);
            CurrencyToCounterStart();

            Sequence(
                Move(SettingsManager.application.coinToCounterTime, 0, 0, 0).SetEase(Ease.InSine),
                Finish(delegate ()
                {
                    bangParticle.Play();
                    CurrencyToCounterFinish();
                }),
                Delay(1, delegate ()
                {
                    Destroy();
                })
                );

        }

        public void StartMove(Node startNode, Node finishNode)
        {
            StartMove(GetStartPosition(startNode), finishNode);
        }

        protected virtual Vector3 GetStartPosition(Node startNode)
        {
            if (startNode.GetParent() is Telretor.Screens.Screen)
            {
                return startNode.GetPosition();
            }


            // Sums positions up the parent chain until it reaches a node whose parent is a Screen.
            // For example, a node at (10,5) under a node at (100,0) under a Screen gives (110,5).
            // The chain must contain a Screen.
            return startNode.GetPosition() + GetStartPosition(startNode.GetParent());
        }

        public override int GetPoolStartElementsCount()
        {
            return 3;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Sequence(Complete(delegate ()
            {
                Destroy();
            }));
        }

        protected abstract void CurrencyToCounterStart();
        protected abstract void CurrencyToCounterFinish();


    }
}
