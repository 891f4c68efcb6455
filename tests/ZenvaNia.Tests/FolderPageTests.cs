/*
 * Shared setup for the folder and group page tests, plus the folder page tests themselves.
 * PageTestEnv builds one local database and logged-in user per process and hosts pages in plain
 * forms. It also reaches private handlers and fields by reflection, and answers or times out modal
 * dialogs with Windows Forms timers. Each FolderPageTests instance shows a fresh PageCat. The
 * tests call its private click and event handlers, then check both the page's list view and the
 * database. All tests share one user, so each test uses folder and note names of its own and puts
 * back shared settings it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// 文件夹页、群组页测试共用：本地数据库与用户、页面、对话框应答
    /// </summary>
    internal static class PageTestEnv
    {
        /// <summary>
        /// Static, so the database, user and watchdog are set up once per process and shared by
        /// every test in the Pages collection.
        /// </summary>
        private static bool s_Ready;

        public static void InitUser()
        {
            if (s_Ready) return;
            TNAppParam.AppDataPath = Path.Combine(Path.GetTempPath(), "zn_page_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            new TNFactory().GetIDb().CreateDb(TNAppParam.DbFile);
            TNDataUser user = new TNDataUser() { Username = "pagetest", Password = "pwd", UserEmail = "pagetest@mailbox.example", Nickname = "pagetest" };
            // Finish_Reg_User stores the user with a default folder. SetBaseUser and
            // DownLoadFullUser then load that user into the TNDataUser.S singleton that the pages
            // read.
            new TNFactory().GetIUser().Finish_Reg_User(user, new TNDataCategory() { CatName = "默认文件夹" });
            TNDataUser.S.SetBaseUser(user);
            new TNFactory().GetIDownLoad().DownLoadFullUser(TNDataUser.S, 0);
            s_Ready = true;
            // 主窗体在打开笔记时切到笔记页，这里没有主窗体
            ValdeRixUtils.S.ShowPageNotesEvent += delegate { };
            // 未被测试应答的提示框 8 秒后关闭，内容记入 Messages
            Timer watchdog = new Timer() { Interval = 500 };
            Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
            // The first sighting of each visible message box is timestamped. A box still open 8
            // seconds later has its text added to Messages and is closed. Only one box is closed
            // per tick, and the return also leaves the foreach right after Close changes
            // OpenForms.
            watchdog.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!(form is FrmMsg) || !form.Visible) continue;
                    if (!seen.ContainsKey(form)) seen[form] = DateTime.Now;
                    else if (DateTime.Now - seen[form] > TimeSpan.FromSeconds(8))
                    {
                        Messages.Add((form as FrmMsg).Tip);
                        form.Close();
                        return;
                    }
                }
            };
            watchdog.Start();
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port. The listener is stopped at once and
            // only the number is returned.
            System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// 复制 exe 的配置到 file，AppDataPath、Port、BaseUrl（给出 updateUrl 时还有 UpdateUrl）指向本测试的目录与替身服务器
        /// </summary>
        public static string WriteConfig(string exe, string file, string dataPath, int port, int httpPort, string updateUrl = null)
        {
            // Starts from the exe's own config, so every other setting stays as the client ships
            // it.
            System.Xml.Linq.XDocument config = System.Xml.Linq.XDocument.Load(exe + ".config");
            System.Xml.Linq.XElement settings = config.Root.Element("appSettings");
            Dictionary<string, string> values = new Dictionary<string, string> { { "AppDataPath", dataPath }, { "Port", port.ToString() }, { "BaseUrl", "http://127.0.0.1:" + httpPort } };
            if (updateUrl != null) values["UpdateUrl"] = updateUrl;
            // Copies the elements first, because Remove would change the collection being
            // enumerated.
            foreach (System.Xml.Linq.XElement e in new List<System.Xml.Linq.XElement>(settings.Elements("add")))
            {
                // Existing entries for the keys are removed before the new ones are added, so each
                // key appears exactly once.
                if (values.ContainsKey((string)e.Attribute("key"))) e.Remove();
            }
            foreach (KeyValuePair<string, string> v in values)
            {
                settings.Add(new System.Xml.Linq.XElement("add", new System.Xml.Linq.XAttribute("key", v.Key), new System.Xml.Linq.XAttribute("value", v.Value)));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            config.Save(file);
            return file;
        }

        /// <summary>
        /// Texts of message boxes closed by the watchdog.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();

        public static TNDataCategory AddCat(string name, TNDataCategory parent = null, TNDataProject project = null)
        {
            // All privileges are 1 and the ids are -1 because the category has not been stored
            // yet.
            TNDataCategory cat = new TNDataCategory() { CatName = name, CatLocalId = -1, CatId = -1, UserLocalId = TNDataUser.S.UserLocalId, CreateTime = DateTime.Now, LastUpdate = DateTime.Now,
                ReadPriv = 1, WritePriv = 1, CreatePriv = 1, DeletePriv = 1, ManagePriv = 1, State = ESyncState.Update };
            // A child goes one level deeper than its parent.
            if (parent != null) { cat.PCatLocalId = parent.CatLocalId; cat.Deep = parent.Deep + 1; }
            if (project != null) cat.Project = project;
            new TNFactory().GetICategory().AddCategory(cat);
            // Adds the folder to the in-memory user lists as well as the database, so pages see it
            // without reloading the user. The second argument is 0 for a personal folder and 1 for
            // a project folder.
            TNDataUser.S.AddUserCat(cat, project == null ? 0 : 1);
            return cat;
        }

        public static TNDataNote AddNote(TNDataCategory cat, string title, string content = "")
        {
            TNDataNote note = new TNDataNote(true) { Title = title, Content = content, BelongCat = cat };
            // Notes in a project folder carry the project's local id.
            if (cat.Project != null && cat.Project.ProjectLocalId > 0) note.ProjectLocalId = cat.Project.ProjectLocalId;
            new TNFactory().GetINote().AddNote(note);
            // Raises the folder's note count by one, as the app does when a note is added.
            TNDataUser.S.AddCatNum(ref cat, 1, false);
            return note;
        }

        public static T Show<T>(T page) where T : Control
        {
            // A plain 1100x700 host form. DoEvents lets the page's load and layout run before the
            // caller uses it.
            Form form = new Form() { Width = 1100, Height = 700 };
            page.Dock = DockStyle.Fill;
            form.Controls.Add(page);
            form.Show();
            Application.DoEvents();
            return page;
        }

        /// <summary>
        /// 窗口 T 显示（已进入它的消息循环）后执行 act，用于模态对话框；10 秒后仍未处理则关闭它，测试不会卡住
        /// </summary>
        public static void OnShown<T>(Action<T> act) where T : Form
        {
            // The timer looks for a visible T with a created handle. It runs act once such a form
            // has been found on three ticks, or closes the form 60 seconds after registration. If
            // several match, the last one in OpenForms is used.
            Timer timer = new Timer() { Interval = 100 };
            DateTime end = DateTime.Now.AddSeconds(60);
            int seen = 0;
            timer.Tick += (sender, e) =>
            {
                T found = null;
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && form.Visible && form.IsHandleCreated) found = form as T;
                }
                if (found != null && ++seen >= 3)
                {
                    // Disposed before act runs, so message pumping inside act cannot make this
                    // tick run again.
                    timer.Dispose();
                    act(found);
                }
                else if (DateTime.Now > end)
                {
                    timer.Dispose();
                    if (found != null) found.Close();
                }
            };
            timer.Start();
        }

        public static void Answer(DialogResult result)
        {
            // Answers the next message box with result; it must be registered before the code that
            // opens the box modally.
            OnShown<FrmMsg>(frm => frm.DialogResult = result);
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Looks up public or non-public instance methods. A missing name makes GetMethod
            // return null, so Invoke throws NullReferenceException. Exceptions from the method
            // itself arrive wrapped in TargetInvocationException.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Get<T>(object target, string field)
        {
            // Only non-public instance fields. Private fields declared on a base class are not
            // found, and a missing field throws NullReferenceException.
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static TNListViewItem Select(TNListView view, object data)
        {
            // Clears the selection first, so the page's handlers act on this item alone. If the
            // data is not listed, FindTNListViewItem gives no item and setting Selected fails.
            view.SelectedItems.Clear();
            TNListViewItem item = view.FindTNListViewItem(data);
            item.Selected = true;
            // Lets the selection-changed handlers run before the caller invokes a menu or button
            // handler.
            Application.DoEvents();
            return item;
        }

        /// <summary>
        /// 新建文件夹、标签对话框：填名称并点“创建”，结果交给页面的处理方法
        /// （测试进程没有入口程序集，对话框 Load 读不到图标，所以不经 ShowDialog）
        /// </summary>
        public static void CreateByDialog(object page, FrmNewCatAndTag frm, string name)
        {
            // Wires the dialog's result events to the page's private handlers, the same as the
            // page would before showing the dialog.
            frm.AppendCatEvent += (cat, pCat) => Call(page, "frm_AppendCatEvent", cat, pCat);
            frm.AppendTagEvent += tag => Call(page, "frm_AppendTagEvent", tag);
            Get<TNTextBox>(frm, "txtName").Text = name;
            Call(frm, "btnCreate_Click", null, EventArgs.Empty);
        }

        public static void RenameByDialog(TNListViewItem item, string name)
        {
            // The dialog is never shown; the update handler is called directly with the new name.
            FrmUpdateCategoryAndTag frm = new FrmUpdateCategoryAndTag(item);
            Get<TNTextBox>(frm, "txtNewName").Text = name;
            Call(frm, "btnUpdate_Click", null, EventArgs.Empty);
        }

        public static ToolStripMenuItem Target(object tag)
        {
            // The move handlers read their destination from the sender's Tag, so the item stands
            // in for the menu entry that was clicked.
            return new ToolStripMenuItem() { Tag = tag };
        }
    }

    [Collection("Pages")]
    public class FolderPageTests
    {
        private PageCat m_Page;
        private TNListView m_List;

        public FolderPageTests()
        {
            // All instances share one database, so data from earlier tests remains, which is why
            // every test uses names of its own.
            PageTestEnv.InitUser();
            m_Page = PageTestEnv.Show(new PageCat());
            m_Page.RefreshCatUI();
            // The page's private icon list, which the assertions search for items.
            m_List = PageTestEnv.Get<TNListView>(m_Page, "iconPageCat");
        }

        private TNHistory Current
        {
            // The history entry currently shown on the page's private breadcrumb line.
            get { return PageTestEnv.Get<TNLine>(m_Page, "linePageCat").CurrentHistory; }
        }

        [Fact]
        public void OpensOnTheDefaultFolderWithItsNotes()
        {
            TNDataNote note = PageTestEnv.AddNote(TNDataUser.S.GetDefaultCat(), "默认文件夹里的笔记");
            m_Page.NavigateToCat(TNDataUser.S.GetDefaultCat());
            Assert.Equal(ELineType.Category, Current.LineType);
            Assert.NotNull(m_List.FindTNListViewItem(note));
        }

        [Fact]
        public void NewNoteGoesIntoTheCurrentFolder()
        {
            TNDataCategory cat = PageTestEnv.AddCat("新建笔记用");
            m_Page.NavigateToCat(cat);
            // Notes are read back from the database by folder, so the test checks the stored note
            // as well as the listed one.
            PageTestEnv.Call(m_Page, "btnCatNewNote_Click", null, EventArgs.Empty);
            List<TNDataNote> notes = new TNFactory().GetIDownLoad().DownLoadNoteListByCat(cat, null, new TNPageInfo());
            Assert.Single(notes);
            Assert.NotNull(m_List.FindTNListViewItem(notes[0]));
        }

        [Fact]
        public void NewFolderFromTheDialogIsStoredAndListed()
        {
            // The view button is passed as the sender, which makes the handler switch to the
            // folder view.
            PageTestEnv.Call(m_Page, "btnViewCat_Click", PageTestEnv.Get<TNProjectButton>(m_Page, "btnViewCat"), EventArgs.Empty);
            PageTestEnv.CreateByDialog(m_Page, new FrmNewCatAndTag("Category"), "对话框新建的文件夹");
            TNDataCategory cat = TNDataUser.S.UserCatList.Find(c => c.CatName == "对话框新建的文件夹");
            Assert.NotNull(cat);
            Assert.True(cat.CatLocalId > 0);
            Assert.NotNull(m_List.FindTNListViewItem(cat));
        }

        [Fact]
        public void ChildFolderGetsItsParent()
        {
            TNDataCategory parent = PageTestEnv.AddCat("父文件夹");
            // The parent was added outside the page, so the page is refreshed with RefreshLineList
            // set before navigating into it.
            m_Page.RefreshLineList = true;
            m_Page.RefreshCatUI();
            m_Page.NavigateToCat(parent);
            PageTestEnv.CreateByDialog(m_Page, new FrmNewCatAndTag("Category", parent), "子文件夹");
            TNDataCategory child = TNDataUser.S.UserCatList.Find(c => c.CatName == "子文件夹");
            // The dialog was created with the parent, so the new folder is stored under it.
            Assert.Equal(parent.CatLocalId, child.PCatLocalId);
        }

        [Fact]
        public void NewTagInTheTagView()
        {
            // Passing the tag button as sender switches to the first tag level.
            PageTestEnv.Call(m_Page, "btnViewCat_Click", PageTestEnv.Get<TNProjectButton>(m_Page, "btnViewTag"), EventArgs.Empty);
            Assert.Equal(ELineType.TagFirst, Current.LineType);
            PageTestEnv.CreateByDialog(m_Page, new FrmNewCatAndTag("Tag"), "新标签");
            TNDataTag tag = TNDataUser.S.UserTagList.Find(t => t.TagName == "新标签");
            Assert.NotNull(tag);
            Assert.NotNull(m_List.FindTNListViewItem(tag));
        }

        [Fact]
        public void RenameFolder()
        {
            TNDataCategory cat = PageTestEnv.AddCat("旧名称");
            PageTestEnv.Call(m_Page, "btnViewCat_Click", PageTestEnv.Get<TNProjectButton>(m_Page, "btnViewCat"), EventArgs.Empty);
            PageTestEnv.RenameByDialog(PageTestEnv.Select(m_List, cat), "新名称");
            Assert.Equal("新名称", TNDataUser.S.UserCatList.Find(c => c.CatLocalId == cat.CatLocalId).CatName);
            Assert.Contains(new TNFactory().GetICategory().GetCategoryListByUserLocalId(TNDataUser.S.UserLocalId), c => c.CatName == "新名称");
        }

        [Fact]
        public void DeleteFolder()
        {
            TNDataCategory cat = PageTestEnv.AddCat("要删除的文件夹");
            PageTestEnv.Call(m_Page, "btnViewCat_Click", PageTestEnv.Get<TNProjectButton>(m_Page, "btnViewCat"), EventArgs.Empty);
            PageTestEnv.Select(m_List, cat);
            // The delete confirmation is modal, so the Yes answer is registered before the handler
            // runs.
            PageTestEnv.Answer(DialogResult.Yes);
            PageTestEnv.Call(m_Page, "btnCatDel_Click", null, EventArgs.Empty);
            Assert.DoesNotContain(TNDataUser.S.UserCatList, c => c.CatLocalId == cat.CatLocalId);
        }

        [Fact]
        public void DeletedNoteGoesToTheRecycleBinAndCanBeRestored()
        {
            TNDataCategory cat = PageTestEnv.AddCat("回收站测试");
            TNDataNote note = PageTestEnv.AddNote(cat, "要删除的笔记");
            m_Page.NavigateToCat(cat);
            PageTestEnv.Select(m_List, note);
            PageTestEnv.Answer(DialogResult.Yes);
            PageTestEnv.Call(m_Page, "btnCatDel_Click", null, EventArgs.Empty);
            Assert.Null(m_List.FindTNListViewItem(note));

            // Navigates straight to the recycle bin through the line, as its breadcrumb would.
            PageTestEnv.Get<TNLine>(m_Page, "linePageCat").NavigateLine(new TNHistory("回收站", ELineType.Recycle));
            PageTestEnv.Select(m_List, note);
            PageTestEnv.Call(m_Page, "tsmRevert_Click", null, EventArgs.Empty);
            // After restoring, the note leaves the recycle list and shows up again in its original
            // folder.
            Assert.Null(m_List.FindTNListViewItem(note));
            m_Page.NavigateToCat(cat);
            Assert.NotNull(m_List.FindTNListViewItem(note));
        }

        [Fact]
        public void EmptyRecycleBin()
        {
            TNDataCategory cat = PageTestEnv.AddCat("清空回收站");
            TNDataNote note = PageTestEnv.AddNote(cat, "将被清除的笔记");
            // Marks the note deleted directly in the database, so the recycle bin has something to
            // empty.
            new TNFactory().GetINote().SetFalseNoteList(new List<TNDataNote> { note });
            PageTestEnv.Get<TNLine>(m_Page, "linePageCat").NavigateLine(new TNHistory("回收站", ELineType.Recycle));
            Assert.NotNull(m_List.FindTNListViewItem(note));
            PageTestEnv.Answer(DialogResult.Yes);
            PageTestEnv.Call(m_Page, "tsmClearRecycle_Click", null, EventArgs.Empty);
            Assert.Equal(0, m_List.Items.Count);
            // The user's trash count falls to zero along with the list.
            Assert.Equal(0, TNDataUser.S.TrashNoteNum);
        }

        [Fact]
        public void MoveNoteToAnotherFolder()
        {
            TNDataCategory from = PageTestEnv.AddCat("移出");
            TNDataCategory to = PageTestEnv.AddCat("移入");
            TNDataNote note = PageTestEnv.AddNote(from, "移动的笔记");
            m_Page.NavigateToCat(from);
            PageTestEnv.Select(m_List, note);
            // The destination folder travels in the sender's Tag.
            PageTestEnv.Call(m_Page, "tsmMoveNoteTo_Click", PageTestEnv.Target(to), EventArgs.Empty);
            Assert.Null(m_List.FindTNListViewItem(note));
            Assert.Single(new TNFactory().GetIDownLoad().DownLoadNoteListByCat(to, null, new TNPageInfo()));
        }

        [Fact]
        public void MoveFolderUnderAnother()
        {
            TNDataCategory cat = PageTestEnv.AddCat("被移动的文件夹");
            TNDataCategory target = PageTestEnv.AddCat("目标文件夹");
            PageTestEnv.Call(m_Page, "btnViewCat_Click", PageTestEnv.Get<TNProjectButton>(m_Page, "btnViewCat"), EventArgs.Empty);
            PageTestEnv.Select(m_List, cat);
            PageTestEnv.Call(m_Page, "tsmMoveCatTo_Click", PageTestEnv.Target(target), EventArgs.Empty);
            // The moved folder's parent id in the user list is now the target's.
            Assert.Equal(target.CatLocalId, TNDataUser.S.UserCatList.Find(c => c.CatLocalId == cat.CatLocalId).PCatLocalId);
        }

        [Fact]
        public void SetDefaultFolder()
        {
            TNDataCategory old = TNDataUser.S.GetDefaultCat();
            TNDataCategory cat = PageTestEnv.AddCat("新的默认文件夹");
            PageTestEnv.Call(m_Page, "btnViewCat_Click", PageTestEnv.Get<TNProjectButton>(m_Page, "btnViewCat"), EventArgs.Empty);
            PageTestEnv.Select(m_List, cat);
            PageTestEnv.Call(m_Page, "tsmSetDefault_Click", null, EventArgs.Empty);
            Assert.Equal(cat.CatLocalId, TNDataUser.S.DefaultCatLocalId);
            Assert.Equal(cat.CatLocalId, new TNFactory().GetIUser().GetUser(TNDataUser.S.UserLocalId).DefaultCatLocalId);
            // Restores the previous default, so later tests on the shared user see the original
            // default folder.
            PageTestEnv.Call(m_Page, "SetDefaultCat", old);
        }

        [Fact]
        public void SearchListsMatchingNotes()
        {
            TNDataCategory cat = PageTestEnv.AddCat("搜索");
            TNDataNote hit = PageTestEnv.AddNote(cat, "含有独角兽的笔记", "<p>独角兽</p>");
            TNDataNote miss = PageTestEnv.AddNote(cat, "别的笔记", "<p>别的</p>");
            // The search text is passed as the sender of the line's search event.
            PageTestEnv.Call(m_Page, "linePageCat_SearchEvent", "独角兽", EventArgs.Empty);
            Assert.Equal(ELineType.Keywords, Current.LineType);
            Assert.NotNull(m_List.FindTNListViewItem(hit));
            Assert.Null(m_List.FindTNListViewItem(miss));
        }

        [Fact]
        public void SendToDesktopWritesALauncher()
        {
            // HOME is pointed into the temporary data directory before the Desktop path is looked
            // up, so the launcher lands there. The finally block puts HOME back.
            string home = Path.Combine(TNAppParam.AppDataPath, "home");
            string oldHome = Environment.GetEnvironmentVariable("HOME");
            Environment.SetEnvironmentVariable("HOME", home);
            try
            {
                TNDataCategory cat = PageTestEnv.AddCat("快捷方式");
                TNDataNote note = PageTestEnv.AddNote(cat, "桌面笔记");
                m_Page.NavigateToCat(cat);
                PageTestEnv.Select(m_List, note);
                // OK answers the confirmation the handler shows after writing the launcher.
                PageTestEnv.Answer(DialogResult.OK);
                PageTestEnv.Call(m_Page, "tsmSendToDesktop_Click", null, EventArgs.Empty);
                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "桌面笔记.desktop");
                // The launcher opens the note by its local id through the /opennote argument.
                Assert.Contains("/opennote " + note.NoteLocalId + ":", File.ReadAllText(file));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", oldHome);
            }
        }

        [Fact]
        public void NotePropertiesShowTheNote()
        {
            TNDataCategory cat = PageTestEnv.AddCat("属性");
            TNDataNote note = PageTestEnv.AddNote(cat, "查看属性的笔记");
            m_Page.NavigateToCat(cat);
            PageTestEnv.Select(m_List, note);
            string title = null;
            PageTestEnv.OnShown<FrmNoteProperty>(frm =>
            {
                // The first property row's second column holds the note title.
                title = PageTestEnv.Get<ListView>(frm, "lvProperty").Items[0].SubItems[1].Text;
                frm.Close();
            });
            PageTestEnv.Call(m_Page, "tsmNoteProperty_Click", null, EventArgs.Empty);
            Assert.Equal("查看属性的笔记", title);
        }

        [Fact]
        public void CopyToGroupRaisesCopyNoteEvent()
        {
            TNDataCategory cat = PageTestEnv.AddCat("复制到群组");
            TNDataNote note = PageTestEnv.AddNote(cat, "复制的笔记");
            // -1 stays if the event is never raised, since stored local ids are expected to be
            // positive.
            long copied = -1;
            m_Page.CopyNoteEvent += id => copied = id;
            m_Page.NavigateToCat(cat);
            PageTestEnv.Select(m_List, note);
            PageTestEnv.Call(m_Page, "tsmShareNoteToGroup_Click", null, EventArgs.Empty);
            Assert.Equal(note.NoteLocalId, copied);
        }

        [Fact]
        public void BreadcrumbShowsParentFolders()
        {
            TNDataCategory parent = PageTestEnv.AddCat("上级");
            TNDataCategory child = PageTestEnv.AddCat("下级", parent);
            m_Page.NavigateToCat(child);
            TNLine line = PageTestEnv.Get<TNLine>(m_Page, "linePageCat");
            // Up moves the line to the parent folder, so the current history entry carries the
            // parent.
            line.Up();
            Assert.Equal(parent.CatLocalId, (Current.Data as TNDataCategory).CatLocalId);
        }
    }
}
