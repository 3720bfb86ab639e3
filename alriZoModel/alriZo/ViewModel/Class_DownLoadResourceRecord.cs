/*
 * Serializable view-side record of one resource download: a numeric resource id, an XML path and a
 * status flag. It holds the same three values as Class_DownLoadRecord_Resource but lacks its
 * unfinished count.
 */
using System;

namespace alriZo.ViewModel
{
    [Serializable]
    public class Class_DownLoadResourceRecord
    {
        private long lResourceId = 0;

        public long LResourceId
        {
            get { return lResourceId; }
            set { lResourceId = value; }
        }

        private string sResourceXmlPath = "";

        public string SResourceXmlPath
        {
            get { return sResourceXmlPath; }
            set { sResourceXmlPath = value; }
        }

        private bool bResourceStatus = false;

        public bool BResourceStatus
        {
            get { return bResourceStatus; }
            set { bResourceStatus = value; }
        }
    }
}
