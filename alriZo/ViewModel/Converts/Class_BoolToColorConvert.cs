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
            // Returns a WPF brush: the system's selection colour for true, transparent for false; a
            // non-bool value throws on the cast.
            if (isSel) return System.Windows.SystemColors.HighlightBrush;
            else return System.Windows.Media.Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Media.Brush color = value as System.Windows.Media.Brush;
            // Any brush other than Transparent converts back to true.
            if (color == System.Windows.Media.Brushes.Transparent) return false;
            else return true;
        }
    }
}
