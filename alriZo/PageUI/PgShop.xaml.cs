/*
 * Shows a browser control for a given link inside a WPF page, with back, forward and refresh
 * buttons wired to it. The browser is created in Page_Loaded and placed in BrowserHost, and each
 * button click calls straight into it. A dispatcher timer polls the static flags on
 * WebBrowserManageControl every 200 ms and switches each navigation button between an enabled and
 * a disabled style. The timer runs while the page is loaded and is stopped on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

using alriZo.ViewModel;
using alriZo.ViewModel.Class_WebBrowserManage;

namespace alriZo.PageUI
{
    /// <summary>
    /// 商品库供后台调用的模块
    /// </summary>
    public partial class PgShop : Page
    {
        /// <summary>
        /// 内嵌的商品库界面
        /// </summary>
        private UcShop webBrowser = null;
        /// <summary>
        /// 商品库的链接地址
        /// </summary>
        private string strlink = null;
        /// <summary>
        /// 前进后退按钮的刷新计时器，页面显示时运行，离开时停止
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dispatcherTimer = null;
        /// <summary>
        /// 载有strlink的页面
        /// </summary>
        /// <param name="struri">String</param>
        public PgShop(string struri)
        {
            InitializeComponent();
            this.strlink = struri;
            // Stopping the timer here ends the polling while the page is away; the same timer
            // instance is started again on the next load.
            this.Unloaded += (sender, e) => dispatcherTimer.Stop();
        }
        /// <summary>
        /// 页面的Load相当于平时的Load
        /// 营销库的内嵌界面
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化内嵌界面，BrowserHost是Xaml界面Child容器的
            webBrowser = new UcShop(this.strlink);
            // The control is docked to Fill so it takes up the whole host area.
            webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            BrowserHost.Child = webBrowser;

            //进入界面的时候由于bool类型未构造
            //造成界面的前进后退是灰色的所以每0.2秒触发一次
            if (dispatcherTimer == null)
            {
                // The timer is created only once and Tick is hooked only here, so reloading the
                // page never attaches the handler a second time.
                dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(200);
                dispatcherTimer.Tick += tmrButStyle_Tick;
            }
            dispatcherTimer.Start();
        }

        /// <summary>
        /// 构造按钮的前进后退样式
        /// </summary>
        private void tmrButStyle_Tick(object sender, EventArgs e)
        {
            // Back is enabled only when the browser reports history behind it and no exception
            // flag is set; any other combination disables it.
            if (WebBrowserManageControl.BGoBack && !WebBrowserManageControl.BWebException)
            {
                // The style is compared before it is assigned, so the same style is not reapplied
                // five times a second.
                if (btnGoBack.Style != this.Resources["butGoBackStyle2"] as Style)
                    btnGoBack.Style = this.Resources["butGoBackStyle2"] as Style;
                btnGoBack.IsEnabled = true;
            }
            else
            {
                if (btnGoBack.Style != this.Resources["butGoBackStyle1"] as Style)
                    btnGoBack.Style = this.Resources["butGoBackStyle1"] as Style;
                btnGoBack.IsEnabled = false;
            }

            // The forward button follows the same rule, using BGoForward and its own pair of
            // styles.
            if (WebBrowserManageControl.BGoForward && !WebBrowserManageControl.BWebException)
            {
                if (btnForward.Style != this.Resources["butForwardStyle2"] as Style)
                    btnForward.Style = this.Resources["butForwardStyle2"] as Style;
                btnForward.IsEnabled = true;
            }
            else
            {
                if (btnForward.Style != this.Resources["butForwardStyle1"] as Style)
                    btnForward.Style = this.Resources["butForwardStyle1"] as Style;
                btnForward.IsEnabled = false;
            }
        }

        /// <summary>
        /// 返回上一页
        /// </summary>
        private void btnGoBack_Click(object sender, RoutedEventArgs e)
        {
            webBrowser.ShopGoBack();
        }

        /// <summary>
        /// 前进
        /// </summary>
        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            webBrowser.ShopGoForward();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void btnRefurbish_Click(object sender, RoutedEventArgs e)
        {
            webBrowser.ShopGoRefresh();
        }
    }
}
