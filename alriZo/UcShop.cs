/*
 * Hosts a browser that shows a web shop page inside a WinForms user control and turns certain
 * links into download requests. The constructor only stores the address; the browser is created,
 * wired to its error, navigated and document-completed events, and docked when the control loads,
 * so the public navigation methods work only after Load has run. Navigation state is shared
 * through static flags on WebBrowserManageControl: the error handler sets the exception flag,
 * navigation records the current address and back/forward availability, and refresh reads and
 * clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using alriZo.Model;
using alriZo.Common.Enums;
using System.Windows.Forms;
using alriZo.Common;
using alriZo.ViewModel;
using System.Windows;
using alriZo.ViewModel.Download;
using alriZo.ViewModel.Local.List;
using alriZo.ViewModel.Class_WebBrowserManage;
using static alriZo.ViewModel.Class_WebBrowseControl;

namespace alriZo
{
    public partial class UcShop : UserControl
    {
       

        /// <summary>
        /// Null until the Load handler runs; every handler and public method below dereferences it.
        /// </summary>
        public MyWebBrowser webBrowser;

        /// <summary>
        /// Address given to the constructor; it is parsed as an absolute Uri only in the Load
        /// handler, so a malformed string throws there, not in the constructor.
        /// </summary>
        string strlink = null;
        public UcShop(string struri)
        {

            InitializeComponent();
            strlink = struri;
            this.Load += new EventHandler(UcShop_Load);
        }

        void UcShop_Load(object sender, EventArgs e)
        {
            //加载对应服务器上的网站文件
            Uri siteUri = new Uri(strlink);
            //创建浏览器
            webBrowser = new MyWebBrowser();
            //绑定创建的页面
            webBrowser.Url = siteUri;
            //初始化事件
            //错误事件
            webBrowser.NavigateError += new MyWebBrowser.WebBrowserNavigateErrorEventHandler(webBrowser_NavigateError );
            //当文件导航完毕
            webBrowser.Navigated += new WebBrowserNavigatedEventHandler(webBrowser_Navigated);
            //当文档完成
            webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
            //取消脚本错误提示框
            webBrowser.ScriptErrorsSuppressed = true;
            //把浏览器停靠到控件中
            webBrowser.Dock = DockStyle.Fill;
            this.Controls.Add(webBrowser);
            //窗体刷新
            WebBrowserManageControl.BRefresh = true;
        }



        void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            //禁止网页中有alert提示
            mshtml.IHTMLDocument2 doc2 = (mshtml.IHTMLDocument2)webBrowser.Document.DomDocument;
            // Redefines alert in the page's script scope after each completed document, so scripts
            // running afterwards get a function that returns true instead of showing a dialog.
            doc2.parentWindow.execScript("function alert(str){return true;} ", "javaScript");
        }

        /// <summary>
        /// に移動したときに発生するイベントですnavigateした
        /// </summary>
        void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            //当前地址刷新，不改变
            string urlString = e.Url.ToString();
            // While the exception flag is set, a local error page is showing and the stored
            // address is left alone, so it keeps the last real page for ShopGoRefresh to return
            // to.
            if (!WebBrowserManageControl.BWebException)
                WebBrowserManageControl.StrCurrentUrl = urlString;
            // A one-element array because the download queue takes a list of IDs, while each link
            // carries a single resource.
            long[] sourceList = new long[1];
            long resourceID = 0;
            //地址中是否包含需要下载的内容
            if (urlString.Contains("#.html"))
            {
                //资源请求发出后，不知道用户是否有权限下载，所以提示用户还未登录就下载
                if (!Class_User.IsLogin)
                {
                    // Returning here also skips updating the back/forward flags below for this
                    // navigation.
                    Common.Class_Message.ShowDialog(string.Format("{0}", "您还没有正常登录，请登录后在进行下载！"), "消息提示", CustomMsgEnum.MsgBtn.BtnOk);
                    return;
                }
                // The ID is the text between the last '=' and the last '#'; for '...?id=57#.html',
                // with '=' at position p and '#' at p+3, the length is 2 and the ID is 57. A link
                // with no '=' or with non-numeric text there makes the conversion throw.
                resourceID = Convert.ToInt32(urlString.Substring(urlString.LastIndexOf('=') + 1, urlString.LastIndexOf('#') - urlString.LastIndexOf('=') - 1));//资源ID
                sourceList[0] = resourceID;
                System.Collections.Generic.List<long> succeededIDs = new List<long>();
                System.Collections.Generic.List<long> existingIDs = new List<long>();
                // AddDownLoadResourceTask fills both lists by reference; when it returns false,
                // the error text is read from Class_BGDLManageObject.StrLastException.
                Class_BGDLResourcePack m_Class_BGDLResourcePack = new Class_BGDLResourcePack();
                //任务资源包已经添加到下载队列中
                if (!m_Class_BGDLResourcePack.AddDownLoadResourceTask(sourceList, ref succeededIDs, ref existingIDs))
                    Common.Class_Message.ShowDialog(string.Format("{0}",Class_BGDLManageObject.StrLastException), "消息提示", CustomMsgEnum.MsgBtn.BtnOk);
                else
                {
                    // Only the first already-queued ID is reported, which covers the single ID
                    // sent; a pack with no active download status is reported as already
                    // downloaded.
                    if (existingIDs.Count() > 0)
                    {
                        if (!Class_BGDLManage.ExistsResourcePackISDLingStatus(existingIDs[0].ToString()))
                            Common.Class_Message.ShowDialog(string.Format("编号为{0}",existingIDs[0].ToString() + "的资源包已经成功下载。"), "消息提示", CustomMsgEnum.MsgBtn.BtnOk);
                        else
                            Common.Class_Message.ShowDialog(string.Format("编号为{0}",existingIDs[0].ToString() + "的资源包正在下载。"), "消息提示", CustomMsgEnum.MsgBtn.BtnOk);
                    }
                    else
                        Common.Class_Message.ShowDialog(string.Format("{0}"," 资源包请求成功！\n\r 提示：在下载管理器中可以查看下载进度！"), "消息提示", CustomMsgEnum.MsgBtn.BtnOk);
                }
            }

            //是否可以返回
            if (webBrowser.CanGoBack)
                WebBrowserManageControl.BGoBack = true;
            else
                WebBrowserManageControl.BGoBack = false;
            //是否可以前进
            if (webBrowser.CanGoForward)
                WebBrowserManageControl.BGoForward = true;
            else
                WebBrowserManageControl.BGoForward = false;
        }
        void webBrowser_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            //是否发生异常
            WebBrowserManageControl.BWebException = true;                                                              
            // Error pages are local HTML files in the Abnormal folder under the application's base
            // directory.
            string path = AppDomain.CurrentDomain.BaseDirectory + "Abnormal\\";//错误路径

            int statusCode = e.StatusCode;//错误值

            //无法连接到网络
            if (!Class_IsConnected.IsConnected())
            {
                // The offline check comes first, so with no connection the network page is shown
                // even for a DNS failure; other status codes while online change nothing but the
                // exception flag.
                path += "AbnormalNetworkConnection.html";
                webBrowser.Url = new Uri(path);
            }
            //-2146697211：DNS查找失败
            else if (statusCode == -2146697211)
            {
                path += "WebsiteAccessAnomaly.html";
                webBrowser.Url = new Uri(path);
            }
        }
        /// <summary>
        /// 网页刷新
        /// </summary>
        public void ShopGoRefresh()
        {
            // Reloads in place only when the page has loaded and no error is pending; otherwise it
            // navigates to the last good address saved by the Navigated handler and clears the
            // error flag so that address can be recorded again.
            if (WebBrowserManageControl.BRefresh && !WebBrowserManageControl.BWebException)
                webBrowser.Refresh();
            else
            {
                webBrowser.Url = new Uri(WebBrowserManageControl.StrCurrentUrl);
                WebBrowserManageControl.BWebException = false;
            }
        }

        /// <summary>
        /// 资源商店网页后退
        /// </summary>
        public void ShopGoBack()
        {
            // The shared flag is corrected here too, even though no navigation takes place when
            // there is no history.
            if (webBrowser.CanGoBack)
                webBrowser.GoBack();
            else
                WebBrowserManageControl.BGoBack = false;
        }

        /// <summary>
        /// 资源商店网页前进
        /// </summary>
        public void ShopGoForward()
        {
            if (webBrowser.CanGoForward)
                webBrowser.GoForward();
            else
                WebBrowserManageControl.BGoForward = false;
        }


        /// <summary>
        /// 用户登录
        /// </summary>
        /// <returns></returns>
        private bool UserLogin()
        {
            // Shows the login window modally, then calls alriZoList.Load after it closes; the
            // method returns false whatever happened in the dialog.
            WindowUI.winUserLogin userlogin = new WindowUI.winUserLogin();
            userlogin.ShowDialog();
            alriZoList.Load();
            return false;
        }
    }
}
