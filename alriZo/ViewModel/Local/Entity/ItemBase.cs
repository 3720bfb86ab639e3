/*
 * Wraps an ItemModel record as a bindable view-model item; the model-backed properties read and
 * write straight through to the wrapped model, and several setters raise change notification only
 * when the value really changes. The item state is kept in the model as a Chinese text label and
 * exposed as an ItemStateEnum value, translated in both directions. Sort and group fields, source,
 * base type and the allowed-operation flags live on the view model itself. Three lazily built
 * commands send update, delete and remove requests to the shared alriZoList lists, chosen by the
 * item's type, and then save those lists.
 */
using System;
using alriZo.Common.FilesInfo;
using alriZo.Model;
using System.Windows.Input;
using alriZo.ViewModel.Common;
using alriZo.ViewModel.Local.List;
using alriZo.ViewModel.Local.Data;
using System.Windows;
using alriZo.Common.Enums;

namespace alriZo.ViewModel.Local.Entity
{
    /// <summary>
    /// 资源基类
    /// </summary>
    [Serializable()]
    public class ItemBase : ObservableObject
    {
        /// <summary>
        /// 仓库资源实体类
        /// </summary>
        protected ItemModel _item;
        /// <summary>
        /// 资源ID
        /// </summary>
        public long ItemID
        {
            get
            {
                // ItemID, ItemType and ItemLocation pass straight through without raising
                // PropertyChanged, so bound views do not refresh when these are set.
                return _item.ItemID;
            }
            set
            {
                _item.ItemID = value;
            }
        }
        /// <summary>
        /// 资源类型
        /// </summary>        
        public string ItemType
        {
            get { return _item.ItemType; }
            set { _item.ItemType = value;}
        }
        /// <summary>
        /// 资源名称
        /// </summary>        
        public string ItemName
        {
            get { return _item.ItemName; }
            set
            {
                // Skips notification when the name is unchanged; string == compares by value, so
                // setting "A" over "A" raises nothing.
                if (value == _item.ItemName) return;
                _item.ItemName = value;
                // The string must match the property name exactly, or bound views will not pick up
                // the change.
                RaisePropertyChanged("ItemName");
            }
        }
        /// <summary>
        /// 资源路径
        /// </summary>        
        public string ItemLocation
        {
            get { return _item.ItemLocation; }
            set { _item.ItemLocation = value;}
        }
        /// <summary>
        /// 图标路径
        /// </summary>        
        public string IconLocation
        {
            get { return _item.IconLocation; }
            set
            {
                if (value == _item.IconLocation) return;
                _item.IconLocation = value;
                RaisePropertyChanged("IconLocation");
            }
        }
        /// <summary>
        /// 资源描述
        /// </summary>        
        public string ItemDescription
        {
            get { return _item.ItemDescription; }
            set
            {
                if (value == _item.ItemDescription) return;
                _item.ItemDescription = value;
                RaisePropertyChanged("ItemDescription");
            }
        }
        /// <summary>
        /// 资源分类
        /// </summary>        
        public string ItemClass
        {
            get { return _item.ItemClass; }
            set
            {
                if (value == _item.ItemClass) return;
                _item.ItemClass = value;
                RaisePropertyChanged("ItemClass");
            }
        }
        /// <summary>
        /// 资源版本号
        /// </summary>        
        public string ItemEdition
        {
            get { return _item.ItemEdition; }
            set
            {
                if (value == _item.ItemEdition) return;
                _item.ItemEdition = value;
                RaisePropertyChanged("ItemEdition");
            }
        }
        /// <summary>
        /// 资源添加时间
        /// </summary>        
        public string AddDate
        {
            get { return _item.AddDate; }
            set
            {
                if (value == _item.AddDate) return;
                _item.AddDate = value;
                RaisePropertyChanged("AddDate");
            }
        }
        /// <summary>
        /// 资源状态
        /// </summary>
        public ItemStateEnum.ItemState ItemState
        {
            get
            {
                // Starts at Normal, so a null label or any label not listed below also reads as
                // Normal.
                ItemStateEnum.ItemState state = ItemStateEnum.ItemState.Normal;
                switch (_item.ItemState)
                {
                    // The empty label stored by the constructor counts as Normal, just like '正常'.
                    case "":
                    case "正常":
                        state = ItemStateEnum.ItemState.Normal;
                        break;
                    case "初始化":
                        state = ItemStateEnum.ItemState.Init;
                        break;
                    case "禁止":
                        state = ItemStateEnum.ItemState.Prohibit;
                        break;
                    case "停用":
                        state = ItemStateEnum.ItemState.Disable;
                        break;
                    case "处理":
                        state = ItemStateEnum.ItemState.Deal;
                        break;
                    case "下载":
                        state = ItemStateEnum.ItemState.Download;
                        break;
                    case "更新":
                        state = ItemStateEnum.ItemState.Update;
                        break;
                    case "删除":
                        state = ItemStateEnum.ItemState.Delete;
                        break;
                }
                return state;
            }
            set
            {
                // An enum value with no case below leaves this empty, so the model gets an empty
                // label, which the getter reads back as Normal.
                string _strState = string.Empty;
                switch (value)
                {
                    case ItemStateEnum.ItemState.Init:
                        _strState = "初始化";
                        break;
                    case ItemStateEnum.ItemState.Normal:
                        _strState = "正常";
                        break;
                    case ItemStateEnum.ItemState.Prohibit:
                        _strState = "禁止";
                        break;
                    case ItemStateEnum.ItemState.Disable:
                        _strState = "停用";
                        break;
                    case ItemStateEnum.ItemState.Deal:
                        _strState = "处理";
                        break;
                    case ItemStateEnum.ItemState.Download:
                        _strState = "下载";
                        break;
                    case ItemStateEnum.ItemState.Update:
                        _strState = "更新";
                        break;
                    case ItemStateEnum.ItemState.Delete:
                        _strState = "删除";
                        break;
                }

                // Compares the stored label with the new one, ignoring case under the current
                // culture, and returns without notification when they match. Example: setting
                // Normal while the model holds '正常' does nothing. Setting Normal over an empty
                // label writes '正常' and raises ItemState, even though the getter returned Normal
                // both before and after.
                if (_item.ItemState.ToString().Equals(_strState, StringComparison.CurrentCultureIgnoreCase))
                    return;
                _item.ItemState = _strState;
                RaisePropertyChanged("ItemState");
            }
        }
        /// <summary>
        /// 资源占用空间
        /// </summary>        
        public string ItemSeason
        {
            get { return _item.ItemSeason; }
            set
            {
                if (value == _item.ItemSeason) return;
                _item.ItemSeason = value;
                RaisePropertyChanged("ItemSeason");
            }
        }
        /// <summary>
        /// 资源价格
        /// </summary>        
        public decimal ItemPrice
        {
            get { return _item.ItemPrice; }
            set
            {
                // Unlike the string properties, price is always written and ItemPrice always
                // raised, even when the value is the same.
                _item.ItemPrice = value;
                RaisePropertyChanged("ItemPrice");
            }
        }

