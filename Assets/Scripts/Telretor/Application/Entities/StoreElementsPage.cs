/*
 * A pooled page of store elements. When the page is created it creates each of its elements and
 * subscribes its children; when destroyed it destroys them and then unsubscribes its children.
 */
namespace Telretor.Application.Entities
{
    using Telretor.Entities;

    public class StoreElementsPage : Element, IPoolable
    {
        public StoreElement[] storeElements;  

        protected override void OnCreate()
        {
            base.OnCreate();

            foreach (StoreElement se in storeElements)
            {
                se.Create(true);
            }

            SubscribeChildren();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            foreach (StoreElement se in storeElements)
            {
                se.Destroy();
            }

            UnsubscribeChildren();
        }
    }
}
