// Stand-in for the Unity engine: immediate-mode GUI (draws nothing; a test can press a button by its text).
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        static string pressed;
        // The next Button call with this text returns true.
        public static void PressButton(string text) => pressed = text;
        public static bool Button(Rect position, string text)
        {
            if (pressed == null || text != pressed) return false;
            pressed = null;
            return true;
        }
        public static void Label(Rect position, string text) { }
    }
}
