/*
 * Tests of the group page (PageGroup), run in two ways. GroupPageTests drives one page in this
 * process against the local database: it creates a shared test group once, then each test adds
 * folders and notes and calls the page's handlers by name. GroupSyncTests gives each user a
 * separate client installation in its own AppDomain, registers and logs in, and then uses
 * GroupRunner to click through the page and sync with the server, whose state is kept as JSON
 * files under the test directory. GroupRunner passes each action that triggers a sync to
 * SyncRunner's Run and then refreshes the page, so the lists show the synced data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using ZenvaNia.DbBase;
using ZenvaNia.StubServer;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// xUnit runs the test classes of one collection one after another, so these page tests never
    /// run at the same time while they share the current user and the static group.
    /// </summary>
    [Collection("Pages")]
    public class GroupPageTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the constructor runs each time; keeping
        /// the group in a static field means it is created and downloaded only once per test run.
        /// </summary>
        private static TNDataProject s_Project;
        private PageGroup m_Page;
        private TNListView m_List;

        public GroupPageTests()
        {
            // The user must be set up first, because the group is created with that user's
            // UserLocalId and then read back from that user's project list.
            PageTestEnv.InitUser();
            if (s_Project == null)
            {
                new TNFactory().GetIProject().AddProject(new TNDataProject() { ProjectName = "测试群组", ProjectId = 1, UserLocalId = TNDataUser.S.UserLocalId, ReadPriv = 1, WritePriv = 1 });
                // The group is added straight to the database, so the full download reloads
                // UserProjectList; only then can the Find below return it.
                new TNFactory().GetIDownLoad().DownLoadFullUser(TNDataUser.S, 0);
                s_Project = TNDataUser.S.UserProjectList.Find(p => p.ProjectName == "测试群组");
                // CreatePriv is set on the loaded object after the download, not in AddProject, so
                // it holds only for this in-memory instance.
                s_Project.CreatePriv = 1;
            }
            // Each test gets a new page, while the group stays the same. The list control is
            // looked up by its control name, and the tests use it to find items.
            m_Page = PageTestEnv.Show(new PageGroup());
            m_Page.RefreshGroupUI();
            m_List = PageTestEnv.Get<TNListView>(m_Page, "iconPageGroup");
        }

        /// <summary>
        /// Opens the folder on the page so that later handlers, such as new note or move, act
        /// inside it. It returns the same category so the call can be wrapped around AddCat.
        /// </summary>
        private TNDataCategory Enter(TNDataCategory cat)
        {
            PageTestEnv.Call(m_Page, "ShowCategory", cat);
            return cat;
        }

        [Fact]
        public void OpensTheFirstGroupWithItsFolders()
        {
            TNDataCategory cat = PageTestEnv.AddCat("群组文件夹", null, s_Project);
            // The folder is added after the page was built in the constructor, so the icon list
            // must be flagged for rebuild before RefreshGroupUI or the folder would not show.
            m_Page.RefreshIconList = true;
            m_Page.RefreshGroupUI();
            Assert.Equal(ELineType.Group, PageTestEnv.Get<TNLine>(m_Page, "linePageGroup").CurrentHistory.LineType);
            Assert.NotNull(m_List.FindTNListViewItem(cat));
        }

        [Fact]
        public void NewNoteInAGroupFolder()
        {
            TNDataCategory cat = Enter(PageTestEnv.AddCat("群组新建笔记", null, s_Project));
            // The handler is called with a null sender. The note is then read back through a
            // folder download, and it must be the only note in the folder and belong to the test
            // group.
            PageTestEnv.Call(m_Page, "btnGroupNewNote_Click", null, EventArgs.Empty);
            List<TNDataNote> notes = new TNFactory().GetIDownLoad().DownLoadNoteListByCat(cat, null, new TNPageInfo());
            Assert.Single(notes);
            Assert.Equal(s_Project.ProjectLocalId, notes[0].ProjectLocalId);
        }

        [Fact]
        public void NewFolderInTheGroup()
        {
            // The dialog gets the test group and no parent folder, so the new folder is created at
            // the group's top level. The test then finds it by name in ProCatList.
            PageTestEnv.CreateByDialog(m_Page, new FrmNewCatAndTag("Category", null, s_Project), "群组里新建的文件夹");
            TNDataCategory cat = TNDataUser.S.ProCatList.Find(c => c.CatName == "群组里新建的文件夹");
            Assert.NotNull(cat);
            Assert.Equal(s_Project.ProjectLocalId, cat.Project.ProjectLocalId);
        }

        [Fact]
        public void RenameGroupFolder()
        {
            TNDataCategory cat = PageTestEnv.AddCat("群组旧名", null, s_Project);
            // The folder was added after the page loaded, so ReDownload is needed before it can be
            // selected in the list.
            m_Page.ReDownload();
            PageTestEnv.RenameByDialog(PageTestEnv.Select(m_List, cat), "群组新名");
            Assert.Equal("群组新名", TNDataUser.S.ProCatList.Find(c => c.CatLocalId == cat.CatLocalId).CatName);
        }

        [Fact]
        public void DeleteGroupFolder()
        {
            TNDataCategory cat = PageTestEnv.AddCat("群组删除", null, s_Project);
            m_Page.ReDownload();
            PageTestEnv.Select(m_List, cat);
            // The Yes answer is queued before the delete click so that the confirmation box is
            // answered and the delete goes ahead.
            PageTestEnv.Answer(DialogResult.Yes);
            PageTestEnv.Call(m_Page, "btnGroupDel_Click", null, EventArgs.Empty);
            Assert.DoesNotContain(TNDataUser.S.ProCatList, c => c.CatLocalId == cat.CatLocalId);
        }

        [Fact]
        public void MoveNoteBetweenGroupFolders()
        {
            TNDataCategory from = Enter(PageTestEnv.AddCat("群组移出", null, s_Project));
            TNDataCategory to = PageTestEnv.AddCat("群组移入", null, s_Project);
            TNDataNote note = PageTestEnv.AddNote(from, "群组移动的笔记");
            m_Page.ReDownload();
            PageTestEnv.Select(m_List, note);
            // The destination folder is passed as the sender, and the handler reads the move
            // target from it. Afterwards the note must be gone from the open folder and be the
            // only note in the target.
            PageTestEnv.Call(m_Page, "tsmMoveNoteTo_Click", PageTestEnv.Target(to), EventArgs.Empty);
            Assert.Null(m_List.FindTNListViewItem(note));
            Assert.Single(new TNFactory().GetIDownLoad().DownLoadNoteListByCat(to, null, new TNPageInfo()));
        }

        [Fact]
        public void CopyToPersonalAsksAndRaisesCopyNoteEvent()
        {
            TNDataCategory cat = Enter(PageTestEnv.AddCat("群组复制", null, s_Project));
            TNDataNote note = PageTestEnv.AddNote(cat, "收藏的笔记");
            m_Page.ReDownload();
            // The value starts at -1 so the assertion fails if CopyNoteEvent is never raised or
            // gets the wrong id.
            long copied = -1;
            m_Page.CopyNoteEvent += id => copied = id;
            PageTestEnv.Select(m_List, note);
            PageTestEnv.Answer(DialogResult.Yes);
            PageTestEnv.Call(m_Page, "tsmCopyNote_Click", null, EventArgs.Empty);
            Assert.Equal(note.NoteLocalId, copied);
        }

        [Fact]
        public void CopyLinkOfASyncedGroupNote()
        {
            TNDataCategory cat = Enter(PageTestEnv.AddCat("群组链接", null, s_Project));
            TNDataNote note = PageTestEnv.AddNote(cat, "有链接的笔记");
            // 同步后笔记有了服务器 id
            TNDbTools db = new TNDbTools();
            // Writing noteId directly to the Note table gives the note a server id without a sync.
            // The expected link below is built from that same 4242 through EHash17 and compared
            // with the clipboard text.
            db.AddParam("@L", note.NoteLocalId);
            db.ExecSQL("UPDATE Note SET noteId = 4242 WHERE noteLocalId = @L");
            m_Page.ReDownload();
            PageTestEnv.Select(m_List, note);
            // OK is queued for the message shown after the link is copied.
            PageTestEnv.Answer(DialogResult.OK);
            PageTestEnv.Call(m_Page, "tsmCopyNoteLink_Click", null, EventArgs.Empty);
            Assert.Equal("http://www.notes.example/showNote/" + new TNUtils().EHash17(4242), Clipboard.GetText());
        }

        [Fact]
        public void SearchInTheGroup()
        {
            TNDataCategory cat = Enter(PageTestEnv.AddCat("群组搜索", null, s_Project));
            TNDataNote hit = PageTestEnv.AddNote(cat, "群组里的麒麟", "<p>麒麟</p>");
            // The search text is passed as the sender. Afterwards the line must be at the
            // GroupSearch level, and the matching note must be in the list.
            PageTestEnv.Call(m_Page, "linePageGroup_SearchEvent", "麒麟", EventArgs.Empty);
            Assert.Equal(ELineType.GroupSearch, PageTestEnv.Get<TNLine>(m_Page, "linePageGroup").CurrentHistory.LineType);
            Assert.NotNull(m_List.FindTNListViewItem(hit));
        }
    }

    /// <summary>
    /// 群组页与替身服务器：每个用户一个安装（程序域，做法同 SyncTests），群组由服务器的 projects.json 给出
    /// （"共享笔记"、"团队公告" 所有人可读，"申请加入" 要先 JOIN_PROJECT）。
    /// </summary>
    [Collection("Pages")]
    public class GroupSyncTests : ClientDomainTests
    {
        public GroupSyncTests() : base("group")
        {
        }

        /// <summary>注册 user 并登录，打开群组页</summary>
        private GroupRunner Install(string user)
        {
            // Order matters: the domain must be launched before the runners are made in it, and
            // the user must register (an empty string means no error) and finish Loading with 0
            // before the group page is opened.
            AppDomain domain = NewDomain(user);
            Launch(domain);
            LoginRunner login = Runner<LoginRunner>(domain);
            login.Init();
            Assert.Equal("", login.Register(user, user + "@mail.example", "pw123"));
            Assert.Equal(0, login.Loading(null, null));
            GroupRunner run = Runner<GroupRunner>(domain);
            run.Init();
            run.Open();
            return run;
        }

        private string Server(string name)
        {
            // Reads one of the server's JSON state files, mDir/server/<name>.json. The tests use
            // projects.json to find group ids and mails.json to check sent mail.
            return File.ReadAllText(Path.Combine(mDir, "server", name + ".json"));
        }

        private static void Ok(string result)
        {
            // The result text is passed as the failure message, so a failed sync shows what went
            // wrong.
            Assert.True(result == "ok", result);
        }

        [Fact]
        public void NewUser_SeesGroupNavigate_SyncBringsTheServerGroups()
        {
            GroupRunner a = Install("alice");
            // A new user has no groups until the first sync, so the left panel shows the navigate
            // control instead of group buttons.
            Assert.Equal("navigate", a.Groups());
            Ok(a.SyncAll());
            Assert.Equal("共享笔记 团队公告", a.Groups());
            Assert.Equal(new[] { "讨论", "资料" }, a.List("共享笔记", null));
        }

        [Fact]
        public void TwoUsersInOneGroup_NewNoteReachesTheOtherAfterSync()
        {
            GroupRunner a = Install("alice"), b = Install("bob");
            Ok(a.SyncAll());
            Ok(b.SyncAll());
            a.NewNote("共享笔记", "讨论", "周会记录", "<p>下周发布</p>");
            Ok(a.SyncAll());
            // Bob syncs only through the group menu, yet this must be enough to receive Alice's
            // new note and its content.
            Ok(b.SyncGroups());
            Assert.Equal(new[] { "周会记录" }, b.List("共享笔记", "讨论"));
            Assert.Equal("<p>下周发布</p>", b.Content("周会记录"));
        }

        [Fact]
        public void SyncOneFolder_FetchesItsNewNotes()
        {
            GroupRunner a = Install("alice"), b = Install("bob");
            Ok(a.SyncAll());
            Ok(b.SyncAll());
            a.NewNote("共享笔记", "资料", "接口文档", "<p>v1</p>");
            Ok(a.SyncAll());
            // Alice's note is on the server, but Bob has not synced yet, so the folder is still
            // empty until SyncItem syncs that one folder.
            Assert.Empty(b.List("共享笔记", "资料"));
            Ok(b.SyncItem("共享笔记", "资料"));
            Assert.Equal(new[] { "接口文档" }, b.List("共享笔记", "资料"));
        }

        [Fact]
        public void RenameMoveDelete_InAGroup_ReachTheOtherMember()
        {
            GroupRunner a = Install("alice"), b = Install("bob");
            Ok(a.SyncAll());
            Ok(b.SyncAll());
            a.NewNote("共享笔记", "讨论", "甲", "<p>甲</p>");
            a.NewNote("共享笔记", "讨论", "乙", "<p>乙</p>");
            Ok(a.SyncAll());
            // The rename, move and delete are all made locally and sent in one sync, and all three
            // must reach Bob.
            a.Rename("共享笔记", "资料", "资料库");
            a.Move("共享笔记", "讨论", "甲", "资料库");
            a.Delete("共享笔记", "讨论", "乙");
            Ok(a.SyncAll());
            Ok(b.SyncAll());
            Assert.Equal(new[] { "讨论", "资料库" }, b.List("共享笔记", null));
            Assert.Equal(new[] { "甲" }, b.List("共享笔记", "资料库"));
            Assert.Empty(b.List("共享笔记", "讨论"));
        }

        [Fact]
        public void NewMember_FirstSyncKeepsASubFolderUnderItsParent()
        {
            GroupRunner a = Install("alice");
            Ok(a.SyncAll());
            // The subfolder is created under 资料. Bob is installed only after Alice's sync, so his
            // first sync must keep 附录 inside 资料 and not at the group's top level.
            a.NewFolder("共享笔记", "资料", "附录");
            Ok(a.SyncAll());
            GroupRunner b = Install("bob");
            Ok(b.SyncAll());
            Assert.Equal(new[] { "讨论", "资料" }, b.List("共享笔记", null));
            Assert.Equal(new[] { "附录" }, b.List("共享笔记", "资料"));
        }

        [Fact]
        public void JoinProject_NewGroupAppearsAfterJoin()
        {
            GroupRunner a = Install("alice");
            Ok(a.SyncAll());
            // The group id is read from the server's projects.json by name, so the test does not
            // depend on how the server numbers its groups.
            long id = JArray.Parse(Server("projects")).First(p => (string)p["ProjectName"] == "申请加入").Value<long>("ProjectId");
            // Join returns the message-box tip and the sync result joined by a space.
            Assert.Equal("加入群组的申请已提交! ok", a.Join(id));
            Assert.Equal("共享笔记 团队公告 申请加入", a.Groups());
            Assert.Equal(new[] { "成员区" }, a.List("申请加入", null));
        }

        [Fact]
        public void ShareGroupNoteByEmail_ServerSendsTheMail()
        {
            GroupRunner a = Install("alice");
            Ok(a.SyncAll());
            // The email is verified and synced before the share, and the share is then checked in
            // mails.json: there must be exactly one mail of kind share, with the recipient in
            // To[0][1].
            a.VerifyEmail();
            Ok(a.SyncAll());
            a.NewNote("共享笔记", "讨论", "分享的笔记", "<p>请看</p>");
            Assert.Equal("ok", a.ShareByEmail("共享笔记", "讨论", "分享的笔记", "carol@mail.example"));
            JObject mail = JArray.Parse(Server("mails")).OfType<JObject>().Single(m => (string)m["Kind"] == "share");
            Assert.Equal("carol@mail.example", (string)mail["To"][0][1]);
            Assert.Contains("<p>请看</p>", (string)mail["Body"]);
        }

        [Fact]
        public void UpdateLogListsOthersNotes_MarkReadClearsUnread()
        {
            GroupRunner a = Install("alice"), b = Install("bob");
            Ok(a.SyncAll());
            Ok(b.SyncAll());
            a.NewNote("共享笔记", "讨论", "新的讨论", "<p>大家看看</p>");
            Ok(a.SyncAll());
            Ok(b.SyncAll());
            // Opens the group on Bob's page before the unread count and the log are read from it.
            b.List("共享笔记", null);
            Assert.Equal(1, b.Unread("共享笔记"));
            Assert.Equal(new[] { "新的讨论" }, b.Log("共享笔记"));
            Assert.Equal(0, b.MarkRead("共享笔记"));
            Ok(b.SyncAll());
            Assert.Equal(0, b.Unread("共享笔记"));
        }
    }

    /// <summary>
    /// 一个安装里的群组页：点页面上的按钮和菜单，由 SyncRunner 等同步结束；
    /// 之后像 FrmMain.Sync_RefreshUIEvent / Sync_RefreshTaskUI 那样刷新群组页。
    /// </summary>
    public class GroupRunner : SyncRunner
    {
        /// <summary>
        /// Both fields are set by Open; the other methods use them, so Open must be called first.
        /// </summary>
        private PageGroup mPage;
        private TNListView mList;

        /// <summary>主窗体切到群组页</summary>
        public void Open()
        {
            // Adds a handler that does nothing, so ShowPageNotesEvent has a subscriber in this
            // domain.
            ValdeRixUtils.S.ShowPageNotesEvent += delegate { };
            mPage = PageTestEnv.Show(new PageGroup());
            mPage.RefreshGroupUI();
            mList = PageTestEnv.Get<TNListView>(mPage, "iconPageGroup");
        }

        /// <summary>
        /// Returns its argument unchanged, so it can wrap a sync result. RefreshUI is set before
        /// RefreshGroupUI so that the page reloads what the sync changed.
        /// </summary>
        private string Refreshed(string result)
        {
            mPage.RefreshUI = true;
            mPage.RefreshGroupUI();
            return result;
        }

        /// <summary>
        /// This hides SyncRunner.SyncAll with new, so the refresh happens only when the call is
        /// made through a GroupRunner reference.
        /// </summary>
        public new string SyncAll()
        {
            return Refreshed(base.SyncAll());
        }

        private TNDataProject Project(string name)
        {
            return TNDataUser.S.UserProjectList.Find(p => p.ProjectName == name);
        }

        private TNDataCategory Folder(string group, string name)
        {
            // Matching on both folder name and group name keeps folders with the same name in
            // different groups apart. It returns null if nothing matches.
            return TNDataUser.S.ProCatList.Find(c => c.CatName == name && c.Project.ProjectName == group);
        }

        private TNProjectButton Button(string group)
        {
            // Single throws if the group has no button or more than one, which makes a duplicated
            // or missing group fail the test.
            return PageTestEnv.Get<Panel>(mPage, "pnlGroupLeftMain").Controls.OfType<TNProjectButton>().Single(btn => (btn.Tag as TNDataProject).ProjectName == group);
        }

        /// <summary>左侧：没有群组时 "navigate"，否则群组按钮的名称</summary>
        public string Groups()
        {
            Panel left = PageTestEnv.Get<Panel>(mPage, "pnlGroupLeftMain");
            // Single requires exactly one navigate control. When it is hidden, the button texts
            // are sorted by ordinal order and joined by spaces, for example "共享笔记 团队公告".
            if (left.Controls.OfType<GroupNavigate>().Single().Visible) return "navigate";
            return string.Join(" ", left.Controls.OfType<TNProjectButton>().Select(btn => btn.Text).OrderBy(x => x, StringComparer.Ordinal));
        }

        /// <summary>点群组按钮（folder 为 null）或再进入它的文件夹，返回列表里的名称</summary>
        public string[] List(string group, string folder)
        {
            // Clicking the group button always resets the list to the group's top level; only then
            // is the folder entered. Each item's tag must be a note or a category. The names are
            // sorted with the default comparer, not the ordinal one used by Groups.
            PageTestEnv.Call(mPage, "projectButton_Click", Button(group), EventArgs.Empty);
            if (folder != null) PageTestEnv.Call(mPage, "ShowCategory", Folder(group, folder));
            return mList.Items.Cast<TNListViewItem>().Select(item => item.Tag is TNDataNote ? (item.Tag as TNDataNote).Title : (item.Tag as TNDataCategory).CatName).OrderBy(x => x).ToArray();
        }

        private void Select(string group, string folder, string title)
        {
            List(group, folder);
            // Selects the first item whose note title or folder name equals title, and passes its
            // tag (the note or category) to the selection.
            PageTestEnv.Select(mList, mList.Items.Cast<TNListViewItem>().First(item => item.Tag is TNDataNote ? (item.Tag as TNDataNote).Title == title : (item.Tag as TNDataCategory).CatName == title).Tag);
        }

        public void Rename(string group, string folder, string name)
        {
            // The folder is renamed from the group's top level, where it appears in the list.
            List(group, null);
            PageTestEnv.RenameByDialog(PageTestEnv.Select(mList, Folder(group, folder)), name);
        }

        /// <summary>文件夹里“新建文件夹”</summary>
        public void NewFolder(string group, string folder, string name)
        {
            List(group, folder);
            // The dialog gets the parent folder and the group, so the new folder is created as a
            // subfolder of the open folder.
            PageTestEnv.CreateByDialog(mPage, new FrmNewCatAndTag("Category", Folder(group, folder), Project(group)), name);
        }

        public void Move(string group, string folder, string title, string to)
        {
            Select(group, folder, title);
            PageTestEnv.Call(mPage, "tsmMoveNoteTo_Click", PageTestEnv.Target(Folder(group, to)), EventArgs.Empty);
        }

        public void Delete(string group, string folder, string title)
        {
            Select(group, folder, title);
            // Yes is queued before the delete click so the confirmation is answered.
            PageTestEnv.Answer(DialogResult.Yes);
            PageTestEnv.Call(mPage, "btnGroupDel_Click", null, EventArgs.Empty);
        }

        /// <summary>文件夹里“新建笔记”，编辑器保存标题和正文</summary>
        public void NewNote(string group, string folder, string title, string content)
        {
            List(group, folder);
            PageTestEnv.Call(mPage, "btnGroupNewNote_Click", null, EventArgs.Empty);
            // The handler does not return the new note, so this takes the listed note with the
            // largest NoteLocalId. It relies on the newest note having the highest local id.
            TNDataNote note = mList.Items.Cast<TNListViewItem>().Select(item => item.Tag as TNDataNote).Where(n => n != null).OrderBy(n => n.NoteLocalId).Last();
            // Saves the note as the editor would: the complete note is loaded, then its title,
            // content, MD5 digest of the content and LastUpdate are set before UpdateNote.
            note = new TNFactory().GetINote().GetCompleteNote(note.NoteLocalId);
            note.Title = title;
            note.Content = content;
            note.ContentDigest = TNDataConverter.GetMD5String(content);
            note.LastUpdate = DateTime.Now;
            new TNFactory().GetINote().UpdateNote(note);
        }

        public string Content(string title)
        {
            TNDbTools db = new TNDbTools();
            db.AddParam("@T", title);
            // Looks up the note by title in the Note table. Single throws if no note or more than
            // one note has that title.
            return db.ExecSQLReturnTable("SELECT noteLocalId FROM Note WHERE title = @T").Rows.Cast<System.Data.DataRow>()
                .Select(r => new TNFactory().GetINote().GetCompleteNote(long.Parse(r[0].ToString())).Content).Single();
        }

        /// <summary>群组按钮菜单“同步所有群组”</summary>
        public string SyncGroups()
        {
            // Run waits for the sync started by the menu click, and the page is refreshed only
            // after that.
            return Refreshed(Run(() => PageTestEnv.Call(mPage, "tsmSyncAllProject_Click", null, EventArgs.Empty)));
        }

        /// <summary>右键“同步”一个文件夹或笔记</summary>
        public string SyncItem(string group, string name)
        {
            // A null folder selects the item at the group's top level, so here name is a top-level
            // folder such as 资料.
            Select(group, null, name);
            return Refreshed(Run(() => PageTestEnv.Call(mPage, "tsmSync_Click", null, EventArgs.Empty)));
        }

        /// <summary>“加入群组”窗体：填群组号并加入，返回提示和随后的同步结果</summary>
        public string Join(long projectId)
        {
            PageTestEnv.Call(mPage, "tsmJoinGroup_Click", null, EventArgs.Empty);
            FrmJoinProject frm = Application.OpenForms.OfType<FrmJoinProject>().Single();
            PageTestEnv.Get<TextBox>(frm, "txtProjectId").Text = projectId.ToString();
            string msg = null;
            // The handler is registered before the join click, so the message box is caught when
            // it opens: its tip is saved and it is closed with OK.
            PageTestEnv.OnShown<FrmMsg>(m => { msg = m.Tip; m.DialogResult = DialogResult.OK; });
            string result = Refreshed(Run(() => PageTestEnv.Call(frm, "btnJoin_Click", null, EventArgs.Empty)));
            // For example "加入群组的申请已提交! ok": the tip, a space and the sync result.
            return msg + " " + result;
        }

        /// <summary>账户窗体“验证邮箱”（替身服务器直接记为已验证）</summary>
        public void VerifyEmail()
        {
            // The message box from the email check is closed with OK as soon as it is shown.
            PageTestEnv.OnShown<FrmMsg>(m => m.DialogResult = DialogResult.OK);
            ValdeRixUtils.CheckEmail();
        }

        /// <summary>右键“分享到邮件”：填收件人并发送，返回同步结果</summary>
        public string ShareByEmail(string group, string folder, string title, string to)
        {
            Select(group, folder, title);
            PageTestEnv.Call(mPage, "tsmShareToEmail_Click", null, EventArgs.Empty);
            FrmShareEmail frm = Application.OpenForms.OfType<FrmShareEmail>().Single();
            PageTestEnv.Get<TextBox>(frm, "txtTo").Text = to;
            // Returns the result of Run without refreshing the page, because sharing does not
            // change the group's lists.
            return Run(() => PageTestEnv.Call(frm, "btnSend_Click", null, EventArgs.Empty));
        }

        public int Unread(string group)
        {
            // The count is read from the group object on the button, so it reflects the last
            // refresh, not a new server query.
            return (Button(group).Tag as TNDataProject).UnreadCount;
        }

        /// <summary>点群组按钮上的未读数：显示更新日志并下载日志</summary>
        public string[] Log(string group)
        {
            TNProjectButton btn = Button(group);
            // The Hand cursor is set only for this click and set back to Default afterwards, so
            // later List clicks on the same button run with the Default cursor.
            btn.Cursor = Cursors.Hand;
            string result = Run(() => PageTestEnv.Call(mPage, "projectButton_Click", btn, EventArgs.Empty));
            btn.Cursor = Cursors.Default;
            Assert.Equal("ok", result);
            // The log is refreshed after the download, and every list item is then taken to be a
            // note.
            mPage.RefreshProjectLog(Project(group));
            return mList.Items.Cast<TNListViewItem>().Select(item => (item.Tag as TNDataNote).Title).ToArray();
        }

        /// <summary>更新日志里“全部标为已读”，返回之后的未读数</summary>
        public int MarkRead(string group)
        {
            string result = Run(() =>
            {
                // The Yes answer is queued inside Run, just before the menu click, so the
                // confirmation is answered within the same run.
                PageTestEnv.Answer(DialogResult.Yes);
                PageTestEnv.Call(mPage, "tsmSetProjectRead_Click", null, EventArgs.Empty);
            });
            Assert.Equal("ok", result);
            // The log is refreshed before the count is read, so the return value shows the state
            // after marking, which the test expects to be 0.
            mPage.RefreshProjectLog(Project(group));
            return Unread(group);
        }
    }
}
