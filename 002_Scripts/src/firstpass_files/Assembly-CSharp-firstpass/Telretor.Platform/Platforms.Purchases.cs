using System;
using System.Collections.Generic;

namespace Telretor.Platform
{
    // The store is not rebuilt: the Development asset answers every purchase and restore.
    public static class Purchases
    {
        public enum Result { None, Completed, Canceled }

        public class PurchaseData
        {
            public string id;
            public string price;
        }

        public static List<PurchaseData> purchases = new List<PurchaseData>
        {
            new PurchaseData { id = "noads", price = "$2.99" }
        };

        public static void Purchase(string id, Action<Result> action)
        {
            action(Settings.development.purchases);
        }

        public static void Restore(Action<Result, string> action)
        {
            foreach (PurchaseData purchase in purchases)
            {
                action(Settings.development.purchases, purchase.id);
            }
        }
    }
}
