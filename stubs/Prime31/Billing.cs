// Stand-in for Prime31's in-app billing plug-ins (IAP combo, GoogleIAB, GoogleIABManager): a store that takes no payment; only BillingTestHooks can make a purchase go through.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId;
        public string title;
        public string description;
        public string price;
    }

    public class GooglePurchase
    {
        public string productId;
        public string orderId;
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string title;
        public string price;
    }

    public static class GoogleIABManager
    {
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

        internal static void purchaseFailed(string message, int code) { if (purchaseFailedEvent != null) purchaseFailedEvent(message, code); }
        internal static void consumeFailed(string message) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(message); }
        internal static void purchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
        internal static void consumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
        internal static void queryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }

        // Forgets the listeners of destroyed objects (a scene that is gone), so they hear no later test's store.
        internal static void dropDestroyed()
        {
            purchaseFailedEvent = alive(purchaseFailedEvent);
            consumePurchaseFailedEvent = alive(consumePurchaseFailedEvent);
            purchaseSucceededEvent = alive(purchaseSucceededEvent);
            consumePurchaseSucceededEvent = alive(consumePurchaseSucceededEvent);
            queryInventorySucceededEvent = alive(queryInventorySucceededEvent);
        }

        static T alive<T>(T d) where T : Delegate
        {
            return d == null ? null : (T)Delegate.Combine(d.GetInvocationList().Where(x => !(x.Target is UnityEngine.Object o) || o).ToArray());
        }
    }

    public static class GoogleIAB
    {
        /// <summary>
        /// Answers before returning, from BillingTestHooks, instead of later through the event once
        /// the device's store replies; owned items and product details come only from a test's
        /// marks.
        /// </summary>
        public static void queryInventory(string[] skus)
        {
            List<GooglePurchase> owned = BillingTestHooks.owned.Where(skus.Contains).Select(BillingTestHooks.purchase).ToList();
            List<GoogleSkuInfo> info = BillingTestHooks.products.Where(p => skus.Contains(p.productId))
                .Select(p => new GoogleSkuInfo { productId = p.productId, title = p.title, price = p.price }).ToList();
            GoogleIABManager.queryInventorySucceeded(owned, info);
        }

        public static void consumeProducts(string[] skus)
        {
            foreach (string sku in skus) {
                if (BillingTestHooks.owned.Remove(sku)) {
                    GoogleIABManager.consumeSucceeded(BillingTestHooks.purchase(sku));
                } else {
                    GoogleIABManager.consumeFailed("Error consuming " + sku + ": item not owned (response: 8:Item not owned)");
                }
            }
        }
    }

    public static class IAP
    {
        /// <summary>
        /// Ignores the key and does nothing, while Prime31 starts the billing service with it.
        /// </summary>
        public static void init(string androidPublicKey) { }

        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            completionHandler(BillingTestHooks.products.Where(p => androidSkus.Contains(p.productId)).ToList());
        }

        public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            purchase(productId, true, completionHandler);
        }

        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            purchase(productId, false, completionHandler);
        }

        /// <summary>
        /// Takes no payment: only a product marked bought and not already owned goes through, all
        /// inside the call, and a consumable is consumed at once; every other request fails with
        /// purchaseFailedEvent and a false callback.
        /// </summary>
        static void purchase(string productId, bool consumable, Action<bool, string> completionHandler)
        {
            string error = null;
            int code = 6;
            if (BillingTestHooks.owned.Contains(productId)) {
                error = "Unable to buy item (response: 7:Item Already Owned)";
                code = 7;
            } else if (!BillingTestHooks.bought.Contains(productId)) {
                error = "Purchase failed: the store stand-in takes no payment (response: 6:Error)";
            }
            if (error != null) {
                GoogleIABManager.purchaseFailed(error, code);
                completionHandler(false, error);
                return;
            }
            GooglePurchase p = BillingTestHooks.purchase(productId);
            BillingTestHooks.owned.Add(productId);
            GoogleIABManager.purchaseSucceeded(p);
            if (consumable) {
                BillingTestHooks.owned.Remove(productId);
                GoogleIABManager.consumeSucceeded(p);
            }
            completionHandler(true, null);
        }
    }
}
