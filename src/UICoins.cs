/*
 * Keeps this UILabel showing the formatted fortune, refreshing on every fortune change from Start
 * until the object is destroyed.
 */
using UnityEngine;

public class UICoins : MonoBehaviour {
    private UILabel label;

    void Start()
    {
        label = GetComponent<UILabel>();
        Money.Shared().onFortuneChange += updateFortune;
        updateFortune();
    }

    void OnDestroy()
    {
        Money.Shared().onFortuneChange -= updateFortune;
    }

    private void updateFortune()
    {
        label.text = UtilUI.amountFormat(Money.Shared().getFortune());
    }
}
