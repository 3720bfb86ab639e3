/*
 * Turns a path or URI string into a BitmapImage for binding. It falls back to the t_no.png
 * placeholder when the value is null, empty, or names a file that does not exist. Strings starting
 * with '/' are treated as resource URIs and built directly. Other strings are treated as file
 * paths and checked with File.Exists first.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Data;

namespace alriZo.ViewModel.Converts
{
    public class Class_UriToImageSourceConvert : IValueConverter
    {
        /// <summary>
        /// 修正了解析路径前一个字符为/后等判断相关
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null || value.ToString()=="")
            {
                return new BitmapImage(new Uri("/alriZo;Component/Resources/Images/Page/t_no.png", UriKind.Relative));
            }

            else if (value.ToString()[0] != '/')
            {
                // For example, C:\pics\a.png goes through this check, while /alriZo;Component/...
                // skips it and reaches the last branch.
                if (!File.Exists(value.ToString()))
                {
                    return new BitmapImage(new Uri("/alriZo;Component/Resources/Images/Page/t_no.png", UriKind.Relative));
                }
                else
                {
                    BitmapImage logo = new BitmapImage();
                    logo.BeginInit();
                    logo.UriSource = new Uri(value.ToString(), UriKind.RelativeOrAbsolute);
                    // OnLoad reads the whole image during EndInit, so the file is not held open
                    // after conversion.
                    logo.CacheOption = BitmapCacheOption.OnLoad;
                    logo.EndInit();
                    return logo;
                }
            }
            else
            {
                // Values starting with '/' get no existence check and no placeholder fallback.
                return new BitmapImage(new Uri(value.ToString(), UriKind.RelativeOrAbsolute));
            }

        }

        /// <summary>
        /// 不做后向转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
