// Stand-in for Unity's Transform (UnityEngine): hierarchy, Find by path, local/world position, scale and rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_pos, m_scale = Vector3.one, m_euler;
        Quaternion m_rot = Quaternion.identity;

        internal Transform() { }
        internal void CopyLocal(Transform t) { m_pos = t.m_pos; m_scale = t.m_scale; m_rot = t.m_rot; m_euler = t.m_euler; }

        public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
        public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
        public Quaternion localRotation { get { return m_rot; } set { m_rot = value; m_euler = value.eulerAngles; } }
        public Vector3 localEulerAngles { get { return m_euler; } set { m_euler = new Vector3(Mathf.Repeat(value.x, 360f), Mathf.Repeat(value.y, 360f), Mathf.Repeat(value.z, 360f)); m_rot = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
            set { m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_rot : m_parent.rotation * m_rot; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_pos + m_rot * Vector3.Scale(m_scale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null) p = m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_rot) * (p - m_pos);
            return new Vector3(Div(v.x, m_scale.x), Div(v.y, m_scale.y), Div(v.z, m_scale.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // Setting parent keeps the local values (as NGUI code expects right after re-parenting).
        public Transform parent { get { return m_parent; } set { SetParent(value, false); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            bool was = m_go.Live;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.ActiveChanged(m_go, was);
        }
        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        // Path "a/b" below this transform, inactive children included (as Unity).
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children) if (c.name == part && !c.m_destroyed) { next = c; break; }
                // Below a placeholder object, a missing child is created as another placeholder,
                // so lookups there never fail; Unity's Find returns null for a missing child.
                if (next == null && t.m_go.IsPlaceholder)
                {
                    var g = new GameObject(part, false);
                    g.m_placeholder = true;
                    g.transform.SetParent(t, false);
                    next = g.transform;
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }
}
