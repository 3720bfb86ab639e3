/*
 * Counts the TreeViewItem ancestors above an item, one per loop pass, so a top-level item gives 0
 * and its child gives 1.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using alriZo.Base;
using alriZo.Common;
using alriZo.Servers;
using alriZo.ViewModel.Local.Data;
using alriZo.Model;

namespace alriZo.ViewModel.Common
{
    public static class TreeViewItemExt
    {
        public static int GetDepth(this TreeViewItem item)
        {
            int ret = 0;
            while ((item = VisualTreeEx.GetAncestor<TreeViewItem>(item)) != null)
            {
                ++ret;
            }

            return ret;
        }
    }
}
