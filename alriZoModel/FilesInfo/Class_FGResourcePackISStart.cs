/*
 * Holds one bindable flag. The setter raises PropertyChanged on every assignment, even when the
 * value is unchanged, so bound UI refreshes each time.
 */
using System.ComponentModel;

namespace alriZo.Model.FilesInfo
{
    /// <summary>
    /// 下载任务是否在运行（决定下载页显示“全部开始”还是“全部暂停”）
    /// </summary>
    public class Class_FGResourcePackISStart : INotifyPropertyChanged
    {
        private bool bISStart = false;
        /// <summary> 下载线程已启动 </summary>
        public bool BISStart
        {
            get { return bISStart; }
            set { bISStart = value; this.OnPropertyChanged("BISStart"); }
        }

        #region [ INotifyPropertyChanged 函數 ]
        public event PropertyChangedEventHandler PropertyChanged = null;
        private void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
