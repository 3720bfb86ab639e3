/*
 * Holds the folders of one level of a product's local tree, with links to the parent folder and
 * node and lookups by name, product ID and item state. CheckDifferent reconciles a folder tree
 * against a product. Folders whose ID matches a product level are kept, their files are checked,
 * and the check recurses into their subfolders; every other folder is deleted from disk and
 * dropped. Lookups by ID or by state return a new list holding the same folder objects. After
 * deserialization, each folder's parent link points back at this list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Serialization;
using alriZo.Base;
using alriZo.Common.Enums;
using alriZo.Common.FilesInfo;
using alriZo.Common.Security;
using alriZo.ViewModel.Common;
using alriZo.ViewModel.Local.Info;
using MessageBox = System.Windows.MessageBox;

namespace alriZo.ViewModel.Local.Data
{
    /// <summary>
    /// 文件夹列表.
    /// </summary>
    [Serializable]
    public class Class_FolderList : BaseCollection<Class_Folder>
    {
        #region 私有变量
        private Class_Folder _parentFolder;
        private Class_Node _parentNode;
        #endregion
        #region 公开属性
        /// <summary>
        /// 父文件夹对象
        /// </summary>
        public Class_Folder ParentFolder
        {
            get { return _parentFolder; }
            set { _parentFolder = value; }
        }
        /// <summary>
        /// 父节点对象
        /// </summary>
        public Class_Node ParentNode
        {
            get { return _parentNode; }
            set { _parentNode = value; }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public Class_FolderList() { }
        #endregion
        #region 索引
        /// <summary>
        /// 根据序列获得文件夹
        /// </summary>
        /// <param name="index">序列</param>
        public new Class_Folder this[int index]
        {
            // Get-only and hiding the base indexer, so code holding a Class_FolderList cannot
            // assign by position.
            get { return base[index]; }
        }
        /// <summary>
        /// 根据文件夹名获得文件夹
        /// </summary>
        /// <param name="Name">文件夹名</param>
        public Class_Folder this[string Name]
        {
            // Returns null when no folder has that name.
            get { return GetFolder(Name); }
        }
        /// <summary>
        /// 根据产品编号获得文件夹列表
        /// </summary>
        /// <param name="ID">产品编号</param>
        public Class_FolderList this[long ID]
        {
            get { return GetFolders(ID); }
        }
        /// <summary>
        /// 根据项状态获得文件夹列表
        /// </summary>
        /// <param name="ItemState">项状态</param>
        public Class_FolderList this[ItemStateEnum.ItemState ItemState]
        {
            get { return GetFolders(ItemState); }
        }
        /// <summary>
        /// 根据项状态和产品编号获得文件夹列表
        /// </summary>
        /// <param name="ItemState">项状态</param>
        /// <param name="ID">产品编号</param>
        /// <returns></returns>
        public Class_FolderList this[ItemStateEnum.ItemState? ItemState, long? ID]
        {
            // At least one argument must have a value or GetFolders throws; lookups through this
            // indexer never stop at the first match.
            get { return GetFolders(ItemState, ID, false); }
        }
        #endregion
        #region 公开方法
        /// <summary>
        /// 检查不同：从多个产品文件夹列表中合成一个列表。
        /// </summary>
        /// <param name="folderList">产品文件夹列表。</param>
        /// <returns>合成的文件夹级别的文件结构。</returns>
        public static Pro_Duct CheckDifferent(Class_FolderList folderList, Pro_Duct product)
        {
            List<Pro_Level> levelList = product.ProductLevel;

            try
            {
                //如果最后修改日期后文件删除了	
                //文件如果找不到了，就代表不同，因为肯定不同
                for (int i = (folderList.Count - 1); i >= 0; i--)
                {
                    // The list is walked from the end because entries can be removed inside the
                    // loop: with three folders, removing index 2 leaves indices 0 and 1 unchanged
                    // for the remaining passes. Each folder is reset to NonCheck first, so a
                    // folder that is kept ends as NonCheck unless a later step changes it.
                    Class_Folder varFolder = folderList[i];
                    varFolder.ItemState = ItemStateEnum.ItemState.NonCheck;

                    // A folder belongs to the product only if product.ProductLevel holds a level
                    // with the folder's ItemID.
                    Pro_Level varLevel = Pro_Level.GetLevel(levelList, varFolder.ItemID);
                    if(varLevel != null)
                    {
                        // The file check returns the detail list to store back on the product. The
                        // recursive call returns the product, and reassigning it means later
                        // folders work on the result.
                        product.ProductDetail = Class_FileList.CheckDifferent(varFolder, product.ProductDetail);

                        if(varFolder.Folders.Count > 0)
                            product = Class_FolderList.CheckDifferent(varFolder.Folders, product);
                    }
                    else
                    {
                        //在文件夹下
                        // If the directory cannot be deleted, the entry is kept and marked
                        // Invalid.
                        if(BaseIO.DeleteDirectory(varFolder.ItemLocation))
                            folderList.Remove(varFolder);
                        else
                            varFolder.ItemState = ItemStateEnum.ItemState.Invalid;
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure ends the whole walk, and folders handled before it keep their
                // changes. The caller receives a plain Exception carrying only the original
                // message.
                throw new Exception(ex.Message);
            }
            return product;
        }
        #endregion
        #region 私有方法
        /// <summary>
        /// 根据文件夹名获得完全一样的文件夹
        /// </summary>
        /// <param name="folderName">文件夹名</param>
        /// <returns></returns>
        private Class_Folder GetFolder(string folderName)
        {
            Class_Folder folder = null;
            foreach (Class_Folder inFolder in this)
            {
                // Names are compared case-insensitively under the current culture, and the first
                // match in list order wins.
                if (inFolder.ItemName.Equals(folderName, StringComparison.CurrentCultureIgnoreCase))
                {
                    folder = inFolder;
                    break;
                }
            }
            return folder;
        }
        /// <summary>
        /// 获得文件夹列表（根据产品编号获得产品文件夹索引。〉
        /// </summary>
        /// <param name="productID">产品编号</param>
        /// <returns>所有以产品编号为文件夹名的所对应的文件夹列表。</returns>
        private Class_FolderList GetFolders(long productID)
        {
            return GetFolders(null, productID, false);
        }
        /// <summary>
        /// 获得文件夹列表（根据产品文件夹状态，获得符合该状态的所有产品文件夹信息。〉
        /// </summary>
        /// <param name="itemState">产品文件夹的状态</param>
        /// <returns>符合制定状态的产品文件夹列表。</returns>
        private Class_FolderList GetFolders(ItemStateEnum.ItemState itemState)
        {
            return GetFolders(itemState, null, false);
        }
        /// <summary>
        /// 获得文件夹列表（根据产品文件夹状态和编号，获得符合该状态的所有产品文件夹信息。〉
        /// </summary>
        /// <param name="itemState">产品文件夹的状态</param>
        /// <param name="productID">产品文件夹的编号</param>
        /// <param name="foundStop">是否发现第一个就停止</param>
        /// <returns></returns>
        private Class_FolderList GetFolders(ItemStateEnum.ItemState? itemState, long? productID, bool foundStop)
        {
            // A call with neither condition is refused. With only productID the state is ignored,
            // and with only itemState the ID is ignored. With both, a folder must match both: for
            // example, state Loaded with ID 7 skips a Loaded folder whose ID is 8.
            if (!itemState.HasValue && !productID.HasValue)
                throw new Exception("Condition Error");
            // The result is a fresh list whose ParentFolder and ParentNode are unset, and it
            // shares its folder objects with this list.
            Class_FolderList returnFolder = new Class_FolderList();
            foreach (Class_Folder outFolder in this)
            {
                bool matches = false;
                if (!itemState.HasValue)
                {
                    if (outFolder.ItemID == productID.Value)
                        matches = true;
                }
                else if (!productID.HasValue)
                {
                    if (outFolder.ItemState.Equals(itemState.Value))
                        matches = true;
                }
                else
                {
                    if (outFolder.ItemState.Equals(itemState.Value) && productID.Value == outFolder.ItemID)
                        matches = true;
                }
                if (matches)
                {
                    returnFolder.Add(outFolder);
                    // With foundStop true the result holds at most one folder; the indexers and
                    // both single-condition overloads pass false.
                    if (foundStop)
                    {
                        break;
                    }
                }
            }
            return returnFolder;
        }
        #endregion
        #region 序列化
        /// <summary>
        /// 文件夹的父列表不保存，读入后重新指向本列表
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs after deserialization of this list completes; ParentFolder and ParentNode are
            // not touched here.
            foreach (Class_Folder folder in this)
                folder.FolderParent = this;
        }
        #endregion
    }
}
