// Stand-in for Unity's PlayerPrefs (engine not available here): typed values kept in a file (PlayerPrefs.path) so they survive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        static string _path, loadedFrom;
        static Dictionary<string, object> values;

        // Defaults to $UNITY_PLAYERPREFS, else PlayerPrefs.prefs in the working folder.
        public static string path
        {
            get
            {
                if (_path == null) _path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                if (string.IsNullOrEmpty(_path)) _path = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.prefs");
                return _path;
            }
            set { _path = value; }
        }

        // One line per key: type (i, f, s), key and value, tab-separated and escaped.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] f = line.Split('\t');
                        if (f.Length != 3) continue;
                        string v = Unescape(f[2]);
                        values[Unescape(f[1])] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : f[0] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
                    }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        /// <summary>
        /// Values set here stay in memory until Save or DeleteAll writes them, while Unity also
        /// writes them to disk when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
                sb.Append(kv.Value is int ? 'i' : kv.Value is float ? 'f' : 's').Append('\t').Append(Escape(kv.Key)).Append('\t')
                  .Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
