/*
 * Shows a borderless, topmost message window and runs a caller-supplied function on the UI thread
 * while the window is visible. NonParmAndHasReturnMethod shows the window, lets it draw, runs the
 * function synchronously and closes the window whether the function returns or throws. The caller
 * gets the function's return value or its exception. Because the work holds the UI thread, the
 * window is not repainted while it runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace alriZo.UI
{
    /// <summary>
    /// 等待提示框：显示提示文字，在界面线程执行耗时的操作，完成后关闭并返回操作结果
    /// </summary>
    public class SubBaseForm : Window
    {
        /// <summary>
        /// 无参数、有返回值的操作
        /// </summary>
        public delegate object DelegateNonParmAndHasReturn();

        /// <summary>
        /// 等待提示框
        /// </summary>
        /// <param name="message">提示文字</param>
        public SubBaseForm(string message)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            Topmost = true;
            Content = new TextBlock { Text = message, Margin = new Thickness(24) };
        }

        /// <summary>
        /// 显示提示框并执行操作（操作会读取界面控件，所以在界面线程执行）
        /// </summary>
        /// <param name="method">要执行的操作</param>
        /// <returns>操作的返回值</returns>
        public object NonParmAndHasReturnMethod(DelegateNonParmAndHasReturn method)
        {
            Show();
            // 先让提示框绘制出来，再开始执行
            Dispatcher.Invoke(DispatcherPriority.Render, new DelegateNonParmAndHasReturn(() => null));
            try
            {
                return method();
            }
            finally
            {
                // Because Close is in finally, an exception from method still removes the window
                // before the exception reaches the caller.
                Close();
            }
        }
    }
}
