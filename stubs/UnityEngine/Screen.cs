// Stand-in for Unity's Screen (UnityEngine): 640x1136 unless Engine.SetScreen sets another size.
namespace UnityEngine
{

    public class Screen
    {
        internal static int s_width = 640, s_height = 1136;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
    }

}
