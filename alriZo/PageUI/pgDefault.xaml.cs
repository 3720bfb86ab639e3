/*
 * Code-behind for a page whose content is defined entirely in its XAML.
 */
using System.Windows.Controls;

namespace alriZo.PageUI
{
    /// <summary>
    /// pgDefault.xaml 的交互逻辑
    /// </summary>
    public partial class pgDefault : Page
    {
        public pgDefault()
        {
            InitializeComponent();
        }

      
    }
}
