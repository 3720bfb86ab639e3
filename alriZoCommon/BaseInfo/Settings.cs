/*
 * Holds the client's main settings, mostly default file and folder paths plus two encrypted web
 * entries, as one instance loaded when the type is first used. The static constructor creates the
 * formatter and calls Load. Load asks GetPath for the file location, creating its folder, and
 * deserializes a stored Settings. When the file is missing or holds another type, it builds
 * defaults and writes them. Property setters raise PropertyChanged through a handler field kept
 * out of serialization. PathManager shares the same file, so whichever type loads first shapes
 * what the other finds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
namespace alriZo.Common.BaseInfo
{
    /// <summary>
    /// 客户端主要设置类。
    /// </summary>
    [Serializable]
    public sealed class Settings : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Excluded from serialization so handlers and their targets are never written into
        /// Settings.dat; a loaded instance starts with no subscribers.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;
    
        /// <summary>
        /// Assigned once in the static constructor; Current hands out this same instance every
        /// time.
        /// </summary>
        static readonly Settings _current;
        static readonly BinaryFormatter _binaryFormatter;
        /// <summary>
        /// 取得设置。
        /// </summary>
        public static Settings Current
        {
            get { return _current; }
        }
        /// <summary>
        /// 服务端数据目录
        /// </summary>
        public string DataFolder { get { return _DataFolder; } set { _DataFolder = value; OnPropertyChanged("DataFolder"); } }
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
     

        //默认参数值
        private  string _DataFolder = "";
        /// <summary>
        /// A deserialized instance skips these initializers and the constructor, since
        /// BinaryFormatter runs neither, so only newly built defaults pass through them.
        /// </summary>
        private string _OfficeDataFolder = "";
        private string _UserEmpowerFile = "";
        private  string _filePathTemp = "";
         private string _updatePath = "";
         private string _behaviorPath = "";
         private string _exceptionPath = "";
         private string _UserInfoFile = "";
         private string _WebStorePath = "";
         private string _WebServersPath = "";
        static Settings()
        {
            _binaryFormatter = new BinaryFormatter();
			// The formatter must exist before Load runs, because Load uses it. With these two lines swapped,
			// Load ignores a saved file, and with no file it throws, so the type fails to initialize.
			_current = Load();
        }
        /// <summary>
        /// 默认参数值
        /// </summary>
        public Settings()
        {
            // Every path default below is built from this folder, so it is set first. The folder
            // itself is created by GetPath, not here.
            _DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "alrizo");
            _updatePath = System.IO.Path.Combine(_DataFolder, "update.xml");
            _behaviorPath = Path.Combine(_DataFolder, "YmVoYXZpb3IueG1s");
            _exceptionPath = Path.Combine(_DataFolder, "ZXhjZXB0aW9uLnhtbA==");
            _UserInfoFile = Path.Combine(_DataFolder, "alriZoUsers.dat");
            _OfficeDataFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "alrizo");
            // Plain concatenation puts the authorization file in the application's base folder,
            // whereas PathManager places it in the data folder.
            _UserEmpowerFile = System.AppDomain.CurrentDomain.BaseDirectory + "授权文件.alrizo";
            // The attachment cache goes under the non-roaming LocalApplicationData, where
            // PathManager uses the temp path.
            _filePathTemp = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "alrizo");
            // These store whatever Encrypt returns, not the readable address; the addresses come from the program's App.config.
            _WebStorePath = alriZo.Common.Security.EncrytionProfile.Encrypt(System.Configuration.ConfigurationManager.AppSettings["WebStorePath"]);
            _WebServersPath = alriZo.Common.Security.EncrytionProfile.Encrypt(System.Configuration.ConfigurationManager.AppSettings["WebServersPath"]);
        }

        /// <summary>
        /// 从硬盘中载入设置类。
        /// </summary>
        /// <returns>成功时返回载入的设置；失败则返回默认实例。</returns>
        static Settings Load()
        {
            Settings s = null;
            // GetPath creates the folder, so the FileMode.Create write below does not fail for a
            // missing directory.
            var path =GetPath();
            if (File.Exists(path))
            {
                try
                {
                    // FileShare.None makes the open throw while another process holds the file,
                    // which the catch turns into defaults.
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        // If PathManager.Load wrote the file first, it holds a PathManager and the
                        // as-cast gives null. That null leads to the block below, which overwrites
                        // the file with a Settings.
                        s = _binaryFormatter.Deserialize(stream) as Settings;
                    }
                }
                catch
                {
                    // A failed read gives a non-null default. The block below is then skipped, so
                    // the unreadable file stays on disk untouched.
                    s = new Settings();
                }
            }

            // Null here means only two cases: the file was missing, or it held another type.
            if (s == null)
            {
                s = new Settings();
                // This write is outside any try, so a failure escapes the static constructor and
                // every later use of the type throws TypeInitializationException.
                using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    _binaryFormatter.Serialize(stream, s);
                }
            }

            return s;
        }

        /// <summary>
        /// 设置文件的路径
        /// </summary>
        /// <returns></returns>
        static string GetPath()
        {
            // The relative part uses a Windows backslash. On Windows this yields the same file
            // that PathManager.Load opens.
            var path =System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "alrizo\\Settings.dat");
            var dir = System.IO.Path.GetDirectoryName(path);
            // CreateDirectory also accepts an existing folder; the check only skips a redundant
            // call.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return path;
            
        }
        void OnPropertyChanged(string property)
        {
            // Reads the delegate once into a local, so a concurrent unsubscribe cannot null it
            // between the check and the call.
            PropertyChangedEventHandler h = _propertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(property));
        }

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// Subscriptions go through the non-serialized field that OnPropertyChanged reads. Combine
        /// with a null list yields just the new handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged = (PropertyChangedEventHandler)System.Delegate.Combine(_propertyChanged, value); }
            remove { _propertyChanged = (PropertyChangedEventHandler)System.Delegate.Remove(_propertyChanged, value); }
        }

        #endregion
    }
}
