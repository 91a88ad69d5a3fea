/*
 * Coin variant of the currency fly-to-counter effect; it raises the coin-specific events when the
 * flight starts and when it arrives.
 */
using UnityEngine;
using Telretor;
using Telretor.Entities;
using Telretor.Application;
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
    public class CoinToCounter : CurrencyToCounter, IPoolable
    {

        protected override void CurrencyToCounterStart()
        {
            Events.OnCoinToCounterStart();
        }

        protected override void CurrencyToCounterFinish()
        {
            Events.OnCoinToCounterFinish();
        }
    }

}
