/*
 * Draws a small filled triangle over a list column header to show its sort direction: the path
 * data gives an upward-pointing triangle for ascending and a downward-pointing one for descending.
 * The direction is fixed when the adorner is built. Each render works out the position again from
 * the adorned element's current size, so the arrow follows the header when it is resized.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace alriZo.Common
{
    /// <summary>
    /// 装饰器,实际上是列表头上的排序的三角方向
    /// </summary>
    public class Class_SortAdorner : Adorner
    {
        #region 定义变量
        // Get the correct arrow geometry.
        private static readonly Geometry _AscGeometry = Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");
        /// <summary>
        /// Both shapes are 10 units wide and 5 high, and their top-left corner is at the origin, so
        /// the transform in OnRender alone decides where they appear.
        /// </summary>
        private static readonly Geometry _DescGeometry = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

        private double offsetX;
        private double offsetY;
        /// <summary>
        /// 排序方式
        /// </summary>
        public System.ComponentModel.ListSortDirection Direction { get; private set; }
        #endregion
        /// <summary>
        /// 当列排序时使用该装饰器显示列头排序箭头
        /// </summary>
        /// <param name="element">列表项</param>
        /// <param name="direction">排序方式 </param>
        public Class_SortAdorner(UIElement element, System.ComponentModel.ListSortDirection direction)
            : base(element)
        {
            this.Direction = direction;
            this.IsHitTestVisible = false;
        }

        /// <summary>
        /// 当该装饰器呈现时调用该方法，重写该方法显示排序装饰器
        /// </summary>
        /// <param name="drawingContext">绘制的目标上下文 </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Headers narrower than 65 get no arrow at all, so it never overlaps short header
            // text.
            if (this.AdornedElement.RenderSize.Width < 65) return;

            // For a 100×30 header the arrow moves to (74, 12.5), so it spans x 74–84 and y
            // 12.5–17.5: it sits right of centre and is centred vertically by subtracting half its
            // 5-unit height.
            this.offsetX = this.AdornedElement.RenderSize.Width / 2 + 24;
            this.offsetY = this.AdornedElement.RenderSize.Height / 2 - 2.5;

            Geometry geometry = this.Direction == System.ComponentModel.ListSortDirection.Ascending ? _AscGeometry : _DescGeometry;
            Brush drawColor = new SolidColorBrush(Color.FromRgb(192, 203, 217));

            drawingContext.PushTransform(new TranslateTransform(this.offsetX, this.offsetY));
            drawingContext.DrawGeometry(drawColor, null, geometry);
            drawingContext.Pop();
        }
    }
}