        /// <summary>
        /// SortField and GroupField are kept on the view model, not in ItemModel, and their setters
        /// raise no notification.
        /// </summary>
        private string bf;
        public string SortField
        {
            get => bf;
             set => bf = value;
        }
        private string bg;
        public string GroupField
        {
            get => bg;
             set => bg = value;
        }

        /// <summary>
        /// IsProfile and IsCommonResource are plain flags without change notification, both false
        /// by default.
        /// </summary>
        private bool isProfile = false;
        public bool IsProfile
        {
            get { return isProfile; }
            set { isProfile = value; }
        }

        private bool isCommonResource = false;
        public bool IsCommonResource
        {
            get { return isCommonResource; }
            set { isCommonResource = value; }
        }

        /// <summary>
        /// The item source is kept on the view model rather than in the model, and its setter
        /// always raises ItemSource.
        /// </summary>
        private alriZo.Common.Enums.FileSourceEnum.FileSource _itemSource; //文件来源        
        public alriZo.Common.Enums.FileSourceEnum.FileSource ItemSource
        {
            get
            {
                return _itemSource;
            }
            set
            {
                _itemSource = value;
                RaisePropertyChanged("ItemSource");
            }
        }

        #region 文件操作权限

        /// <summary>
        /// 可以编辑
        /// </summary>

