// Stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, string> s_Values;   // value prefixed with its type: i, f or s
        static string s_File;

        static Dictionary<string, string> Values
        {
            get
            {
                // Unity keeps prefs in a platform store, such as the registry on Windows, not in a
                // file under persistentDataPath.
                string f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.prefs");
                if (s_Values != null && f == s_File) return s_Values;
                s_File = f;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(f))
                    foreach (string line in File.ReadAllLines(f, Encoding.UTF8))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return s_Values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        static void Set(string key, string typed)
        {
            // Every change is written to disk at once. Unity holds changes in memory until Save is
            // called or the application quits.
            lock (s_Lock) { Values[key] = typed; Save(); }
        }

        static string Get(string key, char type)
        {
            lock (s_Lock)
            {
                string v;
                return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
            }
        }

        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { Values.Remove(key); Save(); } }
        public static void DeleteAll() { lock (s_Lock) { Values.Clear(); Save(); } }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + (value ?? "")); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

        public static void Save()
        {
            lock (s_Lock)
            {
                StringBuilder b = new StringBuilder();
                foreach (KeyValuePair<string, string> kv in Values) b.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
                string tmp = s_File + ".tmp";
                File.WriteAllText(tmp, b.ToString(), new UTF8Encoding(false));
                if (File.Exists(s_File)) File.Delete(s_File);
                File.Move(tmp, s_File);
            }
        }

        internal static void Reload() { lock (s_Lock) s_Values = null; }
    }
}
