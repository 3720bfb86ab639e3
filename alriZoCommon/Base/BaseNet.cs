/*
 * Two network checks: whether any network interface is up, and whether a URL answers a GET within
 * five seconds with status 200 and an HTML content type. Both return false on any exception.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace alriZo.Base
{
    /// <summary>
    /// 网络状态
    /// </summary>
    public static class BaseNet
    {
        /// <summary>
        /// 是否连接网络
        /// </summary>
        /// <returns>T:连接；F:未连接</returns>
        public static bool IsConnect()
        {
            try
            {
                // True only means some interface is connected, not that any remote server can be
                // reached.
                return NetworkInterface.GetIsNetworkAvailable();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 检查远程服务地址是否可用
        /// </summary>
        /// <param name="url">服务地址</param>
        /// <returns>T:返回 200 且为 text/html；F:不可用</returns>
        public static bool RemoteAddressLimit(string url)
        {
            if (url == null || url.Trim() == "")
                return false;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                // The timeout is in milliseconds, and a slower reply throws WebException.
                // Non-success statuses such as 404 also throw inside GetResponse, so both end in
                // the catch as false.
                request.Timeout = 5000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Example: a 200 reply with content type text/html; charset=utf-8 passes,
                    // while a 200 reply with application/json fails.
                    return (response.StatusCode == HttpStatusCode.OK) && response.ContentType != null
                        && response.ContentType.StartsWith("text/html", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