        private bool _canEditable = false;
        /// <summary>
        /// Each of the six Can* flags starts false and raises PropertyChanged on every set.
        /// CanUpdatable, CanDeletable and CanRemovable also serve as the CanExecute checks of the
        /// three commands below.
        /// </summary>
        public bool CanEditable
        {
            get { return _canEditable; }
            set
            {
                _canEditable = value;
                RaisePropertyChanged("CanEditable");
            }
        }
        /// <summary>
        /// 可以下载
        /// </summary>

        private bool _canDownable = false;
        public bool CanDownable
        {
            get { return _canDownable; }
            set
            {
                _canDownable = value;
                RaisePropertyChanged("CanDownable");
            }
        }
        /// <summary>
        /// 可以更新
        /// </summary>

        private bool _canUpdatable = false;
        public bool CanUpdatable
        {
            get { return _canUpdatable; }
            set
            {
                _canUpdatable = value;
                RaisePropertyChanged("CanUpdatable");
            }
        }
        /// <summary>
        /// 可以删除
        /// </summary>

        private bool _canDeletable = false;
        public bool CanDeletable
        {
            get { return _canDeletable; }
            set
            {
                _canDeletable = value;
                RaisePropertyChanged("CanDeletable");
            }
        }
        /// <summary>
        /// 可以移除        
        /// </summary>

        private bool _canRemovable = false;
        public bool CanRemovable
        {
            get { return _canRemovable; }
            set
            {
                _canRemovable = value;
                RaisePropertyChanged("CanRemovable");
            }
        }

        private bool _canInitable = false;
        public bool CanInitable
        {
            get { return _canInitable; }
            set
            {
                _canInitable = value;
                RaisePropertyChanged("CanInitable");
            }
        }

        #endregion

        /// <summary>
        /// 是否为新文件
        /// </summary>

