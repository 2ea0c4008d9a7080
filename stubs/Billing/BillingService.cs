// Stands in for the store's in-app billing service (Google Play billing, reached by the game's
// PurchaseHelper through a plug-in the repo does not hold). Product ids are plain strings.
// It answers unpaid: it connects at once when asked, every purchase fails and nothing is owned.
// Only a test's own call may make it pay: BillingService.Pays = true; then a purchase succeeds
// and the product is owned until it is consumed. Nothing else (no setting, file or option) sets it.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class BillingService
    {
        private static readonly HashSet<string> _owned = new HashSet<string>();

        /// <summary>
        /// False unless a test sets it: purchases then succeed.
        /// </summary>
        public static bool Pays { get; set; }

        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            IsConnected = true;
        }

        /// <summary>
        /// True when the product was bought; it is then owned. Fails when not connected.
        /// </summary>
        public static bool Purchase(string productId)
        {
            var paid = IsConnected && Pays;
            if (paid)
            {
                _owned.Add(productId);
            }
            Console.WriteLine("Billing: purchase " + productId + (paid ? " paid" : " failed (unpaid)"));
            return paid;
        }

        public static bool IsOwned(string productId)
        {
            return _owned.Contains(productId);
        }

        /// <summary>
        /// Uses up an owned product; true when it was owned.
        /// </summary>
        public static bool Consume(string productId)
        {
            return _owned.Remove(productId);
        }
    }
}
