// 替身（stand-in）：代替动画 GIF 控件 GifImageLib，只含 winPictureBox 用到的类型和成员。
// 用 WPF 自带的 GifBitmapDecoder 解出各帧，按帧的位置、延时和处置方式合成后轮流显示。
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GifImageLib
{
    /// <summary>
    /// 显示动画 GIF 的控件
    /// </summary>
    public class GifImage : FrameworkElement
    {
        private readonly List<BitmapSource> frames = new List<BitmapSource>();
        private readonly List<TimeSpan> delays = new List<TimeSpan>();
        private readonly DispatcherTimer timer = new DispatcherTimer();
        private int index;
        private string source;
        private Stretch stretch = Stretch.Uniform;

        public GifImage()
        {
            timer.Tick += (s, e) =>
            {
                index = (index + 1) % frames.Count;
                timer.Interval = delays[index];
                InvalidateVisual();
            };
            Unloaded += (s, e) => timer.Stop();
            Loaded += (s, e) => { if (frames.Count > 1) timer.Start(); };
        }

        public Stretch Stretch
        {
            get { return stretch; }
            set { stretch = value; InvalidateMeasure(); InvalidateVisual(); }
        }

        /// <summary>
        /// GIF 文件的路径
        /// </summary>
        public string Source
        {
            get { return source; }
            set { source = value; Load(); }
        }

        private void Load()
        {
            timer.Stop();
            frames.Clear();
            delays.Clear();
            index = 0;
            GifBitmapDecoder decoder = new GifBitmapDecoder(new Uri(System.IO.Path.GetFullPath(source)),
                BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            int width = decoder.Frames[0].PixelWidth, height = decoder.Frames[0].PixelHeight;
            BitmapMetadata screen = decoder.Metadata;
            if (screen != null)
            {
                width = Math.Max(width, Convert.ToInt32(screen.GetQuery("/logscrdesc/Width")));
                height = Math.Max(height, Convert.ToInt32(screen.GetQuery("/logscrdesc/Height")));
            }

            // 逐帧合成：basis 是下一帧开始时的画面
            BitmapSource basis = null;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                BitmapMetadata meta = (BitmapMetadata)frame.Metadata;
                Rect rect = new Rect(Query(meta, "/imgdesc/Left"), Query(meta, "/imgdesc/Top"), frame.PixelWidth, frame.PixelHeight);
                int delay = Query(meta, "/grctlext/Delay");
                int disposal = Query(meta, "/grctlext/Disposal");

                BitmapSource composed = Render(width, height, dc =>
                {
                    if (basis != null)
                        dc.DrawImage(basis, new Rect(0, 0, width, height));
                    dc.DrawImage(frame, rect);
                });
                frames.Add(composed);
                delays.Add(TimeSpan.FromMilliseconds(delay > 1 ? delay * 10 : 100));

                if (disposal == 2)
                {
                    // 恢复背景：下一帧开始时本帧区域为空
                    BitmapSource prev = composed;
                    basis = Render(width, height, dc =>
                    {
                        dc.PushClip(new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(new Rect(0, 0, width, height)), new RectangleGeometry(rect)));
                        dc.DrawImage(prev, new Rect(0, 0, width, height));
                        dc.Pop();
                    });
                }
                else if (disposal != 3)
                    basis = composed;
                // 3：恢复到上一画面，basis 不变
            }
            InvalidateMeasure();
            InvalidateVisual();
            if (frames.Count > 1)
            {
                timer.Interval = delays[0];
                if (IsLoaded)
                    timer.Start();
            }
        }

        private static int Query(BitmapMetadata meta, string query)
        {
            object v = meta != null && meta.ContainsQuery(query) ? meta.GetQuery(query) : null;
            return v != null ? Convert.ToInt32(v) : 0;
        }

        private static BitmapSource Render(int width, int height, Action<DrawingContext> draw)
        {
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
                draw(dc);
            RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(dv);
            bmp.Freeze();
            return bmp;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (frames.Count == 0)
                return new Size();
            Size natural = new Size(frames[0].PixelWidth, frames[0].PixelHeight);
            if (stretch == Stretch.None || double.IsInfinity(availableSize.Width) || double.IsInfinity(availableSize.Height))
                return natural;
            return availableSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (frames.Count == 0)
                return;
            BitmapSource frame = frames[index];
            Size box = RenderSize;
            double sx = box.Width / frame.PixelWidth, sy = box.Height / frame.PixelHeight;
            switch (stretch)
            {
                case Stretch.None: sx = sy = 1; break;
                case Stretch.Uniform: sx = sy = Math.Min(sx, sy); break;
                case Stretch.UniformToFill: sx = sy = Math.Max(sx, sy); break;
            }
            double w = frame.PixelWidth * sx, h = frame.PixelHeight * sy;
            dc.PushClip(new RectangleGeometry(new Rect(box)));
            dc.DrawImage(frame, new Rect((box.Width - w) / 2, (box.Height - h) / 2, w, h));
            dc.Pop();
        }
    }
}
