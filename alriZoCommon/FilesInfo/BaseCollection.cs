/*
 * An ObservableCollection whose AddRange calls Add once per item, so each item raises its own
 * notification. The input is copied first, so passing this same collection appends a copy of its
 * items instead of throwing. Null input is ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace alriZo.Common.FilesInfo
{
    /// <summary>
    /// 可通知的集合基类
    /// </summary>
    [Serializable]
    public class BaseCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// 批量添加（先复制，集合可以添加自身的元素）
        /// </summary>
        /// <param name="items">要添加的元素</param>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                return;
            foreach (T item in new List<T>(items))
            {
                Add(item);
            }
        }
    }
}
