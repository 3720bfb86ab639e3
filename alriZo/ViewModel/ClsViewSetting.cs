/*
 * Default settings for a MindFusion tree diagram, held in public fields with no logic: tree
 * directions, a centered layout with two-segment orthogonal links, a square node outline,
 * collapsed table visibility, two node styles, an expandable flag and an optional image.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Layout;
using System.Windows.Media.Media3D;
using System.Drawing;
namespace alriZo.ViewModel
{
    public class ClsViewSetting
    {
        public TreeLayoutDirections _TreeLayoutDirections = TreeLayoutDirections.LeftToRight;
        /// <summary>
        /// Top-to-bottom alternative to the left-to-right direction above; both are plain fields
        /// and neither is applied here.
        /// </summary>
        public TreeLayoutDirections _TreeLayoutDirectionsY = TreeLayoutDirections.TopToBottom;
        public TreeLayoutType _TreeLayoutType = TreeLayoutType.Centered;
        public TreeLayoutLinkType _TreeLayoutLinkType = TreeLayoutLinkType.OrthogonalTwoLine;
        /// <summary>
        /// Closed square outline on a 0–100 box: four segments run clockwise from the top-left
        /// corner back to the start and are filled with the nonzero rule.
        /// </summary>
        public Shape _Shape = new Shape(new ElementTemplate[] {
                        new LineTemplate(0, 0, 100, 0),
                        new LineTemplate(100, 0, 100, 100),
                        new LineTemplate(100, 100, 0, 100),
                        new LineTemplate(0, 100, 0, 0)
                    }, System.Windows.Media.FillRule.Nonzero);
        //矩形的外形设置
        public Visibility _Visibility = Visibility.Collapsed;//表格的显示状态
        /// <summary>
        /// A gradient from partly transparent white (alpha 100) to an opaque color at a 45-degree
        /// angle, with a glass effect and font size 10.5.
        /// </summary>
        public Style _Style_Blue = new Style
        {
            Setters = { 
                    new Setter(DiagramItem.BrushProperty
                                ,new LinearGradientBrush(
                                                            //矩形颜色渐变方案蓝色
                                                            System.Windows.Media.Color.FromArgb(100, 255, 255, 255), 
                                                            System.Windows.Media.Color.FromArgb(255, 0, 128, 192), 
                                                            45//矩形开始变色的方向
                                )),//设置Node节点的注释　、Node上的文字
                    new Setter(DiagramNode.EffectsSourceProperty, 
                                    new List<NodeEffect>(new NodeEffect[] 
                                                                        { new GlassEffect()//.颜色捉做效果  
                                                        })),
                    new Setter(DiagramItem.FontSizeProperty,10.5 ),
            }
        };
        /// <summary>
        /// This gradient starts opaque and ends at alpha 0, so nodes fade to fully transparent
        /// along the 45-degree direction; the effect and font size match the style above.
        /// </summary>
        public Style _Style_One = new Style
        {
            Setters = { 
                    new Setter(DiagramItem.BrushProperty
                                ,new LinearGradientBrush(
                                                            System.Windows.Media.Color.FromArgb(255, 100, 255, 255), //矩形颜色渐变方案蓝色
                                                            System.Windows.Media.Color.FromArgb(0, 255, 128, 192),//矩形颜色渐变方案淡绿色
                                                            45//矩形开始变色的方向
                                )),//设置Node节点的注释　、Node上的文字
                    new Setter(DiagramNode.EffectsSourceProperty, 
                                    new List<NodeEffect>(new NodeEffect[] { new GlassEffect()//.颜色捉做效果  
                                                        })),
                    new Setter(DiagramItem.FontSizeProperty,10.5 ),
            }
        };
        public bool _Expandable = true;
        public System.Drawing.Image _Image = null;//图片
    }

}
