/*
 * Presents a product's basic record to the local views by wrapping one entity, which comes either
 * from a service result or from the first row of a DataTable. Beside the entity it keeps two
 * values that live only on the client: the product's folder on this machine and the tree node it
 * belongs to. When a node list is given, the constructor resolves that node by matching the
 * entity's SubjectID against node IDs. Both client values can also be set later. The icon path is
 * the only entity field that can be changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using alriZo.Model;

namespace alriZo.ViewModel.Local.Info
{
    /// <summary>
    /// 产品基本信息
    /// </summary>
    [Serializable]
    public class Pro_Info
    {
        #region 【字段】
        /// <summary>
        /// Holds every server-supplied value; all properties except ProductLocation and ParentNode
        /// read through to it.
        /// </summary>
        private readonly ProModel _productInfo;      //产品实体
        /// <summary>
        /// Not part of the entity. It stays null until a caller assigns ProductLocation.
        /// </summary>
        private string _productLocation;             //产品在本地的路径
        /// <summary>
        /// Null when no node list was given or when no node's ID equals SubjectID. Can be
        /// reassigned through ParentNode.
        /// </summary>
        private Pro_Node _parentNode;                //产品所在节点
        #endregion

        #region 【属性】
        /// <summary>
        /// 产品ID
        /// </summary>
        public long ProductID
        {
            get { return _productInfo.ProID; }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return _productInfo.ProName; }
        }

        /// <summary>
        /// 产品描述
        /// </summary>
        public string ProductDescription
        {
            get { return _productInfo.ProDescription; }
        }

        /// <summary>
        /// 产品价格
        /// </summary>
        public decimal ProductPrice
        {
            get { return _productInfo.ProPrice; }
        }

        /// <summary>
        /// 产品所在节点ID
        /// </summary>
        public long SubjectID
        {
            get { return _productInfo.SubjectID; }
        }

        /// <summary>
        /// 产品类型：专题、主题、普通
        /// </summary>
        public string ProductType
        {
            get { return _productInfo.ProType; }
        }

        /// <summary>
        /// 产品班级
        /// </summary>
        public string ProductClass
        {
            get { return _productInfo.ProClass; }
        }

        /// <summary>
        /// 产品学期
        /// </summary>
        public string ProductSeasonal
        {
            get { return _productInfo.ProSeasonal; }
        }

        /// <summary>
        /// 产品版本ID
        /// </summary>
        public int PEdtID
        {
            get { return _productInfo.PEdtID; }
        }

        /// <summary>
        /// 封面图标路径
        /// </summary>
        public string IconLocation
        {
            get { return _productInfo.IconLocation; }
            // Unlike ProductLocation, this setter writes into the wrapped entity rather than into
            // a separate field of this class.
            set { _productInfo.IconLocation = value; }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public string Edition
        {
            get { return _productInfo.Edition; }
        }

        /// <summary>
        /// 是否公共资源
        /// </summary>
        public bool IsCommonResource
        {
            get { return _productInfo.IsCommonResource; }
        }

        /// <summary>
        /// 产品在本地的路径
        /// </summary>
        public string ProductLocation
        {
            get { return _productLocation; }
            set { _productLocation = value; }
        }

        /// <summary>
        /// 产品所在节点
        /// </summary>
        public Pro_Node ParentNode
        {
            get { return _parentNode; }
            set { _parentNode = value; }
        }
        #endregion

        #region 【初始化信息】
        /// <summary>
        /// 从数据库返回的产品实体构造，所在节点取节点列表中ID为SubjectID的节点
        /// </summary>
        public Pro_Info(List<Pro_Node> proNode, ProModel proInfo)
        {
            _productInfo = proInfo;
            // A null list leaves the parent node null. A list with no node whose ID equals
            // SubjectID also leaves it null, because GetNode returns the List.Find result, which
            // is null on no match.
            if (proNode != null)
                _parentNode = Pro_Node.GetNode(proNode, proInfo.SubjectID);
        }

        /// <summary>
        /// 从数据表（第一行）构造
        /// </summary>
        public Pro_Info(DataTable dataTable)
        {
            // Only the first row is read and any later rows are ignored. An empty table makes
            // Rows[0] throw IndexOutOfRangeException. The node and local path are left null by
            // this constructor.
            DataRow dr = dataTable.Rows[0];
            _productInfo = new ProModel();
            _productInfo.ProID = Convert.ToInt64(dr["ProID"]);
            _productInfo.ProName = Convert.ToString(dr["ProName"]);
            _productInfo.ProDescription = Convert.ToString(dr["ProDescription"]);
            _productInfo.ProPrice = Convert.ToDecimal(dr["ProPrice"]);
            _productInfo.SubjectID = Convert.ToInt64(dr["SubjectID"]);
            _productInfo.ProType = Convert.ToString(dr["ProType"]);
            _productInfo.ProClass = Convert.ToString(dr["ProClass"]);
            _productInfo.ProSeasonal = Convert.ToString(dr["ProSeasonal"]);
            _productInfo.PEdtID = Convert.ToInt32(dr["PEdtID"]);
            _productInfo.IconLocation = Convert.ToString(dr["IconLocation"]);
            _productInfo.Edition = Convert.ToString(dr["Edition"]);
            // Convert.ToBoolean takes a bool or a number, where non-zero means true. DBNull here
            // or in any numeric or decimal column throws InvalidCastException.
            _productInfo.IsCommonResource = Convert.ToBoolean(dr["IsCommonResource"]);
        }
        #endregion
    }
}
