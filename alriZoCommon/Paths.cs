namespace alriZo.Common
{
    /// <summary>
    /// 运行时使用的路径与远程地址（启动时由设置填入）
    /// </summary>
    public static class Paths
    {
        /// <summary>
        /// 数据目录
        /// </summary>
        public static string DataFolder { get; set; }
        /// <summary>
        /// 用户信息文件（加密）
        /// </summary>
        public static string UserInfoFile { get; set; }
        /// <summary>
        /// 启动更新程序的配置文件
        /// </summary>
        public static string updatePath { get; set; }
        /// <summary>
        /// 行为分析文件
        /// </summary>
        public static string behaviorPath { get; set; }
        /// <summary>
        /// 异常文件
        /// </summary>
        public static string exceptionPath { get; set; }
        /// <summary>
        /// 附件缓存目录
        /// </summary>
        public static string filePathTemp { get; set; }
        /// <summary>
        /// 授权文件
        /// </summary>
        public static string UserEmpowerFile { get; set; }
        /// <summary>
        /// Office组件路径
        /// </summary>
        public static string AppDataFolder { get; set; }
        /// <summary>
        /// 商城地址
        /// </summary>
        public static string WebstoreRemoteAddress { get; set; }
        /// <summary>
        /// 服务地址
        /// </summary>
        public static string WebServersRemoteAddress { get; set; }
        /// <summary>
        /// 数据保存目录
        /// </summary>
        public static string DataSaveFolder { get; set; }
    }
}
