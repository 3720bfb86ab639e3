using System.Xml;
using IUpdateExt.Common;

namespace IUpdateExt
{
    /// <summary>
    /// 服务器 update.xml 中一个 file 节点的版本信息
    /// </summary>
    public class ServerVersion
    {
        /// <summary>
        /// 文件名称，也是下载到临时目录的升级包名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 文件版本
        /// </summary>
        public string Lastversion { get; set; }
        /// <summary>
        /// 升级包相对地址
        /// </summary>
        public string Url { get; set; }

        public ServerVersion(XmlNode varXmlNode)
        {
            Base_Xml base_xml = new Base_Xml();
            Name = base_xml.XmlGetAttributeValue(varXmlNode, "name");
            Lastversion = base_xml.XmlGetAttributeValue(varXmlNode, "lastversion");
            Url = base_xml.XmlGetAttributeValue(varXmlNode, "url");
        }
    }
}
