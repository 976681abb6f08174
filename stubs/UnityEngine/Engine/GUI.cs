// Part of the stand-in for the Unity engine: GUI (immediate-mode GUI). State is kept and nothing is drawn:
// a control returns what it was given (TextField its text, Toggle its value, a slider its value), a button
// was not pressed; a window's function is called as Unity calls it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_Skin;
        private static Color s_Color = Color.white;
        private static Color s_BackgroundColor = Color.white;
        private static Color s_ContentColor = Color.white;
        private static bool s_Enabled = true;
        private static Matrix4x4 s_Matrix = Matrix4x4.identity;
        private static string s_NextName = "";
        private static string s_Focused = "";
        private static readonly Stack<Rect> s_Groups = new Stack<Rect>();

        /// The skin in use (a default one until set).
        public static GUISkin skin
        {
            get
            {
                if (s_Skin == null)
                    s_Skin = ScriptableObject.CreateInstance<GUISkin>();
                return s_Skin;
            }
            set { s_Skin = value; }
        }

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        public static Color backgroundColor
        {
            get { return s_BackgroundColor; }
            set { s_BackgroundColor = value; }
        }

        public static Color contentColor
        {
            get { return s_ContentColor; }
            set { s_ContentColor = value; }
        }

        public static bool enabled
        {
            get { return s_Enabled; }
            set { s_Enabled = value; }
        }

        public static bool changed { get; set; }

        public static int depth { get; set; }

        public static string tooltip { get; set; }

        public static Matrix4x4 matrix
        {
            get { return s_Matrix; }
            set { s_Matrix = value; }
        }

        // ---- labels and boxes ----

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, Texture image)
        {
        }

        public static void Label(Rect position, GUIContent content)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Label(Rect position, Texture image, GUIStyle style)
        {
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void Box(Rect position, Texture image)
        {
        }

        public static void Box(Rect position, GUIContent content)
        {
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
        }

        // ---- buttons ----

        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static bool Button(Rect position, Texture image)
        {
            return false;
        }

        public static bool Button(Rect position, GUIContent content)
        {
            return false;
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return false;
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return false;
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return false;
        }

        public static bool RepeatButton(Rect position, string text)
        {
            return false;
        }

        public static bool RepeatButton(Rect position, string text, GUIStyle style)
        {
            return false;
        }

        // ---- text ----

        public static string TextField(Rect position, string text)
        {
            return text;
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            return Clip(text, maxLength);
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return text;
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            return Clip(text, maxLength);
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            return password;
        }

        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style)
        {
            return password;
        }

        public static string TextArea(Rect position, string text)
        {
            return text;
        }

        public static string TextArea(Rect position, string text, int maxLength)
        {
            return Clip(text, maxLength);
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            return text;
        }

        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
        {
            return Clip(text, maxLength);
        }

        private static string Clip(string text, int maxLength)
        {
            if (text != null && maxLength > 0 && text.Length > maxLength)
                return text.Substring(0, maxLength);
            return text;
        }

        // ---- toggles, toolbars, sliders ----

        public static bool Toggle(Rect position, bool value, string text)
        {
            return value;
        }

        public static bool Toggle(Rect position, bool value, Texture image)
        {
            return value;
        }

        public static bool Toggle(Rect position, bool value, GUIContent content)
        {
            return value;
        }

        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            return value;
        }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            return value;
        }

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            return selected;
        }

        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style)
        {
            return selected;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            return selected;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            return selected;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            return value;
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
        {
            return value;
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
        {
            return value;
        }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
        {
            return value;
        }

        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue)
        {
            return value;
        }

        // ---- groups, scroll views, windows ----

        public static void BeginGroup(Rect position)
        {
            s_Groups.Push(position);
        }

        public static void BeginGroup(Rect position, string text)
        {
            s_Groups.Push(position);
        }

        public static void BeginGroup(Rect position, GUIStyle style)
        {
            s_Groups.Push(position);
        }

        public static void BeginGroup(Rect position, string text, GUIStyle style)
        {
            s_Groups.Push(position);
        }

        public static void EndGroup()
        {
            if (s_Groups.Count > 0)
                s_Groups.Pop();
            else
                Debug.LogError("You are popping more GUIClips than you are pushing. Make sure they are balanced");
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            s_Groups.Push(position);
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            s_Groups.Push(position);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            EndGroup();
        }

        public static void EndScrollView(bool handleScrollWheel)
        {
            EndGroup();
        }

        /// Calls the window function (as Unity does each GUI pass) and returns the rectangle.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            return RunWindow(id, clientRect, func);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image)
        {
            return RunWindow(id, clientRect, func);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
        {
            return RunWindow(id, clientRect, func);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            return RunWindow(id, clientRect, func);
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            return RunWindow(id, clientRect, func);
        }

        private static Rect RunWindow(int id, Rect clientRect, WindowFunction func)
        {
            if (func != null)
            {
                s_Groups.Push(clientRect);
                try
                {
                    func(id);
                }
                finally
                {
                    s_Groups.Pop();
                }
            }
            return clientRect;
        }

        public static void DragWindow()
        {
        }

        public static void DragWindow(Rect position)
        {
        }

        public static void BringWindowToFront(int windowID)
        {
        }

        public static void FocusWindow(int windowID)
        {
        }

        public static void UnfocusWindow()
        {
        }

        // ---- focus ----

        public static void SetNextControlName(string name)
        {
            s_NextName = name ?? "";
        }

        public static string GetNameOfFocusedControl()
        {
            return s_Focused;
        }

        public static void FocusControl(string name)
        {
            s_Focused = name ?? "";
        }
    }
}
