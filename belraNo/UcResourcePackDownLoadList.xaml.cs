/*
 * Hosts the downloading-pack list and exposes its XAML StackPanel as the public StaDownLoadPanel
 * field, set once InitializeComponent has built it.
 */
using System.Windows.Controls;

namespace belraNo
{
    /// <summary>
    /// UcResourcePackDownLoadList.xaml 的交互逻辑
    /// </summary>
    public partial class UcResourcePackDownLoadList : UserControl
    {
        public StackPanel StaDownLoadPanel = null;

        public UcResourcePackDownLoadList()
        {
            InitializeComponent();

            StaDownLoadPanel = StaResourcePackDownLoadPanel;
        }
    }
}
