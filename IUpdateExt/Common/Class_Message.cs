using System.Windows;

namespace IUpdateExt.Common
{
    /// <summary>
    /// 消息框按钮类型
    /// </summary>
    public enum MsgBtn
    {
        Ok,
        OkCancel
    }

    /// <summary>
    /// 消息框结果
    /// </summary>
    public enum MsgResult
    {
        Ok,
        Cancel
    }

    /// <summary>
    /// 升级程序的信息提示框类
    /// </summary>
    public static class Class_Message
    {
        /// <summary>
        /// 显示只有「确定」按钮的消息框
        /// </summary>
        /// <param name="varmessage">显示的消息</param>
        /// <returns>返回消息框的结果</returns>
        public static MsgResult ShowDialog(string varmessage)
        {
            return ShowDialog(varmessage, MsgBtn.Ok);
        }

        /// <summary>
        /// 显示指定按钮的消息框
        /// </summary>
        /// <param name="varmessage">显示的消息</param>
        /// <param name="varmsgbtn">显示的按钮类型</param>
        /// <returns>点击「确定」时返回 MsgResult.Ok，否则返回 MsgResult.Cancel</returns>
        public static MsgResult ShowDialog(string varmessage, MsgBtn varmsgbtn)
        {
            MessageBoxButton _button = varmsgbtn == MsgBtn.OkCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            if (MessageBox.Show(varmessage, "在线升级", _button) == MessageBoxResult.OK)
                return MsgResult.Ok;
            return MsgResult.Cancel;
        }
    }
}
