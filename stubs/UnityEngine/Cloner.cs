// Part of the Unity stand-in (Object.Instantiate): deep copy of an object tree with its serialized fields, references remapped into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Objects other than GameObjects get a shallow memberwise copy, so lists and other
                // references are shared with the original, whereas Unity's Instantiate copies
                // their serialized data.
                var asset = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                asset.m_id = new Object().m_id;
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(src, null, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            copy.m_template = false;
            if (parent != null)
            {
                copy.transform.m_parent = parent;
                parent.m_children.Add(copy.transform);
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Engine.ActiveChanged(copy, false);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, parent == null);
            if (parent != null)
            {
                g.transform.m_parent = parent;
                parent.m_children.Add(g.transform);
            }
            g.m_activeSelf = src.m_activeSelf;
            g.m_placeholder = src.m_placeholder;
            g.m_described = src.m_described;
            g.tag = src.tag;
            g.layer = src.layer;
            g.transform.CopyLocal(src.transform);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.m_components.ToArray())
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = g.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in src.transform.m_children.ToArray())
                if (!ch.m_destroyed) CopyTree(ch.gameObject, g.transform, map, pairs);
            return g;
        }

        // Copies what Unity serializes: public or [SerializeField] fields (and public auto-properties);
        // the stand-ins' own UnityEngine components copy all their state.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Readonly public fields are copied here too, though Unity's serializer skips
                    // them, so a clone gets the original's value instead of its own initializer's.
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField)) && !IsPublicAutoProperty(t, f)) continue;
                    object v = f.GetValue(from);
                    if (TryCopy(v, map, 0, out object c)) f.SetValue(to, c);
                }
            }
        }
        static bool IsPublicAutoProperty(Type t, FieldInfo f)
        {
            if (!f.Name.StartsWith("<") || !f.Name.EndsWith(">k__BackingField")) return false;
            PropertyInfo p = t.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1), Fields);
            return p != null && p.GetMethod != null && p.GetMethod.IsPublic && p.SetMethod != null;
        }

        static bool TryCopy(object v, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = v;
            // A null field stays null in the copy, whereas Unity's serializer gives a field of a
            // [Serializable] class type a new instance.
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out object m)) copy = m; return true; }
            if (v is AnimationCurve curve) { copy = new AnimationCurve(curve.keys); return true; }
            if (depth > 8) return false;
            Type type = v.GetType();
            if (v is Array arr)
            {
                var a = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) if (TryCopy(arr.GetValue(i), map, depth + 1, out object e)) a.SetValue(e, i);
                copy = a;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) { TryCopy(item, map, depth + 1, out object e); list.Add(e); }
                copy = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !(v is IEnumerable))
            {
                // Every field of the nested object is copied, private and [NonSerialized] ones
                // included, while Unity's serializer keeps only public and [SerializeField] ones.
                object n = RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (TryCopy(f.GetValue(v), map, depth + 1, out object e)) f.SetValue(n, e);
                copy = n;
                return true;
            }
            return false;
        }
    }
}
