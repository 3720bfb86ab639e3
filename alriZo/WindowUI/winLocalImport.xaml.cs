/*
 * A dialog for importing local files: a tree of logical drives, a list of a folder's contents or
 * of search results, and buttons to browse, search, play and import. Selecting a tree node lists
 * its sub-items. Enter, Return and double-click walk down and back up using _currentFolder,
 * _lastFolder and _levelDepth. Searching passes a filter pattern and a path to Class_LocalSearch,
 * which reports back through two callbacks that are marshalled to the UI thread. Importing wraps
 * the selected file entries as Class_File, adds them to the general list and sets DialogResult to
 * true.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using alriZo.ViewModel.Local.Computer;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.List;
using alriZo.Common;
using alriZo.Common.Enums;
using alriZo.Common.Security;
using System.Collections;

namespace alriZo.WindowUI
{
    /// <summary>
    /// 本地导入的处理过程
    /// </summary>
    public partial class winLocalImport : BaseWinSmall
    {
        /// <summary>
        /// 进行检索的变量
        /// </summary>
        private Class_LocalSearch search = null;
        /// <summary>
        /// 计算机检索的变量
        /// </summary>
        private Class_Computer computer = null;
        /// <summary>
        /// The folder most recently entered; Return lists the contents of its parent.
        /// </summary>
        private Class_Computer _lastFolder = null;
        private Class_Computer _currentFolder = null;
        /// <summary>
        /// Counts how many Enter steps the list is below the tree-selected node. Example: select a
        /// drive and enter A, then B; depth is 2. Return lists A and gives depth 1, and a second
        /// Return lists the drive and gives depth 0.
        /// </summary>
        private int _levelDepth = 0;
        /// <summary>
        /// 本地导入发生检索的处理过程
        /// </summary>
        public winLocalImport()
        {
            InitializeComponent();
            this.search = new Class_LocalSearch();
            this.computer = new Class_Computer();
            // The filter's selected value is later read as a '|'-separated list of file types.
            this.cbSearchFilter.ItemsSource = alriZoList.FilterList.FileFilter;
            LoadLogicDrive();
        }

        #region Window_Closing
        /// <summary>
        /// 窗口关闭
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.listView.Style != null) this.listView.Style = null;
        }
        #endregion

        #region 搜索到的文件列表
        #region btnSelectAll_Click
        /// <summary>
        /// 全选
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.listView.Items)
            {
                // Only file entries are marked and selected; folders are explicitly marked
                // unselected, so import never receives a folder from this button.
                if ((item as Class_Computer).FSOType == FileTypeEnum.FileSystemObjectType.File)
                {
                    (item as Class_Computer).IsSelected = true;
                    this.listView.SelectedItems.Add(item);
                }
                else (item as Class_Computer).IsSelected = false;
            }
        }
        #endregion

        #region btnUnselectAll_Click
        /// <summary>
        /// 全部不选
        /// </summary>
        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            this.listView.UnselectAll();
        }
        #endregion   
        #endregion

        #region 检索文件
        /// <summary>
        /// btnLocalSearch_Click
        /// </summary>
        private void btnLocalSearch_Click(object sender, RoutedEventArgs e)
        {
            if (this.treeView.SelectedValue == null)
            {
                // The folder is checked before the file type, so only the first missing input is
                // reported.
                Class_Message.ShowDialog("请选择搜索目录！", this.Title, CustomMsgEnum.MsgBtn.btnOk);
            }
            else if (this.cbSearchFilter.Text.Trim() == "")
            {
                Class_Message.ShowDialog("请选择搜索文件类型！", this.Title, CustomMsgEnum.MsgBtn.btnOk);
                this.cbSearchFilter.Focus();
            }
            else
            {
                // Any running search is stopped and the list emptied before new results start to
                // arrive.
                ClearData();
                Class_Computer driver = this.treeView.SelectedItem as Class_Computer;
                string searchPath = driver.NodePath;
                string searchFileType = this.cbSearchFilter.SelectedValue.ToString().Trim();
                // The callbacks must be set before StartSearch, because the search reports
                // progress and results through them.
                this.search.UpdatePath = UpdateLabel;
                this.search.UpdateResult = UpdateResult;
                try
                {
                    System.GC.Collect();
                    StartSearch(searchFileType, searchPath);
                }
                catch
                {
                    // A failure to start is only logged under code LI003; the user gets no
                    // message.
                    Class_Exception.SaveException("LI003", 0, System.DateTime.Now, "[btnSearch_Click]本地导入资源搜索发生错误");
                }
            }
        }
        #endregion

        #region 停止检索文件
        /// <summary>
        /// btnStopSearch_Click
        /// </summary>
        private void btnStopSearch_Click(object sender, RoutedEventArgs e)
        {
            StopSearch();
        }
        #endregion

        #region treeView_Selected
        /// <summary>
        /// treeView_Selected
        /// </summary>
        private void treeView_Selected(object sender, RoutedEventArgs e)
        {
            // A new tree selection resets the browsing state: depth goes back to 0 and Enter and
            // Return are disabled until the user browses again.
            this._levelDepth = 0;
            this.btnEnter.IsEnabled = false;
            this.btnReturn.IsEnabled = false;
            this._lastFolder = null;
            this._currentFolder = null;
            System.Windows.Controls.TreeViewItem t = e.OriginalSource as System.Windows.Controls.TreeViewItem;
            if (t.DataContext != null)
            {
                ClearData();
                Class_Computer driver = t.DataContext as Class_Computer;
                // Only drives and folders list sub-items; any other node leaves the list empty
                // after ClearData.
                if (driver.FSOType == FileTypeEnum.FileSystemObjectType.Drive || driver.FSOType == FileTypeEnum.FileSystemObjectType.Folder)
                {
                    this.listView.ItemsSource = this.computer.GetSubItems(driver, true);
                }
            }
        }
        #endregion

        #region listView_SelectionChanged
        private void listView_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Enter is enabled only when exactly one item is selected and it is a folder; that
            // folder becomes the target of Folder_Enter.
            if (this.listView.SelectedItems.Count == 1)
            {
                Class_Computer data = (sender as System.Windows.Controls.ListView).SelectedItem as Class_Computer;
                if (data.FSOType == FileTypeEnum.FileSystemObjectType.Folder)
                {
                    this._currentFolder = data;
                    this.btnEnter.IsEnabled = true;
                }
                else this.btnEnter.IsEnabled = false;
            }
            else this.btnEnter.IsEnabled = false;
        }
        #endregion

        #region btnEnter_Click
        /// <summary>
        /// 进入文件夹
        /// </summary>
        private void btnEnter_Click(object sender, RoutedEventArgs e)
        {
            Folder_Enter();
        }
        #endregion

        #region btnReturn_Click
        /// <summary>
        /// 返回文件夹
        /// </summary>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            Folder_Return();
        }
        #endregion

        #region listView_MouseDoubleClick
        /// <summary>
        /// 双击播放文件
        /// </summary>
        private void listView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            object o = ((FrameworkElement)e.OriginalSource).DataContext;
            // Clicks on elements that have no data context are ignored.
            if (o == null) return;

            Class_Computer data = o as Class_Computer;
            // Files are played; any other entry is treated as a folder and entered, which moves
            // one level deeper just as the Enter button does.
            if (data.FSOType == FileTypeEnum.FileSystemObjectType.File)
            {
                Class_PlayFile.PlayFile(data);
            }
            else
            {
                _currentFolder = data;
                Folder_Enter();
            }
        }
        #endregion

        #region btnImport_Click
        /// <summary>
        /// 导入
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // The whole selection is passed on; AddResource drops entries that are not files.
            if (this.listView.SelectedItems.Count > 0)
            {
                AddResource(this.listView.SelectedItems);
            }
        }
        #endregion

        #region 公共函数
        /// <summary>
        /// 初始化
        /// </summary>
        private void ClearData()
        {
            // The list is used in two ways: browsing binds ItemsSource, and search adds to Items.
            // WPF does not allow Items to be changed while ItemsSource is set, so the binding is
            // cleared first.
            if (this.search.Running) this.search.StopSearch();
            if (this.listView.Items.Count > 0 || listView.ItemsSource != null)
            {
                if (listView.ItemsSource != null) listView.ItemsSource = null;
                if (listView.Items.Count > 0) listView.Items.Clear();
            }
        }
        /// <summary>
        /// 载入逻辑驱动
        /// </summary>
        private void LoadLogicDrive()
        {
            if (this.treeView.Items.Count > 0) this.treeView.Items.Clear();
            this.computer = new Class_Computer();
            // The tree is rebuilt from the Children of a new local-drive root, so it reflects the
            // drives present at this moment.
            this.treeView.ItemsSource = this.computer.GetLocalDriver().Children;
        }
        /// <summary>
        /// 开始检索
        /// </summary>
        private void StartSearch(string searchFileType, string searchPath)
        {
            btnLocalSearch.Visibility = System.Windows.Visibility.Hidden;
            btnStopSearch.Visibility = System.Windows.Visibility.Visible;
            // Empty entries are dropped, so a type string "x|y|" gives two types. The path is
            // split on ';' in the same way, so one NodePath can name several roots.
            string[] typeSplit = searchFileType.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            string[] pathSplit = searchPath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            this.search.StartSearch(typeSplit, pathSplit);
        }
        /// <summary>
        /// 停止检索
        /// </summary>
        private void StopSearch()
        {
            // Restores the search button. It runs from the stop button and again once the
            // completion status arrives.
            btnLocalSearch.Visibility = System.Windows.Visibility.Visible;
            btnStopSearch.Visibility = System.Windows.Visibility.Hidden;
            if (this.search.Running) this.search.StopSearch();
            System.GC.Collect();
        }
        #endregion



        #region UpdateLabel
        /// <summary>
        /// UpdateLabel
        /// </summary>
        private void UpdateLabel(string varSPath)
        {
            // Invoke blocks the search thread until the status text has been set on the UI thread.
            this.Dispatcher.Invoke(new Action(
                () =>
                {
                    this.tbStatus.Text = varSPath;
                }));
            // The status text "搜索完成！" (sent from the search thread) is also the completion
            // signal; the buttons are reset on the UI thread once the search thread has returned.
            if (varSPath.Equals("搜索完成！")) this.Dispatcher.BeginInvoke(new Action(StopSearch));
        }
        #endregion

        #region UpdateResult
        /// <summary>
        /// UpdateResult
        /// </summary>
        private void UpdateResult(string varItem)
        {
            this.Dispatcher.Invoke(new Action(
                () =>
                {
                    // Each hit is added as its own file entry, one at a time, on the UI thread.
                    this.listView.Items.Add(new Class_Computer(varItem, FileTypeEnum.FileSystemObjectType.File));
                }));
        }
        #endregion

        #region 文件夹进入与返回
        /// <summary>
        /// 进入文件夹
        /// </summary>
        private void Folder_Enter()
        {
            // The depth is raised and _lastFolder is set after the listing, so Return can later
            // step back to this folder's parent.
            this.listView.ItemsSource = this.computer.GetSubItems(this._currentFolder, true);
            this._levelDepth++;
            this._lastFolder = this._currentFolder;
            this.btnReturn.IsEnabled = true;
        }
        /// <summary>
        /// 返回文件夹
        /// </summary>
        private void Folder_Return()
        {
            // At depth 0 the list already shows the tree-selected node, so Return does nothing.
            if (this._levelDepth > 0)
            {
                Class_Computer folder = this._lastFolder;
                this.listView.ItemsSource = this.computer.GetSubItems(folder.ParentNode, true);
                this._levelDepth--;
                if (this._levelDepth > 0)
                {
                    this.btnReturn.IsEnabled = true;
                    // Stepping up one level makes the parent the new _lastFolder, so the next
                    // Return goes one level higher again.
                    this._lastFolder = folder.ParentNode;
                }
                else
                {
                    this.btnReturn.IsEnabled = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// 本地导入单文件资源时传递过来的数据
        /// </summary>
        /// <param name="file">Class_Computer</param>
        public void AddResource(Class_Computer file)
        {
            Class_File wrapper = new Class_File(file);
            alriZoList.GeneralList.AddFiles(wrapper);
            Class_Message.ShowDialog(string.Format("成功添加[{0}]个资源", 1), CustomMsgEnum.MsgBtn.btnOk);
            // Setting DialogResult closes the dialog and reports success to the caller.
            this.DialogResult = true;
        }
        /// <summary>
        /// 本地导入批量资源时传递过来的数据
        /// </summary>
        /// <param name="fileCollection">IList</param>
        public void AddResource(IList fileCollection)
        {
            List<Class_File> wrapper = new List<Class_File>();
            foreach (var item in fileCollection)
            {
                if ((item as Class_Computer).FSOType == FileTypeEnum.FileSystemObjectType.File)
                    wrapper.Add(new Class_File(item as Class_Computer));
            }
            // When the selection holds no files, no message is shown and the dialog stays open.
            if (wrapper.Count > 0)
            {
                alriZoList.GeneralList.AddFiles(wrapper);
                Class_Message.ShowDialog(string.Format("成功添加[{0}]个资源", wrapper.Count), CustomMsgEnum.MsgBtn.btnOk);
                this.DialogResult = true; ;
            }
        }


    }
}
