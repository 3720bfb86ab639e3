using System;
using alriZo.Common.FilesInfo;
using alriZo.Model;
using alriZo.ViewModel.Common;
using alriZo.ViewModel.Local.Data;
using System.Windows;
using alriZo.ViewModel.Local.List;
using alriZo.Common.Enums;

namespace alriZo.ViewModel.Local.Entity
{
    [Serializable()]
    public class NodeBase : ObservableObject
    {
        /// <summary>
        /// 仓库节点实体
        /// </summary>
        protected ProNodeModel _nodeModel;

        /// <summary>
        /// 节点ID
        /// </summary>
        public long NodeID
        {
            get { return _nodeModel.DDID; }
            set
            {
                _nodeModel.DDID = value;
                RaisePropertyChanged("NodeID");
            }
        }
        /// <summary>
        /// 节点父ID
        /// </summary>
        public long ParentID
        {
            get { return _nodeModel.ParentID; }
            set
            {
                _nodeModel.ParentID = value;
                RaisePropertyChanged("ParentID");
            }
        }
        /// <summary>
        /// 节点名称
        /// </summary>
        public string NodeName
        {
            get { return _nodeModel.MetaName; }
            set
            {
                _nodeModel.MetaName = value;
                RaisePropertyChanged("NodeName");
            }
        }
        /// <summary>
        /// 构造
        /// </summary>
        public NodeBase()
        {
            // The field is always null at this point, so a fresh empty model is always created.
            if (_nodeModel == null)
                _nodeModel = new ProNodeModel();
        }
        /// <summary>
        /// 初始化节点
        /// </summary>
        /// <param name="node"></param>
        public NodeBase(ProNodeModel node)
        {
            // The given model is kept as is without a null check, and a null here makes every
            // property throw on access.
            _nodeModel = node;
        }
        /// <summary>
        /// 镜像
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only nodes of the same type compare equal.
            if (obj == null || obj.GetType() != GetType()) return false;
            NodeBase node = (NodeBase)obj;
            // Two nodes are equal when their IDs match and their names match ignoring case under
            // the current culture, so "Math" and "math" with the same ID are equal.
            return (node.NodeID == _nodeModel.DDID)
                    && (node.NodeName.Equals(_nodeModel.MetaName, StringComparison.CurrentCultureIgnoreCase));
        }
        /// <summary>
        /// 校验
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equal nodes share their ID, so the hash comes from the ID alone; the name may
            // differ in case, and a rename does not move the node to another bucket.
            return _nodeModel.DDID.GetHashCode();
        }
    }
}
