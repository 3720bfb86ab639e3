/*
 * Assembles one product from up to four DataTables: common-resource links, the product info row,
 * the level hierarchy and the detail rows. Parsing depends on order. The info from table 2
 * supplies the PEdtID that roots the level search in table 3, and the flattened levels from table
 * 3 pick the level-bound rows in table 4. Levels are flattened depth-first, with each level
 * followed at once by its descendants. The parameterless constructor makes the three lists empty
 * rather than null, while ProductInfo stays null until table 2 is parsed.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace alriZo.ViewModel.Local.Info
{
    /// <summary>
    /// 产品信息
    /// </summary>
    [Serializable]
    public class Pro_Duct
    {
        #region 【字段】
        /// <summary>
        /// Stays null unless a product info table is parsed; ParseTable3 reads PEdtID from it.
        /// </summary>
        private Pro_Info _productInfo;               //产品信息
        private List<Pro_CommonID> _proCommonID;     //公共资源对应表
        private List<Pro_Level> _productLevel;       //产品层次结构
        /// <summary>
        /// Starts empty and collects the level-bound details first, then the product's own details.
        /// </summary>
        private List<Pro_Detail> _productDetail;     //产品信息
        #endregion

        #region 【属性】
        /// <summary>
        /// 产品信息
        /// </summary>
        public Pro_Info ProductInfo
        {
            get { return _productInfo; }
            set { _productInfo = value; }
        }

        /// <summary>
        /// 公共资源对应表
        /// </summary>
        public List<Pro_CommonID> ProCommonID
        {
            get { return _proCommonID; }
            set { _proCommonID = value; }
        }

        /// <summary>
        /// 产品层次结构
        /// </summary>
        public List<Pro_Level> ProductLevel
        {
            get { return _productLevel; }
            set { _productLevel = value; }
        }

        /// <summary>
        /// 产品信息
        /// </summary>
        public List<Pro_Detail> ProductDetail
        {
            get { return _productDetail; }
            set { _productDetail = value; }
        }
        #endregion

        #region 【初始化信息】
        /// <summary>
        /// 实例化产品
        /// </summary>
        public Pro_Duct()
        {
            if (_proCommonID == null) _proCommonID = new List<Pro_CommonID>();
            if (_productLevel == null) _productLevel = new List<Pro_Level>();
            if (_productDetail == null) _productDetail = new List<Pro_Detail>();
        }
        #endregion

        #region 【解析模块】
        /// <summary>
        /// 实例化产品
        /// </summary>
        /// <param name="proNode"></param>
        /// <param name="dataTable1"></param>
        /// <param name="dataTable2"></param>
        /// <param name="dataTable3"></param>
        /// <param name="dataTable4"></param>
        public Pro_Duct(List<Pro_Node> proNode, DataTable dataTable1, DataTable dataTable2, DataTable dataTable3, DataTable dataTable4)
            : this()
        {
            // this() runs first, so the lists are non-null when parsing starts; a null table
            // leaves the matching default in place, and an empty table 3 still lets product-level
            // details be appended to the initial empty list.
            ParseData(proNode, dataTable1, dataTable2, dataTable3, dataTable4);
        }

        /// <summary>
        /// 解析数据表
        /// </summary>
        private void ParseData(List<Pro_Node> proNode, DataTable dataTable1, DataTable dataTable2, DataTable dataTable3, DataTable dataTable4)
        {
            //获取第1张数据表
            if (dataTable1 != null)
                _proCommonID = ParseTable1(proNode, dataTable1);
            //获取第2张数据表
            if (dataTable2 != null)
                _productInfo = ParseTable2(proNode, dataTable2);
            //获取第3张数据表
            if (dataTable3 != null && dataTable3.Rows.Count > 0)
                _productLevel = ParseTable3(_productInfo, dataTable3);
            //获取第4张数据表
            if (dataTable4 != null && dataTable3 != null && dataTable3.Rows.Count > 0)
            {
                // Details found through the levels come first.
                _productDetail = ParseTable4(_productLevel, dataTable4);
            }

            // The product's own details (ProLevelID 0) are added after the level details.
            if (dataTable4 != null)
                _productDetail.AddRange(ParseTable4(_productInfo, dataTable4));
        }

        /// <summary>
        /// 解析DataTable1得到公共资源对应表
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private List<Pro_CommonID> ParseTable1(List<Pro_Node> proNode, DataTable dataTable)
        {
            // Builds one link object per row, in row order; an empty table gives an empty list.
            List<Pro_CommonID> proCommonID = new List<Pro_CommonID>();
            if (dataTable.Rows.Count > 0)
            {
                Pro_CommonID commonID;
                foreach (DataRow dr in dataTable.Rows)
                {
                    commonID = new Pro_CommonID(dr);
                    proCommonID.Add(commonID);
                }
            }
            return proCommonID;
        }

        /// <summary>
        /// 解析DataTable2得到产品信息
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private Pro_Info ParseTable2(DataTable dataTable)
        {
            // Delegates with no node list, so ParentNode is left unset.
            return ParseTable2(null, dataTable);
        }

        /// <summary>
        /// 解析DataTable2得到产品信息
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private Pro_Info ParseTable2(List<Pro_Node> proNode, DataTable dataTable)
        {
            // The info is read from the table itself; only the first node whose NodeID equals
            // SubjectID becomes ParentNode, and with no match ParentNode keeps its initial value.
            Pro_Info productInfo = new Pro_Info(dataTable);
            if (proNode != null && proNode.Count > 0)
            {
                foreach (Pro_Node node in proNode)
                {
                    if (node.NodeID.Equals(productInfo.SubjectID))
                    {
                        productInfo.ParentNode = node;
                        break;
                    }
                }
            }
            return productInfo;
        }

        /// <summary>
        /// 解析DataTable3得到层次结构
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private List<Pro_Level> ParseTable3(Pro_Info proInfo, DataTable dataTable)
        {
            // Root levels are rows whose LProEdtID equals the product's PEdtID, compared through a
            // quoted value in the DataTable filter. Example: roots with LevelID 1 and 2, plus a
            // row with LevelID 3 and LSID 1, produce the order 1, 3, 2.
            List<Pro_Level> proLevel = new List<Pro_Level>();

            //EdtID为proInfo.PEdtID的
            DataRow[] drSelected = dataTable.Select(string.Format("{0}='{1}'", "LProEdtID", proInfo.PEdtID.ToString()));

            List<Pro_Level> tempLevel;
            // A product with no root level counts as bad data, and the exception propagates out of
            // the parsing constructor.
            if (drSelected.Length > 0)
            {
                Pro_Level level;
                foreach (DataRow dr in drSelected)
                {
                    level = new Pro_Level(proInfo, dr);
                    proLevel.Add(level);

                    tempLevel = ParseTable3(level, dataTable);
                    if (tempLevel.Count > 0) proLevel.AddRange(tempLevel);
                }
            }
            else throw new Exception("DataSet Data Error!");
            return proLevel;
        }

        /// <summary>
        /// 解析DataTable3得到层次结构
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private List<Pro_Level> ParseTable3(Pro_Level proLevel, DataTable dataTable)
        {
            List<Pro_Level> level = new List<Pro_Level>();
            // Children are rows whose LSID equals this level's LevelID; a level with no children
            // ends the recursion with an empty list. The LSID links must form a tree, because a
            // loop would recurse until the stack overflows.
            DataRow[] drSelected = dataTable.Select(string.Format("{0}='{1}'", "LSID", proLevel.LevelID.ToString()));

            List<Pro_Level> tempLevel;
            if (drSelected.Length > 0)
            {
                Pro_Level cpLevel;
                foreach (DataRow dr in drSelected)
                {
                    // Each child is built with its parent level, and its own subtree is appended
                    // right after it.
                    cpLevel = new Pro_Level(proLevel, dr);
                    level.Add(cpLevel);

                    tempLevel = ParseTable3(cpLevel, dataTable);
                    if (tempLevel.Count > 0) level.AddRange(tempLevel);
                }
            }
            return level;
        }

        /// <summary>
        /// 解析DataTable4得到产品信息
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private List<Pro_Detail> ParseTable4(List<Pro_Level> proLevels, DataTable dataTable)
        {
            List<Pro_Detail> detail = new List<Pro_Detail>();
            foreach (Pro_Level proLevel in proLevels)
            {
                // Details are grouped by level, in the order of the flattened level list; levels
                // without rows add nothing.
                DataRow[] drSelected = dataTable.Select(string.Format("{0}='{1}'", "ProLevelID", proLevel.LevelID.ToString()));

                if (drSelected.Length > 0)
                {
                    List<Pro_Detail> productDetail = ParseTable4(proLevel, drSelected);
                    detail.AddRange(productDetail);
                }
            }
            return detail;
        }

        /// <summary>
        /// 解析DataTable4得到产品信息
        /// </summary>
        /// <param name="dataRows"></param>
        /// <returns></returns>
        private List<Pro_Detail> ParseTable4(Pro_Level proLevel, DataRow[] dataRows)
        {
            List<Pro_Detail> detail = new List<Pro_Detail>();
            foreach (DataRow dr in dataRows)
            {
                // Each detail row is tied to the level that selected it.
                Pro_Detail productDetail = new Pro_Detail(proLevel, dr);
                detail.Add(productDetail);
            }
            return detail;
        }

        /// <summary>
        /// 解析DataTable4得到产品信息
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        private List<Pro_Detail> ParseTable4(Pro_Info proInfo, DataTable dataTable)
        {
            List<Pro_Detail> detail = new List<Pro_Detail>();
            // ProLevelID 0 marks details that belong to the product itself rather than to any
            // level; these are tied to the info object.
            DataRow[] drSelected = dataTable.Select(string.Format("{0}='{1}'", "ProLevelID", "0"));

            if (drSelected.Length > 0)
            {
                Pro_Detail productDetail;
                foreach (DataRow dr in drSelected)
                {
                    productDetail = new Pro_Detail(proInfo, dr);
                    detail.Add(productDetail);
                }
            }
            return detail;
        }
        #endregion
    }
}
