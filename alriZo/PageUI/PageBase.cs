using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using alriZo.Common;
using alriZo.Common.Enums;
using alriZo.ViewModel.Converts;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.Entity;
using alriZo.ViewModel.Local.List;
using alriZo.WindowUI;

namespace alriZo.PageUI
{
    /// <summary>
    /// 资源列表页基类：左侧节点树，右侧所选节点（或产品文件夹、搜索结果）的资源列表，
    /// 上方是派生页面在 XAML 中定义的工具按钮
    /// </summary>
    public class PageBase : Page
    {
        /// <summary>
        /// 节点点击事件，sender 为点击的 Class_Node，没有选中节点时为 null
        /// </summary>
        public delegate void NodeClickedEventHandler(object sender);

        /// <summary>
        /// 节点点击
        /// </summary>
        public event NodeClickedEventHandler NodeClicked;

        /// <summary>
        /// 节点树
        /// </summary>
        protected TreeView _treeView;

        /// <summary>
        /// 资源列表
        /// </summary>
        private ListView _listView;

        private UIListTypeEnum.UIType _uiType;
        private ContentControl _toolBar;
        private DockPanel _layout;
        /// <summary>
        /// Loaded fires again each time the page re-enters the visual tree. Without this flag the
        /// second pass would move _layout into its own toolbar.
        /// </summary>
        private bool _layoutDone = false;

        /// <summary>
        /// 课程ID与课程节点ID（专题列表的第一级节点，即 SpecialList.Load 按权限刷新的 8001、8011）
        /// </summary>
        private static readonly long[] COURSE_NODE = { 0, 8001, 8011 };

