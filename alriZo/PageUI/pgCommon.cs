/*
 * Page code-behind whose constructor only builds the page's XAML-declared content and adds no
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using alriZo.Common;
using alriZo.WindowUI;
using alriZo.Common.Enums;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using alriZo.Servers;

namespace alriZo.PageUI
{
    public partial class pgCommon : Page
    {
        public pgCommon()
        {
            InitializeComponent();

        }

    }
}
