namespace alriZo.Common.Enums
{
    /// <summary>
    /// 文件来源枚举
    /// </summary>
    public class FileSourceEnum
    {
        /// <summary>
        /// 文件来源
        /// </summary>
        public enum FileSource
        {
            /// <summary>
            /// 本地系统文件
            /// </summary>
            SYSTEM_FILE,
            /// <summary>
            /// 商品
            /// </summary>
            PRODUCT,
            /// <summary>
            /// 下载的资源（本地资源）
            /// </summary>
            AWEATHER_COM,
            LocalResource = AWEATHER_COM,
            /// <summary>
            /// 网络资源
            /// </summary>
            WebResource,
            /// <summary>
            /// 我的
            /// </summary>
            mine,
            /// <summary>
            /// 共享
            /// </summary>
            shre,
            /// <summary>
            /// 其他
            /// </summary>
            other
        }
    }
}
