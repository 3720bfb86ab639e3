/*
 * Serializable entity pairing a course id and name with a long ProID. ProDetailModel also carries
 * a long ProID, so the two can be matched on that value.
 */
using System;

namespace alriZo.Model
{
    /// <summary>
    /// ProCommonModel:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class ProCommonModel
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        private long _courseid;
        private string _coursename;
        private long _proid;
        public long CourseID
        {
            set { _courseid = value; }
            get { return _courseid; }
        }
        public string CourseName
        {
            set { _coursename = value; }
            get { return _coursename; }
        }
        public long ProID
        {
            set { _proid = value; }
            get { return _proid; }
        }

    }
}
