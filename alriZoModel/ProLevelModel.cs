/*
 * Serializable entity for one level of a project edition. It holds the level id, the edition and
 * solution ids the level belongs to, a display name, a local picture path and a description. The
 * properties are pass-throughs with no checks. Ids default to 0 and strings to null.
 */
using System;

namespace alriZo.Model
{
    /// <summary>
    /// ProLevelModel:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class ProLevelModel
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        private long _levelid;
        private long _lprodtid;
        private long _lsid;
        private string _levelname;
        /// <summary>
        /// Only the path is held, not the image data, so the object stays small when serialized.
        /// </summary>
        private string _lpicsavelocation;
        private string _ldescription;

        public long LevelID
        {
            set { _levelid = value; }
            get { return _levelid; }
        }
        /// <summary>
        /// 项目德标准版本编号，如：2015070301
        ///全称：项目德标准版本编号 
        /// </summary>
        public long LProEdtID
        {
            set { _lprodtid = value; }
            get { return _lprodtid; }
        }
        /// <summary>
        /// 标准方案版本对应的---2015070101
        ///全称：解决方案 open_content_solution_tool的序列号 
        /// </summary>
        public long LSID
        {
            set { _lsid = value; }
            get { return _lsid; }
        }

        /// <summary>
        /// 级别名称如：小班，小班WALK1，小班WALK2,中班，中班第一类，中班第二类，大班……
        ///全称：级别名称 
        /// </summary>
        public string LevelName
        {
            set { _levelname = value; }
            get { return _levelname; }
        }
        /// <summary>
        /// 项目级别图片的本地路径，方便离线情况下下载资源包显示封面图片
        ///全称：项目级别图片在本地存储地址 
        /// </summary>
        public string LPicSaveLocation
        {
            set { _lpicsavelocation = value; }
            get { return _lpicsavelocation; }
        }
        /// <summary>
        /// 课程描述
        ///全称：课程描述 
        /// </summary>
        public string Ldescription
        {
            set { _ldescription = value; }
            get { return _ldescription; }
        }

    }
}
