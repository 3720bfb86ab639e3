/*
 * Tracks how many files of a resource set have been downloaded and exposes a whole-number
 * percentage for data binding. Setting either the total or the downloaded count recalculates
 * IDownLoadResourcePercent, so the two counts can be assigned in any order. Every setter raises
 * PropertyChanged with its own property name. Subscribers are held in a delegate field that is
 * updated with a lock-free compare-and-swap and left out of serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace alriZo.Model.FilesInfo
{
    /// <summary>
    /// 资源实体
    /// </summary>
    [Serializable]
    public class Class_BGDLScheule : INotifyPropertyChanged
    {
        #region 变量属性

        //资源集 下载进度变量
        private int iDownLoadResourceSum = 0;
        private int iDownLoadResourcePercent = 0;
        private int iDownLoadResourceNum = 0;

        /// <summary>
        /// 资源文件总个数
        /// </summary>
        public int IDownLoadResourceSum
        {
            get { return iDownLoadResourceSum; }
            set
            {
                iDownLoadResourceSum = value;
                // Recalculates only when both counts are positive, rounding to the nearest
                // integer: 1 of 3 gives 33.33 and becomes 33, and 2 of 3 gives 66.67 and becomes
                // 67. If either count is zero, the previous percentage is kept.
                if (IDownLoadResourceSum > 0 && IDownLoadResourceNum > 0)
                {
                    IDownLoadResourcePercent = Convert.ToInt32(((float)IDownLoadResourceNum / (float)IDownLoadResourceSum) * 100);
                }
                // Equal counts set the percentage back to 0, overriding the value just computed,
                // so 5 of 5 yields 0 rather than 100. Two zero counts also land here.
                if (IDownLoadResourceSum == IDownLoadResourceNum)
                    IDownLoadResourcePercent = 0;
                // The IDownLoadResourcePercent notification, if one is raised, fires before this
                // one.
                OnPropertyChanged("IDownLoadResourceSum");
            }
        }
        /// <summary>
        /// 资源集文件下载进度
        /// </summary>
        public int IDownLoadResourcePercent
        {
            get { return iDownLoadResourcePercent; }
            set { iDownLoadResourcePercent = value; OnPropertyChanged("IDownLoadResourcePercent"); }
        }
        /// <summary>
        /// 资源集文件已下载个数
        /// </summary>
        public int IDownLoadResourceNum
        {
            get { return iDownLoadResourceNum; }
            set
            {
                iDownLoadResourceNum = value;
                // Same calculation as the total's setter, so the percentage follows whichever
                // count changed last.
                if (IDownLoadResourceSum > 0 && IDownLoadResourceNum > 0)
                {
                    IDownLoadResourcePercent = Convert.ToInt32(((float)IDownLoadResourceNum / (float)IDownLoadResourceSum) * 100);
                }
                if (IDownLoadResourceSum == IDownLoadResourceNum)
                    IDownLoadResourcePercent = 0;
                OnPropertyChanged("IDownLoadResourceNum");
            }
        }
        #endregion

        #region 属性变化触发事件
        /// <summary>
        /// Excluded from serialization, so a deserialized copy starts with no subscribers until
        /// handlers are attached again.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// 绑定属性变化事件
        /// </summary>
        /// <param name="property"></param>
        private void OnPropertyChanged(string property)
        {
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(property));
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Retries until Interlocked.CompareExchange confirms that no other thread replaced
                // the delegate between reading it and publishing the combined list, so concurrent
                // subscribes are not lost.
                while (true)
                {
                    PropertyChangedEventHandler initialValue = propertyChanged;
                    PropertyChangedEventHandler combinedValue = (PropertyChangedEventHandler)Delegate.Combine(initialValue, value);
                    if (System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, combinedValue, initialValue) == initialValue)
                    {
                        break;
                    }
                }
            }
            remove
            {
                while (true)
                {
                    // Same retry loop for unsubscribing; Delegate.Remove drops the last matching
                    // occurrence of the handler.
                    PropertyChangedEventHandler initialValue = propertyChanged;
                    PropertyChangedEventHandler combineValue = (PropertyChangedEventHandler)Delegate.Remove(initialValue, value);
                    if (System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, combineValue, initialValue) == initialValue)
                    {
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
