/*
 * Wraps two user32 calls so that a window without a border can be dragged by any element.
 */
using System;
using System.Runtime.InteropServices;

namespace alriZo.Common
{
    /// <summary>
    ///  APi操作类
    /// </summary>
    public class Class_WinAPI
    {
        public const int WM_SYSCOMMAND = 274;
        public const int SC_MOVE = 61456;
        public const int HTCAPTION = 2;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        //Window窗体移动  
        public static bool Move(IntPtr hwnd)
        {
            Class_WinAPI.ReleaseCapture();
            // SC_MOVE | HTCAPTION is 61456 | 2 = 61458. Once mouse capture is released, this
            // system command starts the same modal move as dragging the title bar.
            return SendMessage(hwnd, Class_WinAPI.WM_SYSCOMMAND, Class_WinAPI.SC_MOVE | Class_WinAPI.HTCAPTION, 0);
        }
    }
}
