/*
 * Lets one ItemState drive two alternative elements, with the converter parameter naming the
 * element as "txt" or "btn". Error, Verified, Downloaded, Downloading, NonCheck and Invalid show
 * the "txt" element; Loaded and NoLoad show the "btn" one; any other state collapses both. The
 * parameter match is case-sensitive, and a null parameter throws on ToString. Only one-way
 * bindings work, because ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using alriZo.Common.Enums;
using System.Globalization;
namespace alriZo.ViewModel.Converts
{
    public class Class_EnumToVisibilityConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;
            ItemStateEnum.ItemState itemState = (ItemStateEnum.ItemState)value;
            switch (itemState)
            {
                case ItemStateEnum.ItemState.Error:
                case ItemStateEnum.ItemState.Verified:
                case ItemStateEnum.ItemState.Downloaded:
                case ItemStateEnum.ItemState.Downloading:
                case ItemStateEnum.ItemState.NonCheck:
                case ItemStateEnum.ItemState.Invalid:
                    result = parameter.ToString().Equals("txt") ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case ItemStateEnum.ItemState.Loaded:
                case ItemStateEnum.ItemState.NoLoad:
                    result = parameter.ToString().Equals("btn") ? Visibility.Visible : Visibility.Collapsed;
                    break;
                default:
                    break;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
