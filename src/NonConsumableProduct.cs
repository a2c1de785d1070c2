/*
 * Scene singleton that exposes whether the double-coins in-app product is unlocked, checked again
 * each time the component is enabled.
 */
using UnityEngine;

public class NonConsumableProduct : MonoBehaviour
{
    private const string keyDoubleCoins = "double.coins";
    static NonConsumableProduct instance;

    public bool doubleCoins { get; protected set; }

    void Awake()
    {
        instance = this;
    }

    public static NonConsumableProduct Shared()
    {
        return instance;
    }

    void OnEnable()
    {
        // This value is read by Money.collectCoin to double the value of each coin.
        doubleCoins = AkInApp.shared().processor.isUnlock(keyDoubleCoins);
    }
}
