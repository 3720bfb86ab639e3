// 替身（stand-in）：代替 COM 互操作程序集 mshtml（IE 的 HTML 文档接口），只含 UcShop 用到的成员。
// 只是普通接口：能编译，但 Windows 上 WebBrowser 的文档对象不是它们的实现，转换时会失败；要用真实功能须换回真正的互操作程序集。

namespace mshtml
{
    /// <summary>
    /// HTML 文档
    /// </summary>
    public interface IHTMLDocument2
    {
        /// <summary>文档所在的窗口</summary>
        IHTMLWindow2 parentWindow { get; }
    }

    /// <summary>
    /// HTML 窗口
    /// </summary>
    public interface IHTMLWindow2
    {
        /// <summary>在窗口中执行脚本</summary>
        object execScript(string code, string language);
    }
}
