/*
 * Shows resource pack downloads as two lists, finished and in progress, plus start and stop
 * buttons. The list controls belong to Class_BGDLManageObject.ODLUIManageObject and are shared.
 * The page adds them to its panels on Loaded and removes them on Unloaded. Button visibility
 * follows the shared OAllISStart flag through its PropertyChanged event, and the buttons' click
 * handlers change the download status through Class_BGDLManage.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using alriZo.ViewModel.Download;

namespace alriZo.PageUI
{
    public partial class PgResourcePackList : Page
    {
        public PgResourcePackList()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(PgResourcePackList_Loaded);
            Unloaded += new RoutedEventHandler(PgResourcePackList_Unloaded);
            // The handler is attached before BISStart is set from the AutoDowload setting. Any
            // notification raised by that assignment therefore reaches this page.
            Class_BGDLManageObject.OAllISStart.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OAllISStart_PropertyChanged);
            Class_BGDLManageObject.OAllISStart.BISStart = Properties.Settings.Default.AutoDowload;
        }
        private void OAllISStart_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Updates are marshalled to the UI dispatcher at Background priority because the event
            // may be raised off the UI thread. The handler reads BISStart itself rather than
            // e.PropertyName, so any property change refreshes both buttons.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                if (Class_BGDLManageObject.OAllISStart.BISStart)
                {
                    btnstop.Visibility = Visibility.Visible;
                    btnstart.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnstart.Visibility = Visibility.Visible;
                    btnstop.Visibility = Visibility.Collapsed;
                }
            }));
        }

        /// <summary>
        /// 页面关闭
        /// </summary>
        private void PgResourcePackList_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the shared list controls detaches them from this page's panels, because a
            // WPF element can have only one parent panel. A later Loaded can then add them again.
            if (MyResourceDownLoadList.Children.Count != 0)
                MyResourceFinishList.Children.Clear();

            if (MyResourceDownLoadList.Children.Count != 0)
                MyResourceDownLoadList.Children.Clear();
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        private void PgResourcePackList_Loaded(object sender, RoutedEventArgs e)
        {
            // Both additions are guarded by the count of MyResourceDownLoadList. On a first load
            // both lists are added, because that panel is still empty when the second check runs.
            if (MyResourceDownLoadList.Children.Count == 0)
            {
                MyResourceFinishList.Children.Add(Class_BGDLManageObject.ODLUIManageObject.ResourcePackFinishList);
            }
            if (MyResourceDownLoadList.Children.Count == 0)
            {
                MyResourceDownLoadList.Children.Add(Class_BGDLManageObject.ODLUIManageObject.ResourcePackDownLoadList);
            }
        }

        /// <summary>
        /// 显示已完成资料包列表
        /// </summary>
        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            // c1/c2 visibility and the tab selection are switched together so the shown panel
            // matches the selected tab.
            c2.Visibility = Visibility.Collapsed;
            c1.Visibility = Visibility.Visible;
            tabFinish.IsSelected = true;
        }

        /// <summary>
        /// 显示正在下载资料包列表
        /// </summary>
        private void btnDownLoad_Click(object sender, RoutedEventArgs e)
        {
            c1.Visibility = Visibility.Collapsed;
            c2.Visibility = Visibility.Visible;
            tabDownLoad.IsSelected = true;
        }

        /// <summary>
        /// 暂停处理
        /// </summary>
        private void btnstop_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless ExistsResourcePackISDLStatus(true) reports true. When it
            // does, the buttons are swapped and every pack is set to not downloading.
            if (Class_BGDLManage.ExistsResourcePackISDLStatus(true))
            {
                btnstop.Visibility = Visibility.Collapsed;
                btnstart.Visibility = Visibility.Visible;
                Class_BGDLManage.EditResourcePackDLStatus(false);
            }
        }

        /// <summary>
        /// 开始处理
        /// </summary>
        private void btnstart_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors btnstop_Click: only when a pack is found with status false do the
            // buttons swap and downloading switch on.
            if (Class_BGDLManage.ExistsResourcePackISDLStatus(false))
            {
                btnstop.Visibility = Visibility.Visible;
                btnstart.Visibility = Visibility.Collapsed;
                Class_BGDLManage.EditResourcePackDLStatus(true);
            }
        }
    }
}
