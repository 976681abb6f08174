// Part of the stand-in for the Unity engine: Input. The host (the Player's window or a test) sets its
// state between frames with SetKey, SetMouseButton, mousePosition, SetAxis, SetTouches and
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

        public static void SetTouches(params Touch[] touches)
        {
            m_touches = touches ?? new Touch[0];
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

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])m_touches.Clone(); }
        }

        public static int touchCount
        {
            get { return m_touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return m_touches[index];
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

        public static bool GetKey(string name)
        {
            return held.Contains(KeyNamed(name));
        }

        public static bool GetKeyDown(string name)
        {
            return down.Contains(KeyNamed(name));
        }

        public static bool GetKeyUp(string name)
        {
            return up.Contains(KeyNamed(name));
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

        public static bool GetButtonDown(string buttonName)
        {
            return Any(FindAxis(buttonName, "Button"), down);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return Any(FindAxis(buttonName, "Button"), up);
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

        static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>
        {
            { "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "clear", KeyCode.Clear }, { "return", KeyCode.Return },
            { "pause", KeyCode.Pause }, { "escape", KeyCode.Escape }, { "space", KeyCode.Space }, { "delete", KeyCode.Delete },
            { "enter", KeyCode.KeypadEnter }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "right", KeyCode.RightArrow },
            { "left", KeyCode.LeftArrow }, { "insert", KeyCode.Insert }, { "home", KeyCode.Home }, { "end", KeyCode.End },
            { "page up", KeyCode.PageUp }, { "page down", KeyCode.PageDown }, { "numlock", KeyCode.Numlock }, { "caps lock", KeyCode.CapsLock },
            { "scroll lock", KeyCode.ScrollLock }, { "right shift", KeyCode.RightShift }, { "left shift", KeyCode.LeftShift },
            { "right ctrl", KeyCode.RightControl }, { "left ctrl", KeyCode.LeftControl }, { "right alt", KeyCode.RightAlt },
            { "left alt", KeyCode.LeftAlt }, { "right cmd", KeyCode.RightCommand }, { "left cmd", KeyCode.LeftCommand },
            { "left super", KeyCode.LeftWindows }, { "right super", KeyCode.RightWindows }, { "alt gr", KeyCode.AltGr },
            { "help", KeyCode.Help }, { "print screen", KeyCode.Print }, { "sys req", KeyCode.SysReq }, { "break", KeyCode.Break },
            { "menu", KeyCode.Menu }, { "[.]", KeyCode.KeypadPeriod }, { "[/]", KeyCode.KeypadDivide }, { "[*]", KeyCode.KeypadMultiply },
            { "[-]", KeyCode.KeypadMinus }, { "[+]", KeyCode.KeypadPlus }, { "equals", KeyCode.KeypadEquals }
        };

        static KeyCode KeyNamed(string name)
        {
            string n = name == null ? "" : name.ToLowerInvariant();
            KeyCode k;
            if (keyNames.TryGetValue(n, out k)) return k;
            if (n.Length == 1 && Enum.IsDefined(typeof(KeyCode), (int)n[0])) return (KeyCode)n[0];
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            int i;
            if (n.StartsWith("f") && int.TryParse(n.Substring(1), out i) && i >= 1 && i <= 15) return KeyCode.F1 + (i - 1);
            if (n.StartsWith("mouse ") && int.TryParse(n.Substring(6), out i) && i >= 0 && i <= 6) return KeyCode.Mouse0 + i;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
