// 替身（stand-in）：代替商业控件 MindFusion.Diagramming.Wpf，只含 alriZo 思维导图用到的类型和成员。
// 不是原控件的引擎：只保存节点、连线的文字、位置、标签和样式，并用普通 WPF 绘制。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>
    /// 画布：承载节点和连线；单击选中、双击改文字、Delete 删除选中的节点
    /// </summary>
    public partial class Diagram : Panel
    {
        private Rect bounds = new Rect(0, 0, 1000, 700);
        private ImageSource backgroundImage;
        private ImageAlign backgroundImageAlign;
        private double scrollX;
        private TextBox editor;
        private ShapeNode editNode;
        private DiagramItem activeItem;

        public Diagram()
        {
            Focusable = true;
            Background = Brushes.White;
            ClipToBounds = true;
            Nodes = new DiagramNodeCollection(this);
            Links = new DiagramLinkCollection(this);
            Selection = new Selection();
            NodesExpandable = true;
        }

        #region 事件

        public event EventHandler<NodeEventArgs> NodeClicked;
        public event EventHandler<NodeEventArgs> NodeSelected;
        public event EventHandler<NodeEventArgs> NodeDeleted;
        public event EventHandler<NodeEventArgs> NodeActivated;
        public event EventHandler<EditNodeTextEventArgs> NodeTextEdited;

        #endregion

        #region 属性

        public DiagramNodeCollection Nodes { get; private set; }

        public DiagramLinkCollection Links { get; private set; }

        public Selection Selection { get; private set; }

        /// <summary>
        /// 全部的项：先节点后连线
        /// </summary>
        public IEnumerable<DiagramItem> Items
        {
            get
            {
                List<DiagramItem> items = new List<DiagramItem>();
                foreach (DiagramNode n in Nodes) items.Add(n);
                foreach (DiagramLink l in Links) items.Add(l);
                return items;
            }
        }

        /// <summary>
        /// 画布的范围（画布坐标）
        /// </summary>
        public Rect Bounds
        {
            get { return bounds; }
            set { bounds = value; InvalidateMeasure(); InvalidateArrange(); InvalidateVisual(); }
        }

        public ImageSource BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; InvalidateVisual(); }
        }

        public ImageAlign BackgroundImageAlign
        {
            get { return backgroundImageAlign; }
            set { backgroundImageAlign = value; InvalidateVisual(); }
        }

        /// <summary>替身只保存此值</summary>
        public ExpandButtonPosition ExpandButtonPosition { get; set; }

        /// <summary>替身只保存此值</summary>
        public bool NodesExpandable { get; set; }

        /// <summary>
        /// 横向滚动位置：设置时滚动外层的 ScrollViewer
        /// </summary>
        public double ScrollX
        {
            get { return scrollX; }
            set
            {
                scrollX = value;
                DependencyObject p = this;
                while ((p = VisualTreeHelper.GetParent(p)) != null && !(p is ScrollViewer))
                {
                }
                ScrollViewer sv = p as ScrollViewer;
                if (sv != null)
                    sv.ScrollToHorizontalOffset(value);
            }
        }

        #endregion

        #region 大小与图片

        /// <summary>
        /// 扩大画布范围，使其包含指定的项
        /// </summary>
        public void ResizeToFitItem(DiagramItem item)
        {
            DiagramNode node = item as DiagramNode;
            if (node != null)
                Bounds = Rect.Union(bounds, node.Bounds);
        }

        /// <summary>
        /// 让画布范围恰好包含全部节点，四周留出 margin
        /// </summary>
        /// <param name="margin">四周的空白</param>
        /// <param name="onlyGrow">true 时只扩大不缩小</param>
        public void ResizeToFitItems(double margin, bool onlyGrow)
        {
            if (Nodes.Count == 0)
                return;
            Rect r = Rect.Empty;
            foreach (DiagramNode n in Nodes)
                r.Union(n.Bounds);
            r.Inflate(margin, margin);
            Bounds = onlyGrow ? Rect.Union(bounds, r) : r;
        }

        /// <summary>
        /// 按指定分辨率把整张画布画成图片
        /// </summary>
        public BitmapSource CreateImage(int dpi)
        {
            UpdateLayout();
            double scale = dpi / 96.0;
            RenderTargetBitmap bmp = new RenderTargetBitmap(
                (int)Math.Ceiling(bounds.Width * scale), (int)Math.Ceiling(bounds.Height * scale), dpi, dpi, PixelFormats.Pbgra32);
            // 经 VisualBrush 绘制，画布在窗口中的偏移不进入图片
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawRectangle(new VisualBrush(this) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top },
                    null, new Rect(0, 0, bounds.Width, bounds.Height));
            }
            bmp.Render(dv);
            return bmp;
        }

        #endregion

        #region 布局与绘制

        private Vector Offset
        {
            get { return new Vector(-bounds.X, -bounds.Y); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                DiagramNode node = child as DiagramNode;
                child.Measure(node != null ? node.Bounds.Size : new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return bounds.Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                DiagramNode node = child as DiagramNode;
                if (node != null)
                    child.Arrange(new Rect(node.Bounds.TopLeft + Offset, node.Bounds.Size));
                else if (child == editor && editNode != null)
                    child.Arrange(new Rect(editNode.Bounds.TopLeft + Offset, editNode.Bounds.Size));
            }
            return finalSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            Rect area = new Rect(RenderSize);
            if (backgroundImage != null)
            {
                if (backgroundImageAlign == ImageAlign.Tile)
                {
                    ImageBrush brush = new ImageBrush(backgroundImage)
                    {
                        TileMode = TileMode.Tile,
                        ViewportUnits = BrushMappingMode.Absolute,
                        Viewport = new Rect(0, 0, backgroundImage.Width, backgroundImage.Height)
                    };
                    dc.DrawRectangle(brush, null, area);
                }
                else
                {
                    dc.DrawImage(backgroundImage, new Rect((area.Width - backgroundImage.Width) / 2, (area.Height - backgroundImage.Height) / 2,
                        backgroundImage.Width, backgroundImage.Height));
                }
            }
            // 连线画在节点之下
            foreach (DiagramLink link in Links)
                link.Draw(dc, Offset);
        }

        #endregion

        #region 鼠标与键盘

        private DiagramNode NodeAt(Point p)
        {
            Point q = p - Offset;
            for (int i = Nodes.Count - 1; i >= 0; i--)
            {
                if (Nodes[i].Bounds.Contains(q))
                    return Nodes[i];
            }
            return null;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            DependencyObject source = e.OriginalSource as DependencyObject;
            if (editor != null && source != null && (source == editor || editor.IsAncestorOf(source)))
                return;
            Focus();
            // Hit-testing finds only nodes, so clicking a link neither selects nor reports it. No
            // press starts a drag, so nodes cannot be moved or resized with the mouse here. In the
            // library, links can be selected by clicking, and nodes can be dragged by default.
            DiagramNode node = NodeAt(e.GetPosition(this));

            if (node == null)
            {
                ClearSelection();
                activeItem = null;
                return;
            }
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2 && node is ShapeNode)
            {
                BeginEdit((ShapeNode)node);
                return;
            }
            if (!node.Selected)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
                    ClearSelection();
                node.Selected = true;
                if (NodeSelected != null)
                    NodeSelected(this, new NodeEventArgs(node));
            }
            if (activeItem != node)
            {
                activeItem = node;
                if (NodeActivated != null)
                    NodeActivated(this, new NodeEventArgs(node));
            }
            if (NodeClicked != null)
                NodeClicked(this, new NodeEventArgs(node, ToFormsButton(e.ChangedButton)));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key != Key.Delete || e.OriginalSource is TextBox)
                return;
            // Only selected nodes are gathered. A link goes away only through Nodes.Remove of a
            // node at one of its ends, so a link that is selected on its own stays. In the
            // library, Delete removes every selected item.
            List<DiagramNode> deleted = new List<DiagramNode>();
            foreach (DiagramItem item in Selection.Items)
            {
                if (item is DiagramNode)
                    deleted.Add((DiagramNode)item);
            }
            foreach (DiagramNode node in deleted)
            {
                Nodes.Remove(node);
                if (activeItem == node)
                    activeItem = null;
                if (NodeDeleted != null)
                    NodeDeleted(this, new NodeEventArgs(node));
            }
            e.Handled = deleted.Count > 0;
        }

        private void ClearSelection()
        {
            foreach (DiagramItem item in new List<DiagramItem>(Selection.Items))
                item.Selected = false;
        }

        private static System.Windows.Forms.MouseButtons ToFormsButton(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left: return System.Windows.Forms.MouseButtons.Left;
                case MouseButton.Right: return System.Windows.Forms.MouseButtons.Right;
                case MouseButton.Middle: return System.Windows.Forms.MouseButtons.Middle;
                default: return System.Windows.Forms.MouseButtons.None;
            }
        }

        /// <summary>
        /// 在节点上放一个文本框修改文字：回车或离开时确认，Esc 取消
        /// </summary>
        private void BeginEdit(ShapeNode node)
        {
            EndEdit(false);
            editNode = node;
            editor = new TextBox
            {
                Text = node.Text,
                TextAlignment = TextAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                AcceptsReturn = false
            };
            editor.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Return) { EndEdit(true); Focus(); e.Handled = true; }
                else if (e.Key == Key.Escape) { EndEdit(false); Focus(); e.Handled = true; }
            };
            editor.LostKeyboardFocus += (s, e) => EndEdit(true);
            InternalChildren.Add(editor);
            editor.Focus();
            editor.SelectAll();
        }

        private void EndEdit(bool accept)
        {
            if (editor == null)
                return;
            TextBox box = editor;
            ShapeNode node = editNode;
            editor = null;
            editNode = null;
            InternalChildren.Remove(box);
            if (accept && box.Text != node.Text)
            {
                node.Text = box.Text;
                if (NodeTextEdited != null)
                    NodeTextEdited(this, new EditNodeTextEventArgs(node, box.Text));
            }
        }

        #endregion

        internal void AddVisual(DiagramNode node)
        {
            InternalChildren.Add(node);
        }

        internal void RemoveVisual(DiagramNode node)
        {
            InternalChildren.Remove(node);
        }
    }

    /// <summary>
    /// 项的集合（只读浏览）
    /// </summary>
    public class DiagramCollection<T> : IEnumerable<T> where T : DiagramItem
    {
        internal readonly List<T> list = new List<T>();

        public int Count
        {
            get { return list.Count; }
        }

        public T this[int index]
        {
            get { return list[index]; }
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    /// <summary>
    /// 画布上的节点
    /// </summary>
    public class DiagramNodeCollection : DiagramCollection<DiagramNode>
    {
        private readonly Diagram diagram;

        internal DiagramNodeCollection(Diagram diagram)
        {
            this.diagram = diagram;
        }

        public void Add(DiagramNode node)
        {
            if (list.Contains(node))
                return;
            node.diagram = diagram;
            list.Add(node);
            diagram.AddVisual(node);
            diagram.InvalidateMeasure();
        }

        /// <summary>
        /// 移除节点及与它相连的连线
        /// </summary>
        public void Remove(DiagramNode node)
        {
            if (!list.Remove(node))
                return;
            foreach (DiagramLink link in new List<DiagramLink>(diagram.Links))
            {
                if (link.Origin == node || link.Destination == node)
                    diagram.Links.Remove(link);
            }
            node.Selected = false;
            diagram.RemoveVisual(node);
            diagram.InvalidateVisual();
        }
    }

    /// <summary>
    /// 画布上的连线
    /// </summary>
    public class DiagramLinkCollection : DiagramCollection<DiagramLink>
    {
        private readonly Diagram diagram;

        internal DiagramLinkCollection(Diagram diagram)
        {
            this.diagram = diagram;
        }

        public void Add(DiagramLink link)
        {
            if (list.Contains(link))
                return;
            link.diagram = diagram;
            list.Add(link);
            diagram.InvalidateVisual();
        }

        public void Remove(DiagramLink link)
        {
            if (!list.Remove(link))
                return;
            link.Selected = false;
            diagram.InvalidateVisual();
        }
    }

    /// <summary>
    /// 选中的项
    /// </summary>
    public class Selection
    {
        public Selection()
        {
            Items = new DiagramCollection<DiagramItem>();
        }

        public DiagramCollection<DiagramItem> Items { get; private set; }
    }

    /// <summary>
    /// 节点事件的参数
    /// </summary>
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(DiagramNode node)
            : this(node, System.Windows.Forms.MouseButtons.None)
        {
        }

        public NodeEventArgs(DiagramNode node, System.Windows.Forms.MouseButtons mouseButton)
        {
            Node = node;
            MouseButton = mouseButton;
        }

        public DiagramNode Node { get; private set; }

        /// <summary>单击节点时按下的鼠标键</summary>
        public System.Windows.Forms.MouseButtons MouseButton { get; private set; }
    }

    /// <summary>
    /// 节点文字修改后的参数
    /// </summary>
    public class EditNodeTextEventArgs : EventArgs
    {
        public EditNodeTextEventArgs(ShapeNode node, string newText)
        {
            Node = node;
            NewText = newText;
        }

        public ShapeNode Node { get; private set; }

        public string NewText { get; private set; }
    }
}
