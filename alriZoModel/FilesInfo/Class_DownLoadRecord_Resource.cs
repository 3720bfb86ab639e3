/*
 * Serializable per-resource download record keyed by a long resource id. It carries a count of
 * unfinished resources, an XML path and a status flag, and it mirrors the pack-level record but
 * uses a numeric id.
 */
using System;

namespace alriZo.Model.FilesInfo
{
    [Serializable]
    public class Class_DownLoadRecord_Resource
    {
        private long lResourceId = 0;

        public long LResourceId
        {
            get { return lResourceId; }
            set { lResourceId = value; }
        }

        //资源包中未下载完成的课程资源数

        private int iNotDownLoadFinishResourceSum;

        /// <summary>
        /// Exposes iNotDownLoadFinishResourceSum. Callers must use IDownLoadNotFinishResourceSum,
        /// which is the only public name for this value.
        /// </summary>
        public int IDownLoadNotFinishResourceSum
        {
            get { return iNotDownLoadFinishResourceSum; }
            set { iNotDownLoadFinishResourceSum = value; }
        }

        //每个资源下载记录标志

        private string strResourceXmlPath = "";

        public string StrResourceXmlPath
        {
            get { return strResourceXmlPath; }
            set { strResourceXmlPath = value; }
        }

        private bool bResourceStatus = false;

        public bool BResourceStatus
        {
            get { return bResourceStatus; }
            set { bResourceStatus = value; }
        }
    }
}
