/*
 * Lets a borderless WPF window be dragged from any element through two user32 calls.
 */
using System;
using System.Runtime.InteropServices;

namespace belraNo
{
	public class Class_WinAPI
	{
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;
        //导入两个Win32方法
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        //简化方法
        public static bool Move(IntPtr hwnd)
        {
            ReleaseCapture();
            // SC_MOVE plus HTCAPTION gives 0xF012, sent as WM_SYSCOMMAND once mouse capture is
            // released.
            return SendMessage(hwnd, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }
    }
}
