/*
 * Lets the user pick a one-root or a two-root network diagram, then closes itself and opens a
 * winMaster window built with the matching constructor.
 */
using System.Windows;

namespace alriZo.WindowUI
{
    /// <summary>
    /// 新建网络图：选择一个根节点或两个根节点，打开新的网络图窗口
    /// </summary>
    public partial class winChoose : Window
    {
        public winChoose()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 一个根节点，子节点向一侧展开
        /// </summary>
        private void btnOneRoot_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // The one-argument winMaster constructor gives the one-root layout; the handler below
            // uses the two-argument form for two roots.
            new winMaster(0).Show();
        }

        /// <summary>
        /// 两个根节点，子节点向两侧展开
        /// </summary>
        private void btnTwoRoot_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            new winMaster(0, 0).Show();
        }
    }
}
