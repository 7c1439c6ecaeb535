// Stand-in for Unity's legacy Animation (UnityEngine): named states with playing state over simulated time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Once;
    }

    public class AnimationState
    {
        internal float m_startedAt;
        internal bool m_playing;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip.length; } }
        public WrapMode wrapMode { get; set; }
        public float time { get { return m_playing ? Time.time - m_startedAt : 0f; } }
        internal bool Running
        {
            get
            {
                if (!m_playing) return false;
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode;
                return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || time < length;
            }
        }
    }

    public class Animation : Behaviour
    {
        internal readonly List<AnimationState> m_states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        AnimationState State(string name)
        {
            AnimationState s = m_states.FirstOrDefault(x => x.name == name);
            if (s == null)
            {
                // Any name gets a state here, with a fresh 1-second clip when it names no clip, so
                // Play returns true where Unity returns false for a missing clip.
                s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name }, wrapMode = wrapMode };
                m_states.Add(s);
            }
            return s;
        }

        public bool isPlaying { get { return m_states.Any(s => s.Running); } }
        public bool IsPlaying(string name) { return m_states.Any(s => s.name == name && s.Running); }
        public bool Play() { return Play(clip != null ? clip.name : m_states.Select(s => s.name).FirstOrDefault()); }
        public bool Play(string animation)
        {
            if (animation == null) return false;
            foreach (AnimationState o in m_states) o.m_playing = false;
            AnimationState s = State(animation);
            s.m_playing = true;
            s.m_startedAt = Time.time;
            return true;
        }
        // CompleteOthers: starts when the states now running end.
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers)
        {
            float end = Time.time;
            if (queue == QueueMode.CompleteOthers)
                foreach (AnimationState o in m_states) if (o.Running && o.name != animation) end = Mathf.Max(end, o.m_startedAt + o.length);
            // Unity queues a copy of the state, but this reuses the named one, so Play or Stop of
            // that name also ends the queued run.
            AnimationState s = State(animation);
            s.m_playing = true;
            s.m_startedAt = end;
            return s;
        }
        public void Stop() { foreach (AnimationState s in m_states) s.m_playing = false; }
        public void Stop(string name) { foreach (AnimationState s in m_states) if (s.name == name) s.m_playing = false; }
        public void Rewind() { foreach (AnimationState s in m_states) s.m_startedAt = Time.time; }
        public void Rewind(string name) { foreach (AnimationState s in m_states) if (s.name == name) s.m_startedAt = Time.time; }
    }
}
