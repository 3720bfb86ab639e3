/*
 * Provides one static entry point for every call to the remote data service. SetWebUrl stores the
 * server address in _url and on the shared proxy from Class_alriZoService, so it should run before
 * any other method. Each public method follows the same steps: check the network through BaseNet
 * using _url, refuse the "default" account, call the proxy, and cast the proxy's integer reply to
 * WebState. Any exception from the call becomes WSFailed. Methods that fetch data then decompress
 * the returned bytes into the caller's DataSet through ProcessData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using alriZo.Base;
using alriZo.Data;

namespace alriZo.Servers
{
    /// <summary>
    /// 服务方法
    /// </summary>
    public static class Class_ServiceFunction
    {
        //服务器地址
        private static string _url;
        /// <summary>
        /// 设置服务器地址
        /// </summary>
        public static void SetWebUrl(string url)
        {
            // A null, empty or whitespace-only address such as "  " is ignored and the previous
            // address stays in force, so _url and the proxy never go out of step.
            if (url != null && url.Trim() != "")
            {
                _url = url;
                // The getter hands back the single shared proxy, so the new address applies to
                // every later call from every method here.
                Class_alriZoService.alriZoService.Url = url;
            }
        }


        /// <summary>
        /// 将返回的字节数组解压为数据集
        /// </summary>
        private static DataSet ConvertByteToDataSet(byte[] data)
        {
            DataSet dataSet = null;
            // A null or zero-length reply skips decompression and yields null. A Success reply
            // with 0 bytes therefore leaves the caller's DataSet set to null.
            if (data != null && data.Length > 0)
            {
                dataSet = ProcessData.DecompressDataSet(data);
            }
            return dataSet;
        }

        /// <summary>
        /// 检测网络连通
        /// </summary>
        private static bool CheckServiceServerStatus()
        {
            // Both checks must pass, and && skips RemoteAddressLimit when IsConnect is false. _url
            // is null until SetWebUrl accepts an address.
            return BaseNet.IsConnect() && BaseNet.RemoteAddressLimit(_url);
        }

        /// <summary>
        /// 客户端登录
        /// </summary>
        /// <param name="userID">编号</param>
        /// <param name="passWord">密码</param>
        /// <param name="dataSet">数据</param>
        /// <returns>成功失败</returns>
        public static Class_ServiceEnum.WebState UserLogin(string userID, string passWord, ref DataSet dataSet)
        {
            // Runs before everything else, so when the network is down the method returns
            // ServerError (-10) without touching the proxy or the caller's DataSet.
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            // The comparison ignores case under the current culture, so "Default" or "DEFAULT"
            // also returns DefaultUser (7), a positive code unlike the failures. A null userID
            // throws here, outside the try, so the exception reaches the caller.
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            byte[] dataByte = new byte[0];
            try
            {
                // Any integer the server returns is cast straight to WebState. A code with no
                // named member still comes back as its number.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.User_Login(userID, passWord, out dataByte);
                // The DataSet is replaced only on Success, so any other code leaves the caller's
                // DataSet as it was. Decompression runs inside the same try as the call, so a
                // decompression error here reports WSFailed, not ParseFailed.
                if (result == Class_ServiceEnum.WebState.Success)
                    dataSet = ConvertByteToDataSet(dataByte);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            return result;
        }

        /// <summary>
        /// 修改用户密码
        /// </summary>
        public static Class_ServiceEnum.WebState UserModifyPassword(string userID, string passWord,
            string newPassword)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            try
            {
                // Returns only the server's status code; no data comes back for a password change.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.User_ModifyPassword(userID, passWord, newPassword);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            return result;
        }
        /// <summary>
        /// 下载指定ID的产品
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="passWord">密码</param>
        /// <param name="proIDs">产品ID</param>
        /// <param name="dataSet">产品信息</param>
        /// <returns></returns>
        public static Class_ServiceEnum.WebState ProductGetByProID(string userID, string passWord, long[] proIDs, ref DataSet dataSet)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            byte[] dataByte = new byte[0];
            try
            {
                // A transport or SOAP error caught here gives WSFailed (-2), and the next block
                // then skips decompression because the result is no longer Success.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.Product_GetByProID(userID, passWord, proIDs, out dataByte);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            // This is a separate try, so a decompression failure after a successful call reports
            // ParseFailed (-4) and stays distinct from a failed call.
            try
            {
                if (result == Class_ServiceEnum.WebState.Success)
                    dataSet = ConvertByteToDataSet(dataByte);
            }
            catch { result = Class_ServiceEnum.WebState.ParseFailed; }
            return result;
        }

        /// <summary>
        /// 下载产品信息
        /// </summary>
        public static Class_ServiceEnum.WebState ProductGetByTypeClassSeason(string userID, string passWord,
            long varLType, long varLClass, long varLSeason, ref DataSet dataSet)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            byte[] dataByte = new byte[0];
            try
            {
                // The three long filters are passed through unchanged in this order: type, class,
                // season.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.Product_GetByTypeClassSeason(userID, passWord, varLType, varLClass, varLSeason, out dataByte);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            // Follows the same split as ProductGetByProID: WSFailed for the call and ParseFailed
            // for decompression, with the DataSet written only on Success.
            try
            {
                if (result == Class_ServiceEnum.WebState.Success)
                    dataSet = ConvertByteToDataSet(dataByte);
            }
            catch { result = Class_ServiceEnum.WebState.ParseFailed; }
            return result;
        }

        /// <summary>
        /// 根据课程ID获取产品信息
        /// </summary>
        public static Class_ServiceEnum.WebState CourseGetByUserID(string userID, string passWord,
            long courseID, ref DataSet dataSet)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            byte[] dataByte = new byte[0];
            try
            {
                // courseID goes to the service as the only filter besides the credentials.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.Course_GetByUserID(userID, passWord, courseID, out dataByte);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            try
            {
                // A Success reply with an empty byte array sets the caller's DataSet to null, not
                // to an empty DataSet.
                if (result == Class_ServiceEnum.WebState.Success)
                    dataSet = ConvertByteToDataSet(dataByte);
            }
            catch { result = Class_ServiceEnum.WebState.ParseFailed; }
            return result;
        }

        /// <summary>
        /// 获取相应产品版本
        /// </summary>
        public static Class_ServiceEnum.WebState ProductGetNewEdition(string userID, string passWord,
            ref long[] proIDs, string[] varObProEdition)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            byte[] dataByte = new byte[0];
            try
            {
                // proIDs is passed to the proxy by ref: the service receives the caller's ids and, on
                // return, the array holds the ids whose edition differs. If the call throws, the
                // caller's array stays unchanged.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.Product_GetNewEdition(
                    userID, passWord, ref proIDs, varObProEdition);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            // No DataSet is involved; the only result besides the status is whatever the proxy
            // wrote back into proIDs.
            return result;
        }

        /// <summary>
        /// 更新下载次数
        /// </summary>
        public static Class_ServiceEnum.WebState ProductDownloadUpload(string userID, string passWord,
            string[] varSProInfos)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            try
            {
                // The string array is forwarded as-is. Its format is decided by the caller and the
                // service.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.ProductDownload_Upload(userID, passWord,
                    varSProInfos);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            return result;
        }


        /// <summary>
        /// 上传错误日志
        /// </summary>
        public static Class_ServiceEnum.WebState ExceptionUpload(string userID, string passWord, string exception)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            try
            {
                // Sends one error text per call. ExceptionListUpload sends many texts in one
                // request.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.Exception_Upload(userID, passWord, exception);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            return result;
        }

        /// <summary>
        /// 上传错误日志
        /// </summary>
        public static Class_ServiceEnum.WebState ExceptionListUpload(string userID, string passWord, List<string> listException)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            try
            {
                // ToArray runs inside the try, so a null list throws there and comes back as
                // WSFailed instead of escaping to the caller.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.ExceptionList_Upload(userID, passWord, listException.ToArray());
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            return result;
        }

        /// <summary>
        /// 上传用户行为
        /// </summary>
        public static Class_ServiceEnum.WebState BehaviorUpload(string userID, string passWord, string behavior)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            try
            {
                // Sends one behavior record per call. BehaviorListUpload batches many records.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.Behavior_Upload(userID, passWord, behavior);
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            return result;
        }

        /// <summary>
        /// 上传用户行为
        /// </summary>
        public static Class_ServiceEnum.WebState BehaviorListUpload(string userID, string passWord, List<string> listBehavior)
        {
            if (!CheckServiceServerStatus()) return Class_ServiceEnum.WebState.ServerError;
            if (userID.Equals("default", StringComparison.CurrentCultureIgnoreCase)) return Class_ServiceEnum.WebState.DefaultUser;
            Class_ServiceEnum.WebState result = Class_ServiceEnum.WebState.UNError;
            try
            {
                // As in ExceptionListUpload, a null list is reported as WSFailed because ToArray
                // is inside the try.
                result = (Class_ServiceEnum.WebState)Class_alriZoService.alriZoService.BehaviorList_Upload(userID, passWord, listBehavior.ToArray());
            }
            catch { result = Class_ServiceEnum.WebState.WSFailed; }
            return result;
        }
    }
}
