// 替身（stand-in）：代替商业控件 MindFusion.Diagramming.Wpf 的树形布局，只做 alriZo 思维导图需要的简单排列。
using System;
using System.Collections.Generic;
using System.Windows;

namespace MindFusion.Diagramming.Wpf.Layout
{
    /// <summary>
    /// 树形布局：根节点不动，沿出发的连线把子孙节点按方向逐层排开，父节点居于子节点中间
    /// </summary>
    public class TreeLayout
    {
        /// <summary>相邻两层之间的距离</summary>
        private const double LevelDistance = 40;

        /// <summary>同层相邻节点之间的距离</summary>
        private const double NodeDistance = 15;

        public TreeLayout()
        {
            Type = TreeLayoutType.Centered;
            Direction = TreeLayoutDirections.LeftToRight;
            LinkType = TreeLayoutLinkType.Straight;
        }

        /// <summary>树根</summary>
        public DiagramNode Root { get; set; }

        /// <summary>
        /// Type is only stored here. This stub always centres a parent over its children, while the
        /// library's TreeLayout changes placement according to this value.
        /// </summary>
        public TreeLayoutType Type { get; set; }

        public TreeLayoutDirections Direction { get; set; }

        public TreeLayoutLinkType LinkType { get; set; }

        private bool Horizontal
        {
            get { return Direction == TreeLayoutDirections.LeftToRight || Direction == TreeLayoutDirections.RightToLeft; }
        }

        private bool Forward
        {
            get { return Direction == TreeLayoutDirections.LeftToRight || Direction == TreeLayoutDirections.TopToBottom; }
        }

        /// <summary>
        /// 排列 Root 的子树，重画连线，并扩大画布使其包含全部节点
        /// </summary>
        public void Arrange(Diagram diagram)
        {
            if (Root == null)
                return;
            Dictionary<DiagramNode, double> span = new Dictionary<DiagramNode, double>();
            Measure(Root, span);
            Place(Root, span);
            diagram.ResizeToFitItems(LevelDistance, true);
            diagram.InvalidateVisual();
        }

        /// <summary>
        /// 子节点：沿出发的连线，已计入的节点不再计入
        /// </summary>
        private static List<DiagramLink> ChildLinks(DiagramNode node, Dictionary<DiagramNode, double> seen)
        {
            List<DiagramLink> links = node.GetAllOutgoingLinks();
            links.RemoveAll(l => seen.ContainsKey(l.Destination));
            return links;
        }

        private double Main(Rect r, bool size)
        {
            return Horizontal ? (size ? r.Width : r.X) : (size ? r.Height : r.Y);
        }

        private double Cross(Rect r, bool size)
        {
            return Horizontal ? (size ? r.Height : r.Y) : (size ? r.Width : r.X);
        }

        private Point P(double main, double cross)
        {
            return Horizontal ? new Point(main, cross) : new Point(cross, main);
        }

        /// <summary>
        /// 子树在横向（与生长方向垂直）上占的宽度
        /// </summary>
        private double Measure(DiagramNode node, Dictionary<DiagramNode, double> span)
        {
            span[node] = 0;
            double sum = 0;
            List<DiagramLink> links = ChildLinks(node, span);
            foreach (DiagramLink l in links)
            {
                if (span.ContainsKey(l.Destination))
                    continue;
                sum += Measure(l.Destination, span) + NodeDistance;
            }
            if (links.Count > 0)
                sum -= NodeDistance;
            span[node] = Math.Max(Cross(node.Bounds, true), sum);
            return span[node];
        }

        private void Place(DiagramNode node, Dictionary<DiagramNode, double> span)
        {
            Rect pb = node.Bounds;
            double crossCenter = Cross(pb, false) + Cross(pb, true) / 2;
            List<DiagramLink> links = new List<DiagramLink>();
            double total = 0;
            foreach (DiagramLink l in node.GetAllOutgoingLinks())
            {
                // 每个子节点只属于第一次经过它的父节点
                if (!span.ContainsKey(l.Destination) || links.Exists(x => x.Destination == l.Destination) || l.Destination == Root)
                    continue;
                links.Add(l);
                total += span[l.Destination] + NodeDistance;
            }
            if (links.Count == 0)
                return;
            total -= NodeDistance;

            double start = crossCenter - total / 2;
            foreach (DiagramLink l in links)
            {
                DiagramNode child = l.Destination;
                Rect cb = child.Bounds;
                double s = span[child];
                double cross = start + s / 2 - Cross(cb, true) / 2;
                double main = Forward ? Main(pb, false) + Main(pb, true) + LevelDistance
                                      : Main(pb, false) - LevelDistance - Main(cb, true);
                child.Bounds = new Rect(P(main, cross), cb.Size);
                start += s + NodeDistance;
                span.Remove(child);
                Route(l);
                Place(child, span);
            }
        }

        /// <summary>
        /// 按连线类型重新计算连线经过的点
        /// </summary>
        private void Route(DiagramLink link)
        {
            Rect o = link.Origin.Bounds, d = link.Destination.Bounds;
            double oCross = Cross(o, false) + Cross(o, true) / 2;
            double dCross = Cross(d, false) + Cross(d, true) / 2;
            double oMain = Forward ? Main(o, false) + Main(o, true) : Main(o, false);
            double dMain = Forward ? Main(d, false) : Main(d, false) + Main(d, true);
            double mid = (oMain + dMain) / 2;

            link.ControlPoints.Clear();
            link.LinkShape = LinkShape.Polyline;
            switch (LinkType)
            {
                case TreeLayoutLinkType.Default:
                    link.ControlPoints.Add(P(Main(o, false) + Main(o, true) / 2, oCross));
                    link.ControlPoints.Add(P(Main(d, false) + Main(d, true) / 2, dCross));
                    break;
                case TreeLayoutLinkType.Straight:
                    link.ControlPoints.Add(P(oMain, oCross));
                    link.ControlPoints.Add(P(dMain, dCross));
                    break;
                case TreeLayoutLinkType.Curved:
                    link.LinkShape = LinkShape.Bezier;
                    link.ControlPoints.Add(P(oMain, oCross));
                    link.ControlPoints.Add(P(mid, oCross));
                    link.ControlPoints.Add(P(mid, dCross));
                    link.ControlPoints.Add(P(dMain, dCross));
                    break;
                case TreeLayoutLinkType.Cascading:
                    link.ControlPoints.Add(P(oMain, oCross));
                    link.ControlPoints.Add(P(mid, oCross));
                    link.ControlPoints.Add(P(mid, dCross));
                    link.ControlPoints.Add(P(dMain, dCross));
                    break;
                case TreeLayoutLinkType.OrthogonalTwoLine:
                    link.ControlPoints.Add(P(oMain, oCross));
                    link.ControlPoints.Add(P(oMain, dCross));
                    link.ControlPoints.Add(P(dMain, dCross));
                    break;
            }
        }
    }
}
