/*
 * Serializable record that groups a resource pack id with its product, the product's node list and
 * a download description, each exposed as a plain get/set property.
 */
using System;
using System.Collections.Generic;
using alriZo.Common.Helper;
using alriZo.Common.Enums;
using alriZo.Base;
using alriZo.ViewModel.Common;
using alriZo.Model.FilesInfo;
using alriZo.Common;

namespace alriZo.ViewModel.Download
{
    [Serializable]
    public class Class_BGResourcePackSourceData
    {
        long lResourcePackId;
        public long LResourcePackId
        {
            get { return lResourcePackId; }
            set { lResourcePackId = value; }
        }

        List<Local.Info.Pro_Node> _productNode;
        public List<Local.Info.Pro_Node> ProductNode
        {
            get { return _productNode; }
            set { _productNode = value; }
        }

        Local.Info.Pro_Duct productData;
        public Local.Info.Pro_Duct ProductData
        {
            get { return productData; }
            set { productData = value; }
        }
        /// <summary>
        /// Starts as a new instance, so it is non-null unless set to null, while the node list and
        /// the product start null. Because the class is [Serializable], every field's type must be
        /// serializable too.
        /// </summary>
        Class_BGResourcePackDLDescription productDownLoadInfoData = new Class_BGResourcePackDLDescription();
        public Class_BGResourcePackDLDescription ProductDownLoadInfoData
        {
            get { return productDownLoadInfoData; }
            set { productDownLoadInfoData = value; }
        }
    }
}
