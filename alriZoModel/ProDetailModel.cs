/*
 * Serializable entity for one detail row of a project. It holds ids tying the row to a project, an
 * edition, a level and a data item, plus a storage path, description, byte size, order and status.
 * Every property is a plain pass-through with no checks. Numeric fields read 0 and strings read
 * null until they are set.
 */
using System;

namespace alriZo.Model
{
    /// <summary>
    /// 项目实施过程中实际包含的数据细节，并且包含不包含存储地址字段
    /// ProDetailModel:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class ProDetailModel
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        private long _pedtid;
        private long _detid;
        private long _proid;
        /// <summary>
        /// ProEditionID is a string while the other ids here are long. Values such as 2015010201
        /// are therefore kept as text and must be compared as text.
        /// </summary>
        private string _proeditionid;
        private long _datumid;
        /// <summary>
        /// OrderID, DatFileSize and ProLevelID are explicitly set to 0, which is also the runtime
        /// default, so unset rows read as 0.
        /// </summary>
        private int _orderid = 0;
        private string _datstoreadd;
        private string _datdescription;
        /// <summary>
        /// DatFileSize is a long, so byte counts above int's limit of 2,147,483,647 fit without
        /// overflow. For example, a 3 GB file of 3,221,225,472 bytes is stored correctly.
        /// </summary>
        private long _datfilesize = 0;
        private int _proleveid = 0;
        private string _datumtype;
        /// <summary>
        /// DatStatus is text, so the statuses 0, 1 and 2 described below are held as "0", "1" and
        /// "2" and must be compared as strings.
        /// </summary>
        private string _datstatus;

        /// <summary>
        /// Primary Key
        /// </summary>
        public long PEdtID
        {
            set { _pedtid = value; }
            get { return _pedtid; }
        }
        /// <summary>
        /// 明细编号，对应资源编号（资源的后缀，如2015010201-XX、2015010201-PPT等）
        ///全称：细节编号 
        /// </summary>
        public long DetID
        {
            set { _detid = value; }
            get { return _detid; }
        }
        /// <summary>
        /// 项目编号，如：2015010201
        ///全称：项目编号 
        /// </summary>
        public long ProID
        {
            set { _proid = value; }
            get { return _proid; }
        }

        /// <summary>
        /// 项目的标准版本编号，S01列表对应的编号
        ///全称：项目的标准版本编号 
        /// </summary>
        public string ProEditionID
        {
            set { _proeditionid = value; }
            get { return _proeditionid; }
        }
        /// <summary>
        /// 数据类型<filesType>PPT</filesType>，标志Pro_Detail记录的资源，资源类型值<filesType></filesType>
        ///全称：数据类型 
        /// </summary>
        public long DatumID
        {
            set { _datumid = value; }
            get { return _datumid; }
        }
        /// <summary>
        /// 项目主文件，对于播放类型，就是计划数；对于实物类型，多个实物排序
        ///全称：项目主文件 
        /// </summary>
        public int OrderID
        {
            set { _orderid = value; }
            get { return _orderid; }
        }
        /// <summary>
        /// 文件存储的计算机路径
        ///全称：文件存储的计算机路径 
        /// </summary>
        public string DatStoreAdd
        {
            set { _datstoreadd = value; }
            get { return _datstoreadd; }
        }
        /// <summary>
        /// 自行跟进自己的项目主题明确数据描述
        ///全称：数据描述 
        /// </summary>
        public string DatDescription
        {
            set { _datdescription = value; }
            get { return _datdescription; }
        }
        /// <summary>
        /// 文件存储的字节数
        ///全称：文件字节大小 
        /// </summary>
        public long DatFileSize
        {
            set { _datfilesize = value; }
            get { return _datfilesize; }
        }
        /// <summary>
        /// 针对项目某一标准版本中的级别，级别取值在Pro_Common_Properti表中
        ///全称：父节点的 项目标准版本级别 
        /// </summary>
        public int ProLevelID
        {
            set { _proleveid = value; }
            get { return _proleveid; }
        }
        /// <summary>
        /// 指明DataType属于DatStoreAdd的具体哪种类型
        ///全称：数据类型 
        /// </summary>
        public string DatumType
        {
            set { _datumtype = value; }
            get { return _datumtype; }
        }
        /// <summary>
        /// 该节点数据有效状态，一般为普通几类，下载状态。0未下载1下载中2下载好等
        ///全称：数据状态 
        /// </summary>
        public string DatStatus
        {
            set { _datstatus = value; }
            get { return _datstatus; }
        }
    }
}
