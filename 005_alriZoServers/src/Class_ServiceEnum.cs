namespace alriZo.Servers
{
    /// <summary>
    /// 服务相关枚举
    /// </summary>
    public class Class_ServiceEnum
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Class_ServiceEnum()
        {
        }

        /// <summary>
        /// 远程调用Webservice状态枚举
        /// </summary>
        public enum WebState
        {
            /// <summary>
            /// 成功
            /// </summary>
            Success = 0,
            /// <summary>
            /// 验证失败,
            /// </summary>
            AuthFailed = -1,
            /// <summary>
            /// 远程调用异常
            /// </summary>
            WSFailed = -2,
            /// <summary>
            /// 数据库异常
            /// </summary>
            DBFailed = -3,
            /// <summary>
            /// 界面文件解析失败
            /// </summary>
            ParseFailed = -4,
            /// <summary>
            /// 上传失败
            /// </summary>
            UploadFailed = -5,
            /// <summary>
            /// 记录存在(专门用于登录)
            /// </summary>
            ItemExist = -6,
            /// <summary>
            /// 记录不存在(专门用于登录)
            /// </summary>
            NotFound = -7,
            /// <summary>
            /// 未知异常,
            /// </summary>
            UNError = -8,
            /// <summary>
            /// 无权限      
            /// </summary>
            NoRight = -9,
            /// <summary>
            /// 服务器异常
            /// </summary>
            ServerError = -10,
            /// <summary>
            /// 不支持用户
            /// </summary>
            DefaultUser = 7,
            /// <summary>
            /// 普通用户
            /// </summary>
            NormalUser = 8,
            /// <summary>
            /// 管理员用户
            /// </summary>
            SuperUser = 9,
        }
    }
}
