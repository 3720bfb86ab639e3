/*
 * Extends the WinForms WebBrowser so that the browser's COM NavigateError notification reaches
 * .NET code as a NavigateError event. When the control builds its event sink, CreateSink also
 * connects a helper object that implements DWebBrowserEvents2 to the ActiveX instance through a
 * connection-point cookie. DetachSink disconnects that cookie before the base sink is detached.
 * The browser calls the helper, which packs the arguments into WebBrowserNavigateErrorEventArgs,
 * raises the parent's event and passes the handlers' Cancel value back to the browser.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using alriZo.Common;
using alriZo.Servers;

namespace alriZo.ViewModel
{
    public class Class_WebBrowseControl
    {
        #region

        /// <summary>
        /// The GUID and the DispId must match the browser's event dispatch interface, because the
        /// connection point calls members by dispatch id. Only NavigateError is declared, so other
        /// events on that interface are not handled here.
        /// </summary>
        [Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
        [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        [TypeLibType(TypeLibTypeFlags.FHidden)]
        [ComImport()]
        public interface DWebBrowserEvents2
        {
            [DispId(0x10f)]
            void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
        }

        public class MyWebBrowser : WebBrowser
        {
            /// <summary>
            /// Non-null only between CreateSink and DetachSink; it keeps the helper connected to
            /// the browser's ActiveX instance.
            /// </summary>
            private AxHost.ConnectionPointCookie cookie;
            private MyWebBrowserEventHelper helper;

            public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);

            [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
            protected override void CreateSink()
            {
                base.CreateSink();
                this.helper = new MyWebBrowserEventHelper(this);
                // Runs after base.CreateSink so that the ActiveX instance already exists when the
                // helper is connected to it.
                this.cookie = new AxHost.ConnectionPointCookie(base.ActiveXInstance, this.helper, typeof(DWebBrowserEvents2));
            }

            [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
            protected override void DetachSink()
            {
                // The null check lets DetachSink run when no connection was made or one was
                // already released; the helper is disconnected before the base detaches its own
                // sink.
                if (this.cookie != null)
                {
                    this.cookie.Disconnect();
                    this.cookie = null;
                }
                base.DetachSink();
            }

            /// <summary>
            /// Occurs when a new Web page has failed to be downloaded.
            /// </summary>
            public event WebBrowserNavigateErrorEventHandler NavigateError;

            protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
            {
                if (this.NavigateError != null)
                {
                    this.NavigateError(this, e);
                }
            }

            /// <summary>
            /// Receives the browser's COM callbacks and forwards each one to the owning control.
            /// StandardOleMarshalObject makes COM use standard marshaling for this object instead
            /// of the free-threaded marshaler.
            /// </summary>
            private class MyWebBrowserEventHelper : StandardOleMarshalObject, DWebBrowserEvents2
            {
                private MyWebBrowser parent;

                public MyWebBrowserEventHelper(MyWebBrowser parent)
                {
                    this.parent = parent;
                }

                public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
                {
                    // The casts assume URL and frame arrive as strings and the status as an int;
                    // another type throws here. Cancel set by a handler goes back to the browser.
                    WebBrowserNavigateErrorEventArgs args = new WebBrowserNavigateErrorEventArgs((string)url, (string)frame, (int)statusCode, cancel);
                    this.parent.OnNavigateError(args);
                    cancel = args.Cancel;
                }
            }
        }

        /// <summary>
        /// The setters are public so that a handler can change Cancel; the helper reads Cancel back
        /// after all handlers have run.
        /// </summary>
        public class WebBrowserNavigateErrorEventArgs : EventArgs
        {
            private string urlValue;
            private string frameValue;
            private int statusCodeValue;
            private bool cancelValue;

            public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
            {
                this.urlValue = url;
                this.frameValue = frame;
                this.statusCodeValue = statusCode;
                this.cancelValue = cancel;
            }

            public string Url { get { return urlValue; } set { urlValue = value; } }
            public string Frame { get { return frameValue; } set { frameValue = value; } }
            public int StatusCode { get { return statusCodeValue; } set { statusCodeValue = value; } }
            public bool Cancel { get { return cancelValue; } set { cancelValue = value; } }
        } 
        #endregion
    }
}
