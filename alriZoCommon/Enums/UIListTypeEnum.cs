namespace alriZo.Common.Enums
{
    /// <summary>
    /// 界面列表类型枚举（同一含义的不同写法取同一个值）
    /// </summary>
    public class UIListTypeEnum
    {
        /// <summary>
        /// 列表与页面类型
        /// </summary>
        public enum UIType
        {
            Unknown,
            /// <summary>
            /// 商城列表
            /// </summary>
            StoreList,
            /// <summary>
            /// 本地索引列表
            /// </summary>
            LocalIndex,
            Local = LocalIndex,
            /// <summary>
            /// 用户文件列表
            /// </summary>
            FILE,
            /// <summary>
            /// 专题列表
            /// </summary>
            SpecialUI,
            StateFile = SpecialUI,
            /// <summary>
            /// 综合页面
            /// </summary>
            General,
            /// <summary>
            /// 首页
            /// </summary>
            Home,
            /// <summary>
            /// 专题页面
            /// </summary>
            Special,
            /// <summary>
            /// 用户列表页面
            /// </summary>
            ListUser
        }
    }
}
