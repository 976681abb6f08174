// Part of the stand-in for the Unity engine: Input. The host (the Player's window or a test) sets its
// state between frames with SetKey, SetMouseButton, mousePosition, SetAxis and
// inputString; the "down" and "up" flags of a frame, the scroll wheel and inputString clear at its end.
// Axes come from the axis table (DefineAxis; the standard ones and the project's QE, ZC, AD, WS are
// there) or from a value set with SetAxis; "Mouse X"/"Mouse Y" follow mousePosition unless set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        class Axis
        {
            internal KeyCode negative, positive, altNegative, altPositive;
            internal bool mouse;
        }

        static readonly Dictionary<string, Axis> axes = new Dictionary<string, Axis>();
        static readonly Dictionary<string, float> axisValues = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static Touch[] m_touches = new Touch[0];
        static Vector3 lastMousePosition;
        public static float mouseSensitivity = 0.1f;

        static Input()
        {
            DefineAxis("Horizontal", KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D);
            DefineAxis("Vertical", KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.S, KeyCode.W);
            DefineAxis("QE", KeyCode.Q, KeyCode.E, KeyCode.None, KeyCode.None);
            DefineAxis("ZC", KeyCode.Z, KeyCode.C, KeyCode.None, KeyCode.None);
            DefineAxis("AD", KeyCode.A, KeyCode.D, KeyCode.None, KeyCode.None);
            DefineAxis("WS", KeyCode.S, KeyCode.W, KeyCode.None, KeyCode.None);
            DefineAxis("Fire1", KeyCode.None, KeyCode.LeftControl, KeyCode.None, KeyCode.Mouse0);
            DefineAxis("Fire2", KeyCode.None, KeyCode.LeftAlt, KeyCode.None, KeyCode.Mouse1);
            DefineAxis("Fire3", KeyCode.None, KeyCode.LeftCommand, KeyCode.None, KeyCode.Mouse2);
            DefineAxis("Jump", KeyCode.None, KeyCode.Space, KeyCode.None, KeyCode.None);
            DefineAxis("Submit", KeyCode.None, KeyCode.Return, KeyCode.None, KeyCode.KeypadEnter);
            DefineAxis("Cancel", KeyCode.None, KeyCode.Escape, KeyCode.None, KeyCode.None);
            foreach (string m in new string[] { "Mouse X", "Mouse Y", "Mouse ScrollWheel" })
            {
                Axis a = new Axis();
                a.mouse = true;
                axes[m] = a;
            }
            inputString = "";
        }

        public static void DefineAxis(string name, KeyCode negative, KeyCode positive, KeyCode altNegative, KeyCode altPositive)
        {
            Axis a = new Axis();
            a.negative = negative;
            a.positive = positive;
            a.altNegative = altNegative;
            a.altPositive = altPositive;
            axes[name] = a;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            else if (!pressed && held.Remove(key)) up.Add(key);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            SetKey(KeyCode.Mouse0 + button, pressed);
        }

        public static void SetAxis(string name, float value)
        {
            axisValues[name] = value;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            inputString = "";
            axisValues.Remove("Mouse ScrollWheel");
            axisValues.Remove("Mouse X");
            axisValues.Remove("Mouse Y");
            lastMousePosition = mousePosition;
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            axisValues.Clear();
            m_touches = new Touch[0];
            mousePosition = Vector3.zero;
            lastMousePosition = Vector3.zero;
        }

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static string inputString { get; set; }

        public static Touch[] touches
        {
            get { return (Touch[])m_touches.Clone(); }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return held.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up.Contains(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// Unity's GetAxis smooths keyboard axes by the axis's gravity and sensitivity; this stub
        /// applies no smoothing and returns the raw value, so a key press gives 1 at once.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName)
        {
            Axis a = FindAxis(axisName, "Axis");
            float v;
            if (axisValues.TryGetValue(axisName, out v) && v != 0f) return v;
            if (a.mouse)
            {
                if (axisName == "Mouse X") return (mousePosition.x - lastMousePosition.x) * mouseSensitivity;
                if (axisName == "Mouse Y") return (mousePosition.y - lastMousePosition.y) * mouseSensitivity;
                return 0f;
            }
            float r = 0f;
            if (Held(a.positive) || Held(a.altPositive)) r += 1f;
            if (Held(a.negative) || Held(a.altNegative)) r -= 1f;
            return r;
        }

        public static bool GetButton(string buttonName)
        {
            return Any(FindAxis(buttonName, "Button"), held);
        }

        static bool Held(KeyCode k)
        {
            return k != KeyCode.None && held.Contains(k);
        }

        static bool Any(Axis a, HashSet<KeyCode> set)
        {
            foreach (KeyCode k in new KeyCode[] { a.positive, a.altPositive, a.negative, a.altNegative })
            {
                if (k != KeyCode.None && set.Contains(k)) return true;
            }
            return false;
        }

        static Axis FindAxis(string name, string kind)
        {
            Axis a;
            if (name == null || !axes.TryGetValue(name, out a)) throw new ArgumentException("Input " + kind + " " + name + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
            return a;
        }
    }
}
