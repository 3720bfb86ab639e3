/*
 * Shows one resource pack that is still downloading, bound through DataContext, with delete,
 * pause/resume and lazy expand actions. Each handler reads the pack from its sender's Tag, not
 * from DataContext. Delete asks through Class_Message and shows DLObject.StrLastException if
 * removal fails. Expanding builds the pack's child list on first open.
 */
using System.Windows.Controls;
using System.Windows;
using Model_FilesInfo = alriZo.Model.FilesInfo;
using DLManage = alriZo.ViewModel.Download.Class_BGDLManage;
using DLObject = alriZo.ViewModel.Download.Class_BGDLManageObject;

namespace belraNo
{
    /// <summary>
    /// UcResourcePackDownLoadExpander.xaml 的交互逻辑
    /// </summary>
    public partial class UcResourcePackDownLoadExpander : UserControl
    {
        UcResourcePackDownLoadList _ResourcePackDownLoadList = null;

        //方法声明
        public UcResourcePackDownLoadExpander(UcResourcePackDownLoadList ResourcePackDownLoadList, Model_FilesInfo.Class_FGResourcePack varODownLoadResourceDownLoad)
        {
            InitializeComponent();

            _ResourcePackDownLoadList = ResourcePackDownLoadList;

            this.DataContext = varODownLoadResourceDownLoad;
        }
        //方法--删除--下载资源包
        private void RDelete_Click(object sender, RoutedEventArgs e)
        {
            Model_FilesInfo.Class_FGResourcePack oDLResourceD = (sender as Button).Tag as Model_FilesInfo.Class_FGResourcePack;

            // Delete works only while the schedule is under 100; for a pack at 100 or above the
            // click does nothing.
            if (oDLResourceD.IDownLoadResource_Schedule < 100)
            {
                // This comparison relies on winMessage having set Class_Message.ResultDefault
                // before closing, so Cancel or the N key stops the delete.
                if (Class_Message.ShowDialog("确定要删除\n" + oDLResourceD.StrResourcePack_Name + oDLResourceD.StrResourcePack_Version + "的所有资源吗？", "消息提示", CustomMsgEnum.MsgBtn.OkCancel) == CustomMsgEnum.MsgResult.Cancel)
                    return;
                // The pack is removed by id, version and type; a false return appends the last
                // error text to the pack's name and version in the message.
                if (DLManage.RemoveResourcePackD(oDLResourceD.StrResourcePack_Id, oDLResourceD.StrResourcePack_Version, oDLResourceD.StrResourcePack_Type) == false)
                    Class_Message.ShowDialog(oDLResourceD.StrResourcePack_Name + oDLResourceD.StrResourcePack_Version + DLObject.StrLastException,"消息提示",CustomMsgEnum.MsgBtn.Ok);
            }
        }
        //方法--继续下载资源包
        private void RControl_Click(object sender, RoutedEventArgs e)
        {
            // A true status becomes false and false becomes true, and DownLoandWorkingStart is
            // called after the toggle in either case.
            Model_FilesInfo.Class_FGResourcePack oDLResourcePack = (sender as Button).Tag as Model_FilesInfo.Class_FGResourcePack;

            //获取界面按钮的状态，若为停止，设置为开启
            if (oDLResourcePack.BResourcePackDL_Status == true)
                DLManage.EditResourcePackDLStatus(oDLResourcePack.StrResourcePack_Id, oDLResourcePack.StrResourcePack_Version, false);
            else
                DLManage.EditResourcePackDLStatus(oDLResourcePack.StrResourcePack_Id, oDLResourcePack.StrResourcePack_Version, true);

            //更新下载线程
            DLManage.DownLoandWorkingStart();
        }
        //事件--展开下载列表
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander oExpander = (Expander)sender;

            // Content is null only until a child list is attached, so the list loads once; if
            // LoadData returns false, Content stays null and the next expand tries again.
            if (oExpander.Content == null)
            {
                Model_FilesInfo.Class_FGResourcePack oODownLoadResource = (sender as Expander).Tag as Model_FilesInfo.Class_FGResourcePack;
                UcResourcePackDownLoadChildList oUCDownLoadChild = new UcResourcePackDownLoadChildList();

                if (oUCDownLoadChild.LoadData(oODownLoadResource.StrResourcePack_Id, oODownLoadResource.StrResourcePack_Version))
                {
                    oExpander.Content = oUCDownLoadChild;
                }
            }
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
        }
    }
}
