// Stand-in for Unity's ParticleSystem (UnityEngine): played/stopped state over simulated time, start values, emission and main modules.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal bool m_playing, m_paused, m_emitting = true;
        internal float m_startedAt;
        internal float m_duration = 1f, m_startSize = 1f, m_startSpeed = 5f, m_startLifetime = 1f, m_startDelay;
        internal bool m_loop = true, m_playOnAwake = true;

        public bool isPlaying { get { return m_playing && !m_paused && (m_loop || Time.time - m_startedAt < m_startDelay + m_duration + m_startLifetime); } }
        public bool isStopped { get { return !isPlaying && !m_paused; } }
        public float duration { get { return m_duration; } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public float startSize { get { return m_startSize; } set { m_startSize = value; } }
        public float startSpeed { get { return m_startSpeed; } set { m_startSpeed = value; } }
        public bool enableEmission { get { return m_emitting; } set { m_emitting = value; } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        public void Play(bool withChildren = true) { Each(withChildren, p => { if (!p.m_paused || !p.m_playing) p.m_startedAt = Time.time; p.m_playing = true; p.m_paused = false; }); }
        public void Stop(bool withChildren = true) { Each(withChildren, p => { p.m_playing = false; p.m_paused = false; }); }
        public void Pause(bool withChildren = true) { Each(withChildren, p => { if (p.m_playing) p.m_paused = true; }); }
        /// <summary>
        /// This has an empty body: no particles are simulated here, while Unity removes the
        /// system's live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }
        void Each(bool withChildren, System.Action<ParticleSystem> a)
        {
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p); else a(this);
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;
            internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get { return m_ps.m_emitting; } set { m_ps.m_emitting = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public float duration { get { return m_ps.m_duration; } set { m_ps.m_duration = value; } }
            public bool loop { get { return m_ps.m_loop; } set { m_ps.m_loop = value; } }
        }
    }
}
