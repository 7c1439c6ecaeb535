// Stand-in for Unity's Resources (UnityEngine): shipped text -> TextAsset, prefab descriptions -> object trees, else blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Resources
    {
        internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string file = Path.Combine(Engine.ResourcesFolder, path);
            bool wantsTree = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsTree && File.Exists(file + ".prefab.json"))
                return Pick(Cached(path, () => PrefabReader.Read(file + ".prefab.json")), type);
            if (type == typeof(Object) || type == typeof(TextAsset))
                foreach (string ext in TextExtensions)
                    if (File.Exists(file + ext))
                        return Cached(path + "|text", () => new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file + ext)));
            if (type == typeof(TextAsset)) return null;
            // For a path with no file, this stub hands out a blank placeholder tree, or a new
            // instance named after the last path part; Unity returns null instead.
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (wantsTree)
                return Pick(Cached(path, () => { var g = new GameObject(last, true); g.m_placeholder = true; return g; }), type);
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            return Cached(path + "|" + type.FullName, () => { var a = (Object)Activator.CreateInstance(type); a.name = last; return a; });
        }
        static Object Cached(string key, Func<Object> make)
        {
            if (!s_cache.TryGetValue(key, out Object o) || o == null) s_cache[key] = o = make();
            return o;
        }
        static Object Pick(Object tree, Type type)
        {
            return typeof(Component).IsAssignableFrom(type) ? ((GameObject)tree).GetComponent(type) : tree;
        }

        /// <summary>
        /// Unloads nothing, and the cache is left untouched, whereas Unity frees assets that
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
