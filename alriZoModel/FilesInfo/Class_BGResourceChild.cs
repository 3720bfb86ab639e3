/*
 * Describes one file inside a resource pack and its live download state, with every property
 * raising PropertyChanged so a bound view updates as the download runs. Descriptive values such as
 * ids, name, type, size, url and paths are plain strings stored as given. The size counters
 * LDownLoad_Sum and LDownLoad_num feed IDownLoad_Schedule, a truncated percentage recalculated
 * whenever either counter is assigned. Status flags, the status text and the exception count are
 * independent fields that callers must keep in step themselves. The subscriber delegate is swapped
 * lock-free and excluded from serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace alriZo.Model.FilesInfo
{
    /// <summary>
    /// 资源实体（子类：单个文件下载对象）
    /// </summary>
    [Serializable]
    public class Class_BGResourceChild : INotifyPropertyChanged
    {
        #region 父类资源实体
        /// <summary>
        /// Holds a reference to another Class_BGResourceChild instance; nothing in this class reads
        /// it, and assigning it raises a notification named after the property.
        /// </summary>
        private Class_BGResourceChild oBGResourceChild;

        public Class_BGResourceChild OBGResourceChild
        {
            get { return oBGResourceChild; }
            set { oBGResourceChild = value; OnPropertyChanged("OBGResourceChild"); }
        } 
        #endregion

        #region 全局变量
        /// <summary>
        /// Identity and location values, all kept as strings. No parsing or validation happens, so
        /// StrFile_Size is text rather than a number and null stays null.
        /// </summary>
        private string strResourcePack_Id;
        private string strFile_Id;
        private string strFile_IcoPath;
        private string strFile_Name;
        private string strFile_Type;
        private string strFile_Size;
        private string strFile_Url;
        private string strFile_Path;
        private string strResourcePack_XmlPath;
        #endregion

        #region 变量属性
        /// <summary>
        /// 资源包Id
        /// </summary>
        public string StrResourcePack_Id
        {
            get { return strResourcePack_Id; }
            set { strResourcePack_Id = value; OnPropertyChanged("StrResourcePack_Id"); }
        }
        /// <summary>
        /// 资源文件Id
        /// </summary>
        public string StrFile_Id
        {
            get { return strFile_Id; }
            set { strFile_Id = value; OnPropertyChanged("StrFile_Id"); }
        }
        /// <summary>
        /// 资源包小图标资源路径
        /// </summary>
        public string StrFile_IcoPath
        {
            get { return strFile_IcoPath; }
            set { strFile_IcoPath = value; OnPropertyChanged("StrFile_IcoPath"); }
        }
        /// <summary>
        /// 资源文件名称
        /// </summary>
        public string StrFile_Name
        {
            get { return strFile_Name; }
            set { strFile_Name = value; OnPropertyChanged("StrFile_Name"); }
        }
        /// <summary>
        /// 资源文件类型
        /// </summary>
        public string StrFile_Type
        {
            get { return strFile_Type; }
            set { strFile_Type = value; OnPropertyChanged("StrFile_Type"); }
        }
        /// <summary>
        /// 资源文件大小
        /// </summary>
        public string StrFile_Size
        {
            get { return strFile_Size; }
            set { strFile_Size = value; OnPropertyChanged("StrFile_Size"); }
        }
        /// <summary>
        /// 资源文件下载链接
        /// </summary>
        public string StrFile_Url
        {
            get { return strFile_Url; }
            set { strFile_Url = value; OnPropertyChanged("StrFile_Url"); }
        }
        /// <summary>
        /// 资源文件存放路径
        /// </summary>
        public string StrFile_Path
        {
            get { return strFile_Path; }
            set { strFile_Path = value; OnPropertyChanged("StrFile_Path"); }
        }
        /// <summary>
        /// 资源包xml配置文件文件存放路径
        /// </summary>
        public string StrResourcePack_XmlPath
        {
            get { return strResourcePack_XmlPath; }
            set { strResourcePack_XmlPath = value; OnPropertyChanged("StrResourcePack_XmlPath"); }
        }

        //单个资源文件 下载实体变量
        private string strDownLoad_Speed = null;
        /// <summary>
        /// Total and downloaded sizes are long so values beyond int range can be counted; the
        /// schedule is recomputed from both.
        /// </summary>
        private long lDownLoad_Sum = 0;
        private long lDownLoad_num = 0;
        /// <summary>
        /// Whole-number percentage written by the two size setters or assigned directly; it stays 0
        /// until both sizes are positive.
        /// </summary>
        private int iDownLoad_Schedule = 0;
        /// <summary>
        /// The defaults describe a file that is allowed to run, not yet finished, has had no
        /// errors, shows the waiting text and is not currently transferring.
        /// </summary>
        private bool bDownLoad_Status = true;
        private bool bDownLoad_Finish = false;
        private int iExceptionNum = 0;
        private string strDownLoad_Status = "等待中";
        /// <summary>
        /// Separate from BDownLoad_Status, which marks started versus paused; neither flag changes
        /// the other.
        /// </summary>
        private bool bDownLoading_Status = false;
        /// <summary>
        /// 资源文件下载速度
        /// </summary>
        public string StrDownLoad_Speed
        {
            get { return strDownLoad_Speed; }
            set { strDownLoad_Speed = value; OnPropertyChanged("StrDownLoad_Speed"); }
        }
        /// <summary>
        /// 资源文件下载图片总大小
        /// </summary>
        public long LDownLoad_Sum
        {
            get { return lDownLoad_Sum; }
            set
            {
                lDownLoad_Sum = value;
                // Only recomputes when both sizes are positive; otherwise the schedule keeps its
                // previous value. Exact equality gives 100 and anything else is truncated, so 999
                // of 1000 gives 99.9 and becomes 99, never rounding up to 100 early. A downloaded
                // size above the total yields a value over 100.
                if (LDownLoad_Sum > 0 && LDownLoad_num > 0)
                {
                    if (LDownLoad_Sum == LDownLoad_num)
                        IDownLoad_Schedule = 100;
                    else
                        IDownLoad_Schedule = (int)(((float)LDownLoad_num / (float)LDownLoad_Sum) * 100);
                }
                // The IDownLoad_Schedule notification, when raised, comes before this one.
                OnPropertyChanged("LDownLoad_Sum");
            }
        }
        /// <summary>
        /// 资源文件下载图片已经下载大小
        /// </summary>
        public long LDownLoad_num
        {
            get { return lDownLoad_num; }
            set
            {
                lDownLoad_num = value;
                // Same recalculation as LDownLoad_Sum, so progress reflects whichever size was
                // assigned last; assigning 0 here leaves the schedule unchanged.
                if (LDownLoad_Sum > 0 && LDownLoad_num > 0)
                {
                    if (LDownLoad_Sum == LDownLoad_num)
                        IDownLoad_Schedule = 100;
                    else
                        IDownLoad_Schedule = (int)(((float)LDownLoad_num / (float)LDownLoad_Sum) * 100);
                }
                OnPropertyChanged("LDownLoad_num");
            }
        }

        /// <summary>
        /// 单图片下载进度
        /// </summary>
        public int IDownLoad_Schedule
        {
            get { return iDownLoad_Schedule; }
            set { iDownLoad_Schedule = value; OnPropertyChanged("IDownLoad_Schedule"); }
        }

        /// <summary>
        /// 资源文件下载状态[br]
        /// true（启动，默认）、false（暂停）
        /// </summary>
        public bool BDownLoad_Status
        {
            get { return bDownLoad_Status; }
            set { bDownLoad_Status = value; OnPropertyChanged("BDownLoad_Status"); }
        }

        /// <summary>
        /// 资源文件是否下载完成[br]
        /// false（默认）、true（下载完成）
        /// </summary>
        public bool BDownLoad_Finish
        {
            // Setting this does not touch StrDownLoad_Status, BDownLoading_Status or
            // IDownLoad_Schedule; each must be set separately.
            get { return bDownLoad_Finish; }
            set { bDownLoad_Finish = value; OnPropertyChanged("BDownLoad_Finish"); }
        }

        /// <summary>
        /// 资源文件下载出现异常次数，正常下载为0（记录文件下载出现次数）
        /// </summary>
        public int IExceptionNum
        {
            get { return iExceptionNum; }
            // Only stored and reported; the class never increments it or compares it with any
            // limit.
            set { iExceptionNum = value; OnPropertyChanged("IExceptionNum"); }
        }


        /// <summary>
        /// 等待中、下载完成、下载出错 3种状态
        /// </summary>
        public string StrDownLoad_Status
        {
            // Free text with no check against the three states listed above; any string is
            // accepted.
            get { return strDownLoad_Status; }
            set { strDownLoad_Status = value; OnPropertyChanged("StrDownLoad_Status"); }
        }

        /// <summary>
        /// 资源文件下载中...
        /// </summary>
        public bool BDownLoading_Status
        {
            get { return bDownLoading_Status; }
            set { bDownLoading_Status = value; OnPropertyChanged("BDownLoading_Status"); }
        }
        #endregion

        #region 属性变化触发事件
        /// <summary>
        /// Left out of serialization, so a deserialized copy has no subscribers and
        /// OnPropertyChanged raises nothing until handlers are added.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// 绑定属性变化事件
        /// </summary>
        /// <param name="property"></param>
        private void OnPropertyChanged(string property)
        {
            // With no subscribers, a change is stored without any notification. The local copy
            // keeps a concurrent unsubscribe from breaking the call.
            PropertyChangedEventHandler h = propertyChanged;
            if (h != null)
                h(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Explicit add and remove accessors manage propertyChanged directly; OnPropertyChanged
        /// invokes whatever delegate they last published.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: combine into a new delegate and publish it only if no other
                // thread replaced propertyChanged in the meantime; otherwise retry with the fresh value.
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
                // Same compare-and-swap retry as add. Removing a handler that was never added
                // leaves propertyChanged unchanged.
                while (true)
                {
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
