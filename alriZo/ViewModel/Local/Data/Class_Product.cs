/*
 * Keeps a tree of nodes, folders and files for one list view and drives what happens to its items:
 * adding them from server data, downloading, updating, deleting or removing them, and checking
 * editions. Init walks the tree once and sorts items by state. Items left in Deleting are deleted
 * again, items left in UpDating are reset, and idle local profile items are sent to the service
 * for an edition check. Adds go through AddResource, which builds node branches by name. Deletes
 * go through RemoveProduct, which clears store records, removes disk files and then drops or
 * resets the item. Download and update requests are queued with Class_BGDLResourcePack, and the
 * matching events fire only when that pack accepts the item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using alriZo.Base;
using alriZo.Common.Enums;
using alriZo.Model;
using alriZo.Servers;
using alriZo.ViewModel.Download;
using alriZo.ViewModel.Local.Entity;
using alriZo.ViewModel.Local.Info;
using alriZo.ViewModel.Local.List;

namespace alriZo.ViewModel.Local.Data
{
    /// <summary>
    /// 产品
    /// </summary>
    public class Class_Product
    {
        /// <summary>
        /// 节点集合
        /// </summary>
        private Class_NodeList _nodes;

        /// <summary>
        /// Root of the tree that every walk, add and remove in this class starts from, and the
        /// object that Save serializes.
        /// </summary>
        public Class_NodeList Nodes
        {
            get { return _nodes; }
            set { _nodes = value; }
        }

        #region Event

        /// <summary>
        /// 读取的时候触发
        /// </summary>
        public event EventHandler Loaded;

        /// <summary>
        /// 保存的时候触发
        /// </summary>
        public event EventHandler Saved;

        /// <summary>
        /// 初始化结束的时候触发
        /// </summary>
        public event EventHandler Inited;

        /// <summary>
        /// 下载结束的时候触发
        /// </summary>
        public event EventHandler Downloaded;

        /// <summary>
        /// 更新结束的时候触发
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// 移除结束的时候触发
        /// </summary>
        public event EventHandler Removed;

        /// <summary>
        /// 删除结束的时候触发
        /// </summary>
        public event EventHandler Deleted;

        #endregion

        /// <summary>
        /// Name of the node that ModifyItem uses as the root outside the Local view, and that
        /// CreateNode marks as a store node that can't be renamed.
        /// </summary>
        private string storeNode = "全部资源";
        /// <summary>
        /// Held by RespCallback so that completions of background download requests queue their
        /// tasks and change item state one at a time.
        /// </summary>
        private object objLock = new object();

        /// <summary>
        /// 初始化此对象
        /// </summary>
        public Class_Product(UIListTypeEnum.UIType uiType)
        {
            // The UI type is stored before anything else because ModifyItem and AddNode choose
            // their behaviour from it.
            _uiType = uiType;
            if (_nodes == null)
            {
                _nodes = new Class_NodeList();
            }
        }

        /// <summary>
        /// Selects per-view behaviour: Local finds files by their type's node, StateFile marks
        /// top-level nodes as refreshable, and anything else uses the store node.
        /// </summary>
        private UIListTypeEnum.UIType _uiType = UIListTypeEnum.UIType.Unknown;

        /// <summary>
        /// 初始化产品
        /// </summary>
        public void Init()
        {
            // The three collections are filled in a single pass over the tree, so each item is
            // classed at most once by its state.
            Dictionary<long, string> dicResource = new Dictionary<long, string>();
            List<ItemBase> deleteResource = new List<ItemBase>();
            List<ItemBase> restoreResource = new List<ItemBase>();

            // Items still in Deleting are deleted again here, so a disk delete that failed in an
            // earlier run is retried. Items stuck in UpDating go back to a resting state.
            CheckResource(_nodes, ref dicResource, ref deleteResource, ref restoreResource);
            if (deleteResource.Count > 0)
                DeleteResource(deleteResource);
            if (restoreResource.Count > 0)
                RestoreResource(restoreResource);
            // CheckUpdate throws when the service call fails, and in that case Inited is not
            // raised.
            if (dicResource.Count > 0)
                CheckUpdate(dicResource);

            if (Inited != null)
            {
                EventArgs e = new EventArgs();
                Inited(this, e);
            }
        }

        /// <summary>
        /// 获取资源的最新版本
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetResource(long ID)
        {
            // The tree is scanned again on every call, so the answer matches the current state of
            // each item.
            Dictionary<long, string> dicResource = new Dictionary<long, string>();
            List<ItemBase> deleteResource = new List<ItemBase>();
            List<ItemBase> restoreResource = new List<ItemBase>();

            CheckResource(_nodes, ref dicResource, ref deleteResource, ref restoreResource);
            foreach (KeyValuePair<long, string> kvp in dicResource)
            {
                // An ID returns its edition only if its item is an idle local profile item. Any
                // other ID, including one that is Deleting or UpDating, gives an empty string.
                if (kvp.Key == ID) return kvp.Value;
            }
            return String.Empty;
        }

        public void RefreshResource(Class_Node node)
        {
            // Queued at Background priority on the UI dispatcher, so this returns at once and the
            // server call and tree changes run later on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() =>
                {
                    InitialResource(node);
                })
            );
        }   

        /// <summary>
        /// 刷新资源
        /// </summary>
        /// <param name="courseID"> </param>
        /// <returns></returns>
        public void RefreshResource(long courseID)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() =>
                {
                    InitialResource(courseID);
                })
            );
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        public void DownloadResource(ItemBase item)
        {
            // The item is passed as the async state and not as the argument, and RespCallback
            // reads it back from there. DownloadItem only returns its argument, so the real work
            // happens in the callback.
            AsyncEventHandler eventHandler = DownloadItem;
            AsyncCallback callback = RespCallback;
            IAsyncResult result = eventHandler.BeginInvoke(null, callback, item);
            // EndInvoke blocks until DownloadItem has finished, so a collection is handled one
            // item at a time.
            eventHandler.EndInvoke(result);
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        public void DownloadResource(IEnumerable<ItemBase> itemCollection)
        {
            foreach (ItemBase item in itemCollection)
            {
                DownloadResource(item);
            }
        }

        /// <summary>
        /// 添加资源（多个）
        /// </summary>
        /// <param name="resources"></param>
        public void AddResource(IEnumerable<Resource> resources)
        {
            foreach (Resource resource in resources)
            {
                AddResource(resource);
            }
        }
        /// <summary>
        /// 添加资源（单个）
        /// </summary>
        /// <param name="resource"></param>
        public void AddResource(Resource resource)
        {
            AddResource(resource, false);
        }
        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="item"></param>
        public void DeleteResource(ItemBase item)
        {
            // Web resources have no background pack to cancel. For any other item, if the download
            // manager refuses to remove the pack, the delete stops here and the item is left as it
            // was.
            if (item.ItemSource != FileSourceEnum.FileSource.WebResource)
            {
                if (!Class_BGDLManage.RemoveResourcePackF(item.ItemID.ToString())) return;
            }
            // Passing true clears store and user records and deletes the item's files on disk.
            RemoveProduct(item, true);
        }
        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="itemCollection"></param>
        public void DeleteResource(IEnumerable<ItemBase> itemCollection)
        {
            foreach (ItemBase item in itemCollection)
            {
                DeleteResource(item);
            }
        }

        public void DeleteResource(long resourceID)
        {
            // With a positive ID the search stops at the first node whose folders match, and only
            // the first match is deleted. The lookup checks folders only, so an ID that belongs to
            // a file alone is not found.
            Class_FolderList folderList = GetProducts(_nodes, resourceID);
            if (folderList.Count > 0)
            {
                ItemBase item = folderList[0];
                RemoveProduct(item, true);
            }
        }

        /// <summary>
        /// 移除资源
        /// </summary>
        /// <param name="item"></param>
        public void RemoveResource(ItemBase item)
        {
            // Passing false leaves store records and disk files alone. The item is still dropped
            // from the tree, or reset if it can be initialised again.
            RemoveProduct(item, false);
            if (Removed != null)
            {
                EventArgs e = new EventArgs();
                Removed(this, e);
            }
        }
        /// <summary>
        /// 移除资源
        /// </summary>
        /// <param name="itemCollection"></param>
        public void RemoveResource(IEnumerable<ItemBase> itemCollection)
        {
            foreach (ItemBase item in itemCollection)
            {
                RemoveResource(item);
            }
        }

        /// <summary>
        /// 移除资源
        /// </summary>
        /// <param name="fileList"></param>
        public void RemoveResource(Class_FileList fileList)
        {
            // Removes only the references to these files from every file list in the tree. Records
            // and disk files are not touched.
            RemoveFile(_nodes, fileList);
        }
        /// <summary>
        /// 更新资源
        /// </summary>
        /// <param name="item"></param>
        public void UpdateResource(ItemBase item)
        {
            // Any pending background pack for the item must be removed first. If that fails, no
            // update task is queued.
            if (!Class_BGDLManage.RemoveResourcePackF(item.ItemID.ToString())) return;
            List<Int64> dlRes = new List<Int64>();
            List<Int64> notRes = new List<Int64>();
            Class_BGDLResourcePack BgRespack = new Class_BGDLResourcePack();
            // Items the pack accepts come back in dlRes. The item is marked Downloadding and
            // Updated fires only when its ID is among them.
            BgRespack.AddUpdateResourceTask(new Int64[] { item.ItemID }, ref dlRes, ref notRes);

            if ((dlRes != null) && (dlRes.Count > 0))
            {
                item.ItemState = ItemStateEnum.ItemState.Downloadding;

                if (Updated != null)
                {
                    EventArgs e = new EventArgs();
                    Updated(this, e);
                }
            }
        }
        /// <summary>
        /// 更新资源
        /// </summary>
        /// <param name="resource"></param>
        public object UpdateResource(Resource resource)
        {
            // The resource object is changed in place and returned, so callers see the refreshed
            // ProductData on the same instance.
            resource.ProductData = UpdateProduct(resource);

            return resource;
        }   
        /// <summary>
        /// 修改资源
        /// </summary>
        /// <param name="item"></param>
        public void ModifyItem(Class_File item)
        {
            Class_Node rootNode = null;
            if (_uiType == UIListTypeEnum.UIType.Local)
            {
                // In the Local view, files are grouped under a root node named by their file type,
                // so that node's file list is searched.
                rootNode = _nodes[item.FileType];
            }
            else
            {
                rootNode = _nodes[storeNode];
            }
            // The copy is found by ItemID. Only name, season, class and description are copied
            // across, and nothing happens if no file has that ID.
            Class_File file = rootNode.Files[item.ItemID];
            if (file != null)
            {
                file.ItemName = item.ItemName;
                file.ItemSeason = item.ItemSeason;
                file.ItemClass = item.ItemClass;
                file.ItemDescription = item.ItemDescription;
            }
        }
        public void ModifyResource(Resource resource)
        {
        }
        /// <summary>
        /// 创建默认节点
        /// </summary>
        private void CreateDefaultNode(UIListTypeEnum.UIType uiType)
        {
        }
        /// <summary>
        /// 创建节点
        /// </summary>
        /// <param name="type">节点名称集合</param>
        /// <returns></returns>
        public Class_NodeList CreateNode(IEnumerable<String> type, bool renamable)
        {
            Class_NodeList nodeList = new Class_NodeList();
            Class_Node node;
            foreach (string nodeName in type)
            {
                node = new Class_Node();
                // The ID is the current local time as a 15-digit number, from a two-digit year
                // down to milliseconds, so it fits in Int64.
                node.NodeID = Int64.Parse(DateTime.Now.ToString("yyMMddHHmmssfff"));               
                node.NodeName = nodeName;
                // New nodes point at the root list even though they are returned in a separate
                // list, which the caller is expected to merge into it.
                node.Parent = _nodes;
                // The store node is matched by name, ignoring case. It can never be renamed and is
                // shown as the store, while other nodes follow the renamable flag.
                if (nodeName.Equals(storeNode, StringComparison.CurrentCultureIgnoreCase))
                {
                    node.CanRename = false;
                    node.IsShowStore = true;
                }
                else
                {
                    node.CanRename = renamable;
                    node.IsShowStore = false;
                }
                // None of the nodes built here can be removed.
                node.CanRemove = false;
                nodeList.Add(node);
            }
            return nodeList;
        }

        #region 文件操作

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="dataFile"></param>
        /// <returns></returns>
        protected object Load(String dataFile)
        {
            // Null is returned both when the file is missing and when deserialization throws, so
            // callers can't tell the two apart.
            object obj = null;
            try
            {
                if (BaseIO.IsExistFile(dataFile))
                {
                    obj = BaseXML.BinaryDeserialize(dataFile);
                }
            }
            catch
            { 
                
            }

            // Loaded fires whether or not anything was read.
            if (Loaded != null)
            {
                EventArgs e = new EventArgs();
                Loaded(this, e);
            }
            return obj;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        protected virtual bool Save(string file)
        {
            // Serializes the whole Nodes tree. Any exception becomes false, and Saved fires in
            // either case.
            bool saved = true;
            try
            {
                saved = BaseXML.BinarySerialize(file, Nodes);
            }
            catch
            {
                saved = false;
            }
            if (Saved != null)
            {
                EventArgs e = new EventArgs();
                Saved(this, e);
            }
            return saved;
        }

        #endregion 

        #region 线程操作


        /// <summary>
        /// Delegate signature that lets DownloadItem run through BeginInvoke and EndInvoke with a
        /// completion callback.
        /// </summary>
        private delegate object AsyncEventHandler(object obj);        
        
        /// <summary>
        /// 后台下载
        /// </summary> 
        /// <param name="obj">资源</param>
        private object DownloadItem(object obj)
        {
            return obj;
        }

        /// <summary>
        /// Runs as the completion callback of the async delegate, so it can run off the UI thread.
        /// It sets state on the item that arrives as AsyncState.
        /// </summary>
        private void RespCallback(IAsyncResult asynchronousResult)
        {
            Object state = asynchronousResult.AsyncState;
            lock (objLock)
            {
                ItemBase item = state as ItemBase;
                List<Int64> dlRes = new List<Int64>();
                List<Int64> notRes = new List<Int64>();
                Class_BGDLResourcePack BgRespack = new Class_BGDLResourcePack();
                // Queues a download task for this one ID. dlRes comes back holding the IDs the
                // pack accepted.
                BgRespack.AddDownLoadResourceTask(new Int64[] { item.ItemID }, ref dlRes, ref notRes);

                if ((dlRes != null) && (dlRes.Count > 0))
                {
                    // An accepted item can't be downloaded again while its task is pending, and
                    // Downloaded fires once per accepted item.
                    item.CanDownable = false;
                    item.ItemState = ItemStateEnum.ItemState.Downloadding;
                    if (Downloaded != null)
                    {
                        EventArgs e = new EventArgs();
                        Downloaded(this, e);
                    }
                }
                else
                {
                    // When the pack rejects the task, only items of the compared type are set back
                    // to Initialized. Other rejected items keep their state.
                    if(item.ItemType.Equals("专题"))
                        item.ItemState = ItemStateEnum.ItemState.Initialized;
                }
            }
        }

        #endregion

        /// <summary>
        /// 检查资源的更新版本
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="dicResource"></param>
        private void CheckResource(Class_NodeList nodes, ref Dictionary<long, string> dicResource, ref List<ItemBase> deleteResource, ref List<ItemBase> restoreResource)
        {
            // Depth-first walk: each node's own files and folders are checked before its child
            // nodes, at every level.
            foreach (Class_Node node in nodes)
            {
                CheckResource(node, ref dicResource, ref deleteResource, ref restoreResource);
                if (node.Nodes.Count > 0)
                {
                    CheckResource(node.Nodes, ref dicResource, ref deleteResource, ref restoreResource);
                }
            }
        }

        /// <summary>
        /// 检查资源
        /// </summary>
        /// <param name="node"></param>
        /// <param name="dicResource"></param>
        /// <param name="deleteResource"></param>
        private void CheckResource(Class_Node node, ref Dictionary<long, string> dicResource, ref List<ItemBase> deleteResource, ref List<ItemBase> restoreResource)
        {
            // Only the direct files and folders of a node are examined, not the contents of nested
            // folders.
            ItemBase item;
            if (node.Files.Count > 0)
            {
                foreach (Class_File file in node.Files)
                {
                    item = file;
                    // State is tested in order: Deleting, then UpDating, then edition eligibility.
                    // An item therefore lands in at most one collection. The Contains and
                    // ContainsKey checks keep an item found twice from being added twice.
                    if (item.ItemState == ItemStateEnum.ItemState.Deleting)
                    {
                        if (!deleteResource.Contains(item))
                            deleteResource.Add(item);
                    }
                    else if (item.ItemState == ItemStateEnum.ItemState.UpDating)
                    {
                        if (!restoreResource.Contains(item))
                            restoreResource.Add(item);
                    }
                    else if (CheckResource(item))
                    {
                        if (!dicResource.ContainsKey(item.ItemID))
                            dicResource.Add(item.ItemID, item.ItemEdition);
                    }
                }
            }
            // Folders follow the same state rules as files, with their ItemID and ItemEdition
            // added to the edition map.
            if (node.Folders.Count > 0)
            {
                foreach (Class_Folder folder in node.Folders)
                {
                    item = folder;
                    if (item.ItemState == ItemStateEnum.ItemState.Deleting)
                    {
                        if (!deleteResource.Contains(item))
                            deleteResource.Add(item);
                    }
                    else if (item.ItemState == ItemStateEnum.ItemState.UpDating)
                    {
                        if (!restoreResource.Contains(item))
                            restoreResource.Add(item);
                    }
                    else if (CheckResource(item))
                    {
                        if (!dicResource.ContainsKey(item.ItemID))
                            dicResource.Add(item.ItemID, item.ItemEdition);
                    }
                }
            }
        }

        /// <summary>
        /// 检查资源是否有更新
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool CheckResource(ItemBase item)
        {
            // An item can be checked for a new edition only if it is a profile, its state is
            // Normal, and it comes from a local source. All three must hold.
            return item.IsProfile && item.ItemState == ItemStateEnum.ItemState.Normal && item.ItemSource == FileSourceEnum.FileSource.LocalResource;
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="productID"></param>
        /// <returns></returns>
        private Class_FolderList GetProducts(Class_NodeList nodeList, long productID)
        {
            // A positive ID sets foundStop, so the search ends early after the first match at a
            // level. A zero or negative ID searches the whole tree.
            return GetProducts(nodeList, null, productID, productID > 0);
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="itemState"></param>
        /// <returns></returns>
        private Class_FolderList GetProducts(Class_NodeList nodeList, ItemStateEnum.ItemState itemState)
        {
            return GetProducts(nodeList, itemState, null, false);
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="itemState"></param>
        /// <param name="productID"></param>
        /// <returns></returns>
        private Class_FolderList GetProducts(Class_NodeList nodeList, ItemStateEnum.ItemState? itemState, long? productID, bool foundStop)
        {
            Class_FolderList folderList = new Class_FolderList();
            // At least one filter must be given. Both nulls are rejected with an exception.
            if (itemState == null && productID == null) throw new Exception("Condition is Error");
            foreach (Class_Node node in nodeList)
            {
                // The folder list indexer applies the state and ID filters, and either may be
                // null.
                Class_FolderList activeFolderList = node.Folders[itemState, productID];
                if (activeFolderList.Count > 0)
                {
                    folderList.AddRange(activeFolderList);
                    if (foundStop)
                    {
                        // The break ends only this level's loop and skips the matching node's
                        // children. Matches found in a child level are added but don't end the
                        // parent loop.
                        break;
                    }
                }
                //children node
                if (node.Nodes.Count > 0)
                {
                    Class_FolderList subFolderList = GetProducts(node.Nodes, itemState, productID, foundStop);
                    folderList.AddRange(subFolderList);
                }
            }
            return folderList;
        }

        /// <summary>
        /// 添加资源至节点
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="initialize"></param>
        private void AddResource(Resource resource, bool initialize)
        {
            // A resource with no node path goes straight into the node returned for 0L. Otherwise
            // its node chain is rebuilt under the root.
            if (resource.ProductNode.Count == 0)
            {
                AddResourceWithoutNode(resource);
            }
            else
            {
                AddResourceWithNode(resource, initialize);
            }
        }

        /// <summary>
        /// 添加资源（带节点）
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="initialize"></param>
        private void AddResourceWithNode(Resource resource, bool initialize)
        {
            //Add item to root node
            Pro_Node baseNode = Pro_Node.GetBaseNode(resource.ProductNode);
            // The branch is built from the base of the resource's node path down, starting at the
            // root list with no parent node.
            AddNode(resource, _nodes, null, baseNode.NodeID, initialize);

            // Only adds outside initialisation are written to the local store. Server loads pass
            // true, so they update the tree alone.
            if (!initialize)
                alriZoList.LocalStore.AddFiles(resource.ProductData.ProductInfo, resource.ProductData.ProductDetail);
        }

        /// <summary>
        /// 添加资源（不带节点）
        /// </summary>
        /// <param name="resource"></param>
        private void AddResourceWithoutNode(Resource resource)
        {
            Pro_Duct product = resource.ProductData;
            // Uses the node that the list's long indexer returns for 0.
            Class_Node node = _nodes[0L];
            node.AddProduct(product);
        }

        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="nodeList"></param>
        /// <param name="parentNode"></param>
        /// <param name="nodeID"></param>
        /// <param name="initialize"></param>
        private void AddNode(Resource resource, Class_NodeList nodeList, Class_Node parentNode, long nodeID, bool initialize)
        {
            // Walks one level per call. When no further Pro_Node follows nodeID, the chain has
            // ended and the product is attached to the last node created or reused.
            Pro_Node childNode = Pro_Node.GetNode(resource.ProductNode, nodeID, true);
            if (childNode != null)
            {
                // Nodes are matched by name within the current list, so resources that share a
                // path merge into one branch instead of making copies.
                Class_Node node = nodeList[childNode.NodeName];
                if (node == null) node = new Class_Node(childNode);
                // In the StateFile view, only top-level nodes are marked as refreshable.
                if (parentNode == null && _uiType == UIListTypeEnum.UIType.StateFile) node.CanRefresh = true; 
                // Common resources are inserted at the front of their list. The node is expanded,
                // and the walk goes one level deeper using this node's ID.
                AddSubNode(nodeList, node, resource.ProductData.ProductInfo.IsCommonResource);                
                node.IsExpanded = true;
                AddNode(resource, node.Nodes, node, node.NodeID, initialize);
            }
            else
            {
                parentNode.AddProduct(resource.ProductData, initialize);
            }
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="node"></param>
        private void AddSubNode(Class_NodeList nodeList, Class_Node node, bool isCommonResource)
        {

            //node existed
            if (nodeList.Contains(node)) return;

            // An existing node is returned before its Parent is reassigned, so reused nodes keep
            // their place and parent.
            node.Parent = nodeList;
            //add node to parentnode
            if (isCommonResource)
                nodeList.Insert(0, node);
            else
                nodeList.Add(node);
        }

        /// <summary>
        /// 移除资源
        /// </summary>
        /// <param name="item"></param>
        private void RemoveProduct(ItemBase item, bool deleteRecord)
        {
            // The item is marked Deleting before any work is done. If the disk delete fails, it
            // stays in that state and the next Init retries it.
            item.ItemState = ItemStateEnum.ItemState.Deleting;
            item.CanDeletable = false;
            item.CanRemovable = false;

            Class_FileList fileList = GetFileList(item);

            // Store and user-list records are cleared only for a true delete. This uses every file
            // under the item, including files in nested folders.
            if (deleteRecord && fileList.Count > 0)
            {
                alriZoList.LocalStore.RemoveResource(fileList);
                alriZoList.UserList.RemoveResource(fileList);
            }
            bool deleted = true;
            // Disk deletion is skipped for web resources, for items with no location, and for
            // plain removals. In those cases deleted stays true, so the record step always runs.
            if (item.ItemLocation != null && item.ItemLocation != "" && item.ItemSource != FileSourceEnum.FileSource.WebResource && deleteRecord)
            {
                deleted = DeleteItem(item);
            }
            if (deleted)
                DeleteRecord(item);
        }

        /// <summary>
        /// 移除文件引用
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="fileList"></param>
        private void RemoveFile(Class_NodeList nodeList, Class_FileList fileList)
        {
            foreach (Class_Node node in nodeList)
            {
                // Each node's direct files are cleaned first, then its child nodes, then every
                // file list inside its folders, so no file list in the tree is skipped.
                RemoveFile(node.Files, fileList);
                if (node.Nodes.Count > 0)
                {
                    RemoveFile(node.Nodes, fileList);
                }
                if (node.Folders.Count > 0)
                {
                    RemoveFile(node.Folders, fileList);
                }
            }
        }

        /// <summary>
        /// 移除文件引用
        /// </summary>
        /// <param name="folderList"></param>
        /// <param name="fileList"></param>
        private void RemoveFile(Class_FolderList folderList, Class_FileList fileList)
        {
            foreach (Class_Folder folder in folderList)
            {
                RemoveFile(folder.Files, fileList);
                if (folder.Folders.Count > 0)
                {
                    RemoveFile(folder.Folders, fileList);
                }
            }
        }

        /// <summary>
        /// 移除文件引用
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="fileList"></param>
        private void RemoveFile(Class_FileList nodeList, Class_FileList fileList)
        {
            // Each file to remove is looked up in this list and removed if found. An empty list is
            // skipped without scanning.
            if (nodeList.Count > 0)
            {
                foreach (Class_File file in fileList)
                {
                    if (nodeList.Contains(file))
                    {
                        nodeList.Remove(file);
                    }
                }
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool DeleteItem(ItemBase item)
        {
            bool deleted = true;
            try
            {
                // Profile items are stored as directories and other items as single files. Any
                // exception counts as a failed delete.
                if (item.IsProfile)
                    deleted = BaseIO.DeleteDirectory(item.ItemLocation);
                else
                    deleted = BaseIO.DeleteFile(item.ItemLocation);
            }
            catch
            {
                deleted = false;
            }
            return deleted;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="item"></param>
        private void DeleteRecord(ItemBase item)
        {
            // Items that can be initialised stay in the tree as placeholders that can be
            // downloaded again. For folders, the icon and contents are cleared.
            if (item.CanInitable)
            {
                item.CanDownable = true;
                item.CanDeletable = false;
                item.CanRemovable = false;
                item.CanUpdatable = false;
                item.ItemState = ItemStateEnum.ItemState.Initialized;

                if (item.BaseType == FileTypeEnum.FileSystemObjectType.Folder)
                {
                    Class_Folder folder = item as Class_Folder;
                    folder.IconLocation = "";
                    folder.Files.Clear();
                    folder.Folders.Clear();
                }
            }
            else
            {
                // Other items are taken out of their parent file list or parent folder list.
                if (item.BaseType == FileTypeEnum.FileSystemObjectType.File)
                {
                    Class_FileList parent = item.FileParent;
                    parent.Remove(item as Class_File);
                }
                else
                    item.FolderParent.Remove(item as Class_Folder);
            }
        }

        /// <summary>
        ///  获取所有文件
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private Class_FileList GetFileList(ItemBase item)
        {
            Class_FileList fileList = new Class_FileList();
            // For a folder, the result starts from its FileParent when one is set. For a file, the
            // result is just that file.
            if (item.BaseType == FileTypeEnum.FileSystemObjectType.Folder)
            {
                if (item.FileParent != null)
                    fileList = item.FileParent;
            }
            else
            {
                fileList.Add(item as Class_File);
            }

            Class_FolderList folderList = null;
            Class_FileList folderFiles = null;
            if (item.BaseType == FileTypeEnum.FileSystemObjectType.Folder)
            {
                Class_Folder folder = item as Class_Folder;
                folderList = folder.Folders;
                folderFiles = folder.Files;
            }

            // Files from nested folders are added first, followed by the folder's own files.
            if (folderList != null)
            {
                Class_FileList subFileList = GetFileList(folderList);
                fileList.AddRange(subFileList);
            }
            if (folderFiles != null && folderFiles.Count > 0)
                fileList.AddRange(folderFiles);

            return fileList;
        }

        /// <summary>
        /// 获取所有文件
        /// </summary>
        /// <param name="folderList"></param>
        /// <returns> </returns>
        private Class_FileList GetFileList(Class_FolderList folderList)
        {
            Class_FileList fileList = new Class_FileList();
            // Collects files from every folder at every depth, with each folder's own files placed
            // before its subfolders' files.
            foreach (Class_Folder folder in folderList)
            {
                if (folder.Files.Count > 0)
                    fileList.AddRange(folder.Files);
                if (folder.Folders.Count > 0)
                {
                    Class_FileList subFolderList = GetFileList(folder.Folders);
                    fileList.AddRange(subFolderList);
                }
            }
            return fileList;
        }

        /// <summary>
        /// 通过资源ID更新资源
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        private Pro_Duct UpdateProduct(Resource resource)
        {
            List<Pro_Node> ProductNode = resource.ProductNode;
            Pro_Duct productData = resource.ProductData;
            //更新指定型号的资源
            long SubjectID = productData.ProductInfo.SubjectID;
            // The product's SubjectID picks the Pro_Node, and a new Class_Node is built from it
            // outside the tree to run the update.
            Pro_Node node = Pro_Node.GetNode(ProductNode, SubjectID); 
            Class_Node root = new Class_Node(node);
            // The as cast gives null if the node returns something other than Pro_Duct. Updated
            // fires either way.
            productData = root.UpdateProduct(productData) as Pro_Duct;

            if (Updated != null)
            {
                EventArgs e = new EventArgs();
                Updated(this, e);
            }

            return productData;
        }

        /// <summary>
        /// 设置资源更新状态
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="itemID"></param>
        private void SetResourceUpdate(Class_NodeList nodeList, List<long> itemID)
        {
            // The ID list is shared across the recursion and shrinks as matches are found, so the
            // walk stops as soon as it is empty. For example, with IDs [5, 9], file 5 in the first
            // node leaves [9]. Folder 9 in a child node then empties the list, and the walk
            // returns.
            if (itemID.Count <= 0) return;
            foreach (Class_Node node in nodeList)
            {
                #region 设置文件状态

                if (node.Files.Count > 0 && itemID.Count > 0)
                {
                    foreach (Class_File file in node.Files)
                    {
                        // Only profile items with a non-zero ID can be marked updatable.
                        if (file.ItemID != 0 && file.IsProfile && itemID.Contains(file.ItemID))
                        {
                            file.CanUpdatable = true;
                            itemID.Remove(file.ItemID);
                        }
                    }
                }
                if (node.Folders.Count > 0 && itemID.Count > 0)
                {
                    foreach (Class_Folder folder in node.Folders)
                    {
                        if (folder.ItemID != 0 && folder.IsProfile && itemID.Contains(folder.ItemID))
                        {
                            folder.CanUpdatable = true;
                            itemID.Remove(folder.ItemID);
                        }
                    }
                }
                if (node.Nodes.Count > 0 && itemID.Count > 0)
                {
                    SetResourceUpdate(node.Nodes, itemID);
                }

                #endregion

                if (itemID.Count <= 0) return;
            }
        }

        /// <summary>
        /// 恢复资源
        /// </summary>
        /// <param name="items"></param>
        private void RestoreResource(IEnumerable<ItemBase> items)
        {
            foreach (ItemBase item in items)
            {
                // UpDating items return to Initialized if they can be initialised, and to Normal
                // otherwise.
                if (item.ItemState == ItemStateEnum.ItemState.UpDating)
                {
                    if (item.CanInitable)
                        item.ItemState = ItemStateEnum.ItemState.Initialized;
                    else
                        item.ItemState = ItemStateEnum.ItemState.Normal;
                }
            }
        }

        /// <summary>
        /// 初始化资源
        /// 从服务器端获取完整的资源列表（树状列表）
        /// </summary>
        /// <param name="obj">树的入口节点（根节点）或课程ID</param>
        private void InitialResource(object obj)
        {
            // The course ID comes from a node's NodeID or from a boxed long. Any other argument
            // leaves it at 0.
            long courseID = 0;
            if (obj.GetType() == typeof(Class_Node))
            {
                Class_Node node = obj as Class_Node;
                courseID = node.NodeID;
            }
            if (obj.GetType() == typeof(long))
            {
                courseID = (long)obj;
            }
            DataSet dsResource = null;
            // The service call uses the current user's credentials and fills dsResource only when
            // it succeeds.
            Class_ServiceEnum.WebState webState = Class_ServiceFunction.CourseGetByUserID(Class_User.Nick, Class_User.Passwrod, courseID, ref dsResource);
            if (webState == Class_ServiceEnum.WebState.Success)
            {
                List<Resource> resources = Resource.ParseDataset(dsResource);
                if (resources != null)
                {
                    foreach (Resource r in resources)
                    {
                        // Passing true means server results update the tree only and aren't
                        // written to the local store.
                        AddResource(r, true);
                    }
                }
            }
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="dicResource"></param>
        private void CheckUpdate(Dictionary<long, string> dicResource)
        {
            // Keys and Values of one dictionary come out in matching order, so IDs and editions
            // stay paired by index.
            long[] resourceIDs = dicResource.Keys.ToArray();
            string[] resourceEditions = dicResource.Values.ToArray();
            // The ID array is passed by ref. Whatever the service leaves in it is used as the list
            // of IDs to mark as updatable.
            Class_ServiceEnum.WebState webState = Class_ServiceFunction.ProductGetNewEdition(Class_User.Nick, Class_User.Passwrod, ref resourceIDs, resourceEditions);
            if (webState == Class_ServiceEnum.WebState.Success)
            {
                if (resourceIDs.Length > 0)
                    SetResourceUpdate(_nodes, resourceIDs.ToList());
            }
            else
                throw new Exception(webState.ToString());
        }
    }
}
