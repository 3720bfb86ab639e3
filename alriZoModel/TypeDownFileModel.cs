/*
 * Plain download job description: a project id and name, the address to fetch from and the address
 * to store to. Unlike most models here it lacks [Serializable].
 */
namespace alriZo.Model
{
    public class TypeDownFileModel
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        private long _proid;
        private string _proname;
        private string _proaddress;
        //将要下载的资源存储地址
        private string _protoaddress;
        public long ProID
        {
            set { _proid = value; }
            get { return _proid; }
        }
        public string ProName
        {
            set { _proname = value; }
            get { return _proname; }
        }
        /// <summary>
        /// ProFromAdd maps to _proaddress, the source, while ProToAdd maps to _protoaddress, the
        /// destination.
        /// </summary>
        public string ProFromAdd
        {
            set { _proaddress = value; }
            get { return _proaddress; }
        }
        public string ProToAdd
        {
            set { _protoaddress = value; }
            get { return _protoaddress; }
        }
    }
}
