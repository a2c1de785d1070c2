/*
 * Holds the Coin pool and returns its most recently awakened instance through Shared.
 */
using UnityEngine;

public class CoinsPool : PoolComponent<Coin>
{
    private static CoinsPool instance;

    private void Awake()
    {
        CoinsPool.instance = this;
    }

    public static CoinsPool Shared()
    {
        return CoinsPool.instance;
    }
}
