/*
 * Binding converter that returns Visible only for the exact string "0". Any other string,
 * including null, gives Hidden, which keeps the element's layout space. Converting back is not
 * supported.
 */
using System;
using System.Windows.Data;
using System.Windows;
namespace alriZo.ViewModel.Converts
{
    public class Class_String2VisibilityConvert:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strValue = (string)value;
            if (strValue == "0") return Visibility.Visible; else return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
