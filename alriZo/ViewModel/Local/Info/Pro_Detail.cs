/*
 * Wraps one file record of a product as a view object. Its only state is one entity, either passed
 * in from a service result or built by Parse from a DataRow whose column names match the entity's
 * fields. Every property reads straight from that entity, and only the storage path can be
 * changed. GetDetails filters a list of entities down to one product edition and wraps each match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using alriZo.Model;

namespace alriZo.ViewModel.Local.Info
{
    /// <summary>
    /// 产品里的文件
    /// </summary>
    [Serializable]
    public class Pro_Detail
    {
        #region 【字段】
        /// <summary>
        /// Every property reads from or writes to this entity. It is not checked for null, so a
        /// null entity makes each property throw NullReferenceException.
        /// </summary>
        private readonly ProDetailModel _productDetail;   //文件实体
        #endregion

        #region 【属性】
        /// <summary>
        /// 文件ID
        /// </summary>
        public long DetID
        {
            get { return _productDetail.DetID; }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string DatDescription
        {
            get { return _productDetail.DatDescription; }
        }

        /// <summary>
        /// 文件地址：服务器上的相对地址，下载后为本地路径
        /// </summary>
        public string DatStoreAdd
        {
            get { return _productDetail.DatStoreAdd; }
            // Writing here changes the wrapped entity itself, so afterwards the entity reports the
            // new path, such as a local path in place of the server-relative one.
            set { _productDetail.DatStoreAdd = value; }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long DatFileSize
        {
            get { return _productDetail.DatFileSize; }
        }

        /// <summary>
        /// 所属级别ID，0 为产品本身
        /// </summary>
        public int ProLevelID
        {
            get { return _productDetail.ProLevelID; }
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string DatumType
        {
            get { return _productDetail.DatumType; }
        }
        #endregion

        #region 【初始化信息】
        /// <summary>
        /// 从数据库返回的文件实体构造
        /// </summary>
        public Pro_Detail(ProDetailModel proDetail)
        {
            _productDetail = proDetail;
        }

        /// <summary>
        /// 从数据行构造（级别下的文件）
        /// </summary>
        public Pro_Detail(Pro_Level proLevel, DataRow dataRow)
            : this(Parse(dataRow))
        {
        }

        /// <summary>
        /// 从数据行构造（产品下的文件）
        /// </summary>
        public Pro_Detail(Pro_Info proInfo, DataRow dataRow)
            : this(Parse(dataRow))
        {
        }

        /// <summary>
        /// 数据行转为文件实体
        /// </summary>
        private static ProDetailModel Parse(DataRow dr)
        {
            // Each column goes through Convert. DBNull in a numeric column throws
            // InvalidCastException, while DBNull in a string column becomes an empty string. A
            // missing column makes the DataRow indexer throw.
            ProDetailModel model = new ProDetailModel();
            model.PEdtID = Convert.ToInt64(dr["PEdtID"]);
            model.DetID = Convert.ToInt64(dr["DetID"]);
            model.ProID = Convert.ToInt64(dr["ProID"]);
            model.DatStoreAdd = Convert.ToString(dr["DatStoreAdd"]);
            model.DatDescription = Convert.ToString(dr["DatDescription"]);
            model.DatFileSize = Convert.ToInt64(dr["DatFileSize"]);
            model.ProLevelID = Convert.ToInt32(dr["ProLevelID"]);
            model.DatumType = Convert.ToString(dr["DatumType"]);
            return model;
        }
        #endregion

        #region 【获取文件】
        /// <summary>
        /// 获得指定产品版本的文件
        /// </summary>
        public static List<Pro_Detail> GetDetails(List<ProDetailModel> detailModels, long pEdtID, long proID)
        {
            List<Pro_Detail> details = new List<Pro_Detail>();
            foreach (ProDetailModel item in detailModels)
            {
                // Both the edition ID and the product ID must match. An empty input or no match
                // gives an empty list rather than null, and input order is kept.
                if (item.PEdtID == pEdtID && item.ProID == proID)
                    details.Add(new Pro_Detail(item));
            }
            return details;
        }
        #endregion
    }
}
