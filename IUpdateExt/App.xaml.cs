/*
 * Sends any exception that escapes the WPF dispatcher to SystemEx.SsysSave, which writes it to the
 * updater's error log.
 */
using IUpdateExt.Common;
using System.Windows;
using System.Windows.Threading;

namespace IUpdateExt
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }

        /// <summary>
        /// Only logs the exception. e.Handled is never set, so WPF still treats the exception as
        /// unhandled after it has been written.
        /// </summary>
        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            SystemEx.SsysSave(e.Exception);
        }
    }
}
