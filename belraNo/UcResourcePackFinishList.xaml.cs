/*
 * Hosts the finished-pack list and exposes its XAML StackPanel through the public StaFinishPanel
 * field, assigned once InitializeComponent has created it.
 */
using System.Windows.Controls;
using Da = alriZo.Model;

namespace belraNo
{
    /// <summary>
    /// UcResourcePackFinishList.xaml 的交互逻辑
    /// </summary>
    public partial class UcResourcePackFinishList : UserControl
    {
        public StackPanel StaFinishPanel = null;

        public UcResourcePackFinishList()
        {
            InitializeComponent();

            StaFinishPanel = StaResourcePackFinishPanel;
        }
    }
}
