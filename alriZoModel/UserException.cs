/*
 * Serializable record of one exception entry: the user, the operation module, a numeric level, a
 * timestamp and a description. The empty public constructor lets serializers and object
 * initializers create an instance before its properties are filled.
 */
using System;

namespace alriZo.Model
{
    /// <summary>
    /// UserException:第三方后台的异常处理记录
    /// </summary>
    [Serializable]
    public class UserException
    {
        public UserException()
        { }
        #region Model
        /// <summary>
        /// UID here is a string, unlike the long UID in UserModel and Class_User, so storing one of
        /// those needs a conversion such as ToString().
        /// </summary>
        private string _uid;
        private string _optmodelid;
        private long _exclevel;
        /// <summary>
        /// ExcDate is a DateTime value type, so an unset record reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime _excdate;
        private string _excdescription;
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UID
        {
            set { _uid = value; }
            get { return _uid; }
        }
        /// <summary>
        /// OptModelID
        /// </summary>
        public string OptModelID
        {
            set { _optmodelid = value; }
            get { return _optmodelid; }
        }
        /// <summary>
        /// ExcLevel
        /// </summary>
        public long ExcLevel
        {
            set { _exclevel = value; }
            get { return _exclevel; }
        }
        /// <summary>
        /// ExcDate
        /// </summary>
        public DateTime ExcDate
        {
            set { _excdate = value; }
            get { return _excdate; }
        }
        /// <summary>
        /// ExcDescription
        /// </summary>
        public string ExcDescription
        {
            set { _excdescription = value; }
            get { return _excdescription; }
        }
        #endregion Model

    }
}
