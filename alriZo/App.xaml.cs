/*
 * Runs the application as a single instance: it shows the main window, turns unhandled UI-thread
 * exceptions into a message dialog and, on exit, deletes a temporary folder and writes the
 * download-manager data.
 */
using System;
using System.IO;
using System.Windows;
using System.Threading;
using alriZo.WindowUI;
using alriZo.ViewModel.Download;
using alriZo.Base;
using System.Windows.Threading;
using alriZo.Common;

namespace alriZo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Named mutex kept in a static field for the life of the process, so a second launch can
        /// find the first.
        /// </summary>
        static Mutex mutex;

        public static winMain MyMainWindow;

        public App()
        {
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }

        // 处理Startup事件   
        void Application_Startup(object sender, StartupEventArgs e)
        {
            mutex = new Mutex(true, "alriZo");
            // A zero timeout makes a second instance get false at once and exit instead of
            // blocking.
            if (mutex.WaitOne(0, false))
            {
                MyMainWindow = new winMain();
                MyMainWindow.Show();
            }
            else
            {
                Class_Message.ShowDialog("iYours软件已经运行 !");
                Environment.Exit(0);
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Class_Message.ShowDialog("错误提示:" + e.Exception.Message);
            // Marking the exception handled keeps the application running after the dialog.
            e.Handled = true;
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            string TempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "alrizo");
            BaseIO.DeleteDirectory(TempPath);

            Class_BGDLManage.WriteData();
        }
    }
}
