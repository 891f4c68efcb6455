/*
 * Runs a Sina Weibo authorization inside an embedded browser using the request-token,
 * authorization and access-token steps of the assigned TNSWeibo. Login first shows a local page,
 * asks the API for a request token, then navigates to the authorization URL. Each
 * DocumentCompleted scans the loaded page for the verifier code, stores it in TNSData.Verifier,
 * exchanges it for an access token, fetches the user info and raises SuccessEvent. The mSuccess
 * flag is shared by these steps so that a code is processed only once. SWeibo must be set before
 * Login is called.
 */
using System;
using System.Windows.Forms;
using ZenvaNia.Common;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Sinamb;

#pragma warning disable 169

namespace ZenvaNia.Client
{
    /// <summary>
    /// 用以连接到新浪微博的对话框
    /// </summary>
    public partial class TNSinaLoginControl
        : UserControl
    {
        /// <summary>
        /// Token请请求成功
        /// </summary>
        public event EventHandler SuccessEvent;
        /// <summary>
        /// token请求是否成功
        /// </summary>
        private bool mSuccess;
        /// <summary>
        /// 成功后生成的Token
        /// </summary>
        private string mToken;
        /// <summary>
        /// 成功后获取到的新浪微博帐号信息
        /// </summary>
        private TNSUserInfo mSUserInfo;
        /// <summary>
        /// 新浪微博Api
        /// </summary>
        private TNSWeibo mSWeibo;

        /// <summary>
        /// 新浪微博Api
        /// </summary>
        public TNSWeibo SWeibo
        {
            get
            {
                return mSWeibo;
            }
            set
            {
                mSWeibo = value;
            }
        }

        /// <summary>
        /// Token
        /// </summary>
        public string Token
        {
            // Stays null until GetAccessToken succeeds in the DocumentCompleted handler.
            get
            {
                return mToken;
            }
        }

        /// <summary>
        /// 新浪微博用户信息
        /// </summary>
        public TNSUserInfo SUserInfo
        {
            // Stays null until the access token has been obtained and GetTNSUserInfo returned a
            // value.
            get
            {
                return mSUserInfo;
            }
        }

        /// <summary>
        /// 初始化新浪微博登陆控件
        /// </summary>
        public TNSinaLoginControl()
            : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 连接到新浪微博
        /// </summary>
        public void Login()
        {
            webBrowser.AllowNavigation = true;
            // Shows the sinambLogin.html page from the application folder, and DoEvents lets that
            // navigation be processed before the blocking API calls below.
            string lStartupPath = Application.StartupPath;
            webBrowser.Navigate(string.Format("{0}\\sinambLogin.html", lStartupPath));
            Application.DoEvents();
            if (mSWeibo == null)
            {
                throw new ArgumentNullException("mSCenter");
            }

            // On failure, Failed may call Login again, so retries recurse through this method.
            if (!mSWeibo.GetRequestToken())
            {
                Failed();
                return;
            }
            // Removing before adding keeps exactly one subscription, because Login runs again on
            // every retry.
            webBrowser.DocumentCompleted -= webBrowser_DocumentCompleted;
            webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
            webBrowser.Navigate(mSWeibo.GetAuthoriztionURL());
        }

        /// <summary>
        /// 访问新浪微博文档后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Once a verifier has been accepted, later page loads, including those caused by
            // rewriting the page below, are ignored.
            if (mSuccess)
            {
                return;
            }
            try
            {
                if (webBrowser.Document != null)
                {
                    //隐藏"取消"按钮
                    var lEments = webBrowser.Document.GetElementsByTagName("em");
                    // Only the first em element whose text is the cancel label is handled, and its
                    // parent element is removed.
                    foreach (HtmlElement lHtmlElement in lEments)
                    {
                        if (lHtmlElement.InnerText == "取消")
                        {
                            var obj = lHtmlElement.DomElement as mshtml.IHTMLElement;
                            if (obj.parentElement == null)
                            {
                                break;
                            }
                            obj.parentElement.outerHTML = "";
                            Application.DoEvents();
                            break;
                        }
                    }

                    lEments = webBrowser.Document.GetElementsByTagName("div");
                    HtmlElement lTempHtmlElement = null;
                    string lInnerHtmlString = null;
                    if (lEments != null && lEments.Count > 0)
                    {
                        foreach (HtmlElement lHtmlElement in lEments)
                        {
                            // The first div, in document order, whose HTML contains the marker
                            // text is taken, and its plain text is kept for parsing.
                            if (lHtmlElement.InnerHtml != null && lHtmlElement.InnerHtml.IndexOf("获取到的授权码") > -1)
                            {
                                lTempHtmlElement = lHtmlElement;
                                lInnerHtmlString = lHtmlElement.InnerText;
                                break;
                            }
                        }
                    }
                    if (lInnerHtmlString != null)
                    {
                        // Keeps the text after the full-width colon, so "获取到的授权码：123456" becomes
                        // "123456". Without a colon, IndexOf gives -1 and the whole text is kept.
                        lInnerHtmlString = lInnerHtmlString.Substring(lInnerHtmlString.IndexOf("：") + 1);
                        int lVerifierCode = 0;
                        if (lInnerHtmlString != null)
                        {
                            int.TryParse(lInnerHtmlString.Trim(), out lVerifierCode);
                        }
                        // Text that is not a number, is zero or is too large for an int leaves
                        // lVerifierCode at 0. mSuccess then stays false, so the next page load is
                        // scanned again.
                        if (lVerifierCode == 0)
                        {
                            return;
                        }

                        // The trimmed text is stored, not the parsed number.
                        TNSData.Verifier = lInnerHtmlString.Trim();
                        // Set before the page is rewritten and the token is exchanged, so the
                        // document events these cause are skipped at the top of the handler.
                        mSuccess = true;
                        if (lTempHtmlElement != null)
                        {
                            lTempHtmlElement.InnerHtml = "" + "<br/>" + "<br/>" + "<br/>" + "<br/>" + "<br/>" + 
                                "<br/>" + "<br/>" + "<br/>" + "<center><B>系统正在验证授权，请稍后！</B></center>" + 
                                "<br/>" + "<br/>" + "<br/>" + "<br/>" + "<br/>" + "<br/>" + "<br/>";
                        }
                        // On failure the flag is cleared and the whole flow restarts from the
                        // local page.
                        if (!mSWeibo.GetAccessToken(ref mToken))
                        {
                            MessageBox.Show("授权失败，请重试!");
                            mSuccess = false;
                            Login();
                            return;
                        }
                        mSUserInfo = mSWeibo.GetTNSUserInfo();
                        // A null result returns with mSuccess still true, so no event is raised
                        // and later pages are ignored.
                        if (mSUserInfo == null)
                        {
                            return;
                        }
                        MessageBox.Show("授权成功，可以发送新浪微博啦！");
                        if (SuccessEvent != null)
                        {
                            // Passes null event data, so handlers read Token and SUserInfo from
                            // the control.
                            SuccessEvent(this, null);
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                // Clearing the flag lets a later page load attempt the exchange again.
                mSuccess = false;
                MessageBox.Show(lException.Message);
            }
        }

        /// <summary>
        /// 连接到新浪微博失败处理
        /// </summary>
        private void Failed()
        {
            //连接失败
            if (webBrowser.Document != null)
            {
                // Acts only when the current document has a "status" element; otherwise the
                // failure shows no prompt.
                HtmlElement lHtmlElementDiv = webBrowser.Document.GetElementById("status");
                if (lHtmlElementDiv != null)
                {
                    lHtmlElementDiv.InnerHtml = "连接新浪微博失败！";
                    var result = FrmMsg.ShowYesNo("连接新浪微博失败!是否重新连接？");
                    if (result == DialogResult.Yes)
                    {
                        Login();
                    }
                    else
                    {
                        // Declining the retry closes the hosting form, if there is one.
                        var lForm = this.FindForm();
                        if (lForm != null)
                        {
                            lForm.Close();
                        }
                    }
                }
            }
        }
    }
}
