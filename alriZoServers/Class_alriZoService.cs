/*
 * Holds one proxy instance for the whole process and shares it through a read-only property. Every
 * service call in Class_ServiceFunction goes through that property.
 */
namespace alriZo.Servers
{
    /// <summary>
    /// 数据服务相关
    /// </summary>
    public static class Class_alriZoService
    {
        //私有的数据层访问服务
        private static alriZo.Servers.iYourService.alriZo_Service iyourService =
            new alriZo.Servers.iYourService.alriZo_Service();
        /// <summary>
        /// 访问服务Iyours服务
        /// </summary>
        public static alriZo.Servers.iYourService.alriZo_Service alriZoService
        {
            get
            {
                // The proxy constructor sets a non-blank default address, and SetWebUrl only
                // assigns non-blank ones.
                string currentUrl = iyourService.Url;
                // A blank address throws, and callers in Class_ServiceFunction turn that into
                // WSFailed.
                if (currentUrl.Trim() == "")
                    throw new System.Exception("服务地址IP错误！");

                if (!iyourService.Url.Equals(currentUrl, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    iyourService.Url = currentUrl;
                }

                return iyourService;
            }
        }
    }
}
