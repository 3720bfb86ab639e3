/*
 * Modal message window used by Class_Message. The constructors fill title and text, using a fixed
 * title unless one is passed, and show the Cancel button only for OkCancel. Confirm, Cancel, Y and
 * N each write Class_Message.ResultDefault and then close; the window's own ShowDialog result is
 * not what callers get. Pressing the mouse on the move element drags the window through
 * Class_WinAPI.Move.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;

namespace belraNo
{
    /// <summary>
    /// WinMessage.xaml 的交互逻辑
    /// </summary>
    public partial class winMessage : Window
    {
        public winMessage(string varMessage)
        {
            InitializeComponent();

            txtTitle.Text = "提示";
            txtMsg.Text = varMessage;
        }
        public winMessage(string varMessage, CustomMsgEnum.MsgBtn varMsgBtn)
        {
            InitializeComponent();

            txtTitle.Text = "提示";
            txtMsg.Text = varMessage;
            // With MsgBtn.Ok the Cancel button keeps whatever visibility the XAML gives it.
            if (varMsgBtn == CustomMsgEnum.MsgBtn.OkCancel)
                btnCancel.Visibility = Visibility.Visible;
        }

        public winMessage(string varMessage,string varTitle, CustomMsgEnum.MsgBtn varMsgBtn)
        {
            InitializeComponent();

            txtTitle.Text = varTitle;
            txtMsg.Text = varMessage;
            if (varMsgBtn == CustomMsgEnum.MsgBtn.OkCancel)
                btnCancel.Visibility = Visibility.Visible;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close, because Class_Message reads this field as soon as ShowDialog
            // returns.
            Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Ok;

            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Cancel;

            this.Close();
        }
        private void move__MouseDown(object sender, MouseButtonEventArgs e)
        {
            //移动点击事件方法
            IntPtr windowHwnd = new WindowInteropHelper(this).Handle;//得到兼容句柄，用于下面获得得导入的dll方法中
            Class_WinAPI.Move(windowHwnd);
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Y and N mirror the two buttons; other keys are left alone, and N works even when
            // only Ok is shown.
            switch (e.Key)
            {
                case Key.Y:
                    {
                        Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Ok;
                        this.Close();
                    }
                    break;
                case Key.N:
                    {
                        Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Cancel;
                        this.Close();
                    }
                    break;
            }
        }
    }
}
