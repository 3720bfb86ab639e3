/*
 * A node in the local list tree. Each node owns a list of child nodes, a list of product folders
 * and a list of files, all created by InitLists in both constructors. AddProduct turns a product
 * into a Class_File or a Class_Folder depending on its type string. Those objects receive this
 * node and are not stored by this method, so attaching them is left to their constructors. Only
 * IsExpanded and IsSelected raise change notifications. GetProducts gathers folders from this node
 * and, on request, from its descendants.
 */
using System;
using alriZo.ViewModel.Local.Entity;
using alriZo.ViewModel.Local.Info;

namespace alriZo.ViewModel.Local.Data
{
    /// <summary>
    /// 列表树的节点：下级节点、产品文件夹和文件
    /// </summary>
    [Serializable]
    public class Class_Node : NodeBase
    {
        #region 私有变量
        private Class_NodeList _parent;
        private Class_NodeList _nodes;
        private Class_FolderList _folders;
        private Class_FileList _files;
        private bool _canRename;
        private bool _canRemove;
        private bool _canRefresh;
        private bool _isShowStore;
        private bool _isExpanded;
        private bool _isSelected;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造空节点
        /// </summary>
        public Class_Node()
            : base()
        {
            InitLists();
        }

        /// <summary>
        /// 由产品所在节点构造
        /// </summary>
        public Class_Node(Pro_Node node)
            : base()
        {
            NodeID = node.NodeID;
            ParentID = node.ParentID;
            NodeName = node.NodeName;
            InitLists();
        }

        private void InitLists()
        {
            // The child-node and folder lists get a back-reference to this node. The file list's
            // ParentFolder is not set here.
            _nodes = new Class_NodeList();
            _nodes.Parent = this;
            _folders = new Class_FolderList();
            _folders.ParentNode = this;
            _files = new Class_FileList();
        }
        #endregion

        #region 公开属性
        /// <summary>
        /// 所在的节点列表
        /// </summary>
        public Class_NodeList Parent
        {
            // Stays null until something assigns it; the constructors never do.
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// 下级节点
        /// </summary>
        public Class_NodeList Nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// 产品文件夹
        /// </summary>
        public Class_FolderList Folders
        {
            get { return _folders; }
        }

        /// <summary>
        /// 文件
        /// </summary>
        public Class_FileList Files
        {
            get { return _files; }
        }

        /// <summary>
        /// 可以重命名
        /// </summary>
        public bool CanRename
        {
            get { return _canRename; }
            set { _canRename = value; }
        }

        /// <summary>
        /// 可以删除
        /// </summary>
        public bool CanRemove
        {
            get { return _canRemove; }
            set { _canRemove = value; }
        }

        /// <summary>
        /// 可以从服务器刷新（课程根节点）
        /// </summary>
        public bool CanRefresh
        {
            get { return _canRefresh; }
            set { _canRefresh = value; }
        }

        /// <summary>
        /// 是否为“全部资源”节点
        /// </summary>
        public bool IsShowStore
        {
            get { return _isShowStore; }
            set { _isShowStore = value; }
        }

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Assigning the current value raises no notification. IsSelected below follows the
                // same rule.
                if (value == _isExpanded) return;
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected) return;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        #endregion

        #region 公开方法
        /// <summary>
        /// 添加产品
        /// </summary>
        public void AddProduct(Pro_Duct product)
        {
            // This overload passes initialize as false.
            AddProduct(product, false);
        }

        /// <summary>
        /// 添加产品：普通产品的文件加到本节点的文件里，其他产品作为文件夹加到本节点的文件夹里
        /// </summary>
        /// <param name="product">产品</param>
        /// <param name="initialize">是否只建立未下载的产品</param>
        public void AddProduct(Pro_Duct product, bool initialize)
        {
            // The product type is compared without regard to case, so any casing of that type
            // string yields a file and every other type yields a folder.
            if (product.ProductInfo.ProductType.Equals("普通", StringComparison.CurrentCultureIgnoreCase))
                new Class_File(this, product);
            else
                new Class_Folder(this, product, initialize);
        }

        /// <summary>
        /// 更新产品：对照本节点已有的产品文件夹，返回需要下载的产品
        /// </summary>
        public object UpdateProduct(Pro_Duct product)
        {
            // The check is delegated to Class_FolderList.CheckDifferent on this node's folders,
            // and its result is returned typed as object.
            return Class_FolderList.CheckDifferent(_folders, product);
        }

        /// <summary>
        /// 获得节点下的产品文件夹
        /// </summary>
        /// <param name="includeChildren">是否包含下级节点的产品</param>
        public object GetProducts(bool includeChildren)
        {
            // A new list is filled, so callers can change it without affecting the node. The
            // folder objects in it are the node's own.
            Class_FolderList products = new Class_FolderList();
            GetProducts(this, products, includeChildren);
            return products;
        }

        private static void GetProducts(Class_Node node, Class_FolderList products, bool includeChildren)
        {
            // Depth-first order puts a node's own folders before its children's. For example, a
            // node with F1 whose child holds F2 gives [F1, F2]; with includeChildren false it
            // gives just [F1].
            products.AddRange(node.Folders);
            if (!includeChildren) return;
            // Recursion passes true, so every level below is included.
            foreach (Class_Node child in node.Nodes)
                GetProducts(child, products, true);
        }
        #endregion
    }
}
