// The player loop of the Unity stand-in (not a Unity API): the start calls it to step frames and pass input in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
        static bool s_backPending;
        static string s_resources, s_data;

        public static string ResourcesFolder
        {
            get { return s_resources ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { s_resources = value; }
        }
        public static string DataFolder
        {
            get
            {
                if (s_data == null)
                {
                    s_data = Environment.GetEnvironmentVariable("MATCH3_DATA");
                    if (string.IsNullOrEmpty(s_data)) s_data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3");
                }
                Directory.CreateDirectory(s_data);
                return s_data;
            }
            set { s_data = value; }
        }
        public static bool QuitRequested { get; internal set; }
        public static void SetScreen(int width, int height) { Screen.s_width = width; Screen.s_height = height; }

        // Fresh world: all objects gone, time and frame 0, prefs re-read from the file on next use.
        public static void Reset()
        {
            foreach (GameObject g in s_objects) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }
            s_objects.Clear();
            s_behaviours.Clear();
            s_destroyQueue.Clear();
            s_backPending = false;
            QuitRequested = false;
            Input.Clear();
            Time.Reset();
            Resources.s_cache.Clear();
            PlayerPrefs.s_prefs = null;
            Application.s_openedUrls.Clear();
            SetScreen(640, 1136);
        }

        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-3)); }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
        public static void PressBack() { s_backPending = true; }
        public static void Pause(bool paused) { foreach (MonoBehaviour mb in LiveBehaviours()) CallMessage(mb, "OnApplicationPause", paused); }
        public static void Quit()
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) CallMessage(mb, "OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static void Step()
        {
            Time.Advance();
            if (s_backPending) { Input.s_escapeFrame = Time.frameCount; s_backPending = false; }
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.m_started && IsRunning(mb)) { mb.m_started = true; CallMessage(mb, "Start", null); }
            // FixedUpdate runs exactly once per stepped frame here, whereas Unity runs it on its
            // fixed timestep, which may be zero or several times in one frame.
            Phase("FixedUpdate");
            Phase("Update");
            RunCoroutines(false);
            Phase("LateUpdate");
            // No rendering step exists here, so WaitForEndOfFrame routines resume right after
            // LateUpdate; Unity resumes them after the frame has been rendered.
            RunCoroutines(true);
            foreach (var kv in s_destroyQueue.ToArray())
                if (kv.Value <= Time.s_time + 1e-6) { s_destroyQueue.Remove(kv); DestroyNow(kv.Key); }
            Input.Clear();
        }
        static void Phase(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.m_started && IsRunning(mb) && FindMethod(mb.GetType(), message) != null) CallMessage(mb, message, null);
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_behaviours.SelectMany(b => b.m_routines).ToArray())
                if (!c.m_owner.m_destroyed && c.Ready(endOfFrame)) c.Advance();
        }
        static bool IsRunning(MonoBehaviour mb) { return !mb.m_destroyed && mb.enabled && mb.m_go.Live; }
        static MonoBehaviour[] LiveBehaviours() { return s_behaviours.Where(b => !b.m_destroyed && b.m_go.Live).ToArray(); }

        public static IEnumerable<GameObject> Roots { get { return s_objects.Where(g => !g.m_destroyed && g.transform.m_parent == null && !g.m_template).ToArray(); } }
        public static string PathOf(GameObject g)
        {
            string p = g.name;
            for (Transform t = g.transform.m_parent; t != null; t = t.m_parent) p = t.name + "/" + p;
            return p;
        }
        public static GameObject FindByPathTail(string tail)
        {
            foreach (GameObject g in AllSceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                string p = PathOf(g);
                if (p == tail || p.EndsWith("/" + tail)) return g;
            }
            return null;
        }
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            var stack = new Stack<Transform>();
            foreach (GameObject r in Roots.Reverse()) stack.Push(r.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.m_destroyed) continue;
                yield return t.gameObject;
                for (int i = t.m_children.Count - 1; i >= 0; i--) stack.Push(t.m_children[i]);
            }
        }
        static List<GameObject> Subtree(GameObject g, bool activeOnly)
        {
            var list = new List<GameObject> { g };
            foreach (Transform c in g.transform.m_children.ToArray())
                if (!activeOnly || c.gameObject.m_activeSelf) list.AddRange(Subtree(c.gameObject, activeOnly));
            return list;
        }

        internal static void Register(GameObject g) { s_objects.Add(g); }

        // Awake once, then OnEnable if enabled.
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                s_behaviours.Add(mb);
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.m_go.Live)
            {
                mb.m_onEnabled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }
        static void Disable(MonoBehaviour mb, bool stopRoutines)
        {
            if (stopRoutines) mb.StopAllCoroutines();
            if (!mb.m_onEnabled) return;
            mb.m_onEnabled = false;
            CallMessage(mb, "OnDisable", null);
        }
        internal static void ActiveChanged(GameObject g, bool wasLive)
        {
            bool now = g.Live;
            if (now == wasLive) return;
            foreach (GameObject o in Subtree(g, true))
                foreach (Component c in o.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        if (now) Wake(mb); else Disable(mb, true);
                    }
                    else if (c is ParticleSystem ps)
                    {
                        if (!now) ps.Stop(false); else if (ps.m_playOnAwake) ps.Play(false);
                    }
                    else if (c is Animation an && now && an.playAutomatically) an.Play();
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_go == null || !mb.m_go.Live) return;
            if (mb.enabled) Wake(mb); else Disable(mb, false);
        }

        internal static void QueueDestroy(Object obj, float t) { s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject g)
            {
                List<GameObject> all = Subtree(g, false);
                if (g.Live) foreach (GameObject o in Subtree(g, true)) foreach (MonoBehaviour mb in o.m_components.OfType<MonoBehaviour>().ToArray()) Disable(mb, true);
                foreach (GameObject o in all) foreach (MonoBehaviour mb in o.m_components.OfType<MonoBehaviour>().ToArray()) if (mb.m_awoken) CallMessage(mb, "OnDestroy", null);
                g.transform.m_parent?.m_children.Remove(g.transform);
                foreach (GameObject o in all)
                {
                    foreach (Component c in o.m_components) Forget(c);
                    o.m_destroyed = true;
                    s_objects.Remove(o);
                }
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb, true);
                    if (mb.m_awoken) CallMessage(mb, "OnDestroy", null);
                }
                c.m_go.m_components.Remove(c);
                Forget(c);
            }
            else obj.m_destroyed = true;
        }
        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); s_behaviours.Remove(mb); }
            c.m_destroyed = true;
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> s_candidates = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Candidates(Type type, string name)
        {
            if (s_candidates.TryGetValue((type, name), out MethodInfo[] found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
            return s_candidates[(type, name)] = found;
        }
        internal static MethodInfo FindMethod(Type type, string name) { return Candidates(type, name).FirstOrDefault(); }
        // Calls a message method (public or not) if the behaviour has it; exceptions are logged as Unity does.
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo[] all = Candidates(mb.GetType(), name);
            if (all.Length == 0) return false;
            MethodInfo m = arg == null
                ? all.FirstOrDefault(x => x.GetParameters().Length == 0) ?? all.FirstOrDefault(x => !x.GetParameters()[0].ParameterType.IsValueType) ?? all[0]
                : all.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) ?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) { Debug.LogError(mb.GetType().Name + "." + name + " does not take a " + arg.GetType().Name); return true; }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                object r = m.Invoke(mb, args);
                if (r is System.Collections.IEnumerator e && mb.m_go.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }
}
