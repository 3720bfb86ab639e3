/*
 * Holds the state of a MindFusion mind-map diagram and the operations the editor performs on it. A
 * node is treated as the root of a laid-out tree when its Tag holds a TreeLayoutDirections value,
 * and up to two such roots are tracked. Adding or removing a node finds the affected tree's root
 * by walking incoming links, then re-runs TreeLayout in that root's direction. The appearance
 * setters choose their targets through TargetNodes: every node, one given node, or the selection.
 * The chosen link brush and link type are kept in fields and also apply to later links and
 * layouts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Layout;
using alriZo.Common;
using alriZo.ViewModel.Local.List;

namespace alriZo.ViewModel
{
    /// <summary>
    /// 思维导图的视图模型：根节点、增删子节点、按方向布局、节点外形、颜色、连线类型、保存和打开 .iu 文件
    /// </summary>
    public class ClsMindView
    {
        #region <变量>

        /// <summary>
        /// Supplies the default node style, expandability, rectangle shape, layout type and initial
        /// link type. These are read when nodes are created and on every layout.
        /// </summary>
        ClsViewSetting clsViewSetting = new ClsViewSetting();//设置关联ViewMode对象

        /// <summary>
        /// 布局时连线的走法
        /// </summary>
        TreeLayoutLinkType _LinkType;

        /// <summary>
        /// 设置了全部连线的颜色后，新连线也用这个颜色
        /// </summary>
        Brush _LinkBrush = null;

        /// <summary>
        /// 椭圆：0..100 网格上的 36 边形
        /// </summary>
        Shape _ShapeEllipse;

        /// <summary>
        /// 六边形
        /// </summary>
        Shape _ShapeSexangle = new Shape(new ElementTemplate[] {
                        new LineTemplate(25, 0, 75, 0),
                        new LineTemplate(75, 0, 100, 50),
                        new LineTemplate(100, 50, 75, 100),
                        new LineTemplate(75, 100, 25, 100),
                        new LineTemplate(25, 100, 0, 50),
                        new LineTemplate(0, 50, 25, 0)
                    }, FillRule.Nonzero);

        #endregion

        public ClsMindView()
        {
            // This is a copy of the configured link type. SetLinkTypeValue overwrites it, so later
            // layouts follow the user's choice.
            _LinkType = clsViewSetting._TreeLayoutLinkType;
            List<ElementTemplate> lines = new List<ElementTemplate>();
            for (int i = 0; i < 36; i++)
            {
                // Each step is 10 degrees (2π/36). Segment i joins the points at i·10° and
                // (i+1)·10° on a circle of radius 50 centred at (50,50). For example, i=0 runs
                // from (100,50) to about (99.24,58.68).
                double a1 = Math.PI * 2 * i / 36, a2 = Math.PI * 2 * (i + 1) / 36;
                lines.Add(new LineTemplate(50 + 50 * Math.Cos(a1), 50 + 50 * Math.Sin(a1), 50 + 50 * Math.Cos(a2), 50 + 50 * Math.Sin(a2)));
            }
            _ShapeEllipse = new Shape(lines.ToArray(), FillRule.Nonzero);
        }

        #region <节点>

        /// <summary>
        /// 根节点
        /// </summary>
        public ShapeNode RootNode { get; set; }

        /// <summary>
        /// 另一个根节点（双向网络图），没有时为 null
        /// </summary>
        public ShapeNode OtherNode { get; set; }

        /// <summary>
        /// 当前节点（最后点击的节点）
        /// </summary>
        public ShapeNode CurrNode { get; set; }

        /// <summary>
        /// 新节点的默认位置
        /// </summary>
        public Point DefaultPoint()
        {
            return new Point(440, 325);
        }

        /// <summary>
        /// 新节点的默认大小
        /// </summary>
        public Size DefaultSize()
        {
            return new Size(120, 50);
        }

        /// <summary>
        /// 给节点添加一个子节点，并重新排列它所在的树
        /// </summary>
        /// <param name="diagram">思维导图的画布</param>
        /// <param name="varParent">父节点</param>
        public void AddChildNode(Diagram diagram, ShapeNode varParent)
        {
            // 已删除的节点不再添加子节点
            if (!diagram.Nodes.Contains(varParent))
                return;

            ShapeNode node = new ShapeNode(diagram);
            node.Text = "新节点";
            node.Style = clsViewSetting._Style_One;
            // The child copies its parent's shape, so a restyled branch keeps its look when it is
            // extended.
            node.Shape = varParent.Shape;
            node.Expandable = clsViewSetting._Expandable;
            // The new node starts on the parent's top-left corner. It is moved only if the layout
            // below runs; otherwise it stays overlapping its parent.
            node.Bounds = new Rect(varParent.Bounds.TopLeft, DefaultSize());
            diagram.Nodes.Add(node);

            DiagramLink link = new DiagramLink(diagram, varParent, node);
            if (_LinkBrush != null)
                link.Brush = _LinkBrush;
            diagram.Links.Add(link);

            // 只有挂在根节点下的树才排列（画布上单独删掉父节点后留下的节点没有方向）
            ShapeNode root = FindRoot(varParent);
            if (root.Tag is TreeLayoutDirections)
                DirectionArrange(diagram, root, (TreeLayoutDirections)root.Tag);
        }

        /// <summary>
        /// 删除节点和它的全部子孙节点，并重新排列它所在的树；根节点不能删除
        /// </summary>
        /// <param name="diagram">思维导图的画布</param>
        /// <param name="varNode">要删除的节点</param>
        public void RemoveNode(Diagram diagram, ShapeNode varNode)
        {
            // A null node, or one already gone from the diagram, is ignored silently.
            if (varNode == null || !diagram.Nodes.Contains(varNode))
                return;
            if (varNode == RootNode || varNode == OtherNode)
            {
                Class_Message.ShowDialog("根节点不能删除 !");
                return;
            }

            // The root is looked up before anything is removed, while the chain of incoming links
            // from varNode up to the root still exists.
            ShapeNode root = FindRoot(varNode);
            List<DiagramNode> nodes = new List<DiagramNode>();
            // The whole subtree is gathered first and removed afterwards, so the removal loop
            // never follows links of nodes it has already taken off.
            CollectTree(varNode, nodes);
            foreach (DiagramNode node in nodes)
            {
                diagram.Nodes.Remove(node);
            }
            // CurrNode is cleared even when it pointed to a node outside the removed subtree.
            CurrNode = null;
            if (root.Tag is TreeLayoutDirections)
                DirectionArrange(diagram, root, (TreeLayoutDirections)root.Tag);
        }

        /// <summary>
        /// 节点所在树的根：沿指向它的连线一直向上
        /// </summary>
        private ShapeNode FindRoot(ShapeNode varNode)
        {
            // Only the first incoming link of each node is followed. The passed list ends the walk
            // on a cycle and returns the repeated node. For a cycle A→B→A started at B, the walk
            // visits B, then A, then meets B again and returns B.
            ShapeNode node = varNode;
            List<ShapeNode> passed = new List<ShapeNode>();
            while (!passed.Contains(node))
            {
                passed.Add(node);
                List<DiagramLink> links = node.GetAllIncomingLinks();
                if (links.Count == 0)
                    break;
                // The cast requires every link origin along the path to be a ShapeNode.
                node = (ShapeNode)links[0].Origin;
            }
            return node;
        }

        /// <summary>
        /// 节点和它的全部子孙
        /// </summary>
        private void CollectTree(DiagramNode varNode, List<DiagramNode> nodes)
        {
            // This check stops endless recursion on cyclic links and keeps a node reached by two
            // paths from being listed twice.
            if (nodes.Contains(varNode))
                return;
            nodes.Add(varNode);
            foreach (DiagramLink link in varNode.GetAllOutgoingLinks())
            {
                CollectTree(link.Destination, nodes);
            }
        }

        /// <summary>
        /// 按方向排列一个根节点的树
        /// </summary>
        /// <param name="diagram">思维导图的画布</param>
        /// <param name="varRoot">根节点</param>
        /// <param name="varDirection">子节点展开的方向</param>
        public void DirectionArrange(Diagram diagram, ShapeNode varRoot, TreeLayoutDirections varDirection)
        {
            // A fresh layout is built on every call, so it always uses the current _LinkType and
            // the configured layout type.
            TreeLayout layout = new TreeLayout();
            layout.Root = varRoot;
            layout.Type = clsViewSetting._TreeLayoutType;
            layout.Direction = varDirection;
            layout.LinkType = _LinkType;
            layout.Arrange(diagram);
        }

        #endregion

        #region <外观>

        /// <summary>
        /// 显示或隐藏标尺
        /// </summary>
        public void SetRulerValue(Ruler ruler, Visibility visibility)
        {
            ruler.HorizontalScaleVisible = visibility;
            ruler.VerticalScaleVisible = visibility;
        }

        /// <summary>
        /// 设置的对象：全部节点、指定的节点，或选中的节点
        /// </summary>
        private List<ShapeNode> TargetNodes(Diagram diagram, ShapeNode varNode, bool blAll)
        {
            List<ShapeNode> nodes = new List<ShapeNode>();
            // varNode is used only when blAll is false. With blAll true, every node is targeted
            // even if varNode is given; with no varNode, the current selection is used. For
            // example, SetValueEllipse(d, n, false) changes only n, and SetValueEllipse(d, null,
            // false) changes the selection.
            if (!blAll && varNode != null)
            {
                nodes.Add(varNode);
                return nodes;
            }
            IEnumerable<DiagramItem> items = blAll ? (IEnumerable<DiagramItem>)diagram.Nodes : diagram.Selection.Items;
            foreach (DiagramItem item in items)
            {
                // Selected or diagram items that are not ShapeNodes, such as links, are skipped.
                if (item is ShapeNode)
                    nodes.Add((ShapeNode)item);
            }
            return nodes;
        }

        /// <summary>
        /// 节点背景色
        /// </summary>
        /// <param name="blAll">true 全部节点，false 选中的节点</param>
        public void SetNodeBackground(Diagram diagram, SolidColorBrush brush, bool blAll)
        {
            foreach (ShapeNode node in TargetNodes(diagram, null, blAll))
            {
                node.Brush = brush;
            }
        }

        /// <summary>
        /// 连线颜色
        /// </summary>
        /// <param name="blAll">true 全部连线（以后的新连线也用此色），false 从选中节点出发的连线</param>
        public void SetLinkColorValue(Diagram diagram, SolidColorBrush brush, bool blAll)
        {
            if (blAll)
            {
                // Storing the brush makes AddChildNode colour its future links with it as well.
                _LinkBrush = brush;
                foreach (DiagramLink link in diagram.Links)
                {
                    link.Brush = brush;
                }
            }
            else
            {
                foreach (ShapeNode node in TargetNodes(diagram, null, false))
                {
                    // Only links leaving a selected node are recoloured. Links entering it keep
                    // their brush.
                    foreach (DiagramLink link in node.GetAllOutgoingLinks())
                    {
                        link.Brush = brush;
                    }
                }
            }
        }

        /// <summary>
        /// 文字颜色
        /// </summary>
        /// <param name="blAll">true 全部节点，false 选中的节点</param>
        public void SetFontColor(Diagram diagram, SolidColorBrush brush, bool blAll)
        {
            foreach (ShapeNode node in TargetNodes(diagram, null, blAll))
            {
                node.TextBrush = brush;
            }
        }

        /// <summary>
        /// 长方形
        /// </summary>
        /// <param name="varNode">指定的节点；为 null 时用选中的节点</param>
        /// <param name="blAll">true 全部节点</param>
        public void SetValueRect(Diagram diagram, ShapeNode varNode, bool blAll)
        {
            SetShape(diagram, varNode, blAll, clsViewSetting._Shape);
        }

        /// <summary>
        /// 椭圆
        /// </summary>
        public void SetValueEllipse(Diagram diagram, ShapeNode varNode, bool blAll)
        {
            SetShape(diagram, varNode, blAll, _ShapeEllipse);
        }

        /// <summary>
        /// 六边形
        /// </summary>
        public void SetValueSexangle(Diagram diagram, ShapeNode varNode, bool blAll)
        {
            SetShape(diagram, varNode, blAll, _ShapeSexangle);
        }

        /// <summary>
        /// 去掉外形（画成无轮廓的长方形）
        /// </summary>
        public void SetValueNull(Diagram diagram, bool blAll)
        {
            // A null Shape is applied to the targeted nodes.
            SetShape(diagram, null, blAll, null);
        }

        private void SetShape(Diagram diagram, ShapeNode varNode, bool blAll, Shape shape)
        {
            foreach (ShapeNode node in TargetNodes(diagram, varNode, blAll))
            {
                node.Shape = shape;
            }
        }

        /// <summary>
        /// 连线类型：记下后按新类型重新排列两个根节点的树
        /// </summary>
        public void SetLinkTypeValue(Diagram diagram, TreeLayoutLinkType linkType)
        {
            // OtherNode is laid out before RootNode. Each tracked root must carry a
            // TreeLayoutDirections Tag, because the unboxing casts below throw otherwise.
            _LinkType = linkType;
            if (OtherNode != null)
                DirectionArrange(diagram, OtherNode, (TreeLayoutDirections)OtherNode.Tag);
            if (RootNode != null)
                DirectionArrange(diagram, RootNode, (TreeLayoutDirections)RootNode.Tag);
        }

        #endregion

        #region <文件>

        /// <summary>
        /// 保存为 .iu 文件，并加入资源库
        /// </summary>
        public void SaveMind(Diagram diagram)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                DefaultExt = ".iu",
                Filter = "网络图格式(.iu)|*.iu"
            };
            if (dialog.ShowDialog() == true)
            {
                // The diagram's bounds are fitted to its items before saving, so the stored extent
                // matches the content.
                diagram.ResizeToFitItems(350, false);
                diagram.SaveToXml(dialog.FileName);
                // Registers the saved file with the resource library through alriZoList.
                alriZoList.AddResource(dialog.FileName);
            }
        }

        /// <summary>
        /// 打开 .iu 文件，替换画布上的内容
        /// </summary>
        public void OpenFile(Diagram diagram)
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                DefaultExt = ".iu",
                Filter = "网络图格式(.iu)|*.iu"
            };
            if (dialog.ShowDialog() == true)
            {
                diagram.LoadFromXml(dialog.FileName);
                // Loading replaces every node, so the old root and current references no longer
                // point into the diagram and must be rebuilt from the Tags.
                SetRootValue(diagram);
            }
        }

        /// <summary>
        /// 读入文件后重新找出根节点：带方向标签的节点，第一个为根节点，第二个为另一个根节点
        /// </summary>
        public void SetRootValue(Diagram diagram)
        {
            // Everything is reset first, so a file with no direction-tagged nodes leaves all three
            // references null.
            RootNode = null;
            OtherNode = null;
            CurrNode = null;
            // The order of diagram.Nodes decides which tagged node becomes RootNode. A third or
            // later tagged node is ignored.
            foreach (DiagramNode node in diagram.Nodes)
            {
                if (node is ShapeNode && node.Tag is TreeLayoutDirections)
                {
                    if (RootNode == null)
                        RootNode = (ShapeNode)node;
                    else if (OtherNode == null)
                        OtherNode = (ShapeNode)node;
                }
            }
        }

        #endregion
    }
}
