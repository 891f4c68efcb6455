/*
 * Drives the client's login, registration, password-reset, proxy-setting and close-login flows
 * through its real forms, one application domain per start, against the stub server on this test's
 * port. Start builds a domain for a named data directory and launches the client there. Main only
 * hands over and returns, so Start then calls Init to repeat the startup steps Main skipped.
 * Registered adds a successful registration of alice on top of Start, and a second directory name
 * such as client2 stands for another installation using the same server account. LoginRunner fills
 * controls by name, invokes click handlers by reflection and collects message-box text through
 * CatchMsg.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.StubServer;
using ZenvaNia.Sync;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// 启动与登录窗体。登录代码用 Assembly.GetEntryAssembly() 读内嵌资源，所以每个测试在一个
    /// 以 ZenvaNia.Client.exe 为入口程序集的应用程序域里运行（先占住单实例事件，TNMain.Main 按“第二个实例”交接后返回），
    /// 连接本测试自己端口上的替身服务器。
    /// </summary>
    public class LoginTests : ClientDomainTests
    {
        public LoginTests() : base("login")
        {
        }

        /// <summary>
        /// 在新的程序域里启动 ZenvaNia.Client.exe（数据目录 client），返回其中的 LoginRunner。
        /// </summary>
        private LoginRunner Start(string client, params string[] args)
        {
            // Each call gets its own domain whose data directory is named by client, so two names
            // mean two separate installations.
            AppDomain domain = NewDomain(client);
            // Launch must report the handover; Main therefore returned early and none of its later
            // startup steps ran in this domain.
            Assert.True(Launch(domain, args), "the second start signals the running instance");
            LoginRunner runner = Runner<LoginRunner>(domain);
            // Init must come before any other runner call: it loads saved logins, applies the
            // proxy file to TNDataSync and registers the sync actions.
            runner.Init();
            return runner;
        }

        private LoginRunner Registered(string client)
        {
            LoginRunner run = Start(client);
            Assert.Equal("", run.Register("alice", "alice@mail.example", "pw123"));
            return run;
        }

        /// <summary>
        /// The expected prompt is taken from R.Word. An empty username expects entry 9. A username
        /// with the password left empty expects entry 10.
        /// </summary>
        [Theory]
        [InlineData("", 9)]
        [InlineData("alice", 10)]
        public void PasswordLogin_EmptyField_ShowsPrompt(string username, int wordKey)
        {
            LoginRunner run = Start("client");
            Assert.Equal(R.Word[wordKey], run.LoginClick(username));
        }

        [Fact]
        public void Register_CreatesServerAccountAndLogsIn()
        {
            LoginRunner run = Registered("client");
            // null credentials make Loading use the TNUserLogin the registration form produced; 0
            // is success.
            Assert.Equal(0, run.Loading(null, null));
            Assert.Equal("alice", run.CurrentUsername());
        }

        [Fact]
        public void PasswordLogin_ServerAccount_LogsInOnNewClient()
        {
            // The account exists only because the first installation registered it, so a
            // successful login from client2 has to go through the server.
            Registered("client");
            LoginRunner run = Start("client2");
            Assert.Equal(0, run.Loading("alice", "pw123"));
            Assert.Equal("alice", run.CurrentUsername());
        }

        [Fact]
        public void PasswordLogin_WrongPassword_FailsWithServerMessage()
        {
            Registered("client");
            LoginRunner run = Start("client2");
            Assert.NotEqual(0, run.Loading("alice", "wrong"));
            // TNLogin.Msg holds the failure text, and the test only checks that it mentions the
            // password.
            Assert.Contains("密码", run.LoginMsg());
        }

        [Fact]
        public void AutoLogin_SavedLoginSignsInOnNextStart()
        {
            LoginRunner run = Registered("client");
            // Logging in with autoLogin true saves the flag, so the next Start on the same
            // directory must sign in without a form.
            Assert.Equal(0, run.Loading(null, null, true));
            Assert.True(Start("client").AutoLoading());
        }

        [Fact]
        public void ForgetPwd_ServerSendsResetMail()
        {
            LoginRunner run = Registered("client");
            Assert.Contains("重置密码", run.ForgetPwd("alice"));
            // The stub server records sent mails in server/mails.json under mDir, so the reset
            // mail's recipient can be checked there.
            Assert.Contains("alice@mail.example", File.ReadAllText(Path.Combine(mDir, "server", "mails.json")));
            Assert.Contains("不存在", run.ForgetPwd("nobody"));
        }

        [Fact]
        public void LoginSetting_SavesProxyForNextConnection()
        {
            LoginRunner run = Start("client");
            // The left half is read back from the proxy file: enabled, address, port, type. The
            // right half is the connection settings TNDataSync holds after SetServer. Combo index
            // 1 must therefore yield Socks5.
            Assert.Equal("True proxy.example 3128 Socks5 | True proxy.example 3128", run.SaveProxy("proxy.example", "3128"));
        }

        [Fact]
        public void CloseLogin_AnswerNo_KeepsLoginOpen()
        {
            LoginRunner run = Start("client");
            // True means the login form survived a close request answered with No.
            Assert.True(run.CloseLoginAnswerNo());
        }
    }

    /// <summary>
    /// 在以 ZenvaNia.Client.exe 为入口程序集的程序域里操作登录窗体与 TNLogin。
    /// </summary>
    public class LoginRunner : MarshalByRefObject
    {
        /// <summary>
        /// Written by CatchMsg's timer tick and read after the action returns; both run on the same
        /// UI thread.
        /// </summary>
        private string mLastMsg;

        /// <summary>
        /// TNMain.Main 在单实例检查之后的启动步骤（交接返回时没有执行）。
        /// </summary>
        public void Init()
        {
            // Repeats the steps TNMain.Main runs after its single-instance check: read saved
            // logins, apply the saved proxy, register sync actions.
            TNLoginTools.ReadUserLogins();
            TNDataSync.S.SetServer(new TNProxyTools().ReadProxy(TNAppParam.ProxyFile));
            TNSyncCenter.S.RegAction();
        }

        public string LoginClick(string username)
        {
            using (FrmLogin frm = new FrmLogin())
            {
                PageTestEnv.Get<ComboBox>(frm, "comboUsername").Text = username;
                // Returns the last message-box text, or null when clicking login showed none.
                return CatchMsg(() => PageTestEnv.Call(frm, "btnLogin_Click", null, EventArgs.Empty));
            }
        }

        public string[] UpdateConfigFileMissing()
        {
            TNLogin.CheckDB();
            TNAppParam.UserSetting.Init();
            // UpdateConfigFile is private static, so it is reached by reflection and invoked with
            // no target and no arguments.
            bool ok = (bool)typeof(TNLogin).GetMethod("UpdateConfigFile", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            List<string> missing = new[] { TNAppParam.ConfigThumbnailPath + "20000", TNAppParam.ConfigThumbnailPath + "10005", TNAppParam.ConfigMinAttThumbnailPath + "20014",
                TNAppParam.ConfigThumbnailPath + "UnDownload.png", TNAppParam.ConfigThumbnailPath + "loading.gif", TNAppParam.TemplatePath + "Note.html" }.Where(f => !File.Exists(f)).ToList();
            // Besides missing files, a false return and an unchanged LastRevision are reported as
            // entries, so an empty array means every check passed.
            if (!ok) missing.Add("UpdateConfigFile returned false");
            if (TNAppParam.UserSetting.LastRevision != TNAppParam.Revision) missing.Add("LastRevision");
            return missing.ToArray();
        }

        /// <summary>
        /// 注册窗体：成功返回 ""，否则返回提示。
        /// </summary>
        public string Register(string username, string email, string pwd)
        {
            // The local database must exist before the registration form writes to it.
            TNLogin.CheckDB();
            using (FrmNewUser frm = new FrmNewUser())
            {
                PageTestEnv.Get<TextBox>(frm, "txtUsername").Text = username;
                PageTestEnv.Get<TextBox>(frm, "txtEmail").Text = email;
                PageTestEnv.Get<TextBox>(frm, "txtPassword").Text = pwd;
                PageTestEnv.Get<TextBox>(frm, "txtPassword2").Text = pwd;
                string msg = CatchMsg(() => PageTestEnv.Call(frm, "btnOK_Click", null, EventArgs.Empty));
                // A form that did not close with OK returns its prompt, or "not OK" when no prompt
                // appeared.
                if (frm.DialogResult != DialogResult.OK) return msg ?? "not OK";
                // Stored so that a later Loading(null, ...) can log in with the registered
                // account.
                TNAppParam.UserLogin = frm.UserConfig;
                return "";
            }
        }

        /// <summary>
        /// 与 FrmLogin.LoginByUP 相同的登录步骤；username 为 null 时用注册得到的 UserLogin。
        /// </summary>
        public int Loading(string username, string pwd, bool autoLogin = false)
        {
            // The password is passed as its MD5 string, as the login form does.
            TNUserLogin login = username == null ? TNAppParam.UserLogin : new TNUserLogin(username, TNDataConverter.GetMD5String(pwd), true, true, false);
            // Created on demand because this domain may not have read any saved logins yet.
            if (TNAppParam.UserLogins == null) TNAppParam.UserLogins = new TNUserLogins();
            // AutoLogin is set before ChangeTNUserLogin so the flag is part of what that call
            // handles.
            TNAppParam.UserLogins.AutoLogin = autoLogin;
            TNAppParam.UserLogins.ChangeTNUserLogin(true);
            return TNLogin.Loading(login, "");
        }

        public bool AutoLoading()
        {
            return TNLogin.AutoLoading();
        }

        public string CurrentUsername()
        {
            return TNDataUser.S.Username;
        }

        public string LoginMsg()
        {
            return TNLogin.Msg;
        }

        public string ForgetPwd(string username)
        {
            using (FrmForgetPwd frm = new FrmForgetPwd())
            {
                PageTestEnv.Get<TextBox>(frm, "txtUsername").Text = username;
                return CatchMsg(() => PageTestEnv.Call(frm, "btnOK_Click", null, EventArgs.Empty));
            }
        }

        /// <summary>
        /// 设置代理并确定；返回代理文件读回的值与交给 TNDataSync 之后的连接设置。
        /// </summary>
        public string SaveProxy(string address, string port)
        {
            using (FrmLoginSetting frm = new FrmLoginSetting())
            {
                // The form edits the current server settings; after OK, its Server is passed back
                // to TNDataSync below.
                frm.Server = TNDataSync.S.ServerInfo;
                PageTestEnv.Get<CheckBox>(frm, "chkProxy").Checked = true;
                PageTestEnv.Get<ComboBox>(frm, "cmbProxyType").SelectedIndex = 1;
                PageTestEnv.Get<TextBox>(frm, "txtAddress").Text = address;
                PageTestEnv.Get<TextBox>(frm, "txtPort").Text = port;
                PageTestEnv.Call(frm, "btnOK_Click", null, EventArgs.Empty);
                TNDataSync.S.SetServer(frm.Server);
            }
            // Read from the file after the form is gone, to check what was persisted separately
            // from what is in memory.
            TNServerInfo saved = new TNProxyTools().ReadProxy(TNAppParam.ProxyFile);
            TNServerInfo used = TNDataSync.S.ServerInfo;
            return string.Format("{0} {1} {2} {3} | {4} {5} {6}", saved.EnableProxy, saved.ProxyAddress, saved.ProxyPort, saved.ProxyType, used.EnableProxy, used.ProxyAddress, used.ProxyPort);
        }

        /// <summary>
        /// 与 TNMain.ShowForm 相同：没有可自动登录的用户时打开登录窗体；关闭时回答“否”。
        /// </summary>
        public bool CloseLoginAnswerNo()
        {
            // If a saved login signs in automatically, no login form would open; false then fails
            // the test.
            if (TNLogin.AutoLoading()) return false;
            FrmLogin frm = new FrmLogin();
            // The form is shown and messages are pumped so it has a handle and is visible before
            // the close request.
            frm.Show();
            Application.DoEvents();
            // The answer is arranged before Close so that the confirmation raised while closing
            // receives No.
            PageTestEnv.Answer(DialogResult.No);
            frm.Close();
            Application.DoEvents();
            // A disposed or hidden form counts as closed.
            bool open = !frm.IsDisposed && frm.Visible;
            frm.Dispose();
            return open;
        }

        /// <summary>
        /// 执行 act，期间出现的提示框记下内容并关闭；返回最后一条提示。
        /// </summary>
        private string CatchMsg(System.Action act)
        {
            // Reset so a prompt from an earlier call is never returned.
            mLastMsg = null;
            // A WinForms timer ticks on this thread, so it fires while a modal message box runs
            // its own loop inside act.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Only a visible FrmMsg is taken, and only the first one per tick.
                FrmMsg msg = Application.OpenForms.OfType<FrmMsg>().FirstOrDefault(f => f.Visible);
                if (msg != null)
                {
                    mLastMsg = msg.Tip;
                    // Setting DialogResult closes the modal box so act can continue.
                    msg.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            act();
            // Disposing the timer stops it, so later boxes are not caught.
            timer.Dispose();
            return mLastMsg;
        }
    }
}
