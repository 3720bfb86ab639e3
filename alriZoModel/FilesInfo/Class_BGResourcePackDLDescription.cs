/*
 * Serializable bundle describing a resource pack download: two resource counts, the user's id,
 * nickname and password, the resource id, a price and an edition. No property checks or derives
 * anything. IResourceSum and IResourceNum are independent ints, and nothing here ties one to the
 * other.
 */
using System;

namespace alriZo.Model.FilesInfo
{
    [Serializable]
    public class Class_BGResourcePackDLDescription
    {
        private int iResourceSum;

        public int IResourceSum
        {
            get { return iResourceSum; }
            set { iResourceSum = value; }
        }

        private int iResourceNum;

        public int IResourceNum
        {
            get { return iResourceNum; }
            set { iResourceNum = value; }
        }

        private string strUID;

        public string StrUID
        {
            get { return strUID; }
            set { strUID = value; }
        }

        private string strUNickName;

        public string StrUNickName
        {
            get { return strUNickName; }
            set { strUNickName = value; }
        }

        private string strPassword;

        public string StrPassword
        {
            get { return strPassword; }
            set { strPassword = value; }
        }

        private string strResourceId;

        public string StrResourceId
        {
            get { return strResourceId; }
            set { strResourceId = value; }
        }
        /// <summary>
        /// The price is held as a string, so any arithmetic on it needs the caller to parse it
        /// first.
        /// </summary>
        private string strProPrice;

        public string StrProPrice
        {
            get { return strProPrice; }
            set { strProPrice = value; }
        }

        private string strEdition;

        public string StrEdition
        {
            get { return strEdition; }
            set { strEdition = value; }
        }
    }
}
