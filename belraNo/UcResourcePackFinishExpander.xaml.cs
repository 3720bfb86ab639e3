/*
 * Shows one finished resource pack with a delete action and a lazily filled child list. Delete
 * opens winDLMessage, stops if its ShowDialog returns false, and otherwise calls
 * DLManage.RemoveResourcePackF with the dialog's BIsDeleteFile choice, reporting
 * DLObject.StrLastException when removal fails.
 */
using System.Windows.Controls;
using System.Windows;
using Model_FilesInfo = alriZo.Model.FilesInfo;
using DLManage = alriZo.ViewModel.Download.Class_BGDLManage;
using DLObject = alriZo.ViewModel.Download.Class_BGDLManageObject;

namespace belraNo
{
    /// <summary>
    /// UcResourcePackFinishExpander.xaml 的交互逻辑
    /// </summary>
    public partial class UcResourcePackFinishExpander : UserControl
    {
        UcResourcePackFinishList _ResourcePackFinishList = null;

        //方法声明
        public UcResourcePackFinishExpander(UcResourcePackFinishList ResourcePackFinishList,Model_FilesInfo.Class_FGResourcePack varODownLoadResourceFinish)
        {
            InitializeComponent();

            _ResourcePackFinishList = ResourcePackFinishList;

            this.DataContext = varODownLoadResourceFinish;
        }
        //事件--删除--下载资源包
        private void RDelete_Click(object sender, RoutedEventArgs e)
        {
            Model_FilesInfo.Class_FGResourcePack oDLResourceF = (sender as Button).Tag as Model_FilesInfo.Class_FGResourcePack;
            // winDLMessage yields true only from Confirm or the Y key; Cancel, N or closing it any
            // other way yields false.
            winDLMessage wmessage = new winDLMessage();

            //询问文件是否全部删除
            bool? result = wmessage.ShowDialog();

            //无操作，结束
            if (result == false)
                return;
            //删除文件
            if (wmessage.BIsDeleteFile)
            {
                // Removal here takes id and type but no version; the true flag follows a checked
                // delete-files box.
                if (DLManage.RemoveResourcePackF(oDLResourceF.StrResourcePack_Id, oDLResourceF.StrResourcePack_Type, true) == false)
                    Class_Message.ShowDialog(oDLResourceF.StrResourcePack_Name + oDLResourceF.StrResourcePack_Version + DLObject.StrLastException, "消息提示", CustomMsgEnum.MsgBtn.Ok);
            }
            //默认，只从列表中删除
            else
            {
                // Same call with false, used when the delete-files box was left unchecked.
                if(DLManage.RemoveResourcePackF(oDLResourceF.StrResourcePack_Id, oDLResourceF.StrResourcePack_Type, false) == false)
                    Class_Message.ShowDialog(oDLResourceF.StrResourcePack_Name + oDLResourceF.StrResourcePack_Version + DLObject.StrLastException, "消息提示", CustomMsgEnum.MsgBtn.Ok);
            }
            
        }
        //事件--展开下载列表
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander oExpander = (Expander)sender;

            // Built on first expand only; a false LoadData leaves Content null, so a later expand
            // retries.
            if (oExpander.Content == null)
            {
                Model_FilesInfo.Class_FGResourcePack oODownLoadResource = (sender as Expander).Tag as Model_FilesInfo.Class_FGResourcePack;
                UcResourcePackFinishChildList oUCFinishChild = new UcResourcePackFinishChildList();

                if (oUCFinishChild.LoadData(oODownLoadResource.StrResourcePack_Id, oODownLoadResource.StrResourcePack_Version))
                {
                    oExpander.Content = oUCFinishChild;
                }
            }
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
        }

    }
}
