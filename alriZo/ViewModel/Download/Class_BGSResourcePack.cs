/*
 * A bindable record for one background-image resource pack, holding an id, a version, a child
 * image list and four status flags. Every setter stores its value and then raises PropertyChanged
 * with the property's name, so bound views refresh. The download flag's setter also pushes its
 * value to each child in the list that has not finished downloading, so the child list must be
 * assigned before that flag is set. The class is serializable, but its event handlers are kept out
 * of serialization.
 */
using System;
using System.ComponentModel;
using alriZo.Model.FilesInfo;

namespace alriZo.ViewModel.Download
{
    [Serializable]
    public class Class_BGSResourcePack : INotifyPropertyChanged
    {
        #region [ 屬性 ]
        #region [ [Data 區] ]
        /// <summary> 資源包ID </summary>
        public string StrResourcePack_Id
        {
            get { return strResourcePack_Id; }
            set { strResourcePack_Id = value; this.OnPropertyChanged("StrResourcePack_Id"); }
        }
        /// <summary> 版本 </summary>
        public string StrResourcePack_Version
        {
            get { return strResourcePack_Version; }
            set { strResourcePack_Version = value; this.OnPropertyChanged("StrResourcePack_Version"); }
        }
        /// <summary>
        /// Id and version start as empty strings rather than null.
        /// </summary>
        private string strResourcePack_Id = "";
        private string strResourcePack_Version = "";
        /// <summary> 背景圖片資源總表 </summary>
        public Class_BGResourceChildList OBGResourcePackChild_List
        {
            get { return oBGResourcePackChild_List; }
            set { oBGResourcePackChild_List = value; this.OnPropertyChanged("OBGResourcePackChild_List"); }
        }
        private Class_BGResourceChildList oBGResourcePackChild_List;
        #endregion
                
        #region [ [Status 區] ]
        /// <summary> 刪除狀態 </summary>
        public bool BResourcePackDelete_Status
        {
            get { return bResourcePackDelete_Status; }
            set { bResourcePackDelete_Status = value; this.OnPropertyChanged("BResourcePackDelete_Status"); }
        }
        private bool bResourcePackDelete_Status = false;
        /// <summary> 完成狀態 </summary>
        public bool BResourcePackFinish_Status
        {
            get { return bResourcePackFinish_Status; }
            set { bResourcePackFinish_Status = value; this.OnPropertyChanged("BResourcePackFinish_Status"); }
        }
        private bool bResourcePackFinish_Status = false;
        /// <summary> 更新狀態 </summary>
        public bool BResourcePackDL_Status
        {
            get { return bResourcePackDL_Status; }
            set
            {
                bResourcePackDL_Status = value;
                // Requires OBGResourcePackChild_List to be assigned, or this loop throws. Children
                // already marked finished keep their own flag: with one finished and one
                // unfinished child, setting false turns off only the unfinished child's flag.
                foreach (Class_BGResourceChild obj in OBGResourcePackChild_List.BGResourceChildList)
                {
                    if (obj.BDownLoad_Finish)
                    { }
                    else
                        obj.BDownLoad_Status = value;
                    
                }
                // Raised only after all children have been updated.
                this.OnPropertyChanged("BResourcePackDL_Status");
            }
        }
        /// <summary>
        /// Starts true, but this field default is not pushed to the children; only the setter does
        /// that.
        /// </summary>
        private bool bResourcePackDL_Status = true;
        /// <summary> 正在更新中 </summary>
        public bool BResourcePackDLing_Status
        {
            get { return bResourcePackDLing_Status; }
            set { bResourcePackDLing_Status = value; this.OnPropertyChanged("BResourcePackDLing_Status"); }
        }
        private bool bResourcePackDLing_Status = false;
        #endregion

        #endregion
        #region [ INotifyPropertyChanged 函數 ]
        /// <summary>
        /// Keeps subscribed handlers out of serialization, so a deserialized copy starts with no
        /// subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged = null;
        private void OnPropertyChanged(string property)
        {
            // Skips raising the event when nothing has subscribed.
            if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
