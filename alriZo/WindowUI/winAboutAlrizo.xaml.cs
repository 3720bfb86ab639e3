/*
 * About window that shows the running program's version, as read by Class_UpVer.ReadLocalVersion,
 * after a fixed label.
 */
using System.Windows;

namespace alriZo.WindowUI
{
    /// <summary>
    /// 关于幼师助手：程序名称与当前版本
    /// </summary>
    public partial class winAboutAlrizo : Window
    {
        public winAboutAlrizo()
        {
            InitializeComponent();
            // 与主窗体的版本标签同一来源
            this.txtVersion.Text = "当前程序版本：" + ViewModel.Class_UpVer.ReadLocalVersion();
        }
    }
}
