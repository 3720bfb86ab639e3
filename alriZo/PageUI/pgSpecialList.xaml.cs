/*
 * Page showing the course tree built from alriZoList.SpecialList.Nodes and, when opened for course
 * 1, letting the user export a selected course node or import zip packages. Calling Load(true)
 * before the page loads makes the next Loaded event reread the list first. Import is gated by the
 * shared Class_UpVer.isclosestate flag, which is cleared here and set back by winWait when its
 * background work reports back; after the modal wait window closes, the lists are reloaded and the
 * tree is rebuilt.
 */
using alriZo.Common;
using alriZo.ViewModel.Local.Data;
using alriZo.WindowUI;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using alriZo.Common.Enums;
using alriZo.ViewModel.Local.List;
using System.Windows.Forms;

namespace alriZo.PageUI
{
    /// <summary>
    /// 课程播放页
    /// </summary>
    public partial class pgSpecialList : PageBase
    {
        private bool _reLoad = false;
        private int _courseID = 0;

        #region 构造函数

        public pgSpecialList()
            : base(UIListTypeEnum.UIType.Special)
        {
            this.InitializeComponent();
        }

        public pgSpecialList(int courseID):this()
        {
            this._courseID = courseID;
            // Import and export buttons are shown only for course ID 1; the parameterless
            // constructor leaves them as the XAML sets them.
            this.btnImport.Visibility = (_courseID == 1) ? Visibility.Visible : Visibility.Collapsed;
            this.btnExport.Visibility = (_courseID == 1) ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Load(bool reLoad)
        {
            this._reLoad = reLoad;
        }

        #endregion

        /// <summary>
        /// 方法摘要：页面加载时，建立资源树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (_reLoad)
            {
                alriZoList.SpecialList.Load();
            }

            this.InitData(alriZoList.SpecialList.Nodes, this._courseID);
            // Clearing the flag means later Loaded events reuse the list already in memory until
            // Load(true) is called again.
            this._reLoad = false;
        }

        /// <summary>
        /// 方法描述：批量导出文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (!this._treeView.HasItems)
            {
                Class_Message.ShowDialog("没有发现课程资源！请先下载或导入");   
                return;
            }

            if (this._treeView.SelectedItem == null)
            {
                Class_Message.ShowDialog("请选中要导出的课程节点！");
                return;
            }

            Class_Node node = this._treeView.SelectedItem as Class_Node;
            // Export needs a node with CanRefresh set; the checks run in order: empty tree, then
            // no selection, then a node that is not a course.
            if (!node.CanRefresh)
            {
                Class_Message.ShowDialog("选中的节点不是课程节点！请选择课程节点"); 
                return;
            }

            winProductExport ins = new winProductExport();
            ins.CourseNode = this._treeView.SelectedItem as Class_Node;
            ins.ShowDialog();
        }

        /// <summary>
        /// 方法描述：导入解压包
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.DefaultExt = ".zip";
            dlg.Multiselect = true;
            string[] fileNames = null;
            // Cancel leaves the tree untouched; after OK the list is reloaded and the tree rebuilt
            // whether or not an import actually ran.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                fileNames = dlg.FileNames;
                // False means another import is still running; it is set false here before the
                // wait window starts its work.
                if (ViewModel.Class_UpVer.isclosestate)
                {
                    ViewModel.Class_UpVer.isclosestate = false;
                    winWait win = new winWait(fileNames.ToList());
                    win.Closed += new EventHandler(wait_Closed);
                    // ShowDialog blocks, so wait_Closed has already run alriZoList.Load before the
                    // reload below.
                    win.ShowDialog();
                }
                else
                {
                    Class_Message.ShowDialog("请等待，其他文件正在导入中！！！");
                }
                alriZoList.SpecialList.Load();
                this.InitData(alriZoList.SpecialList.Nodes, this._courseID);
                this._reLoad = false;
            }
        }

        private void wait_Closed(object sender, EventArgs e)
        {
            alriZoList.Load();  
        }
    }
}
