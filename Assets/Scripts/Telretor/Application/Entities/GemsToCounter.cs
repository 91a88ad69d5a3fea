/*
 * Gem variant of the currency fly-to-counter effect, raising the gem start and finish events
 * around the flight.
 */
using UnityEngine;
using Telretor;
using Telretor.Entities;
using Telretor.Application;
using DG.Tweening;
using Telretor.Application.Entities;

namespace Telretor.Application.Entities
{
    public class GemsToCounter : CurrencyToCounter, IPoolable
    {

        protected override void CurrencyToCounterStart()
        {
            Events.OnGemsToCounterStart();
        }

        protected override void CurrencyToCounterFinish()
        {
            Events.OnGemsToCounterFinish();
        }
    }
}
