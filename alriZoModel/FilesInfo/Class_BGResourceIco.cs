/*
 * Serializable record of one icon entry in a resource pack: which pack it belongs to, whether it
 * is the pack's head image, two paths and a finished flag. [Serializable] lets the runtime's
 * serializers copy all five private fields, and the properties only pass values through.
 */
using System;

namespace alriZo.Model.FilesInfo
{
    [Serializable]
    public class Class_BGResourceIco
    {
        //资源包Id
        private string strResourcePackId;

        public string StrResourcePackId
        {
            get { return strResourcePackId; }
            set { strResourcePackId = value; }
        }

        //是否是头图

        private bool bIsHead = false;

        public bool BIsHead
        {
            get { return bIsHead; }
            set { bIsHead = value; }
        }

        //PPT地址
        private string strIcoSourcePath;

        public string StrIcoSourcePath
        {
            get { return strIcoSourcePath; }
            set { strIcoSourcePath = value; }
        }

        //封面路径
        private string strIcoCausePath;

        public string StrIcoCausePath
        {
            get { return strIcoCausePath; }
            set { strIcoCausePath = value; }
        }

        //下载状态
        private bool bFinish = false;

        /// <summary>
        /// Defaults to false, so a newly built entry counts as not finished until a caller sets it.
        /// </summary>
        public bool BFinish
        {
            get { return bFinish; }
            set { bFinish = value; }
        }
    }
}
