// 替身（stand-in）：代替商业控件 MindFusion.Diagramming.Wpf，只含 alriZo 思维导图用到的类型和成员。
// 不是原控件的引擎：只保存节点、连线的文字、位置、标签和样式，并用普通 WPF 绘制。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>
    /// 画布上的一项（节点或连线）
    /// </summary>
    public class DiagramItem : FrameworkElement
    {
        /// <summary>填充（节点）或线条（连线）的画刷</summary>
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(
            "Brush", typeof(Brush), typeof(DiagramItem), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnLookChanged));

        /// <summary>文字大小</summary>
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register(
            "FontSize", typeof(double), typeof(DiagramItem), new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>文字颜色</summary>
        public static readonly DependencyProperty TextBrushProperty = DependencyProperty.Register(
            "TextBrush", typeof(Brush), typeof(DiagramItem), new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        internal Diagram diagram;
        private bool selected;

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public Brush TextBrush
        {
            get { return (Brush)GetValue(TextBrushProperty); }
            set { SetValue(TextBrushProperty, value); }
        }

        /// <summary>
        /// 是否选中；选中的项在画布的 Selection 里
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value)
                    return;
                selected = value;
                if (diagram != null)
                {
                    if (value)
                        diagram.Selection.Items.list.Add(this);
                    else
                        diagram.Selection.Items.list.Remove(this);
                    diagram.InvalidateVisual();
                }
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 释放缓存的绘图数据（下次绘制时重新生成）
        /// </summary>
        public virtual void Dispose()
        {
        }

        private static void OnLookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 连线由画布绘制，颜色改变时画布要重绘
            DiagramItem item = (DiagramItem)d;
            if (item.diagram != null)
                item.diagram.InvalidateVisual();
        }
    }

    /// <summary>
    /// 节点
    /// </summary>
    public class DiagramNode : DiagramItem
    {
        /// <summary>节点的效果（如玻璃效果）</summary>
        public static readonly DependencyProperty EffectsSourceProperty = DependencyProperty.Register(
            "EffectsSource", typeof(List<NodeEffect>), typeof(DiagramNode), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        private Rect bounds = new Rect(0, 0, 100, 50);

        public List<NodeEffect> EffectsSource
        {
            get { return (List<NodeEffect>)GetValue(EffectsSourceProperty); }
            set { SetValue(EffectsSourceProperty, value); }
        }

        /// <summary>
        /// 节点在画布上的位置和大小（画布坐标）
        /// </summary>
        public Rect Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                InvalidateMeasure();
                InvalidateVisual();
                if (diagram != null)
                {
                    diagram.InvalidateMeasure();
                    diagram.InvalidateArrange();
                    diagram.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 能否折叠/展开子节点（替身只保存此值）
        /// </summary>
        public bool Expandable { get; set; }

        /// <summary>
        /// 从本节点出发的连线
        /// </summary>
        public List<DiagramLink> GetAllOutgoingLinks()
        {
            List<DiagramLink> links = new List<DiagramLink>();
            if (diagram != null)
            {
                foreach (DiagramLink link in diagram.Links)
                {
                    if (link.Origin == this)
                        links.Add(link);
                }
            }
            return links;
        }

        /// <summary>
        /// 指向本节点的连线
        /// </summary>
        public List<DiagramLink> GetAllIncomingLinks()
        {
            List<DiagramLink> links = new List<DiagramLink>();
            if (diagram != null)
            {
                foreach (DiagramLink link in diagram.Links)
                {
                    if (link.Destination == this)
                        links.Add(link);
                }
            }
            return links;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return bounds.Size;
        }
    }

    /// <summary>
    /// 带外形和文字的节点
    /// </summary>
    public class ShapeNode : DiagramNode
    {
        private string text = "";
        private Shape shape;
        private Geometry geometry;

        public ShapeNode(Diagram diagram)
        {
            this.diagram = diagram;
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; InvalidateVisual(); }
        }

        /// <summary>
        /// 外形；为 null 时画成长方形
        /// </summary>
        public Shape Shape
        {
            get { return shape; }
            set { shape = value; geometry = null; InvalidateVisual(); }
        }

        public override void Dispose()
        {
            geometry = null;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            geometry = null;
            return finalSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            Rect r = new Rect(0, 0, Bounds.Width, Bounds.Height);
            if (geometry == null)
                geometry = shape != null ? shape.CreateGeometry(r) : new RectangleGeometry(r);

            dc.DrawGeometry(Brush ?? Brushes.White, new Pen(Brushes.Black, 1), geometry);

            List<NodeEffect> effects = EffectsSource;
            if (effects != null && effects.Exists(ef => ef is GlassEffect))
            {
                // 玻璃效果：上半部叠一层半透明的白色渐变
                dc.PushClip(geometry);
                dc.DrawRectangle(new LinearGradientBrush(Color.FromArgb(150, 255, 255, 255), Color.FromArgb(30, 255, 255, 255), 90),
                    null, new Rect(0, 0, r.Width, r.Height / 2));
                dc.Pop();
            }

            if (text.Length > 0)
            {
                FormattedText ft = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface("Microsoft YaHei"), FontSize, TextBrush ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                ft.MaxTextWidth = Math.Max(1, r.Width - 6);
                ft.TextAlignment = TextAlignment.Center;
                dc.DrawText(ft, new Point(3, (r.Height - ft.Height) / 2));
            }

            if (Selected)
            {
                Pen pen = new Pen(Brushes.DimGray, 1) { DashStyle = DashStyles.Dash };
                dc.DrawRectangle(null, pen, new Rect(-3, -3, r.Width + 6, r.Height + 6));
            }
        }
    }

    /// <summary>
    /// 连接两个节点的连线（由画布绘制）
    /// </summary>
    public class DiagramLink : DiagramItem
    {
        private readonly List<Point> controlPoints = new List<Point>();

        public DiagramLink(Diagram diagram, DiagramNode origin, DiagramNode destination)
        {
            this.diagram = diagram;
            Origin = origin;
            Destination = destination;
        }

        public DiagramNode Origin { get; private set; }

        public DiagramNode Destination { get; private set; }

        /// <summary>
        /// 折线或曲线
        /// </summary>
        public LinkShape LinkShape { get; set; }

        /// <summary>
        /// 连线经过的点（画布坐标）；为空时画两节点中心之间的直线
        /// </summary>
        public List<Point> ControlPoints
        {
            get { return controlPoints; }
        }

        internal void Draw(DrawingContext dc, Vector offset)
        {
            List<Point> pts = new List<Point>(controlPoints);
            if (pts.Count < 2)
            {
                pts.Clear();
                pts.Add(Center(Origin.Bounds));
                pts.Add(Center(Destination.Bounds));
            }
            // No arrowhead is drawn at the destination end, unlike the library, whose links get an
            // arrowhead by default.
            Pen pen = new Pen(Brush ?? Brushes.Black, Selected ? 2 : 1);

            PathFigure figure = new PathFigure { StartPoint = pts[0] + offset, IsFilled = false };
            if (LinkShape == LinkShape.Bezier && pts.Count == 4)
                figure.Segments.Add(new BezierSegment(pts[1] + offset, pts[2] + offset, pts[3] + offset, true));
            else
                for (int i = 1; i < pts.Count; i++)
                    figure.Segments.Add(new LineSegment(pts[i] + offset, true));
            dc.DrawGeometry(null, pen, new PathGeometry(new PathFigure[] { figure }));
        }

        private static Point Center(Rect r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }
    }

    /// <summary>
    /// 节点外形：在 0..100 的网格上画出的轮廓，随节点大小缩放
    /// </summary>
    public class Shape
    {
        public Shape(ElementTemplate[] outline, FillRule fillRule)
        {
            Outline = outline;
            FillRule = fillRule;
        }

        public ElementTemplate[] Outline { get; private set; }

        public FillRule FillRule { get; private set; }

        internal Geometry CreateGeometry(Rect r)
        {
            PathGeometry pg = new PathGeometry { FillRule = FillRule };
            PathFigure figure = null;
            foreach (ElementTemplate t in Outline)
            {
                LineTemplate line = t as LineTemplate;
                if (line == null)
                    continue;
                Point p1 = new Point(r.X + line.X1 * r.Width / 100, r.Y + line.Y1 * r.Height / 100);
                Point p2 = new Point(r.X + line.X2 * r.Width / 100, r.Y + line.Y2 * r.Height / 100);
                // 首尾相接的线段连成一个图形，否则另起一个
                if (figure == null || (figure.Segments.Count > 0 && ((LineSegment)figure.Segments[figure.Segments.Count - 1]).Point != p1))
                {
                    figure = new PathFigure { StartPoint = p1, IsClosed = true };
                    pg.Figures.Add(figure);
                }
                figure.Segments.Add(new LineSegment(p2, true));
            }
            return pg;
        }
    }

    /// <summary>
    /// 外形轮廓中的一段
    /// </summary>
    public abstract class ElementTemplate
    {
    }

    /// <summary>
    /// 外形轮廓中的一条直线（0..100 网格坐标）
    /// </summary>
    public class LineTemplate : ElementTemplate
    {
        public LineTemplate(double x1, double y1, double x2, double y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        public double X1 { get; private set; }
        public double Y1 { get; private set; }
        public double X2 { get; private set; }
        public double Y2 { get; private set; }
    }

    /// <summary>
    /// 节点效果
    /// </summary>
    public abstract class NodeEffect
    {
    }

    /// <summary>
    /// 玻璃效果：节点上半部加一层亮光
    /// </summary>
    public class GlassEffect : NodeEffect
    {
    }
}
