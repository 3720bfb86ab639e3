/*
 * Edits the name of a tree node in a small dialog, either adding a child under the given node or
 * renaming that node, as chosen by addNew. The Enter key and the confirm button both lead to
 * ConfirmResult. It rejects blank or clashing names, and otherwise applies the change and sets
 * DialogResult true so the caller knows something changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using alriZo.Common;
using alriZo.ViewModel.Local;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.Entity;

namespace alriZo.WindowUI
{
    /// <summary>
    /// winNodeEditor.xaml 的交互逻辑
    /// </summary>
    public partial class winNodeEditor : BaseWinSmall
    {
        private Class_Node _node = null;
        private bool _addNew = false;
        private string _name = string.Empty;
        public winNodeEditor(Class_Node node, bool addNew)
        {
            InitializeComponent();
            _node = node;
            _addNew = addNew;
            // In add mode the box starts empty; in rename mode it holds the current name, with the
            // caret at its end.
            if (!addNew)
                _name = node.NodeName;

            tbName.Text = _name;
            tbName.SelectionStart = tbName.Text.Length;
            tbName.Focus();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            ConfirmResult();
        }

        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                ConfirmResult();
            else if (e.Key == Key.Escape)
                DialogResult = false;
        }

        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit hides the duplicate-name warning that ConfirmResult may have shown.
            spError.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 检查输入
        /// </summary>
        /// <returns></returns>
        private void ConfirmResult()
        {
            // A blank or whitespace-only name only returns focus to the box; no message is shown
            // and the dialog stays open.
            if (tbName.Text.Trim() == "")
            {
                tbName.Focus();
            }
            else
            {
                // The trimmed name is the one checked for a clash and the one stored, so
                // surrounding spaces never reach the node.
                string nodeName = tbName.Text.Trim();
                // 新建时与子分类比较，重命名时与同级分类比较
                if ((_addNew ? _node.Nodes : _node.Parent)[nodeName] != null)
                {
                    spError.Visibility = Visibility.Visible;
                    tbName.SelectAll();
                    tbName.SelectionStart = tbName.Text.Trim().Length;
                    tbName.Focus();
                }
                else
                {
                    spError.Visibility = Visibility.Collapsed;
                    if (_addNew)
                        AddNode(_node, nodeName);
                    else
                        RenameNode(_node, nodeName);
                }
            }
            
        }

        /// <summary>
        /// 新建节点
        /// </summary>
        private void AddNode(Class_Node node, string nodeName)
        {
            Class_Node item = new Class_Node();
            // The new ID comes from the current time in ticks. Parent is set to the collection
            // holding the node, which is what ConfirmResult searches for siblings when renaming.
            item.NodeID = DateTime.Now.Ticks;
            item.NodeName = nodeName;
            item.Parent = node.Nodes;
            item.ParentID = node.NodeID;
            item.CanRefresh = false;
            item.CanRemove = true;
            item.CanRename = true;
            node.Nodes.Add(item);
            // Expanding the parent lets the new child show once the dialog closes.
            node.IsExpanded = true;
            DialogResult = true;
        }

        private void RenameNode(Class_Node node, string newName)
        {
            node.NodeName = newName;
            DialogResult = true;
        }
    }
}
