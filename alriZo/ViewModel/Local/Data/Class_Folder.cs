/*
 * Builds folder nodes for a product tree in a view model. One constructor finds or creates the
 * folder for a product and puts it at the front of a folder list. Unless it is only initializing,
 * that constructor also fills the folder with its files and with nested level folders, built
 * recursively by matching level and parent IDs. The other constructor fills one level folder and
 * appends it to a given list. Selecting a folder registers its commands with global composite
 * commands, and downloading dispatches on item type to one of three stores before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using alriZo.Common.Enums;
using alriZo.ViewModel.Common;
using alriZo.ViewModel.Local.Entity;
using alriZo.ViewModel.Local.Info;
using alriZo.ViewModel.Local.List;
using alriZo.Model;
using alriZo.Servers;
namespace alriZo.ViewModel.Local.Data
{
    /// <summary>
    /// The command fields and the open event are marked non-serialized, so after deserialization
    /// the commands are rebuilt lazily by their getters.
    /// </summary>
    [Serializable]
    public class Class_Folder : ItemBase
    {
        #region 构造项目
        public Class_Folder()
            : base()
        {
            BaseType = FileTypeEnum.FileSystemObjectType.Folder;

            // On a new instance both backing fields are still null here, so every folder starts
            // with empty file and subfolder lists.
            if (null == _files)
                _files = new Class_FileList();
            if (null == _folders)
                _folders = new Class_FolderList();
        }
        /// <param name="node">原对象</param>
        /// <param name="product">项目类型</param>
        /// <param name="initialize">是否创建</param>
        public Class_Folder(Class_Node node, Pro_Duct product, bool initialize)
            : this()
        {
            // The product folder that ends up in node.Folders is found or created inside Parse, so
            // it is not necessarily this instance.
            Parse(node.Folders, product, initialize);
        }
        /// <summary>
        /// 下载获取主题
        /// </summary>
        /// <param name="folderList"></param>
        /// <param name="level"></param>
        public Class_Folder(Class_FolderList folderList, Pro_Level level)
            : this()
        {
            // When this returns, the instance has been filled from the level and already appended
            // to folderList.
            Parse(folderList, level);
        }
        #endregion
        private bool _isExpanded = default(bool);
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Notification fires only on a real change, so setting the same value twice raises
                // nothing.
                if (value != _isExpanded)
                {
                    _isExpanded = value;

                    RaisePropertyChanged("IsExpanded");
                }
            }
        }
        private bool _isSelected = default(bool);
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    // Commands are registered or unregistered before listeners hear of the change.
                    SelectedChanged(value);
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
        private Class_FileList _files;
        /// <summary>
        /// Files and Folders setters replace the list without raising a change notification, and
        /// the level builders below assign fresh lists through them.
        /// </summary>
        public Class_FileList Files
        {
            get { return _files; }
            set
            {
                _files = value;
            }
        }
        private Class_FolderList _folders;
        public Class_FolderList Folders
        {
            get { return _folders; }
            set
            {
                _folders = value;
            }
        }
        #region IItem 成员
        public override bool Equals(object obj)
        {
            // The exact type check means a derived type never compares equal; otherwise two
            // folders are equal when their names match, ignoring case under the current culture.
            if (obj == null || obj.GetType() != typeof(Class_Folder))
                return false;

            Class_Folder folder = (Class_Folder)obj;

            return folder.ItemName.Equals(_item.ItemName, StringComparison.CurrentCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
        #region 主题树项目方法
        /// <summary>
        /// 添加主题
        /// </summary>
        /// <param name="folderList"></param>
        /// <param name="product"></param>
        /// <param name="initialize"></param>
        private void Parse(Class_FolderList folderList, Pro_Duct product, bool initialize)
        {
            #region 添加项目名称
            Pro_Info productInfo = product.ProductInfo;
            Class_Folder product_folder = null;

            // The indexer returns the entries for this product ID. With 0 entries a new folder is
            // made, with 1 that folder is reused, and with 2 or more the method returns without
            // changing anything.
            Class_FolderList collection = folderList[productInfo.ProductID];
            if (collection.Count > 0)
            {
                //已添加
                if (collection.Count == 1)
                {
                    product_folder = collection[0];
                }
                else { return; }
            }

            //获取主题名称
            product_folder = GetProduct(productInfo, product_folder, initialize);

            // A reused folder already in the list is not added again; a new one gets its parent
            // list set and goes to index 0.
            if (!folderList.Contains(product_folder))
            {
                product_folder.FolderParent = folderList;
                //添加最前面
                folderList.Insert(0, product_folder);
            }
            #endregion

            //主题
            if (!initialize)
            {
                List<Pro_Level> level = product.ProductLevel;
                List<Pro_Detail> detail = product.ProductDetail;
                //在项目下添加文件

                Class_FileList files = GetFiles(productInfo, detail);
                files.ParentFolder = product_folder;
                #region 添加文件
                //与级别文件夹一样，以新的文件替换原有的文件
                product_folder.Files.Clear();
                product_folder.Files.AddRange(files);
                #endregion

                //在项目下添加子项目
                GetLevel(productInfo, product_folder, level, detail);
            }
        }
        /// <summary>
        /// 下载添加主题
        /// </summary>
        /// <param name="folderList"></param>
        /// <param name="level"></param>
        private void Parse(Class_FolderList folderList, Pro_Level level)
        {
            GetLevel(level);
            FolderParent = folderList;
            folderList.Add(this);
        }

        /// <summary>
        /// 根据项目生成对应文件夹
        /// </summary>
        /// <param name="productInfo"></param>
        /// <param name="folder"></param>
        /// <param name="initialize"></param>
        /// <returns></returns>
        private Class_Folder GetProduct(Pro_Info productInfo, Class_Folder folder, bool initialize)
        {
            // Three cases: an existing folder with initialize true is returned as is; an existing
            // folder with initialize false is overwritten in place; null gets a new folder.
            if (folder != null && initialize)
                return folder;
            if (folder == null)
                folder = new Class_Folder();

            #region 文件夹菜单
            // Since folder is never null here, this is CanInitable = old CanInitable ||
            // initialize, so the flag, once set, stays set.
            if ((folder != null && folder.CanInitable) || initialize)
                folder.CanInitable = true;
            else
                folder.CanInitable = false;

            // Common resources and initialized shells cannot be deleted.
            if (productInfo.IsCommonResource || initialize)
                folder.CanDeletable = false;
            else
                folder.CanDeletable = true;

            // Download is offered only in initialize mode, and editing only for items whose
            // product type is "普通".
            folder.CanDownable = initialize;
            folder.CanEditable = productInfo.ProductType.Equals("普通", StringComparison.CurrentCultureIgnoreCase);
            folder.CanUpdatable = false;
            #endregion
            #region 状态
            // Backing fields are written directly so that SelectedChanged and change notifications
            // do not run during setup.
            folder._isSelected = false;
            folder._isExpanded = false;
            // An initialized shell starts in NONE, while a loaded product is marked NEED_UPDATE.
            if (initialize)
                folder.ItemState = ItemStateEnum.ItemState.NONE;
            else
                folder.ItemState = ItemStateEnum.ItemState.NEED_UPDATE;
            #endregion
            folder.IsNew = true;
            folder.IsProfile = true;
            folder.ItemSource = FileSourceEnum.FileSource.AWEATHER_COM;
            folder.AddDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            #region 基本信息
            folder.IconLocation = productInfo.IconLocation;
            folder.ItemLocation = productInfo.ProductLocation;
            folder.ItemClass = productInfo.ProductClass;
            folder.ItemDescription = productInfo.ProductDescription;
            folder.ItemEdition = productInfo.Edition;
            folder.ItemID = productInfo.ProductID;
            folder.ItemName = productInfo.ProductName;
            folder.ItemPrice = productInfo.ProductPrice;
            folder.ItemSeason = productInfo.ProductSeasonal;
            folder.ItemType = productInfo.ProductType;
            folder.IsCommonResource = productInfo.IsCommonResource;
            // For example, class "A" with season "S" gives the group key "A[S]".
            folder.GroupField = string.Format("{0}[{1}]", productInfo.ProductClass, productInfo.ProductSeasonal);
            #endregion

            return folder;
        }
        /// <summary>
        /// Sets a level folder to read-only menus and type "分类". Its ItemID becomes the LevelID,
        /// which GetSubLevel and GetSubFiles then match against LSID and ProLevelID.
        /// </summary>
        private void GetLevel(Pro_Level level)
        {
            CanDeletable = false;
            CanDownable = false;
            CanEditable = false;
            CanUpdatable = false;
            // Writing the fields directly avoids registering global commands while the folder is
            // being built.
            _isSelected = false;
            _isExpanded = false;
            IsProfile = false;
            ItemSource = FileSourceEnum.FileSource.AWEATHER_COM;
            ItemID = level.LevelID;
            ItemName = level.LevelName;
            IconLocation = level.LPicSaveLocation;
            ItemDescription = level.Ldescription;
            ItemType = "分类";
            BaseType = FileTypeEnum.FileSystemObjectType.Folder;
        }

        /// <summary>
        /// 根据项目生成对应文件
        /// </summary>
        /// <param name="info"></param>
        /// <param name="productFile"></param>
        /// <returns></returns>
        private Class_FileList GetFiles(Pro_Info info, List<Pro_Detail> productFile)
        {
            Class_FileList files = new Class_FileList();


            // Only details with ProLevelID 0 sit directly under the product; deeper details are
            // placed by GetSubFiles.
            foreach (Pro_Detail detail in productFile)
            {
                //只添加该项目的下的文件
                if (detail.ProLevelID == 0)
                {
                    Class_File file = new Class_File(info, detail);
                    // Duplicate files are skipped, whereas GetSubFiles adds every matching detail
                    // without this check.
                    if (!files.Contains(file))
                    {
                        files.Add(file);
                    }
                }
            }

            return files;
        }

        private void GetLevel(Pro_Info info, Class_Folder parentFolder, List<Pro_Level> level, List<Pro_Detail> file)
        {
            // The fresh list replaces any previous subfolders, and each new level folder adds
            // itself to it through its constructor.
            Class_FolderList folderList = new Class_FolderList();
            folderList.ParentFolder = parentFolder;
            parentFolder.Folders = folderList;
            foreach (Pro_Level tempLevel in level)
            {
                // Levels with LSID 0 are the top level. Each one gets its files and then its
                // children, so the whole subtree is finished before the next sibling.
                if (tempLevel.LSID == 0)
                {
                    Class_Folder folder = new Class_Folder(folderList, tempLevel);
                    // For example, product "P" with level "L" gives the name "P-L"; every level at
                    // every depth gets the product name as a prefix.
                    folder.ItemName = string.Format("{0}-{1}", info.ProductName, folder.ItemName);
                    GetSubFiles(info, folder, file);
                    GetSubLevel(info, folder, level, file);
                }
            }
        }

        /// <summary>
        /// Children are the levels whose LSID equals the parent's ItemID. The full level list is
        /// scanned for each parent, and the LSID links must form a tree for the recursion to end.
        /// </summary>
        private void GetSubLevel(Pro_Info info, Class_Folder parentFolder, List<Pro_Level> level, List<Pro_Detail> file)
        {
            Class_FolderList folderList = new Class_FolderList();
            parentFolder.Folders = folderList;
            folderList.ParentFolder = parentFolder;
            foreach (Pro_Level tempLevel in level)
            {
                if (tempLevel.LSID == parentFolder.ItemID)
                {
                    Class_Folder folder = new Class_Folder(folderList, tempLevel);
                    folder.ItemName = string.Format("{0}-{1}", info.ProductName, folder.ItemName);
                    GetSubFiles(info, folder, file);
                    GetSubLevel(info, folder, level, file);
                }
            }
        }

        /// <summary>
        /// Replaces the folder's files with every detail whose ProLevelID equals the folder's
        /// ItemID.
        /// </summary>
        private void GetSubFiles(Pro_Info info, Class_Folder parentFolder, List<Pro_Detail> file)
        {
            Class_FileList files = new Class_FileList();
            parentFolder.Files = files;
            files.ParentFolder = parentFolder;
            foreach (Pro_Detail detail in file)
            {
                if (detail.ProLevelID == parentFolder.ItemID)
                {
                    files.Add(new Class_File(info, detail));
                }
            }
        }
        #endregion

        private void SelectedChanged(bool value)
        {
            // Only selected folders have their download, update, delete and remove commands in the
            // global composites. The last three are inherited, and deselection removes all four.
            if (value)
            {
                alriZo.ViewModel.Common.GlobalCommands.DownloadCommands.RegisterCommand(DownloadCommand);
                alriZo.ViewModel.Common.GlobalCommands.UpdateCommands.RegisterCommand(UpdateCommand);
                alriZo.ViewModel.Common.GlobalCommands.DeleteCommands.RegisterCommand(DeleteCommand);
                alriZo.ViewModel.Common.GlobalCommands.RemoveCommands.RegisterCommand(RemoveCommand);
            }
            else
            {
                alriZo.ViewModel.Common.GlobalCommands.DownloadCommands.UnregisterCommand(DownloadCommand);
                alriZo.ViewModel.Common.GlobalCommands.UpdateCommands.UnregisterCommand(UpdateCommand);
                alriZo.ViewModel.Common.GlobalCommands.DeleteCommands.UnregisterCommand(DeleteCommand);
                alriZo.ViewModel.Common.GlobalCommands.RemoveCommands.UnregisterCommand(RemoveCommand);
            }
        }

        #region ICommand
        [NonSerialized]
        private ICommand _downloadCommand = null;
        /// <summary>
        /// 下载
        /// </summary>
        private void Download(object param)
        {
            try
            {
                // The parameter is expected to be an ItemBase; its ItemType decides which store
                // handles the download.
                ItemBase item = param as ItemBase;


                // The state is set before dispatch. An item type other than the three cases gets
                // only this state change and the local store save.
                item.ItemState = ItemStateEnum.ItemState.DOWNLOADING;
                switch (item.ItemType)
                {
                    case "专题":
                        alriZoList.SpecialList.DownloadResource(item);
                        alriZoList.SpecialList.Save();
                        break;
                    case "主题":
                        alriZoList.SubjectList.DownloadResource(item);
                        alriZoList.SubjectList.Save();
                        break;
                    case "普通":
                        alriZoList.GeneralList.DownloadResource(item);
                        alriZoList.GeneralList.Save();
                        break;
                }

                // The local store is saved after the type-specific list, whichever branch ran.
                alriZoList.LocalStore.Save();
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged with its original stack, so it reaches the
                // command's caller.
                throw;
            }
        }

        public ICommand DownloadCommand
        {
            get
            {
                // Created once per instance; CanExecute reads CanDownable on each query, so it
                // follows the value GetProduct assigned.
                if (_downloadCommand == null)
                    _downloadCommand = new RelayCommand<object>(param => Download(param), param => CanDownable);

                return _downloadCommand;
            }
        }
        #endregion

        #region 专题相关
        #region 打开
        public delegate void OpenEventHandler(object param);
        /// <summary>
        /// 打开事件
        /// </summary>
        /// <param name="param"></param>
        protected virtual void OnOpenEvent(object param)
        {
            // With no subscribers, opening does nothing.
            if (OpenProperty != null)
                OpenProperty(param);
        }

        /// <summary>
        /// 打开事件
        /// </summary>
        [field: NonSerialized]
        public event OpenEventHandler OpenProperty;


        [NonSerialized]
        private ICommand _openCommand = null;
        /// <summary>
        /// 打开
        /// </summary>
        private void Open(object param)
        {
            this.OnOpenEvent(param);
        }

        public ICommand OpenCommand
        {
            get
            {
                // Built without a can-execute delegate; it only forwards its parameter to the
                // OpenProperty subscribers.
                if (_openCommand == null)
                    _openCommand = new RelayCommand<object>(param => this.Open(param));

                return _openCommand;
            }
        }
        #endregion
        #endregion
    }
}
