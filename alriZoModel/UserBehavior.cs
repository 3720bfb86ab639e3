/*
 * Plain serializable record of one user action: who, what kind, when, and two integer values, with
 * no validation or change notification.
 */
using System;

namespace alriZo.Model
{
    /// <summary>
    /// UserBehavior:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class UserBehavior
    {
        /// <summary>
        /// Leaves every field at its default until a caller assigns it: the strings are null,
        /// UBehTime is DateTime.MinValue and both integers are 0.
        /// </summary>
        public UserBehavior()
        { }
        #region Model
        private string _userid;
        private DateTime _ubehtime;
        private string _ubehtype;
        private int _localm;
        private int _optproid;
        public string UserID
        {
            set { _userid = value; }
            get { return _userid; }
        }
        public string UBehType
        {
            set { _ubehtype = value; }
            get { return _ubehtype; }
        }
        public DateTime UBehTime
        {
            set { _ubehtime = value; }
            get { return _ubehtime; }
        }
        public int LocalM
        {
            set { _localm = value; }
            get { return _localm; }
        }
        public int OptProID
        {
            set { _optproid = value; }
            get { return _optproid; }
        }
        #endregion Model
    }
}
