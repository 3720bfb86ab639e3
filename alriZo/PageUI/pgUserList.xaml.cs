/*
 * Page that lists users and their files in a tree, with optional keyword search. Load(bool) only
 * sets a flag, and the Loaded handler reads it to decide whether to reload alriZoList.UserList
 * before binding its nodes. Node clicks record the selected node and switch between the two add
 * buttons. The add-file handler then uses that node to pick an import dialog and decide which
 * lists to save.
 */
using System.Threading;
using System.Windows;

using alriZo.Common;
using alriZo.Common.Enums;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.List;
using alriZo.WindowUI;

namespace alriZo.PageUI
{
    /// <summary>
    /// 用户管理页面
    /// </summary>
    public partial class pgUserList
    {
        /// <summary>
        /// Set by Load and read on the next Loaded. It is cleared only when there are no keywords.
        /// </summary>
        private bool _reLoad = false;
        private Class_Node _selectedNode = null;
        private string _keyWords = string.Empty;

        /// <summary>
        /// 初始化用户管理页面
        /// </summary>
        public pgUserList()
            : base(UIListTypeEnum.UIType.ListUser)
        {
            InitializeComponent();

            _keyWords = string.Empty;
            NodeClicked += Node_Clicked;
        }

        /// <summary>
        /// 初始化用户管理页面
        /// </summary>
        /// <param name="keyWords">搜索关键字</param>
        public pgUserList(string keyWords):
            this()
        {
            _keyWords = keyWords;
        }

        /// <summary>
        /// 设置是否重新加载用户管理数据列表
        /// </summary>
        /// <param name="reLoad"></param>
        public void Load(bool reLoad)
        {
            _reLoad = reLoad;
        }

        
        /// <summary>
        /// 搜索文件名
        /// </summary>
        private void LocalSearch(object keyWords)
        {
            // The parameter is an object so the method can be started as a
            // ParameterizedThreadStart with the keywords as state.
            LocalStore_Search(keyWords as string);
        }

        /// <summary>
        /// 加载并初始化用户管理数据列表（重新加载）
        /// </summary>
        private void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (_reLoad)
            {
                alriZoList.UserList.Load();
            }

            InitData(alriZoList.UserList.Nodes);

            if (_keyWords == string.Empty)
            {
                _reLoad = false;
            }
            else
            {
                // The search runs on a new thread so Loaded returns without waiting. _reLoad stays
                // true on this path: after Load(true) with keywords "abc", every later Loaded
                // reloads the list again.
                new Thread(LocalSearch).Start(_keyWords);
            }
        }

        /// <summary>
        /// 按钮添加文件处理操作
        /// </summary>
        private void btnAddFile_Click(object sender, RoutedEventArgs e)
        {
            if (_treeView.SelectedItem != null)
            {
                // _selectedNode is the one Node_Clicked recorded. Store nodes use the local import
                // dialog, and other nodes use the user import dialog.
                if (_selectedNode.IsShowStore)
                {
                    winLocalImport win = new winLocalImport();

                    // ShowDialog returns a nullable bool, and the lists are saved only when the
                    // dialog result is true.
                    if (win.ShowDialog().Value)
                    {
                        alriZoList.GeneralList.Save();
                        alriZoList.LocalStore.Save();
                    }
                }
                else
                {
                    winUserImport win = new winUserImport(_selectedNode);

                    if (win.ShowDialog().Value)
                    {
                        alriZoList.UserList.Save();
                    }
                }
            }
            else
            {
                Class_Message.ShowDialog("请选择添加文件的节点！", CustomMsgEnum.MsgBtn.BtnOk);
                _treeView.Focus();
            }

        }

        /// <summary>
        /// 文档树选择节点操作事件处理
        /// </summary>
        private void Node_Clicked(object sender)
        {
            if (sender != null)
            {
                _selectedNode = sender as Class_Node;
                // The two buttons are mutually exclusive: store nodes show Add File, and other
                // nodes show Add User.
                btnUserAdd.Visibility = _selectedNode.IsShowStore ? Visibility.Collapsed : Visibility.Visible;
                btnAddFile.Visibility = _selectedNode.IsShowStore ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                // A null sender clears the selection UI by hiding both buttons.
                btnUserAdd.Visibility = Visibility.Collapsed;
                btnAddFile.Visibility = Visibility.Collapsed;
            }
        }
    }
}
