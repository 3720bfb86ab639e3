/*
 * Builds the main window on a custom template. During construction it shows a reload dialog, reads
 * two course-access flags from the current user's authority string, checks for a client update and
 * applies the theme and style. Once loaded it looks up named parts of the window template and
 * builds a tab strip whose tabs depend on those flags. It then wires each tab, button and menu
 * item to navigate one shared Frame. Pages are created on first use and kept in fields, so going
 * back to a tab reuses the same page. Login and logout run the flag, tab and download-data steps
 * again so the strip and user label match the new user.
 */
using alriZo.Common;
using alriZo.Common.Enums;
using alriZo.Common.UserInfo;
using alriZo.Model;
using alriZo.PageUI;
using alriZo.ViewModel;
using alriZo.ViewModel.Download;
using alriZo.WindowUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace alriZo
{
    /// <summary>
    /// Window whose look comes from a template keyed to this type; the handlers set up in
    /// InitializeEvent need that template to contain parts with the names they look up.
    /// </summary>
    public class BaseWindows : Window
    {
        #region # 成员变量 #

        /// <summary>
        /// Position and size saved just before MaxbtnExe fills the work area; restoring uses only
        /// Left and Top from it.
        /// </summary>
        private Rect rcnormal;
        /// <summary>
        /// Maximize state for MaxbtnExe: 0 means normal size, 1 means stretched over the work area.
        /// </summary>
        private int iFlag;
        /// <summary>
        /// Set by UserAuthorityFlag when the authority string holds any code from 2 to 11; controls
        /// the Resource2 tab and its page.
        /// </summary>
        private bool Iskc1;
        /// <summary>
        /// Set by UserAuthorityFlag for codes 12 to 16; controls the Resource1 tab and its page.
        /// Only the logout handler clears either flag.
        /// </summary>
        private bool Iskc2;
        /// <summary>
        /// These page fields start as null and are filled the first time their tab is shown, then
        /// reused on later visits.
        /// </summary>
        private PageUI.pgGeneralList GeneralListINstance;//通用组件页面
        private PageUI.pgSpecialList SpecialListINstance;//主页中专题库
        private PageUI.pgSpecialList jiuduanxingIN;//主页中九段星库
        private PageUI.pgUserList UserListINstance;//用户组件页面
        private PageUI.pgSubjectList SubjectListINstance;//主题库页面
        private PageUI.PgResourcePackList ResourcePackList;//资源导入页面
        private PageUI.pgDefault ResourceCommon;//默认页面
        private PageUI.PgShop Shop;//云商店
        private windfzx wdfzx;

        #endregion # 成员变量 #

        #region # 构造 #

        /// <summary>
        /// 初始化Window(使用自绘制Title)
        /// </summary>
        static BaseWindows()
        {
            // Points the default style key at this type, so WPF looks up a style keyed by
            // BaseWindows instead of the plain Window style.
            Window.DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseWindows), new FrameworkPropertyMetadata(typeof(BaseWindows)));
        }

        public BaseWindows()
        {
            iFlag = 0;
            Iskc1 = false;
            Iskc2 = false;

            #region # 重新读取xml，取得最新数据 #

            // Shown modally, so construction waits for this dialog to close before the user,
            // version and theme steps below run.
            new WinReLoad().ShowDialog();

            #endregion # 重新读取xml，取得最新数据 #

            //检查权限
            UserAuthorityFlag();

            //版本判断
            InitializeVersion();

            //皮肤资源
            InitializeTheme();

            //样式
            InitializeStyle();

            // Template parts exist only after the template is applied, so part lookup and handler
            // wiring wait for Loaded. By then the flags set earlier in the constructor decide
            // which tabs get built.
            Loaded += (e, p) =>
            {
                InitializeEvent();

                // Created here, before any handler can navigate to it; the download menu item and
                // the download button both show this same instance.
                ResourcePackList = new PageUI.PgResourcePackList();

                //加载本地任务数据
                Class_BGDLManage.CreateResourcePackPath();
                // Reads the saved download tasks after the resource-pack path has been created.
                Class_BGDLManage.ReadData();
            };
        }

        #endregion # 构造 #

        #region # 样式 #

        /// <summary>
        /// 设置窗体基本样式
        /// </summary>
        private void InitializeStyle()
        {
            // Looked up after InitializeTheme has merged the base window dictionary, which the
            // constructor calls first; swapping the two calls would search before that dictionary
            // is in place.
            Style = (Style)Application.Current.Resources["BaseWindowStyle"];
        }

        /// <summary>
        /// 基础窗体资源字典
        /// </summary>
        private void InitializeTheme()
        {
            // Each construction adds another copy of this dictionary to the application resources.
            Application.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri("../Resources/Theme/Default/BaseWinStyle.xaml", UriKind.Relative)) as ResourceDictionary);
        }

        #endregion # 样式 #

        #region # 事件 #

        /// <summary>
        /// 初始化窗体事件
        /// </summary>
        private void InitializeEvent()
        {
            //按钮模板
            ControlTemplate iSkinsBaseWindowTemplate = Application.Current.Resources["BaseWindowControlTemplate"] as ControlTemplate;

            //目标控件
            Border bar = iSkinsBaseWindowTemplate.FindName("borderTitle", this) as Border;
            // FindName resolves each name inside the template applied to this window, with the
            // window as templated parent. A name missing from the template gives null here, and a
            // NullReferenceException when its handler is attached.
            Button btnClose = iSkinsBaseWindowTemplate.FindName("btnClose", this) as Button;
            Button btnMin = iSkinsBaseWindowTemplate.FindName("btnMin", this) as Button;
            Button Maxbtn = iSkinsBaseWindowTemplate.FindName("btnMax", this) as Button;
            Button menuButton = iSkinsBaseWindowTemplate.FindName("menuButton", this) as Button;
            Popup menuPop = iSkinsBaseWindowTemplate.FindName("Menu", this) as Popup;
            Button UserLogin = iSkinsBaseWindowTemplate.FindName("BtnUserLogin", this) as Button;
            Button UserReg = iSkinsBaseWindowTemplate.FindName("BtnUserReg", this) as Button;
            Label lbluser = iSkinsBaseWindowTemplate.FindName("lblUser", this) as Label;
            Label UpdateNo = iSkinsBaseWindowTemplate.FindName("UpdateNo", this) as Label;
            TabControl gridAll = iSkinsBaseWindowTemplate.FindName("tbctr", this) as TabControl;
            Frame FrmTemplate = iSkinsBaseWindowTemplate.FindName("ContentPresenter", this) as Frame;

            // Tabs are built before the initial navigation and before the SelectionChanged handler
            // is attached below.
            AddTab(gridAll);

            // IniVersionInfo also creates Vers.txt if it does not exist yet.
            UpdateNo.Content = "当前程序版本：" + IniVersionInfo();

            UserAvailability(lbluser, UserLogin, UserReg);
            // Guests, and users whose authority is exactly "1", start on the default page.
            // Everyone else starts on the course page their flags allow, course one first; with
            // neither flag set the Frame stays empty.
            if (Model.Class_User.Nick == "default" || Model.Class_User.UserAuthority == "1")
            {
                if (ResourceCommon == null)
                    ResourceCommon = new pgDefault();
                FrmTemplate.Navigate(ResourceCommon);
            }
            else
            {
                if (Iskc1)
                {
                    if (SpecialListINstance == null)
                        SpecialListINstance = new pgSpecialList(1);
                    FrmTemplate.Navigate(SpecialListINstance);
                }
                else if (Iskc2)
                {
                    if (jiuduanxingIN == null)
                        jiuduanxingIN = new pgSpecialList(2);
                    FrmTemplate.Navigate(jiuduanxingIN);
                }
            }
            #region #tabClick#

            // Each branch removes the newest back-journal entry before navigating, so switching
            // tabs does not keep growing the Frame's history. Deselecting a tab also raises this
            // event with no selected item, and the null check ignores that case.
            gridAll.SelectionChanged += (sender, e) =>
            {
                // Tabs are told apart only by Name, so these strings must match the names given in
                // AddTab.
                TabItem tb = gridAll.SelectedItem as TabItem;
                if (tb != null)
                {
                    if (tb.Name == "Resource0")
                    {
                        //清除最后一个前进窗体
                        if (FrmTemplate.CanGoBack)
                            FrmTemplate.RemoveBackEntry();

                        if (ResourceCommon == null)
                            ResourceCommon = new pgDefault();
                        FrmTemplate.Navigate(ResourceCommon);
                    }
                    // Resource2 and Resource1 respond only while the matching flag is set.
                    if (Iskc1)
                    {
                        if (tb.Name == "Resource2")
                        {
                            //清除最后一个前进窗体
                            if (FrmTemplate.CanGoBack)
                                FrmTemplate.RemoveBackEntry();

                            if (SpecialListINstance == null)
                                SpecialListINstance = new pgSpecialList(1);
                            //思维课程
                            FrmTemplate.Navigate(SpecialListINstance);
                        }
                    }
                    if (Iskc2)
                    {
                        if (tb.Name == "Resource1")
                        {
                            //清除最后一个前进窗体
                            if (FrmTemplate.CanGoBack)
                                FrmTemplate.RemoveBackEntry();

                            if (jiuduanxingIN == null)
                                jiuduanxingIN = new pgSpecialList(2);
                            FrmTemplate.Navigate(jiuduanxingIN);
                        }
                    }
                    // Resource3 to Resource7 respond for every user.
                    if (tb.Name == "Resource3")
                    {
                        //清除最后一个前进窗体
                        if (FrmTemplate.CanGoBack)
                            FrmTemplate.RemoveBackEntry();

                        if (SubjectListINstance == null)
                            SubjectListINstance = new pgSubjectList();
                        //主题库页面
                        FrmTemplate.Navigate(SubjectListINstance);
                    }
                    if (tb.Name == "Resource4")
                    {
                        //清除最后一个前进窗体
                        if (FrmTemplate.CanGoBack)
                            FrmTemplate.RemoveBackEntry();

                        if (GeneralListINstance == null)
                            GeneralListINstance = new pgGeneralList();
                        //通用组件页面
                        FrmTemplate.Navigate(GeneralListINstance);
                    }
                    if (tb.Name == "Resource5")
                    {
                        //清除最后一个前进窗体
                        if (FrmTemplate.CanGoBack)
                            FrmTemplate.RemoveBackEntry();

                        if (UserListINstance == null)
                            UserListINstance = new pgUserList();
                        //用户组件页面
                        FrmTemplate.Navigate(UserListINstance);
                    }

                    if (tb.Name == "Resource6")
                    {
                        //清除最后一个前进窗体
                        if (FrmTemplate.CanGoBack)
                            FrmTemplate.RemoveBackEntry();

                        // Opens a modal dialog instead of a page. Afterwards the tab is
                        // deselected, so clicking it again counts as a selection change and raises
                        // SelectionChanged once more.
                        winMaster win = new winMaster();
                        win.Owner = this;
                        win.ShowDialog();

                        TabItem tab = gridAll.SelectedItem as TabItem;
                        if (tab != null)
                            if (tab.IsSelected) tab.IsSelected = false;
                    }
                    //云商店
                    if (tb.Name == "Resource7")
                    {
                        //清除最后一个前进窗体
                        if (FrmTemplate.CanGoBack)
                            FrmTemplate.RemoveBackEntry();

                        if (Shop == null)
                            Shop = new PgShop(Paths.WebstoreRemoteAddress);
                        FrmTemplate.Navigate(Shop);
                    }
                }
            };

            #endregion #tabClick#

            //我的风格
            var btnDFZX = iSkinsBaseWindowTemplate.FindName("btnDFZX", this) as Button;
            // Deselects the current tab, so a later click on any tab counts as a selection change,
            // then shows the cached style page in the Frame.
            btnDFZX.Click += (sender, e) =>
            {
                if (wdfzx == null)
                    wdfzx = new windfzx();
                TabItem tab = gridAll.SelectedItem as TabItem;
                if (tab != null)
                    if (tab.IsSelected) tab.IsSelected = false;
                if (FrmTemplate.CanGoBack)
                    FrmTemplate.RemoveBackEntry();
                FrmTemplate.Navigate(wdfzx);
            };
            //查找
            var btnSearch = iSkinsBaseWindowTemplate.FindName("btnSearch", this) as Button;
            var tbtext = iSkinsBaseWindowTemplate.FindName("tbSearch", this) as TextBox;
            btnSearch.Click += (sender, e) =>
            {
                if (FrmTemplate.CanGoBack)
                    FrmTemplate.RemoveBackEntry();
                TabItem tab = gridAll.SelectedItem as TabItem;
                // 用户列表在“自建分类”选项卡（Resource5）；按名称找，它前面的课程选项卡可有零到两个
                gridAll.SelectedItem = gridAll.Items.OfType<TabItem>().First(t => t.Name == "Resource5");

                // Selecting Resource5 above has already run SelectionChanged and shown the
                // previous list page. This step replaces that page with one built from the trimmed
                // text; an empty box passes an empty keyword.
                string str = tbtext.Text.Trim();
                // 每次搜索用新的关键字建立页面
                UserListINstance = new pgUserList(str);
                FrmTemplate.Navigate(UserListINstance);
            };
            //注册
            MenuItem menuReg = iSkinsBaseWindowTemplate.FindName("menuReg", this) as MenuItem;
            menuReg.Click += (sender, e) =>
            {
                // Starts Internet Explorer by process name with the registration page; the
                // register button below does the same.
                System.Diagnostics.Process.Start("iexplore.exe", "www.vendor.example/login/register.html");
            };

            UserLogin.Click += (sender, e) =>
            {
                winUserLogin win = new winUserLogin();
                win.Owner = this;
                bool? bol = win.ShowDialog();
                // Everything below runs only when the login dialog reports success.
                if ((bool)bol)
                {
                    UserAvailability(lbluser, UserLogin, UserReg);
                    // Flags are recomputed only for real accounts. Because UserAuthorityFlag only
                    // ever sets flags to true, a flag that is already true stays true.
                    if (Model.Class_User.Nick != "default" && Model.Class_User.UserAuthority != "1")
                        UserAuthorityFlag();
                    AddTab(gridAll);

                    FrmTemplate.Refresh();
                    TabItem tab = gridAll.SelectedItem as TabItem;
                    if (tab != null)
                        if (tab.IsSelected) tab.IsSelected = false;

                    // Reloads the local list before the download data is handled.
                    ViewModel.Local.List.alriZoList.Load();
                    //加载本地任务数据
                    Class_BGDLManage.WriteData();
                    // Tasks held in memory are written out first; then the path is created again
                    // and the tasks are read back, in the same create-then-read order as at
                    // start-up.
                    Class_BGDLManage.CreateResourcePackPath();
                    Class_BGDLManage.ReadData();
                }
            };

            UserReg.Click += (sender, e) =>
            {
                System.Diagnostics.Process.Start("iexplore.exe", "www.vendor.example/login/register.html");
            };
            //版本更新
            MenuItem menuUpdate = iSkinsBaseWindowTemplate.FindName("menuUpdate", this) as MenuItem;
            menuUpdate.Click += (sender, e) =>
            {
                // The updater is expected next to the executable; the update button below starts
                // it the same way.
                string updapath = System.AppDomain.CurrentDomain.BaseDirectory + "IUpdateExt.exe";
                try
                {
                    Process.Start(updapath);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            };
            //版本更新
            var btnUpdate = iSkinsBaseWindowTemplate.FindName("btnUpdate", this) as Button;
            btnUpdate.Click += (sender, e) =>
            {
                string updapath = System.AppDomain.CurrentDomain.BaseDirectory + "IUpdateExt.exe";
                try
                {
                    Process.Start(updapath);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            };
            //注销登录
            MenuItem menuLoginOut = iSkinsBaseWindowTemplate.FindName("menuLoginOut", this) as MenuItem;
            menuLoginOut.Click += (sender, e) =>
            {
                // Does nothing when no one is logged in.
                if (Class_User.IsLogin)
                {
                    CustomMsgEnum.MsgResult DialogResult = Common.Class_Message.ShowDialog(string.Format("确定要注销当前{0}的用户吗？", Class_User.Nick), "用户注销", CustomMsgEnum.MsgBtn.btnOKCancel);
                    // Only a btnClose result stops here; any other result goes on to log out.
                    if (DialogResult == CustomMsgEnum.MsgResult.btnClose)
                        return;

                    UserManager.LogoutUser(Class_User.UID);
                    UserAvailability(lbluser, UserLogin, UserReg);
                    // The flags are cleared here because UserAuthorityFlag never sets them to
                    // false. AddTab then rebuilds the strip with no course tabs.
                    Iskc1 = false;
                    Iskc2 = false;
                    AddTab(gridAll);
                    FrmTemplate.Navigate(ResourceCommon);

                    ViewModel.Local.List.alriZoList.Load();

                    //注销时写一下本地下载任务数据
                    Class_BGDLManage.WriteData();
                    // Tasks are written out and the path created, but unlike the login handler
                    // nothing is read back here.
                    Class_BGDLManage.CreateResourcePackPath();
                }
            };
            //密码修改
            MenuItem menuModifyPassword = iSkinsBaseWindowTemplate.FindName("menuModifyPassword", this) as MenuItem;
            menuModifyPassword.Click += (sender, e) =>
            {

                // Without a login, shows a notice and then raises the login button's Click, so the
                // full login handler runs; the password dialog is not opened on that click.
                if (!Class_User.IsLogin)
                {
                    Common.Class_Message.ShowDialog("请先登录您的帐号信息！", Title, CustomMsgEnum.MsgBtn.btnOK);
                    // 与登录按钮相同：登录成功后刷新用户、选项卡与列表
                    UserLogin.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    return;
                }
                // The password dialog is given the current nick.
                winPasswordEdit objWindow2 = new winPasswordEdit(Class_User.Nick);
                objWindow2.Owner = this;
                objWindow2.ShowDialog();
            };
            //参数设置
            MenuItem menuSetting = iSkinsBaseWindowTemplate.FindName("menuSetting", this) as MenuItem;
            menuSetting.Click += (sender, e) =>
            {
                TabItem tab = gridAll.SelectedItem as TabItem;
                if (tab != null)
                    if (tab.IsSelected) tab.IsSelected = false;
                //使用说明
                string url = Environment.CurrentDirectory + "\\幼师助手操作手册V2.0.chm";
                // Opens the manual from the working directory only if the file exists; otherwise
                // the click only deselects the tab.
                if (Base.BaseIO.IsExistFile(url))
                    Process.Start(url);
            };
            //关于幼师助手
            MenuItem menuAboutAlrizo = iSkinsBaseWindowTemplate.FindName("menuAboutAlrizo", this) as MenuItem;
            menuAboutAlrizo.Click += (sender, e) =>
            {
                TabItem tab = gridAll.SelectedItem as TabItem;
                if (tab != null)
                    if (tab.IsSelected) tab.IsSelected = false;
                winAboutAlrizo win = new winAboutAlrizo();
                win.Owner = this;
                win.ShowDialog();
            };
            //修复
            MenuItem menuRepair = iSkinsBaseWindowTemplate.FindName("menuRepair", this) as MenuItem;
            menuRepair.Click += (sender, e) =>
            {
                // Warns that the data will be cleared; only an OK result goes on.
                CustomMsgEnum.MsgResult DialogResult = Common.Class_Message.ShowDialog("修复后，当前用户下所有资料将会清除！", CustomMsgEnum.MsgBtn.btnOKCancel);
                if (DialogResult == CustomMsgEnum.MsgResult.btnOK)
                {
                    // Deletes the current user's folder under the data folder, including its
                    // contents, then closes the window. If the folder does not exist, only a
                    // notice is shown.
                    string deletepath = Path.Combine(Paths.DataFolder, Class_User.Nick);
                    DirectoryInfo dinfo = new DirectoryInfo(deletepath);
                    if (dinfo.Exists)
                    {
                        dinfo.Delete(true);
                        Common.Class_Message.ShowDialog("修复完毕！请重新启动幼师助手!");
                        this.Close();
                    }
                    else
                    {
                        Common.Class_Message.ShowDialog("无法修复！请手动检查更新!");
                    }
                }
            };
            menuButton.Click += (sender, e) =>
            {
                menuPop.IsOpen = true;
            };

            btnMin.Click += (e, p) =>
            {
                MinWin();
            };
            btnClose.Click += (e, p) =>
            {
                // On OK, DisposeProcess runs before Close; OnClosing adds no cancel logic.
                CustomMsgEnum.MsgResult DialogResult = Common.Class_Message.ShowDialog("是否退出幼师助手？", CustomMsgEnum.MsgBtn.btnOKCancel);
                if (DialogResult == CustomMsgEnum.MsgResult.btnOK)
                {
                    Common.Class_ExistsApplication.DisposeProcess();
                    this.Close();
                }
            };
            bar.MouseMove += (sender, e) =>
            {
                // DragMove needs the left button held down, which this check makes sure of.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            };
            bar.MouseDown += (sender, e) =>
            {
                // A double-click on the title bar toggles maximize the same way the max button
                // does.
                if (e.ClickCount == 2)
                {
                    MaxbtnExe(Maxbtn);
                }
            };
            Maxbtn.Click += (sender, e) =>
            {
                MaxbtnExe(Maxbtn);
            };

            //资源下载
            MenuItem menuDownLoad = iSkinsBaseWindowTemplate.FindName("menuDownLoad", this) as MenuItem;
            menuDownLoad.Click += (sender, e) =>
            {
                // Closes the menu popup, deselects the tab, then shows the single resource-pack
                // page created on Loaded.
                menuPop.IsOpen = false;

                TabItem tab = gridAll.SelectedItem as TabItem;
                if (tab != null)
                    if (tab.IsSelected) tab.IsSelected = false;

                FrmTemplate.Navigate(ResourcePackList);
            };

            //下载
            var btndownFile = iSkinsBaseWindowTemplate.FindName("btndownFile", this) as Button;
            // Same steps as the download menu item.
            btndownFile.Click += (sender, e) =>
            {
                menuPop.IsOpen = false;

                TabItem tab = gridAll.SelectedItem as TabItem;
                if (tab != null)
                    if (tab.IsSelected) tab.IsSelected = false;

                FrmTemplate.Navigate(ResourcePackList);
            };
        }

        #endregion # 事件 #

        #region # 数据 #

        /// <summary>
        /// 权限标识
        /// </summary>
        private void UserAuthorityFlag()
        {
            // Codes are matched with commas on both sides, so ",2," does not match inside ",12,".
            // For example, ",3,12," contains ",3," and ",12," and sets both flags, while ",1,"
            // sets neither. A code at the very start or end with no comma around it is not found,
            // and a null string throws on Contains.
            if (Model.Class_User.UserAuthority.Contains(",2,") || Model.Class_User.UserAuthority.Contains(",3,") || Model.Class_User.UserAuthority.Contains(",4,") || Model.Class_User.UserAuthority.Contains(",5,") || Model.Class_User.UserAuthority.Contains(",6,") || Model.Class_User.UserAuthority.Contains(",7,") || Model.Class_User.UserAuthority.Contains(",8,") || Model.Class_User.UserAuthority.Contains(",9,") || Model.Class_User.UserAuthority.Contains(",10,") || Model.Class_User.UserAuthority.Contains(",11,"))
                Iskc1 = true;

            if (Model.Class_User.UserAuthority.Contains(",12,") || Model.Class_User.UserAuthority.Contains(",13,") || Model.Class_User.UserAuthority.Contains(",14,") || Model.Class_User.UserAuthority.Contains(",15,") || Model.Class_User.UserAuthority.Contains(",16,"))
                Iskc2 = true;
        }
        /// <summary>
        /// 返回版本信息
        /// </summary>
        /// <returns></returns>
        private static string IniVersionInfo()
        {
            // This value is replaced by the ReadLocalVersion result two statements below.
            string currentVer = "1.0.0.0000";
            string config = AppDomain.CurrentDomain.BaseDirectory + "Vers.txt";//本地配置文件

            currentVer = ViewModel.Class_UpVer.ReadLocalVersion();
            // Vers.txt is written with the version read above only when it is missing; an existing
            // file is never rewritten here.
            if (!File.Exists(config))
            {
                FileStream stream = new FileStream(config, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(stream);
                sw.WriteLine(currentVer);
                sw.Close();
                stream.Close();
            }

            // The returned value comes from ReadLocalVersion, not from Vers.txt.
            return currentVer;
        }

        /// <summary>
        /// 版本检查
        /// </summary>
        private void InitializeVersion()
        {
            // Runs in the constructor before the window is shown. When CheckUpdateClient returns
            // true, the updater starts as a separate process while this window goes on loading.
            ViewModel.Class_UpVer.CUpdateVer();

            if (ViewModel.Class_UpVer.CheckUpdateClient())
            {
                Process p = new Process();
                string updapath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IUpdateExt.exe");
                p.StartInfo.FileName = updapath;
                p.Start();
            }
        }

        /// <summary>
        /// 窗口最大化与还原方法
        /// </summary>
        /// <param name="Maxbtn"></param>
        private void MaxbtnExe(Button Maxbtn)
        {
            // Example: a 990×680 window at (100,50) is saved in rcnormal, moved to (0,0) and sized
            // to the work area, which leaves out the taskbar. Restoring puts it back at (100,50)
            // but always at 990×680, whatever its earlier size was.
            if (iFlag == 0)
            {
                rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                this.Left = 0;
                this.Top = 0;
                Rect rc = SystemParameters.WorkArea;
                this.Width = rc.Width;
                this.Height = rc.Height;

                Uri MaxUri = new Uri("pack://application:,,,/Resources/Images/windows/BtnMax.png", UriKind.Absolute);
                BitmapImage MaxIcon = new BitmapImage(MaxUri);
                Maxbtn.Background = new ImageBrush(MaxIcon);

                iFlag = 1;
            }
            else
            {
                // Puts the normal button image back and restores the saved position with a fixed
                // size.
                WindowState = WindowState.Normal;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Uri MaxUri = new Uri("pack://application:,,,/Resources/Images/windows/BtnNonal.png", UriKind.Absolute);
                BitmapImage MaxIcon = new BitmapImage(MaxUri);
                Maxbtn.Background = new ImageBrush(MaxIcon);

                this.Left = rcnormal.Left;
                this.Top = rcnormal.Top;
                this.Width = 990;
                this.Height = 680;
                iFlag = 0;
            }
        }
        /// <summary>
        /// 添加选项卡
        /// </summary>
        /// <param name="gridAll"></param>
        private void AddTab(TabControl gridAll)
        {
            // Clearing first lets login and logout call this again without getting duplicate tabs;
            // clearing also removes the current selection.
            gridAll.Items.Clear();
            TabItem TabItem1 = new TabItem
            {
                Header = "课程专题",
                Height = 80,
                Width = 80,
                Name = "Resource0"
            };
            TabItem1.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/Resource1.png", UriKind.Absolute)));
            TabItem1.Style = (System.Windows.Style)this.FindResource("TabItemStyle");

            TabItem TabItem2 = new TabItem
            {
                Header = "思维课程",
                Height = 80,
                Width = 80,
                Name = "Resource2"
            };
            TabItem2.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/Resource1.png", UriKind.Absolute)));
            TabItem2.Style = (System.Windows.Style)this.FindResource("TabItemStyle");

            TabItem TabItem3 = new TabItem
            {
                Header = "九段星课程",
                Height = 80,
                Width = 80,
                Name = "Resource1"
            };
            TabItem3.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/Resource1.png", UriKind.Absolute)));
            TabItem3.Style = (System.Windows.Style)this.FindResource("TabItemStyle");

            // The guest test here differs from the one in InitializeEvent. An empty authority
            // string or the default nick shows only Resource0; otherwise only the course tabs the
            // flags allow are added, which may be none.
            if (Model.Class_User.UserAuthority == "" || Model.Class_User.Nick == "default")
            {
                gridAll.Items.Add(TabItem1);
            }
            else
            {
                if (Iskc1)
                    gridAll.Items.Add(TabItem2);
                if (Iskc2)
                    gridAll.Items.Add(TabItem3);
            }

            // Resource3 to Resource7 are added for every user, so the Resource5 tab used by search
            // is always present.
            TabItem TabItem4 = new TabItem
            {
                Header = "主题资源",
                Height = 80,
                Width = 80,
                Name = "Resource3"
            };
            TabItem4.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/Resource3.png", UriKind.Absolute)));
            TabItem4.Style = (System.Windows.Style)this.FindResource("TabItemStyle");
            gridAll.Items.Add(TabItem4);

            TabItem TabItem5 = new TabItem
            {
                Header = "未分类资源",
                Height = 80,
                Width = 80,
                Name = "Resource4"
            };
            TabItem5.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/Resource4.png", UriKind.Absolute)));
            TabItem5.Style = (System.Windows.Style)this.FindResource("TabItemStyle");
            gridAll.Items.Add(TabItem5);
            TabItem TabItem6 = new TabItem
            {
                Header = "自建分类",
                Height = 80,
                Width = 80,
                Name = "Resource5"
            };
            TabItem6.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/Resource5.png", UriKind.Absolute)));
            TabItem6.Style = (System.Windows.Style)this.FindResource("TabItemStyle");
            gridAll.Items.Add(TabItem6);

            TabItem TabItem7 = new TabItem
            {
                Header = "网络图",
                Height = 80,
                Width = 80,
                Name = "Resource6"
            };
            TabItem7.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/Resource6.png", UriKind.Absolute)));
            TabItem7.Style = (System.Windows.Style)this.FindResource("TabItemStyle");
            gridAll.Items.Add(TabItem7);

            //云商店
            TabItem TabItem8 = new TabItem
            {
                Header = "资源仓库",
                Height = 80,
                Width = 80,
                Name = "Resource7"
            };
            TabItem8.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/Resource7.png", UriKind.Absolute)));
            TabItem8.Style = (System.Windows.Style)this.FindResource("TabItemStyle");
            gridAll.Items.Add(TabItem8);
        }
        /// <summary>
        /// 当前用户可用性
        /// </summary>
        /// <param name="UserLogin"></param>
        private void UserAvailability(Label lbluser, Button UserLogin, Button BtnUserReg)
        {
            // Guest view: the default nick with an authority other than "1" shows the login and
            // register buttons and hides the user label; otherwise the label shows the nick.
            if (Model.Class_User.Nick == "default" && Model.Class_User.UserAuthority != "1")
            {
                lbluser.Visibility = Visibility.Hidden;
                UserLogin.Visibility = Visibility.Visible;
                BtnUserReg.Visibility = Visibility.Visible;
            }
            else
            {
                lbluser.Visibility = Visibility.Visible;
                UserLogin.Visibility = Visibility.Hidden;
                BtnUserReg.Visibility = Visibility.Hidden;
                // The content is set through the label's Dispatcher, which runs the action on that
                // label's UI thread.
                lbluser.Dispatcher.Invoke(new Action(() =>
                {
                    lbluser.Content = Model.Class_User.Nick;
                }));
            }
        }

        #endregion # 数据 #

        protected override void OnClosing(CancelEventArgs e)
        {
            // Only passes the call on to the base class; closing is not cancelled here.
            base.OnClosing(e);
        }

        #region # IBase #

        /// <summary>
        /// Virtual so derived windows can change how minimizing works; the min button calls it.
        /// </summary>
        protected virtual void MinWin()
        {
            WindowState = WindowState.Minimized;
        }

        #endregion # IBase #

        #region # 扩展 #

        /// <summary>
        /// 表格网格
        /// </summary>
        public Canvas GridContent { get; set; }

        /// <summary>
        /// 指示窗体是否根据内容自动调整尺寸?
        /// </summary>
        private bool _allowSizeToContent = false;
        /// <summary>
        /// 指示窗体是否根据内容自动调整尺寸?
        /// </summary>
        public bool AllowSizeToContent
        {
            get { return _allowSizeToContent; }
            set
            {
                // True maps to WidthAndHeight and false to Manual. The getter reads only the
                // backing field, not SizeToContent itself.
                SizeToContent = value ? System.Windows.SizeToContent.WidthAndHeight : System.Windows.SizeToContent.Manual;
                _allowSizeToContent = value;
            }
        }

        #endregion # 扩展 #
    }
}
