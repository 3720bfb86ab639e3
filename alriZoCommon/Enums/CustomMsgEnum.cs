namespace alriZo.Common.Enums
{
    /// <summary>
    /// 消息框枚举（同一含义的不同写法取同一个值）
    /// </summary>
    public class CustomMsgEnum
    {
        /// <summary>
        /// 消息框按钮
        /// </summary>
        public enum MsgBtn
        {
            /// <summary>
            /// 仅“确定”
            /// </summary>
            BtnOk,
            btnOk = BtnOk,
            btnOK = BtnOk,
            None = BtnOk,
            Btn1 = BtnOk,
            /// <summary>
            /// “确定”和“取消”
            /// </summary>
            OKCancel,
            btnOKCancel = OKCancel,
            YesNo = OKCancel
        }

        /// <summary>
        /// 消息框结果
        /// </summary>
        public enum MsgResult
        {
            /// <summary>
            /// 确定
            /// </summary>
            OK,
            btnOK = OK,
            Yes = OK,
            /// <summary>
            /// 取消
            /// </summary>
            Cancel,
            btnClose = Cancel
        }
    }
}
