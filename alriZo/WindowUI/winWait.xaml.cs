/*
 * Modal wait window that hands a list of file paths to ClassFinal.CreateThread when it loads, and
 * closes itself when the worker calls back through XClose.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using alriZo.Common;
using System.Windows.Threading;

namespace alriZo.WindowUI
{
    /// <summary>
    /// winWait.xaml 的交互逻辑
    /// </summary>
    public partial class winWait : Window
    {
        private List<string> originalSource;

        public List<string> OriginalSource
        {
            get { return originalSource; }
            set { originalSource = value; }
        }

        alriZo.ViewModel.common.ClassFinal clsFinal = new ViewModel.common.ClassFinal();
        public winWait(List<string> lstOriginalSource)
        {
            InitializeComponent();
            this.OriginalSource = lstOriginalSource;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The callback is assigned before CreateThread starts, so it is in place for any
            // report the worker makes.
            clsFinal.waitclose = XClose;
            clsFinal.CreateThread(this.OriginalSource);
        }

        public void XClose(string strmsg)
        {
            // From a worker thread, the message, the reset of isclosestate that re-enables import,
            // and Close all run on the UI thread; a call already on the UI thread only closes.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() =>
                {
                    Class_Message.ShowDialog(strmsg);
                    ViewModel.Class_UpVer.isclosestate = true;
                    this.Close();
                });
            }
            else
            {
                this.Close();
            }
        }
    }
}
