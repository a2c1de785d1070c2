/*
 * Handles in-app purchases through one scene instance reached with shared(). loadProducts sends
 * the configured platform IDs to IAP, copies the returned prices onto the matching Product
 * entries, and then caches the array statically so later calls and lookups skip the request.
 * unlock picks a consumable or non-consumable purchase path. The outcome arrives later through
 * GoogleIABManager events, which hand the product to ProducProcess and report success or failure
 * to the single stored completion callback. restoreProduct queries the Google inventory, processes
 * owned non-consumables and consumes the rest.
 */
using Prime31;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AkInApp : MonoBehaviour
{
    [Serializable]
    public class Product
    {
        public enum Type
        {
            coins,
            wrenches,
            nonconsumable
        }

        /// <summary>
        /// Store-independent key used by getById, findById, unlock and the persistent unlock flag
        /// in ProducProcess; it must be non-null in every entry because lookups call Equals on it.
        /// </summary>
        public string unityId;

        public AkInApp.Product.Type type;

        public string iosId;

        public string androidId;

        /// <summary>
        /// Quantity credited by ProducProcess for coins and wrenches; non-consumable processing
        /// ignores it.
        /// </summary>
        public int amount;

        /// <summary>
        /// Keeps the Inspector value until loadProducts copies in the store's price string.
        /// </summary>
        public string price;

        public IAPProduct iapProduct;
    }

    [Multiline]
    public string androidPublicKey;

    public AkInApp.Product[] products;

    /// <summary>
    /// Static, so it outlives this component; once set, getProductList returns it and loadProducts
    /// answers immediately without contacting the store again.
    /// </summary>
    private static AkInApp.Product[] productsCache = null;

    private static AkInApp instance;

    public ProducProcess processor;

    private bool _productLoaded;

    /// <summary>
    /// Only one pending purchase callback is held, so a second unlock replaces the first;
    /// _unlockCompletionHandlerRun clears it after reporting.
    /// </summary>
    private Action<bool> _unlockCompletionHandler;

    private void Awake()
    {
        this.processor = new ProducProcess();
        AkInApp.instance = this;
    }

    public static AkInApp shared()
    {
        return AkInApp.instance;
    }

    /// <summary>
    /// Returns the cached array when loading has completed, otherwise the Inspector array, which
    /// has no store prices yet.
    /// </summary>
    private AkInApp.Product[] getProductList()
    {
        if (AkInApp.productsCache != null)
        {
            return AkInApp.productsCache;
        }
        return this.products;
    }

    /// <summary>
    /// Linear filter that keeps list order and returns an empty array when no product has the type.
    /// </summary>
    public AkInApp.Product[] getByType(AkInApp.Product.Type type)
    {
        AkInApp.Product[] array = this.getProductList();
        List<AkInApp.Product> list = new List<AkInApp.Product>();
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].type == type)
            {
                list.Add(array[i]);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns null when no product has that unityId.
    /// </summary>
    public AkInApp.Product getById(string unityId)
    {
        AkInApp.Product[] array = this.getProductList();
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].unityId.Equals(unityId))
            {
                return array[i];
            }
        }
        return null;
    }

    /// <summary>
    /// With a cache present, the callback gets true at once. Otherwise the request is sent and the
    /// callback also gets true when the store returns a null list, though only a non-null list
    /// fills the cache.
    /// </summary>
    public void loadProducts(Action<bool> onRequestCompleted = null)
    {
        if (AkInApp.productsCache != null)
        {
            if (onRequestCompleted != null)
            {
                onRequestCompleted(true);
            }
            return;
        }
        // The two ID arrays share the products' order, index for index.
        string[] array = new string[this.products.Length];
        string[] array2 = new string[this.products.Length];
        for (int i = 0; i < this.products.Length; i++)
        {
            array[i] = this.products[i].androidId;
            array2[i] = this.products[i].iosId;
        }
        IAP.init(this.androidPublicKey);
        IAP.requestProductData(array2, array, delegate(List<IAPProduct> listProduct)
        {
            if (listProduct != null)
            {
                using (List<IAPProduct>.Enumerator enumerator = listProduct.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IAPProduct current = enumerator.Current;
                        // Returned store products are matched by androidId through compareId.
                        AkInApp.Product product = this.findByPlatformId(current.productId);
                        product.price = current.price;
                        product.iapProduct = current;
                    }
                }
                AkInApp.productsCache = this.products;
            }
            if (onRequestCompleted != null)
            {
                onRequestCompleted(true);
            }
        });
    }

    /// <summary>
    /// Searches the Inspector array rather than the cache, by platform ID.
    /// </summary>
    private AkInApp.Product findByPlatformId(string producId)
    {
        for (int i = 0; i < this.products.Length; i++)
        {
            if (this.compareId(producId, this.products[i]))
            {
                return this.products[i];
            }
        }
        return null;
    }

    private AkInApp.Product findById(string producId)
    {
        for (int i = 0; i < this.products.Length; i++)
        {
            if (this.products[i].unityId.Equals(producId))
            {
                return this.products[i];
            }
        }
        return null;
    }

    private bool compareId(string producId, AkInApp.Product p)
    {
        return p.androidId.Equals(producId);
    }

    private string getProductId(AkInApp.Product p)
    {
        return p.androidId;
    }

    private bool checkNetwork()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIFullScreenMessage.noConnectionMessage();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes !runError to the stored callback, then clears it so later events find no callback to
    /// call.
    /// </summary>
    private void _unlockCompletionHandlerRun(bool runError = false)
    {
        if (runError)
        {
            if (this._unlockCompletionHandler != null)
            {
                this._unlockCompletionHandler(false);
            }
        }
        if (!runError)
        {
            if (this._unlockCompletionHandler != null)
            {
                this._unlockCompletionHandler(true);
            }
        }
        this._unlockCompletionHandler = null;
    }

    /// <summary>
    /// An unknown unityId does nothing and never calls onCompleted.
    /// </summary>
    public void unlock(string unityId, Action<bool> onCompleted = null)
    {
        AkInApp.Product product = this.findById(unityId);
        if (product != null)
        {
            // Stored before branching so both the immediate no-network failure and the later
            // GoogleIABManager events can report to it.
            this._unlockCompletionHandler = onCompleted;
            if (product.type == AkInApp.Product.Type.nonconsumable)
            {
                this.unlockNonConsumable(product);
                return;
            }
            this.unlockConsumable(product);
            return;
        }
    }

    private void loadingMessage()
    {
        Localization instance = Localization.instance;
        UIFullScreenMessage uIFullScreenMessage = UIFullScreenMessage.Shared();
        uIFullScreenMessage.setMessage(instance.Get("contactingStore"));
    }

    /// <summary>
    /// Without network the callback gets false at once and remains stored. Otherwise a store
    /// message is shown; the purchase delegate only hides it, and granting waits for
    /// purchaseSucceededEvent.
    /// </summary>
    private void unlockNonConsumable(AkInApp.Product p)
    {
        if (!this.checkNetwork())
        {
            if (this._unlockCompletionHandler != null)
            {
                this._unlockCompletionHandler(false);
            }
            return;
        }
        this.loadingMessage();
        IAP.purchaseNonconsumableProduct(this.getProductId(p), delegate(bool active, string message)
        {
            if (active)
            {
                UIFullScreenMessage.Shared().hide();
            }
        });
    }

    /// <summary>
    /// Ensures product data is loaded before purchasing; the product is granted later in
    /// successTransactionConsume when the consume event arrives.
    /// </summary>
    private void unlockConsumable(AkInApp.Product p)
    {
        if (!this.checkNetwork())
        {
            if (this._unlockCompletionHandler != null)
            {
                this._unlockCompletionHandler(false);
            }
            return;
        }
        this.loadingMessage();
        string m_Id = this.getProductId(p);
        this.loadProducts(delegate(bool ready)
        {
            IAP.purchaseConsumableProduct(m_Id, delegate(bool didSucceed, string message)
            {
                if (didSucceed)
                {
                    UIFullScreenMessage.Shared().hide();
                }
            });
        });
    }

    private void messageProducRestored()
    {
        Localization instance = Localization.instance;
        UIFullScreenMessage uIFullScreenMessage = UIFullScreenMessage.Shared();
        uIFullScreenMessage.setMessageWithButton(instance.Get("productRestored"), instance.Get("ok"));
    }

    private void messageProductNotFound()
    {
        Localization instance = Localization.instance;
        UIFullScreenMessage uIFullScreenMessage = UIFullScreenMessage.Shared();
        uIFullScreenMessage.setMessageWithButton(instance.Get("notProductFound"), instance.Get("ok"));
    }

    public void restoreProduct()
    {
        this.enableHistoryEvent();
        string[] array = new string[this.products.Length];
        for (int i = 0; i < this.products.Length; i++)
        {
            array[i] = this.products[i].androidId;
        }
        GoogleIAB.queryInventory(array);
    }

    /// <summary>
    /// Consume-failure overload; forwards -1 as the error id.
    /// </summary>
    private void erroHandling(string error)
    {
        this.erroHandling(error, -1);
    }

    private void erroHandling(string error, int errorId)
    {
        Localization instance = Localization.instance;
        UIFullScreenMessage uIFullScreenMessage = UIFullScreenMessage.Shared();
        string key = null;
        // Picks the message key by substring match on the store's error text; every failure then
        // reports false to the callback.
        if (error.Contains("Already Owned"))
        {
            key = "inappAlreadyOwnedError";
        }
        else
        {
            key = "inappGloablError";
        }
        uIFullScreenMessage.setMessageWithButton(instance.Get(key), instance.Get("ok"));
        this._unlockCompletionHandlerRun(true);
    }

    private void cancelTransaction(string message)
    {
        this._unlockCompletionHandlerRun(true);
        UIFullScreenMessage.Shared().hide();
    }

    /// <summary>
    /// Grants only non-consumables here; consumables are credited once their consume step succeeds.
    /// </summary>
    private void successTransactionPurchase(GooglePurchase p)
    {
        AkInApp.Product product = this.findByPlatformId(p.productId);
        if (product.type == AkInApp.Product.Type.nonconsumable)
        {
            this.processor.process(product);
            this._unlockCompletionHandlerRun(false);
        }
    }

    /// <summary>
    /// During a restore, products consumed by queryInventoryToRestore also raise this event, so
    /// restored consumables are credited here while consumeProduct only shows the message.
    /// </summary>
    private void successTransactionConsume(GooglePurchase p)
    {
        AkInApp.Product product = this.findByPlatformId(p.productId);
        if (product.type != AkInApp.Product.Type.nonconsumable)
        {
            this.processor.process(product);
            this._unlockCompletionHandlerRun(false);
        }
    }

    /// <summary>
    /// Purchase events are only handled while this component is enabled; OnDisable removes the same
    /// four handlers.
    /// </summary>
    private void OnEnable()
    {
        GoogleIABManager.purchaseFailedEvent += new Action<string, int>(this.erroHandling);
        GoogleIABManager.consumePurchaseFailedEvent += new Action<string>(this.erroHandling);
        GoogleIABManager.purchaseSucceededEvent += new Action<GooglePurchase>(this.successTransactionPurchase);
        GoogleIABManager.consumePurchaseSucceededEvent += new Action<GooglePurchase>(this.successTransactionConsume);
    }

    private void OnDisable()
    {
        GoogleIABManager.purchaseFailedEvent -= new Action<string, int>(this.erroHandling);
        GoogleIABManager.consumePurchaseFailedEvent -= new Action<string>(this.erroHandling);
        GoogleIABManager.purchaseSucceededEvent -= new Action<GooglePurchase>(this.successTransactionPurchase);
        GoogleIABManager.consumePurchaseSucceededEvent -= new Action<GooglePurchase>(this.successTransactionConsume);
    }

    /// <summary>
    /// Each restoreProduct call adds one subscription of each handler; disableHistoryEvent removes
    /// one of each.
    /// </summary>
    private void enableHistoryEvent()
    {
        GoogleIABManager.queryInventorySucceededEvent += new Action<List<GooglePurchase>, List<GoogleSkuInfo>>(this.queryInventoryToRestore);
        GoogleIABManager.consumePurchaseSucceededEvent += new Action<GooglePurchase>(this.consumeProduct);
    }

    private void disableHistoryEvent()
    {
        GoogleIABManager.queryInventorySucceededEvent -= new Action<List<GooglePurchase>, List<GoogleSkuInfo>>(this.queryInventoryToRestore);
        GoogleIABManager.consumePurchaseSucceededEvent -= new Action<GooglePurchase>(this.consumeProduct);
    }

    /// <summary>
    /// An empty inventory unsubscribes and reports that nothing was found. Otherwise
    /// non-consumables are granted directly and the rest are collected for consuming.
    /// </summary>
    private void queryInventoryToRestore(List<GooglePurchase> purschaseInfo, List<GoogleSkuInfo> skuInfo)
    {
        if (purschaseInfo.Count == 0)
        {
            this.disableHistoryEvent();
            this.messageProductNotFound();
            return;
        }
        List<string> list = new List<string>();
        foreach (GooglePurchase current in purschaseInfo)
        {
            AkInApp.Product product = this.findByPlatformId(current.productId);
            if (product.type != AkInApp.Product.Type.nonconsumable)
            {
                list.Add(current.productId);
            }
            else
            {
                this.processor.process(product);
            }
        }
        // This branch returns without calling disableHistoryEvent, so the restore handlers stay
        // subscribed.
        if (list.Count == 0)
        {
            this.messageProducRestored();
            return;
        }
        GoogleIAB.consumeProducts(list.ToArray());
    }

    /// <summary>
    /// Runs on each consume success while subscribed; the first one shows the message and removes
    /// the restore handlers.
    /// </summary>
    private void consumeProduct(GooglePurchase gp)
    {
        this.messageProducRestored();
        this.disableHistoryEvent();
    }
}
