/*
 * Page that shows the general list. When it loads, it can reload alriZoList.GeneralList and then
 * binds the list's Nodes through InitData. After an import dialog that returns true, it saves that
 * list and the local store.
 */
using System.Windows;
using alriZo.Common.Enums;
using alriZo.ViewModel.Local.Data;
using alriZo.WindowUI;
using alriZo.ViewModel.Local.List;

namespace alriZo.PageUI
{
    /// <summary>
    /// 综合列表
    /// </summary>
    public partial class pgGeneralList : PageBase
    {
        bool _reLoad = false;

        public pgGeneralList()
            : base(UIListTypeEnum.UIType.General)
        {
            InitializeComponent();

            // The first Loaded event after construction calls GeneralList.Load().
            this._reLoad = true;
        }

        public void Load(bool reLoad)
        {
            this._reLoad = reLoad;
        }

        private void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (_reLoad)
            {
                alriZoList.GeneralList.Load();
            }

            InitData(alriZoList.GeneralList.Nodes);

            // The flag is cleared here, so later loads reuse the in-memory list unless Load(true)
            // is called first.
            this._reLoad = false;
        }

        #region 菜单事件

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            winLocalImport win = new winLocalImport();
            if (win.ShowDialog().Value)
            {
                alriZoList.GeneralList.Save();  //保存综合包列表
                alriZoList.LocalStore.Save();   //保存本地仓库结构
            }
        }
        #endregion
    }
}
