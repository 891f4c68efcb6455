/*
 * Runs the main window end to end inside an application domain whose entry assembly is the client
 * executable. The test class creates that domain through ClientDomainTests and signs in a new
 * account with LoginRunner. It then gets a MainRunner in the same domain and calls one method per
 * scenario. MainRunner derives from MarshalByRefObject, so its code runs in the client domain and
 * only plain results cross back for the asserts. Inside it, private members are reached by name
 * through PageTestEnv.Call/Get, dialogs are answered by OnShown callbacks or by CatchMsg's timer,
 * and Application.DoEvents runs queued UI work between steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using ZenvaNia.HtmlEditor;
using ZenvaNia.StubServer;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// 主窗体：页面切换、锁定/解锁、热键、关闭到托盘、消息提醒、概览页和我的笔记页、账户窗体。
    /// FrmMain 用 Assembly.GetEntryAssembly() 读图标，所以主窗体在以 ZenvaNia.Client.exe 为入口程序集的
    /// 程序域里运行（做法同 LoginTests），登录到本测试自己的替身服务器。
    /// </summary>
    [Collection("Pages")]
    public class MainWindowTests : ClientDomainTests
    {
        public MainWindowTests() : base("main")
        {
        }

        /// <summary>
        /// Each call builds and launches a fresh domain under the given name. The password test
        /// uses a second name so the new login starts from a clean domain.
        /// </summary>
        private AppDomain Domain(string client)
        {
            AppDomain domain = NewDomain(client);
            Launch(domain);
            return domain;
        }

        /// <summary>
        /// 注册 alice 并登录，open 时打开主窗体
        /// </summary>
        private MainRunner Main(bool open = true)
        {
            AppDomain domain = Domain("client");
            LoginRunner login = Runner<LoginRunner>(domain);
            login.Init();
            // Register returns an empty string on success. Loading must return 0 before the main
            // runner is created in the same domain, so FrmMain sees the session that the login
            // left behind.
            Assert.Equal("", login.Register("alice", "alice@mail.example", "pw123"));
            Assert.Equal(0, login.Loading(null, null));
            MainRunner main = Runner<MainRunner>(domain);
            if (open)
            {
                // With open false no window is created, which is all the account-form tests need.
                main.Open();
            }
            return main;
        }

        [Fact]
        public void ToolbarButtons_BringTheirPagesToFront()
        {
            // The first name is the page shown before any click, so four clicks give five names,
            // ending back on the home page.
            Assert.Equal("pageHome pageAll pageCat pageGroup pageHome", Main().ClickPages("All", "Cat", "Group", "Home"));
        }

        [Fact]
        public void Lock_HidesWindow_UnlockNeedsLockPassword()
        {
            MainRunner main = Main();
            // Lock stores "4321" as the lock password. A wrong attempt adds the tip and leaves the
            // app locked and hidden, and the right one restores it.
            Assert.Equal("locked hidden", main.Lock("4321"));
            Assert.Equal("密码锁密码不正确! locked hidden", main.Unlock("1111"));
            Assert.Equal("unlocked visible", main.Unlock("4321"));
        }

        [Fact]
        public void LockHotKey_LocksAndUnlocks()
        {
            // The same hot key is pressed twice: the first press locks, the second brings up the
            // unlock form, which is answered with the right password.
            Assert.Equal("locked unlocked", Main().LockHotKey("4321"));
        }

        [Fact]
        public void SettingsButton_WritesEditorCss()
        {
            Assert.Contains("font-size: 16pt;", Main().Settings("16"));
        }

        [Fact]
        public void Close_WithMinimizeChosen_HidesToTray()
        {
            Assert.Equal("hidden False", Main().CloseToTray());
        }

        [Fact]
        public void PushMessage_SeeOpensGroupPage()
        {
            // Only the first four characters are compared: the nickname followed by "于", which
            // opens the rest of the reminder text.
            Assert.Equal("张三 于", Main().PushMsgThenSee("张三", "周会记录").Substring(0, 4));
        }

        [Fact]
        public void HomePage_ImportLinksAndQuickFolder()
        {
            Assert.Equal("Txt Zip pageCat", Main().HomePageLinks());
        }

        [Fact]
        public void AllNotesPage_NewNoteThenDelete()
        {
            // Read as: one more item after NewNote, the note page in front, no extra items after
            // the delete, and one note in the trash.
            Assert.Equal("1 pageNotes 0 1", Main().NewNoteThenDelete());
        }

        [Fact]
        public void NoteTabs_SavedTitleInList_LabelMenuCommands()
        {
            // Read as: the saved title first in the list, 2 tabs left after closing one, the note
            // synced, the copy-link tip, 1 tab after "close other", and 0 tabs once the note opens
            // in its own window.
            Assert.Equal("新标题 2 synced 笔记链接复制成功! 1 0 window", Main().NoteTabCommands("新标题"));
        }

        [Fact]
        public void NoteTabs_CloseLastWithFocusInside_TabCloses()
        {
            MainRunner main = Main();
            // Both runs must end with no tabs, the home page in front, and no FrmError.
            Assert.Equal("0 pageHome", main.CloseLastFocusedTab(1));
            Assert.Equal("0 pageHome", main.CloseLastFocusedTab(2));
        }

        [Fact]
        public void NoteTabs_GroupNoteEdited_SavedOnExit()
        {
            Assert.Equal("退出前改的标题", Main().SaveGroupNoteTab("退出前改的标题"));
        }

        [Fact]
        public void NoteTabs_ImageDownloaded_ShowsInTab()
        {
            Assert.True(Main().DownloadedImageInTab());
        }

        [Fact]
        public void ExitAfterSync_SaveFails_WindowStaysShown()
        {
            Assert.Equal("附件过多 visible", Main().ExitWithUnsavableNote());
        }

        [Fact]
        public void ChangePassword_ThroughServer_NewPasswordLogsIn()
        {
            // A second domain logs in with the new password, which shows that the server stored
            // it.
            Assert.Equal("修改密码成功!", Main(false).ChangePwd("pw123", "pw456"));
            LoginRunner login = Runner<LoginRunner>(Domain("client2"));
            login.Init();
            Assert.Equal(0, login.Loading("alice", "pw456"));
        }

        [Fact]
        public void ChangePassword_WrongOldPassword_ShowsServerMessage()
        {
            Assert.Contains("旧密码", Main(false).ChangePwd("bad", "pw456"));
        }

        [Fact]
        public void Feedback_IsPostedToServer()
        {
            Assert.Equal("提交成功，感谢您的反馈!", Main(false).Feedback("希望支持 Markdown"));
            // The server writes submitted feedback to mails.json under mDir/server, where the text
            // is looked for.
            Assert.Contains("希望支持 Markdown", File.ReadAllText(Path.Combine(mDir, "server", "mails.json")));
        }
    }

    /// <summary>
    /// 在以 ZenvaNia.Client.exe 为入口程序集的程序域里操作主窗体。
    /// </summary>
    public class MainRunner : MarshalByRefObject
    {
        /// <summary>
        /// Created by Open. Every other public method uses it, so Open must run first.
        /// </summary>
        private FrmMain mFrm;
        /// <summary>
        /// Written by CatchMsg's timer handler and read once the action has returned.
        /// </summary>
        private string mLastMsg;

        /// <summary>
        /// 与登录成功后相同：显示主窗体（首次提示答“否”），再执行首次激活(Xvfb 没有窗口管理器，不会自动激活)
        /// </summary>
        public void Open()
        {
            mFrm = new FrmMain();
            CatchMsg(() => mFrm.Show(), DialogResult.No);
            PageTestEnv.Call(mFrm, "FrmMain_Activated", mFrm, EventArgs.Empty);
            // Runs the work that showing and activating queued before the next step starts.
            Application.DoEvents();
        }

        private string Front()
        {
            // The current page is taken to be pnlCenter's first child control.
            return PageTestEnv.Get<Panel>(mFrm, "pnlCenter").Controls[0].Name;
        }

        /// <summary>
        /// 与鼠标点击相同的顺序：先 Click，再 MouseClick(可选中的按钮在此变为选中)
        /// </summary>
        private void Click(Control control)
        {
            // The protected OnClick and OnMouseClick are invoked by reflection, raising the same
            // events as a real click. The point (5,5) lies inside the control.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
            Application.DoEvents();
        }

        public string ClickPages(params string[] tags)
        {
            // Starts with the page shown before any click.
            List<string> fronts = new List<string>() { Front() };
            foreach (string tag in tags)
            {
                Click(PageTestEnv.Get<TNPanel>(mFrm, "btn" + tag));
                fronts.Add(Front());
            }
            return string.Join(" ", fronts);
        }

        private string LockState()
        {
            // Returns, for example, "locked hidden" or "unlocked visible".
            return (TNAppParam.UserLogin.BoAppLock ? "locked " : "unlocked ") + (mFrm.Visible ? "visible" : "hidden");
        }

        public string Lock(string lkm)
        {
            // The lock password must be set before Lock runs, because Unlock checks against it.
            TNAppParam.UserSetting.LKM = lkm;
            PageTestEnv.Call(mFrm, "Lock");
            return LockState();
        }

        /// <summary>
        /// 解锁窗体里输入 pwd；密码错误时记下提示并取消
        /// </summary>
        public string Unlock(string pwd)
        {
            string msg = "";
            // The handler is registered before Unlock opens FrmUnlock modally, and it fills in the
            // password and presses OK. If a FrmMsg appears for a wrong password, its tip is kept,
            // the box is closed and the unlock form is cancelled so Unlock can return. With the
            // right password no box appears and msg stays empty.
            PageTestEnv.OnShown<FrmUnlock>(frm =>
            {
                PageTestEnv.Get<TextBox>(frm, "txtPwd").Text = pwd;
                PageTestEnv.OnShown<FrmMsg>(m => { msg = m.Tip + " "; m.DialogResult = DialogResult.OK; frm.DialogResult = DialogResult.Cancel; });
                PageTestEnv.Call(frm, "btnOk_Click", null, EventArgs.Empty);
            });
            PageTestEnv.Call(mFrm, "Unlock");
            return msg + LockState();
        }

        public string LockHotKey(string lkm)
        {
            TNAppParam.UserSetting.LKM = lkm;
            // The window's own key value is passed to Sys_KeyHook as if the key had been pressed.
            // Only the first word of LockState is kept because visibility is not checked here.
            int key = PageTestEnv.Get<int>(mFrm, "mLockHotKey");
            PageTestEnv.Call(mFrm, "Sys_KeyHook", key);
            string state = LockState().Split(' ')[0];
            // Registered after the first press, so it answers only the unlock form that the second
            // press opens.
            PageTestEnv.OnShown<FrmUnlock>(frm =>
            {
                PageTestEnv.Get<TextBox>(frm, "txtPwd").Text = lkm;
                PageTestEnv.Call(frm, "btnOk_Click", null, EventArgs.Empty);
            });
            PageTestEnv.Call(mFrm, "Sys_KeyHook", key);
            return state + " " + LockState().Split(' ')[0];
        }

        /// <summary>
        /// 工具栏“设置”：改编辑器字号并确定，返回写出的编辑器样式
        /// </summary>
        public string Settings(string fontSize)
        {
            PageTestEnv.OnShown<FrmUserSettings>(frm =>
            {
                // The combo box holds strings, so the size is selected as text, for example "16".
                PageTestEnv.Get<ComboBox>(frm, "combFontSize").SelectedItem = fontSize;
                PageTestEnv.Call(frm, "btnOk_Click", null, EventArgs.Empty);
            });
            Click(PageTestEnv.Get<TNPanel>(mFrm, "btnSet"));
            // ContentCssFile is a format string filled with the user's local id. The file is read
            // back after the dialog has closed.
            return File.ReadAllText(string.Format(TNAppParam.ContentCssFile, TNDataUser.S.UserLocalId));
        }

        public string CloseToTray()
        {
            // With AppExitTip on, Close asks through FrmExit. Choosing rBtnMin there should hide
            // the window instead of closing it.
            TNAppParam.UserSetting.AppExitTip = true;
            PageTestEnv.OnShown<FrmExit>(frm =>
            {
                PageTestEnv.Get<RadioButton>(frm, "rBtnMin").Checked = true;
                PageTestEnv.Call(frm, "btnOk_Click", null, EventArgs.Empty);
            });
            mFrm.Close();
            Application.DoEvents();
            // "hidden False" means hidden and not disposed.
            return (mFrm.Visible ? "visible " : "hidden ") + mFrm.IsDisposed;
        }

        /// <summary>
        /// 群组笔记的更新提醒：返回提醒内容，点“查看”后群组页须在最前
        /// </summary>
        public string PushMsgThenSee(string nickname, string title)
        {
            // The push fields are set as a finished GetPushInfo task would leave them, and the
            // refresh handler is then called directly with a matching task.
            TNAppParam.PushInfo.result = 0;
            TNAppParam.PushInfo.remindTime = 1;
            TNAppParam.PushInfo.remindType = 1;
            TNAppParam.PushInfo.nickname = nickname;
            TNAppParam.PushInfo.title = title;
            PageTestEnv.Call(mFrm, "RefreshGetPushInfo", new TNTaskInfo(ECmdType.GetPushInfo, ECmdType.GetPushInfo));
            // Single throws unless exactly one reminder form is visible.
            FrmPushMsg push = Application.OpenForms.OfType<FrmPushMsg>().Single(f => f.Visible);
            string text = PageTestEnv.Get<Label>(push, "lblMsg").Text;
            PageTestEnv.Call(push, "lnkSee_LinkClicked", null, null);
            Application.DoEvents();
            // The text is returned only if the group page came to the front and the text names the
            // note. Otherwise the page that is in front is reported.
            return Front() == "pageGroup" && text.Contains(title) ? text : "not shown: " + Front();
        }

        public string HomePageLinks()
        {
            PageHome home = PageTestEnv.Get<PageHome>(mFrm, "mPageHome");
            List<string> kinds = new List<string>();
            // FrmMain 的导入处理会打开文件对话框，这里只看页面给出的类型
            FieldInfo field = typeof(PageHome).GetField("ImportEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            // The event's backing field is replaced, so each import link reports its sender string
            // instead of reaching FrmMain's handler.
            field.SetValue(home, new EventHandler((sender, e) => kinds.Add(sender as string)));
            PageTestEnv.Call(home, "lnkImport_LinkClicked", PageTestEnv.Get<LinkLabel>(home, "lnkImportTxt"), null);
            PageTestEnv.Call(home, "lnkImport_LinkClicked", PageTestEnv.Get<LinkLabel>(home, "lnkImportZip"), null);
            // SetQuickCat fills flpQuickCat with category links. Clicking the first one should
            // bring the folder page forward.
            home.SetQuickCat();
            Control link = PageTestEnv.Get<FlowLayoutPanel>(home, "flpQuickCat").Controls[0];
            PageTestEnv.Call(home, "lnkCat_LinkClicked", link, null);
            Application.DoEvents();
            return string.Join(" ", kinds) + " " + Front();
        }

        /// <summary>
        /// 我的笔记页新建一篇(打开笔记页)，再删除：返回 新建后多出的笔记数、最前页、删除后多出的笔记数、回收站数
        /// </summary>
        public string NewNoteThenDelete()
        {
            Click(PageTestEnv.Get<TNPanel>(mFrm, "btnAll"));
            PageAll all = PageTestEnv.Get<PageAll>(mFrm, "mPageAll");
            TNListView list = PageTestEnv.Get<TNListView>(all, "iconPageAll");
            int before = list.Items.Count;
            // Opening a new note also puts the note page in front, which Front records.
            all.NewNote(0);
            Application.DoEvents();
            string result = (list.Items.Count - before) + " " + Front();
            // ShowAllNote reloads the list. The newest note has the highest NoteLocalId, and the
            // delete confirmation is answered Yes.
            all.ShowAllNote();
            list.Items.Cast<TNListViewItem>().OrderByDescending(item => (item.Tag as TNDataNote).NoteLocalId).First().Selected = true;
            CatchMsg(() => PageTestEnv.Call(all, "btnDel_Click", null, EventArgs.Empty), DialogResult.Yes);
            return result + " " + (list.Items.Count - before) + " " + TNDataUser.S.TrashNoteNum;
        }

        /// <summary>
        /// 我的笔记页新建三篇笔记(标签页)：最后一篇改标题保存后看列表，用标签栏右键菜单“关闭笔记”关闭；
        /// 对接着选中的一篇：同步此笔记、复制笔记链接、关闭其他笔记、独立窗口打开
        /// </summary>
        public string NoteTabCommands(string title)
        {
            Click(PageTestEnv.Get<TNPanel>(mFrm, "btnAll"));
            PageAll all = PageTestEnv.Get<PageAll>(mFrm, "mPageAll");
            // The last note created is the selected tab whose editor is renamed below.
            for (int i = 0; i < 3; i++) all.NewNote(0);
            Application.DoEvents();
            // The tab control and the label bar belong to ValdeRixUtils.S, not to FrmMain.
            TNTabControl tabs = PageTestEnv.Get<TNTabControl>(ValdeRixUtils.S, "mTabControl");
            TNLabelControl labels = PageTestEnv.Get<TNLabelControl>(ValdeRixUtils.S, "mLabelControl");
            TNNoteEditor editor = PageTestEnv.Get<TNNoteEditor>(tabs.SelectedTab, "m_NoteEditor");
            PageTestEnv.Get<TNTextBox>(editor, "txtTitle").Text = title;
            string msg = "";
            // Saving must succeed; if it fails, msg carries the reason into the assert message.
            Assert.True(editor.SaveCurrentNote(ref msg), msg);
            // The first item in the list is expected to show the saved title.
            string result = PageTestEnv.Get<TNListView>(all, "iconPageAll").Items[0].Text;
            PageTestEnv.Call(labels, "tsmClose_Click", null, EventArgs.Empty);
            Application.DoEvents();
            result += " " + tabs.TabPages.Count + " ";
            long id = ((TNTabPage)tabs.SelectedTab).NoteLocalId;
            PageTestEnv.Call(labels, "tsmSyncSingleNote_Click", null, EventArgs.Empty);
            // Waits up to 20 s, running UI work every 50 ms, until the note gets a server NoteId
            // above 0.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (TNFactory.GetCompleteNote(id).NoteId < 1 && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            // CatchMsg answers the copy-link tip with OK and returns its text.
            result += (TNFactory.GetCompleteNote(id).NoteId > 0 ? "synced " : "not synced ")
                + CatchMsg(() => PageTestEnv.Call(labels, "tsmCopyNoteLink_Click", null, EventArgs.Empty), DialogResult.OK);
            // Leaves only the selected note's tab, so 1 is expected.
            PageTestEnv.Call(labels, "tsmCloseOther_Click", null, EventArgs.Empty);
            result += " " + tabs.TabPages.Count;
            // After the note opens in its own window its tab is gone, so 0 tabs and a visible
            // FrmNoteEditor with the same id are expected.
            PageTestEnv.Call(labels, "tsmOpen_Click", null, EventArgs.Empty);
            Application.DoEvents();
            FrmNoteEditor window = Application.OpenForms.OfType<FrmNoteEditor>().FirstOrDefault(f => f.NoteLocalId == id);
            return result + " " + tabs.TabPages.Count + (window != null && window.Visible ? " window" : " no window");
        }

        /// <summary>
        /// 新建 count 个笔记(count 为 2 时先用标签栏右键菜单“关闭其他”)，焦点在余下笔记的标题框时用右键菜单“关闭笔记”：返回 出错提示、余下标签数、最前页
        /// </summary>
        public string CloseLastFocusedTab(int count)
        {
            string error = "";
            // Any FrmError is recorded and closed. The expected result has no "error", so closing
            // the focused tab must not raise one.
            PageTestEnv.OnShown<FrmError>(frm => { error = "error "; frm.Close(); });
            for (int i = 0; i < count; i++) { PageTestEnv.Get<PageAll>(mFrm, "mPageAll").NewNote(0); }
            Application.DoEvents();
            TNTabControl tabs = PageTestEnv.Get<TNTabControl>(ValdeRixUtils.S, "mTabControl");
            TNLabelControl labels = PageTestEnv.Get<TNLabelControl>(ValdeRixUtils.S, "mLabelControl");
            // With two notes, "close other" first leaves just the selected tab, so both runs close
            // a single remaining tab.
            if (count == 2) { PageTestEnv.Call(labels, "tsmCloseOther_Click", null, EventArgs.Empty); }
            // Focus is put inside the tab that is about to close, which is the case this test
            // covers.
            PageTestEnv.Get<TNTextBox>(PageTestEnv.Get<TNNoteEditor>(tabs.SelectedTab, "m_NoteEditor"), "txtTitle").Focus();
            PageTestEnv.Call(labels, "tsmClose_Click", null, EventArgs.Empty);
            Application.DoEvents();
            return error + tabs.TabPages.Count + " " + Front();
        }

        /// <summary>
        /// 群组笔记在标签页里改标题后，按退出时那样 ValdeRixUtils.SaveNote 保存：返回库里的标题
        /// </summary>
        public string SaveGroupNoteTab(string title)
        {
            // The project is given ProjectId 9 and read and write privilege 1. DownLoadFullUser
            // reloads the user so that UserProjectList includes it.
            new TNFactory().GetIProject().AddProject(new TNDataProject() { ProjectName = "标签群组", ProjectId = 9, UserLocalId = TNDataUser.S.UserLocalId, ReadPriv = 1, WritePriv = 1 });
            new TNFactory().GetIDownLoad().DownLoadFullUser(TNDataUser.S, 0);
            TNDataProject project = TNDataUser.S.UserProjectList.Find(p => p.ProjectName == "标签群组");
            TNDataNote note = PageTestEnv.AddNote(PageTestEnv.AddCat("标签群组文件夹", null, project), "群组笔记");
            ValdeRixUtils.S.ShowNote(note.NoteLocalId, true);
            Application.DoEvents();
            TNTabControl tabs = PageTestEnv.Get<TNTabControl>(ValdeRixUtils.S, "mTabControl");
            PageTestEnv.Get<TNTextBox>(PageTestEnv.Get<TNNoteEditor>(tabs.SelectedTab, "m_NoteEditor"), "txtTitle").Text = title;
            string msg = "";
            // The same save that runs on exit. Success is asserted, and the stored title is read
            // back from the database.
            Assert.True(ValdeRixUtils.S.SaveNote(ref msg), msg);
            return TNFactory.GetCompleteNote(note.NoteLocalId).Title;
        }

        /// <summary>
        /// 图片附件未下载时笔记在标签页里打开，下载完（上传标记 0）后 FrmMain 按下载完成刷新：返回编辑器里的图片是否换成了附件文件
        /// </summary>
        public bool DownloadedImageInTab()
        {
            TNDataNote note = PageTestEnv.AddNote(TNDataUser.S.UserCatList[0], "待下载图片");
            TNDataAttachment att = TNFactory.AddAttachment(ImportExportTests.Png(), "图片.png", note);
            note.Content = string.Format("<p>图</p><img id=\"{0}\" />", att.Digest);
            note.ContentDigest = TNDataConverter.GetMD5String(note.Content);
            new TNFactory().GetINote().UpdateNote(note);
            // UploadFlag 1 while the tab opens means the image is not yet downloaded. Setting it
            // to 0 afterwards marks the download as done.
            att.UploadFlag = 1;
            new TNFactory().GetIAttachment().SetAttParam(att);
            ValdeRixUtils.S.ShowNote(note.NoteLocalId, false);
            Application.DoEvents();
            att.UploadFlag = 0;
            new TNFactory().GetIAttachment().SetAttParam(att);
            // Called directly with a DownLoadAttachment task for this attachment, just as when the
            // download finishes.
            PageTestEnv.Call(mFrm, "RefreshSingleAttachment", new TNTaskInfo(ECmdType.DownLoadAttachment, ECmdType.DownLoadAttachment, ETNDataType.User, att.AttLocalId));
            TNTabControl tabs = PageTestEnv.Get<TNTabControl>(ValdeRixUtils.S, "mTabControl");
            // True when the editor HTML now points at the attachment file's path.
            return PageTestEnv.Get<HtmlEditorControl>(PageTestEnv.Get<TNNoteEditor>(tabs.SelectedTab, "m_NoteEditor"), "htmlEditor").GetHtml().Contains(att.GetSrcPath());
        }

        /// <summary>
        /// 退出后同步开启，标签页里附件过多的笔记改了标题、保存报错时退出：返回提示里的原因与主窗体是否仍显示
        /// </summary>
        public string ExitWithUnsavableNote()
        {
            // The loop runs from 0 to MaxAttNums, adding one more attachment than the limit
            // allows. With a limit of 50, for example, it adds 51. BitConverter.GetBytes(i) gives
            // each file different bytes, so every digest differs.
            TNAppParam.UserSetting.LastSelectedSyncOverExit = true;
            TNDataNote note = PageTestEnv.AddNote(TNDataUser.S.UserCatList[0], "附件过多");
            note.Content = "";
            for (int i = 0; i <= TNAppParam.MaxAttNums; i++)
            {
                note.Content += string.Format("<img id=\"{0}\" />", TNFactory.AddAttachment(BitConverter.GetBytes(i), i + ".txt", note).Digest);
            }
            note.ContentDigest = TNDataConverter.GetMD5String(note.Content);
            new TNFactory().GetINote().UpdateNote(note);
            ValdeRixUtils.S.ShowNote(note.NoteLocalId, true);
            Application.DoEvents();
            TNTabControl tabs = PageTestEnv.Get<TNTabControl>(ValdeRixUtils.S, "mTabControl");
            // Changing the title makes the note dirty, so exiting tries to save it and hits the
            // attachment limit.
            PageTestEnv.Get<TNTextBox>(PageTestEnv.Get<TNNoteEditor>(tabs.SelectedTab, "m_NoteEditor"), "txtTitle").Text = "改了标题";
            // CatchMsg returns null if no box appeared, so it is turned into "". The long tip is
            // reduced to a short token for the assert.
            string msg = CatchMsg(() => PageTestEnv.Call(mFrm, "TNExit"), DialogResult.OK) ?? "";
            return (msg.Contains("附件个数超过") ? "附件过多" : msg) + (mFrm.Visible ? " visible" : " hidden");
        }

        public string ChangePwd(string oldPwd, string newPwd)
        {
            // The form is never shown. Its click handler runs directly, and using disposes it
            // afterwards.
            using (FrmChangePwd frm = new FrmChangePwd())
            {
                PageTestEnv.Get<TNTextBox>(frm, "txtOld").Text = oldPwd;
                PageTestEnv.Get<TNTextBox>(frm, "txtNew").Text = newPwd;
                PageTestEnv.Get<TNTextBox>(frm, "txtNew2").Text = newPwd;
                return CatchMsg(() => PageTestEnv.Call(frm, "btnOk_Click", null, EventArgs.Empty), DialogResult.OK);
            }
        }

        public string Feedback(string content)
        {
            using (FrmCommitComments frm = new FrmCommitComments())
            {
                PageTestEnv.Get<TextBox>(frm, "txtContent").Text = content;
                return CatchMsg(() => PageTestEnv.Call(frm, "btnCommit_Click", null, EventArgs.Empty), DialogResult.OK);
            }
        }

        /// <summary>
        /// 执行 act，期间出现的提示框以 answer 关闭；返回最后一条提示
        /// </summary>
        private string CatchMsg(System.Action act, DialogResult answer)
        {
            // Cleared so that a tip from an earlier call cannot be returned.
            mLastMsg = null;
            // A WinForms timer ticks only while messages are being processed. The modal loop of a
            // message box does that, so the tick can close a box that is blocking act.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (FrmMsg form in Application.OpenForms.OfType<FrmMsg>().Where(f => f.Visible).ToList())
                {
                    mLastMsg = form.Tip;
                    form.DialogResult = answer;
                }
            };
            timer.Start();
            // Runs synchronously. Any message box it opens blocks here until the timer closes it.
            act();
            Application.DoEvents();
            timer.Dispose();
            // Null when no message box appeared during act.
            return mLastMsg;
        }
    }
}
