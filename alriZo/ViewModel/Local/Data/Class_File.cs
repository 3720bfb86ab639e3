/*
 * Represents one resource file shown in the local views, built from a disk path, a computer-tree
 * node, or a product's info and detail records. All constructors except the node-and-product one
 * chain to init, which sets defaults and a timestamp ID; the path and product constructors then
 * replace that ID. Selection drives global command registration: a real change to IsSelected
 * registers or unregisters this item's Remove and Update commands, then raises the change notice.
 * The Edit and Detail commands are created lazily and only forward to events, so callers act by
 * subscribing to EditProperty or DetailProperty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using alriZo.ViewModel.Local.Entity;
using alriZo.ViewModel.Local.List;
using alriZo.ViewModel.Common;
using alriZo.ViewModel.Local.Info;
using alriZo.Base;
using alriZo.Model;

namespace alriZo.ViewModel.Local.Data
{
    /// <summary>
    /// 资源文件类
    /// </summary>
    [Serializable]
    public class Class_File : ItemBase, ICloneable
    {
        #region 【字段】
        private long _resourceID;                       //资源ID
        private string _resourceName;                   //资源名称
        private string _fileLocation;                   //文件位置
        private bool _isSelected;                       //是否已选
        private string _fileType;                       //文件类型
        #endregion

        #region 【属性】
        /// <summary>
        /// 资源ID
        /// </summary>
        public long ResourceID
        {
            get { return _resourceID; }
            set { _resourceID = value; }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResourceName
        {
            get { return _resourceName; }
            set { _resourceName = value; }
        }

        /// <summary>
        /// 文件位置
        /// </summary>
        public string FileLocation
        {
            get { return _fileLocation; }
            set { _fileLocation = value; }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Only a real change goes on, so assigning the current value neither registers the
                // commands twice nor raises a notice.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    // Commands are registered before PropertyChanged fires, so listeners that
                    // react to the notice already see this item's commands in the global sets.
                    SelectedChanged(value);
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string FileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }
        #endregion

        #region 【命令】
        /// <summary>
        /// Commands are not serialized; after deserialization these fields are null and the getters
        /// below rebuild them on first use.
        /// </summary>
        [NonSerialized]
        private ICommand _editCommand = null;     //编辑命令
        [NonSerialized]
        private ICommand _detailCommand = null;   //相关功能命令
        #endregion

        #region 【方法与功能】
        #region 【初始化】
        /// <summary>
        /// 实例化资源文件项
        /// </summary>
        public Class_File()
        {
            init();
        }

        /// <summary>
        /// 实例化资源文件项
        /// </summary>
        public Class_File(ItemModel item)
            : this()
        {
            // Only the model is stored here; init's defaults, including the timestamp ItemID, are
            // kept.
            this._item = item;
        }

        /// <summary>
        /// 实例化资源文件项
        /// </summary>
        public Class_File(string file)
            : this()
        {
            // A path-based item is a local system file: it can be edited and deleted but not
            // downloaded or updated, and its icon, name and product type all come from the path.
            this.ItemLocation = file;
            CanEditable = true;
            CanDeletable = true;
            CanDownable = false;
            CanUpdatable = false;
            ItemSource = alriZo.Common.Enums.FileSourceEnum.FileSource.SYSTEM_FILE;
            IconLocation = alriZoList.FilterList.GetFileIco(file);
            ItemName = BaseIO.GetFileName(file);
            ItemLocation = file;
            ItemType = "普通";
            _fileLocation = file;
            _fileType = alriZoList.FilterList.GetProductType(_fileLocation);
            // The ID becomes the path string's hash widened to long, replacing init's timestamp,
            // so equal path strings give equal IDs.
            ItemID = _fileLocation.GetHashCode();
        }

        /// <summary>
        /// 实例化资源文件项
        /// </summary>
        public Class_File(Computer.Class_Computer file) : this()
        {
            // Same setup as the path constructor, but the path and display name come from the
            // computer-tree node rather than from the file name.
            string location = file.NodePath;
            this.ItemLocation = location;
            CanEditable = true;
            CanDeletable = true;
            CanDownable = false;
            CanUpdatable = false;
            ItemSource = alriZo.Common.Enums.FileSourceEnum.FileSource.SYSTEM_FILE;
            IconLocation = alriZoList.FilterList.GetFileIco(location);
            ItemName = file.NodeName;
            ItemLocation = location;
            ItemType = "普通";
            _fileLocation = location;
            _fileType = alriZoList.FilterList.GetProductType(_fileLocation);
            ItemID = _fileLocation.GetHashCode();
        }

        /// <summary>
        /// 实例化资源文件项
        /// </summary>
        public Class_File(Pro_Info info, Pro_Detail detail)
            : this()
        {
            //属性设置
            CanDownable = false;
            CanUpdatable = false;
            // Only a product type of 普通, compared ignoring case in the current culture, makes the
            // item editable and deletable; any other product type locks both.
            if (info.ProductType.Equals("普通", StringComparison.CurrentCultureIgnoreCase))//如果是文件
            { CanDeletable = true; CanEditable = true; }
            else
            { CanDeletable = false; CanEditable = false; }

            _resourceID = info.ProductID;
            _resourceName = info.ProductName;
            IconLocation = info.IconLocation;
            ItemType = info.ProductType;
            ItemEdition = info.Edition;
            ItemSeason = info.ProductSeasonal;
            ItemClass = info.ProductClass;
            ItemDescription = info.ProductDescription;
            ItemLocation = info.ProductLocation;
            // The ID comes from the detail row, so Equals matches product items by DetID; the name
            // is the detail's description, while type, edition, season, class and description come
            // from the product info.
            ItemID = detail.DetID;
            ItemName = detail.DatDescription;
            ItemState = alriZo.Common.Enums.ItemStateEnum.ItemState.Viewable;
            ItemSource = alriZo.Common.Enums.FileSourceEnum.FileSource.PRODUCT;
            // The file location is the detail's storage address, which is separate from the
            // product location put in ItemLocation above.
            _fileLocation = detail.DatStoreAdd;
            _fileType = alriZoList.FilterList.GetProductType(_fileLocation);
        }

        /// <summary>
        /// 将资源按层次解析到树下
        /// </summary>
        /// <param name="node"></param>
        /// <param name="product"></param>
        public Class_File(Class_Node node, Pro_Duct product)
        {
            // This constructor does not chain to init; it fills the given node instead, adding one
            // profile item per product detail.
            Pro_Info info = product.ProductInfo;
            List<Pro_Detail> details = product.ProductDetail;
            Class_File file;
            foreach (Pro_Detail detail in details)
            {
                file = new Class_File(info, detail);
                file.IsProfile = true;
                // An item already in the node that is equal by Equals is removed first, so
                // re-adding a detail replaces the old entry and moves it to the end.
                if (node.Files.Contains(file)) node.Files.Remove(file);
                file.FileParent = node.Files;
                node.Files.Add(file);
            }
        }

        /// <summary>
        /// 重写Equals
        /// </summary>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only exact Class_File instances can be equal; an instance of a subclass returns
            // false.
            if (obj.GetType() != typeof(Class_File))
                return false;
            
            Class_File item = (Class_File)obj;
            // The rule is picked by the argument's source: a system file matches on location,
            // ignoring case in the current culture, and any other source matches on ItemID, both
            // against the wrapped model.
            if (item.ItemSource == alriZo.Common.Enums.FileSourceEnum.FileSource.SYSTEM_FILE)
            {
                return item.ItemLocation.Equals(this._item.ItemLocation, StringComparison.CurrentCultureIgnoreCase);
            }
            else
            {
                return item.ItemID == this._item.ItemID;
            }
        }

        /// <summary>
        /// 重写GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 实例化项目
        /// </summary>
        private void init()
        {
            // Every new item starts as a file-type system file that cannot be edited, stamped with
            // its creation time. The ID is the current time as a 15-digit yyMMddHHmmssfff number,
            // which fits in a long; items made within the same millisecond share it until a
            // constructor replaces it.
            BaseType = alriZo.Common.Enums.FileTypeEnum.FileSystemObjectType.File;
            ItemSource = alriZo.Common.Enums.FileSourceEnum.FileSource.SYSTEM_FILE;
            AddDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ItemDescription = "";
            IsNew = true;
            CanEditable = false;
            ItemID = long.Parse(DateTime.Now.ToString("yyMMddHHmmssfff"));
        }
        #endregion

        #region 【功能】
        /// <summary>
        /// 复制对象
        /// </summary>
        private Class_File CopyItem()
        {
            // The copy starts from the parameterless constructor, so init runs first and each
            // assignment below overwrites its defaults. Event subscribers, commands and the
            // wrapped model are not carried over, and FileParent and FolderParent point to the
            // same parent objects as the original.
            Class_File item = new Class_File();
            item.CanDeletable = CanDeletable;
            item.CanDownable = CanDownable;
            item.CanEditable = CanEditable;
            item.CanInitable = CanInitable;
            item.CanRemovable = CanRemovable;
            item.CanUpdatable = CanUpdatable;
            item.IsNew = IsNew;
            item.IsProfile = IsProfile;
            // The field is copied directly, so the copy does not register its commands globally.
            item._isSelected = IsSelected;
            item.IsCommonResource = IsCommonResource;
            item.AddDate = AddDate;
            item.BaseType = BaseType;
            item.FileLocation = FileLocation;
            item.FileParent = FileParent;
            item.FileType = FileType;
            item.FolderParent = FolderParent;
            item.GroupField = GroupField;
            item.SortField = SortField;
            item.IconLocation = IconLocation;
            item.ItemID = ItemID;
            item.ItemClass = ItemClass;
            item.ItemDescription = ItemDescription;
            item.ItemEdition = ItemEdition;
            item.ItemLocation = ItemLocation;
            item.ItemName = ItemName;
            item.ItemSeason = ItemSeason;
            item.ItemSource = ItemSource;
            item.ItemState = ItemState;
            item.ItemType = ItemType;
            item.ResourceID = ResourceID;
            item.ResourceName = ResourceName;
            return item;
        }

        /// <summary>
        /// 选中状态改变
        /// </summary>
        private void SelectedChanged(bool value)
        {
            // Selecting adds this item's commands to the global Remove and Update command sets and
            // deselecting takes them out, keeping those sets in step with the selection.
            if (value == true)
            {
                GlobalCommands.RemoveCommands.RegisterCommand(RemoveCommand);
                GlobalCommands.UpdateCommands.RegisterCommand(UpdateCommand);
            }
            else
            {
                GlobalCommands.RemoveCommands.UnregisterCommand(RemoveCommand);
                GlobalCommands.UpdateCommands.UnregisterCommand(UpdateCommand);
            }
        }
        #endregion

        #region 【命令】
        /// <summary>
        /// 获取编辑命令
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                {
                    // Edit can execute only while CanEditable is true; executing it just raises
                    // EditProperty with the command parameter.
                    _editCommand = new RelayCommand<object>(param => this.Edit(param), param => this.CanEditable);
                }
                return _editCommand;
            }
        }

        /// <summary>
        /// 获取相关功能命令
        /// </summary>
        public ICommand DetailCommand
        {
            get
            {
                if (_detailCommand == null)
                {
                    // Detail passes no can-execute condition and forwards its parameter to
                    // DetailProperty subscribers.
                    _detailCommand = new RelayCommand<object>(param => this.Detail(param));
                }
                return _detailCommand;
            }
        }
        #endregion

        #region 【编辑】
        /// <summary>
        /// 编辑
        /// </summary>
        private void Edit(object param)
        {
            OnEditEvent(param);
        }

        /// <summary>
        /// 编辑事件
        /// </summary>
        [field: NonSerialized]
        public event EditEventHandler EditProperty;

        /// <summary>
        /// 编辑事件
        /// </summary>
        protected virtual void OnEditEvent(object param)
        {
            // With no subscribers, the edit request is dropped.
            if (null != EditProperty)
                EditProperty(param);
        }

        /// <summary>
        /// 编辑事件
        /// </summary>
        public delegate void EditEventHandler(object param);
        #endregion

        #region 【相关功能】
        /// <summary>
        /// 相关功能
        /// </summary>
        private void Detail(object param)
        {
            OnDetailEvent(param);
        }

        /// <summary>
        /// 相关功能事件
        /// </summary>
        [field: NonSerialized]
        public event DetailEventHandler DetailProperty;

        /// <summary>
        /// 相关功能
        /// </summary>
        protected virtual void OnDetailEvent(object param)
        {
            // With no subscribers, the detail request is dropped.
            if (null != DetailProperty)
                DetailProperty(param);
        }

        /// <summary>
        /// 相关功能事件
        /// </summary>
        public delegate void DetailEventHandler(object param);
        #endregion
        #endregion

        #region 【接口实现】
        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Returns the shallow field-by-field copy built by CopyItem, typed as object as
            // ICloneable requires.
            return CopyItem();
        }
        #endregion
    }
}
