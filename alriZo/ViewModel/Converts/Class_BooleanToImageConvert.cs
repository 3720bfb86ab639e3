/*
 * Maps a bool to one of two page images for WPF bindings: true gives the node-image picture and
 * false the plain node picture, each as a new BitmapImage built from a relative pack URI.
 */
using alriZo.ViewModel.Local.Data;
using System;
using System.Windows.Data;

namespace alriZo.ViewModel.Converts
{
    /// <summary>
    /// 真、假值转换为图片
    /// </summary>
    public class Class_BooleanToImageConvert : IValueConverter
    {
        /// <summary>
        /// 源数据转换为界面数据
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws if the bound value is null or not a bool, so this converter only
            // suits bool properties.
            var src = (bool)value;
            if (src)
                return new System.Windows.Media.Imaging.BitmapImage(
                        new Uri(@"/alriZo;Component/Resources/Images/Page/node-image.png",
                            UriKind.Relative));
            else
                return new System.Windows.Media.Imaging.BitmapImage(
                        new Uri(@"/alriZo;Component/Resources/Images/Page/node.png",
                            UriKind.Relative));
        }


        /// <summary>
        /// 界面数据转换为源数据
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
