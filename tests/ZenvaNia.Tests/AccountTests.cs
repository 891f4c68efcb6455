/*
 * Drives the client through account features: email verification, third-party login that binds an
 * existing account or registers a new one, unbinding, checking for updates, and clearing the
 * cache. Each test starts the real client executable in its own application domain, using the stub
 * server that the base class starts. It then drives that domain through an AccountRunner proxy,
 * which answers message boxes and records their text. Results come back as joined strings, and the
 * tests compare those strings with the expected prompts. The update and clear-cache tests also
 * read the log that ZenvaNia.Update.exe writes under the data directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.StubServer;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// 账户与外部服务：验证邮箱、第三方登录(绑定/一键注册)与解除绑定、检查更新、备份/还原/清空缓存。
    /// 程序在以 ZenvaNia.Client.exe 为入口程序集的程序域里运行（做法同 LoginTests），连本测试自己的替身服务器；
    /// 数据目录是 XDG_CONFIG_HOME/ZenvaNia（ZenvaNia.Update.exe 由程序启动，继承这个环境变量，按同样的默认目录找数据）。
    /// Mono 的 Application.StartupPath 取进程命令行的第一项（这里是测试宿主），所以测试期间把它设成 ZenvaNia.Client.exe，
    /// 与 mono ZenvaNia.Client.exe 启动时一样，程序才能在启动目录找到 ZenvaNia.Update.exe。
    /// </summary>
    [Collection("Pages")]
    public class AccountTests : ClientDomainTests
    {
        /// <summary>
        /// Read when the field is initialised, which is before the constructor body changes the
        /// variable, so Dispose can put back the original value.
        /// </summary>
        private readonly string mXdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// The host process's own argument list, kept so Dispose can restore the runtime's main
        /// arguments.
        /// </summary>
        private readonly string[] mArgs = Environment.GetCommandLineArgs();

        /// <summary>
        /// "__Internal" binds the call to a symbol exported by the running Mono runtime itself, not
        /// to a separate native library.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// The base constructor has already started the stub server. XDG_CONFIG_HOME is then set
        /// before any domain is created, so every client and updater started later resolves its
        /// default data directory under mDir/xdg.
        /// </summary>
        public AccountTests() : base("account")
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(mDir, "xdg"));
            // One argument, the client exe, so Application.StartupPath resolves to the directory
            // that holds ZenvaNia.Update.exe.
            mono_runtime_set_main_args(1, new[] { mExe });
        }

        /// <summary>
        /// Undoes the constructor's changes in reverse order, then lets the base class stop the
        /// server, unload the domains and delete mDir.
        /// </summary>
        public override void Dispose()
        {
            mono_runtime_set_main_args(mArgs.Length, mArgs);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", mXdg);
            base.Dispose();
        }

        /// <summary>
        /// The same path XDG_CONFIG_HOME produces for that client name. It is passed to NewDomain
        /// explicitly, so the config's AppDataPath and the updater's default agree.
        /// </summary>
        private string Data(string client = "ZenvaNia")
        {
            return Path.Combine(mDir, "xdg", client);
        }

        /// <summary>
        /// 新程序域：ZenvaNia.Client.exe 从头启动（已有实例，交接后返回），再做 TNMain.Main 其后的启动步骤
        /// </summary>
        private AccountRunner Start(string client = "ZenvaNia")
        {
            // Both the base URL and the update URL point at the stub server's HTTP port, so update
            // checks read files written by PutUpdateFile.
            AppDomain domain = NewDomain(client, Data(client), "http://127.0.0.1:" + mHttpPort);
            Launch(domain);
            // Main has already handed off to the "running" instance and returned, so
            // LoginRunner.Init does the rest of the startup work. AccountRunner is created
            // afterwards in the same domain, so its dialog timer lives on that domain's UI thread.
            Runner<LoginRunner>(domain).Init();
            return Runner<AccountRunner>(domain);
        }

        /// <summary>
        /// 注册 alice 并登录（注册窗体与 TNLogin.Loading），open 时打开主窗体
        /// </summary>
        private AccountRunner Alice(bool open = true)
        {
            // With open false, only the user singleton is logged in and no main form exists.
            // CheckEmail and the second-client login tests need no more than that.
            AccountRunner run = Start();
            run.RegisterAndLogin("alice", "alice@mail.example", "pw123");
            if (open)
            {
                run.OpenMain();
            }
            return run;
        }

        /// <summary>
        /// Polls every 200 ms, for up to 20 seconds, for the last log line containing " action:".
        /// On timeout it returns an explanatory string instead of null, so the caller's EndsWith
        /// assertion prints it.
        /// </summary>
        private static string WaitForLog(string data, string action)
        {
            string log = Path.Combine(data, "Log", "ZenvaNia.Update.log");
            DateTime end = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < end)
            {
                string line = File.Exists(log) ? File.ReadAllLines(log).LastOrDefault(l => l.Contains(" " + action + ":")) : null;
                if (line != null)
                {
                    return line;
                }
                Thread.Sleep(200);
            }
            return "ZenvaNia.Update.exe did not log " + action;
        }

        private void PutUpdateFile(string path, byte[] content)
        {
            // mDir/server is the root handed to the stub server in the base constructor, so these
            // files appear under its update/windows tree.
            string file = Path.Combine(mDir, "server", "update", "windows", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, content);
        }

        [Fact]
        public void CheckEmail_ServerSendsVerificationMail()
        {
            Assert.Equal("验证邮箱已发送至[ alice@mail.example ],请您登录邮箱进行验证!", Alice(false).CheckEmail());
            // The stub server records sent mails in mails.json, and a verification mail carries a
            // "verify" entry there.
            Assert.Contains("\"verify\"", File.ReadAllText(Path.Combine(mDir, "server", "mails.json")));
        }

        [Fact]
        public void ThirdPartyLogin_BindExistingAccount_ThenUnbindInUserInfo()
        {
            // The account is registered from the default client. client2 has a separate data
            // directory, so it can only find the account on the server.
            Alice(false);
            AccountRunner run = Start("client2");
            // The expected text is the prompt, then the logged-in username, then "main" because
            // the main form is visible; " login" would follow if the login form were still shown.
            Assert.Equal("绑定账户成功! alice main", run.LoginWith360("360-42", "Alice360", "alice", "pw123"));
            // The format is binding list before, then prompts joined by " / ", then the binding
            // list after. The trailing empty part shows the list is empty after unbinding.
            Assert.Equal("360：Alice360 | 您是否要解除与[360：Alice360]的绑定？ / 解除绑定成功! | ", run.UnbindInUserInfo());
        }

        [Fact]
        public void ThirdPartyLogin_OneClickRegister_GivesPrecodePassword()
        {
            // A null username makes LoginWith360 press the one-click button instead of binding.
            string msg = Start().LoginWith360("360-7", "Bob360", null, null);
            Assert.StartsWith("亲爱的用户，欢迎使用轻笔记\r\n您的轻笔记用户名为: tn5_360-7,密码为: ", msg);
            // The password is the text between the marker and the next space. For example,
            // "...密码为: 123456 ..." yields "123456".
            string precode = msg.Split(new[] { "密码为: " }, StringSplitOptions.None)[1].Split(' ')[0];
            Assert.Equal(6, precode.Length);
            // 0 is the same success value RegisterAndLogin expects from Loading, so the generated
            // password works from a fresh client.
            Assert.Equal(0, Start("client2").Login("tn5_360-7", precode));
        }

        [Fact]
        public void CheckForUpdates_NewVersion_DownloadsSetupAndRunsUpdater()
        {
            AccountRunner run = Alice();
            byte[] setup = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(typeof(FrmMain).Assembly.Location), "ZenvaNia.Update.exe"));
            // The version file carries the client's own protocol revision, and latest.txt names
            // 1.0.1 as newer.
            PutUpdateFile("config/version.txt", System.Text.Encoding.UTF8.GetBytes(TNAppParam.AutoUpdateProtocolRevision + "\n"));
            PutUpdateFile("config/latest.txt", System.Text.Encoding.UTF8.GetBytes("1.0.1\n"));
            // Each list line holds a version, a date and an MD5 hash. BitConverter.ToString yields
            // "AB-CD-..." form, so the dashes are removed to get plain uppercase hex.
            PutUpdateFile("config/list.txt", System.Text.Encoding.UTF8.GetBytes("1.0.0 2026-01-01 x\n1.0.1 2026-02-01 " + BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(setup)).Replace("-", "") + "\n"));
            PutUpdateFile("changelog/ChangeLog-1.0.1.txt", System.Text.Encoding.UTF8.GetBytes("修复若干问题"));
            PutUpdateFile("setup/compact/ZenvaNia-1.0.1-Compact-Setup.exe", setup);
            Assert.Equal("轻笔记 可更新到 [1.0.1] 版本，更新日志如下： 修复若干问题<br/><br/> | 升级包下载完毕，您是否要立即退出轻笔记并升级？\r\n点否将保存安装文件供您手动升级轻笔记!", run.CheckForUpdatesAndDownload());
            // The download is saved as ZenvaNia-Setup.exe in the data directory, byte for byte
            // equal to the served package.
            Assert.Equal(setup, File.ReadAllBytes(Path.Combine(Data(), "ZenvaNia-Setup.exe")));
            // The client answered Yes to the download prompt, so it started the updater with
            // /setup, and the updater logged the path of the installer it launched.
            Assert.EndsWith("/setup: 已启动安装程序 " + Path.Combine(Data(), "ZenvaNia-Setup.exe"), WaitForLog(Data(), "/setup"));
        }

        [Fact]
        public void CheckForUpdates_UpdateHostHasNoVersionInfo_ShowsNetworkError()
        {
            // No update files were written for this test, so the version check gets nothing and
            // the client reports a network error.
            Assert.Equal("网络错误,检查更新失败!", Alice().CheckForUpdates());
        }

        [Fact]
        public void ClearCache_DeletesDatabaseAndAttachmentCache()
        {
            AccountRunner run = Alice();
            // An attachment file is created so the test can show the whole Att directory is
            // removed, not just emptied.
            Directory.CreateDirectory(Path.Combine(Data(), "Att"));
            File.WriteAllText(Path.Combine(Data(), "Att", "1.dat"), "x");
            run.ClearCache();
            Assert.EndsWith("/clear: 已清空本地缓存 " + Data(), WaitForLog(Data(), "/clear"));
            Assert.False(File.Exists(Path.Combine(Data(), "ZenvaNia.db")));
            Assert.False(Directory.Exists(Path.Combine(Data(), "Att")));
            // Config is kept, so clearing the cache leaves the settings in place.
            Assert.True(Directory.Exists(Path.Combine(Data(), "Config")));
        }
    }

    /// <summary>
    /// 在以 ZenvaNia.Client.exe 为入口程序集的程序域里操作账户相关的窗体。
    /// </summary>
    public class AccountRunner : MarshalByRefObject
    {
        /// <summary>
        /// Texts of error and message forms seen by the timer, in order; Msgs and LoginWith360 read
        /// and clear them.
        /// </summary>
        private readonly List<string> mMsgs = new List<string>();
        /// <summary>
        /// The result the timer gives every unanswered message box. OpenMain and LoginWith360 set
        /// it to No for their duration and restore Yes afterwards.
        /// </summary>
        private DialogResult mAnswer = DialogResult.Yes;

        /// <summary>
        /// The timer is a Windows Forms timer, so its ticks run only while this domain's UI thread
        /// processes messages: in Pump, in DoEvents or inside a modal dialog's loop.
        /// </summary>
        public AccountRunner()
        {
            // 提示框记下内容，以 mAnswer 关闭；未处理异常的窗体也记下并关闭，测试不会卡住
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // ToList copies the forms first, because closing a form during the loop would
                // change Application.OpenForms.
                foreach (FrmError form in Application.OpenForms.OfType<FrmError>().Where(f => f.Visible).ToList())
                {
                    mMsgs.Add("FrmError: " + PageTestEnv.Get<TextBox>(form, "txtDetail").Text);
                    form.Close();
                }
                // Only boxes still at DialogResult.None are taken. A box answered on one tick may
                // still be visible on the next, and without this filter its text would be recorded
                // twice.
                foreach (FrmMsg form in Application.OpenForms.OfType<FrmMsg>().Where(f => f.Visible && f.DialogResult == DialogResult.None).ToList())
                {
                    mMsgs.Add(form.Tip);
                    form.DialogResult = mAnswer;
                }
            };
            timer.Start();
        }

        private string Msgs()
        {
            string msgs = string.Join(" / ", mMsgs);
            mMsgs.Clear();
            return msgs;
        }

        /// <summary>
        /// Processes messages every 20 ms until done returns true or the time runs out. A timeout
        /// is silent, and the caller's assertion reports it. Pump(() =&gt; false, 2) just pumps for
        /// two seconds.
        /// </summary>
        private static void Pump(Func<bool> done, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static FrmMain Main()
        {
            // Last returns the most recently opened main form; with none open, Enumerable.Last
            // throws InvalidOperationException.
            return Application.OpenForms.OfType<FrmMain>().Last();
        }

        public void RegisterAndLogin(string username, string email, string pwd)
        {
            LoginRunner login = new LoginRunner();
            // An empty string from Register means no error message was shown.
            Assert.Equal("", login.Register(username, email, pwd));
            Assert.Equal(0, login.Loading(null, null));
        }

        public int Login(string username, string pwd)
        {
            return new LoginRunner().Loading(username, pwd);
        }

        /// <summary>
        /// 与登录成功后相同：显示主窗体（首次提示答“否”），执行首次激活，等开始时的同步任务（取绑定列表）做完
        /// </summary>
        public void OpenMain()
        {
            // No answers the first-run prompt shown on the main form.
            mAnswer = DialogResult.No;
            FrmMain frm = new FrmMain();
            frm.Show();
            Application.DoEvents();
            // Activation is called directly because nothing activates the form by itself here.
            PageTestEnv.Call(frm, "FrmMain_Activated", frm, EventArgs.Empty);
            // Pumps for two seconds first, so the sync started by activation is under way before
            // the next wait checks IsSyncing, which could otherwise be false before syncing
            // begins.
            Pump(() => false, 2);
            Pump(() => !TNDataSync.S.IsSyncing);
            mAnswer = DialogResult.Yes;
            // Drops prompts collected while opening, so later calls return only their own
            // messages.
            Msgs();
        }

        public string CheckEmail()
        {
            // The form is never shown. The click handler is called directly and the form is
            // disposed when the using block ends.
            using (FrmUserInfo frm = new FrmUserInfo(TNDataUser.S))
            {
                PageTestEnv.Call(frm, "btnCheckEmail_Click", null, EventArgs.Empty);
            }
            return Msgs();
        }

        /// <summary>
        /// 登录窗体上点第三方(360)登录：浏览器里的授权和服务商的令牌、用户信息接口在这里做不到（见 README），
        /// 所以在 FrmLogin360 里填上它们会给出的令牌和用户信息，再点“绑定账户”(username 不为 null)或“一键使用”。
        /// 返回提示、登录的用户名，以及主窗体是否打开。
        /// </summary>
        public string LoginWith360(string uniqueId, string showName, string username, string pwd)
        {
            // FrmLogin360 opens modally from LoginWith, so the callback is registered first; the
            // OnShown timer then fires inside the dialog's message loop.
            mAnswer = DialogResult.No;
            FrmLogin login = new FrmLogin();
            login.Show();
            Application.DoEvents();
            PageTestEnv.OnShown<FrmLogin360>(frm =>
            {
                ILogin provider = PageTestEnv.Get<ILogin>(frm, "mLogin");
                provider.Cmd.UNIQUE_ID = uniqueId;
                provider.Cmd.SHOW_NAME = showName;
                provider.Cmd.ACCESS_TOKEN = "token-" + uniqueId;
                if (username != null)
                {
                    PageTestEnv.Get<TNTextBox>(frm, "txt2").Text = username;
                    PageTestEnv.Get<TNTextBox>(frm, "txt3").Text = pwd;
                    PageTestEnv.Call(frm, "btnBanding_Click", null, EventArgs.Empty);
                }
                else
                {
                    PageTestEnv.Call(frm, "btnUpdate_Click", null, EventArgs.Empty);
                }
            });
            PageTestEnv.Call(login, "LoginWith", "360");
            Application.DoEvents();
            // Leaves out prompts containing that text and clears the list without Msgs, so only
            // the login's own prompts are returned.
            string msg = string.Join(" / ", mMsgs.Where(m => !m.Contains("笔记防偷看")));
            mMsgs.Clear();
            mAnswer = DialogResult.Yes;
            if (username == null)
            {
                return msg;
            }
            FrmMain main = Application.OpenForms.OfType<FrmMain>().FirstOrDefault();
            if (main != null)
            {
                // Xvfb 没有窗口管理器，不会自动激活
                PageTestEnv.Call(main, "FrmMain_Activated", main, EventArgs.Empty);
            }
            Pump(() => !TNDataSync.S.IsSyncing);
            // Example result: "绑定账户成功! alice main" when the main form opened and the login form is
            // hidden.
            return string.Format("{0} {1} {2}{3}", msg, TNDataUser.S.Username, main != null && main.Visible ? "main" : "no main", login.Visible ? " login" : "");
        }

        /// <summary>
        /// 菜单“用户信息”：返回绑定列表、解除绑定(选第一项)后的提示和列表
        /// </summary>
        public string UnbindInUserInfo()
        {
            string before = null, after = null, msg = null;
            // Waits for the sync started by login to fill the binding list. The unbinding below
            // selects item 0, so the list needs at least one entry.
            Pump(() => TNAppParam.BindingList.Count > 0);
            PageTestEnv.OnShown<FrmUserInfo>(frm =>
            {
                ListBox list = PageTestEnv.Get<ListBox>(frm, "lstBinding");
                before = string.Join(",", list.Items.Cast<object>());
                list.SelectedIndex = 0;
                PageTestEnv.Call(frm, "btnUnBinding_Click", null, EventArgs.Empty);
                // Pumps inside FrmUserInfo's modal loop until the timer has confirmed the Yes
                // prompt and recorded the result prompt.
                Pump(() => mMsgs.Any(m => m.Contains("解除绑定")));
                msg = Msgs();
                after = string.Join(",", list.Items.Cast<object>());
                // Setting DialogResult ends the modal loop, so the Call below returns and before,
                // msg and after are filled.
                frm.DialogResult = DialogResult.OK;
            });
            PageTestEnv.Call(Main(), "tsmItemUserInfo_Click", null, EventArgs.Empty);
            return string.Format("{0} | {1} | {2}", before, msg, after);
        }

        public string CheckForUpdates()
        {
            PageTestEnv.Call(Main(), "tsmItemCheckRevision_Click", null, EventArgs.Empty);
            // Returns as soon as the first prompt is recorded, or after 20 seconds with an empty
            // string.
            Pump(() => mMsgs.Count > 0);
            return Msgs();
        }

        /// <summary>
        /// 菜单“检查更新”：新版本窗体打开后点“下载”，下载并校验后答“是”（退出并运行 ZenvaNia.Update.exe /setup）。
        /// 返回更新窗体的版本和更新日志，以及下载完毕的提示。
        /// </summary>
        public string CheckForUpdatesAndDownload()
        {
            PageTestEnv.Call(Main(), "tsmItemCheckRevision_Click", null, EventArgs.Empty);
            Pump(() => Application.OpenForms.OfType<FrmUpdate>().Any(f => f.Visible));
            // Single throws if no update form, or more than one, is open.
            FrmUpdate frm = Application.OpenForms.OfType<FrmUpdate>().Single();
            string info = PageTestEnv.Get<Label>(frm, "lblRevision").Text + " " + frm.AutoUpdateParam.ChangeLog;
            PageTestEnv.Call(frm, "btnDownLoad_Click", null, EventArgs.Empty);
            // Waits for the download-finished prompt. The timer answers it with Yes, which makes
            // the client exit and run the updater.
            Pump(() => mMsgs.Count > 0);
            return info + " | " + Msgs();
        }

        /// <summary>
        /// 主窗体菜单项（备份、还原）：确认答“是”
        /// </summary>
        public void Menu(string handler)
        {
            // Confirmation boxes raised by the handler are answered with mAnswer, Yes by default,
            // on later timer ticks.
            PageTestEnv.Call(Main(), handler, null, EventArgs.Empty);
            Application.DoEvents();
        }

        /// <summary>
        /// 菜单“清空本地缓存”：确认窗体点“清空”
        /// </summary>
        public void ClearCache()
        {
            // FrmClearData is modal, so the OK answer is registered before the menu handler opens
            // it.
            PageTestEnv.OnShown<FrmClearData>(frm => frm.DialogResult = DialogResult.OK);
            PageTestEnv.Call(Main(), "tsmItemClearDb_Click", null, EventArgs.Empty);
            Application.DoEvents();
        }
    }
}
