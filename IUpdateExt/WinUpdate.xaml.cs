/*
 * Drives the updater window. On construction it decides whether to report the current state, ask
 * the user, or start downloading at once, and afterwards it reflects progress and status. The
 * decision combines Base_INI's auto-update flag, ClassCompare.Need, ClassUpdate.CheckUpdateClient
 * and whether a process named ClassPath.appname is running. ClassClientDown reports back through
 * delegates bound to SetProgress, SetMessage and SetBtnContent, which move the work onto the UI
 * thread. The text in txtMessage doubles as the window's state: both button handlers switch on it.
 */
using IUpdateExt.Common;
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace IUpdateExt
{
    /// <summary>
    /// WinUpdate.xaml 的交互逻辑
    /// </summary>
    public partial class WinUpdate : Window
    {
        ClassApp clsApp = new ClassApp();
        ClassCompare clsCompare = new ClassCompare();
        ClassUpdate cupdate = new ClassUpdate();
        ClassClientDown ccdown = new ClassClientDown();

        public WinUpdate()
        {
            InitializeComponent();
            // The delegates are bound before any check because the automatic branch can call
            // ClientStartUpdate from inside this constructor.
            ccdown.refreshprogress = new ClassClientDown.RefreshProgress(SetProgress);
            ccdown.refreshmessage = new ClassClientDown.RefressMessage(SetMessage);
            ccdown.refreshcontent = new ClassClientDown.RefreshContent(SetBtnContent);
            try
            {
                // When the flag is not "1", the user is asked. An update that is both mandatory
                // and available shows needmessage with the No button hidden, an optional one shows
                // updatemessage, and otherwise the window reports that the program is current.
                if (!Base_INI.IsAutoUpdate())
                {
                    // If Need is true but no update is found, the else branch calls
                    // CheckUpdateClient a second time.
                    if (clsCompare.Need() && cupdate.CheckUpdateClient())
                    {
                        this.Visibility = Visibility.Visible;
                        SetMessage(ClassPath.needmessage);
                        VisibilityShow(true);
                    }
                    else
                    {
                        if (cupdate.CheckUpdateClient())
                        {
                            this.Visibility = Visibility.Visible;
                            SetMessage(ClassPath.updatemessage);
                            VisibilityShow();
                        }
                        else
                        {
                            SetMessage(ClassPath.newestmessage);
                            updateProgressBar.Visibility = Visibility.Collapsed;
                            this.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    // In automatic mode, an update is only offered while the main program is
                    // running. Otherwise the download starts without asking and the cancel/restart
                    // button is hidden.
                    if (IsRun())
                    {
                        if (cupdate.CheckUpdateClient())
                        {
                            this.Visibility = Visibility.Visible;
                            SetMessage(ClassPath.updatemessage);
                            VisibilityShow();
                        }
                        else
                        {
                            SetMessage(ClassPath.newestmessage);
                        }
                    }
                    else
                    {
                        if (cupdate.CheckUpdateClient())
                        {
                            this.Visibility = Visibility.Visible;
                            btnCancelOrRestart.Visibility = Visibility.Collapsed;
                            ccdown.ClientStartUpdate();

                        }
                        else
                        {
                            this.Visibility = Visibility.Visible;
                            updateProgressBar.Visibility = Visibility.Collapsed;
                            SetMessage(ClassPath.newestmessage);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // 窗口显示错误信息与取消按钮（在构造函数中关闭窗口会使启动时的显示失败）
                SetMessage(ClassPath.errormessage);
                VisibilityHide();
                SystemEx.SsysSave(e);
            }
        }
        /// <summary>
        /// Compares process names exactly and case-sensitively; ProcessName carries no ".exe". Any
        /// process with that name on the machine counts.
        /// </summary>
        private bool IsRun()
        {
            Process[] prs = Process.GetProcesses();

            foreach (Process pr in prs)
            {
                if (pr.ProcessName == ClassPath.appname)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Off the UI thread, Invoke blocks until the text is set. On the UI thread, BeginInvoke
        /// queues the change, so it appears only after the current handler returns.
        /// </summary>
        public void SetMessage(string strMessage)
        {
            if (!this.Dispatcher.CheckAccess())
                txtMessage.Dispatcher.Invoke(
                    new System.Action(delegate { txtMessage.Text = strMessage; })
                    );
            else
                txtMessage.Dispatcher.BeginInvoke(
                    new System.Action(delegate { txtMessage.Text = strMessage; })
                    );
        }
        /// <summary>
        /// Both properties are set in one dispatched action, so the bar never shows a new value
        /// against an old maximum.
        /// </summary>
        public void SetProgress(int iProgressValue, int iMax)
        {
            if (!this.Dispatcher.CheckAccess())
                updateProgressBar.Dispatcher.Invoke(
                    new System.Action(delegate
                    {
                        updateProgressBar.Maximum = iMax;
                        updateProgressBar.Value = iProgressValue;
                    })
                    );
            else
                updateProgressBar.Dispatcher.BeginInvoke(
                    new System.Action(delegate
                    {
                        updateProgressBar.Maximum = iMax;
                        updateProgressBar.Value = iProgressValue;
                    })
                    );
        }
        /// <summary>
        /// btnCancelOrRestart_Click reads this content: "退出" makes the button close the window, and
        /// any other text makes it launch the main program.
        /// </summary>
        public void SetBtnContent(string strBtn)
        {
            if (!this.Dispatcher.CheckAccess())
                this.Dispatcher.Invoke(
                    new System.Action(delegate { btnCancelOrRestart.Content = strBtn; })
                    );
            else
                btnCancelOrRestart.Dispatcher.BeginInvoke(
                    new System.Action(delegate { btnCancelOrRestart.Content = strBtn; })
                    );
        }
        /// <summary>
        /// Swaps the yes/no panel for the single cancel/restart panel. It is used after an error
        /// and once a download has started.
        /// </summary>
        private void VisibilityHide()
        {
            PanelYes.Visibility = Visibility.Collapsed;
            PanelCancelOrRestart.Visibility = Visibility.Visible;
        }
        private void VisibilityShow()
        {
            updateProgressBar.Visibility = Visibility.Visible;
            PanelYes.Visibility = Visibility.Visible;
            PanelCancelOrRestart.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// The argument is not read. The only difference from the other overload is hiding BtnNo,
        /// which is used for mandatory updates.
        /// </summary>
        private void VisibilityShow(bool bl)
        {
            updateProgressBar.Visibility = Visibility.Visible;
            PanelYes.Visibility = Visibility.Visible;
            BtnNo.Visibility = Visibility.Collapsed;
            PanelCancelOrRestart.Visibility = Visibility.Collapsed;
        }

        private void MovePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The handle exists only once the window has been shown, which is always the case by
            // the time a mouse event arrives.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            ClassMircosoft.Move(hwnd);
        }
        //All operation for not upgrade
        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            // During a download or install, a confirmation dialog is shown first. For a mandatory
            // update the user is warned. After a successful install the version is saved and the
            // process exits. The remaining listed states simply close. Text that matches no case,
            // such as an exception message from BtnYes_Click, does nothing.
            switch (txtMessage.Text.ToString())
            {
                case ClassPath.isupdating:
                    CloseClient("正在更新，是否退出？");
                    break;
                case ClassPath.needmessage:
                    CloseClient("取消升级后，幼师助手将无法运行 ！");
                    break;
                case ClassPath.isinstallok:
                    clsApp.SaveVerion();
                    // Ends the process at once, after ClassApp has recorded the installed version.
                    Environment.Exit(0);
                    break;
                case ClassPath.updatemessage:
                    Close();
                    break;
                case ClassPath.newestmessage:
                    Close();
                    break;
                case ClassPath.errormessage:
                    Close();
                    break;
                case ClassPath.isinstalling:
                    CloseClient("正在安装更新程序，是否退出升级程序？");
                    break;
            }
        }
        //start client or cancel not upgrade
        private void btnCancelOrRestart_Click(object sender, RoutedEventArgs e)
        {
            // Only the content "退出" makes this a cancel button. Unlike BtnNo_Click, there is no
            // isinstallok case here.
            if (btnCancelOrRestart.Content.ToString() == "退出")
            {
                switch (txtMessage.Text.ToString())
                {
                    case ClassPath.isupdating:
                        CloseClient("幼师助手正在更新，是否退出？");
                        break;
                    case ClassPath.needmessage:
                        CloseClient("取消升级后，幼师助手将不能使用 ！ \r\n是否确定不升级幼师助手？");
                        break;
                    case ClassPath.updatemessage:
                        Close();
                        break;
                    case ClassPath.newestmessage:
                        Close();
                        break;
                    case ClassPath.errormessage:
                        Close();
                        break;
                    case ClassPath.isinstalling:
                        CloseClient("正在安装更新程序，是否退出升级程序？");
                        break;
                }
            }
            else
            {
                // Starts the main program from the install directory but leaves this window open.
                clsApp.StartProcess(Path.Combine(ClassPath.basedir, "alriZo.exe"));
            }
        }
        //start All operation for upgrade
        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The panels switch only if ClientStartUpdate returns without throwing. On failure
                // the full exception text is shown, and it matches no case in BtnNo_Click.
                ccdown.ClientStartUpdate();
                VisibilityHide();
            }
            catch (Exception ce)
            {
                SetMessage(ce.ToString());
            }
        }

        public void CloseClient(string varstr)
        {
            // Closes only when the user answers Ok; Cancel leaves the window as it is.
            if (Class_Message.ShowDialog(varstr, MsgBtn.OkCancel) == MsgResult.Ok)
                Close();
            else
                return;
        }
    }
}
