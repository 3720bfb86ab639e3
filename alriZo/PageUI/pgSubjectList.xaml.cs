/*
 * Displays the shared subject list's nodes each time the page loads, first reloading that list
 * when Load(true) was called beforehand; the reload request applies to one Loaded event only.
 */
using System.Windows;
using System.Windows.Controls;
using alriZo.Common;
using alriZo.Model;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.List;

namespace alriZo.PageUI
{
    public partial class pgSubjectList
    {
        bool _reLoad = false;

        public pgSubjectList()
            : base(Common.Enums.UIListTypeEnum.UIType.Home)
        {
            InitializeComponent();
        }

        public void Load(bool reLoad)
        {
            _reLoad = reLoad;
        }

        private void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (_reLoad)
            {
                alriZoList.SubjectList.Load();
            }

            InitData(alriZoList.SubjectList.Nodes);
            // Cleared so a later Loaded event reuses the current nodes unless Load(true) is called
            // again.
            _reLoad = false;
        }
    }
}
