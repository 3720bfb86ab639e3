namespace IUpdateExt
{
    /// <summary>
    /// 升级程序运行期间共用的值
    /// </summary>
    public class ClassConst
    {
        /// <summary>
        /// 服务器 update.xml 中 need 节点的值，读取前为空字符串
        /// </summary>
        public static string clientneed = "";
    }
}
