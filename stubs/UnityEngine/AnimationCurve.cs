// Stand-in for Unity's AnimationCurve and Keyframe (UnityEngine): Evaluate by linear interpolation between keys.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_keys;

        public AnimationCurve() { m_keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys { get { return (Keyframe[])m_keys.Clone(); } set { m_keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); } }


        public float Evaluate(float time)
        {
            if (m_keys.Length == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            for (int i = 1; i < m_keys.Length; i++)
            {
                Keyframe a = m_keys[i - 1], b = m_keys[i];
                // Tangents are ignored: keys are joined by straight lines, whereas Unity's curve
                // bends between keys by their in and out tangents.
                if (time <= b.time) return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return m_keys[m_keys.Length - 1].value;
        }

    }
}
