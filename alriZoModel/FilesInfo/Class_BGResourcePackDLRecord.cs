/*
 * Serializable download record for one resource pack: its id, version, the path of an XML file and
 * a status flag. Each property is a plain pass-through.
 */
using System;

namespace alriZo.Model.FilesInfo
{
    [Serializable]
    public class Class_BGResourcePackDLRecord
    {
        //资源包Id
        private string strResourcePackId = null;

        public string StrResourcePackId
        {
            get { return strResourcePackId; }
            set { strResourcePackId = value; }
        }

        //资源包版本
        private string strResourcePackVersion;

        public string StrResourcePackVersion
        {
            get { return strResourcePackVersion; }
            set { strResourcePackVersion = value; }
        }

        //每个资源下载记录标志

        private string strResourcePackXmlPath = "";

        public string StrResourcePackXmlPath
        {
            get { return strResourcePackXmlPath; }
            set { strResourcePackXmlPath = value; }
        }

        private bool bResourcePackStatus = false;

        public bool BResourcePackStatus
        {
            get { return bResourcePackStatus; }
            set { bResourcePackStatus = value; }
        }
    }
}
