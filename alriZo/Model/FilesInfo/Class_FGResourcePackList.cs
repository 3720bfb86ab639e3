/*
 * Bindable data objects for cloud resource packs shown in the WPF UI. Class_FGResourcePackBase
 * holds the descriptive fields, and every setter raises PropertyChanged. Setting the icon path
 * also builds the matching icon image on the dispatcher. Class_FGResourcePack adds download state:
 * a done/total pair whose count setter recomputes a whole-number percentage, text for speed and
 * status, and a link to another pack. Class_FGResourcePackList holds two observable collections of
 * packs. The types are Serializable. The icon image and the event are marked NonSerialized, so
 * both come back null after deserialization.
 */
using System.Collections.ObjectModel;
using System.Windows;

using alriZo.Common.FilesInfo;
using System.Windows.Controls;

namespace alriZo.Model.FilesInfo
{
    using System;
    using System.Windows.Media;
    using System.ComponentModel;
    /// 
    /// 云资料包基类
    /// 
    [Serializable]
    public class Class_FGResourcePackBase : INotifyPropertyChanged
    {
        /// 云资源包基础信息类

        //资源包ID
        private string strResourcePack_Id = "";
        //资源版本号
        private string strResourcePack_Version;
        //资源小图标
        private string strResourcePack_IcoPath = "";
        //资源小图标图片
        [NonSerialized]
        private ImageSource imageSourceResourcePack_Ico;
        //资源名称
        private string strResourcePack_Name = "";
        //类型
        private string strResourcePack_Type = "";
        //整理后的类型
        private string strResourcePack_ClassType = "";
        //大小
        private string strResourcePack_Size = "";
        /// <summary>
        /// 资源包类型ID(册，包)
        /// </summary>
        public string StrResourcePack_Id
        {
            get { return strResourcePack_Id; }
            set { strResourcePack_Id = value; OnPropertyChanged("StrResourcePack_Id"); }
        }
        /// <summary>
        /// 资源包版本号
        /// </summary>
        public string StrResourcePack_Version
        {
            get { return strResourcePack_Version; }
            set { strResourcePack_Version = value; OnPropertyChanged("StrResourcePack_Version"); }
        }
        /// <summary>
        /// 资源小图标
        /// </summary>
        public string StrResourcePack_IcoPath
        {
            get { return strResourcePack_IcoPath; }
            set
            {
                // Invoke blocks until the delegate has run on the dispatcher. This means
                // ImageSourceResourcePack_Ico is already set before the path field is stored and
                // its change is announced below.
                Application.Current.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new Action(
                    delegate
                    {
                        // value must not be null, because ToString is called on it. A path that
                        // names no existing file gets the bundled t_no.png resource image instead.
                        if (!System.IO.File.Exists(value.ToString()))
                            this.ImageSourceResourcePack_Ico = new System.Windows.Media.Imaging.BitmapImage(new Uri("/alriZo;Component/Resources/Images/Page/t_no.png", System.UriKind.Relative));
                        else
                        {
                            System.Windows.Media.Imaging.BitmapImage imgage = new System.Windows.Media.Imaging.BitmapImage();
                            imgage.BeginInit();
                            imgage.UriSource = new Uri(value.ToString(), System.UriKind.RelativeOrAbsolute);
                            // OnLoad reads the whole image during EndInit, so the bitmap does not
                            // keep the file open once it is built.
                            imgage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                            imgage.EndInit();
                            this.ImageSourceResourcePack_Ico = imgage;
                        }
                    }
                        )
                    );
                // The path field is stored only after the image work returns. Binding targets
                // therefore see the new image before StrResourcePack_IcoPath changes.
                strResourcePack_IcoPath = value;
                OnPropertyChanged("StrResourcePack_IcoPath");
            }
        }
        /// <summary>
        /// 资源小图标图像源实例
        /// </summary>
        public ImageSource ImageSourceResourcePack_Ico
        {
            get { return imageSourceResourcePack_Ico; }
            set
            {
                imageSourceResourcePack_Ico = value;
                OnPropertyChanged("ImageSourceResourcePack_Ico");
            }
        }
        /// <summary>
        /// 资源名称
        /// </summary>
        public string StrResourcePack_Name
        {
            get { return strResourcePack_Name; }
            set
            {
                strResourcePack_Name = value; OnPropertyChanged("StrResourcePack_Name");
            }
        }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string StrResourcePack_Type
        {
            get { return strResourcePack_Type; }
            set
            {
                strResourcePack_Type = value; OnPropertyChanged("StrResourcePack_Type");
            }
        }
        /// <summary>
        /// 类型（册，包）
        /// </summary>
        public string StrResourcePack_ClassType
        {
            get { return strResourcePack_ClassType; }
            set
            {
                strResourcePack_ClassType = value; OnPropertyChanged("StrResourcePack_ClassType");
            }
        }
        /// <summary>
        /// 资源大小
        /// </summary>
        public string StrResourcePack_Size
        {
            get { return strResourcePack_Size; }
            set { strResourcePack_Size = value; OnPropertyChanged("StrResourcePack_Size"); }
        }
        #region INotifyPropertyChanged成员
        /// <summary>
        /// Public so derived and outside code can raise notifications. The null check covers the
        /// case where nothing has subscribed, including right after deserialization.
        /// </summary>
        public void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        /// <summary>
        /// The field: target puts NonSerialized on the event's backing field. Attached handlers are
        /// then not serialized with the object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }

