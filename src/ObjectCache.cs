/*
 * Keeps values per string key for the session behind one shared instance. get returns default(T)
 * for a missing, expired or differently typed value, so callers cannot tell these cases apart.
 */
using System.Collections.Generic;
using UnityEngine;

// In-memory cache for the session; an entry stored with seconds expires that long after, in real time.
public class ObjectCache
{
    private class Entry
    {
        public object value;
        public float expireAt;
    }

    private static ObjectCache instance;
    private Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

    public static ObjectCache shared()
    {
        if (instance == null)
        {
            instance = new ObjectCache();
        }
        return instance;
    }

    public T get<T>(string key)
    {
        Entry e;
        if (!entries.TryGetValue(key, out e))
        {
            return default(T);
        }
        if (Time.realtimeSinceStartup > e.expireAt)
        {
            // An expired entry is removed when it is read.
            entries.Remove(key);
            return default(T);
        }
        return e.value is T ? (T)e.value : default(T);
    }

    public void store(string key, object value)
    {
        // PositiveInfinity means the entry never expires.
        store(key, value, float.PositiveInfinity);
    }

    public void store(string key, object value, float seconds)
    {
        entries[key] = new Entry() { value = value, expireAt = Time.realtimeSinceStartup + seconds };
    }

    public void clear()
    {
        entries.Clear();
    }
}
