// Stand-in for Unity's Random (UnityEngine): Range (int max exclusive, from either side; float max inclusive), seedable.
namespace UnityEngine
{
    public class Random
    {
        static System.Random s_rng = new System.Random();
        static int s_seed;

        public static int seed { get { return s_seed; } set { InitState(value); } }
        public static void InitState(int seed) { s_seed = seed; s_rng = new System.Random(seed); }
        public static float value { get { return Range(0f, 1f); } }
        public static int Range(int min, int max) { return min < max ? s_rng.Next(min, max) : min > max ? min - s_rng.Next(0, min - max) : min; }
        public static float Range(float min, float max) { return min + (max - min) * Mathf.Clamp01((float)(s_rng.NextDouble() * (1.0 + 1e-7))); }
    }
}
