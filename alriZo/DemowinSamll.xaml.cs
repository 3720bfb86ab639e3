/*
 * Window built on BaseWinSmall whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace alriZo
{
    /// <summary>
    /// 示例窗口
    /// </summary>
    public partial class DemowinSamll : BaseWinSmall
    {
        public DemowinSamll()
        {
            this.InitializeComponent();
        }
    }
}
