/*
 * Compares the local update.xml with the server's update list to find the files that need
 * updating, and copies the server's per-file versions back into the local file after an install.
 * Every read goes through Base_Xml, which loads a document from a ClassPath location. Each child
 * of a filelist node is keyed by its name attribute. GetNodeNeedText, which Need calls, also
 * stores the server's need text in ClassConst.clientneed. SaveNewVersion copies that value into
 * the local file only once it is non-empty, so Need must run before SaveNewVersion.
 */
using IUpdateExt.Common;
using System;
using System.Collections.Generic;
using System.Xml;

namespace IUpdateExt
{
    internal class ClassCompare
    {
        Base_Xml base_xml = new Base_Xml();

        /// <summary>
        /// Maps each name attribute under the local filelist to a ClientVersion. If two entries
        /// share a name, Dictionary.Add throws ArgumentException.
        /// </summary>
        private Dictionary<string, ClientVersion> LocalVesionDetail()
        {
            XmlNode thisXmlNode = base_xml.XmlGetNode(ClassPath.localpath, "filelist");
            Dictionary<string, ClientVersion> _diclist = new Dictionary<string, ClientVersion>();
            foreach (XmlNode xn in thisXmlNode)
            {
                _diclist.Add(base_xml.XmlGetAttributeValue(xn, "name"), new ClientVersion(xn));
            }
            return _diclist;
        }

        /// <summary>
        /// Reads the server list at ClassPath.serverpath in the same way, building ServerVersion
        /// objects. SaveNewVersion uses this parameterless form.
        /// </summary>
        private Dictionary<string, ServerVersion> ServerVersionDetail()
        {
            XmlNode thisXmlNode = base_xml.XmlGetNode(ClassPath.serverpath, "filelist");
            Dictionary<string, ServerVersion> _diclist = new Dictionary<string, ServerVersion>();
            foreach (XmlNode xn in thisXmlNode)
            {
                _diclist.Add(base_xml.XmlGetAttributeValue(xn, "name"), new ServerVersion(xn));
            }
            return _diclist;
        }

        //本地与服务器 update.xml 比较得到的需要更新的文件列表
        public List<ServerVersion> UpdateListFile()
        {
            Dictionary<string, ClientVersion> _dicLocalVersionList = LocalVesionDetail();
            Dictionary<string, ServerVersion> _dicServerVersionList = ServerVersionDetail(ClassPath.serverpath);
            List<ServerVersion> _listNeedUpdate = new List<ServerVersion>();

            // Only files listed locally are considered, so a file that appears only on the server
            // is never added. Any difference in the version text counts, in either direction:
            // local "3" against server "2" still puts the file in the list.
            foreach (string _skey in _dicLocalVersionList.Keys)
            {
                if (_dicServerVersionList.ContainsKey(_skey))
                {
                    if (_dicLocalVersionList[_skey].Lastversion.ToString().CompareTo(_dicServerVersionList[_skey].Lastversion.ToString()) != 0)
                        _listNeedUpdate.Add(_dicServerVersionList[_skey]);
                }
            }

            return _listNeedUpdate;
        }