    /// <summary>
    /// Plain container, not INotifyPropertyChanged. Replacing either collection through its setter
    /// raises no notification, so anything still holding the old collection keeps showing it.
    /// </summary>
    [Serializable]
    public class Class_FGResourcePackList
    {
        /// <summary>
        /// 无资源包列表
        /// </summary>
        private ObservableCollection<Class_FGResourcePack> dResourcePackList = new ObservableCollection<Class_FGResourcePack>();
        /// <summary>
        /// 有资源包列表
        /// </summary>
        private ObservableCollection<Class_FGResourcePack> fResourcePackList = new ObservableCollection<Class_FGResourcePack>();

        /// <summary>
        /// 无资源列表
        /// </summary>
        public ObservableCollection<Class_FGResourcePack> DResourcePackList
        {
            get { return dResourcePackList; }
            set { dResourcePackList = value; }
        }
        /// <summary>
        /// 有资源列表
        /// </summary>
        public ObservableCollection<Class_FGResourcePack> FResourcePackList
        {
            get { return fResourcePackList; }
            set { fResourcePackList = value; }
        }
    }


    /// 
    /// 云资源包具体实列类
    /// 
    [Serializable]
    public class Class_FGResourcePack : Class_FGResourcePackBase
    {
        /// 无资源的资源包实例
        private Class_FGResourcePack oFGResourcePack;
        //资源资源包下载的状态
        private bool bResourcePackDL_Status = true;
        //下载资源包时下载的百分比
        private string strResourcePackDL_Status;
        //下载的资源包的速度
        private string strDownLoadResource_Speed;
        //控制下载后面的显示字段
        private string strDownLoadResource_Control;
        /// <summary>
        /// 无资源包的一个实例
        /// </summary>
        public Class_FGResourcePack OFGResourcePack
        {
            // Holds another Class_FGResourcePack of the same type, and raises its own notification
            // like the base fields.
            get { return oFGResourcePack; }
            set { oFGResourcePack = value; OnPropertyChanged("OFGResourcePack"); }
        }
        /// <summary>
        /// 资源包的下载状态
        /// </summary>
        public bool BResourcePackDL_Status
        {
            // The field starts true, so a new pack reports this status as true until a caller sets
            // it.
            get { return bResourcePackDL_Status; }
            set { bResourcePackDL_Status = value; OnPropertyChanged("BResourcePackDL_Status"); }
        }
        /// <summary>
        /// 下载资源包时下载的百分比
        /// </summary>
        public string StrResourcePackDL_Status
        {
            get { return strResourcePackDL_Status; }
            set { strResourcePackDL_Status = value; OnPropertyChanged("StrResourcePackDL_Status"); }
        }
        public string StrDownLoadResource_Speed
        {
            get{return strDownLoadResource_Speed;}
            set { strDownLoadResource_Speed = value; OnPropertyChanged("StrDownLoadResource_Speed"); }
        }

        private long iDownLoadResource_Num = 0;
        /// <summary>
        /// 下载的数量
        /// </summary>
        public long IDownLoadResource_Num
        {
            get { return iDownLoadResource_Num; }
            set
            {
                iDownLoadResource_Num = value;
                // The percentage is recomputed only when both the count and the total are above
                // zero. Otherwise IDownLoadResource_Schedule keeps its old value. Example: 3 of 8
                // gives 3/8*100 = 37.5, cast down to 37. Equal values are set to 100 directly. A
                // count above the total, such as 10 of 8, gives 125. The total must be set before
                // the count, because changing only the total does not recompute.
                if (iDownLoadResource_Num > 0 && IDownLoadResource_Sum > 0)
                    if (iDownLoadResource_Num == IDownLoadResource_Sum)
                        IDownLoadResource_Schedule = 100;
                    else
                        IDownLoadResource_Schedule = (int)((float)IDownLoadResource_Num / (float)IDownLoadResource_Sum * 100);
                // This notification is raised after any IDownLoadResource_Schedule notification
                // from the lines above.
                OnPropertyChanged("IDownLoadResource_Num");
            }
        }
        //下载总的数量
        private long iDownLoadResource_Sum = 0;
        /// <summary>
        /// 下载的总数量
        /// </summary>
        public long IDownLoadResource_Sum
        {
            get { return iDownLoadResource_Sum; }
            // Changing the total alone leaves IDownLoadResource_Schedule untouched until the count
            // is set again.
            set { iDownLoadResource_Sum = value; OnPropertyChanged("IDownLoadResource_Sum"); }
        }

        //下载进度
        private int iDownLoadResource_Schedule = 0;
        /// <summary>
        /// 下载进度
        /// </summary>
        public int IDownLoadResource_Schedule
        {
            get { return iDownLoadResource_Schedule; }
            set { iDownLoadResource_Schedule = value; OnPropertyChanged("IDownLoadResource_Schedule"); }
        }

        /// <summary>
        /// 下载后续显示字段
        /// </summary>
        public string StrDownLoadResource_Control
        {
            get { return strDownLoadResource_Control; }
            set
            {
                strDownLoadResource_Control = value; OnPropertyChanged("StrDownLoadResource_Control");
            }
        }
    }
}
