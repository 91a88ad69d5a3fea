using System;
using System.Collections.Generic;

namespace Telretor.Platform
{
    // Stand-in for the app store: every purchase and restore is answered unpaid (Canceled); only a test sets another answer.
    public static class Purchases
    {
        public enum Result { None, Completed, Canceled }

        public class PurchaseData
        {
            public string id;
            public string price;
        }

        /// <summary>
        /// Public and static, so one assignment holds for every later purchase and restore.
        /// </summary>
        public static Result result = Result.Canceled;

        /// <summary>
        /// Price is display text, not a number.
        /// </summary>
        public static List<PurchaseData> purchases = new List<PurchaseData>
        {
            new PurchaseData { id = "noads", price = "$2.99" }
        };

        /// <summary>
        /// The id is not read, and the callback runs synchronously before this returns.
        /// </summary>
        public static void Purchase(string id, Action<Result> action)
        {
            action(result);
        }

        /// <summary>
        /// Calls back once per catalog entry, each time with the same result. An empty list never
        /// calls back.
        /// </summary>
        public static void Restore(Action<Result, string> action)
        {
            foreach (PurchaseData purchase in purchases)
            {
                action(result, purchase.id);
            }
        }
    }
}
