/*
 * Shared purchase prompts for when the player lacks coins or wrenches. Each prompt computes the
 * shortfall and picks the smallest pack of that type covering it. It fills the localized text with
 * the shortfall, pack amount and price, then opens a buy/cancel modal. Buy calls back with true
 * and the product; cancel calls back with false and null.
 */
using System;

public class UIGlobalStatic
{
    public static void askForCoins(int amountNeed, Action<bool ,  AkInApp.Product> procced)
    {
        UnityEngine.Debug.Log("amount need" + amountNeed + " fortune " + Money.Shared().getFortune());
        // For example, needing 200 with a fortune of 50 gives a shortfall of 150.
        int amountM = amountNeed - Money.Shared().getFortune();
        AkInApp.Product p = getRightProductByTypeAndAmount(amountM, AkInApp.Product.Type.coins);
        Localization loc = Localization.instance;
        // An empty price string selects the text variant without a price.
        string str = loc.Get(p.price.Length == 0 ? "youtWantMoreCoinsBody" : "youtWantMoreCoinsBodyWithPrice");
        str = str.Replace(":need", UtilUI.amountFormat(amountM));
        str = str.Replace(":coins", UtilUI.amountFormat(p.amount));
        str = str.Replace(":realMoney", p.price);
        UIModal.Open(str, 
                     loc.Get("buy"), 
                     loc.Get("cancel"), 
                     ()=>{procced(true, p);}, 
                     ()=>{procced(false, null);});
    }

    /// <summary>
    /// Returns the smallest pack whose amount is at least amountNeed, keeping the earliest on ties.
    /// For example, a need of 150 among 100, 500 and 200 picks 200. Returns null when no pack is
    /// large enough.
    /// </summary>
    public static AkInApp.Product getRightProductByTypeAndAmount(int amountNeed, AkInApp.Product.Type type)
    {
        AkInApp.Product[] productsCoins = AkInApp.shared().getByType(type);
        int pickupProduct = -1;
        for(int i = 0; i < productsCoins.Length; i++)
        {
            if(productsCoins[i].amount >= amountNeed)
            {
                if(pickupProduct > -1)
                {
                    if(productsCoins[pickupProduct].amount > productsCoins[i].amount)
                    {
                        pickupProduct = i;
                    }
                }
                else
                {
                    pickupProduct = i;
                }
            }

        }
        return pickupProduct > -1 ? productsCoins[pickupProduct] : null;
    }

    public static void askForWrenches(int amountNeed, Action<bool , AkInApp.Product> procced)
    {
        int amountM = amountNeed - Wrenches.Shared().getWrenches();
        AkInApp.Product p = getRightProductByTypeAndAmount(amountM, AkInApp.Product.Type.wrenches);
        Localization loc = Localization.instance;
        string str = loc.Get(p.price.Length == 0 ? "youtWantMoreWrenchesBody" : "youtWantMoreWrenchesBodyWithPrice");

        str = str.Replace(":need", amountM.ToString()).
                Replace(":wrenches", p.amount.ToString()).
                Replace(":realMoney", p.price.ToString());

        UIModal.Open(str, 
                     loc.Get("buy"), 
                     loc.Get("cancel"), 
                     ()=>{procced(true, p);},
                     ()=>{procced(false, null);});
    }
}
