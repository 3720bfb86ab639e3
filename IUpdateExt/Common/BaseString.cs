/*
 * Checks an object for null or for a ToString result equal to "".
 */
namespace IUpdateExt.Common
{
    public class BaseString
    {
        /// <summary>
        /// 转换为该类型并是否为空字符串
        /// </summary>
        /// <param name="o">检测对像</param>
        /// <returns>不为空字符串时返回 true</returns>
        public bool IsNotNullOrEmpty(object o)
        {
            // Whitespace-only text still counts as not empty.
            if (o == null || o.ToString() == "")
                return false;
            return true;
        }
    }
}
