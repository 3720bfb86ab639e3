using System.Xml;

namespace IUpdateExt.Common
{
    /// <summary>
    /// XML 读取类：从本地路径或网络地址加载 update.xml、VersionList.xml
    /// </summary>
    public class Base_Xml
    {
        /// <summary>
        /// 加载文件并在根节点下查找第一个指定名称的节点
        /// </summary>
        /// <param name="strPath">本地路径或网络地址</param>
        /// <param name="strNodeName">节点名称</param>
        /// <returns>找到的节点，找不到时返回 null</returns>
        public XmlNode XmlGetNode(string strPath, string strNodeName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(strPath);
            return xmlDocument.SelectSingleNode("//" + strNodeName);
        }

        /// <summary>
        /// 取节点的属性值
        /// </summary>
        /// <param name="xmlNode">节点</param>
        /// <param name="strKey">属性名</param>
        /// <returns>属性值，没有该属性时返回 null</returns>
        public string XmlGetAttributeValue(XmlNode xmlNode, string strKey)
        {
            XmlAttribute xmlAttribute = xmlNode.Attributes[strKey];
            return xmlAttribute == null ? null : xmlAttribute.Value;
        }

        /// <summary>
        /// 取节点的文本
        /// </summary>
        /// <param name="xmlNode">节点</param>
        /// <returns>节点文本</returns>
        public string XmlGetNodeInnerText(XmlNode xmlNode)
        {
            return xmlNode.InnerText;
        }
    }
}
