/*
 * Tests sync between installations. Each installation is an application domain with its own data
 * directory, logged in as alice against the same stub server. Install launches the domain and logs
 * in; the first installation registers alice, and later ones use her password. The SyncRunner
 * inside then replaces FrmMain's Sync_* handlers. Run queues a task the way the main window or a
 * page does, blocks until a success, failure or connect-failure handler reports, waits for
 * IsSyncing to clear, and reloads the user data. Tests change local data through the data layer on
 * one installation, sync both, and compare what the other one's database holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using ZenvaNia.DbBase;
using ZenvaNia.StubServer;
using ZenvaNia.Sync;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// 主窗体的同步：每个安装（数据目录）是一个以 ZenvaNia.Client.exe 为入口程序集的程序域（做法同 LoginTests），
    /// 按 TNLogin 登录后像 FrmMain 那样把任务交给 TNSyncCenter，等 FrmMain 的 Sync_* 执行函数收到的结果。
    /// </summary>
    [Collection("Pages")]
    public class SyncTests : ClientDomainTests
    {
        /// <summary>
        /// "sync" is passed to the shared test base.
        /// </summary>
        public SyncTests() : base("sync")
        {
        }

        /// <summary>
        /// 一个安装：数据目录 client，登录 alice（first 时先注册），返回其中的 SyncRunner
        /// </summary>
        private SyncRunner Install(string client, bool first)
        {
            // The directory name makes each installation separate, while the server account is
            // shared.
            AppDomain domain = NewDomain(client);
            Launch(domain);
            LoginRunner login = Runner<LoginRunner>(domain);
            login.Init();
            if (first)
            {
                Assert.Equal("", login.Register("alice", "alice@mail.example", "pw123"));
            }
            // The first installation logs in with the registered account. Later ones use the
            // password, so they start with an empty local database.
            Assert.Equal(0, first ? login.Loading(null, null) : login.Loading("alice", "pw123"));
            SyncRunner run = Runner<SyncRunner>(domain);
            // Init must run after login, since it registers the handlers that Run waits on.
            run.Init();
            return run;
        }

        private static void Ok(string result)
        {
            // The actual result becomes the failure message, e.g. "connect failed: ..." or a
            // timeout dump.
            Assert.True(result == "ok", result);
        }

        private static void Same(string expected, string actual)
        {
            // Prints both strings in full on failure, which helps with the long NoteInfo lines.
            Assert.True(expected == actual, "expected: " + expected + "\nactual:   " + actual);
        }

        [Fact]
        public void FullSync_UploadsNewFolderAndNote_SecondInstallGetsThem()
        {
            SyncRunner a = Install("a", true);
            a.AddFolder("项目");
            a.AddNote("项目", "周报", "<p>本周完成同步</p>");
            Ok(a.SyncAll());

            SyncRunner b = Install("b", false);
            Ok(b.SyncAll());
            Assert.Contains("项目", b.Folders());
            // Notes() lines have the form folder/title: content.
            Assert.Contains("项目/周报: <p>本周完成同步</p>", b.Notes());
        }

        [Fact]
        public void TwoInstalls_TagsAndAttachmentsGoBothWays()
        {
            // png is a deterministic 150000-byte binary payload; for example, i = 37 gives 259,
            // stored as byte 3.
            byte[] doc = System.Text.Encoding.UTF8.GetBytes("附件一的内容"), png = Enumerable.Range(0, 150000).Select(i => (byte)(i * 7)).ToArray();
            SyncRunner a = Install("a", true);
            a.AddFolder("项目");
            a.AddNote("项目", "周报", "<p>周报</p>");
            a.Attach("周报", "a.txt", doc);
            a.Tag("周报", "重要");
            Ok(a.SyncAll());

            SyncRunner b = Install("b", false);
            Ok(b.SyncAll());
            string md5 = TNStubStore.Md5(doc);
            // b's note must hold the image tag carrying the attachment digest and the tag 重要, and
            // the downloaded file must hash to the same MD5. The comment field is empty.
            Same(string.Format("项目|<p>周报</p><img id=\"{0}\" />|重要|a.txt={0}|", md5), b.NoteInfo("周报"));

            b.AddNote("项目", "图", "<p>图</p>");
            b.Attach("图", "p.png", png);
            Ok(b.SyncAll());
            Ok(a.SyncAll());
            // The reverse direction: b's untagged note with p.png reaches a after b syncs up and a
            // syncs down.
            Same(string.Format("项目|<p>图</p><img id=\"{0}\" />||p.png={0}|", TNStubStore.Md5(png)), a.NoteInfo("图"));
        }

        [Fact]
        public void Stop_DuringSync_EndsSessionBeforeUpload_NextSyncUploads()
        {
            SyncRunner a = Install("a", true);
            a.AddNote("便签", "周报", "<p>周报</p>");
            // SyncStop is queued while personal data is syncing, so the session ends as "stopped"
            // before the new note is uploaded.
            Assert.Equal("stopped", a.SyncAllThenStop());
            Assert.False(a.Uploaded("周报"));
            Ok(a.SyncAll());
            Assert.True(a.Uploaded("周报"));
        }

        [Fact]
        public void SyncOneNoteAndOneFolder_FetchOnlyWhatWasAsked()
        {
            SyncRunner a = Install("a", true);
            a.AddFolder("项目");
            a.AddNote("项目", "周报", "<p>周报</p>");
            a.AddNote("便签", "杂记", "<p>杂记</p>");
            Ok(a.SyncAll());
            SyncRunner b = Install("b", false);
            Ok(b.SyncAll());

            a.Edit("周报", "<p>周报 v2</p>");
            a.Edit("杂记", "<p>杂记 v2</p>");
            a.AddNote("项目", "计划", "<p>计划</p>");
            Ok(a.SyncAll());

            Ok(b.SyncNote("杂记"));
            Assert.Equal(new[] { "<p>杂记 v2</p>" }, b.Contents("杂记"));
            Assert.Equal(new[] { "<p>周报</p>" }, b.Contents("周报"));
            Ok(b.SyncFolder("项目"));
            Assert.Equal(new[] { "<p>周报 v2</p>" }, b.Contents("周报"));
            Assert.Contains("项目/计划: <p>计划</p>", b.Notes());
        }

        [Fact]
        public void ExitAfterSync_UploadsButSkipsDownloads()
        {
            SyncRunner a = Install("a", true);
            Ok(a.SyncAll());
            SyncRunner b = Install("b", false);
            b.AddNote("便签", "乙的笔记", "<p>乙</p>");
            Ok(b.SyncAll());

            a.AddNote("便签", "甲的笔记", "<p>甲</p>");
            // IsSyncOverExit adds " exit" to the result; a's upload happened, but b's note must
            // not have been downloaded.
            Assert.Equal("ok exit", a.SyncThenExit());
            Assert.True(a.Uploaded("甲的笔记"));
            Assert.Empty(a.Contents("乙的笔记"));
            Ok(b.SyncAll());
            Assert.Contains("便签/甲的笔记: <p>甲</p>", b.Notes());
        }

        [Fact]
        public void NoteEditedOnBothSides_KeepsBothThroughConflictCopy()
        {
            SyncRunner a = Install("a", true);
            a.AddNote("便签", "周报", "<p>原文</p>");
            Ok(a.SyncAll());
            SyncRunner b = Install("b", false);
            Ok(b.SyncAll());

            a.Edit("周报", "<p>甲改</p>");
            Ok(a.SyncAll());
            b.Edit("周报", "<p>乙改</p>");
            Ok(b.SyncAll());
            // Each conflict row pairs the local note's content with its conflict copy's content.
            // Both notes keep the title 周报, so Contents lists both, sorted.
            Assert.Equal(new[] { "<p>乙改</p> / <p>甲改</p>" }, b.Conflicts());
            Assert.Equal(new[] { "<p>乙改</p>", "<p>甲改</p>" }, b.Contents("周报"));
            Ok(a.SyncAll());
            Assert.Equal(new[] { "<p>乙改</p>", "<p>甲改</p>" }, a.Contents("周报"));
        }

        [Fact]
        public void ServerDown_ReportsConnectFailure_NextSyncSucceeds()
        {
            SyncRunner a = Install("a", true);
            a.AddNote("便签", "周报", "<p>周报</p>");
            // Stopping the server makes the next sync report a connect failure without uploading.
            mServer.Stop();
            Assert.StartsWith("connect failed", a.SyncAll());
            Assert.False(a.Uploaded("周报"));

            // A new server on the same ports and directory still has alice's account, so the retry
            // succeeds.
            mServer = new TNStubServer();
            mServer.Start(mPort, mHttpPort, Path.Combine(mDir, "server"));
            Ok(a.SyncAll());
            Assert.True(a.Uploaded("周报"));
        }

        [Fact]
        public void DefaultFolderSetOnThePage_ReachesTheOtherInstall()
        {
            SyncRunner a = Install("a", true);
            a.AddFolder("项目");
            Ok(a.SyncAll());
            // SetDefault goes through the folder page, so this checks that a page change is synced
            // like other data.
            a.SetDefault("项目");
            Ok(a.SyncAll());
            SyncRunner b = Install("b", false);
            Ok(b.SyncAll());
            Assert.Equal("项目", b.DefaultFolder());
        }

        [Fact]
        public void Comment_PostedOnOneInstall_ReachesTheOther()
        {
            SyncRunner a = Install("a", true);
            a.AddNote("便签", "周报", "<p>周报</p>");
            Ok(a.SyncAll());
            SyncRunner b = Install("b", false);
            Ok(b.SyncAll());

            Ok(a.Comment("周报", "写得很清楚"));
            // The comment task raises RefreshTaskUI with top command AddComment before the session
            // ends.
            Assert.Contains("RefreshTaskUI " + ECmdType.AddComment, a.Events());
            Assert.EndsWith("|写得很清楚", a.NoteInfo("周报"));
            Ok(b.SyncAll());
            Assert.EndsWith("|写得很清楚", b.NoteInfo("周报"));
        }

        [Fact]
        public void RecycleAndDelete_ReachTheOtherInstall()
        {
            SyncRunner a = Install("a", true);
            a.AddNote("便签", "甲", "<p>甲</p>");
            a.AddNote("便签", "乙", "<p>乙</p>");
            a.AddFolder("旧");
            a.AddNote("旧", "丙", "<p>丙</p>");
            Ok(a.SyncAll());
            SyncRunner b = Install("b", false);
            Ok(b.SyncAll());
            Assert.Contains("便签/甲: <p>甲</p>", b.Notes());
            Assert.Contains("便签/乙: <p>乙</p>", b.Notes());
            Assert.Contains("旧/丙: <p>丙</p>", b.Notes());

            // 甲 goes to the recycle bin. 乙 goes to the recycle bin and is then removed from it.
            // Deleting folder 旧 takes 丙 with it.
            a.Delete("甲", false);
            a.Delete("乙", false);
            a.Delete("乙", true);
            a.DeleteFolder("旧");
            Ok(a.SyncAll());
            Ok(b.SyncAll());
            Assert.DoesNotContain("便签/甲: <p>甲</p>", b.Notes());
            Assert.DoesNotContain("便签/乙: <p>乙</p>", b.Notes());
            // On b, only notes in the recycle bin remain: 丙 from the deleted folder and 甲. 乙 is
            // gone completely.
            Assert.Equal(new[] { "丙", "甲" }, b.Recycled());
            Assert.DoesNotContain("旧", b.Folders());
        }
    }

    /// <summary>
    /// 在一个安装的程序域里：代替 FrmMain 注册 Sync_* 执行函数并记下结果，像 FrmMain/页面那样排同步任务，
    /// 用数据层（页面所用的 TNFactory 调用）改本地数据，读回本地数据库。
    /// </summary>
    public class SyncRunner : MarshalByRefObject
    {
        /// <summary>
        /// Used for all data-layer calls, the same kind of factory the pages use.
        /// </summary>
        private readonly TNFactory mFactory = new TNFactory();
        /// <summary>
        /// Filled from sync threads, so every access locks the list.
        /// </summary>
        private readonly List<string> mEvents = new List<string>();
        /// <summary>
        /// Signalled by End when a session reports its result; Run resets it before queueing.
        /// </summary>
        private readonly ManualResetEvent mEnd = new ManualResetEvent(false);
        private string mResult;
        /// <summary>
        /// Optional hook run on each SetStatus, used to react at a given sync phase.
        /// </summary>
        private System.Action<TNDataNotify> mOnStatus;

        public void Init()
        {
            // A SetStatus action with exactly one input, a TNDataNotify, is recorded; any other
            // shape is ignored.
            TNAction.RegRunner(ECmdType.SetStatus, a => Status(a.Inputs.Count == 1 ? a.Inputs[0] as TNDataNotify : null));
            // A successful session counts as "stopped" when the task list still contains a
            // SyncStop task.
            TNAction.RegRunner(ECmdType.SyncSuccessEvent, a => End(TNDataSync.S.TaskListClone.Exists(t => t.CmdType == ECmdType.SyncStop) ? "stopped" : "ok"));
            // Failures carry the sync log's message and exception, so the test output shows the
            // cause.
            TNAction.RegRunner(ECmdType.SyncFaieldEvent, a => End("failed: " + TNDataSync.S.LogInfo.ShowMsg + " " + TNDataSync.S.LogInfo.Ex));
            TNAction.RegRunner(ECmdType.ConnectServerFaieldEvent, a => End("connect failed: " + TNDataSync.S.LogInfo.ShowMsg));
            TNAction.RegRunner(ECmdType.RefreshUIEvent, a => Record("RefreshUIEvent"));
            TNAction.RegRunner(ECmdType.RefreshAttEvent, a => Record("RefreshAttEvent"));
            // Only the top command type of the task is recorded.
            TNAction.RegRunner(ECmdType.RefreshTaskUI, a => Record("RefreshTaskUI " + (a.Inputs[0] as TNTaskInfo).TopCmdType));
        }

        private void Record(string e)
        {
            lock (mEvents)
            {
                mEvents.Add(e);
            }
        }

        private void Status(TNDataNotify notify)
        {
            if (notify != null)
            {
                Record("SetStatus " + notify.NotifyType);
                // The hook can clear itself, as SyncAllThenStop's does, so it fires only once.
                if (mOnStatus != null) mOnStatus(notify);
            }
        }

        private void End(string result)
        {
            // FrmMain.SyncSuccessExit/SyncFailedExit：退出标志只用一次，清掉后退出程序
            if (TNDataSync.S.IsSyncOverExit)
            {
                // Cleared here so only the first session after SyncThenExit gets " exit".
                TNDataSync.S.IsSyncOverExit = false;
                result += " exit";
            }
            Record(result);
            mResult = result;
            // mResult is set before the event, so Run reads the result of this session.
            mEnd.Set();
        }

        public string[] Events()
        {
            lock (mEvents)
            {
                return mEvents.ToArray();
            }
        }

        /// <summary>
        /// 排一个任务（AddTaskAndBackgroudRun），等到会话结束的结果，且 IsSyncing 已复位
        /// </summary>
        private string Run(TNTaskInfo task)
        {
            // Queueing through TNSyncCenter, as the window does, starts a background session.
            return Run(() => TNSyncCenter.S.AddTaskAndBackgroudRun(task));
        }

        /// <summary>
        /// 执行排任务的界面操作 queue，等法同上
        /// </summary>
        protected string Run(System.Action queue)
        {
            // Reset first so an earlier session's signal or result cannot end this wait.
            mEnd.Reset();
            mResult = null;
            queue();
            // After 60 seconds without a result, the recorded events, sync phase and IsSyncing
            // flag are returned instead.
            if (!mEnd.WaitOne(60000)) return "timeout: " + string.Join(", ", Events()) + " phase " + TNDataSync.S.CurrentSyncPhase + " syncing " + TNDataSync.S.IsSyncing;
            // Waits at most 500 × 20 ms = 10 seconds for IsSyncing to drop, so the next Run does
            // not start during the previous session.
            for (int i = 0; i < 500 && TNDataSync.S.IsSyncing; i++) Thread.Sleep(20);
            // FrmMain 收到 RefreshUIEvent 后重读用户数据（ReloadTNDataUser）
            mFactory.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 0);
            return mResult;
        }

        /// <summary>主窗体的“同步”按钮</summary>
        public string SyncAll()
        {
            // SyncAll is the command and QuitSync the top command, the pair the Sync button
            // queues.
            return Run(new TNTaskInfo(ECmdType.SyncAll, ECmdType.QuitSync));
        }

        /// <summary>同步中再点“同步”按钮：FrmMain 见 IsSyncing 时排 SyncStop。在个人数据开始同步时点。</summary>
        public string SyncAllThenStop()
        {
            // The hook waits for the SYNC_PERSONAL status while a sync is running. It then clears
            // itself and queues SyncStop from inside the session.
            mOnStatus = n =>
            {
                if (n.NotifyType == ENotifyType.SYNC_PERSONAL && TNDataSync.S.IsSyncing)
                {
                    mOnStatus = null;
                    TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.SyncStop, ECmdType.SyncStop));
                }
            };
            return Run(new TNTaskInfo(ECmdType.SyncAll, ECmdType.QuitSync));
        }

        /// <summary>关闭主窗体时“同步完成后退出”（FrmMain_FormClosing）</summary>
        public string SyncThenExit()
        {
            // Set before queueing so End sees it when the session finishes.
            TNDataSync.S.IsSyncOverExit = true;
            return Run(new TNTaskInfo(ECmdType.SyncAll, ECmdType.QuitSync));
        }

        /// <summary>文件夹页右键“同步”一篇笔记（PageCat.tsmSync_Click）</summary>
        public string SyncNote(string title)
        {
            TNDataNote note = Note(title);
            // The note's local id, server id and project local id identify what to fetch; no other
            // notes are requested.
            return Run(new TNTaskInfo(ECmdType.SyncDownOneNote, ECmdType.SyncDownOneNote, ETNDataType.Note, note.NoteLocalId, note.NoteId, null, note.ProjectLocalId));
        }

        /// <summary>文件夹页“同步此文件夹”（PageCat.SyncCat）</summary>
        public string SyncFolder(string name)
        {
            TNDataCategory cat = Cat(name);
            // The server id is -1; the folder object itself and its project's local id select what
            // is fetched.
            return Run(new TNTaskInfo(ECmdType.SyncDownOneCat, ECmdType.SyncDownOneCat, ETNDataType.Note, cat.CatLocalId, -1, cat, cat.Project.ProjectLocalId));
        }

        /// <summary>笔记编辑器“发表评论”（TNNoteEditor.btnCommit_Click）</summary>
        public string Comment(string title, string text)
        {
            TNDataNote note = Note(title);
            // The note's server id goes into ExpandObject as a string, next to the poster's name
            // and id.
            TNDataComment comment = new TNDataComment() { Content = text, NoteLocalId = note.NoteLocalId, Username = TNDataUser.S.Username, UserId = TNDataUser.S.UserId, ExpandObject = note.NoteId.ToString() };
            return Run(new TNTaskInfo(ECmdType.AddComment, ECmdType.AddComment, ETNDataType.Note, note.NoteLocalId, -1, null, comment));
        }

        #region 本地数据
        private TNDataCategory Cat(string name)
        {
            // Looks only at folders held in memory and not trashed; an unknown name gives null.
            return TNDataUser.S.UserCatList.Find(c => c.CatName == name && c.Trash == 0);
        }

        private TNDataNote Note(string title)
        {
            // Bound to @T; trash != 1 lets a note in the recycle bin (trash 2) still be found,
            // which Delete(title, true) relies on.
            DataTableRow row = Rows("SELECT noteLocalId FROM Note WHERE userLocalId = @U AND title = @T AND trash != 1", title).FirstOrDefault();
            return row == null ? null : mFactory.GetINote().GetCompleteNote(long.Parse(row[0]));
        }

        public void AddFolder(string name)
        {
            // Ids and revision of -1, with state add, mark a folder not yet on the server; all
            // privileges are set to 1.
            TNDataCategory cat = new TNDataCategory() { CatLocalId = -1, CatId = -1, Revision = -1, CatName = name, State = ESyncState.add, UserLocalId = TNDataUser.S.UserLocalId,
                CreateTime = DateTime.Now, LastUpdate = DateTime.Now, ReadPriv = 1, WritePriv = 1, DeletePriv = 1, CreatePriv = 1, ManagePriv = 1 };
            mFactory.GetICategory().AddCategory(cat);
            // Added to the in-memory list as well, so Cat can find it without a reload.
            TNDataUser.S.AddUserCat(cat, 0);
        }

        /// <summary>文件夹页“设置为默认文件夹”（PageCat.SetDefaultCat）</summary>
        public void SetDefault(string name)
        {
            PageTestEnv.Call(PageTestEnv.Show(new PageCat()), "SetDefaultCat", Cat(name));
        }

        public string DefaultFolder()
        {
            return TNDataUser.S.GetDefaultCat().CatName;
        }

        public void AddNote(string folder, string title, string content)
        {
            TNDataCategory cat = Cat(folder);
            TNDataNote note = new TNDataNote(true) { Title = title, Content = content, BelongCat = cat };
            // ContentDigest is the MD5 of the content, kept in step with it as the editor does.
            note.ContentDigest = TNDataConverter.GetMD5String(content);
            mFactory.GetINote().AddNote(note);
            // The folder's note count goes up by one.
            TNDataUser.S.AddCatNum(ref cat, 1, false);
        }

        /// <summary>编辑器里插入附件后保存（TNFactory.AddAttachment，正文里放 img id=摘要）</summary>
        public void Attach(string title, string name, byte[] data)
        {
            TNDataNote note = Note(title);
            // The returned attachment's Digest goes into an image tag. Edit then saves the content
            // again, reloading the note by title.
            TNDataAttachment att = TNFactory.AddAttachment(data, name, note);
            Edit(title, note.Content + string.Format("<img id=\"{0}\" />", att.Digest));
        }

        /// <summary>编辑器保存新正文</summary>
        public void Edit(string title, string content)
        {
            TNDataNote note = Note(title);
            note.Content = content;
            note.ContentDigest = TNDataConverter.GetMD5String(content);
            note.LastUpdate = DateTime.Now;
            mFactory.GetINote().UpdateNote(note);
        }

        /// <summary>新建标签并加到笔记上（FrmNewCatAndTag、TNITagControlsImp）</summary>
        public void Tag(string title, string tagName)
        {
            // An existing untrashed tag with that name is reused; otherwise a new one is created
            // in the state add.
            TNDataTag tag = TNDataUser.S.UserTagList.Find(t => t.TagName == tagName && t.Trash == 0);
            if (tag == null)
            {
                tag = new TNDataTag() { TagLocalId = -1, TagName = tagName, State = ESyncState.add, UserLocalId = TNDataUser.S.UserLocalId, TagId = -1, Revision = -1 };
                mFactory.GetITag().AddTag(tag);
                TNDataUser.S.AddUserTag(tag);
            }
            // The note is looked up again by title here.
            mFactory.GetINoteTag().AddNotaTag(Note(title), tag);
        }

        /// <summary>文件夹页“删除”：先放回收站，回收站里再删除时彻底删除（PageCat.DeleteCatAndNote）</summary>
        public void Delete(string title, bool fromRecycle)
        {
            // Both paths take a list, as the page passes a selection.
            List<TNDataNote> list = new List<TNDataNote>() { Note(title) };
            if (fromRecycle)
                mFactory.GetINote().RemoveNoteList(list);
            else
                mFactory.GetINote().SetFalseNoteList(list);
        }

        /// <summary>文件夹页删除文件夹（PageCat.DeleteCatAndNote）</summary>
        public void DeleteFolder(string name)
        {
            // The deleted folder's notes are handled together with the default folder, and the
            // user is then reloaded so Cat no longer finds it.
            mFactory.GetICategory().DelMoreCategory(Cat(name), TNDataUser.S.GetDefaultCat());
            mFactory.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 1);
        }

        /// <summary>
        /// A row as strings in column order; every value is converted with ToString.
        /// </summary>
        private class DataTableRow : List<string> { }

        private List<DataTableRow> Rows(string sql, string t = "")
        {
            TNDbTools db = new TNDbTools();
            db.AddParam("@U", TNDataUser.S.UserLocalId);
            db.AddParam("@T", t);
            System.Data.DataTable table = db.ExecSQLReturnTable(sql);
            List<DataTableRow> rows = new List<DataTableRow>();
            foreach (System.Data.DataRow r in table.Rows)
            {
                DataTableRow row = new DataTableRow();
                row.AddRange(r.ItemArray.Select(v => v.ToString()));
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>一篇笔记：“文件夹|正文|标签|附件名=文件的MD5|评论”</summary>
        public string NoteInfo(string title)
        {
            TNDataNote note = Note(title);
            if (note == null) return null;
            // Each attachment gives name=MD5 of its file under AttPath, or "-" when the file is
            // missing.
            IEnumerable<string> atts = note.NoteAttList.Select(a => a.AttName + "=" + (File.Exists(TNAppParam.AttPath + a.Path) ? TNDataConverter.GetFileMD5String(File.ReadAllBytes(TNAppParam.AttPath + a.Path)) : "-"));
            // Here @T carries the note's local id, not a title.
            IEnumerable<string> comments = Rows("SELECT content FROM Comment WHERE noteLocalId = @T ORDER BY postTime", note.NoteLocalId.ToString()).Select(r => r[0]);
            // "?" when the note's folder is not in the user's folder list.
            TNDataCategory cat = TNDataUser.S.UserCatList.Find(c => c.CatLocalId == note.BelongCat.CatLocalId);
            return string.Join("|", new[] { cat == null ? "?" : cat.CatName, note.Content, string.Join(",", note.NoteTagList.Select(t => t.TagName)), string.Join(",", atts), string.Join(",", comments) });
        }

        /// <summary>笔记已上传（有服务器 id）</summary>
        public bool Uploaded(string title)
        {
            TNDataNote note = Note(title);
            // A server id greater than 0 counts as uploaded; a missing note counts as not
            // uploaded.
            return note != null && note.NoteId > 0;
        }

        /// <summary>同名的各篇笔记的正文</summary>
        public string[] Contents(string title)
        {
            // Every live note with that title is listed, sorted, so a conflict copy shows up as a
            // second entry.
            return Rows("SELECT content FROM Note WHERE userLocalId = @U AND title = @T AND trash = 0", title).Select(r => r[0]).OrderBy(x => x).ToArray();
        }

        /// <summary>NoteConflict 表：“本地笔记正文 / 冲突副本正文”</summary>
        public string[] Conflicts()
        {
            // Not filtered by user; each row reads local content / conflict copy content.
            return Rows("SELECT a.content, b.content FROM NoteConflict, Note a, Note b WHERE a.noteLocalId = noteLocalIdA AND b.noteLocalId = noteLocalIdB").Select(r => r[0] + " / " + r[1]).ToArray();
        }

        /// <summary>回收站里的笔记标题</summary>
        public string[] Recycled()
        {
            // trash = 2 is the recycle bin; the result is sorted.
            return Rows("SELECT title FROM Note WHERE userLocalId = @U AND trash = 2").Select(r => r[0]).OrderBy(x => x).ToArray();
        }

        public string[] Folders()
        {
            // Only personal folders (projectLocalId = 0) that are not trashed, sorted by name.
            return Rows("SELECT catName FROM Category WHERE userLocalId = @U AND trash = 0 AND projectLocalId = 0").Select(r => r[0]).OrderBy(s => s).ToArray();
        }

        /// <summary>未删除、不在回收站的笔记：“文件夹/标题: 正文”</summary>
        public string[] Notes()
        {
            // Joins each note to its folder and keeps personal notes not in the trash, sorted.
            return Rows("SELECT Category.catName, Note.title, Note.content FROM Note, Category WHERE Note.catLocalId = Category.catLocalId AND Note.userLocalId = @U AND Note.trash = 0 AND Note.projectLocalId = 0")
                .Select(r => string.Format("{0}/{1}: {2}", r[0], r[1], r[2])).OrderBy(s => s).ToArray();
        }
        #endregion
    }
}
