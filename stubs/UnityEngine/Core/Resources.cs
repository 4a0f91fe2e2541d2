// Stand-in for Unity's Resources and TextAsset (UnityEngine): text files under <program folder>/Resources; blanks for art assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".json", ".txt", ".bytes", "" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The start's content for a prefab blank (what the game reads of a level or role prefab), by path.</summary>
        public static Action<string, GameObject> PrefabContent;

        public static Object Load(string path) { return Load(path, null); }

        // path "a/b" reads <AppContext.BaseDirectory>/Resources/a/b(.json|.txt|.bytes) as a TextAsset (null if absent).
        // Other types: a blank asset per path; for GameObject (and untyped loads with no file) a prefab blank that
        // answers GetComponent/Find by adding; an untyped path whose last part names an animation (or a weapon's
        // Male_N/Female_N animation set) gives a blank
        // RuntimeAnimatorController.
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string key = path + "|" + (type == null ? "" : type.FullName);
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            o = Make(path, type);
            if (o) cache[key] = o;
            return o;
        }

        static Object Make(string path, Type type)
        {
            string leaf = path.Substring(path.LastIndexOf('/') + 1);
            if (type == null || type == typeof(TextAsset) || type == typeof(Object))
            {
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                foreach (string ext in extensions)
                {
                    string file = Path.Combine(root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = leaf };
                }
                if (type == typeof(TextAsset)) return null;
                if (leaf.IndexOf("anim", StringComparison.OrdinalIgnoreCase) >= 0 || leaf.IndexOf("controller", StringComparison.OrdinalIgnoreCase) >= 0
                    || leaf.StartsWith("Male_") || leaf.StartsWith("Female_"))
                    type = typeof(Object).Assembly.GetType("UnityEngine.RuntimeAnimatorController");
            }
            if (type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = new GameObject(leaf);
                g.isAsset = true;
                g.autoFill = true;
                if (PrefabContent != null) PrefabContent(path, g);
                return type != null && typeof(Component).IsAssignableFrom(type) ? (Object)g.GetComponent(type) : g;
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = leaf;
            return blank;
        }

        internal static void Clear() { cache.Clear(); }
    }
}
