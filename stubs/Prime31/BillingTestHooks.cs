// Test-only controls of the billing stand-in (not part of Prime31): only a test's own call may list products or let a purchase go through.
using System.Collections.Generic;

namespace Prime31
{
    public static class BillingTestHooks
    {
        internal static readonly List<IAPProduct> products = new List<IAPProduct>();
        internal static readonly HashSet<string> bought = new HashSet<string>();
        internal static readonly HashSet<string> owned = new HashSet<string>();
        static int orders;

        // The store knows this product (IAP.requestProductData answers it).
        public static void addProduct(string productId, string price, string title = "") { products.Add(new IAPProduct { productId = productId, price = price, title = title, description = "" }); }

        // The user pays for this product: its purchases succeed.
        public static void markBought(string productId) { bought.Add(productId); }

        // This product is already owned (found by GoogleIAB.queryInventory, consumable by GoogleIAB.consumeProducts).
        public static void markOwned(string productId) { owned.Add(productId); }

        // Forgets products and marks, and the store listeners of destroyed objects.
        public static void reset()
        {
            products.Clear();
            bought.Clear();
            owned.Clear();
            GoogleIABManager.dropDestroyed();
        }

        internal static GooglePurchase purchase(string productId) { return new GooglePurchase { productId = productId, orderId = "order-" + ++orders }; }
    }
}
