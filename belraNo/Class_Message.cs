/*
 * Shows modal message windows and hands the user's choice back through a shared static field. Each
 * ShowDialog overload builds a winMessage, blocks in ShowDialog until that window closes, then
 * returns ResultDefault, which the window's button and Y/N key handlers set just before closing.
 */
namespace belraNo
{

    public class CustomMsgEnum
    {
        public enum MsgBtn
        {
            Ok = 0,
            OkCancel = 1,
        }
        public enum MsgResult
        {
            Ok = 0,
            Cancel = 1,
        }
    }

    public class Class_Message
    {
        /// <summary>
        /// Shared result slot, written by both winMessage and winDLMessage; nothing here resets it
        /// before a dialog opens.
        /// </summary>
        public static CustomMsgEnum.MsgResult ResultDefault = CustomMsgEnum.MsgResult.Cancel;

        public static CustomMsgEnum.MsgResult ShowDialog(string varmessage)
        {
            winMessage win = new winMessage(varmessage);

            win.ShowDialog();

            return ResultDefault;
        }
        public static CustomMsgEnum.MsgResult ShowDialog(string varmessage,CustomMsgEnum.MsgBtn varmsgbtn)
        {
            winMessage win = new winMessage(varmessage, varmsgbtn);

            win.ShowDialog();

            return ResultDefault;
        }
        public static CustomMsgEnum.MsgResult ShowDialog(string varmessage,string vartitle, CustomMsgEnum.MsgBtn varmsgbtn)
        {
            winMessage win = new winMessage(varmessage,vartitle, varmsgbtn);

            win.ShowDialog();

            return ResultDefault;
        }
    }
}
