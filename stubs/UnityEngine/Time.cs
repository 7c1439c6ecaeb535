// Stand-in for Unity's Time (UnityEngine): simulated clock advanced by Engine.Step, 1/30 s a frame.
namespace UnityEngine
{
    public class Time
    {
        public const float FrameSeconds = 1f / 30f;
        internal static double s_time, s_real, s_unscaled;
        internal static int s_frame;
        internal static float s_delta;

        public static float time { get { return (float)s_time; } }
        /// <summary>
        /// Simulated: grows by a fixed 1/30 s per frame, unlike Unity's, which follows the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_real; } }
        public static float deltaTime { get { return s_delta; } }
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        public static int frameCount { get { return s_frame; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset() { s_time = s_real = s_unscaled = 0; s_frame = 0; s_delta = 0f; timeScale = 1f; }
        internal static void Advance()
        {
            s_frame++;
            s_delta = FrameSeconds * timeScale;
            s_time += s_delta;
            s_unscaled += FrameSeconds;
            s_real += FrameSeconds;
        }
    }
}
