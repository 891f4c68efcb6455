/*
 * Watches a WebBrowser's HTML document for edits by registering itself as an MSHTML change sink on
 * the document's IMarkupContainer2. Notify passes changes on as HtmlTextChangedEvent(false), but
 * only while IsStopMonitor is false and the browser is idle with a completed document. MustNotify
 * raises the event with true whatever the state. Call MonitorTextChangedAlways once the browser
 * has a document, then clear IsStopMonitor to start forwarding.
 */
using System;
using mshtml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Timers;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary> 
    /// 笔记内容变化临视器
    /// </summary>
    public class TNMonitorTools : IHTMLChangeSink
    {
        /// <summary>
        /// Cookie returned by RegisterForDirtyRange that identifies this registration.
        /// </summary>
        uint mCookie;
        IMarkupContainer2 mMarkupContainer;
        Guid mIMarkupContainer2GUID = typeof(IMarkupContainer2).GUID;
        WebBrowser mWebBrowser;
        /// <summary>
        /// 文本文档监控状态
        /// </summary>
        bool mIsStopMonitor = true;

        private IMarkupContainer2 GetMarkupContainer()
        {
            // 要注意这里, 必须要用 webBrowser1.Document.DomDocument 先得到 COM 对象, 
            object doc = this.mWebBrowser.Document.DomDocument;
            // Queries the document's IUnknown for IMarkupContainer2, wraps that pointer in its own
            // runtime callable wrapper, and then releases both raw references because the wrapper
            // holds its own.
            IntPtr pUnk = Marshal.GetIUnknownForObject(doc);
            IntPtr pMC = IntPtr.Zero;
            Marshal.QueryInterface(pUnk, ref this.mIMarkupContainer2GUID, out pMC);
            object objTemp = Marshal.GetUniqueObjectForIUnknown(pMC);
            Marshal.Release(pUnk);
            Marshal.Release(pMC);
            return (IMarkupContainer2)objTemp;
        }

        private IMarkupContainer2 GetMarkupContainer2()
        {

            return (IMarkupContainer2)this.mWebBrowser.Document.DomDocument;
        }

        public void MonitorTextChangedAlways(WebBrowser webBrowser)
        {
            mWebBrowser = webBrowser;
            if (this.mWebBrowser == null)
            {
                return;
            }
            this.mMarkupContainer = this.GetMarkupContainer();
            this.mMarkupContainer.RegisterForDirtyRange(this, out this.mCookie);
        }

        /// <summary>
        /// 是否停止监控
        /// </summary>
        public bool IsStopMonitor
        {
            get { return mIsStopMonitor; }
            set { this.mIsStopMonitor = value; }
        }

        public event Action<bool> HtmlTextChangedEvent;

        public void Notify()
        {
            // Called by MSHTML when the markup changes. It is ignored while monitoring is stopped,
            // which is the initial state, and while the browser is still loading.
            if (mIsStopMonitor || mWebBrowser.ReadyState != WebBrowserReadyState.Complete || mWebBrowser.IsBusy)
            {
                return;
            }
            if (HtmlTextChangedEvent != null)
            {
                HtmlTextChangedEvent(false);
            }
        }

        public void MustNotify()
        {
            if(HtmlTextChangedEvent != null)
            {
                HtmlTextChangedEvent(true);
            }
        }
    }
}
