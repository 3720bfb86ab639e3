namespace alriZo.ViewModel.Class_WebBrowserManage
{
    /// <summary>
    /// 资源商店浏览器的导航状态，由 UcShop 设置，PgShop 的后退、前进按钮读取
    /// </summary>
    public static class WebBrowserManageControl
    {
        /// <summary>
        /// 可以后退
        /// </summary>
        public static bool BGoBack = false;

        /// <summary>
        /// 可以前进
        /// </summary>
        public static bool BGoForward = false;

        /// <summary>
        /// 浏览器已建立，可以刷新
        /// </summary>
        public static bool BRefresh = false;

        /// <summary>
        /// 当前显示的是错误页
        /// </summary>
        public static bool BWebException = false;

        /// <summary>
        /// 最后一个正常显示的网页地址
        /// </summary>
        public static string StrCurrentUrl = string.Empty;
    }
}
