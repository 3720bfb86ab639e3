/*
 * Picks the action text for a row from the first value of a multi-binding only. A Class_Folder
 * gives download, update or expand text, and a Class_File gives edit, update or details text. Any
 * other type gives an empty string.
 */
using alriZo.ViewModel.Local.Data;
using System;
using System.Windows.Data;

namespace alriZo.ViewModel.Converts
{
    /// <summary>
    /// 状态转换为操作文字
    /// </summary>
    public class Class_StatusToStringConvert : IMultiValueConverter
    {
        /// <summary>
        /// 源数据转换为界面数据
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = string.Empty;
            var view = values[0];
            // The type check is an exact match, so a subclass of either class gets the empty
            // result; a null first value throws here.
            if (view.GetType() == typeof(Class_Folder))
            {
                var cat = view as Class_Folder;
                // CanDownable is checked first, so a folder that is both downloadable and
                // updatable shows the download text.
                if (cat.CanDownable)
                    result = "下载";
                else if (cat.CanUpdatable)
                    result = "更新";
                else
                    result = "展开";
            }
            if (view.GetType() == typeof(Class_File))
            {
                var f = view as Class_File;
                if(f.ItemType.Equals("普通", StringComparison.CurrentCultureIgnoreCase))
                    result = "编辑";
                else
                {
                    // A file that is not of the plain type shows update only when both flags hold.
                    if (f.IsProfile  && f.CanUpdatable)
                        result = "更新";
                    else
                        result = "详细";
                }
            }
            return result;
        }


        /// <summary>
        /// 界面数据转换为源数据
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

    }
}
