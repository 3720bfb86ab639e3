/*
 * Attached SortField property turns GridView column headers into sort triggers: setting it on a
 * header hooks the header's Click event, and a click sorts the ListView above it by the property
 * path held in SortField, with an arrow adorner on the header. The last clicked header and its
 * adorner sit in static fields shared by every list, so clicking the same header again flips the
 * direction and clicking another header starts ascending.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using alriZo.Common;
namespace alriZo.Commands
{
    /// <summary>
    /// 事件行为类，列表排序
    /// </summary>
    public static class ListViewSortBehavior
    {
        #region 标量属性

        /// <summary>
        /// 排序字段
        /// </summary>
        public static readonly DependencyProperty SortFieldProperty =
            DependencyProperty.RegisterAttached
            (
                "SortField",
                typeof(string),
                typeof(ListViewSortBehavior), 
                new UIPropertyMetadata(OnSortFieldPropertyChanged));
        #region....
        /// <summary>
        /// 获取排序字段属性
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetSortField(DependencyObject obj)
        {
            return (string)obj.GetValue(SortFieldProperty);
        }
        /// <summary>
        /// 设置排序字段属性
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetSortField(DependencyObject obj, string value)
        {
            obj.SetValue(SortFieldProperty, value);
        }
        private static void OnSortFieldPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // Removing before adding keeps a header from gaining a second Click handler when
            // SortField is set on it more than once; removing a handler that was never added has
            // no effect.
            GridViewColumnHeader viewColumnHeader = dependencyObject as GridViewColumnHeader;
            viewColumnHeader.RemoveHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnListViewHeaderClick));
            viewColumnHeader.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnListViewHeaderClick));
        }
        #endregion
        #endregion

        #region 局部变量

        /// <summary>
        /// Shared by every ListView in the process; null until the first click, after which it
        /// changes together with _sortAdorner.
        /// </summary>
        private static GridViewColumnHeader _sortColumnHeader = null;
        private static Class_SortAdorner _sortAdorner = null;
        /// <summary>
        /// Makes the click handler ignore a click that arrives while a sort is still being applied.
        /// </summary>
        private static bool isBusy = false;

        #endregion

        private static void OnListViewHeaderClick(object sender, RoutedEventArgs e)
        {
            if (isBusy) return;
            try
            {
                isBusy = true;
                GridViewColumnHeader viewColumnHeader = e.Source as GridViewColumnHeader;

                // The SortField value becomes the SortDescription property path; for example
                // "Name" sorts the items by their Name property.
                string viewColumnHeaderString = (string)viewColumnHeader.GetValue(ListViewSortBehavior.SortFieldProperty);
                ListView listview = (ListView)Class_FindElement.VisualUpwardSearch<ListView>(viewColumnHeader);
                // The previous arrow is removed and existing sort descriptions cleared first, so
                // only one column sorts at a time.
                if (null != _sortColumnHeader)
                {
                    AdornerLayer.GetAdornerLayer(_sortColumnHeader).Remove(_sortAdorner);
                    listview.Items.SortDescriptions.Clear();
                }

                ListSortDirection sortDirection = ListSortDirection.Ascending;
                // Toggle rule: clicking the same header while it is ascending gives Descending;
                // any other case, whether a new header or one that is already descending, restarts
                // at Ascending.
                if (_sortColumnHeader == viewColumnHeader && _sortAdorner.Direction == sortDirection)
                    sortDirection = ListSortDirection.Descending;

                _sortColumnHeader = viewColumnHeader;
                _sortAdorner = new Class_SortAdorner(_sortColumnHeader, sortDirection);
                AdornerLayer.GetAdornerLayer(_sortColumnHeader).Add(_sortAdorner);
                try
                {
                    listview.Items.SortDescriptions.Add(new SortDescription(viewColumnHeaderString, sortDirection));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                isBusy = false;
            }
        }
    }
}
