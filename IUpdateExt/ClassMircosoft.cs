/*
 * Lets a borderless window be dragged by sending it the system move command through user32.
 */
using System;
using System.Runtime.InteropServices;

namespace IUpdateExt
{
    public class ClassMircosoft
    {
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();//发送已释放鼠标左键的消息 
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        const int WM_SYSCOMMAND = 0x0112;
        const int SC_MOVE = 0xF010;
        const int HTCAPTION = 0x0002;
        /// <summary>
        /// Releasing mouse capture first lets the window act on SC_MOVE + HTCAPTION (0xF012). This
        /// starts a drag as if the title bar were being held.
        /// </summary>
        public static bool Move(IntPtr hwnd)
        {
            ReleaseCapture();//发送已经释放鼠标左键的消息 
            return SendMessage(hwnd, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }
    }
}
