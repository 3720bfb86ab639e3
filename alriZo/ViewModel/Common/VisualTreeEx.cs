/*
 * Extension method that walks up the WPF visual tree, starting at the parent, to the nearest
 * ancestor of type T, or returns null if there is none.
 */
using System.Windows;
using System.Windows.Media;
namespace alriZo.ViewModel.Common
{
    internal static class VisualTreeEx
    {
        /// <summary>
        /// 递归获取指定类型的父级元素
        /// </summary>
        public static T GetAncestor<T>(this DependencyObject source) where T : DependencyObject
        {
            do
            {
                source = VisualTreeHelper.GetParent(source);
            } while (source != null && !(source is T));
            return source as T;
        }
    }
}
