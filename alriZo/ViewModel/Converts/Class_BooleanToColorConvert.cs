/*
 * Maps a bool to a colour written as a string: a hex colour for true and the named colour
 * OrangeRed for false.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Drawing;

namespace alriZo.ViewModel.Converts
{
    public class Class_BooleanToColorConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The back color.
            bool isLoc = (bool)value;
            if (isLoc) return "#ffa5cdff";
            else return "OrangeRed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects a System.Drawing.Color. Only OrangeRed converts back to false, and any other
            // type throws on the cast.
            Color color = (Color)value;
            if (color == Color.OrangeRed) return false;
            else return true;
        }
    }
}
