// Stand-in for Unity's Coroutine and yield instructions (UnityEngine): run by Engine.Step on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_wait;
        int m_waitFrame;
        double m_until;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_owner = owner;
            m_root = root;
            m_stack.Push(root);
        }

        internal void Stop() { m_done = true; m_stack.Clear(); m_owner.m_routines.Remove(this); }
        internal bool WaitsEndOfFrame { get { return m_wait is WaitForEndOfFrame; } }

        internal bool Ready(bool endOfFrame)
        {
            if (m_done) return false;
            if (endOfFrame) return m_wait is WaitForEndOfFrame && Time.frameCount >= m_waitFrame;
            if (m_wait is WaitForEndOfFrame || Time.frameCount <= m_waitFrame) return false;
            switch (m_wait)
            {
                case WaitForSeconds _: return Time.s_time >= m_until - 1e-6;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.m_done;
                default: return true;
            }
        }

        // Runs the routine (and nested enumerators) up to its next wait.
        internal void Advance()
        {
            while (m_stack.Count > 0 && !m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_done) return;
                if (!more) { m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                if (y is Coroutine c && c.m_done) continue;
                m_wait = y;
                m_waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) m_until = Time.s_time + w.m_Seconds;
                return;
            }
            if (!m_done) Stop();
        }
    }
}
