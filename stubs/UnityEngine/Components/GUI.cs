// Stand-in for the Unity engine: immediate-mode GUI (draws nothing; the host's tap presses a button by its text).
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        static string pressed;
        static int frame;
        // During the next frame, the first Button call with this text returns true.
        public static void PressButton(string text) { pressed = text; frame = Time.frameCount + 1; }
        // After that frame: whether no button took the press.
        public static bool PressMissed => pressed != null;
        public static bool Button(Rect position, string text)
        {
            if (pressed == null || text != pressed || Time.frameCount != frame) return false;
            pressed = null;
            return true;
        }
        public static void Label(Rect position, string text) { }
    }
}
