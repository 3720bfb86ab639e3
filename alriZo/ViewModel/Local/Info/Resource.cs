/*
 * Turns a data set of product tables into resources, each pairing a product's node chain with a
 * Pro_Duct built from product info, common IDs, levels and file details. The constructor builds a
 * single resource from a five-table set, using Pro_Node and Pro_Duct row parsing. ParseDataset
 * instead converts each table into a typed model list by XML deserialization and builds one
 * Resource per product row. The table order is fixed: nodes, common IDs, product info, levels,
 * details.
 */
using System;
using System.Collections.Generic;
using System.Data;
using alriZo.Base;
using alriZo.Model;
using System.Windows;

namespace alriZo.ViewModel.Local.Info
{
    /// <summary>
    /// 资源信息类
    /// </summary>
    [Serializable]
    public class Resource
    {
        #region Attribute
        /// <summary>
        /// 节点列表
        /// </summary>
        private List<Pro_Node> _productNode;
        /// <summary>
        /// 产品
        /// </summary>
        private Pro_Duct _productData;
        #endregion
        #region Proeprty
        public List<Pro_Node> ProductNode
        {
            get { return _productNode; }
            set { _productNode = value; }
        }

        public Pro_Duct ProductData
        {
            get { return _productData; }
            set { _productData = value; }
        }
        #endregion
        #region Construction
        /// <summary>
        /// Construction
        /// </summary>
        public Resource()
        {

        }
        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="dataSet"></param>
        public Resource(DataSet dataSet)
        {
            Parse(dataSet);
        }
        #endregion
        #region Public Method
        public static List<Resource> ParseDataset(DataSet dataSet)
        {
            // A null data set gives null rather than an empty list.
            List<Resource> list = null;
            if (dataSet != null)
            {
                List<ProNodeModel> _ProNodeModel = new List<ProNodeModel>();
                List<ProCommonModel> _ProCommonModel = new List<ProCommonModel>();
                List<ProModel> _ProInfoModel = new List<ProModel>();
                List<ProLevelModel> _ProLevelModel = new List<ProLevelModel>();
                List<ProDetailModel> _ProDetailModel = new List<ProDetailModel>();
                // Five tables fill every model list. Two tables are read as nodes and product info
                // only, leaving common IDs, levels and details empty. Any other count leaves all
                // lists empty, so there are no product rows and the result is an empty list.
                if (dataSet.Tables.Count == 5)
                {
                    _ProNodeModel = (List<ProNodeModel>)Data2Entity<ProNodeModel>("ProNodeModel", dataSet.Tables[0]);
                    _ProCommonModel = (List<ProCommonModel>)Data2Entity<ProCommonModel>("ProCommonModel", dataSet.Tables[1]);
                    _ProInfoModel = (List<ProModel>)Data2Entity<ProModel>("ProModel", dataSet.Tables[2]);
                    _ProLevelModel = (List<ProLevelModel>)Data2Entity<ProLevelModel>("ProLevelModel", dataSet.Tables[3]);
                    _ProDetailModel = (List<ProDetailModel>)Data2Entity<ProDetailModel>("ProDetailModel", dataSet.Tables[4]);
                }
                else if (dataSet.Tables.Count == 2)
                {
                    _ProNodeModel = (List<ProNodeModel>)Data2Entity<ProNodeModel>("ProNodeModel", dataSet.Tables[0]);
                    _ProInfoModel = (List<ProModel>)Data2Entity<ProModel>("ProModel", dataSet.Tables[1]);
                }
                list = SplitResource(_ProNodeModel,
                                                              _ProCommonModel,
                                                              _ProInfoModel,
                                                              _ProLevelModel,
                                                              _ProDetailModel);
            }
            return list;
        }
        #endregion
        #region Private Method
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="dataSet"></param>
        private void Parse(DataSet dataSet)
        {
            // Only the five-table layout is accepted here. An empty node table leaves _productNode
            // null, and that null is passed on to the Pro_Duct constructor.
            if (!(dataSet.Tables.Count == 5))
                throw new Exception("DataSet数据错误！");
            DataTable dtNode = dataSet.Tables[0];
            if (dtNode != null && dtNode.Rows.Count > 0)
                _productNode = ParseTable0(dtNode);
            _productData = ParseProduct(_productNode, dataSet.Tables[1], dataSet.Tables[2], dataSet.Tables[3], dataSet.Tables[4]);
        }
        /// <summary>
        /// 解析Table0
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private List<Pro_Node> ParseTable0(DataTable dataTable)
        {
            List<Pro_Node> list = new List<Pro_Node>();
            Pro_Node node;
            foreach (DataRow dr in dataTable.Rows)
            {
                node = new Pro_Node(dr);
                list.Add(node);
            }
            return list;
        }
        /// <summary>
        /// 解析产品对象
        /// </summary>
        /// <param name="proNode"></param>
        /// <param name="dataTable1"></param>
        /// <param name="dataTable2"></param>
        /// <param name="dataTable3"></param>
        /// <param name="dataTable4"></param>
        /// <returns></returns>
        private Pro_Duct ParseProduct(List<Pro_Node> proNode, DataTable dataTable1, DataTable dataTable2, DataTable dataTable3, DataTable dataTable4)
        {
            return new Pro_Duct(proNode, dataTable1, dataTable2, dataTable3, dataTable4);
        }
        /// <summary>
        /// 补充
        /// </summary>
        /// <param name="proNodeModel"></param>
        /// <param name="proCommonModel"></param>
        /// <param name="proInfoModel"></param>
        /// <param name="proLevelModel"></param>
        /// <param name="proDetailModel"></param>
        /// <returns></returns>
        private static List<Resource> SplitResource(List<ProNodeModel> proNodeModel, List<ProCommonModel> proCommonModel, List<ProModel> proInfoModel, List<ProLevelModel> proLevelModel, List<ProDetailModel> proDetailModel)
        {
            List<Resource> reslist = new List<Resource>();
            // One Resource is made per product row, so two product rows give two resources even
            // when they share nodes.
            foreach (ProModel item in proInfoModel)
            {
                //创建资源对象
                Resource resource = new Resource();
                //创建产品对象
                Pro_Duct product = new Pro_Duct();
                // The product is attached before it is filled; the later assignments still show
                // through resource.ProductData because it refers to the same object.
                resource.ProductData = product;
                //解析获取节点
                List<Pro_Node> proNode = Pro_Node.GetParentNodes(proNodeModel, item.SubjectID);
                resource.ProductNode = proNode;
                //形成关系列表
                List<Pro_CommonID> idlist = Pro_CommonID.GetCommonID(proCommonModel, proNode);
                product.ProCommonID = idlist;
                //解析产品信息对象
                Pro_Info proInfo = new Pro_Info(proNode, item);
                product.ProductInfo = proInfo;
                //解析课程阶段
                List<Pro_Level> plist = Pro_Level.GetLevels(proLevelModel, item.PEdtID, 0);
                product.ProductLevel = plist;
                //解析文件信息
                List<Pro_Detail> dlist = Pro_Detail.GetDetails(proDetailModel, proInfo.PEdtID, proInfo.ProductID);
                product.ProductDetail = dlist;
                reslist.Add(resource);
            }
            return reslist;
        }
        /// <summary>
        /// 反序列化:从数据表反序列化。
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="dataTable">数据表</param>
        /// <returns>返序列好的对象</returns>
        private static Object Data2Entity<T>(string type, DataTable dataTable)
        {
            Object varObj = null;


            DataSet dataSet = new DataSet();
            // The names follow XmlSerializer's default shape for a List<T>: for "ProNodeModel" the
            // set becomes ArrayOfProNodeModel and each row a ProNodeModel element. Setting
            // TableName also renames the caller's table, not just the copy.
            dataSet.DataSetName = string.Format("ArrayOf{0}", type);
            dataTable.TableName = string.Format("{0}", type);

            // A DataTable can belong to only one DataSet, and the source table is still in the
            // caller's set, so a copy is added; the copy carries the name set above.
            dataSet.Tables.Add(dataTable.Copy());

            // The result is returned as object, and ParseDataset casts it to the matching List<T>.
            varObj = BaseXML.EntityDeserialize<T>(dataSet);
            return varObj;
        }
        #endregion
    }
}
