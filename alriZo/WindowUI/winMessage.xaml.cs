/*
 * Custom message box with three constructors that set the title and text; the OKCancel mode also
 * shows the cancel button. Confirm, cancel and the Y and N keys each write OK or Cancel into the
 * static Class_Message.ResultDefault and close the window. Pressing the drag area moves the window
 * through a Win32 system command.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using alriZo.Common;
using alriZo.Common.Enums;

namespace alriZo.WindowUI
{
    /// <summary>
    /// 自定义提示框
    /// </summary>
    public partial class winMessage : Window
    {
        public winMessage(string varMessage)
        {
            InitializeComponent();
            this.txtTitle.Text = "提示";
            this.txtMsg.Text = varMessage;
        }

        public winMessage(string varMessage, CustomMsgEnum.MsgBtn varMsgBtn)
        {
            InitializeComponent();
            this.txtTitle.Text = "提示";
            this.txtMsg.Text = varMessage;

            // Any button mode other than OKCancel leaves btnCancel with the visibility set in
            // XAML.
            if (varMsgBtn == CustomMsgEnum.MsgBtn.OKCancel)
                this.btnCancel.Visibility = System.Windows.Visibility.Visible;
        }

        public winMessage(string varMessage, string varTitle, CustomMsgEnum.MsgBtn varMsgBtn)
        {
            InitializeComponent();
            this.txtTitle.Text = varTitle;
            this.txtMsg.Text = varMessage;

            if (varMsgBtn == CustomMsgEnum.MsgBtn.OKCancel)
                this.btnCancel.Visibility = System.Windows.Visibility.Visible;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // The choice is stored in a static field on Class_Message rather than in DialogResult.
            Class_Message.ResultDefault = CustomMsgEnum.MsgResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Cancel;
            this.Close();
        }

        private void move__MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The handle exists once the window is shown, which is already true while it receives
            // mouse input.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            Class_WinAPI.Move(hwnd);
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This is a preview event, so Y and N take effect before a focused child can consume
            // the key; all other keys pass through untouched.
            switch (e.Key)
            {
                case Key.Y:
                    Class_Message.ResultDefault = CustomMsgEnum.MsgResult.OK;
                    this.Close();
                    break;
                case Key.N:
                    Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Cancel;
                    this.Close();
                    break;
            }
        }
    }
}
