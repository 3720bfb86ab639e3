/*
 * Turns the first bound value of a multi-binding into a visibility; any further values are
 * ignored, and converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using alriZo.ViewModel.Local.Data;

namespace alriZo.ViewModel.Converts
{
    public class Class_BoolToVisibilityConvert : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType,
               object parameter, System.Globalization.CultureInfo culture)
        {
            object value0 = values[0];
            if (value0 == null) return Visibility.Collapsed;
            Class_Node node = value0 as Class_Node;
            // Visible only for a Class_Node whose IsShowStore is false; null, any other type, or
            // IsShowStore true all give Collapsed.
            if (node == null || node.IsShowStore) return Visibility.Collapsed;
            else return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
               object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
