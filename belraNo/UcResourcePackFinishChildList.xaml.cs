using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using alriZo.ViewModel.Download;

namespace belraNo
{
    /// <summary>
    /// UcResourcePackFinishChildList.xaml 的交互逻辑
    /// </summary>
    public partial class UcResourcePackFinishChildList : UserControl
    {


        public UcResourcePackFinishChildList()
        {
            InitializeComponent();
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
            
            // Any exception, from the lookup or from a null child list, yields false. ItemsSource
            // is assigned last, so on failure the list keeps its previous items.
            try
            {
                //加载资源包配置文件信息
                Class_BGSResourcePack objBGSResourcePack = new Class_BGSResourcePack();
                // Fills objBGSResourcePack in place for this pack id and version.
                Class_BGDLManage.FindResourcePackChildList(varStrResourcePackId, varStrResourcePackVersion, ref objBGSResourcePack);
                lvwDownLoadFileInfo.SelectionMode = SelectionMode.Single; //设置仅能选中一个
                // Items are bound directly, not copied.
                lvwDownLoadFileInfo.ItemsSource = objBGSResourcePack.OBGResourcePackChild_List.BGResourceChildList;        

            }
            catch 
            {
                return false;            
            }          
            return true;
        }
    }
}
