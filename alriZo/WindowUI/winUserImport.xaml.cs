/*
 * Dialog that adds library files to a user-made category node. It lists everything in the local
 * store. On OK it clones each selected file, skips clones already in the category, and marks the
 * rest unselected and removable with the category's file list as parent. It then closes with
 * DialogResult true.
 */
using System.Windows;

using alriZo.Common;
using alriZo.Common.Enums;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.List;

namespace alriZo.WindowUI
{
    /// <summary>
    /// 自建分类添加资源：从资源库中选择文件加入分类（加入的是副本，移除时不影响资源库）
    /// </summary>
    public partial class winUserImport : Window
    {
        private Class_Node _node = null;

        /// <summary>
        /// 为分类添加资源
        /// </summary>
        /// <param name="node">自建分类节点</param>
        public winUserImport(Class_Node node)
        {
            InitializeComponent();
            _node = node;
            this.txtNode.Text = "添加到分类：" + node.NodeName;
            this.listFiles.ItemsSource = alriZoList.LocalStore.GetStoreData();
        }

        /// <summary>
        /// 把选中的文件加入分类，已在分类中的不重复加入
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.listFiles.SelectedItems.Count == 0)
            {
                Class_Message.ShowDialog("请选择要添加的资源！", CustomMsgEnum.MsgBtn.BtnOk);
                return;
            }

            foreach (Class_File file in this.listFiles.SelectedItems)
            {
                // The clone is what enters the category, so the flags set below stay off the
                // library entry. Whether a clone counts as already present depends on how
                // Class_File defines equality for Contains.
                Class_File item = (Class_File)file.Clone();
                if (_node.Files.Contains(item)) continue;
                item.IsSelected = false;
                item.CanRemovable = true;
                item.FileParent = _node.Files;
                _node.Files.Add(item);
            }
            // Setting DialogResult closes the window and makes ShowDialog return true. The
            // no-selection path above returns early and keeps the dialog open.
            DialogResult = true;
        }
    }
}
