/*
 * Maps a file-source enum value to the star icon shown for it, loaded from the application's
 * embedded resources. The conversion runs one way only.
 */
using System;
using System.Windows.Data;
using alriZo.Common.Enums;
using System.Windows.Media.Imaging;


namespace alriZo.ViewModel.Converts
{
    /// <summary>
    /// Enum to Star Image
    /// </summary>
    public class Class_EnumToImageConvert : IValueConverter
    {
        //将文件来源转换为文件头星型图标

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage uri = null;
            // The unboxing cast throws for any value that is not a FileSourceEnum.FileSource. An
            // enum value that matches no case returns null.
            switch ((FileSourceEnum.FileSource)value )
            {
                case FileSourceEnum.FileSource.mine:
                    uri = new BitmapImage(new Uri("/alriZo;Component/Resources/Images/Page/star_green.png", UriKind.Relative));
                    break;
                case FileSourceEnum.FileSource.shre:
                // shre and other share the yellow star; only mine gets the green one.
                case FileSourceEnum.FileSource.other:
                    uri = new BitmapImage(new Uri("/alriZo;Component/Resources/Images/Page/star_yellow.png", UriKind.Relative));
                    break;

            }
            return uri;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
