/*
 * Shows a loading window that starts its BackgroundWorker on load and closes itself once the
 * worker completes.
 */
using System.ComponentModel;
using System.Windows;

namespace alriZo.WindowUI
{
    public partial class winLoading : BaseWinSmall
    {
        /// <summary>
        /// Callers attach DoWork before the window loads. With no handler attached, the run
        /// finishes at once and the window closes.
        /// </summary>
        public BackgroundWorker backgroundWorker1;
        public winLoading()
        {
            this.InitializeComponent();
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
        }

        void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The IsBusy check avoids an InvalidOperationException if Loaded is raised again while
            // the worker is still running.
            if (!backgroundWorker1.IsBusy)
            {
                backgroundWorker1.RunWorkerAsync();
            }
        }
    }
}
