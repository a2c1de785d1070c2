/*
 * Stores weapon upgrade levels by weapon type name in key-value storage, with an in-memory cache.
 * An array indexed by the enum's integer value caches the levels, so the enum values must run from
 * 0 without gaps. setWeapon updates the cache, storage and listeners together, and clears the
 * cached answer of isAllWeaponMax so that it is worked out again.
 */
using UnityEngine;
using System;

public class PlayerLevel
{
    public enum StateOfWeaponLevel
    {
        allmax, notallmax, unknow
    }

    public const int maxLevel = 5;

    public static Action<int, WeaponType> evOnUpgrade;
    /// <summary>
    /// The storage instance is taken once, when the class is first used.
    /// </summary>
    private static KeyValueStorage kvs = KeyValueStorage.shared();

    // if all weapon maxlevel
    private static StateOfWeaponLevel stateWeaponLevel = StateOfWeaponLevel.unknow;

    public static void eachWeapon(Action<WeaponType, int> callback)
    {
        WeaponType[] wts = Enum.GetValues(typeof(WeaponType)) as WeaponType[];
        for (int i = 0; i < wts.Length; i++)
        {
            callback(wts[i], getWeapon(wts[i]));
        }
    }

    public static bool isAllWeaponMax()
    {
        if (stateWeaponLevel == StateOfWeaponLevel.unknow)
        {
            WeaponType[] wts = Enum.GetValues(typeof(WeaponType)) as WeaponType[];
            int result = 0;
            for (int i = 0; i < wts.Length; i++)
            {
                int lvl = getWeapon(wts[i]);
                // The check counts types at level 4 or higher and returns allmax only when that
                // count equals the number of types minus one. With six types, exactly five must
                // qualify.
                if (lvl >= maxLevel - 1)
                {
                    result++;
                }
            }
            if (result == wts.Length - 1)
            {
                stateWeaponLevel = StateOfWeaponLevel.allmax;
            }
            else
            {
                stateWeaponLevel = StateOfWeaponLevel.notallmax;
            }
        }
        return stateWeaponLevel == StateOfWeaponLevel.allmax;
    }

    static int[] wtCache;

    public static int getWeapon(WeaponType wt)
    {
        int result = getWeapontCacheValue(wt);
        // -1 means no level was ever stored. bulletgun reports level 0 in that case, while other
        // types keep -1.
        if (wt == WeaponType.bulletgun && result < 0)
        {
            return 0;
        }
        return result;
    }

    private static int getWeapontCacheValue(WeaponType wt)
    {
        if (wtCache == null)
        {
            // -2 marks an entry that has not been loaded, separate from the stored default of -1.
            wtCache = new int[Enum.GetNames(typeof(WeaponType)).Length];
            for (int i = 0; i < wtCache.Length; i++)
            {
                wtCache[i] = -2;
            }
        }
        int usedIndex = (int)wt;
        if (wtCache[usedIndex] == -2)
        {
            wtCache[usedIndex] = kvs.getInt(Enum.GetName(typeof(WeaponType), wt), -1);
        }

        return wtCache[usedIndex];
    }

    public static void setWeapon(WeaponType wt, int level)
    {
        stateWeaponLevel = StateOfWeaponLevel.unknow;
        // This call makes sure the cache array exists before the direct write that follows.
        getWeapontCacheValue(wt);
        wtCache[(int)wt] = level;
        kvs.setInt(Enum.GetName(typeof(WeaponType), wt), level).save();

        if (evOnUpgrade != null)
            evOnUpgrade(level, wt);
    }
}
