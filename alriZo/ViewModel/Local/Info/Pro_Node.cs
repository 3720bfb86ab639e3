/*
 * Wraps one node of the resource tree that products sit under, exposing its ID, parent ID and
 * name; nodes come from service entities or DataRows. The static helpers work on flat lists.
 * GetParentNodes walks upward from a product's node to collect it and its ancestors. GetBaseNode
 * picks the top of such a chain. GetNode looks a node up by its own ID or by its parent's ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using alriZo.Model;

namespace alriZo.ViewModel.Local.Info
{
    /// <summary>
    /// 产品所在的节点（资源库树的一个节点）
    /// </summary>
    [Serializable]
    public class Pro_Node
    {
        #region 【字段】
        private readonly ProNodeModel _productNode;    //节点实体
        #endregion

        #region 【属性】
        /// <summary>
        /// 节点ID
        /// </summary>
        public long NodeID
        {
            get { return _productNode.DDID; }
        }

        /// <summary>
        /// 父节点ID
        /// </summary>
        public long ParentID
        {
            get { return _productNode.ParentID; }
        }

        /// <summary>
        /// 节点名称
        /// </summary>
        public string NodeName
        {
            get { return _productNode.MetaName; }
        }
        #endregion

        #region 【初始化信息】
        /// <summary>
        /// 从数据库返回的节点实体构造
        /// </summary>
        public Pro_Node(ProNodeModel proNode)
        {
            _productNode = proNode;
        }

        /// <summary>
        /// 从数据行构造
        /// </summary>
        public Pro_Node(DataRow dataRow)
        {
            _productNode = new ProNodeModel();
            _productNode.DDID = Convert.ToInt64(dataRow["DDID"]);
            _productNode.ParentID = Convert.ToInt64(dataRow["ParentID"]);
            _productNode.MetaName = Convert.ToString(dataRow["MetaName"]);
        }
        #endregion

        #region 【获取节点】
        /// <summary>
        /// 获得产品所在节点及其所有上级节点：从 DDID 为 subjectID 的节点起，沿 ParentID 向上
        /// </summary>
        public static List<Pro_Node> GetParentNodes(List<ProNodeModel> nodeModels, long subjectID)
        {
            List<Pro_Node> nodes = new List<Pro_Node>();
            long nodeID = subjectID;
            // Example: nodes 5 (parent 3), 3 (parent 1) and 1 (parent 0), with no node 0. Starting
            // at 5 yields [5, 3, 1] and stops when Find returns null. A subjectID not in the list
            // gives an empty list.
            ProNodeModel model = nodeModels.Find(m => m.DDID == nodeID);
            while (model != null)
            {
                nodes.Add(new Pro_Node(model));
                nodeID = model.ParentID;
                // 已在链中的节点不再加入，链到此为止
                model = nodeModels.Find(m => m.DDID == nodeID && !nodes.Exists(n => n.NodeID == m.DDID));
            }
            return nodes;
        }

        /// <summary>
        /// 获得节点链的最上级节点（其父节点不在链中）
        /// </summary>
        public static Pro_Node GetBaseNode(List<Pro_Node> proNode)
        {
            // For the chain [5, 3, 1], only node 1's parent (0) is absent, so node 1 is returned.
            // An empty list returns null, and so does a list where every node's parent is present.
            return proNode.Find(node => !proNode.Exists(parent => parent.NodeID == node.ParentID));
        }

        /// <summary>
        /// 根据节点ID获得节点
        /// </summary>
        public static Pro_Node GetNode(List<Pro_Node> proNode, long nodeID)
        {
            return GetNode(proNode, nodeID, false);
        }

        /// <summary>
        /// 获得节点：byParent 为真时取父节点ID为 nodeID 的节点（下一级），否则取节点ID为 nodeID 的节点
        /// </summary>
        public static Pro_Node GetNode(List<Pro_Node> proNode, long nodeID, bool byParent)
        {
            if (byParent)
                return proNode.Find(node => node.ParentID == nodeID);
            return proNode.Find(node => node.NodeID == nodeID);
        }
        #endregion
    }
}
