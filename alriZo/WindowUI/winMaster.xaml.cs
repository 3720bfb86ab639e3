/*
 * Runs a mind-map editor window around the diagram control dgmMindView, with clsView holding the
 * shared node state: RootNode, an optional second parent OtherNode (null in a single-root map),
 * and CurrNode, the node that add, remove and Return act on. The constructors either build one
 * root, build two roots, or load a saved map from a path. Node click, selection, edit, delete and
 * mouse-up handlers keep the two roots in step and re-run DirectionArrange for each root, using
 * the layout direction stored in that root's Tag. Toolbar handlers pass colors, shapes, link
 * styles and backgrounds to clsView, and save the diagram either as XML or as a PNG image.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Media.Animation;
using alriZo.ViewModel;
using System.Windows.Shapes;
using s = MindFusion.Diagramming.Wpf;
using alriZo.Model;
using System.IO;
using Microsoft.Win32;
using System.Drawing.Imaging;
using alriZo.Common;
using alriZo.Base;
using alriZo.ViewModel.Local.List;
using alriZo.Common.Enums;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using alriZo.ViewModel.Local;

namespace alriZo.WindowUI
{
	/// <summary>
	/// winMaster.xaml 的交互逻辑
	/// </summary>
	public partial class winMaster : Window
	{
        #region <变量>

        /// <summary>
        /// Shared by every handler here; RootNode, OtherNode and CurrNode live on this object, and
        /// handlers test OtherNode for null to tell a one-root map from a two-root map.
        /// </summary>
        ClsMindView clsView = new ClsMindView();//视图ViewModel对象
        /// <summary>
        /// Supplies the node style used for new roots and keeps the last chosen layout directions:
        /// _TreeLayoutDirections for OtherNode and _TreeLayoutDirectionsY for RootNode.
        /// </summary>
        ClsViewSetting clsViewSetting = new ClsViewSetting();//设置关联ViewMode对象

        #endregion

        #region <构造函数>

        /// <summary>
        /// 窗体对象的构造函数
        /// </summary>
        public winMaster()
		{
			// Must run first in every constructor so that dgmMindView and the other named elements
			// exist before any node is created or loaded.
			this.InitializeComponent();
            FullScreenHelper.RepairWpfWindowFullScreenBehavior(this);
            // Default window: a single root node, with OtherNode left null.
            this.InitializeNode(dgmMindView, false);
		}

        /// <summary>
        /// Opens a saved map; no default nodes are built here, so the root references come only
        /// from clsView.SetRootValue after a successful load.
        /// </summary>
        public winMaster(string varStrPath)
		{
			this.InitializeComponent();
            FullScreenHelper.RepairWpfWindowFullScreenBehavior(this);
            InitializePath(varStrPath);
        }

        /// <summary>
        /// Builds a single-root map through InitializeChildNode.
        /// </summary>
        public winMaster(int variRight)
        {
            this.InitializeComponent();
            FullScreenHelper.RepairWpfWindowFullScreenBehavior(this);
            InitializeChildNode(dgmMindView, variRight);
        }

        /// <summary>
        /// Builds a map with both RootNode and OtherNode.
        /// </summary>
        public winMaster(int variLeft, int variRight)
        {
            this.InitializeComponent();
            FullScreenHelper.RepairWpfWindowFullScreenBehavior(this);
            InitializeChildNode(dgmMindView, variLeft, variRight);
        }

        #endregion

        #region <菜单事件>

        /// <summary>
        /// A new menu is built on every right click; both items act on clsView.CurrNode, so
        /// diagram_NodeClicked sets CurrNode before the menu is opened.
        /// </summary>
        public System.Windows.Controls.ContextMenu createMenu()
        {
            System.Windows.Controls.ContextMenu contextmenu = new System.Windows.Controls.ContextMenu();

            MenuItem miAdd = new MenuItem();
            MenuItem miRemove = new MenuItem();

            miAdd.Header = "新建节点";
            miRemove.Header = "删除节点";
            miAdd.Click += new RoutedEventHandler(miAdd_Click);
            miRemove.Click += new RoutedEventHandler(miRemove_Click);

            contextmenu.Items.Add(miAdd);
            contextmenu.Items.Add(miRemove);

            return contextmenu;
        }

        #endregion

        #region <设置菜单事件>

        /// <summary>
        /// If either ruler scale is showing, Collapsed is passed to SetRulerValue; Visible is
        /// passed only when both scales are already hidden.
        /// </summary>
        private void cbRuler_Click(object sender, RoutedEventArgs e)
        {
            if (ruler.VerticalScaleVisible == Visibility.Visible || ruler.HorizontalScaleVisible == Visibility.Visible)
            {
                clsView.SetRulerValue(ruler, Visibility.Collapsed);
            }
            else
            {
                clsView.SetRulerValue(ruler, Visibility.Visible);
            }
        }

        #endregion

        #region <方向菜单事件>


        /// <summary>
        /// Vertical layout: RootNode's subtree grows top to bottom and OtherNode's grows bottom to
        /// top, so the two parents branch in opposite directions. Each direction is written into
        /// the node's Tag as well, because NodeDeleted and MouseUp read the Tag back later to
        /// arrange the tree again.
        /// </summary>
        private void rbDirDown_Checked(object sender, RoutedEventArgs e)
        {
            dgmMindView.ExpandButtonPosition = s.ExpandButtonPosition.OuterBottom;
            if (clsView.OtherNode != null)
            {
                // The chained assignment gives the setting field and the node Tag the same
                // direction value.
                clsView.OtherNode.Tag = clsViewSetting._TreeLayoutDirections = s.Layout.TreeLayoutDirections.BottomToTop;
                clsView.DirectionArrange(dgmMindView, clsView.OtherNode, clsViewSetting._TreeLayoutDirections);
            }
            // RootNode is used without a null check, so the root must exist before this handler
            // runs.
            clsView.RootNode.Tag = clsViewSetting._TreeLayoutDirectionsY = s.Layout.TreeLayoutDirections.TopToBottom;
            clsView.DirectionArrange(dgmMindView, clsView.RootNode, clsViewSetting._TreeLayoutDirectionsY);
            //保存用户操作
            alriZo.Common.UserInfo.Class_Behavior.SaveBehavior(DateTime.Now, "ND004", 0);
        }//End f

        /// <summary>
        /// Horizontal version of rbDirDown_Checked: RootNode branches left to right and OtherNode
        /// right to left, and the expand buttons move to the outer right.
        /// </summary>
        private void rbDirRight_Checked(object sender, RoutedEventArgs e)
        {
            dgmMindView.ExpandButtonPosition = s.ExpandButtonPosition.OuterRight;
            if (clsView.OtherNode != null)
            {
                clsView.OtherNode.Tag = clsViewSetting._TreeLayoutDirections = s.Layout.TreeLayoutDirections.RightToLeft;
                clsView.DirectionArrange(dgmMindView, clsView.OtherNode, clsViewSetting._TreeLayoutDirections);
            }
            clsView.RootNode.Tag=clsViewSetting._TreeLayoutDirectionsY = s.Layout.TreeLayoutDirections.LeftToRight;
            clsView.DirectionArrange(dgmMindView, clsView.RootNode, clsViewSetting._TreeLayoutDirectionsY);
            //保存用户操作
            alriZo.Common.UserInfo.Class_Behavior.SaveBehavior(DateTime.Now, "ND004", 0);
        }//End f

        #endregion

        #region <菜单方法>

        /// <summary>
        /// When the current node is either root and OtherNode exists, the new child goes to
        /// whichever root has fewer outgoing links, with ties going to RootNode. Example: RootNode
        /// has 3 links and OtherNode has 2, so 3 &lt;= 2 is false and OtherNode gets the child. Any
        /// other node gets the child directly. With no current node, nothing is added.
        /// </summary>
        public void miAdd_Click(object sender, RoutedEventArgs e)
        {
            if (clsView.CurrNode != null)
            { 
                if (clsView.CurrNode == clsView.RootNode || clsView.CurrNode == clsView.OtherNode)//根节点处理
                {
                    if (clsView.OtherNode != null)
                    {
                        if (clsView.RootNode.GetAllOutgoingLinks().Count <= clsView.OtherNode.GetAllOutgoingLinks().Count)
                            clsView.AddChildNode(dgmMindView, clsView.RootNode);
                        else
                            clsView.AddChildNode(dgmMindView, clsView.OtherNode);
                    }
                    else
                    {
                        clsView.AddChildNode(dgmMindView, clsView.RootNode);
                    }
                }
                else
                {
                    clsView.AddChildNode(dgmMindView, clsView.CurrNode);
                }
            }
            else
            {
                clsView.CurrNode = null;
            }
        }//End f

        /// <summary>
        /// CurrNode is passed as it is; it stays null until a node has been clicked or activated.
        /// </summary>
        public void miRemove_Click(object sender, RoutedEventArgs e)
        {
            clsView.RemoveNode(dgmMindView, clsView.CurrNode);
        }//End f

        /// <summary>
        /// 节点点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void diagram_NodeClicked(object sender, s.NodeEventArgs e)
        {
            // The as-cast gives null for a node that is not a ShapeNode, which clears CurrNode.
            clsView.CurrNode = e.Node as s.ShapeNode;

            // The diagram's event arguments report the button with the Windows Forms MouseButtons
            // enum.
            if (e.MouseButton == System.Windows.Forms.MouseButtons.Right)//鼠标右键
            {
                System.Windows.Controls.ContextMenu contextmenu = createMenu();
                // Mouse placement opens the menu at the pointer rather than beside the diagram.
                contextmenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
                contextmenu.IsOpen = true;                
            }

        }//End f

        /// <summary>
        /// 编辑节点名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgmMindView_NodeTextEdited(object sender, s.EditNodeTextEventArgs e)
        {
            // The sync runs only one way: editing RootNode copies its text to OtherNode, but
            // editing OtherNode does not change RootNode.
            if (e.Node == clsView.RootNode)//根节点修改，另一个节点也同步修改
            {
                if (clsView.OtherNode != null)
                    clsView.OtherNode.Text = e.NewText;
            }
        }//End f

        /// <summary>
        /// 选择绘图面板上的节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgmMindView_NodeSelected(object sender, s.NodeEventArgs e)
        {
            // Selecting either root selects both, so the two parents behave as one node; any other
            // node is simply selected.
            if (clsView.OtherNode != null)
            {
                if (e.Node == clsView.RootNode || e.Node == clsView.OtherNode)//根节点和副节点选择同步
                {
                    clsView.RootNode.Selected = true;
                    clsView.OtherNode.Selected = true;
                }
                else
                    e.Node.Selected = true;
            }
            else
                e.Node.Selected = true;
        }//End f

        /// <summary>
        /// 删除节点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgmMindView_NodeDeleted(object sender, s.NodeEventArgs e)
        {
            // After a deletion, both trees are arranged again in their stored directions. The Tag
            // is unboxed to TreeLayoutDirections, so a Tag holding another type throws
            // InvalidCastException and a null Tag throws NullReferenceException.
            if (clsView.OtherNode != null)
            {
                clsView.DirectionArrange(dgmMindView, clsView.OtherNode, (global::MindFusion.Diagramming.Wpf.Layout.TreeLayoutDirections)clsView.OtherNode.Tag);
            }
            if (clsView.RootNode != null)
            {
                clsView.DirectionArrange(dgmMindView, clsView.RootNode, (global::MindFusion.Diagramming.Wpf.Layout.TreeLayoutDirections)clsView.RootNode.Tag);
            }
        }//End f

        /// <summary>
        /// Unlike NodeClicked, this uses a direct cast, which throws for a node that is not a
        /// ShapeNode.
        /// </summary>
        private void dgmMindView_NodeActivated(object sender, s.NodeEventArgs e)
        {
            if(e.Node!=null)
                clsView.CurrNode = (s.ShapeNode)e.Node;
            if (clsView.OtherNode != null)
            {
                // With two roots, activating either one selects every ShapeNode in the diagram.
                if (e.Node == clsView.RootNode || e.Node == clsView.OtherNode)
                {
                    foreach (s.DiagramItem d in dgmMindView.Items)
                    {
                        // The exact-type comparison leaves out subclasses of ShapeNode as well as
                        // links.
                        if (d.GetType() == typeof(s.ShapeNode))
                        {
                            d.Selected = true;
                        }
                    }
                }
            }
        }//End f

        /// <summary>
        /// Arranges both trees again after any mouse release over the diagram, such as the end of a
        /// drag, using the direction stored in each root's Tag.
        /// </summary>
        private void dgmMindView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (clsView.OtherNode != null)
            {
                clsView.DirectionArrange(dgmMindView, clsView.OtherNode, (global::MindFusion.Diagramming.Wpf.Layout.TreeLayoutDirections)clsView.OtherNode.Tag);
            }
            if (clsView.RootNode != null)
            {
                clsView.DirectionArrange(dgmMindView, clsView.RootNode, (global::MindFusion.Diagramming.Wpf.Layout.TreeLayoutDirections)clsView.RootNode.Tag);
            }
        }

        /// <summary>
        /// 键盘控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgmMindView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {              
                case Key.Delete:
                    // With a single item selected, the delete is cancelled when the current node
                    // is either root. Setting Handled stops the diagram's own Delete handling.
                    if (dgmMindView.Selection.Items.Count == 1)
                    {
                        if (clsView.CurrNode == clsView.RootNode || (clsView.OtherNode != null && clsView.CurrNode == clsView.OtherNode))
                        {
                            e.Handled = true;
                            Class_Message.ShowDialog("根节点不能删除 !");
                        }
                    }
                    // For a multi-selection, any root among the selected ShapeNodes cancels the
                    // delete. The message appears once for each root found, so selecting both
                    // roots shows it twice.
                    if (dgmMindView.Selection.Items.Count > 1)
                    {
                        foreach (s.DiagramItem d in dgmMindView.Selection.Items)
                        {
                            if (d.GetType() == typeof(s.ShapeNode))
                            {
                                s.ShapeNode node=(s.ShapeNode)d;
                                if (clsView.OtherNode != null)
                                {
                                    if (node == clsView.OtherNode)
                                    {
                                        e.Handled = true;
                                        Class_Message.ShowDialog("根节点不能删除 ！");
                                    }
                                }

                                if (node == clsView.RootNode)
                                {
                                    e.Handled = true;
                                    Class_Message.ShowDialog("根节点不能删除 ！");
                                }
                            }
                        }
                    }
                    break;
                // Return adds a child using the same rules as miAdd_Click, including the tie rule
                // that favours RootNode.
                case Key.Return:
                    if (clsView.CurrNode != null)
                    {
                        if (clsView.CurrNode == clsView.RootNode || clsView.CurrNode == clsView.OtherNode)//根节点处理
                        {
                            if (clsView.OtherNode != null)
                            {
                                if (clsView.RootNode.GetAllOutgoingLinks().Count <= clsView.OtherNode.GetAllOutgoingLinks().Count)
                                    clsView.AddChildNode(dgmMindView, clsView.RootNode);
                                else
                                    clsView.AddChildNode(dgmMindView, clsView.OtherNode);
                            }
                            else
                            {
                                clsView.AddChildNode(dgmMindView, clsView.RootNode);
                            }
                        }
                        else
                        {
                            clsView.AddChildNode(dgmMindView, clsView.CurrNode);
                        }
                    }
                    else
                    {
                        clsView.CurrNode = null;
                    }
                    break;
            }
        }//End f

        #endregion
                
        #region <窗体标题栏触发事件>
        /// <summary>
        /// Pressing the header passes the window's native handle to Class_WinAPI.Move, so the
        /// header panel serves as the drag area.
        /// </summary>
        private void headerPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            Class_WinAPI.Move(windowHandle);
        }//End f

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }//End f

        /// <summary>
        /// Toggles between Maximized and Normal and gives the button a background image that
        /// matches the new state.
        /// </summary>
        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            BitmapImage bSource;
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                bSource = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/BtnNonal.png", UriKind.Absolute));
                this.btnMax.Background = new ImageBrush(bSource);
            }
            else
            {
                this.WindowState = WindowState.Maximized;
                bSource = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/windows/BtnMax.png", UriKind.Absolute));
                this.btnMax.Background = new ImageBrush(bSource);
            }
        }//End f

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Yes saves through SaveMind before closing; No skips the save but still closes.
            if (Class_Message.ShowDialog("确定退出并保存已编辑的文件?", CustomMsgEnum.MsgBtn.YesNo)== CustomMsgEnum.MsgResult.Yes)//保存
            {
                clsView.SaveMind(dgmMindView);
            }
            this.Close();
        }//End f
        #endregion

        #region <共通>

        /// <summary>
        /// 新建文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // Shows winChoose as a modal dialog; this window and its diagram are left as they are.
            winChoose wc = new winChoose();
            wc.ShowDialog();
        }//End f

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            clsView.OpenFile(dgmMindView);
        }//End f

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Resizes the diagram to fit both roots and then all items before the dialog opens, so
            // the saved XML or image has the updated extent. ResizeToFitItems is called with 350
            // and false.
            dgmMindView.ResizeToFitItem(this.clsView.RootNode);
            if (clsView.OtherNode != null)
                dgmMindView.ResizeToFitItem(this.clsView.OtherNode);
            //自动适应网格的大小
            dgmMindView.ResizeToFitItems(350, false);
            SaveFileDialog dialog = new SaveFileDialog
            {
                DefaultExt = ".iu",
                Filter = "网络图格式(.iu)|*.iu|图片格式(.png)|*.png"
            };
            if (dialog.ShowDialog() == true)
            {
                // The extension test is a substring match and is case-sensitive: ".png" is saved
                // as an image, while ".PNG", ".iu" or any other extension goes to XML.
                if (System.IO.Path.GetExtension(dialog.FileName).Contains("png"))//保存为图片
                {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(dgmMindView.CreateImage(280)));
                    // FileMode.Create overwrites an existing file at the chosen path.
                    using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                    {
                        encoder.Save(fs);
                    }
                }
                else//保存为文件
                {
                    dgmMindView.SaveToXml(dialog.FileName);
                }
                // Runs for both formats, so image paths are also passed to alriZoList.AddResource.
                alriZoList.AddResource(dialog.FileName);
            }
        }//End f

        /// <summary>
        /// The color pickers are created here rather than in the constructors. Node expanding is
        /// turned off only for two-root maps, which exist by this point because the constructors
        /// have already run.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitWfmCtl();
            this.dgmMindView.ScrollX = 0;//固定横向滚动
            if (clsView.OtherNode != null)
            {
                this.dgmMindView.NodesExpandable = false;
            }
        }//End f

        #endregion

        #region << 设置方法 >>

        /// <summary>
        /// 初始化windowsform混合UserControl
        /// </summary>
        public void InitWfmCtl()
        {
            // Hosts five UColor controls in the wfh* host elements. The Name given to each is the
            // key that uc_MouseEnter and uc_MouseLeave switch on, so the two must match exactly,
            // and each picker also gets its own ForeColorChanged handler.
            UColor ctl1 = new UColor();
            ctl1.Name = "ucfontall_";
            ctl1.ForeColorChanged += new EventHandler(ucfontall_ForeColorChanged);
            ctl1.MouseEnter += new EventHandler(uc_MouseEnter);
            ctl1.MouseLeave += new EventHandler(uc_MouseLeave);
            ctl1.BackgroundImage = alriZo.Properties.Resources.t_color_all;
            this.wfhFontAll.Child = ctl1;

            UColor ctl2 = new UColor();
            ctl2.Name = "ucfont_";
            ctl2.ForeColorChanged += new EventHandler(ucfont_ForeColorChanged);
            ctl2.MouseEnter += new EventHandler(uc_MouseEnter);
            ctl2.MouseLeave += new EventHandler(uc_MouseLeave);
            ctl2.BackgroundImage = alriZo.Properties.Resources.t_color;
            this.wfhFont.Child = ctl2;

            UColor ctl3 = new UColor();
            ctl3.Name = "ucnodecolor_";
            ctl3.ForeColorChanged += new EventHandler(ucnodecolor_ForeColorChanged);
            ctl3.MouseEnter += new EventHandler(uc_MouseEnter);
            ctl3.MouseLeave += new EventHandler(uc_MouseLeave);
            ctl3.BackgroundImage = alriZo.Properties.Resources.n_color;
            this.wfhNodeColor.Child = ctl3;

            UColor ctl4 = new UColor();
            ctl4.Name = "ucnodecolorall_";
            ctl4.ForeColorChanged += new EventHandler(ucnodecolorall_ForeColorChanged);
            ctl4.MouseEnter += new EventHandler(uc_MouseEnter);
            ctl4.MouseLeave += new EventHandler(uc_MouseLeave);
            ctl4.BackgroundImage = alriZo.Properties.Resources.n_color_all;
            this.wfhNodeColorAll.Child = ctl4;

            UColor ctl5 = new UColor();
            ctl5.Name = "uclink_";
            ctl5.ForeColorChanged += new EventHandler(uclink_ForeColorChanged);
            ctl5.MouseEnter += new EventHandler(uc_MouseEnter);
            ctl5.MouseLeave += new EventHandler(uc_MouseLeave);
            ctl5.BackgroundImage = alriZo.Properties.Resources.l_color_all;
            this.wfhLinkColor.Child = ctl5;
        }//End f

        /// <summary>
        /// Shows a 1-unit outline on the WPF Border paired with the hovered picker; names that are
        /// not in the switch are ignored.
        /// </summary>
        private void uc_MouseEnter(object sender, EventArgs e)
        {
            UColor uctl = (UColor)sender;
            switch (uctl.Name)
            {
                case "ucfontall_":
                    SetThinkness(borderfontall, true);
                    break;
                case "ucfont_":
                    SetThinkness(borderfont, true);
                    break;
                case "ucnodecolor_":
                    SetThinkness(bordernode, true);
                    break;
                case "ucnodecolorall_":
                    SetThinkness(bordernodeall, true);
                    break;
                case "uclink_":
                    SetThinkness(borderlinkall, true);
                    break;
            }
        }//End f

        /// <summary>
        /// Removes the outline added in uc_MouseEnter by setting the paired Border's thickness back
        /// to 0.
        /// </summary>
        private void uc_MouseLeave(object sender, EventArgs e)
        {
            UColor uctl = (UColor)sender;
            switch (uctl.Name)
            {
                case "ucfontall_":
                    SetThinkness(borderfontall, false);
                    break;
                case "ucfont_":
                    SetThinkness(borderfont, false);
                    break;
                case "ucnodecolor_":
                    SetThinkness(bordernode, false);
                    break;
                case "ucnodecolorall_":
                    SetThinkness(bordernodeall, false);
                    break;
                case "uclink_":
                    SetThinkness(borderlinkall, false);
                    break;
            }
        }//End f

        /// <summary>
        /// True gives a uniform thickness of 1 and false gives 0.
        /// </summary>
        private void SetThinkness(System.Windows.Controls.Border varborder, Boolean blVisible)
        {
            if (blVisible)
                varborder.BorderThickness = new Thickness(1);
            else
                varborder.BorderThickness = new Thickness(0);
        }//End f

        /// <summary>
        /// The node-color pickers differ only in the flag passed to SetNodeBackground: true here
        /// and false in ucnodecolor. Focus goes back to dgmMindView so its PreviewKeyDown handling
        /// of Delete and Return keeps working after a color is picked.
        /// </summary>
        private void ucnodecolorall_ForeColorChanged(object sender, EventArgs e)
        {
            clsView.SetNodeBackground(dgmMindView, GetCurreenBrush(sender as UColor), true);
            dgmMindView.Focus();
        }//End f

        private void ucnodecolor_ForeColorChanged(object sender, EventArgs e)
        {
            clsView.SetNodeBackground(dgmMindView, GetCurreenBrush(sender as UColor), false);
            dgmMindView.Focus();
        }//End f

        /// <summary>
        /// Passes the picked color to SetLinkColorValue with true, then returns focus to the
        /// diagram.
        /// </summary>
        private void uclink_ForeColorChanged(object sender, EventArgs e)
        {
            clsView.SetLinkColorValue(dgmMindView, GetCurreenBrush(sender as UColor), true);
            dgmMindView.Focus();
        }//End f

        /// <summary>
        /// Font color pickers: true here and false in ucfont_ForeColorChanged; focus goes back to
        /// the diagram as with the node pickers.
        /// </summary>
        private void ucfontall_ForeColorChanged(object sender, EventArgs e)
        {
            clsView.SetFontColor(dgmMindView, GetCurreenBrush(sender as UColor), true);
            dgmMindView.Focus();
        }//End f

        private void ucfont_ForeColorChanged(object sender, EventArgs e)
        {
            clsView.SetFontColor(dgmMindView, GetCurreenBrush(sender as UColor), false);
            dgmMindView.Focus();
        }//End f

        /// <summary>
        /// 转换自定义控件选中颜色
        /// </summary>
        /// <param name="varucolor"></param>
        /// <returns></returns>
        public SolidColorBrush GetCurreenBrush(UColor varucolor)
        {
            // Copies the System.Drawing color into a WPF color one channel at a time. For example,
            // ForeColor A=255, R=255, G=0, B=0 gives an opaque red brush. A new brush is made on
            // every call.
            return new SolidColorBrush(new System.Windows.Media.Color() { A = varucolor.ForeColor.A, G = varucolor.ForeColor.G, R = varucolor.ForeColor.R, B = varucolor.ForeColor.B });
        }//End f

        #endregion

        #region <设置菜单的下拉选择框>
        /// <summary>
        /// 选着改动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSelectionNode_DropDownClosed(object sender, EventArgs e)
        {
            if (cmbSelectionNode.SelectedValue != null)
            {
                // Reads the label from the selected item: its Content must be a Panel whose second
                // child (index 1) holds a Content value. Any other item layout makes this line
                // throw.
                string selText = VisualTreeHelper.GetChild((cmbSelectionNode.SelectedItem as System.Windows.Controls.ComboBoxItem).Content as System.Windows.Controls.Panel, 1).GetValue(System.Windows.Controls.ContentControl.ContentProperty).ToString();
                // An unrecognised label falls through to SetValueNull with false, the same flag
                // used by the three shape cases.
                switch (selText)
                {
                    case "长方形":
                        clsView.SetValueRect(dgmMindView, null, false);
                        break;
                    case "椭圆":
                        clsView.SetValueEllipse(dgmMindView, null, false);
                        break;
                    case "六边形":
                        clsView.SetValueSexangle(dgmMindView, null, false);
                        break;
                    default:
                        clsView.SetValueNull(dgmMindView, false);
                        break;
                }
            }
        }//End f

        /// <summary>
        /// 选着改动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbAllNode_DropDownClosed(object sender, EventArgs e)
        {
            // Same label lookup as cmbSelectionNode, but every call passes true.
            if (cmbAllNode.SelectedValue != null)
            {
                string selText = VisualTreeHelper.GetChild((cmbAllNode.SelectedItem as System.Windows.Controls.ComboBoxItem).Content as System.Windows.Controls.Panel, 1).GetValue(System.Windows.Controls.ContentControl.ContentProperty).ToString();
                switch (selText)
                {
                    case "长方形":
                        clsView.SetValueRect(dgmMindView, null, true);
                        break;
                    case "椭圆":
                        clsView.SetValueEllipse(dgmMindView, null, true);
                        break;
                    case "六边形":
                        clsView.SetValueSexangle(dgmMindView, null, true);
                        break;
                    default:
                        clsView.SetValueNull(dgmMindView, true);
                        break;
                }
            }
        }//End f

        /// <summary>
        /// 选着改动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbLinks_DropDownClosed(object sender, EventArgs e)
        {
            if (cmbLinks.SelectedValue != null)
            {
                string selText = VisualTreeHelper.GetChild((cmbLinks.SelectedItem as System.Windows.Controls.ComboBoxItem).Content as System.Windows.Controls.Panel, 1).GetValue(System.Windows.Controls.ContentControl.ContentProperty).ToString();

                // Both the first label and any unrecognised label map to Cascading.
                switch (selText)
                {
                    case "结构线":
                        clsView.SetLinkTypeValue(dgmMindView, MindFusion.Diagramming.Wpf.Layout.TreeLayoutLinkType.Cascading);
                        break;
                    case "弧度线":
                        clsView.SetLinkTypeValue(dgmMindView, MindFusion.Diagramming.Wpf.Layout.TreeLayoutLinkType.Curved);
                        break;
                    case "放射线1":
                        clsView.SetLinkTypeValue(dgmMindView, MindFusion.Diagramming.Wpf.Layout.TreeLayoutLinkType.Straight);
                        break;
                    case "放射线2":
                        clsView.SetLinkTypeValue(dgmMindView, MindFusion.Diagramming.Wpf.Layout.TreeLayoutLinkType.Default);
                        break;
                    default:
                        clsView.SetLinkTypeValue(dgmMindView, MindFusion.Diagramming.Wpf.Layout.TreeLayoutLinkType.Cascading);
                        break;
                }
            }
        }//End f

        #endregion

        #region <设置菜单的按钮选择框>

        private void btnNodeAdd_Click(object sender, RoutedEventArgs e)
        {
            miAdd_Click(sender, e);
        }//End f

        private void btnNodeDelete_Click(object sender, RoutedEventArgs e)
        {
            miRemove_Click(sender, e);
        }//End f

        #endregion

        #region <设置菜单的下拉选择框--背景>
        /// <summary>
        /// Maps each label to an image under Resources/Images/MInd; an unrecognised label clears
        /// the background image.
        /// </summary>
        private void cmbBackground_DropDownClosed(object sender, EventArgs e)
        {
            if (cmbBackground.SelectedValue != null)
            {
                string selText = VisualTreeHelper.GetChild((cmbBackground.SelectedItem as ComboBoxItem).Content as System.Windows.Controls.Panel, 1).GetValue(System.Windows.Controls.ContentControl.ContentProperty).ToString();
                switch (selText)
                {
                    case "蝴蝶":
                        dgmMindView.BackgroundImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/MInd/butterfly.png", UriKind.Absolute));
                        break;
                    case "雪花":
                        dgmMindView.BackgroundImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/MInd/snow.png", UriKind.Absolute));
                        break;
                    case "雨伞":
                        dgmMindView.BackgroundImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/MInd/bursa.png", UriKind.Absolute));
                        break;
                    case "蒲公英":
                        dgmMindView.BackgroundImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/MInd/dandelion.png", UriKind.Absolute));
                        break;
                    default:
                        dgmMindView.BackgroundImage = null;
                        break;
                }
                // Tiling is set even when the image was just cleared.
                this.dgmMindView.BackgroundImageAlign = global::MindFusion.Diagramming.Wpf.ImageAlign.Tile;
            }
        }//End f

        /// <summary>
        /// Sets Shape to null on every node whose exact type is ShapeNode.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            foreach (s.DiagramItem d in dgmMindView.Items)
            {
                if (d.GetType() == typeof(s.ShapeNode))
                {                 
                        (d as s.ShapeNode).Shape = null;
                }

            }
        }//End f
        #endregion

        #region <界面加载构造方法>
       

        /// <summary>
        /// 根据路径加载思维导图文件
        /// </summary>
        /// <param name="varStrPath">文件路径</param>
        private void InitializePath(string varStrPath)
        {
            // The diagram is loaded only if the file exists; otherwise a message is shown and the
            // window stays open with an empty diagram and no root set.
            if (BaseIO.IsExistFile(varStrPath))
            {
                dgmMindView.LoadFromXml(varStrPath);
                clsView.SetRootValue(dgmMindView);
            }
            else
                Class_Message.ShowDialog("目标路径不存在 !");
        }//End f

        /// <summary>
        /// 加载子节点树
        /// </summary>
        /// <param name="diagram">思维导图的画布</param>
        /// <param name="variRight">子节点的数目</param>
        private void InitializeChildNode(s.Diagram diagram, int variRight)
        {
            // Builds only RootNode; OtherNode stays null.
            InitializeNode(diagram, false);
        }//End f

        /// <summary>
        /// 根据用户的选择创建思维导图，根节点和另一个节点
        /// </summary>
        /// <param name="diagram">思维导图的画布</param>
        /// <param name="variLeft">子节点数</param>
        /// <param name="variRight">另一个节点数</param>
        private void InitializeChildNode(s.Diagram diagram, int variLeft, int variRight)
        {
            // Builds RootNode and OtherNode.
            InitializeNode(diagram, true);
        }//End f

        /// <summary>
        /// 根据用户的选择创建思维导图，根节点和另一个节点
        /// </summary>
        /// <param name="diagram">思维导图的画布</param>
        /// <param name="blIsHas">是否有另一个父节点</param>
        private void InitializeNode(s.Diagram diagram, bool blIsHas)
        {
            // RootNode is created first and always; OtherNode is created only when blIsHas is
            // true. Both get their bounds from the same DefaultPoint and DefaultSize calls, and
            // both are non-expandable.
            clsView.RootNode = new s.ShapeNode(diagram);
            clsView.RootNode.Text = "Alrizo";
            clsView.RootNode.Style = clsViewSetting._Style_Blue;
            // Four line segments trace (0,0) to (100,0) to (100,100) to (0,100) and back, giving a
            // closed rectangular outline.
            clsView.RootNode.Shape = new s.Shape(new s.ElementTemplate[] { new s.LineTemplate(0, 0, 100, 0), new s.LineTemplate(100, 0, 100, 100), new s.LineTemplate(100, 100, 0, 100), new s.LineTemplate(0, 100, 0, 0) }, System.Windows.Media.FillRule.Nonzero);
            clsView.RootNode.Expandable = false;

            clsView.RootNode.Bounds = new Rect(clsView.DefaultPoint(), clsView.DefaultSize());
            // This Tag is the direction that NodeDeleted and MouseUp unbox, so it must hold a
            // TreeLayoutDirections value.
            clsView.RootNode.Tag = s.Layout.TreeLayoutDirections.LeftToRight;//子节点方向
            diagram.Nodes.Add(clsView.RootNode);

            if (blIsHas)
            {
                // Set up like RootNode, with the same text and style, but with the opposite
                // direction RightToLeft stored in its Tag so its subtree grows away from the
                // root's.
                clsView.OtherNode = new s.ShapeNode(diagram);
                clsView.OtherNode.Text = "Alrizo";
                clsView.OtherNode.Style = clsViewSetting._Style_Blue;
                clsView.OtherNode.Expandable = false;
                clsView.OtherNode.Shape = new s.Shape(new s.ElementTemplate[] { new s.LineTemplate(0, 0, 100, 0), new s.LineTemplate(100, 0, 100, 100), new s.LineTemplate(100, 100, 0, 100), new s.LineTemplate(0, 100, 0, 0) }, System.Windows.Media.FillRule.Nonzero);
                clsView.OtherNode.Bounds = new Rect(clsView.DefaultPoint(), clsView.DefaultSize());
                clsView.OtherNode.Tag = s.Layout.TreeLayoutDirections.RightToLeft;//子节点方向
                diagram.Nodes.Add(clsView.OtherNode);
            }
        }//End f

        #endregion

    }
}
