/*
 * Dialog bound to one Class_File through DataContext, with a play button that opens that file; the
 * two-argument constructor with detail true retitles it and makes the name, description and both
 * combo boxes read-only.
 */
using System.Windows;
using System.Windows.Controls;

using alriZo.Common;
using alriZo.Common.Enums;

using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.List;

namespace alriZo.WindowUI
{
    /// <summary>
    /// winProductEdit.xaml 的交互逻辑
    /// </summary>
    public partial class winProductEdit : BaseWinSmall
    {
        Class_File _file = null;

        public winProductEdit(Class_File file):base()
        {
            InitializeComponent();
            _file = file;
            this.DataContext = _file;
        }

        public winProductEdit(Class_File file,bool detail)
            : this(file)
        {
            // With detail false this constructor behaves like the single-argument one, leaving the
            // title and all fields editable.
            if (detail)
            {
                this.Title = "资源详情";
                this.InitControl(detail);
            }
        }

        #region 打开素材

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            Class_PlayFile.PlayFile(_file);
        }
        #endregion
        private void InitControl(bool detail)
        {
            this.tbName.IsReadOnly  = detail;
            this.tbDescription.IsReadOnly  = detail;

            this.cbClass.IsReadOnly = detail;
            this.cbSeason.IsReadOnly = detail;
        }
    }
}
