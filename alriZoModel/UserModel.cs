/*
 * Instance version of the account fields that Class_User holds statically, so several accounts can
 * exist at once, each with its own login flag and authority. Nothing here keeps its values in step
 * with Class_User.
 */
namespace alriZo.Model
{
    /// <summary>
    /// UserModel:第三方管理后台的后台管理员账号
    /// </summary>
    public class UserModel
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        private long _uid;
        /// <summary>
        /// Nick and kindergarten start with fixed non-empty text, so reads return a value before
        /// any assignment. The remaining strings start null and UID starts at 0.
        /// </summary>
        private string _nick = "default";
        private string _email;
        private string _passwrod;
        private string _userKey;

        private bool _isLogin = false;//是否处于登陆状态
        private string _kindergarten = "未指定";//用户所属幼儿园
        private string _userAuthority;//用户权限

        public long UID
        {
            set { _uid = value; }
            get { return _uid; }
        }
        public string Nick
        {
            set { _nick = value; }
            get { return _nick; }
        }
        public string EMail
        {
            set { _email = value; }
            get { return _email; }
        }
        public string Passwrod
        {
            set { _passwrod = value; }
            get { return _passwrod; }
        }
        public string UserKey
        {
            set { _userKey = value; }
            get { return _userKey; }
        }

        public bool IsLogin
        {
            set { _isLogin = value; }
            get { return _isLogin; }
        }

        public string kindergarten
        {
            set { _kindergarten = value; }
            get { return _kindergarten; }
        }

        public string UserAuthority
        {
            set { _userAuthority = value; }
            get { return _userAuthority; }
        }
    }
}
