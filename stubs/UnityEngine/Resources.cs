// Stand-in for UnityEngine.Resources: loads the JSON prefabs and assets under src/Resources (format in README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static void Reset()
        {
            cache.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            return Pick(LoadAsset(path), type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type type)
        {
            // Assets are read from JSON files under a Resources folder beside the executable, not
            // from Unity's built resources. A missing file gives null, as Unity's Load does.
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
                return new Object[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Pick(LoadAsset(Path.GetRelativePath(Root, f).Replace('\\', '/')), type))
                .Where(o => o != null).ToArray();
        }

        static Object Pick(Object asset, Type type)
        {
            if (asset == null)
                return null;
            if (type.IsInstanceOfType(asset))
                return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type);
            return null;
        }

        internal static Object LoadAsset(string path)
        {
            if (path.EndsWith(".json"))
                path = path.Substring(0, path.Length - 5);
            Object found;
            if (cache.TryGetValue(path, out found))
                return found;
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file))
                return null;
            return new AssetReader(path, cache).Read(JObject.Parse(File.ReadAllText(file)), Path.GetFileName(path));
        }
    }
}
