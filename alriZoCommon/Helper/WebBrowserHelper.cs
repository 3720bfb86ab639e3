namespace alriZo.Common.Helper
{
    /// <summary>
    /// 浏览器辅助对象：WebHelperRegistery 附加属性 HelperInstance 的值类型
    /// </summary>
    public class WebBrowserHelper
    {
    }
}
