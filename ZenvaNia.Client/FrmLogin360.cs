/*
 * Runs a sign-in through an external account inside an embedded browser, then logs in, binds or
 * registers a local account from what that sign-in returns. Load picks a login provider by
 * LoginTag, splits its UrlPre into a callback address and a parameter name, clears cookie files
 * and opens the provider's login page. Once a page finishes loading, a 500 ms timer polls the
 * browser address for the callback carrying a code. The code is exchanged for a token and user
 * info, and then Login runs. When Login reports a first-time user, the browser is hidden to reveal
 * the register and bind buttons, which run Login again with another operation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using System.Reflection;
using System.IO;

namespace ZenvaNia.Client
{
    public partial class FrmLogin360 : Form
    {
        public FrmLogin360()
        {
            InitializeComponent();
        }

        private ZenvaNia.Common.Tools.ILogin mLogin;
        /// <summary>
        /// Read in Load to choose the provider, so a different tag has to be assigned before the
        /// form loads.
        /// </summary>
        public string LoginTag = "360";

        private string mUrl = "";
        private string mUrlParam = "";
        private string mEmail = "";
        private bool mIsTickLogin = false;
        
        private void FrmLogin360_Load(object sender, EventArgs e)
        {
            TNControlTools.SetIme(this);
            Icon = new Icon(Assembly.GetEntryAssembly().GetManifestResourceStream(string.Format("ZenvaNia.Client.ConfigFile.{0}", "logo_form.ico")));

            // Every later step uses mLogin and its shared Cmd object.
            mLogin = TNLoginFactory.CreateLogin(LoginTag);

            //指定页面不能帮助登陆链接
            string[] strArr = mLogin.UrlPre.Split(new char[] { '?', '&', '=' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArr != null && strArr.Length > 1)
            {
                mUrl = strArr[0].Trim();
                mUrlParam = strArr[strArr.Length - 1].Trim();
            }

            this.Text = string.Format("使用{0}账户登录", mLogin.Friendname);
            // The browser fills the panel and sits above both group boxes, hiding them until a
            // first-time login hides it.
            web.Dock = DockStyle.Fill;
            web.BringToFront();
            // DocumentCompleted is hooked here, after the empty document is assigned.
            web.DocumentText = string.Empty;            
            web.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(web_DocumentCompleted);
           
            //清除cookie
            try
            {
                //删除当前用户Cookies目录下的cookie文件
                String tempDir = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
                if (Directory.Exists(tempDir))
                {
                    String[] files = Directory.GetFiles(tempDir);
                    foreach (String file in files)
                    {
                        // Only .txt files in the current user's Cookies folder are deleted. The
                        // first exception stops the loop and is only written to the console.
                        if (file.EndsWith(".txt"))
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            string strUrl = mLogin.UrlLogin;
            web.Navigate(strUrl);
            // The timer is not started here; web_DocumentCompleted enables it once a page has
            // fully loaded.
            timer.Interval = 500;
        }

        private void web_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (web.ReadyState == WebBrowserReadyState.Complete)
            {
                timer.Enabled = true;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Addresses no longer than UrlPre cannot carry a code, so they are skipped without
            // parsing.
            if (web.Url != null && web.Url.ToString().Length > mLogin.UrlPre.Length)
            {
                Console.WriteLine(web.Url.ToString());
                //指定页面不能帮助登陆链接
                bool bl = web.Url.ToString().StartsWith(mUrl, StringComparison.CurrentCultureIgnoreCase);
                if (!bl)
                {
                    return;
                }

                string[] strArr = web.Url.ToString().Split(new char[] { '?', '&', '#' }, StringSplitOptions.RemoveEmptyEntries);

                //获取带有token的串
                if (strArr == null || strArr.Length == 0)
                {
                    return;
                }

                string str = "";
                foreach (string strItem in strArr)
                {
                    if (strItem.StartsWith(mUrlParam, StringComparison.CurrentCultureIgnoreCase))
                    {
                        str = strItem;
                        break;
                    }
                }

                if (str == "")
                {
                    return;
                }

                //获取带有token的串
                string strCode = "";
                strArr = str.Split(new char[] { '=' });
                // "code=abc" yields "abc". A part with a second '=', such as "code=a=b", splits
                // into three pieces and is ignored.
                if (strArr != null && strArr.Length == 2)
                {
                    strCode = strArr[1].Trim();
                }
                if (strCode == "")
                {
                    return;
                }
                // Polling stops before the network calls. It starts again only when ReNavigate
                // loads a page and DocumentCompleted fires.
                timer.Enabled = false;
                //不能重复登录
                if (mIsTickLogin == true)
                {
                    return;
                }
                mIsTickLogin = true;
                if (!mLogin.GetToken(strCode))
                {
                    mIsTickLogin = false;
                    ReNavigate("网络异常!");
                    return;
                }

                int nState = mLogin.GetUserInfo();
                // A user-info state of 0 or -1 is treated as a network failure.
                if (nState == 0 || nState == -1)
                {
                    mIsTickLogin = false;
                    ReNavigate("网络异常!");
                    return;
                }
                //设置登录参数
                SetData(0, mLogin.Cmd.Username, "D41D8CD98F00B204E9800998ECF8427E");
                // A result of 5 means the external account has no local account yet. The flag
                // stays set and the browser is hidden, so the user can register or bind.
                if (Login("正在验证账户信息") == 5)
                {
                    lblTip.Text = string.Format("Hi, {1},您是首次使用{0}账户登录轻笔记", mLogin.Friendname, mLogin.Cmd.SHOW_NAME);
                    web.Visible = false;
                }
                else
                {
                    mIsTickLogin = false;
                }

                this.Text = string.Format("{0}—使用{1}账户登录", mLogin.Cmd.SHOW_NAME, mLogin.Friendname);
            }
        }

        /// <summary>
        /// 重新加载网页
        /// </summary>
        /// <param name="strMsg"></param>
        private void ReNavigate(string strMsg)
        {
            DialogResult nResult;
            // An empty message skips the question and reloads straight away. Answering No leaves
            // the form as it is.
            if (!string.IsNullOrEmpty(strMsg))
            {
                nResult = MessageBox.Show(strMsg + "\r\n您是否重新登录?", "", MessageBoxButtons.YesNo);
                if (nResult != DialogResult.Yes)
                {
                    return;
                }
            }
            web.Visible = true;
            web.Dock = DockStyle.Fill;
            web.BringToFront();
            //清除cookie
            String tempDir = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
            try
            {
                //删除当前用户Cookies目录下的cookie文件
                if (Directory.Exists(tempDir))
                {
                    String[] files = Directory.GetFiles(tempDir);
                    foreach (String file in files)
                    {
                        if (file.EndsWith(".txt"))//Cookie
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            // Text boxes and the title are reset so the next attempt starts from the login page.
            string strUrl = mLogin.UrlLogin;
            web.Navigate(strUrl);
            txt2.Text = "";
            txt3.Text = "";
            this.Text = string.Format("使用{0}账户登录", mLogin.Friendname);
        }

        /// <summary>
        /// 设置具体某个API请求 必须填写的参数
        /// </summary>
        /// <param name="operation"></param>
        private void SetData(int operation, string username, string pwd = "D41D8CD98F00B204E9800998ECF8427E")
        {
            // Operation 0 is used after the callback, 1 by the bind button and 2 by the register
            // button. Login reads it back to pick its success message.
            mLogin.Cmd.OPERATION = operation;
            // The username is lower-cased and trimmed before it is stored on the shared Cmd
            // object.
            mLogin.Cmd.Username = username.ToLower().Trim();
            mLogin.Cmd.Password = pwd;
            mLogin.Cmd.USER_TYPE = mLogin.User_Type;
        }

        private int Login(string showMsg)
        {
            string errMsg = "";
            mLogin.Cmd.BoPassword = true;
            mLogin.Cmd.BoUsername = true;
            // Both flags on Cmd are set before the shared loading call, which shows showMsg while
            // it runs.
            int ret = TNLogin.Loading(mLogin.Cmd,showMsg);
            if (ret == 5)
            {
                // Returns early and skips the OPERATION reset at the end, leaving the decision to
                // the caller.
                return 5;
            }
            errMsg = TNLogin.Msg;
            switch (ret)
            {
                case -1:
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        // Leading '$' characters are removed from the server message before it is
                        // shown.
                        errMsg = errMsg.TrimStart(new char[] { '$' });
                    }

                    ReNavigate(errMsg);
                    TNAppParam.UserLogin.OPERATION = 0;
                    break;
                case -2:
                    TNAppParam.UserLogin.OPERATION = 0;
                    // A -2 result means the entered username or password was wrong.
                    MessageBox.Show("绑定用户失败：用户名或密码错误");
                    txt3.Text = "";
                    txt2.Focus();
                    txt2.SelectAll();
                    break;
                case 0:
                    string strMsg = "";
                    if (mLogin.Cmd.OPERATION == 1)
                    {
                        strMsg = "绑定账户成功!";
                    }
                    else if (mLogin.Cmd.OPERATION == 2)
                    {
                        // After a registration, the default user data is filled first so the
                        // generated username and PreCode can be shown to the user.
                        TNLogin.FillUserDefaultData(TNDataUser.S.Username);
                        strMsg = string.Format("亲爱的用户，欢迎使用轻笔记\r\n您的轻笔记用户名为: {0},密码为: {1} \r\n\r\n请牢记！", TNDataUser.S.Username, TNDataUser.S.PreCode);
                    }

                    //异步
                    if (mLogin.CanDoSomething)
                    {
                        // DoSomething runs on a thread-pool thread through the delegate's
                        // BeginInvoke, so the main window opens without waiting for it.
                        new Action<ILogin>(AsyncDosomething).BeginInvoke(mLogin, null, null);
                    }

                    if (!string.IsNullOrEmpty(strMsg))
                    {
                        FrmMsg.ShowNormal(strMsg);
                    }
                    
                    TNAppParam.UserLogin.OPERATION = 0;

                    new FrmMain().Show();
                    // Setting DialogResult closes the form when it is shown modally.
                    DialogResult = DialogResult.OK;
                    break;
                case 7:
                    // A result of 7 means the entered local account is already bound elsewhere.
                    // mEmail holds the name entered on the bind attempt.
                    MessageBox.Show(string.Format("绑定账户失败\r\n轻笔记账户 [{0}] 已经绑定了其他的{1}账户!", mEmail, mLogin.Friendname));
                    txt2.Text = "";
                    txt3.Text = "";
                    txt2.SelectAll();
                    break;
                case 8:
                    // A result of 8 means the external account is already bound, so the user is
                    // offered a fresh provider login.
                    errMsg = string.Format("绑定账户失败\r\n {0}账户[{1}] 已经绑定了轻笔记账户!", mLogin.Friendname,mLogin.Cmd.SHOW_NAME);
                    txt2.Text = "";
                    txt3.Text = "";
                    txt2.SelectAll();
                    ReNavigate(errMsg);
                    break;
            }

            TNAppParam.UserLogin.OPERATION = 0;
            return ret;
        }

        /// <summary>
        /// A null login is ignored, because this runs off the UI thread with no caller to report
        /// to.
        /// </summary>
        private void AsyncDosomething(ILogin login)
        {
            if (login == null )
            {
                return;
            }
            login.DoSomething();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {       
            // Reuses the username saved in Cmd by the callback login, with operation 2 to register
            // a new account.
            SetData(2, mLogin.Cmd.Username, "D41D8CD98F00B204E9800998ECF8427E");
            Login("正在注册新用户");
        }

        private void btnBanding_Click(object sender, EventArgs e)
        {
            if (txt2.Text.Trim() == "")
            {
                MessageBox.Show("请输入用户名或邮箱!");
                txt2.Focus();
                return;
            }
            if (txt3.Text == "")
            {
                MessageBox.Show("请输入密码!");
                txt3.Focus();
                return;
            }

            mEmail = txt2.Text.Trim();
            // Only the MD5 of the typed password is sent, and the trimmed name is kept in mEmail
            // for the result-7 message.
            SetData(1, mEmail, TNDataConverter.GetMD5String(txt3.Text));
            Login("正在绑定账户");
        }

        private void txt1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnUpdate_Click(sender, e);
            }
        }

        private void txt3_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnBanding_Click(sender, e);
            }
        }

        private void txt2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {               
                // Enter moves to the password box only when a name has been typed. Enter there
                // then triggers binding.
                if ((sender as Control).Text.Trim() != "")
                {
                    txt3.Focus();
                    txt3.SelectAll();
                }
            }
        }
    }
}
