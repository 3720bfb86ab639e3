// 替身（stand-in）：代替商业控件 MindFusion.Diagramming.Wpf，只含 alriZo 思维导图用到的类型和成员。
// 画布的 XML 存取：节点（文字、位置、外形、颜色、字号、效果、标签）和连线（两端、颜色、画法、经过的点）。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace MindFusion.Diagramming.Wpf
{
    public partial class Diagram
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// 把画布保存为 XML 文件
        /// </summary>
        public void SaveToXml(string fileName)
        {
            XElement nodes = new XElement("Nodes");
            List<DiagramNode> order = new List<DiagramNode>(Nodes);
            foreach (DiagramNode n in Nodes)
            {
                XElement x = new XElement("Node",
                    new XAttribute("Id", order.IndexOf(n)),
                    new XAttribute("Bounds", n.Bounds.ToString(Inv)),
                    new XAttribute("Expandable", n.Expandable),
                    new XAttribute("FontSize", n.FontSize.ToString(Inv)));
                ShapeNode sn = n as ShapeNode;
                if (sn != null)
                {
                    x.Add(new XAttribute("Text", sn.Text));
                    if (sn.Shape != null)
                    {
                        XElement shape = new XElement("Shape", new XAttribute("FillRule", sn.Shape.FillRule));
                        foreach (ElementTemplate t in sn.Shape.Outline)
                        {
                            LineTemplate l = t as LineTemplate;
                            if (l != null)
                                shape.Add(new XElement("Line", new XAttribute("X1", l.X1), new XAttribute("Y1", l.Y1),
                                    new XAttribute("X2", l.X2), new XAttribute("Y2", l.Y2)));
                        }
                        x.Add(shape);
                    }
                }
                AddBrush(x, "Brush", n.Brush);
                AddBrush(x, "TextBrush", n.TextBrush);
                if (n.EffectsSource != null)
                {
                    XElement effects = new XElement("Effects");
                    foreach (NodeEffect ef in n.EffectsSource)
                        effects.Add(new XElement(ef.GetType().Name));
                    x.Add(effects);
                }
                // 标签只保存枚举和简单值，记下类型以便读回
                if (n.Tag is IConvertible)
                    x.Add(new XElement("Tag", new XAttribute("Type", n.Tag.GetType().AssemblyQualifiedName),
                        Convert.ToString(n.Tag, Inv)));
                nodes.Add(x);
            }

            XElement links = new XElement("Links");
            foreach (DiagramLink l in Links)
            {
                XElement x = new XElement("Link",
                    new XAttribute("Origin", order.IndexOf(l.Origin)),
                    new XAttribute("Destination", order.IndexOf(l.Destination)),
                    new XAttribute("Shape", l.LinkShape));
                AddBrush(x, "Brush", l.Brush);
                foreach (Point p in l.ControlPoints)
                    x.Add(new XElement("Point", p.ToString(Inv)));
                links.Add(x);
            }

            XElement root = new XElement("Diagram",
                new XAttribute("Version", 1),
                new XAttribute("Bounds", bounds.ToString(Inv)),
                new XAttribute("BackgroundImageAlign", backgroundImageAlign),
                new XAttribute("ExpandButtonPosition", ExpandButtonPosition),
                new XAttribute("NodesExpandable", NodesExpandable),
                nodes, links);
            BitmapImage bi = backgroundImage as BitmapImage;
            if (bi != null && bi.UriSource != null)
                root.Add(new XAttribute("BackgroundImage", bi.UriSource.OriginalString));
            new XDocument(root).Save(fileName);
        }

        /// <summary>
        /// 读入 XML 文件，替换画布上现有的内容
        /// </summary>
        public void LoadFromXml(string fileName)
        {
            XElement root = XDocument.Load(fileName).Root;
            if (root == null || root.Name != "Diagram")
                throw new FormatException("不是画布文件：" + fileName);

            EndEdit(false);
            foreach (DiagramNode n in new List<DiagramNode>(Nodes))
                Nodes.Remove(n);
            activeItem = null;

            Bounds = Rect.Parse((string)root.Attribute("Bounds"));
            BackgroundImageAlign = (ImageAlign)Enum.Parse(typeof(ImageAlign), (string)root.Attribute("BackgroundImageAlign"));
            ExpandButtonPosition = (ExpandButtonPosition)Enum.Parse(typeof(ExpandButtonPosition), (string)root.Attribute("ExpandButtonPosition"));
            NodesExpandable = (bool)root.Attribute("NodesExpandable");
            string image = (string)root.Attribute("BackgroundImage");
            BackgroundImage = image != null ? new BitmapImage(new Uri(image, UriKind.RelativeOrAbsolute)) : null;

            List<DiagramNode> order = new List<DiagramNode>();
            foreach (XElement x in root.Element("Nodes").Elements("Node"))
            {
                // Every node is rebuilt as a ShapeNode whatever type was saved, unlike the
                // library, whose loading restores each item's own class.
                ShapeNode n = new ShapeNode(this);
                n.Text = (string)x.Attribute("Text");
                n.Bounds = Rect.Parse((string)x.Attribute("Bounds"));
                n.Expandable = (bool)x.Attribute("Expandable");
                n.FontSize = double.Parse((string)x.Attribute("FontSize"), Inv);
                XElement shape = x.Element("Shape");
                if (shape != null)
                {
                    List<ElementTemplate> outline = new List<ElementTemplate>();
                    foreach (XElement l in shape.Elements("Line"))
                        outline.Add(new LineTemplate((double)l.Attribute("X1"), (double)l.Attribute("Y1"), (double)l.Attribute("X2"), (double)l.Attribute("Y2")));
                    n.Shape = new Shape(outline.ToArray(), (FillRule)Enum.Parse(typeof(FillRule), (string)shape.Attribute("FillRule")));
                }
                Brush b = ReadBrush(x, "Brush");
                if (b != null)
                    n.Brush = b;
                b = ReadBrush(x, "TextBrush");
                if (b != null)
                    n.TextBrush = b;
                XElement effects = x.Element("Effects");
                if (effects != null)
                {
                    List<NodeEffect> list = new List<NodeEffect>();
                    foreach (XElement ef in effects.Elements())
                    {
                        // Only GlassEffect is rebuilt and any other effect element is dropped,
                        // while the library restores its other node effects as well.
                        if (ef.Name == "GlassEffect")
                            list.Add(new GlassEffect());
                    }
                    n.EffectsSource = list;
                }
                XElement tag = x.Element("Tag");
                if (tag != null)
                {
                    Type type = Type.GetType((string)tag.Attribute("Type"), true);
                    n.Tag = type.IsEnum ? Enum.Parse(type, tag.Value) : Convert.ChangeType(tag.Value, type, Inv);
                }
                order.Add(n);
                Nodes.Add(n);
            }

            foreach (XElement x in root.Element("Links").Elements("Link"))
            {
                DiagramLink l = new DiagramLink(this, order[(int)x.Attribute("Origin")], order[(int)x.Attribute("Destination")]);
                l.LinkShape = (LinkShape)Enum.Parse(typeof(LinkShape), (string)x.Attribute("Shape"));
                Brush b = ReadBrush(x, "Brush");
                if (b != null)
                    l.Brush = b;
                foreach (XElement p in x.Elements("Point"))
                    l.ControlPoints.Add(Point.Parse(p.Value));
                Links.Add(l);
            }
            InvalidateVisual();
        }

        private static void AddBrush(XElement x, string name, Brush brush)
        {
            if (brush != null)
                x.Add(new XElement(name, XamlWriter.Save(brush)));
        }

        private static Brush ReadBrush(XElement x, string name)
        {
            XElement b = x.Element(name);
            return b != null ? (Brush)XamlReader.Parse(b.Value) : null;
        }
    }
}
