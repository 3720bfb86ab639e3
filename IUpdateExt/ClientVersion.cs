using System.Xml;
using IUpdateExt.Common;

namespace IUpdateExt
{
    /// <summary>
    /// 本地 update.xml 中一个 file 节点的版本信息
    /// </summary>
    public class ClientVersion
    {
        /// <summary>
        /// 文件版本
        /// </summary>
        public string Lastversion { get; set; }

        public ClientVersion(XmlNode varXmlNode)
        {
            Base_Xml base_xml = new Base_Xml();
            Lastversion = base_xml.XmlGetAttributeValue(varXmlNode, "lastversion");
        }
    }
}
