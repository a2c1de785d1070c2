/*
 * Switches the sprite to spriteName once the double-coins non-consumable is owned. Ownership is
 * checked on each enable, and while the object is enabled, on each unlock event for that product
 * id. Nothing here switches the sprite back.
 */
using UnityEngine;

public class UIDoubleCoins : MonoBehaviour {

    public string spriteName;
    public UISprite sprite;

    void OnEnable()
    {
        AkInApp.shared().processor.onUnlock += inappEvent;
        changeIcon();

    }

    void OnDisable()
    {
        AkInApp.shared().processor.onUnlock -= inappEvent;
    }

    void inappEvent(AkInApp.Product p)
    {
        if(p.type == AkInApp.Product.Type.nonconsumable && p.unityId == "double.coins")
        {
            sprite.spriteName = spriteName;
        }
    }

    void changeIcon()
    {
        if(NonConsumableProduct.Shared() != null && NonConsumableProduct.Shared().doubleCoins)
        {
            sprite.spriteName = spriteName;
        }
    }
}
