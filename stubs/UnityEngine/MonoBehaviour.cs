// Stand-in for Unity's MonoBehaviour (UnityEngine): message state flags and coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_onEnabled;
        internal readonly List<Coroutine> m_routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_go == null || !m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_routines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_routines.ToArray()) if (c.m_root == routine) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in m_routines.ToArray()) c.Stop(); }
    }
}
