// Stand-in for Unity's Input and KeyCode (UnityEngine): the Escape (back) key passed in by Engine.PressBack.
namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public class Input
    {
        internal static int s_escapeFrame = -1;

        internal static void Clear() { s_escapeFrame = -1; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && s_escapeFrame == Time.frameCount; }
    }
}
