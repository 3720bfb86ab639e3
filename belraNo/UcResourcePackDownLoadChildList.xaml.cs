using System;
using System.Windows;
using System.Windows.Controls;
using alriZo.ViewModel.Download;
namespace belraNo
{
    /// <summary>
    /// UcResourcePackDownLoadChildList.xaml 的交互逻辑
    /// </summary>
    public partial class UcResourcePackDownLoadChildList : UserControl
    {
        public UcResourcePackDownLoadChildList()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 初始化任务列表的内容
        /// varStrResourcePackId:初始资源包ID
        /// varStrResourcePackVersion:初始化资源包的版本
        /// </summary>
        /// <param name="varStrResourcePackId">初始资源包ID</param>
        /// <param name="varStrResourcePackVersion">初始化资源包的版本</param>
        /// <returns><c>true</c> if this instance is load data the specified varStr resource pack id; otherwise, <c>false</c>.</returns>
        public bool LoadData(string varStrResourcePackId,string varStrResourcePackVersion)
        {
            // Any exception, from the lookup or from a null child list, returns false. The list
            // keeps its earlier items because ItemsSource is set last.
            try
            {
                //加载资源包配置文件信息
                Class_BGSResourcePack objBGSResourcePack = new Class_BGSResourcePack();
                // Fills objBGSResourcePack for this pack id and version.
                Class_BGDLManage.FindResourcePackChildList(varStrResourcePackId, varStrResourcePackVersion, ref objBGSResourcePack);

                this.lvwDownLoadFileInfo.SelectionMode = SelectionMode.Single; //设置仅能选中一个
                // Binds the child list itself, not a copy.
                this.lvwDownLoadFileInfo.ItemsSource = objBGSResourcePack.OBGResourcePackChild_List.BGResourceChildList;               

            }
            catch
            {
                return false;
            }
            return true;
        }     
    }
}
