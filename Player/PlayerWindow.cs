// The player window: a blank Windows Forms window titled with the product name (NGUISetFullScreen finds
// it by that title and moves and sizes it). The renderer is a stand-in, so it shows nothing; it hands
// the mouse and keyboard to Input (Unity's bottom-left origin) and its client size to Screen.
using System;
using System.Drawing;
using System.Windows.Forms;
using UnityEngine;
using KeyCode = UnityEngine.KeyCode;

namespace Player
{
    /// <summary>
    /// Turns the form's mouse, wheel and key events into the engine's Input state and keeps Screen
    /// at the client size. The constructor wires the handlers, which run inside
    /// Application.DoEvents on the window's thread. The frame loop calls UpdateScreen each frame
    /// and polls Closed to quit.
    /// </summary>
    public sealed class PlayerWindow : Form
    {
        public bool Closed { get; private set; }

        public PlayerWindow(string title, int width, int height)
        {
            Text = title;
            ClientSize = new Size(width, height);
            // Manual placement is what lets the Location below hold; otherwise Windows picks the
            // start position.
            StartPosition = FormStartPosition.Manual;
            Location = new System.Drawing.Point(0, 0);
            BackColor = System.Drawing.Color.Black;
            // KeyPreview makes the form get key events before any focused child control does.
            KeyPreview = true;
            FormClosed += delegate { Closed = true; };
            MouseMove += delegate (object s, MouseEventArgs e) { SetMouse(e); };
            MouseDown += delegate (object s, MouseEventArgs e) { SetMouse(e); SetButton(e.Button, true); };
            MouseUp += delegate (object s, MouseEventArgs e) { SetMouse(e); SetButton(e.Button, false); };
            // One wheel notch is a Delta of 120, so it sets the axis to 0.1 (120 / 1200).
            MouseWheel += delegate (object s, MouseEventArgs e) { UnityEngine.Input.SetAxis("Mouse ScrollWheel", e.Delta / 1200f); };
            KeyDown += delegate (object s, KeyEventArgs e) { SetKey(e.KeyCode, true); };
            KeyUp += delegate (object s, KeyEventArgs e) { SetKey(e.KeyCode, false); };
        }

        /// Screen follows the window's client area; true when it changed.
        public bool UpdateScreen()
        {
            // A zero client size, as a minimized window has, keeps the last Screen size instead of
            // setting it to zero.
            if (ClientSize.Width <= 0 || ClientSize.Height <= 0) return false;
            if (UnityEngine.Screen.width == ClientSize.Width && UnityEngine.Screen.height == ClientSize.Height) return false;
            UnityEngine.Screen.width = ClientSize.Width;
            UnityEngine.Screen.height = ClientSize.Height;
            return true;
        }

        void SetMouse(MouseEventArgs e)
        {
            // The form's origin is top-left and Unity's is bottom-left. With a height of 768, e.Y
            // 0 becomes 767 and e.Y 767 becomes 0.
            UnityEngine.Input.mousePosition = new Vector3(e.X, ClientSize.Height - 1 - e.Y, 0f);
        }

        static void SetButton(MouseButtons b, bool down)
        {
            // These are Unity's button numbers (0 left, 1 right, 2 middle); the extra X buttons
            // are dropped.
            if (b == MouseButtons.Left) UnityEngine.Input.SetMouseButton(0, down);
            else if (b == MouseButtons.Right) UnityEngine.Input.SetMouseButton(1, down);
            else if (b == MouseButtons.Middle) UnityEngine.Input.SetMouseButton(2, down);
        }

        static void SetKey(Keys k, bool down)
        {
            KeyCode code = ToKeyCode(k);
            if (code != KeyCode.None) UnityEngine.Input.SetKey(code, down);
        }

        static KeyCode ToKeyCode(Keys k)
        {
            // The offsets assume each range is contiguous in both enums; for example, Keys.C is A
            // + 2, which gives KeyCode.C.
            if (k >= Keys.A && k <= Keys.Z) return KeyCode.A + (k - Keys.A);
            if (k >= Keys.D0 && k <= Keys.D9) return KeyCode.Alpha0 + (k - Keys.D0);
            if (k >= Keys.F1 && k <= Keys.F12) return KeyCode.F1 + (k - Keys.F1);
            switch (k)
            {
                case Keys.Left: return KeyCode.LeftArrow;
                case Keys.Right: return KeyCode.RightArrow;
                case Keys.Up: return KeyCode.UpArrow;
                case Keys.Down: return KeyCode.DownArrow;
                case Keys.Space: return KeyCode.Space;
                case Keys.Return: return KeyCode.Return;
                case Keys.Escape: return KeyCode.Escape;
                case Keys.Delete: return KeyCode.Delete;
                case Keys.Back: return KeyCode.Backspace;
                case Keys.Tab: return KeyCode.Tab;
                // The generic ShiftKey is mapped to the left key, like its explicit left variant.
                case Keys.ShiftKey: case Keys.LShiftKey: return KeyCode.LeftShift;
                case Keys.RShiftKey: return KeyCode.RightShift;
                case Keys.ControlKey: case Keys.LControlKey: return KeyCode.LeftControl;
                case Keys.RControlKey: return KeyCode.RightControl;
                // WinForms names the Alt key Menu.
                case Keys.Menu: case Keys.LMenu: return KeyCode.LeftAlt;
                // Keys that have no mapping return None, and SetKey then ignores them.
                default: return KeyCode.None;
            }
        }
    }
}
