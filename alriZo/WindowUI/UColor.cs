/*
 * Colour-picking button: a click opens the system colour dialog seeded with the current ForeColor,
 * and an accepted colour becomes the new ForeColor. The picking flag gates the ForeColorChanged
 * event so it is raised only for choices made in the dialog. Any ForeColor change still repaints
 * the bottom strip that shows the colour over the stretched background image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace alriZo.WindowUI
{
    /// <summary>
    /// 颜色选择按钮：单击弹出颜色对话框，选定的颜色放在 ForeColor 中并发出 ForeColorChanged；
    /// 按钮显示 BackgroundImage，下边一条显示当前颜色
    /// </summary>
    public class UColor : UserControl
    {
        /// <summary>
        /// 正在由颜色对话框改变颜色（宿主同步前景色时不发出 ForeColorChanged）
        /// </summary>
        private bool picking = false;

        public UColor()
        {
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.Cursor = Cursors.Hand;
            this.DoubleBuffered = true;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = this.ForeColor;
                dialog.FullOpen = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The flag must be set before ForeColor changes, because the setter calls
                    // OnForeColorChanged at once. It is cleared afterwards so later changes made
                    // in code stay silent.
                    picking = true;
                    // 选了与当前相同的颜色也要应用一次
                    if (this.ForeColor == dialog.Color)
                        this.OnForeColorChanged(EventArgs.Empty);
                    else
                        this.ForeColor = dialog.Color;
                    picking = false;
                }
            }
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            this.Invalidate();
            // When ForeColor changes from outside the dialog, base is not called, so subscribers
            // get no event, but the control still repaints.
            if (picking)
                base.OnForeColorChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush brush = new SolidBrush(this.ForeColor))
            {
                // The strip is 3 pixels high, inset 2 pixels from each side, and ends 2 pixels
                // above the bottom. For a 24×24 control it covers x 2 to 21 and y 19 to 21.
                e.Graphics.FillRectangle(brush, 2, this.Height - 5, this.Width - 4, 3);
            }
        }
    }
}
