/*
 * Runs startup loading on a worker thread while this window is shown, then closes the window. The
 * worker first fills the shared Paths values from settings, then loads the last user and that
 * user's resources. For users other than "default" who lack authority "1", it also runs a
 * data-migration check on the UI thread. That check looks for an old topic list and a version
 * marker, and if the user's update is unfinished it shows the updater dialog and converts download
 * tasks.
 */
namespace alriZo
{
    /// <summary>
    /// WinReLoad.xaml 的交互逻辑
    /// </summary>
    public partial class WinReLoad : System.Windows.Window
    {
        private System.Threading.Thread loadingThread = null;

        public WinReLoad()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Loading runs on its own thread so the window can render meanwhile, and any UI work
            // from it goes through the Dispatcher, as load does.
            this.loadingThread = new System.Threading.Thread(this.load);
            this.loadingThread.Start();
        }

        private void load()
        {
            // 初始化存放路径
            InitializePath();
            // 获取当前用户名
            alriZo.Common.UserInfo.UserManager.GetLastLoginUser();
            // 加载用户资源（同时设定服务地址，1.0 下载任务的转换要用它）
            alriZo.ViewModel.Local.List.alriZoList.Load();
            // 2.0 对光盘的兼容（升级窗口与下载任务的控件要在界面线程建立）
            if (alriZo.Model.Class_User.Nick != "default" && alriZo.Model.Class_User.UserAuthority != "1") this.Dispatcher.Invoke(new System.Action(JRVERSION));
            // Dispatcher.Invoke is synchronous, so this pause and the close below come only after
            // JRVERSION has returned, including any modal updater dialog.
            System.Threading.Thread.Sleep(1000);
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            { this.Close(); }));
        }

        // 初始化存放路径
        private void InitializePath()
        {
            // Runs first in load, so these shared Paths values are set before the user and
            // resource loading calls.
            alriZo.Common.Paths.DataFolder = alriZo.Common.BaseInfo.Settings.Current.DataFolder;
            alriZo.Common.Paths.UserInfoFile = alriZo.Common.BaseInfo.Settings.Current.UserInfoFile;
            alriZo.Common.Paths.updatePath = alriZo.Common.BaseInfo.Settings.Current.updatePath;
            alriZo.Common.Paths.behaviorPath = alriZo.Common.BaseInfo.Settings.Current.behaviorPath;
            alriZo.Common.Paths.exceptionPath = alriZo.Common.BaseInfo.Settings.Current.exceptionPath;
            alriZo.Common.Paths.filePathTemp = alriZo.Common.BaseInfo.Settings.Current.filePathTemp;
            alriZo.Common.Paths.UserEmpowerFile = alriZo.Common.BaseInfo.Settings.Current.UserEmpowerFile;
            alriZo.Common.Paths.AppDataFolder = alriZo.Common.BaseInfo.Settings.Current.OfficeDataFolder;
            // Only the two remote addresses are stored encrypted in settings and decrypted here;
            // the other values are copied unchanged.
            alriZo.Common.Paths.WebstoreRemoteAddress = alriZo.Common.Security.EncrytionProfile.Decrypt(alriZo.Common.BaseInfo.Settings.Current.WebStorePath);
            alriZo.Common.Paths.WebServersRemoteAddress = alriZo.Common.Security.EncrytionProfile.Decrypt(alriZo.Common.BaseInfo.Settings.Current.WebServersPath);
            // DataSaveFolder takes the same configured DataFolder value as DataFolder above.
            alriZo.Common.Paths.DataSaveFolder = alriZo.Common.BaseInfo.Settings.Current.DataFolder;
        }

        private void JRVERSION()
        {
            // A Version.txt next to the executable is what marks a disc install.
            string inSysVersion = System.AppDomain.CurrentDomain.BaseDirectory + @"Version.txt";//说明当前是光盘
            string inSpListFile = System.IO.Path.Combine(System.IO.Path.Combine(alriZo.Common.Paths.DataFolder, alriZo.Model.Class_User.Nick), "SpecialList.dat");
            // 有旧的专题列表时处理：程序目录有版本文件（光盘）则移入数据目录，否则按 1.0 的数据转换
            if (System.IO.File.Exists(inSpListFile))
            {
                string dataFileVersion = System.IO.Path.Combine(alriZo.Common.Paths.DataFolder, "Version.txt");
                if (System.IO.File.Exists(inSysVersion))
                {
                    // File.Move throws if the destination exists, so an existing data-folder
                    // marker is kept and the program-folder copy stays where it is.
                    if (!System.IO.File.Exists(dataFileVersion))
                    {
                        System.IO.File.Move(inSysVersion, dataFileVersion);
                    }
                    ExeCompatibility();

                }
                else
                {
                    if (System.IO.File.Exists(inSpListFile))
                    {
                        // 新的压缩包
                        string fileNew = System.IO.Path.Combine(System.IO.Path.Combine(alriZo.Common.Paths.DataFolder, alriZo.Model.Class_User.Nick), "SpecialList_2.0.dat");
                        // With no 2.0 list the data is treated as 1.0, so a marker reading
                        // 1.0.0.0000 is written and the compatibility step runs; FileMode.Create
                        // replaces any existing marker. If the 2.0 list exists, nothing happens.
                        if (!System.IO.File.Exists(fileNew))
                        {
                            System.IO.FileStream fs3 = new System.IO.FileStream(dataFileVersion, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                            System.IO.StreamWriter sw3 = new System.IO.StreamWriter(fs3);
                            sw3.WriteLine("1.0.0.0000");
                            sw3.Close(); fs3.Close();
                            ExeCompatibility();
                        }
                    }
                }
            }
        }

        private void ExeCompatibility()
        {
            #region     // 升级及兼容处理
            // 检查升级完毕
            bool flag = alriZo.Updater.winUpdater.CheckUserUpdate(alriZo.Model.Class_User.Nick);
            // The updater runs only when the update check reports unfinished, and it receives the
            // user name plus two empty strings. ShowDialog blocks until the updater closes, so
            // creating the resource pack path and converting tasks happen after the update.
            if (!flag)
            {
                alriZo.Updater.winUpdater win = new alriZo.Updater.winUpdater(new object[] { alriZo.Model.Class_User.Nick, "", "" });
                win.ShowDialog();
                alriZo.ViewModel.Download.Class_BGDLManage.CreateResourcePackPath();
                alriZo.ViewModel.Download.Class_BGDLCompatible compatible = new alriZo.ViewModel.Download.Class_BGDLCompatible();
                compatible.Transformation();
            }
            #endregion
        }
    }
}
