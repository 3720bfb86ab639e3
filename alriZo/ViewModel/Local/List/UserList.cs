/*
 * Keeps the user's own category list and stores it in alriZoFile.USERLIST_FILE through the
 * Class_Product base. Load reads the saved node list, or builds a new one from the default
 * category names when nothing was loaded, then assigns Nodes and calls Init. Save and Load report
 * failure as false instead of throwing.
 */
using alriZo.Common.Enums;
using System.Xml.Serialization;
using alriZo.ViewModel.Common;
using alriZo.ViewModel.Local.Info;
using alriZo.ViewModel.Local.Data;
using System.Collections.Generic;
using alriZo.Base;
using System;

namespace alriZo.ViewModel.Local.List
{
    /// <summary>
    /// 用户列表
    /// </summary>
    [Serializable]//序列化标记
    public class UserList : Class_Product
    {
        #region 成员变量
        /// <summary>
        /// Default category names. They are used only when no saved list could be loaded, and
        /// passed to CreateNode with false.
        /// </summary>
        private string[] USER_TYPE = new string[] { "全部资源", "默认分类" };
        #endregion

        /// <summary>
        /// 初始化UserList实例
        /// </summary>
        public UserList()
            : base(UIListTypeEnum.UIType.FILE)
        {
        }

        #region 保存，读取

        /// <summary>
        /// 保存本地列表
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool result = false;
            string file = string.Empty;
            try
            {
                file = alriZoFile.USERLIST_FILE;

                // Any exception from the base save, such as a path or serialization error, is
                // turned into false below.
                result = base.Save(file);
            }
            catch
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// 加载本地文件列表
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            bool result = false;
            string file = string.Empty;
            try
            {
                file = alriZoFile.USERLIST_FILE;

                //加载文件
                object tempList = Load(file);

                Class_NodeList nodes =null;
                if (tempList != null)
                {
                    // The as cast gives null for an object of another type. Nodes is then set to
                    // null and Init still runs.
                    nodes = tempList as Class_NodeList;
                }
                else
                {
                     nodes = CreateNode(USER_TYPE,false);
                }
                               
                Nodes = nodes;
                Init();
                // true is reached only when Load, the node assignment and Init all finish without
                // throwing.
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// 添加云枢资源
        /// </summary>
        /// <param name="item">知识资源</param>
        /// <returns></returns>
        public bool AddFile(Class_File item)
        {
            bool result = false;
            try
            {
               
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 添加集合
        /// </summary>
        /// <param name="itemCollection">知识资源</param>
        /// <returns></returns>
        public bool AddFiles(IEnumerable<Class_File> itemCollection)
        {
            bool result = false;
            try
            {
                foreach (var item in itemCollection)
                {
                    AddFile(item);
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        #endregion
    }
}
