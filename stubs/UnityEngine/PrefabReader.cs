// Part of the Unity stand-in (Resources.Load): builds an object tree from a shipped "<path>.prefab.json" description.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>
        /// Unity loads prefabs from serialized asset data; this stub reads a JSON text file and
        /// links each {"ref":...} value only after the whole tree is built, so a ref may point at
        /// an object described later in the file.
        /// </summary>
        internal static GameObject Read(string file)
        {
            var refs = new List<Action<GameObject>>();
            GameObject root = Build(JObject.Parse(File.ReadAllText(file)), null, refs);
            foreach (Action<GameObject> r in refs) r(root);
            return root;
        }

        static GameObject Build(JObject j, Transform parent, List<Action<GameObject>> refs)
        {
            var g = new GameObject((string)j["name"] ?? "GameObject", parent == null);
            g.m_described = true;
            if (parent != null)
            {
                g.transform.m_parent = parent;
                parent.m_children.Add(g.transform);
            }
            g.m_activeSelf = (bool?)j["active"] ?? true;
            if (j["tag"] != null) g.tag = (string)j["tag"];
            foreach (JObject jc in (j["components"] as JArray)?.Cast<JObject>() ?? Enumerable.Empty<JObject>())
            {
                Type type = FindType((string)jc["type"]);
                if (type == null) { Debug.LogError("Prefab " + g.name + ": unknown component type " + jc["type"]); continue; }
                // A Unity prefab may hold two components of one type on an object. Here a second
                // entry of a type already present fills the existing component instead of adding
                // another, and a Transform entry fills the object's own transform.
                Component c = type == typeof(Transform) ? g.transform : g.GetComponent(type) ?? g.AddComponent(type);
                foreach (JProperty p in jc.Properties())
                    if (p.Name != "type") Assign(c, p.Name, p.Value, refs);
            }
            foreach (JObject jch in (j["children"] as JArray)?.Cast<JObject>() ?? Enumerable.Empty<JObject>())
                Build(jch, g.transform, refs);
            return g;
        }

        static void Assign(Component c, string name, JToken value, List<Action<GameObject>> refs)
        {
            MemberInfo m = null;
            for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                m = (MemberInfo)t.GetField(name, Members | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
            if (m == null) { Debug.LogError("Prefab " + c.name + ": " + c.GetType().Name + " has no member " + name); return; }
            Type mt = m is FieldInfo fi ? fi.FieldType : ((PropertyInfo)m).PropertyType;
            Action<object> set = v => { if (m is FieldInfo f) f.SetValue(c, v); else ((PropertyInfo)m).SetValue(c, v); };
            if (IsRef(value) || value is JArray arr && arr.Count > 0 && arr.All(IsRef))
                refs.Add(root => set(Resolve(root, value, mt)));
            else if (typeof(Object).IsAssignableFrom(mt) && value.Type == JTokenType.String)
                set(Resources.Load((string)value, mt));
            else
                set(value.ToObject(mt));
        }
        static bool IsRef(JToken t) { return t is JObject o && o.Count == 1 && o["ref"] != null; }

        // {"ref":"Child/Path"} relative to the tree's root ("" is the root itself); arrays/lists of refs too.
        static object Resolve(GameObject root, JToken value, Type type)
        {
            if (value is JArray arr)
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = arr.Select(x => Resolve(root, x, et)).ToArray();
                var a = Array.CreateInstance(et, items.Length);
                Array.Copy(items, a, items.Length);
                return type.IsArray ? a : Activator.CreateInstance(type, a);
            }
            string path = (string)value["ref"];
            Transform t = string.IsNullOrEmpty(path) || path == "." ? root.transform : root.transform.Find(path);
            if (t == null) { Debug.LogError("Prefab " + root.name + ": no object at " + path); return null; }
            if (type == typeof(GameObject)) return t.gameObject;
            if (type == typeof(Transform)) return t;
            return t.gameObject.GetComponent(type);
        }

        internal static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                found = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
                if (found != null) break;
            }
            if (found != null) s_types[name] = found;
            return found;
        }
    }
}
