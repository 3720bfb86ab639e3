/*
 * Holds the current user's account data as process-wide static state, so all callers read and
 * write one shared copy and no instance is passed around. Each property simply passes its value to
 * or from its backing field. No property validates or locks, so concurrent writers overwrite one
 * another.
 */
namespace alriZo.Model
{
    public static class Class_User
    {
        private static long _uid;
        /// <summary>
        /// Nick and kindergarten start with fixed non-empty text, so reading them before any
        /// assignment never returns null. EMail, Passwrod, UserKey and UserAuthority start null,
        /// and UID starts at 0.
        /// </summary>
        private static string _nick = "default";
        private static string _email;

        private static string _passwrod;
        private static string _userKey;

        private static bool _isLogin = false;//用户是否处于登陆状态
        private static string _kindergarten = "未指定";
        private static string _userAuthority;//用户是权限

        /// <summary>
        /// Primary Key
        /// </summary>
        public static long UID
        {
            set { _uid = value; }
            get { return _uid; }
        }

        public static string Nick
        {
            set { _nick = value; }
            get { return _nick; }
        }
        public static string EMail
        {
            set { _email = value; }
            get { return _email; }
        }

        public static string Passwrod
        {
            set { _passwrod = value; }
            get { return _passwrod; }
        }

        public static string UserKey
        {
            set { _userKey = value; }
            get { return _userKey; }
        }

        public static bool IsLogin
        {
            set { _isLogin = value; }
            get { return _isLogin; }
        }

        public static string kindergarten
        {
            set { _kindergarten = value; }
            get { return _kindergarten; }
        }

        public static string UserAuthority
        {
            set { _userAuthority = value; }
            get { return _userAuthority; }
        }
    }
}
