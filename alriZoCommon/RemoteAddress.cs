namespace alriZo.Common
{
    /// <summary>
    /// 远程服务地址
    /// </summary>
    public static class RemoteAddress
    {
        /// <summary>
        /// 取得数据服务地址，未设置时返回空字符串
        /// </summary>
        /// <returns>服务地址</returns>
        public static string GetDServiceAddKey()
        {
            return Paths.WebServersRemoteAddress ?? "";
        }
    }
}
