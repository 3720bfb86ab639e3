/*
 * Keeps the general local file index: a Class_Product of UI type LocalIndex whose nodes are
 * categories named after file types. The AddFiles overloads place each file under the node whose
 * name equals its file type and also hand a clone to the shared local store. Save and Load persist
 * the node list in the general list file. When nothing was stored, Load builds the default
 * categories, and in either case it then calls Init.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Xml.Serialization;
using alriZo.Common.Enums;
using alriZo.Common.FilesInfo;
using alriZo.ViewModel.Common;
using alriZo.ViewModel.Local.Data;

namespace alriZo.ViewModel.Local.List
{
    [Serializable]
    public class GeneralList : Class_Product
    {
        /// <summary>
        /// 文件列表构造器.
        /// </summary>
        public GeneralList() : base(UIListTypeEnum.UIType.LocalIndex) { }
        /// <summary>
        /// Category names used to build the default nodes; a file whose FileType matches no node is
        /// kept only in the local store.
        /// </summary>
        string[] BASE_TYPE = new[] { "文档", "课件", "图片", "音频", "视频" };

        #region 公开方法
        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="fileName"></param> 
        /// <returns></returns>
        public bool AddFiles(string fileName)
        {
            bool result = false;
            try
            {
                // Building Class_File from the name can throw; the catch reports that as false.
                Class_File item = new Class_File(fileName);
                result = AddFiles(item);
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool AddFiles(Class_File item)
        {
            bool result = false;
            try
            {
                AddFile(item);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        public bool AddFiles(IEnumerable<string> fileList)
        {
            bool result = false;
            try
            {
                result = true;
                foreach (string filename in fileList)
                {
                    // Each name goes through the string overload, so a file that fails to load is
                    // skipped, the loop continues and the batch reports false.
                    if (!AddFiles(filename)) result = false;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="itemCollection"></param>
        /// <returns></returns>
        public bool AddFiles(IEnumerable<Class_File> itemCollection)
        {
            bool result = false;
            try
            {
                // Stops at the first file that fails and reports false; files added before it stay
                // added.
                foreach (Class_File file in itemCollection)
                {
                    AddFile(file);
                }
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 保存文件列表.
        /// </summary>
        /// <returns>保存结果.</returns>
        public bool Save()
        {
            bool result = false;
            string filepath = string.Empty;

            try
            {
                filepath = alriZoFile.GENERALLIST_FILE;
                result = base.Save(filepath);
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 加载文件列表.
        /// </summary>
        /// <returns>加载结果.</returns>
        public bool Load()
        {
            bool result = false;
            string filepath = string.Empty;

            try
            {
                filepath = alriZoFile.GENERALLIST_FILE;
                // A null result builds the default category nodes. A non-null object that is not a
                // Class_NodeList becomes null through the as cast, and Nodes is then set to null.
                Object obj = Load(filepath);
                Class_NodeList nodes = null;
                if (obj != null)
                {
                    nodes = obj as Class_NodeList;
                }
                else
                {
                    nodes = CreateNode(BASE_TYPE, false);
                }
                Nodes = nodes;
                Init();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }
        #endregion
        #region 插入文件
        /// <summary>
        /// 将产品的克隆添加到查询列表中
        /// </summary>
        /// <param name="file"></param>
        private void AddFile(Class_File file)
        {
            // The local store receives a clone, while the node list receives the caller's object
            // itself.
            Class_File item = (Class_File)file.Clone();
            alriZoList.LocalStore.AddFiles(item);
            foreach (Class_Node node in Nodes)
            {
                // Matching is case-insensitive under the current culture and ends at the first
                // matching node.
                if (node.NodeName.Equals(file.FileType, StringComparison.CurrentCultureIgnoreCase))
                {
                    // An equal entry already in the node is removed first, so re-adding a file
                    // does not duplicate it; the file's FileParent is then set to that node's file
                    // list.
                    if (node.Files.Contains(file))
                    {
                        node.Files.Remove(file);
                    }
                    file.FileParent = node.Files;
                    node.Files.Add(file);
                    break;
                }
            }
        }
        #endregion

    }
}
