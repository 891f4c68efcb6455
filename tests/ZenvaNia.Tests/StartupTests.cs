/*
 * Tests command-line switches and the single-instance handover. The running instance is an
 * application domain in this process, set up in two steps. First this process takes TNMain's own
 * single-instance event, so Main in that domain only signals and returns. Then alice is registered
 * there and the main window opened. A real mono process started with the switch under test shares
 * that domain's data directory through XDG_CONFIG_HOME, signals the instance and must exit within
 * 30 seconds. StartupRunner, inside the domain, pumps messages until the front note or a message
 * box shows the expected text. The two first-instance tests instead save an auto-login, release
 * the event, unload the domain, and run Main as a first instance in a fresh domain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;
using ZenvaNia.HtmlEditor;
using ZenvaNia.StubServer;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// 启动开关与单实例交接（TNMain）。运行中的实例是本进程里以 ZenvaNia.Client.exe 为入口程序集的程序域（做法同
    /// MainWindowTests）；本进程先用 TNMain 自己的单实例事件（stubs/NamedEvent，跨进程）占住事件，
    /// 第二次启动是真正的 mono 进程，XDG_CONFIG_HOME 让它与程序域用同一个数据目录。
    /// </summary>
    public class StartupTests : ClientDomainTests
    {
        /// <summary>
        /// The single-instance event held by this process for the running instance; closed in
        /// Dispose.
        /// </summary>
        private WaitHandle mRunning;

        public StartupTests() : base("start")
        {
            // “发送到桌面”的快捷方式写到这里
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(mDir, "Desktop"));
        }

        /// <summary>
        /// The event is closed and XDG_DESKTOP_DIR cleared so neither carries over to other tests
        /// in this process.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (mRunning != null) mRunning.Close();
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
        }

        /// <summary>
        /// 程序域，数据目录 mDir/cfg/ZenvaNia（即 XDG_CONFIG_HOME=mDir/cfg 时程序的默认数据目录）
        /// </summary>
        private AppDomain Domain()
        {
            // Names go client0, client1 and so on, from the domain count, so they stay distinct.
            // Every call uses the same data directory, mDir/cfg/ZenvaNia, which is also where the
            // mono process looks.
            return NewDomain("client" + mDomains.Count, Path.Combine(mDir, "cfg", "ZenvaNia"));
        }

        /// <summary>
        /// 注册 alice（autoLogin 时存下自动登录）
        /// </summary>
        private static void Register(AppDomain domain, bool autoLogin)
        {
            LoginRunner login = Runner<LoginRunner>(domain);
            login.Init();
            Assert.Equal("", login.Register("alice", "alice@mail.example", "pw123"));
            // With autoLogin true, a later first start in a new domain can sign in without a form.
            Assert.Equal(0, login.Loading(null, null, autoLogin));
        }

        /// <summary>
        /// 运行中的实例：本进程占住单实例事件，程序域里 TNMain.Main 按第二个实例交接后返回，再登录、打开主窗体
        /// </summary>
        private StartupRunner Running()
        {
            AppDomain domain = Domain();
            // The last slot is the constructor's out parameter telling whether the event was newly
            // created. The type comes from the client assembly, so it is the event TNMain itself
            // uses.
            object[] args = { false, EventResetMode.AutoReset, "ZENVANIA_FOR_WINDOWS", null };
            mRunning = (WaitHandle)typeof(FrmMain).Assembly.GetType("ZenvaNia.Client.EventWaitHandle").GetConstructors()[0].Invoke(args);
            // args[3] is true only when this process created the event, which makes the domain's
            // Main act as a second instance.
            Assert.True((bool)args[3], "this process holds the single-instance event");
            // Main in the domain finds the event taken, signals it and returns.
            domain.ExecuteAssembly(mExe);
            // WaitOne(0) checks the signal without waiting; with AutoReset, this also consumes it.
            Assert.True(mRunning.WaitOne(0), "the second start signals the running instance");
            Register(domain, false);
            Runner<MainRunner>(domain).Open();
            // The runner comes from the same domain, after the main window was opened there.
            return Runner<StartupRunner>(domain);
        }

        /// <summary>
        /// 第二次启动：mono 进程，交接给运行中的实例后退出
        /// </summary>
        private void SecondStart(string arguments)
        {
            // UseShellExecute must be false for EnvironmentVariables to be applied to the child
            // process.
            ProcessStartInfo info = new ProcessStartInfo("mono", arguments) { UseShellExecute = false };
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(mDir, "cfg");
            using (Process process = Process.Start(info))
            {
                // A process still running after 30 seconds is killed before the assertion, so no
                // stray process is left behind.
                bool exited = process.WaitForExit(30000);
                if (!exited) process.Kill();
                Assert.True(exited, "the second start hands over and exits");
            }
        }

        [Fact]
        public void ActiveX_SecondStart_PluginContentBecomesNewNote()
        {
            StartupRunner run = Running();
            string file = Path.Combine(mDir, "clip.json");
            // The SendTo_HTML value holds a title, a URL and the HTML on separate lines; Front
            // later expects the title followed by a space, then the HTML.
            File.WriteAllText(file, JsonConvert.SerializeObject(new Dictionary<string, string> { { "SendTo_HTML", "Clipped page\r\nhttp://example.org/page\r\n<p>Hello from the <b>plug-in</b></p>" } }));
            // 参数是带单引号的路径（Mono 按 shell 的规则拆分 Arguments，所以外面再加双引号）
            SecondStart(string.Format("\"{0}\" /activex \"'{1}'\"", mExe, file));
            // Waits until "plug-in" appears in the front note or in a message box.
            string front = run.Front("plug-in");
            Assert.StartsWith("Clipped page ", front);
            Assert.Contains("<p>Hello from the <b>plug-in</b></p>", front);
        }

        [Fact]
        public void OpenNote_DesktopShortcut_OpensThatNote()
        {
            StartupRunner run = Running();
            string[] lines = File.ReadAllLines(run.SendToDesktop("Shortcut note", "Other note"));
            // The text after "Exec=mono " is the shortcut's command line, which starts with the
            // quoted exe path.
            string exec = lines.Single(l => l.StartsWith("Exec=mono ")).Substring("Exec=mono ".Length);
            // 目标是 StartupPath 下的 exe；测试进程的 StartupPath 是测试宿主的目录，所以按文件名比对，用构建出的 exe 启动
            Assert.Equal(Path.GetFileName(mExe), Path.GetFileName(exec.Split('"')[1]));
            // Everything after the last quote is the shortcut's own argument, reused with the
            // built exe.
            SecondStart(string.Format("\"{0}\"{1}", mExe, exec.Substring(exec.LastIndexOf('"') + 1)));
            // Other note was put in front by SendToDesktop, so finding Shortcut note in front
            // proves the shortcut switched notes.
            Assert.StartsWith("Shortcut note ", run.Front("Shortcut note"));
        }

        [Fact]
        public void OpenNote_OtherUsersShortcut_NotFound()
        {
            StartupRunner run = Running();
            // The id part is EHash17 of 987654, a note alice does not have. Front answers the
            // resulting box and includes its text.
            SecondStart(string.Format("\"{0}\" /opennote 1:{1}", mExe, new ZenvaNia.Common.Tools.TNUtils().EHash17(987654)));
            Assert.Contains("未找到该笔记!", run.Front("未找到该笔记!"));
        }

        [Fact]
        public void FileArguments_SecondStart_BecomeAttachmentsOfNewNote()
        {
            StartupRunner run = Running();
            string file = Path.Combine(mDir, "report.pdf");
            // Only the file name matters; it is expected as an attachment name of the new note.
            File.WriteAllText(file, "%PDF-1.4 report");
            SecondStart(string.Format("\"{0}\" \"{1}\"", mExe, file));
            Assert.Contains(" att:report.pdf", run.Front("att:report.pdf"));
        }

        [Fact]
        public void Start_FirstInstance_HidesToTray()
        {
            AppDomain domain = Domain();
            // The launch result is not checked here; the domain only serves to register with
            // auto-login.
            Launch(domain);
            Register(domain, true);
            // Releasing the event, as logging out does, lets the next domain's Main run as a first
            // instance.
            Runner<StartupRunner>(domain).CloseWait();
            AppDomain.Unload(domain);
            // With /start, the main window stays hidden with only the tray icon, and no note tab
            // is in front.
            Assert.Equal("hidden tray", Runner<StartupRunner>(Domain()).FirstStart(mExe, "/start"));
        }

        [Fact]
        public void OpenNote_FirstInstanceNoNotesLeftOpen_OpensThatNote()
        {
            AppDomain domain = Domain();
            Launch(domain);
            Register(domain, true);
            Runner<StartupRunner>(domain).CloseWait();
            AppDomain.Unload(domain);
            // With /opennote 1, the window becomes visible with the tray icon, and the note with
            // id 1 is the selected tab.
            Assert.Equal("visible tray 从今天起，告别总是满世界找东西的日子", Runner<StartupRunner>(Domain()).FirstStart(mExe, "/opennote", "1"));
        }
    }

    /// <summary>
    /// 在以 ZenvaNia.Client.exe 为入口程序集的程序域里看交接的结果
    /// </summary>
    public class StartupRunner : MarshalByRefObject
    {
        /// <summary>
        /// 处理消息直到最前的笔记（标题、正文、附件名 att:名称）或提示框（答“确定”）含有 expect，至多 15 秒
        /// </summary>
        public string Front(string expect)
        {
            // front is rebuilt on every loop pass from the accumulated box texts plus the selected
            // page, and returned whether or not expect was found.
            string front = "", msg = "";
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Every visible box is answered, and its text appended to msg, which keeps growing
                // across ticks.
                foreach (FrmMsg form in Application.OpenForms.OfType<FrmMsg>().Where(f => f.Visible).ToList())
                {
                    msg += form.Tip;
                    form.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            DateTime end = DateTime.Now.AddSeconds(15);
            // Gives up after 15 seconds and returns the last text built, so a failing assertion
            // shows what was on screen.
            while (!front.Contains(expect) && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(50);
                // The front note is the selected tab of mTabControl held by ValdeRixUtils.S; any
                // other tab type counts as none.
                TNTabPage page = PageTestEnv.Get<TNTabControl>(ValdeRixUtils.S, "mTabControl").SelectedTab as TNTabPage;
                front = msg;
                if (page != null)
                {
                    // For each attachment, " att:" plus its name is appended after the title and
                    // HTML; a null attachment list adds nothing.
                    front += page.Title + " " + ((HtmlEditorControl)page.Controls.Find("htmlEditor", true)[0]).GetHtml()
                        + string.Concat(new TNFactory().GetIAttachment().GetAttListByNoteLocalId(page.NoteLocalId)?.Select(a => " att:" + a.AttName) ?? new string[0]);
                }
            }
            timer.Dispose();
            return front;
        }

        /// <summary>
        /// 打开笔记 title 并从标签栏“发送到桌面”，再打开笔记 other 放在最前；返回快捷方式文件
        /// </summary>
        public string SendToDesktop(string title, string other)
        {
            TNDataCategory cat = TNDataUser.S.GetDefaultCat();
            // The note is created in alice's default folder and opened without a second flag.
            TNDataNote note = PageTestEnv.AddNote(cat, title);
            ValdeRixUtils.S.ShowNote(note.NoteLocalId, false);
            // OK is arranged before the label event so a prompt raised while sending to the
            // desktop is answered.
            PageTestEnv.Answer(DialogResult.OK);
            PageTestEnv.Call(ValdeRixUtils.S, "mLabelControl_LabelEvents", ETNLabelControlEvents.SendNoteToDesktop, note.NoteLocalId);
            // Another note is brought to the front so the shortcut test can see it switch notes.
            ValdeRixUtils.S.ShowNote(PageTestEnv.AddNote(cat, other).NoteLocalId, false);
            Application.DoEvents();
            // The Desktop folder is the one set through XDG_DESKTOP_DIR in StartupTests, and the
            // file is named after the note title.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), title + ".desktop");
        }

        /// <summary>
        /// 实例结束：放开单实例事件（同 ValdeRixUtils 注销时）
        /// </summary>
        public void CloseWait()
        {
            ((WaitHandle)typeof(FrmMain).Assembly.GetType("ZenvaNia.Client.TNMain").GetField("Wait").GetValue(null)).Close();
        }

        /// <summary>
        /// Mono 的 Environment.CommandLine 是进程的命令行（ExecuteAssembly 不改它），这里换成 exe args 再执行 TNMain.Main
        /// </summary>
        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// 以 exe args 作为第一个实例启动（TNMain.Main 在自己的线程里自动登录、进入主窗体的消息循环），
        /// 首次激活后返回主窗体与托盘图标是否可见，然后退出
        /// </summary>
        public string FirstStart(string exe, params string[] args)
        {
            // Kept to restore the runtime's main arguments in the finally block.
            string[] old = Environment.GetCommandLineArgs();
            string[] argv = new[] { exe }.Concat(args).ToArray();
            // The exe path is first, as in a real process command line, so Environment.CommandLine
            // looks as it would at startup.
            mono_runtime_set_main_args(argv.Length, argv);
            // Main gets its own STA background thread for its message loop, so a hung loop cannot
            // keep the test process alive.
            Thread thread = new Thread(() => AppDomain.CurrentDomain.ExecuteAssembly(exe, args)) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            try
            {
                thread.Start();
                FrmMain frm = null;
                DateTime end = DateTime.Now.AddSeconds(30);
                // Polls up to 30 seconds for a main window whose handle exists, so Invoke can
                // reach its thread.
                while (frm == null && DateTime.Now < end)
                {
                    Thread.Sleep(100);
                    frm = Application.OpenForms.OfType<FrmMain>().FirstOrDefault(f => f.IsHandleCreated);
                }
                Assert.NotNull(frm);
                // Xvfb 没有窗口管理器，不会自动激活
                return (string)frm.Invoke(new Func<string>(() =>
                {
                    // FrmMain_Activated is run on the form's own thread, because nothing else
                    // activates the window.
                    PageTestEnv.Call(frm, "FrmMain_Activated", frm, EventArgs.Empty);
                    Application.DoEvents();
                    TNTabPage page = PageTestEnv.Get<TNTabControl>(ValdeRixUtils.S, "mTabControl").SelectedTab as TNTabPage;
                    // Examples: "hidden tray", or "visible tray <title>" when a note tab is
                    // selected.
                    string state = (frm.Visible ? "visible" : "hidden") + (PageTestEnv.Get<NotifyIcon>(frm, "notifyIcon").Visible ? " tray" : "") + (page != null ? " " + page.Title : "");
                    // Ends the message loop on Main's thread so ExecuteAssembly returns and the
                    // Join below can finish.
                    Application.ExitThread();
                    return state;
                }));
            }
            finally
            {
                // The thread gets up to 10 seconds. The main arguments are restored and the event
                // released even when the test fails.
                thread.Join(10000);
                mono_runtime_set_main_args(old.Length, old);
                CloseWait();
            }
        }
    }
}
