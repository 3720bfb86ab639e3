/*
 * Marks a user's data as upgraded by writing an empty SpecialList to that user's 2.0 list file
 * after the window has appeared, then closes itself. CheckUserUpdate tests only whether that same
 * file exists, so callers can decide beforehand whether to show this window. SpecialListFile
 * builds the path for both, so the two always agree. A failed save shows a message and still
 * closes, leaving the user not upgraded.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;

using alriZo.Common;
using alriZo.ViewModel.Local.List;

namespace alriZo.Updater
{
    /// <summary>
    /// 1.0 数据升级：1.0 用户的专题列表（SpecialList.dat）不能由 2.0 读取，
    /// 升级时为用户建立 2.0 专题列表（SpecialList_2.0.dat，空列表，加载时按用户权限从服务器取得课程），
    /// 有了 2.0 专题列表的用户即已升级
    /// </summary>
    public partial class winUpdater : Window
    {
        private string _nick = string.Empty;

        /// <summary>
        /// 升级窗口
        /// </summary>
        /// <param name="args">args[0]：用户名</param>
        public winUpdater(object[] args)
        {
            InitializeComponent();
            // args must contain at least one element. A non-string first element leaves _nick
            // null: the message then shows an empty name, and Path.Combine later throws on the
            // null.
            _nick = args[0] as string;
            this.txtMessage.Text = string.Format("正在升级用户 {0} 的 1.0 数据，请稍候...", _nick);
        }

        /// <summary>
        /// 用户的 2.0 专题列表文件
        /// </summary>
        private static string SpecialListFile(string nick)
        {
            return Path.Combine(Path.Combine(Paths.DataFolder, nick), "SpecialList_2.0.dat");
        }

        /// <summary>
        /// 检查用户是否已升级
        /// </summary>
        /// <param name="nick">用户名</param>
        /// <returns>T:已升级；F:未升级</returns>
        public static bool CheckUserUpdate(string nick)
        {
            return File.Exists(SpecialListFile(nick));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 窗口显示后再升级
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                SpecialList list = new SpecialList();
                if (!list.Save(SpecialListFile(_nick)))
                    Class_Message.ShowDialog(string.Format("用户 {0} 的 1.0 数据升级失败！", _nick));
                Close();
            }));
        }
    }
}
