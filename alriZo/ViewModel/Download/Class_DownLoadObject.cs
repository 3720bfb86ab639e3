/*
 * Adds a settable ResourceChild to the download base type; it stays null until assigned.
 */
using System.Windows.Controls;
using System.Data.OleDb;
using alriZo.Base;
using alriZo.Model.FilesInfo;

namespace alriZo.ViewModel.DownLoad
{
    public class Class_DownLoadObject : Class_DownLoadBase
    {
        Class_BGResourceChild resourceChild;
        public Class_BGResourceChild ResourceChild
        {
            get { return resourceChild; }
            set { resourceChild = value; }
        }
    }
}
