/*
 * Holds a resource pack's ID and version strings together with the UcResourcePackFinishExpander
 * control that belongs to that pack once installation has finished. All three values are plain
 * get/set pairs over private fields. There is no validation and no change notification, so
 * whatever a caller assigns is returned unchanged.
 */
using System.Windows.Controls;
using belraNo;

namespace alriZo.Download
{
    /// <summary>
    /// 资源包，完成安装的Expander控件集合
    /// </summary>
    public class Class_FGUcResourcePackFinishExpander
    {
        /// <summary>
        /// 资源包的ID
        /// </summary>
        private string strResourcePackId;

        /// <summary>
        /// 资源包的ID
        /// </summary>
        public string StrResourcePackId
        {
            get { return strResourcePackId; }
            set { strResourcePackId = value; }
        }
        /// <summary>
        /// 资源包的Version
        /// </summary>
        private string strResourcePackVersion;

        /// <summary>
        /// 资源包的Version
        /// </summary>
        public string StrResourcePackVersion
        {
            get { return strResourcePackVersion; }
            set { strResourcePackVersion = value; }
        }
        /// <summary>
        /// 资源包的UcResourcePackFinishExpander的集合
        /// </summary>
        private UcResourcePackFinishExpander oUcResourcePackFinishExpander = null;

        /// <summary>
        /// 资源包的UcResourcePackFinishExpander的集合
        /// </summary>
        public UcResourcePackFinishExpander OUcResourcePackFinishExpander
        {
            // Holds one control instance, not a list, and stays null until a caller assigns it.
            get { return oUcResourcePackFinishExpander; }
            set { oUcResourcePackFinishExpander = value; }
        }
    }
}
