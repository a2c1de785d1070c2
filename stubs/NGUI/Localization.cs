// Stand-in for the project's customised NGUI Localization (NGUI not available here): texts from Resources/Localization/<Language>.txt, haveKey, nextLang.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Localization
{
    public static string[] languages = { "English", "French" };
    static Localization mInstance;

    string mLanguage;
    Dictionary<string, string> mDictionary = new Dictionary<string, string>();

    public static Localization instance { get { if (mInstance == null) mInstance = new Localization(); return mInstance; } }

    Localization()
    {
        currentLanguage = PlayerPrefs.GetString("Language", languages[0]);
    }

    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            mLanguage = value;
            mDictionary = Load(value);
            PlayerPrefs.SetString("Language", value);
        }
    }

    static Dictionary<string, string> Load(string language)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Reads a plain text file under the app's base directory, not a TextAsset from Unity's
        // Resources as NGUI does; a missing file leaves an empty table, so Get returns each key
        // unchanged.
        string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization", language + ".txt");
        if (!File.Exists(path)) return dict;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (line.Length == 0 || line.StartsWith("//") || eq < 0) continue;
            dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        return dict;
    }

    public string Get(string key)
    {
        string val;
        return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
    }

    public bool haveKey(string key)
    {
        return key != null && mDictionary.ContainsKey(key);
    }

    public void nextLang()
    {
        int index = System.Array.IndexOf(languages, mLanguage);
        currentLanguage = languages[(index + 1) % languages.Length];
        HashSet<GameObject> done = new HashSet<GameObject>();
        foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (mb == null) continue;
            GameObject go = mb.gameObject;
            if (go.activeInHierarchy && done.Add(go)) go.SendMessage("OnLocalize", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
