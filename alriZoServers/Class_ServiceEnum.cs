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

            // 下载队列（Class_BGDLResourcePack）使用的名称
            /// <summary>
            /// 操作成功
            /// </summary>
            DBOpSucceed = Success,
            UserCheckfail = AuthFailed,
            SQLfail = WSFailed,
            WCFfail = DBFailed,
            ActionFail = ParseFailed,
            UploadFail = UploadFailed,
            Repeat = ItemExist,
            Nodata = NotFound,
            Unexpected = UNError,
            Nopower = NoRight,

            // 登录（winUserLogin）使用的名称
            AccPassWordIncorrect = AuthFailed,
            ServiceFailer = WSFailed,
            OperateSQLServerFailer = DBFailed,
            ReturnModel = ParseFailed,
            DataExists = ItemExist,
            NoData = NotFound,
            Unknown = UNError,
            AccInvalid = NoRight,

            // 修改密码（winPasswordEdit）使用的名称
            ParamInvalid = AuthFailed,
            ServiceFailed = WSFailed,
            DbFailed = DBFailed,
            EmptyNick = NotFound,
            UnKown = UNError,
            /// <summary>
            /// 未收集
            /// </summary>
            UnCollection = 10,
            /// <summary>
            /// 超过最大连接数
            /// </summary>
            MaxLink = 11,
            /// <summary>
            /// 参数为空
            /// </summary>
            ParamEmpty = 12,
        }
    }
}
