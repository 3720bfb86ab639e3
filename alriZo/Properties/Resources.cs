/*
 * Loads the mind-map colour-button images from the running WPF application's packaged resources
 * whenever they are asked for. Each property getter passes its own name to GetBitmap, which builds
 * a relative URI under the image folder and wraps the resource stream in a GDI+ Bitmap, so nothing
 * is cached.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Resources;

namespace alriZo.Properties
{
    /// <summary>
    /// 程序内嵌的图片（思维导图的颜色选择按钮），取自 Resources/Images/MInd 下的资源
    /// </summary>
    internal class Resources
    {
        internal Resources()
        {
        }

        /// <summary>字体颜色（全部）</summary>
        internal static Bitmap t_color_all
        {
            // Every read loads and decodes the image again, so two reads of the same property give
            // two separate Bitmap objects.
            get { return GetBitmap("t_color_all"); }
        }

        /// <summary>字体颜色（选中）</summary>
        internal static Bitmap t_color
        {
            get { return GetBitmap("t_color"); }
        }

        /// <summary>节点颜色（选中）</summary>
        internal static Bitmap n_color
        {
            get { return GetBitmap("n_color"); }
        }

        /// <summary>节点颜色（全部）</summary>
        internal static Bitmap n_color_all
        {
            get { return GetBitmap("n_color_all"); }
        }

        /// <summary>连线颜色（全部）</summary>
        internal static Bitmap l_color_all
        {
            get { return GetBitmap("l_color_all"); }
        }

        /// <summary>
        /// 读出程序资源中的图片（流不关闭：GDI+ 的图片要一直用它）
        /// </summary>
        private static Bitmap GetBitmap(string name)
        {
            // The name becomes the file stem of a relative URI, so "t_color" resolves to
            // "/Resources/Images/MInd/t_color.png" inside the application's resources.
            StreamResourceInfo info = Application.GetResourceStream(new Uri("/Resources/Images/MInd/" + name + ".png", UriKind.Relative));
            return new Bitmap(info.Stream);
        }
    }
}
