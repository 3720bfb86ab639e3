/*
 * Shows a message window and returns a result. The three ShowDialog overloads differ only in which
 * winMessage constructor they call, with the text alone, with a button type, or with a title and a
 * button type. Each call creates a new window, shows it, and then returns the shared static
 * ResultDefault.
 */
using alriZo.Common.Enums;
using alriZo.WindowUI;

namespace alriZo.Common
{
    #region 消息通知，控制台互动等
    /// <summary>
    /// 信息提示框类
    /// 请根据引用包的不同在顶层添加　using System.Windows;
    /// </summary>
    public class Class_Message
    {
        #region 根基
        /// <summary>
        /// 默认的「OK/确定」按钮被激活  
        /// </summary>
        public static CustomMsgEnum.MsgResult ResultDefault =
                                    CustomMsgEnum.MsgResult.OK;
        #endregion
        #region 重载多个ShowDialog弹窗方法

        /// <summary>
        /// 显示当前的消息框，仅一个参数
        /// </summary>
        /// <param name="varmessage">显示的消息</param>
        /// <returns>返回消息框的结果</returns>
        public static CustomMsgEnum.MsgResult ShowDialog(string varmessage)
        {
            winMessage msgwin = new winMessage(varmessage);
            msgwin.ShowDialog();
            // The result is whatever ResultDefault holds after msgwin.ShowDialog() returns. No
            // value is read from msgwin itself. Because the field is public and static, any code
            // that assigns it decides what every overload returns.
            return ResultDefault;
        }

        /// <summary>
        /// 显示当前的消息框，仅两个参数
        /// </summary>
        /// <param name="varmessage">显示的消息</param>
        /// <param name="varmsgbtn">显示的按钮类型</param>
        /// <returns></returns>
        public static CustomMsgEnum.MsgResult ShowDialog(string varmessage,
                                        CustomMsgEnum.MsgBtn varmsgbtn)
        {
            // Same flow as the one-argument overload; varmsgbtn only reaches the window
            // constructor and plays no part in the returned value.
            winMessage msgwin = new winMessage(varmessage, varmsgbtn);
            msgwin.ShowDialog();
            return ResultDefault;
        }

        /// <summary>
        /// 显示当前的消息框，三个参数
        /// </summary>
        /// <param name="varmessage">显示的消息</param>
        /// <param name="vartitle">显示的标题</param>
        /// <param name="varmsgbtn">显示的按钮类型</param>
        /// <returns></returns>
        public static CustomMsgEnum.MsgResult ShowDialog(string varmessage,
                                        string vartitle,
                                        CustomMsgEnum.MsgBtn varmsgbtn)
        {
            winMessage msgwin = new winMessage(varmessage, vartitle, varmsgbtn);
            msgwin.ShowDialog();
            return ResultDefault;
        }
        #endregion


    }
    #endregion

}
