// Stand-in for Unity's GameObject (UnityEngine): active flags, components, Find by name/path, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_template;    // root of a loaded asset tree: not in the scene
        internal bool m_placeholder; // blank stand-in for missing art: answers missing lookups with new things
        internal bool m_described;   // built from a shipped description: answers as Unity does
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool template)
        {
            this.name = name;
            m_template = template;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf) return false;
                Transform p = m_transform.m_parent;
                return p == null || p.m_go.activeInHierarchy;
            }
        }
        internal bool InScene { get { return !m_destroyed && !m_transform.root.m_go.m_template; } }
        internal bool Live { get { return activeInHierarchy && InScene; } }
        internal bool IsPlaceholder
        {
            get
            {
                for (GameObject g = this; g != null; g = g.m_transform.m_parent?.m_go)
                {
                    if (g.m_placeholder) return true;
                    if (g.m_described) return false;
                }
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool was = Live;
            m_activeSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        // Built through its constructor with gameObject already set (game components do work in constructors).
        public Component AddComponent(Type type)
        {
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.m_go = this;
            m_components.Add(c);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { ctor.Invoke(c, null); }
            catch (TargetInvocationException e) { m_components.Remove(c); System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            if (c is MonoBehaviour mb && Live) Engine.Wake(mb);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        // Placeholder rule: a missing component of a placeholder is made on demand.
        internal Component FindOrMake(Type type)
        {
            Component c = FindComponent(type);
            // A missing component on a placeholder tree is added on demand here, while Unity's
            // GetComponent just returns null.
            if (c == null && IsPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)FindOrMake(typeof(T)); }
        public Component GetComponent(Type type) { return FindOrMake(type); }
        public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component c = Collect(type, includeInactive).FirstOrDefault();
            // The same placeholder rule applies: a failed child search on a placeholder adds the
            // component to this object, where Unity would return null.
            if (c == null && IsPlaceholder) c = FindOrMake(type);
            return c;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, includeInactive).ToArray(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.m_go.activeInHierarchy) list.AddRange(t.m_go.GetComponents<T>());
            return list.ToArray();
        }
        IEnumerable<Component> Collect(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in m_components.ToArray()) if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (Transform ch in m_transform.m_children.ToArray())
                if (includeInactive || ch.m_go.m_activeSelf)
                    foreach (Component c in ch.m_go.Collect(type, includeInactive)) yield return c;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in m_components.ToArray())
                    if (!c.m_destroyed && c is MonoBehaviour mb && Engine.CallMessage(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active objects only; a path "A/B" matches an object B under A, "/A/B" starts at a root.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.AllSceneObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.m_transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.m_parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i < 0 && (!rooted || t.m_parent == null)) return g;
            }
            return null;
        }
    }
}