        /// <summary>
        /// 初始化页面：建立节点树与资源列表
        /// </summary>
        /// <param name="type">页面类型</param>
        public PageBase(UIListTypeEnum.UIType type)
        {
            _uiType = type;

            _treeView = new TreeView();
            _treeView.Width = 220;
            // Child nodes come from Nodes and the label from NodeName. Only Class_Node items get
            // this template.
            HierarchicalDataTemplate nodeTemplate = new HierarchicalDataTemplate(typeof(Class_Node));
            nodeTemplate.ItemsSource = new Binding("Nodes");
            FrameworkElementFactory nodeText = new FrameworkElementFactory(typeof(TextBlock));
            nodeText.SetBinding(TextBlock.TextProperty, new Binding("NodeName"));
            nodeTemplate.VisualTree = nodeText;
            _treeView.ItemTemplate = nodeTemplate;
            Style nodeStyle = new Style(typeof(TreeViewItem));
            // TwoWay, so expanding in the UI writes back to the node, and setting IsExpanded in
            // code expands the item.
            nodeStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay }));
            _treeView.ItemContainerStyle = nodeStyle;
            _treeView.SelectedItemChanged += TreeView_SelectedItemChanged;
            // 自建分类页可以新建、重命名分类；专题页可以刷新课程节点
            if (_uiType == UIListTypeEnum.UIType.ListUser)
                _treeView.ContextMenu = CreateNodeMenu();
            else if (_uiType == UIListTypeEnum.UIType.Special)
                _treeView.ContextMenu = CreateRefreshMenu();

            _listView = new ListView();
            GridView view = new GridView();
            view.Columns.Add(new GridViewColumn { Header = "名称", Width = 260, DisplayMemberBinding = new Binding("ItemName") });
            view.Columns.Add(new GridViewColumn { Header = "类型", DisplayMemberBinding = new Binding("ItemType") });
            view.Columns.Add(new GridViewColumn { Header = "版本", DisplayMemberBinding = new Binding("ItemEdition") });
            view.Columns.Add(new GridViewColumn { Header = "状态", DisplayMemberBinding = new Binding("ItemState") });
            view.Columns.Add(new GridViewColumn { Header = "操作", CellTemplate = CreateActionTemplate() });
            _listView.View = view;
            Style itemStyle = new Style(typeof(ListViewItem));
            // TwoWay keeps each item's IsSelected in step with the list selection.
            itemStyle.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            _listView.ItemContainerStyle = itemStyle;
            // Catches Click bubbling up from the buttons in the action column. ItemButton_Click
            // tells them apart by Tag.
            _listView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ItemButton_Click));
            _listView.MouseDoubleClick += ListView_MouseDoubleClick;

            // The order matters: the DockPanel's last child fills the remaining space, so
            // _listView must be added after the toolbar and tree.
            _toolBar = new ContentControl();
            _layout = new DockPanel();
            DockPanel.SetDock(_toolBar, Dock.Top);
            DockPanel.SetDock(_treeView, Dock.Left);
            _layout.Children.Add(_toolBar);
            _layout.Children.Add(_treeView);
            _layout.Children.Add(_listView);

            // The derived page's InitializeComponent runs after this constructor, so its XAML
            // content only exists once Loaded fires.
            Loaded += PageBase_LayoutLoaded;
        }

        /// <summary>
        /// 派生页面的 XAML 内容（工具按钮）放到上方，页面内容换成树与列表
        /// </summary>
        private void PageBase_LayoutLoaded(object sender, RoutedEventArgs e)
        {
            if (_layoutDone) return;
            _layoutDone = true;
            // This is the derived page's XAML content, or null if it defines none.
            object tools = Content;
            Content = _layout;
            _toolBar.Content = tools;
        }

        #region 数据

        /// <summary>
        /// 显示节点树
        /// </summary>
        /// <param name="nodes">列表的节点</param>
        public void InitData(Class_NodeList nodes)
        {
            _treeView.ItemsSource = nodes;
            // Clears the list so items from the previous node do not stay visible.
            _listView.ItemsSource = null;
        }

        /// <summary>
        /// 只显示一门课程（1 思维课程，2 九段星课程）的课程节点
        /// </summary>
        /// <param name="nodes">专题列表的节点</param>
        /// <param name="courseID">课程ID</param>
        public void InitData(Class_NodeList nodes, int courseID)
        {
            // courseID 1 gives node 8001 and 2 gives 8011. Any value outside 0..2 throws
            // IndexOutOfRangeException.
            long courseNode = COURSE_NODE[courseID];
            // 视图随列表更新：服务器的课程节点在页面显示后才加入时也按课程筛选
            ListCollectionView view = new ListCollectionView(nodes);
            // Filters only the top-level nodes, and every item must be a Class_Node. Child nodes
            // come unfiltered through Nodes.
            view.Filter = node => ((Class_Node)node).NodeID == courseNode;
            _treeView.ItemsSource = view;
            _listView.ItemsSource = null;
        }

        /// <summary>
        /// 在资源库中搜索（可在工作线程调用），结果显示在资源列表
        /// </summary>
        /// <param name="keyWords">关键字</param>
        public void LocalStore_Search(string keyWords)
        {
            // The search runs on the calling thread. Only the ItemsSource assignment is marshalled
            // to the UI thread, and the caller waits for it.
            Class_FileList files = alriZoList.LocalStore.SearchStore(keyWords);
            Dispatcher.Invoke(new Action(() =>
            {
                _listView.ItemsSource = files;
            }));
        }

        /// <summary>
        /// 显示节点下的产品文件夹与文件；资源库节点显示整个资源库
        /// </summary>
        private void ShowNode(Class_Node node)
        {
            // node must not be null. TreeView_SelectedItemChanged checks for that.
            if (node.IsShowStore)
                _listView.ItemsSource = alriZoList.LocalStore.GetStoreData();
            else
                ShowItems(node.Folders, node.Files);
        }

        /// <summary>
        /// 显示产品文件夹内的文件夹与文件
        /// </summary>
        private void ShowFolder(object param)
        {
            // param must be a Class_Folder, otherwise folder is null and the next line throws.
            Class_Folder folder = param as Class_Folder;
            ShowItems(folder.Folders, folder.Files);
        }

        private void ShowItems(Class_FolderList folders, Class_FileList files)
        {
            // Folders are listed before files in one list. Each CollectionContainer follows
            // changes to its own source.
            CompositeCollection items = new CompositeCollection();
            items.Add(new CollectionContainer { Collection = folders });
            items.Add(new CollectionContainer { Collection = files });
            _listView.ItemsSource = items;
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedItem can be null, for example after the tree's ItemsSource is replaced. The
            // list is then left as it is, but NodeClicked is still raised with null.
            Class_Node node = _treeView.SelectedItem as Class_Node;
            if (node != null)
                ShowNode(node);
            if (NodeClicked != null)
                NodeClicked(node);
        }

        #endregion

        #region 资源操作

        /// <summary>
        /// 操作列：主操作（下载/更新/展开，编辑/更新/详细）、删除、移除
        /// </summary>
        private DataTemplate CreateActionTemplate()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            FrameworkElementFactory action = new FrameworkElementFactory(typeof(Button));
            // The Tag strings must match the cases in ItemButton_Click.
            action.SetValue(FrameworkElement.TagProperty, "action");
            MultiBinding actionText = new MultiBinding { Converter = new Class_StatusToStringConvert() };
            // The empty Binding passes the item itself. The two extra bindings make the text
            // re-evaluate when CanDownable or CanUpdatable changes.
            actionText.Bindings.Add(new Binding());
            actionText.Bindings.Add(new Binding("CanDownable"));
            actionText.Bindings.Add(new Binding("CanUpdatable"));
            action.SetBinding(ContentControl.ContentProperty, actionText);
            panel.AppendChild(action);

            FrameworkElementFactory delete = new FrameworkElementFactory(typeof(Button));
            delete.SetValue(FrameworkElement.TagProperty, "delete");
            delete.SetValue(ContentControl.ContentProperty, "删除");
            delete.SetBinding(UIElement.IsEnabledProperty, new Binding("CanDeletable"));
            panel.AppendChild(delete);

            FrameworkElementFactory remove = new FrameworkElementFactory(typeof(Button));
            remove.SetValue(FrameworkElement.TagProperty, "remove");
            remove.SetValue(ContentControl.ContentProperty, "移除");
            remove.SetBinding(UIElement.IsEnabledProperty, new Binding("CanRemovable"));
            panel.AppendChild(remove);

            return new DataTemplate { VisualTree = panel };
        }

        private void ItemButton_Click(object sender, RoutedEventArgs e)
        {
            // sender is the ListView, so the clicked button comes from OriginalSource. Clicks from
            // other ButtonBase types, or from untagged buttons, do nothing.
            Button button = e.OriginalSource as Button;
            if (button == null) return;
            // The switch assumes every tagged button sits in a row whose DataContext is an
            // ItemBase.
            ItemBase item = button.DataContext as ItemBase;
            switch (button.Tag as string)
            {
                case "action":
                    ItemAction(item);
                    break;
                case "delete":
                    if (Class_Message.ShowDialog(string.Format("确定要删除“{0}”吗？", item.ItemName), CustomMsgEnum.MsgBtn.OKCancel) == CustomMsgEnum.MsgResult.OK)
                        ExecuteCommand(item.DeleteCommand, item);
                    break;
                case "remove":
                    ExecuteCommand(item.RemoveCommand, item);
                    break;
            }
        }

        /// <summary>
        /// 主操作：与 Class_StatusToStringConvert 显示的文字一致
        /// </summary>
        private void ItemAction(ItemBase item)
        {
            Class_Folder folder = item as Class_Folder;
            if (folder != null)
            {
                if (folder.CanDownable)
                    ExecuteCommand(folder.DownloadCommand, folder);
                else if (folder.CanUpdatable)
                    ExecuteCommand(folder.UpdateCommand, folder);
                else
                {
                    // Removing before adding keeps exactly one subscription, however often the
                    // action is clicked. The same applies to EditProperty and DetailProperty
                    // below.
                    folder.OpenProperty -= ShowFolder;
                    folder.OpenProperty += ShowFolder;
                    ExecuteCommand(folder.OpenCommand, folder);
                }
                return;
            }

            Class_File file = item as Class_File;
            // List items are assumed to be either Class_Folder or Class_File, and ItemType must
            // not be null.
            if (file.ItemType.Equals("普通", StringComparison.CurrentCultureIgnoreCase))
            {
                file.EditProperty -= File_Edit;
                file.EditProperty += File_Edit;
                ExecuteCommand(file.EditCommand, file);
            }
            else if (file.IsProfile && file.CanUpdatable)
                ExecuteCommand(file.UpdateCommand, file);
            else
            {
                file.DetailProperty -= File_Detail;
                file.DetailProperty += File_Detail;
                ExecuteCommand(file.DetailCommand, file);
            }
        }

        private void ExecuteCommand(ICommand command, ItemBase item)
        {
            // A command that cannot execute is skipped without any message.
            if (command.CanExecute(item))
                command.Execute(item);
        }

        /// <summary>
        /// 编辑文件属性，保存到综合列表、资源库与自建分类
        /// </summary>
        private void File_Edit(object param)
        {
            Class_File file = param as Class_File;
            winProductEdit win = new winProductEdit(file);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();

            // These updates and saves run whatever the edit dialog returned.
            alriZoList.GeneralList.ModifyItem(file);
            alriZoList.LocalStore.ModifyItem(file);
            alriZoList.GeneralList.Save();
            alriZoList.LocalStore.Save();
            alriZoList.UserList.Save();
        }

        /// <summary>
        /// 文件详情
        /// </summary>
        private void File_Detail(object param)
        {
            winProductEdit win = new winProductEdit(param as Class_File, true);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();
        }

        /// <summary>
        /// 双击：播放文件，展开产品文件夹
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts on the current selection, wherever in the list the double-click landed.
            Class_File file = _listView.SelectedItem as Class_File;
            if (file != null)
                Class_PlayFile.PlayFile(file);
            else if (_listView.SelectedItem is Class_Folder)
                ShowFolder(_listView.SelectedItem);
        }

        #endregion

        #region 分类节点

        private ContextMenu CreateNodeMenu()
        {
            MenuItem add = new MenuItem { Header = "新建分类" };
            MenuItem rename = new MenuItem { Header = "重命名" };
            add.Click += (s, e) => EditNode(true);
            rename.Click += (s, e) => EditNode(false);

            ContextMenu menu = new ContextMenu();
            menu.Items.Add(add);
            menu.Items.Add(rename);
            // 资源库节点下不建分类；只有可重命名的节点才可重命名
            menu.Opened += (s, e) =>
            {
                Class_Node node = _treeView.SelectedItem as Class_Node;
                add.IsEnabled = node != null && !node.IsShowStore;
                rename.IsEnabled = node != null && node.CanRename;
            };
            return menu;
        }

        /// <summary>
        /// 刷新：向服务器重新取所选课程节点的产品，取完后保存专题列表
        /// </summary>
        private ContextMenu CreateRefreshMenu()
        {
            MenuItem refresh = new MenuItem { Header = "刷新" };
            refresh.Click += (s, e) =>
            {
                alriZoList.SpecialList.RefreshResource(_treeView.SelectedItem as Class_Node);
                // RefreshResource 在界面线程以 Background 优先级运行，同优先级的保存排在它之后
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => alriZoList.SpecialList.Save()));
            };

            ContextMenu menu = new ContextMenu();
            menu.Items.Add(refresh);
            menu.Opened += (s, e) =>
            {
                Class_Node node = _treeView.SelectedItem as Class_Node;
                refresh.IsEnabled = node != null && node.CanRefresh;
            };
            return menu;
        }

        /// <summary>
        /// 新建子分类或重命名分类，保存自建分类列表
        /// </summary>
        private void EditNode(bool addNew)
        {
            winNodeEditor win = new winNodeEditor(_treeView.SelectedItem as Class_Node, addNew);
            win.Owner = Window.GetWindow(this);
            // Saves only when the dialog returns true.
            if (win.ShowDialog() == true)
                alriZoList.UserList.Save();
        }

        #endregion
    }
}
