// Stand-in for the Unity engine: Resources.Load ([PrefabAsset] builders, and files under <base dir>/Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, MethodInfo> s_Builders = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<Assembly> s_Scanned = new HashSet<Assembly>();
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = LoadAsset(path, systemTypeInstance);
            if (o == null || systemTypeInstance.IsInstanceOfType(o)) return o;
            GameObject go = o as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }

        static Object LoadAsset(string path, Type type)
        {
            Object cached;
            if (s_Cache.TryGetValue(path, out cached) && cached != null) return cached;
            Object o = null;
            MethodInfo builder = FindBuilder(path);
            if (builder != null && !typeof(Texture2D).IsAssignableFrom(type) && !typeof(TextAsset).IsAssignableFrom(type))
            {
                try { o = Engine.BuildAsset(() => (GameObject)builder.Invoke(null, null)); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            else o = LoadFile(path);
            if (o != null) s_Cache[path] = o;
            return o;
        }

        static MethodInfo FindBuilder(string path)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!s_Scanned.Add(a) || a.IsDynamic) continue;
                string n = a.GetName().Name;
                if (n == "mscorlib" || n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n.StartsWith("Mono.")) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        PrefabAssetAttribute attr = (PrefabAssetAttribute)m.GetCustomAttributes(typeof(PrefabAssetAttribute), false).FirstOrDefault();
                        if (attr != null) s_Builders[attr.Path] = m;
                    }
            }
            MethodInfo found;
            return s_Builders.TryGetValue(path, out found) ? found : null;
        }

        static Object LoadFile(string path)
        {
            string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            // Only these four extensions are tried. Unity also loads other imported text files as
            // TextAssets, such as .json, .xml or .bytes.
            foreach (string ext in new[] { ".png", ".jpg", ".jpeg", ".txt" })
            {
                string f = Find(root, path + ext);
                if (f == null) continue;
                Object o;
                if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
                {
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(f));
                    o = tex;
                }
                else o = new TextAsset(File.ReadAllText(f, Encoding.UTF8));
                o.name = Path.GetFileNameWithoutExtension(f);
                return o;
            }
            return null;
        }

        // Exact path first, else a case-insensitive match per folder level.
        static string Find(string root, string relative)
        {
            string exact = Path.Combine(root, relative);
            if (File.Exists(exact)) return exact;
            string cur = root;
            string[] parts = relative.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(cur)) return null;
                IEnumerable<string> entries = i == parts.Length - 1 ? Directory.GetFiles(cur) : Directory.GetDirectories(cur);
                cur = entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
                if (cur == null) return null;
            }
            return cur;
        }

        internal static void ClearCache() { s_Cache.Clear(); }
    }
}
