/*
 * Queues product resource packs for background download or update. Both public Add methods ask the
 * service for product data, parse it into Resource objects, and append one source-data entry per
 * product to the shared Class_BGDLManageObject.ListBGResourcePackSourceData, unless an entry for
 * that product is already there. Each queued product's first common resource is then queued
 * through AddDownLoadPublicResourceTask, which calls back into the Add methods, and
 * OBGDLCreateCauseDirectory is started. The methods report failure by returning false and leaving
 * a message in Class_BGDLManageObject.StrLastException rather than throwing. The field
 * LListNotHaveProductID is reused across calls and cleared before each use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using alriZo.Servers;
using alriZo.ViewModel.Local.Info;

namespace alriZo.ViewModel.Download
{
    /// <summary>
    /// <para>名称     : Class_BGDLResourcePack.</para>
    /// <para>功能     : 下载资源包.</para>
    /// </summary>
    public class Class_BGDLResourcePack
    {
        /// <summary>
        /// <para>名称     : LListNotHaveProductID.</para>
        /// <para>类型     : List(long).</para>
        /// <para>功能     : 不存在的产品ID集合.</para>
        /// </summary>
        private List<long> LListNotHaveProductID = null;
        
        /// <summary>
        /// <para>名称     : Class_BGDLResourcePack.</para>
        /// <para>功能     : 构造.</para>
        /// </summary>
        public Class_BGDLResourcePack()
        {
            // Created once per instance and shared by both Add methods, which clear it before
            // filling it.
            LListNotHaveProductID = new List<long>();
        }
        /// <summary>
        /// <para>名称     : AddDownLoadResourceTask.</para>
        /// <para>功能     : 任务添加下载资源.</para>
        /// </summary>
        /// <returns>bool</returns>
        public bool AddDownLoadResourceTask(Int64[] varLProductIDs, ref List<Int64> varLListSucceedProductID, ref List<Int64> varLListHaveProductID)
        {
            // On return, varLListSucceedProductID has gained the IDs newly queued plus the present
            // IDs whose pack is finished, and varLListHaveProductID holds the present but
            // unfinished IDs. Example: IDs {1,2,3}, with 1 absent, 2 present and finished, 3
            // present and unfinished, gives succeed += {1,2} (1 only if the service returns it and
            // it is not already queued) and have = {3}.
            try
            {
                // listCommonProductID gathers the first common-resource ID of each queued product.
                // Find returns 0 when nothing matches, so with positive IDs each one is added only once.
                List<long> listCommonProductID = new List<long>();
                //	1. 搜索已存在的资源,不存在的添加到Listright
                LListNotHaveProductID.Clear();  // 只留本次的ID，不把上次调用的ID再发给服务
                // Splits the IDs into present ones, appended to varLListHaveProductID, and absent
                // ones, put in LListNotHaveProductID. False here means the existence check itself
                // failed.
                if (!IsDownLoadResouce(varLProductIDs, ref LListNotHaveProductID, ref varLListHaveProductID))
                    return false;
                DataSet dataset = new DataSet();
                bool checkreturn = false;
                // When nothing is absent, no service call is made and only the finish check below
                // runs.
                if (LListNotHaveProductID.Count() > 0)
                {
                    //	2. input Listright to  GetProduct
                    if (!this.ReturnedValueValidation
                        (Class_ServiceFunction.ProductGetByProID(alriZo.Model.Class_User.Nick, alriZo.Model.Class_User.Passwrod, LListNotHaveProductID.ToArray(), ref dataset), ref checkreturn))
                        return false;
                    // ReturnedValueValidation returns false only on an exception. A non-success
                    // service state leaves checkreturn false, which also aborts here, with its
                    // message already in StrLastException.
                    if (!checkreturn)
                        return false;
                    List<Resource> list = Resource.ParseDataset(dataset);

                    for (int i = 0; i < list.Count(); i++)
                    {
                        // Skips a product already in the shared queue, matched by pack ID or by
                        // the same ProductData reference. A skipped product is not added to the
                        // succeed list either.
                        IEnumerable<Class_BGResourcePackSourceData> q =
                            Class_BGDLManageObject.ListBGResourcePackSourceData.Where<Class_BGResourcePackSourceData>
                            (DownLoadSourceData_Resource => DownLoadSourceData_Resource.LResourcePackId == list[i].ProductData.ProductInfo.ProductID || DownLoadSourceData_Resource.ProductData == list[i].ProductData);
                        if (q.Count() > 0)
                            continue;

                        if (!AddDwonLoadSourceDataResource(list[i]))
                            return false;


                        // Only the first entry of ProCommonID is queued as the product's common
                        // resource.
                        if (list[i].ProductData.ProCommonID.Count() > 0)
                        {
                            if (listCommonProductID.Find(item => item == list[i].ProductData.ProCommonID[0].ProID) <= 0)
                                listCommonProductID.Add(list[i].ProductData.ProCommonID[0].ProID);
                        }
                        //Add Current Product to Succeed List
                        varLListSucceedProductID.Add(list[i].ProductData.ProductInfo.ProductID);
                    }
                    // The common IDs go through AddDownLoadPublicResourceTask as downloads. L2 and
                    // L3 are local, so the common IDs never reach the caller's lists.
                    if (listCommonProductID.Count() > 0)
                    {
                        List<Int64> L2 = new List<Int64>();
                        List<Int64> L3 = new List<Int64>();
                        if (!AddDownLoadPublicResourceTask(listCommonProductID, ref L2, ref L3, false))
                            return false;
                    }
                    // Started once, after every entry of this call has been added.
                    Class_BGDLManageObject.OBGDLCreateCauseDirectory.WorkingStart();
                }

                //Confirm the Resource Has been Download completely
                List<Int64> listUnfinishedProductID = new List<Int64>();
                bool Bcontains;
                // Each present ID is checked for a finished pack. Bcontains is reset each pass and
                // the check's return value is not read, so an ID whose check fails counts as
                // unfinished.
                foreach (Int64 ls in varLListHaveProductID)
                {
                    Bcontains = false;
                    Class_BGDLManage.ExistsResourcePackFinishId(ls.ToString(), ref Bcontains);
                    if (Bcontains)
                        varLListSucceedProductID.Add(ls);
                    else
                        listUnfinishedProductID.Add(ls);
                }
                // Clear empties the caller's original list object, and the ref assignment then
                // points the caller's variable at the unfinished IDs.
                varLListHaveProductID.Clear();
                varLListHaveProductID = listUnfinishedProductID;

            }
            catch (Exception e)
            {
                // The full exception text, stack trace included, becomes the message the caller
                // reads.
                Class_BGDLManageObject.StrLastException = e.ToString();
                return false;
            }
            return true;
        }
        /// <summary>
        /// <para>名称     : AddUpdateResourceTask.</para>
        /// <para>功能     : 任务添加更新资源.</para>
        /// </summary>
        /// <returns>bool</returns>
        public bool AddUpdateResourceTask(Int64[] varLProductIDs, ref List<long> varLListSucceedProductID, ref List<long> varLListHaveProductID)
        {
            // All given IDs are fetched from the service with no pre-filter. Each product is then
            // checked against the Edition the service reports: products present at that edition go
            // to varLListHaveProductID, and the rest are queued and added to
            // varLListSucceedProductID. There is no finish check here.
            try
            {
                List<long> listCommonProductID = new List<long>();
                DataSet dataset = new DataSet();
                bool checkreturn = false;


                //	Input  ResourcePackID to Get Product  and   get Propid
                if (!this.ReturnedValueValidation
                   (Class_ServiceFunction.ProductGetByProID(alriZo.Model.Class_User.Nick, alriZo.Model.Class_User.Passwrod, varLProductIDs.ToArray(), ref dataset), ref checkreturn))
                    return false;
                if (!checkreturn)
                    return false;
                List<Resource> list = Resource.ParseDataset(dataset);


                for (int i = 0; i < list.Count(); i++)
                {
                    // Cleared per product, so the count below reflects only the current product.
                    LListNotHaveProductID.Clear();
                    if (!this.IsUpdateResouce
                        (list[i].ProductData.ProductInfo.ProductID, list[i].ProductData.ProductInfo.Edition, ref LListNotHaveProductID, ref varLListHaveProductID))
                        return false;
                    if (LListNotHaveProductID.Count() > 0)
                    {
                        // Same duplicate check as in the download path, by pack ID or ProductData
                        // reference.
                        IEnumerable<Class_BGResourcePackSourceData> q =
                            Class_BGDLManageObject.ListBGResourcePackSourceData.Where<Class_BGResourcePackSourceData>
                            (DownLoadSourceData_Resource => DownLoadSourceData_Resource.LResourcePackId == list[i].ProductData.ProductInfo.ProductID || DownLoadSourceData_Resource.ProductData == list[i].ProductData);
                        if (q.Count() > 0)
                            continue;


                        if (!AddDwonLoadSourceDataResource(list[i]))
                            return false;


                        // Common resources are queued as downloads (the false flag), not as
                        // updates.
                        if (list[i].ProductData.ProCommonID.Count() > 0)
                        {
                            if (listCommonProductID.Find(item => item == list[i].ProductData.ProCommonID[0].ProID) <= 0)
                                listCommonProductID.Add(list[i].ProductData.ProCommonID[0].ProID);
                        }
                        //Add Current Product to Succeed List
                        varLListSucceedProductID.Add(list[i].ProductData.ProductInfo.ProductID);
                    }
                }
                if (listCommonProductID.Count() > 0)
                {
                    List<Int64> L2 = new List<Int64>();
                    List<Int64> L3 = new List<Int64>();
                    if (!AddDownLoadPublicResourceTask(listCommonProductID, ref L2, ref L3, false))
                        return false;
                }
                // Unlike the download path, this start runs even when no product was queued.
                Class_BGDLManageObject.OBGDLCreateCauseDirectory.WorkingStart();
            }

            catch (Exception e)
            {
                Class_BGDLManageObject.StrLastException = e.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// <para>名称     : ReturnedValueValidation.</para>
        /// </summary>
        /// <returns>bool</returns>
        private bool ReturnedValueValidation(Class_ServiceEnum.WebState varIValue,ref bool varBReturn)
        {
            // Maps a service state to a readable message in StrLastException. Only DBOpSucceed
            // sets varBReturn to true. Other states, including any not listed, leave it as passed
            // in, so callers pass false. The return value reports only whether this mapping threw.
            try
            {
                switch (varIValue)
                {
                    case Class_ServiceEnum.WebState.Nopower:
                        Class_BGDLManageObject.StrLastException = "没有权限！";
                        break;
                    case Class_ServiceEnum.WebState.Unexpected:
                        Class_BGDLManageObject.StrLastException = "未知错误！";
                        break;
                    case Class_ServiceEnum.WebState.Nodata:
                        Class_BGDLManageObject.StrLastException = "数据不存在！";
                        break;
                    case Class_ServiceEnum.WebState.Repeat:
                        Class_BGDLManageObject.StrLastException = "数据重复！";
                        break;
                    case Class_ServiceEnum.WebState.UploadFail:
                        Class_BGDLManageObject.StrLastException = "上传失败！";
                        break;
                    case Class_ServiceEnum.WebState.ActionFail:
                        Class_BGDLManageObject.StrLastException = "格式解析失败！";
                        break;
                    case Class_ServiceEnum.WebState.WCFfail:
                        Class_BGDLManageObject.StrLastException = "数据库执行失败！";
                        break;
                    case Class_ServiceEnum.WebState.SQLfail:
                        Class_BGDLManageObject.StrLastException = "数据服务器执行失败！";
                        break;
                    case Class_ServiceEnum.WebState.UserCheckfail:
                        Class_BGDLManageObject.StrLastException = "用户认证失败！";
                        break;
                    case Class_ServiceEnum.WebState.DBOpSucceed:
                        Class_BGDLManageObject.StrLastException = "成功。";
                        varBReturn = true;
                        break;
                }
            }
            catch (Exception e)
            {
                Class_BGDLManageObject.StrLastException = e.ToString();
                return false;
            }
            return true;
        }
        private bool AddDownLoadPublicResourceTask(List<Int64> varListProductID, ref List<Int64> varLListSucceedProductID, ref List<long> varLListHaveProductID, bool varBUpdate)
        {
            try
            {
                // Drops IDs that already have an entry in the shared queue, matched by pack ID
                // only. The removal changes the list the caller passed in.
                for (int i = 0; i < varListProductID.Count(); i++)
                {
                    IEnumerable<Class_BGResourcePackSourceData> q =
                            Class_BGDLManageObject.ListBGResourcePackSourceData.Where<Class_BGResourcePackSourceData>
                            (DownLoadSourceData_Resource => DownLoadSourceData_Resource.LResourcePackId == varListProductID[i]);
                    if (q.Count() > 0)
                        varListProductID.Remove(varListProductID[i]);
                }

                if (varListProductID.Count() > 0)
                {
                    // The remaining IDs are forwarded as an update or a download, depending on
                    // varBUpdate.
                    if (varBUpdate)
                        this.AddUpdateResourceTask(varListProductID.ToArray(), ref varLListSucceedProductID, ref varLListHaveProductID);
                    else
                        this.AddDownLoadResourceTask(varListProductID.ToArray(), ref varLListSucceedProductID, ref varLListHaveProductID);
                }
            }
            catch
            {
                Class_BGDLManageObject.StrLastException = ("下载资源，添加下载公共资源任务失败！");
                return false;
            }            
            return true;
        }
        private bool AddDwonLoadSourceDataResource(Resource varOResource)
        {
            try
            {
                // The entry copies the product's ID, node and data from the parsed Resource.
                Class_BGResourcePackSourceData oSourceData = new Class_BGResourcePackSourceData();
                oSourceData.LResourcePackId = varOResource.ProductData.ProductInfo.ProductID;
                oSourceData.ProductNode = varOResource.ProductNode;
                oSourceData.ProductData = varOResource.ProductData;
                // The add is made under a lock on the list object itself.
                lock (Class_BGDLManageObject.ListBGResourcePackSourceData)
                {
                    Class_BGDLManageObject.ListBGResourcePackSourceData.Add(oSourceData);
                }
            }
            catch
            {
                Class_BGDLManageObject.StrLastException = ("下载资源，原始数据添加失败！");
                return false;
            }
            return true;
        }
        private bool IsDownLoadResouce(Int64[] varLProductIDs,ref List<Int64> varLListNotHaveProductID, ref List<Int64> varLListHaveProductID)
        {
            //	1. 搜索已存在的资源,不存在的添加到Listright
            try
            {
                // For example, IDs {5,6} with only 6 present leave 6 in the have list and 5 in the
                // not-have list.
                for (int i = 0; i < varLProductIDs.Length; i++)
                {
                    bool checkreturn = false;
                    // A failed existence check aborts the whole filter, leaving both lists partly
                    // filled.
                    if (!Class_BGDLManage.ExistsResourcePackId(varLProductIDs[i].ToString(), ref checkreturn))
                        return false;
                    if (checkreturn)
                    {
                        varLListHaveProductID.Add(varLProductIDs[i]);
                        continue;
                    }
                    varLListNotHaveProductID.Add(varLProductIDs[i]);
                }
            }
            catch
            {
                Class_BGDLManageObject.StrLastException = ("下载资源，资源过虑失败！");
                return false;
            }            
            return true;
        }
        private bool IsUpdateResouce(Int64 varLProductId, string varStrProductVersion,ref List<Int64> varLListNotHaveProductID, ref List<Int64> varLListHaveProductID)
        {
            try
            {

                bool checkreturn = false;
                // This overload also takes the version, so a pack present at another edition lands
                // in varLListNotHaveProductID and is queued as an update.
                if (!Class_BGDLManage.ExistsResourcePackId(varLProductId.ToString(), varStrProductVersion, ref checkreturn))
                    return false;
                if (checkreturn)
                    varLListHaveProductID.Add(varLProductId);
                else
                    varLListNotHaveProductID.Add(varLProductId);

            }
            catch
            {
                Class_BGDLManageObject.StrLastException = ("下载资源，资源过虑失败！");
                return false;
            }
            return true;
        }
    }
}
