namespace alriZo.Common.Enums
{
    /// <summary>
    /// 资源状态枚举（同一含义的不同写法取同一个值）
    /// </summary>
    public class ItemStateEnum
    {
        /// <summary>
        /// 资源状态
        /// </summary>
        public enum ItemState
        {
            /// <summary>
            /// 正常
            /// </summary>
            Normal,
            /// <summary>
            /// 初始化
            /// </summary>
            Init,
            Initialized = Init,
            /// <summary>
            /// 禁止
            /// </summary>
            Prohibit,
            /// <summary>
            /// 停用
            /// </summary>
            Disable,
            /// <summary>
            /// 处理
            /// </summary>
            Deal,
            /// <summary>
            /// 下载
            /// </summary>
            Download,
            Downloadding = Download,
            DOWNLOADING = Download,
            Downloading = Download,
            /// <summary>
            /// 更新
            /// </summary>
            Update,
            UpDating = Update,
            /// <summary>
            /// 删除
            /// </summary>
            Delete,
            Deleting = Delete,
            /// <summary>
            /// 无状态
            /// </summary>
            NONE,
            /// <summary>
            /// 需要更新
            /// </summary>
            NEED_UPDATE,
            /// <summary>
            /// 可查看
            /// </summary>
            Viewable,
            /// <summary>
            /// 未检查
            /// </summary>
            NonCheck,
            /// <summary>
            /// 无效
            /// </summary>
            Invalid,
            /// <summary>
            /// 错误
            /// </summary>
            Error,
            /// <summary>
            /// 已校验
            /// </summary>
            Verified,
            /// <summary>
            /// 已下载
            /// </summary>
            Downloaded,
            /// <summary>
            /// 已加载
            /// </summary>
            Loaded,
            /// <summary>
            /// 未加载
            /// </summary>
            NoLoad
        }
    }
}
