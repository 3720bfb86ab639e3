/*
 * Holds process-wide paths, service addresses and a connectivity flag in static fields, which
 * Initialize fills from the current PathManager settings. It also offers a probe that tests
 * whether a remote address answers with an HTML page. Callers should read the static properties
 * only after Initialize has run; before that every string is null and IsConnect is false. The two
 * web addresses are stored after passing through EncrytionProfile.Decrypt.
 */
namespace alriZo.Common.BaseInfo
{
    using alriZo.Base;
    using alriZo.Common.Security;
    using System.IO;
    using System.Net;

    public class CoreManager
    {
        /// <summary>
        /// These backing fields are shared by the whole process, and each is written by Initialize
        /// or by any caller through its public setter, with no locking.
        /// </summary>
        private static string _StartPath;
        private static string _TempPath;
        private static string _EmpowerPath;
        private static string _userinfoPath;
        private static string _EncriptedFileExtension;
        private static string _sysupdatePath;
        private static string _sysbehaviorPath;
        private static string _sysexceptionPath;
        private static bool _IsConnect;
        private static string urlweb;
        private static string urlserversstore;

        /// <summary>
        /// The private constructor keeps the class from being instantiated, so all access goes
        /// through the static members.
        /// </summary>
        private CoreManager()
        {
        }

        public static string StartPath
        {
            get
            {
                return _StartPath;
            }
            set
            {
                _StartPath = value;
            }
        }

        public static string TempPath
        {
            get
            {
                return _TempPath;
            }
            set
            {
                _TempPath = value;
            }
        }

        public static string EmpowerPath
        {
            get
            {
                return _EmpowerPath;
            }
            set
            {
                _EmpowerPath = value;
            }
        }

        public static string userinfoPath
        {
            get
            {
                return _userinfoPath;
            }
            set
            {
                _userinfoPath = value;
            }
        }

        public static string EncriptedFileExtension
        {
            get
            {
                return _EncriptedFileExtension;
            }
            set
            {
                _EncriptedFileExtension = value;
            }
        }

        public static string sysupdatePath
        {
            get
            {
                return _sysupdatePath;
            }
            set
            {
                _sysupdatePath = value;
            }
        }

        public static string sysbehaviorPath
        {
            get
            {
                return _sysbehaviorPath;
            }
            set
            {
                _sysbehaviorPath = value;
            }
        }

        public static string sysexceptionPath
        {
            get
            {
                return _sysexceptionPath;
            }
            set
            {
                _sysexceptionPath = value;
            }
        }

        public static bool IsConnect
        {
            get
            {
                return _IsConnect;
            }
            set
            {
                _IsConnect = value;
            }
        }

        public static string urlWeb
        {
            get
            {
                return urlweb;
            }
            set
            {
                urlweb = value;
            }
        }

        public static string urlServers
        {
            get
            {
                return urlserversstore;
            }
            set
            {
                urlserversstore = value;
            }
        }

        /// <summary>
        /// Resolves PathManager.Current on every read rather than caching it, so Initialize takes
        /// each value from whatever instance is current at that moment.
        /// </summary>
        public static PathManager Settings
        {
            get
            {
                return PathManager.Current;
            }
        }

        /// <summary>
        /// 程序初始化
        /// </summary>
        public static void Initialize()
        {
            // The extension is set as a fixed constant. Every other value is copied from Settings,
            // so PathManager.Current must be usable before this call.
            EncriptedFileExtension = ".alrizo";
            StartPath = Settings.StartFolder;
            TempPath = Settings.filePathTemp;
            EmpowerPath = Settings.UserEmpowerFile;
            userinfoPath = Settings.UserInfoFile;
            sysupdatePath = Settings.updatePath;
            sysbehaviorPath = Settings.behaviorPath;
            sysexceptionPath = Settings.exceptionPath;
            // Both addresses are decrypted from the same WebStorePath setting, so urlWeb and
            // urlServers hold equal strings after this runs.
            urlWeb = EncrytionProfile.Decrypt(Settings.WebStorePath);
            urlServers = EncrytionProfile.Decrypt(Settings.WebStorePath);
            // Captures network availability once at startup; a later change shows only if a caller
            // sets IsConnect.
            IsConnect = BaseNet.IsConnect();
        }

        /// <summary>
        /// 检查远程服务地址是否可用
        /// </summary>
        public static bool RemoteAddressLimit(string ServersAdd)
        {
            // Any exception returns false, for example an invalid URI from WebRequest.Create, a
            // timeout, or the WebException that GetResponse throws for error statuses such as 404
            // or 500.
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServersAdd);
                request.Method = "GET";
                request.Timeout = 5000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The first nine characters must equal text/html, so a header like text/html;
                    // charset=utf-8 passes. A content type shorter than nine characters makes
                    // Substring throw, and the catch turns that into false.
                    if ((response.StatusCode == HttpStatusCode.OK) && (response.ContentType.Substring(0, 9) == "text/html"))
                        return true;
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
