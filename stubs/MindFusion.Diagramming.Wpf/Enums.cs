// 替身（stand-in）：代替商业控件 MindFusion.Diagramming.Wpf，只含 alriZo 思维导图用到的类型和成员。
// 不是原控件的引擎：只保存节点、连线的文字、位置、标签和样式，并用普通 WPF 绘制。

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>
    /// 展开按钮的位置（替身只保存此值）
    /// </summary>
    public enum ExpandButtonPosition
    {
        OuterRight,
        OuterBottom
    }

    /// <summary>
    /// 背景图片的排列方式
    /// </summary>
    public enum ImageAlign
    {
        /// <summary>居中显示一次</summary>
        Center,
        /// <summary>平铺</summary>
        Tile
    }

    /// <summary>
    /// 连线的画法：折线或贝塞尔曲线
    /// </summary>
    public enum LinkShape
    {
        Polyline,
        Bezier
    }
}