        private bool _isNew = false;
        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                _isNew = value;
                RaisePropertyChanged("IsNew");
            }
        }
        /// <summary>
        /// 文件类型：文件系统对象类型的资源，还是应用程序文件类型的资源。
        /// </summary>

        private alriZo.Common.Enums.FileTypeEnum.FileSystemObjectType _baseType = FileTypeEnum.FileSystemObjectType.Other;
        /// <summary>
        /// Defaults to Other until a caller classifies the item.
        /// </summary>
        public alriZo.Common.Enums.FileTypeEnum.FileSystemObjectType BaseType
        {
            get
            {
                return _baseType;
            }
            set
            {
                _baseType = value;
                RaisePropertyChanged("BaseType");
            }
        }


        /// <summary>
        /// 构造
        /// </summary>
        public ItemBase()
        {
            // Creates the backing ItemModel that every model-backed property dereferences; without
            // it those getters and setters would throw NullReferenceException.
            if (_item == null)
                _item = new ItemModel();
            // The empty state label reads as Normal through ItemState.
            _item.ItemState = "";
        }

        /// <summary>
        /// Both parent list references are excluded from serialization, so a deserialized item has
        /// them null until they are assigned again.
        /// </summary>
        [NonSerialized()]
        private Class_FolderList _folderParent = null;
        public Class_FolderList FolderParent
        {
            get { return _folderParent; }
            set
            {
                _folderParent = value;
            }
        }
        [NonSerialized()]
        private Class_FileList _fileParent = null;
        public Class_FileList FileParent
        {
            get { return _fileParent; }
            set
            {
                _fileParent = value;
            }
        }

        #region Commands
        /// <summary>
        /// 更新内容命令
        /// </summary>

        [NonSerialized]
        private ICommand _updateCommand = null;
        public ICommand UpdateCommand
        {
            get
            {
                // Built on first access and cached; because the field is NonSerialized, a
                // deserialized item rebuilds it here. CanExecute reads CanUpdatable each time it
                // is queried.
                if (_updateCommand == null)
                    _updateCommand = new RelayCommand<object>(param => Update(param), param => CanUpdatable);
                return _updateCommand;
            }
        }

        /// <summary>
        /// 删除命令
        /// </summary>

        [NonSerialized]
        private ICommand _deleteCommand = null;
        public ICommand DeleteCommand
        {
            get
            {
                // Same lazy pattern, gated by CanDeletable.
                if (_deleteCommand == null)
                    _deleteCommand = new RelayCommand<object>(param => Delete(param), param => CanDeletable);
                return _deleteCommand;
            }
        }
        /// <summary>
        /// 移除命令
        /// </summary>

        [NonSerialized]
        private ICommand _removeCommand = null;
        public ICommand RemoveCommand
        {
            get
            {
                // Same lazy pattern, gated by CanRemovable.
                if (_removeCommand == null)
                    _removeCommand = new RelayCommand<object>(param => Remove(param), param => CanRemovable);
                return _removeCommand;
            }
        }

        private void Update(object param)
        {
            try
            {
                // The command parameter is the item acted on, not necessarily this instance. A
                // parameter that is not an ItemBase leaves item null, and reading ItemType then
                // throws NullReferenceException.
                ItemBase item = param as ItemBase;
                // Routes by the item's type label: '专题' goes to SpecialList, '主题' to SubjectList
                // and '普通' to GeneralList. Any other type skips the list update, but LocalStore is
                // still saved.
                switch (item.ItemType)
                {
                    case "专题":
                        alriZoList.SpecialList.UpdateResource(param as ItemBase);
                        alriZoList.SpecialList.Save();
                        break;
                    case "主题":
                        alriZoList.SubjectList.UpdateResource(param as ItemBase);
                        alriZoList.SubjectList.Save();
                        break;
                    case "普通":
                        alriZoList.GeneralList.UpdateResource(param as ItemBase);
                        alriZoList.GeneralList.Save();
                        break;
                }
                // LocalStore is saved after the type list, on every path that does not throw.
                alriZoList.LocalStore.Save();
            }
            catch (Exception)
            {
                // Rethrows unchanged, keeping the original stack trace; the try adds no handling
                // of its own.
                throw;
            }
        }
        private void Delete(object param)
        {
            try
            {
                ItemBase item = param as ItemBase;
                // Uses the same type routing as Update. After the type list's DeleteResource and
                // Save, it also saves UserList before LocalStore.
                switch (item.ItemType)
                {
                    case "专题":
                        alriZoList.SpecialList.DeleteResource(param as ItemBase);
                        alriZoList.SpecialList.Save();
                        break;
                    case "主题":
                        alriZoList.SubjectList.DeleteResource(param as ItemBase);
                        alriZoList.SubjectList.Save();
                        break;
                    case "普通":
                        alriZoList.GeneralList.DeleteResource(param as ItemBase);
                        alriZoList.GeneralList.Save();
                        break;
                }
                alriZoList.UserList.Save();
                alriZoList.LocalStore.Save();
            }
            catch (Exception)
            {
                throw;
            }

        }
        private void Remove(object param)
        {
            // Touches only UserList: the item is dropped from it and the list is saved, while the
            // type lists and LocalStore are left as they are.
            alriZoList.UserList.RemoveResource(param as ItemBase);
            alriZoList.UserList.Save();
        }
        #endregion

    }
}
