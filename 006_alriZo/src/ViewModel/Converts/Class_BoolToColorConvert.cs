using System;
using System.Windows;
using System.Windows.Data;
using System.Drawing;

namespace alriZo.ViewModel.Converts
{
    public class Class_BoolToColorConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The back color.
            bool isSel = (bool)value;
            // Returns a string for true and a Color for false, so the target has to accept both; a
            // non-bool value throws on the cast.
            if (isSel) return "bgColor";
            else return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Color color = (Color)value;
            // Any colour other than Transparent converts back to true.
            if (color == Color.Transparent) return false;
            else return true;
        }
    }
}
