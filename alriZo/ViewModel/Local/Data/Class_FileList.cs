/*
 * A serializable collection of Class_File with lookup by position or by ItemID. It also has a
 * static routine that prunes a product folder's files against the product's current file details.
 * After deserialization it restores each file's FileParent reference, which is not stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using alriZo.Base;
using alriZo.Common.Enums;
using alriZo.Common.FilesInfo;
using alriZo.ViewModel.Local.Info;

namespace alriZo.ViewModel.Local.Data
{
    /// <summary>
    /// 文件列表.
    /// </summary>
    [Serializable]
    public class Class_FileList : BaseCollection<Class_File>
    {
        #region 私有变量
        private Class_Folder _parentFolder;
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
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public Class_FileList() { }
        #endregion
        #region 索引
        /// <summary>
        /// 根据序列获得文件
        /// </summary>
        /// <param name="index">序列</param>
        public new Class_File this[int index]
        {
            // `new` hides the base indexer with a read-only one, so files cannot be replaced by
            // index through this type.
            get { return base[index]; }
        }
        /// <summary>
        /// 根据资源ID获得文件，没有时为null
        /// </summary>
        /// <param name="itemID">资源ID</param>
        public Class_File this[long itemID]
        {
            get
            {
                // A linear scan that returns the first file with a matching ItemID, so duplicate
                // IDs yield the earliest one.
                foreach (Class_File file in this)
                    if (file.ItemID == itemID)
                        return file;
                return null;
            }
        }
        #endregion
        #region 公开方法
        /// <summary>
        /// 检查不同：文件夹里不再属于产品的文件从硬盘和列表中删除，返回产品的文件。
        /// </summary>
        /// <param name="folder">产品文件夹</param>
        /// <param name="details">产品的文件</param>
        public static List<Pro_Detail> CheckDifferent(Class_Folder folder, List<Pro_Detail> details)
        {
            Class_FileList fileList = folder.Files;
            // The loop runs backwards so that removing item i does not shift any files still to be
            // visited.
            for (int i = (fileList.Count - 1); i >= 0; i--)
            {
                Class_File varFile = fileList[i];
                // Every file is reset to NonCheck first. Kept files end as NonCheck, and only
                // files that failed to delete end as Invalid.
                varFile.ItemState = ItemStateEnum.ItemState.NonCheck;
                // A file is kept when some detail's DetID equals its ItemID.
                if (!details.Exists(detail => detail.DetID == varFile.ItemID))
                {
                    // 删除不掉的文件保留在列表中，标为无效
                    if (BaseIO.DeleteFile(varFile.FileLocation))
                        fileList.Remove(varFile);
                    else
                        varFile.ItemState = ItemStateEnum.ItemState.Invalid;
                }
            }
            // The details list passed in is returned as the same object and is not modified.
            return details;
        }
        #endregion
        #region 序列化
        /// <summary>
        /// 文件的父列表不保存，读入后重新指向本列表
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs after this list's items have been rebuilt and restores each file's
            // back-reference to the list.
            foreach (Class_File file in this)
                file.FileParent = this;
        }
        #endregion
    }
}