        /// <summary>
        /// Returns null for a null or empty path without reading anything. Load or parse errors are
        /// passed on to the caller.
        /// </summary>
        private Dictionary<string, ServerVersion> ServerVersionDetail(string SERVERPATH)
        {
            try
            {
                if (SERVERPATH != null && SERVERPATH != "")
                {
                    XmlNode thisXmlNode = base_xml.XmlGetNode(SERVERPATH, "filelist");
                    Dictionary<string, ServerVersion> _diclist = new Dictionary<string, ServerVersion>();
                    foreach (XmlNode xn in thisXmlNode)
                    {
                        _diclist.Add(base_xml.XmlGetAttributeValue(xn, "name"), new ServerVersion(xn));
                    }
                    return _diclist;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                // 服务器文件无法读出或格式不对时，原异常交给调用者（WinUpdate 记录并显示错误）
                throw;
            }
        }
        //得到升级包URL
        public string UpdatePath()
        {
            try
            {
                XmlNode xmlPath = base_xml.XmlGetNode(ClassPath.versionlist, "paths");
                // Looks for a child of the version list's paths node whose OriginalVersion
                // attribute equals the local version text, and returns that child's url. The local
                // file is read again on every iteration. Returns null when nothing matches or when
                // any read fails.
                foreach (XmlNode xn in xmlPath)
                {
                    if (base_xml.XmlGetAttributeValue(xn, "OriginalVersion") == base_xml.XmlGetNodeInnerText(base_xml.XmlGetNode(ClassPath.localpath, "version")))
                    {
                        return base_xml.XmlGetAttributeValue(xn, "url");
                    }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
        /// <summary>
        /// Rewrites the local update.xml after an install. It replaces the version text and appends
        /// the description after a space ("a" plus "b" gives "a b"). It copies
        /// ClassConst.clientneed into need when that value is non-empty. Any of these nodes that is
        /// missing is skipped.
        /// </summary>
        public void SaveNewVersion(string varstrCurrentVersion, string varstrDescription)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(ClassPath.localpath);
            XmlNode xmlNode = xmlDocument.SelectSingleNode("Alrizo/version");
            if (xmlNode != null) xmlNode.InnerText = varstrCurrentVersion;
            XmlNode xmlNodeDescription = xmlDocument.SelectSingleNode("Alrizo/description");
            if (xmlNodeDescription != null) xmlNodeDescription.InnerText += string.Format(" {0}", varstrDescription);
            XmlNode xmlNode_need = xmlDocument.SelectSingleNode("Alrizo/need");
            if (xmlNode_need != null && ClassConst.clientneed != "") xmlNode_need.InnerText = ClassConst.clientneed;
            // The server's file versions are applied to the same in-memory document, so the single
            // Save below writes every change together.
            SaveNewVersion(this.ServerVersionDetail(), xmlDocument);
            xmlDocument.Save(ClassPath.localpath);
        }

        /// <summary>
        /// For each server key, finds the local filelist entries with the same name and overwrites
        /// lastversion when the text differs. Server entries with no local match are ignored, so no
        /// new file node is ever added.
        /// </summary>
        public void SaveNewVersion(Dictionary<string, ServerVersion> _diclist, XmlDocument xmlDocument)
        {
            XmlNodeList fileElems = xmlDocument.SelectSingleNode("Alrizo/filelist").ChildNodes;
            foreach (string key in _diclist.Keys)
            {
                foreach (XmlNode fileElem in fileElems)
                {
                    if (key == base_xml.XmlGetAttributeValue(fileElem, "name") && base_xml.XmlGetAttributeValue(fileElem, "lastversion") != _diclist[key].Lastversion.ToString())
                        fileElem.Attributes["lastversion"].Value = _diclist[key].Lastversion.ToString();
                }
            }
        }

        /// <summary>
        /// Returns true only when the server's need text is exactly "1". Any other text, a missing
        /// node or a read error counts as not required.
        /// </summary>
        public bool Need()
        {
            string _strNeed = GetNodeNeedText(ClassPath.serverpath);
            if (_strNeed == "1")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns "0" when the need node is missing or any exception occurs. ClassConst.clientneed
        /// is set only when the node is found.
        /// </summary>
        public string GetNodeNeedText(string varstrpath)
        {
            try
            {
                XmlNode _xmlNode = base_xml.XmlGetNode(varstrpath, "need");
                if (_xmlNode != null)
                {
                    ClassConst.clientneed = base_xml.XmlGetNodeInnerText(_xmlNode);
                    return _xmlNode.InnerText;
                }
                else
                    return "0";
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// Loads a new XmlDocument from the path on every call and selects with an XPath expression
        /// relative to the document root. A failed load throws.
        /// </summary>
        public XmlNode XmlGetNode(string strPath, string strNodeName)
        {
            XmlDocument xmlDocument = this.XmlGetDocument(strPath);
            return xmlDocument.SelectSingleNode(strNodeName);
        }

        private XmlDocument XmlGetDocument(string strPath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(strPath);
            return xmlDocument;
        }

        public XmlAttributeCollection XmlGetAttribute(XmlNode xmlNode)
        {
            return xmlNode.Attributes;
        }

        /// <summary>
        /// The attribute indexer returns null for an absent attribute, so a missing key raises
        /// NullReferenceException here.
        /// </summary>
        public string XmlGetAttributeValue(XmlNode xmlNode, string strKey)
        {
            return this.XmlGetAttribute(xmlNode)[strKey].Value;
        }
    }
}
