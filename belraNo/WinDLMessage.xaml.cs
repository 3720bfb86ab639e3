using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;

namespace belraNo
{
    /// <summary>
    /// WinDLMessage.xaml 的交互逻辑
    /// </summary>
    public partial class winDLMessage : Window
    {
        /// <summary>
        /// Only ever set to true, and only by the Confirm button or the Y key, so it stays false
        /// after Cancel or the N key.
        /// </summary>
        public bool BIsDeleteFile = false;


        public winDLMessage()
        {
            InitializeComponent();

            txtTitle.Text = "提示";
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            ReadDeleteFileChoice();

            Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Ok;

            // Setting DialogResult closes the window, and ShowDialog returns true.
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Cancel;

            this.DialogResult = false;
        }
        private void move__MouseDown(object sender, MouseButtonEventArgs e)
        {
            //移动点击事件方法
            IntPtr windowHwnd = new WindowInteropHelper(this).Handle;//得到兼容句柄，用于下面获得得导入的dll方法中
            Class_WinAPI.Move(windowHwnd);
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Y confirms like the Confirm button, so ShowDialog returns true; N closes without
            // setting DialogResult, so ShowDialog returns false.
            switch (e.Key)
            {
                case Key.Y:
                    {
                        ReadDeleteFileChoice();
                        Class_Message.ResultDefault = CustomMsgEnum.MsgResult.Ok;
                        this.DialogResult = true;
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

        private void ReadDeleteFileChoice()
        {
            if (DeleteFile.IsChecked == true)
                BIsDeleteFile = true;
        }
    }
}
