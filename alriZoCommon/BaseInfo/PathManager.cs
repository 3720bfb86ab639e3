/*
 * Holds the client's default file and folder paths as one shared instance, built once when the
 * type is first used. The static constructor sets the data folder under the user's roaming
 * ApplicationData. Load then either deserializes an instance from Settings.dat or builds defaults
 * through the public constructor, which derives the paths from that folder. Each property setter
 * raises PropertyChanged, and the handler list lives in a field kept out of serialization.
 * Settings reads and writes the same Settings.dat, so the type the file holds decides whether this
 * class gets stored values or fresh defaults.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
namespace alriZo.Common.BaseInfo
{
    /// <summary>
    /// 客户端路径管理类。
    /// </summary>
    [Serializable]
    public sealed class PathManager : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Set once by the static constructor; Current returns this same instance for the life of
        /// the AppDomain.
        /// </summary>
        static readonly PathManager _current;
        static readonly BinaryFormatter _binaryFormatter;
        /// <summary>
        /// 数据目录
        /// </summary>
        public static readonly string DataFolder;

        /// <summary>
        /// Kept out of serialization so subscribers are never written into the file with the
        /// object; a deserialized instance starts with no handlers.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// 取得设置。
        /// </summary>
        public static PathManager Current
        {
            get { return _current; }
        }
        /// <summary>
        /// 启动目录
        /// </summary>
        public string StartFolder { get { return _StartFolder; } set { _StartFolder = value; OnPropertyChanged("StartFolder"); } }
        /// <summary>
        /// Office组件路径
        /// </summary>
        public string OfficeDataFolder { get { return _OfficeDataFolder; } set { _OfficeDataFolder = value; OnPropertyChanged("OfficeDataFolder"); } }
        /// <summary>
        /// 授权文件
        /// </summary>
        public string UserEmpowerFile { get { return _UserEmpowerFile; } set { _UserEmpowerFile = value; OnPropertyChanged("UserEmpowerFile"); } }
        /// <summary>
        /// 附件缓存目录
        /// </summary>
        public string filePathTemp { get { return _filePathTemp; } set { _filePathTemp = value; OnPropertyChanged("filePathTemp"); } }
        /// <summary>
        /// 启动更新程序的配置文件
        /// </summary>
        public string updatePath { get { return _updatePath; } set { _updatePath = value; OnPropertyChanged("updatePath"); } }
        /// <summary>
        /// 行为分析文件
        /// </summary>
        public string behaviorPath { get { return _behaviorPath; } set { _behaviorPath = value; OnPropertyChanged("behaviorPath"); } }
        /// <summary>
        /// 异常文件
        /// </summary>
        public string exceptionPath { get { return _exceptionPath; } set { _exceptionPath = value; OnPropertyChanged("exceptionPath"); } }
        /// <summary>
        /// 用户信息文件（加密）
        /// </summary>
        public string UserInfoFile { get { return _UserInfoFile; } set { _UserInfoFile = value; OnPropertyChanged("UserInfoFile"); } }
        /// <summary>
        /// 商城地址
        /// </summary>
        public string WebStorePath { get { return _WebStorePath; } set { _WebStorePath = value; OnPropertyChanged("WebStorePath"); } }
        /// <summary>
        /// 服务器
        /// </summary>
        public string WebServersPath { get { return _WebServersPath; } set { _WebServersPath = value; OnPropertyChanged("WebServersPath"); } }

        /// <summary>
        /// Order matters here. Load may call the instance constructor, which passes DataFolder to
        /// Directory and Path calls and relies on _binaryFormatter. Both are therefore set first.
        /// If Load ran earlier, DataFolder would still be null and those calls would throw, failing
        /// type initialization.
        /// </summary>
        static PathManager()
        {
            _binaryFormatter = new BinaryFormatter();
            DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "alriZo");
            _current = Load();
        }

        //默认参数值
        private string _StartFolder = "";
        /// <summary>
        /// These empty initializers only matter for constructor-built instances, and the
        /// constructor replaces them. BinaryFormatter runs no constructors or initializers, so a
        /// deserialized instance takes every value from the file.
        /// </summary>
        private string _OfficeDataFolder = "";
        private string _UserEmpowerFile = "";
        private string _filePathTemp = "";
        private string _updatePath = "";
        private string _behaviorPath = "";
        private string _exceptionPath = "";
        private string _UserInfoFile = "";
        private string _WebStorePath = "";
        private string _WebServersPath = "";

        /// <summary>
        /// 默认参数值
        /// </summary>
        public PathManager()
        {
            // Makes sure the folder the default paths point into exists, so a first run finds it
            // present.
            if (!Directory.Exists(DataFolder)) Directory.CreateDirectory(DataFolder);
            _StartFolder = DataFolder;
            _UserInfoFile = Path.Combine(DataFolder, "alriZoUsers.dat");
            _updatePath = Path.Combine(DataFolder, "update.xml");
            _behaviorPath = Path.Combine(DataFolder, "YmVoYXZpb3IueG1s");
            _exceptionPath = Path.Combine(DataFolder, "ZXhjZXB0aW9uLnhtbA==");
            _UserEmpowerFile = Path.Combine(DataFolder, "授权文件.alrizo");
            // The attachment cache defaults to a subfolder of the system temp path; Settings
            // instead puts it under LocalApplicationData.
            _filePathTemp = Path.Combine(Path.GetTempPath(), "alrizo");
            // CommonProgramFiles is machine-wide, so this default does not depend on the current
            // user.
            _OfficeDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "alrizo");
            // Both web entries keep whatever Encrypt returns rather than the literal, so readers
            // of these properties get that stored form.
            _WebStorePath = alriZo.Common.Security.EncrytionProfile.Encrypt("http://www.shop.example/shop/shopindex.html");
            _WebServersPath = alriZo.Common.Security.EncrytionProfile.Encrypt("http://203.0.113.46:8888/alriZo_Service.asmx");
        }

        /// <summary>
        /// 从硬盘中载入设置类。
        /// </summary>
        /// <returns>载入的设置；文件不存在时返回新建并保存的默认实例；文件无法读出或不是此类时返回默认实例（不保存）。</returns>
        static PathManager Load()
        {
            PathManager s = null;
            // This is the same file Settings uses. Windows paths ignore case, so "alrizo" here
            // and "alriZo" in DataFolder name one folder.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "alrizo" + Path.DirectorySeparatorChar + "Settings.dat");
            // An existing file is only read. A missing one is replaced by freshly built defaults
            // written to disk, so later loads find a file.
            if (File.Exists(path))
            {
                // A file that holds another type (such as a Settings), or that cannot be opened or
                // deserialized, gives defaults. Nothing is written back, so the Settings in the
                // shared file is kept.
                try
                {
                    // FileShare.None keeps other openers out while reading. If another process
                    // already holds the file, the open throws and the catch below yields defaults.
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        // The as-cast gives null instead of throwing when the stored object is
                        // another type, which is what lets ?? fall back to a new instance.
                        s = _binaryFormatter.Deserialize(stream) as PathManager ?? new PathManager();
                    }
                }
                catch
                {
                    s = new PathManager();
                }
            }
            else
            {
                // FileMode.Create needs the folder to exist. The constructor also creates
                // DataFolder, which differs only in letter case.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                s = new PathManager();
                // This write is outside any try, so an I/O failure here escapes the static
                // constructor. It then surfaces as a TypeInitializationException on every later
                // use of the type.
                using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    _binaryFormatter.Serialize(stream, s);
                }
            }

            return s;
        }

        /// <summary>
        /// Copies the delegate to a local first, so an unsubscribe between the null check and the
        /// call cannot leave it null.
        /// </summary>
        void OnPropertyChanged(string property)
        {
            PropertyChangedEventHandler h = _propertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(property));
        }

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// Explicit accessors route subscriptions through the non-serialized field that
        /// OnPropertyChanged reads. Removing a handler that was never added leaves the list
        /// unchanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged = (PropertyChangedEventHandler)System.Delegate.Combine(_propertyChanged, value); }
            remove { _propertyChanged = (PropertyChangedEventHandler)System.Delegate.Remove(_propertyChanged, value); }
        }

        #endregion
    }
}
