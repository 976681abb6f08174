// Part of the stand-in for the Unity engine: GUI (immediate-mode GUI). Nothing is drawn: a control
// returns what it was given (TextField and TextArea their text, Toggle its value).
namespace UnityEngine
{
    public class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static string TextField(Rect position, string text)
        {
            return text;
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return text;
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            return text;
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return value;
        }
    }
}
