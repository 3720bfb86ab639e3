/*
 * Static registry of the local lists, shared by the rest of the program. Load must run before
 * anything else here. It points the service layer at the remote address, then creates each list
 * that is still null and loads LocalStore before the general, user, subject and special lists. The
 * add, update and delete methods choose a list by the product type text, save that list, then save
 * LocalStore, and for update and delete also UserList. Every change is therefore written out
 * straight away. Until Load has run, the fields are null, and these methods throw
 * NullReferenceException.
 */
using System.Collections.Generic;

using alriZo.Common.Enums;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.Info;

namespace alriZo.ViewModel.Local.List
{
    /// <summary>
    /// iYours列表类
    /// </summary>
    public static class alriZoList
    {
        #region 成员变量
        /// <summary>
        /// 整个列表
        /// </summary>
        public static LocalStore LocalStore = null;

        /// <summary>
        /// 普通列表
        /// </summary>
        public static GeneralList GeneralList = null;

        /// <summary>
        /// 用户分类列表
        /// </summary>
        public static UserList UserList = null;

        /// <summary>
        /// 主题列表
        /// </summary>
        public static SubjectList SubjectList = null;

        /// <summary>
        /// 专题列表
        /// </summary>
        public static SpecialList SpecialList = null;

        /// <summary>
        /// 过滤列表
        /// </summary>
        public static FilterList FilterList = null;

        #endregion

        #region 加载，保存，获取
        /// <summary>
        /// 加载云枢列表
        /// </summary>
        public static void Load()
        {
            //设置服务器的地址
            alriZo.Servers.Class_ServiceFunction.SetWebUrl(alriZo.Common.Paths.WebServersRemoteAddress);

            //初始化过滤列表
            if (FilterList == null) FilterList = new FilterList();

            //先读取列表，以条目索引
            LocalStore_Load();

            //最后读取所有的文件列表，加载实物
            GeneralList_Load();
            // These loads run after LocalStore has been loaded, in the order shown.
            UserList_Load();
            SubjectList_Load();
            SpecialList_Load();
        }

        /// <summary>
        /// 加载IYours总列表
        /// </summary>
        static void LocalStore_Load()
        {
            // Each list is created only when null, so calling Load again reloads the existing
            // instances instead of replacing them.
            if (LocalStore == null) LocalStore = new LocalStore();
            LocalStore.Load();
        }

        /// <summary>
        /// 加载IYours普通列表
        /// </summary>
        static void GeneralList_Load()
        {
            if (GeneralList == null) GeneralList = new GeneralList();
            GeneralList.Load();
        }

        /// <summary>
        /// 加载IYours用户列表
        /// </summary>
        static void UserList_Load()
        {
            if (UserList == null) UserList = new UserList();
            UserList.Load();
        }

        /// <summary>
        /// 加载IYours主题列表
        /// </summary>
        static void SubjectList_Load()
        {
            if (SubjectList == null) SubjectList = new SubjectList();
            SubjectList.Load();
        }

        /// <summary>
        /// 加载IYours专题列表
        /// </summary>
        static void SpecialList_Load()
        {
            if (SpecialList == null) SpecialList = new SpecialList();
            SpecialList.Load();
        }

        /// <summary>
        /// 添加资源至库，并自动添加到IYours总列表
        /// </summary>
        /// <param name="resource"></param>
        public static void AddResource(Resource resource)
        {
            // A ProductType other than the three listed adds nothing to any list, but LocalStore
            // is still saved.
            switch (resource.ProductData.ProductInfo.ProductType)
            {
                case "主题":
                    SubjectList.AddResource(resource);
                    SubjectList.Save();
                    break;
                case "专题":
                    SpecialList.AddResource(resource);
                    SpecialList.Save();
                    break;
                case "普通":
                    GeneralList.AddResource(resource);
                    GeneralList.Save();
                    break;
            }
            LocalStore.Save();
        }

        /// <summary>
        /// 添加资源至库，并自动添加到IYours总列表
        /// </summary>
        /// <param name="resources"></param>
        public static void AddResource(IEnumerable<Resource> resources)
        {
            // Each resource goes through the single-item overload, so the chosen list and
            // LocalStore are saved once per resource. Three resources mean three LocalStore saves.
            foreach (Resource resource in resources)
            {
                AddResource(resource);
            }
        }

        /// <summary>
        /// 添加文件至库，并自动添加到IYours总列表
        /// </summary>
        /// <param name="items"></param>
        public static void AddResource(IEnumerable<alriZo.ViewModel.Local.Data.Class_File> items)
        {
            // Unlike the other overloads, this one saves neither GeneralList nor LocalStore. The
            // additions stay in memory until some later save.
            GeneralList.AddFiles(items);       
        }

        /// <summary>
        /// 添加文件至库，并自动添加到IYours总列表
        /// </summary>
        /// <param name="item"></param>
        public static void AddResource(alriZo.ViewModel.Local.Data.Class_File item)
        {
            GeneralList.AddFiles(item);
            GeneralList.Save();

            LocalStore.Save();
        }

        /// <summary>
        ///  添加文件至库，并自动添加到IYours总列表
        /// </summary>
        /// <param name="files"></param>
        public static void AddResource(IEnumerable<string> files)
        {
            GeneralList.AddFiles(files);
            GeneralList.Save();

            LocalStore.Save();
        }

        /// <summary>
        ///  添加文件至库，并自动添加到IYours总列表
        /// </summary>
        /// <param name="file"></param>
        public static void AddResource(string file)
        {
            GeneralList.AddFiles(file);
            GeneralList.Save();

            LocalStore.Save();
        }


        /// <summary>
        /// 更新知识资源
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        public static object UpdateResource(Resource resource)
        {
            // Stays null when the type matches none of the cases. The saves below still run.
            object result = null;
            switch (resource.ProductData.ProductInfo.ProductType)
            {
                case "主题":
                    result= SubjectList.UpdateResource(resource);
                    SubjectList.Save();
                    break;
                case "专题":
                    result=SpecialList.UpdateResource(resource);
                    SpecialList.Save();
                    break;
                case "普通":
                    result = GeneralList.UpdateResource(resource);
                    GeneralList.Save();
                    break;
            }
            // UserList and LocalStore are saved whatever the type, after the type-specific list.
            UserList.Save();
            LocalStore.Save();

            return result;
        }

        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        public static bool DeleteResource(string type, long id)
        {
            // An unmatched type deletes nothing. The method still saves UserList and LocalStore
            // and returns true.
            switch (type)
            {
                case "主题":
                    SubjectList.DeleteResource(id);
                    SubjectList.Save();
                    break;
                case "专题":
                    SpecialList.DeleteResource(id);
                    SpecialList.Save();
                    break;
                case "普通":
                    GeneralList.DeleteResource(id);
                    GeneralList.Save();
                    break;
            }
            //需要保存一下，再执行更新数据
            UserList.Save();

            LocalStore.Save();

            return true;
        }


         /// <summary>
        /// 获得该资料或者专题包的EDD信息
        /// </summary>
        /// <param name="ID">资料ID</param>
        /// <returns></returns>
        public static string  GetIDEdition(long ID)
        {
            // Searches the special, subject and general lists in that order, and the first
            // non-empty answer wins. Only string.Empty continues the search, so a null result from
            // a list stops it there.
            string result = string.Empty;
            result = SpecialList.GetResource(ID);
            if (result == string.Empty)
                result = SubjectList.GetResource(ID);
            if (result == string.Empty)
                result = GeneralList.GetResource(ID);

            return result;
        }
        #endregion
    }
}
