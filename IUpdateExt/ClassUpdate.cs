using IUpdateExt.Common;

namespace IUpdateExt
{
    /// <summary>
    /// 检查客户端是否需要更新
    /// </summary>
    public class ClassUpdate
    {
        ClassCompare clsCompare = new ClassCompare();

        /// <summary>
        /// 服务器上有版本不同的文件时返回 true；服务器无法访问时抛出异常
        /// </summary>
        /// <returns></returns>
        public bool CheckUpdateClient()
        {
            return Base_Collection.IsCountAboveZero(clsCompare.UpdateListFile());
        }
    }
}
