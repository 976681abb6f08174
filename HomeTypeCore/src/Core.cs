/*
 * Decides whether playback is allowed and sizes the Windows player window. ActivationPlayer sets a
 * static flag that Allow reads along with the platform and page URL, so a standalone player passes
 * Allow only after a successful activation in the same run. The window helpers wrap user32 calls:
 * FindWindowHandle finds a handle by title, and callers pass that handle to HideWindowTitleBar and
 * AdjustWindow.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Timers;
using HomeTypeCore;

namespace HomeTypeCore
{
    public class Core
    {
        //--------------------------外部调用-------------------------//

        //返回窗口句柄
        [DllImport("user32.dll")]

        //查找窗体
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]

        //获取窗体大小
        public static extern int GetWindowRect(IntPtr hwnd, ref RECT lpRect);

        //非标题栏部分，可用它设置窗体大小
        [DllImport("user32.dll")]
        public static extern int GetClientRect(IntPtr hwnd, ref RECT lpRect);

        [DllImport("User32.dll")]
        //获取窗体属性 -16
        public static extern int GetWindowLong(IntPtr hwnd, int nIndex);

        [DllImport("User32.dll")]
        public static extern int AdjustWindowRect(ref RECT lpRect, int dwStyle, int bMenu);

        [DllImport("user32.dll")]
        //修改窗体大小，左上角坐标，窗体长，宽
        public static extern int MoveWindow(IntPtr hwnd, int x, int y,
                 int nWidth, int nHeight, int bRepaint);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        //设置窗口
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        //设置窗口
        public static extern int SetWindowText(IntPtr hWnd, string text);

        //窗口样式索引
        public const int GWL_STYLE = -16;
        #region Win_API 窗口属性结构
        /// <summary>
        /// Field order matches the Win32 RECT layout of four ints, so the struct can be passed by
        /// ref to GetWindowRect, GetClientRect and AdjustWindowRect; reordering the fields would
        /// break marshalling.
        /// </summary>
        public struct RECT
        {
            public int Left;                    //用于保存左上角坐标
            public int Top;
            public int Right;                    //用于保存右下角坐标
            public int Bottom;
        }
        #endregion
		//激活免费客户
        private static bool isWindowsPlayer = false;
        /// <summary>
        /// Builds a machine code from sysid and checks it against s_Code with RegistIt. The flag is
        /// never reset, so after one success, later calls return true even when their own check
        /// fails.
        /// </summary>
        public static bool ActivationPlayer(String s_Code, String sysid) {
            AutoUpdate.RegisterClass rcls = new AutoUpdate.RegisterClass();
            String s_MCode = rcls.CreateMachineCode(sysid);
            if (rcls.RegistIt(s_MCode, s_Code))
                isWindowsPlayer = true;
            return isWindowsPlayer;
        }
        //判断是否是WEB观片或者是windows激活客户
        public static Boolean Allow()
        {
            // The checks run in order: editor or activated player first, then the web page host. A
            // standalone build that was never activated falls through to false.
            if ( Application.platform == RuntimePlatform.WindowsEditor || isWindowsPlayer ) return true;
            else if ( Application.isWebPlayer && UrlHostContains(Application.absoluteURL, ".homeviewer.")) return true;
            else if ( Application.isWebPlayer && UrlHostContains(Application.absoluteURL, "192.168.1.5")) return true;
            else if ( Application.isWebPlayer && UrlHostContains(Application.absoluteURL, ".galleryview.")) return true;

            else return false;

        }
        //判断页面地址的主机名是否包含指定内容
        private static bool UrlHostContains(String url, String part)
        {
            Uri uri;
            // Null, empty or relative URLs give false instead of throwing. The test is a substring
            // match on the host only, so text in the path or query cannot satisfy it.
            if (String.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return false;
            return uri.Host.IndexOf(part) >= 0;
        }
        //查找程序的窗口句柄
        public static IntPtr FindWindowHandle( String name)
        {
            IntPtr hwnd = new IntPtr(0);
            // Matches by window title only, since the class name is null; if no window matches,
            // the result is IntPtr.Zero.
            hwnd = FindWindow(null, name);
            return hwnd;
        }
        //隐藏窗口标题
        public static void HideWindowTitleBar(IntPtr handle)
        {
            // Replaces the whole style value instead of OR-ing into the current one, so every
            // style bit outside these four flags is cleared.
            SetWindowLong(handle, GWL_STYLE, 0x10000000 | 0x04000000 | 0x02000000 | 0x00010000);
        }
        //设置窗口大小
        public static void AdjustWindow(IntPtr wnd,Resolution maxRe)
        {
            // Moves the window 3 px left and 26 px up and widens it by 6 and 29. For example,
            // 1920x1080 gives a 1926x1109 window spanning x from -3 to 1923 and y from -26 to
            // 1083.
            MoveWindow(wnd, -3, -26, maxRe.width+6, maxRe.height+29, 1);
        }
		//设置窗口大小
        public static void AdjustWindow(IntPtr wnd, int width, int height)
        {
            MoveWindow(wnd, -3, -26, width + 6, height + 29, 1);
        }
		//设置窗口大小
        public static void AdjustWindow(IntPtr wnd, int width, int height,int px,int py,int offsetW,int offsetH)
        {
            // The caller supplies position and padding; px=-3, py=-26, offsetW=6, offsetH=29
            // reproduce the other two overloads.
            MoveWindow(wnd, px, py, width + offsetW, height + offsetH, 1);
        }

        public static string OpenFilePanel()
        {
            return "";
        }
    }

}
