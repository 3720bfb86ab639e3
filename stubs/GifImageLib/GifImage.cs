// 替身（stand-in）：代替动画 GIF 控件 GifImageLib，只含 winPictureBox 用到的类型和成员。
// 不是动画引擎：用 WPF 的 Image 显示 GIF 文件（第一帧）。
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace GifImageLib
{
    /// <summary>
    /// 显示 GIF 图片的控件（Stretch、Margin 即 Image 的属性）
    /// </summary>
    public class GifImage : Image
    {
        private string source;

        /// <summary>
        /// GIF 文件的路径
        /// </summary>
        public new string Source
        {
            get { return source; }
            set
            {
                source = value;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // 读入后即释放文件
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(Path.GetFullPath(value));
                image.EndInit();
                base.Source = image;
            }
        }
    }
}
