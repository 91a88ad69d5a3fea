/*
 * Finish segment that hooks up its children's subscriptions along with its own. On each enable it
 * shows the gift box only on gift levels whose gift has not yet been received.
 */
using UnityEngine;
using Telretor.Application;
using Telretor.Entities;
using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
    public class GenerationItemFinish : GenerationItem
    {
        public GiftBox giftBox;
        public override void Subscribe()
        {
            base.Subscribe();
            SubscribeChildren();
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            UnsubscribeChildren();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // If levelsPerGift were 5, levels 5, 10 and 15 would qualify; level 0 never does
            // because of the first test.
            var isNeedShowGift = CounterManager.values.level > 0 && CounterManager.values.level % GiftManager.levelsPerGift == 0;
            var received = GiftManager.IsGiftReceived();
            if (isNeedShowGift && !received)
            {
                giftBox.Activate();
            }
            else
            {
                giftBox.Deactivate();
            }



        }
    }
}
