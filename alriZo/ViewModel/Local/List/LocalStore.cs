/*
 * Holds the local resource library: it saves its node list to a fixed store file, loads it back,
 * and adds files to the 全部资源 node. Load has to run before anything is added, because AddFile looks
 * up that node by name; when no saved data exists, Load creates a node list holding only that
 * default node. Search flattens the files of all nodes and matches a keyword against names and
 * descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.Info;
using alriZo.ViewModel.Common;

namespace alriZo.ViewModel.Local.List
{
    [Serializable]
    public class LocalStore : Class_Product
    {
        #region 【字段】
        /// <summary>
        /// Node names created when no saved store exists; AddFile depends on 全部资源 being among them.
        /// </summary>
        private string[] DEFAULT_TYPE = { "全部资源" };
        #endregion

        /// <summary>
        /// 实例化本地资源库
        /// </summary>
        public LocalStore() : base(alriZo.Common.Enums.UIListTypeEnum.UIType.StoreList) { }

        #region 【添加产品】
        /// <summary>
        /// 更新资源库
        /// </summary>
        public bool AddFiles(Class_File item)
        {
            // Any exception while adding is caught and reported as false.
            bool flag = false;
            try
            {
                AddFile(item);
                flag = true;
            }
            catch { flag = false; }
            return flag;
        }

        /// <summary>
        /// 更新资源库
        /// </summary>
        public bool AddFiles(IEnumerable<Class_File> itemCollection)
        {
            // An exception partway through leaves the earlier items added, the rest skipped and
            // the result false.
            bool flag = false;
            try
            {
                foreach (var item in itemCollection)
                {
                    AddFile(item);
                }
                flag = true;
            }
            catch { flag = false; }
            return flag;
        }

        /// <summary>
        /// 更新资源库
        /// </summary>
        public bool AddFiles(Pro_Info info, IEnumerable<Pro_Detail> itemCollection)
        {
            // Builds one item per detail; the result is true whenever the loop finishes, and
            // exceptions are not caught here.
            bool flag = true;
            Class_File item;
            foreach (Pro_Detail detail in itemCollection)
            {
                item = new Class_File(info, detail);
                AddFile(item);
            }
            return flag;
        }
        #endregion

        #region 【保存资源库】
        /// <summary>
        /// 保存资源库数据
        /// </summary>
        public bool Save()
        {
            bool flag = false;
            string file = string.Empty;
            try
            {
                // The store path is fixed; any exception from the base Save is turned into false.
                file = alriZo.ViewModel.Common.alriZoFile.LOCALSTORE_FILE;
                flag = Save(file);
            }
            catch { flag = false; }
            return flag;
        }

        /// <summary>
        /// 加载资源库数据
        /// </summary>
        public bool Load()
        {
            bool flag = false;
            string file = string.Empty;
            try
            {
                file = alriZo.ViewModel.Common.alriZoFile.LOCALSTORE_FILE;
                object obj = Load(file);
                Class_NodeList nodeList = null;
                // A null result from the base Load means there is no stored data, so a new list
                // holding the default node is built instead.
                if (obj != null) { nodeList = obj as Class_NodeList; }
                else { nodeList = CreateNode(DEFAULT_TYPE, false); }
                Nodes = nodeList;
                // Init runs after Nodes is replaced, so it works on the loaded list.
                Init();
                flag = true;
            }
            catch { flag = false; }

            return flag;
        }

        /// <summary>
        /// 获取资源库的更新内容
        /// </summary>
        public Class_FileList GetStoreData()
        {
            Class_FileList fileList = new Class_FileList();
            // Files are flattened in node order; a file object held by several nodes appears once
            // for each of them.
            foreach (Class_Node node in Nodes)
            {
                fileList.AddRange(node.Files);
            }
            return fileList;
        }

        /// <summary>
        /// 搜索资源库
        /// </summary>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        public Class_FileList SearchStore(string keyWords)
        {
            Class_FileList fileList = GetStoreData();
            Class_FileList searchedList = new Class_FileList();
            foreach (Class_File file in fileList)
            {
                // Matching is case-sensitive and ordinal, and null fields are skipped. An empty
                // keyword matches every file that has a non-null name or description.
                if ((file.ItemName != null && file.ItemName.Contains(keyWords)) ||
                    (file.ItemDescription != null && file.ItemDescription.Contains(keyWords)))
                { searchedList.Add(file); }
            }
            return searchedList;
        }
        #endregion

        #region 【相关功能】
        /// <summary>
        /// 添加到资源库
        /// </summary>
        private void AddFile(Class_File file)
        {
            if (file.ItemType.Equals("普通"))
            { AddFile(file.FileType, file); }
            else
            { AddFile(file.ItemType, file); }
        }

        /// <summary>
        /// 添加到资源库
        /// </summary>
        private void AddFile(string type, Class_File file)
        {
            // Files always go into the 全部资源 node. An entry equal by Equals is removed first and
            // the file is then put at the front, so re-adding moves it to the top. Store entries
            // are marked as non-profile and cannot be deleted or removed.
            Class_Node node = Nodes["全部资源"];
            if (node.Files.Contains(file)) { node.Files.Remove(file); }
            file.IsProfile = false;
            file.CanDeletable = false;
            file.CanRemovable = false;
            file.FileParent = node.Files;
            node.Files.Insert(0, file);
        }
        #endregion
    }
}
