/*
 * Holds a higher-level id and its path as two plain get/set properties. Nothing links or checks
 * the two values, so the caller must keep them consistent.
 */
using alriZo.Model;
using System.Xml.Serialization;
using System.Xml.Schema;
namespace alriZo.Model.FilesInfo
{
    /// <summary>
    /// 年级路径
    /// </summary>
    public class Class_BGResourcePackLevelPath
    {
        private long lHigherLevelId;
        public long LHigherLevelId
        {
            get { return lHigherLevelId; }
            set { lHigherLevelId = value; }
        }

        /// <summary>
        /// Stays null until assigned, and the getter returns it unchanged.
        /// </summary>
        private string strHhigherLevelPath;
        public string StrHhigherLevelPath
        {
            get { return strHhigherLevelPath; }
            set { strHhigherLevelPath = value; }
        }
    }

    /// <summary>
    /// 年级下的资源包列表
    /// </summary>
    public class Class_BGResourcePackList
    {
    }
}
