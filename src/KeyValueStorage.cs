/*
 * Wraps PlayerPrefs behind one lazily created instance. Each getter passes its default through, so
 * a missing key yields that default, and persisting writes is left to save.
 */
using System.Globalization;
using UnityEngine;

// Persistent key/value store over PlayerPrefs; set* and save return this so calls chain.
public class KeyValueStorage
{
    private static KeyValueStorage instance;

    public static KeyValueStorage shared()
    {
        if (instance == null)
        {
            instance = new KeyValueStorage();
        }
        return instance;
    }

    /// <summary>
    /// Call this after a batch of set calls, as getMyLeaderboardPosition does, to commit them.
    /// </summary>
    public KeyValueStorage save()
    {
        PlayerPrefs.Save();
        return this;
    }

    public int getInt(string key, int def = 0)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public KeyValueStorage setInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        return this;
    }

    // Bools are stored as the int 1 or 0.
    public bool getBool(string key, bool def = false)
    {
        return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0;
    }

    public KeyValueStorage setBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        return this;
    }

    public string getString(string key, string def)
    {
        return PlayerPrefs.GetString(key, def);
    }

    public KeyValueStorage setString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        return this;
    }

    public float getFloat(string key, float def)
    {
        return PlayerPrefs.GetFloat(key, def);
    }

    public KeyValueStorage setFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        return this;
    }

    // Doubles are stored as a round-trip string, since PlayerPrefs holds only float precision.
    public double getDouble(string key, double def)
    {
        double value;
        // The invariant culture keeps parsing independent of the device locale. A missing or
        // unparsable string returns def.
        if (double.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return def;
    }

    public KeyValueStorage setDouble(string key, double value)
    {
        // "R" with the invariant culture writes a string that getDouble parses back to the same
        // double.
        PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        return this;
    }
}
