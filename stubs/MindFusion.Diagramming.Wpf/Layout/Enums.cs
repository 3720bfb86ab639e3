// 替身（stand-in）：代替商业控件 MindFusion.Diagramming.Wpf 的树形布局部分，只含 alriZo 用到的成员。

namespace MindFusion.Diagramming.Wpf.Layout
{
    /// <summary>
    /// 树的生长方向
    /// </summary>
    public enum TreeLayoutDirections
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft
    }

    /// <summary>
    /// 布局后连线的走法
    /// </summary>
    public enum TreeLayoutLinkType
    {
        /// <summary>两节点中心之间的直线</summary>
        Default,
        /// <summary>父节点外侧边到子节点内侧边的直线</summary>
        Straight,
        /// <summary>曲线</summary>
        Curved,
        /// <summary>三段直角折线</summary>
        Cascading,
        /// <summary>两段直角折线</summary>
        OrthogonalTwoLine
    }

    /// <summary>
    /// 父节点相对子节点的位置
    /// </summary>
    public enum TreeLayoutType
    {
        /// <summary>父节点居于子节点的中间</summary>
        Centered
    }
}
