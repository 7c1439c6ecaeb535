// Stand-in for Unity's Component and Behaviour (UnityEngine): link to the GameObject, component lookups, enabled flag.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject { get { return m_go; } }
        /// <summary>
        /// Unlike Unity, where every living component has a GameObject and so a non-null transform
        /// and name, this stub gives null for both when no GameObject has been linked through m_go.
        /// </summary>
        public Transform transform { get { return m_go?.transform; } }
        public override string name { get { return m_go?.name; } set { m_go.name = value; } }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_go.GetComponent(type); }
        public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_go.GetComponents(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_go.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_go.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_go.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_go.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }
    }
}
