/*
 * Fills each configured coin-pack row at Start. Labels are recognised by their placeholder text:
 * "title" becomes the pack amount text and "buyButton" becomes the price text. When the store
 * reports an empty price, the buy label falls back to plain buy text. Finally, the row's
 * UIUnlockInap receives the product id.
 */
using UnityEngine;

public class UIGetMoreCoins : MonoBehaviour {
    public UIGetMoreCoinsItem[] items;

    void Start()
    {
        for(int i = 0; i < items.Length; i++)
        {
            refreshItem(items[i]);
        }
    }

    void refreshItem(UIGetMoreCoinsItem item)
    {
        Localization loc = Localization.instance;
        UILabel[] labels = item.gameObject.GetComponentsInChildren<UILabel>();
        foreach(UILabel label in labels)
        {
            // Matching works only on the untouched placeholder text; once replaced, a label is not
            // matched again.
            switch(label.text)
            {
                case "title":
                    int amount = AkInApp.shared().getById(item.unityId).amount;
                    label.text = loc.Get("getCoinsTitle").Replace(":coins", UtilUI.amountFormat(amount));
                    break;
                case "buyButton":
                    string price = AkInApp.shared().getById(item.unityId).price;
                    string label_id = price.Length == 0 ? "buy" : "buyforX";
                    label.text = loc.Get(label_id).Replace(":realMoney", price);
                    break;
            }
        }
        UIUnlockInap unlockInapp = item.gameObject.GetComponentInChildren<UIUnlockInap>();
        unlockInapp.unityId = item.unityId;
    }
}
