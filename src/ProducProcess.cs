/*
 * Grants purchased products. Coins and wrenches add amount to their shared counters, and
 * non-consumables set a persistent flag keyed iap_unlocked_ plus the unityId, which isUnlock reads
 * back with false as the default. After granting, process raises onUnlock with the product; for
 * example, unityId noAds uses the key iap_unlocked_noAds.
 */
using System;
using UnityEngine;

public class ProducProcess : IInAppProcess
{
    private const string unlockKey = "iap_unlocked_";

    private string hello = "world";

    public Action<AkInApp.Product> onUnlock;

    public void process(AkInApp.Product p)
    {
        switch (p.type)
        {
            case AkInApp.Product.Type.coins:
                this.coins(p);
                break;
            case AkInApp.Product.Type.wrenches:
                this.wrenches(p);
                break;
            case AkInApp.Product.Type.nonconsumable:
                this.nonconsumable(p);
                break;
        }
        if (this.onUnlock != null)
        {
            this.onUnlock(p);
        }
    }

    private void coins(AkInApp.Product p)
    {
        Money.Shared().addBuyMoney(p.amount);
    }

    private void wrenches(AkInApp.Product p)
    {
        Wrenches.Shared().addWrenches(p.amount);
    }

    public bool isUnlock(string unityId)
    {
        return KeyValueStorage.shared().getBool(unlockKey + unityId, false);
    }

    private void nonconsumable(AkInApp.Product p)
    {
        KeyValueStorage.shared().setBool(unlockKey + p.unityId, true);
    }
}
