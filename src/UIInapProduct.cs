/*
 * Fills a store row for product unityId at Start. Title and description come from localization
 * keys chosen by product type, with the pack amount inserted for coin and wrench packs. The buy
 * label shows the price, or plain buy text when the store reports none. The sprite is named after
 * the product id and sized pixel-perfect.
 */
using UnityEngine;

public class UIInapProduct : MonoBehaviour {
    public string unityId;
    public UILabel title;
    public UILabel description;
    public UILabel buy;

    public UISprite sprite;

    // Use this for initialization
    void Start()
    {
        AkInApp.Product p = AkInApp.shared().getById(unityId);
        Localization loc = Localization.instance;
        string strTitle = null;
        string strDescription = null;
        string strAmount = UtilUI.numberFormat(p.amount);
        switch(p.type)
        {
            case AkInApp.Product.Type.coins:
                strTitle = loc.Get(p.unityId + ".title");
                strDescription = loc.Get("gold.pack.description").Replace(":coins", strAmount);
                break;
            case AkInApp.Product.Type.wrenches:
                strTitle = loc.Get(p.unityId + ".title");
                strDescription = loc.Get("wrench.tier.description").Replace(":wrenches", strAmount);
                break;
            case AkInApp.Product.Type.nonconsumable:
                strTitle = loc.Get(p.unityId + ".title");
                strDescription = loc.Get(p.unityId + ".description");
                break;
        }
        title.text = strTitle;
        description.text = strDescription;
        buy.text = p.price.Length == 0 ? loc.Get("buy") : p.price;
        sprite.spriteName = unityId;
        sprite.MakePixelPerfect();
    }

    /// <summary>
    /// Starts the store purchase of this row's product without a completion callback.
    /// </summary>
    private void unlock()
    {
        AkInApp.shared().unlock(unityId, null);
    }
}
