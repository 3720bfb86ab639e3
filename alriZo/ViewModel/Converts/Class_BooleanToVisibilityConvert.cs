/*
 * Converts a bool to Visibility for WPF bindings: true shows the element, and false collapses it
 * rather than hiding it. The unboxing cast throws on null or non-bool values. ConvertBack maps
 * only Visible to true, so Hidden and Collapsed both give false.
 */
using System;
using System.Windows;
using System.Windows.Data;
using alriZo.ViewModel.Common;
using System.Globalization;
namespace alriZo.ViewModel.Converts
{
    public class Class_BooleanToVisibilityConvert : IValueConverter
    {
        /// <summary>
        /// 布尔转换为Visibility的转换器
        /// </summary>
        /// <param name="value">要转换的布尔类型值</param>
        /// <returns>对应的Visibility值</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool b = (bool)value;
            if (b) return Visibility.Visible;
            else return Visibility.Collapsed;
        }
        /// <summary>
        /// 根据Visibility的转换器
        /// </summary>
        /// <param name="value">要转换的Visibility类型值</param>
        /// <returns>对应的布尔值</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility v = (Visibility)value;
            if (v == Visibility.Visible) return true;
            else return false;
        }
    }
}
