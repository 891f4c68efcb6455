/*
 * Tests drive the note editor window against a new database in a per-test temporary data folder.
 * The constructor creates one category, registers it with user 1, and stores one note whose
 * content references one text attachment by its digest. Window tests open the editor through Open,
 * find controls by name or position, and call private handlers through PageTestEnv to paste,
 * rename, tag, pick a folder or tick auto-save. They then read the stored note back from the
 * factory. Dispose deletes the folder; the last three tests exercise attachment creation, link
 * events and pasted HTML without the window.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.ComplexOperation;
using ZenvaNia.Db;
using ZenvaNia.HtmlEditor;
using ZenvaNia.TagControlsList;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// The note editor (TNNoteEditor in FrmNoteEditor, HtmlEditorControl on the stand-in editor page)
    /// and the stored/shown note formats (TNXHtmlTools).
    /// </summary>
    public class NoteEditorTests : IDisposable
    {
        private readonly TNFactory mFactory = new TNFactory();
        private readonly TNDataNote mNote;
        private readonly TNDataAttachment mAtt;

        public NoteEditorTests()
        {
            // The GUID gives each test instance its own data path, so the database and attachment
            // store under it start empty; the trailing separator matters because file names are
            // appended to this path directly.
            TNAppParam.AppDataPath = Path.Combine(Path.GetTempPath(), "zn_editor_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            mFactory.GetIDb().CreateDb(TNAppParam.DbFile);
            TNDataCategory cat = new TNDataCategory { CatName = "工作", UserLocalId = 1 };
            mFactory.GetICategory().AddCategory(cat);
            // The user object is shared static state, so its category list is cleared and refilled
            // with only this test's category.
            TNDataUser.S.UserLocalId = 1;
            TNDataUser.S.UserCatList.Clear();
            TNDataUser.S.AddUserCat(cat, 0);
            mNote = new TNDataNote(true) { Title = "标题", Content = "", UserLocalId = 1, BelongCat = cat };
            mFactory.GetINote().AddNote(mNote);
            // The attachment is stored before the content is written because the content refers to
            // it by its digest.
            mAtt = TNFactory.AddAttachment(Encoding.UTF8.GetBytes("附件内容"), "a.txt", mNote);
            mNote.Content = string.Format("<p>正文</p><img id=\"{0}\" />", mAtt.Digest);
            // The digest is recomputed so the stored ContentDigest matches the content that now
            // includes the image tag.
            mNote.ContentDigest = TNDataConverter.GetMD5String(mNote.Content);
            mFactory.GetINote().UpdateNote(mNote);
        }

        public void Dispose()
        {
            // Deletes the whole per-test folder, taking the database and the attachment files with
            // it.
            TNFileTools.DelDirectory(TNAppParam.AppDataPath, 100, 3);
        }

        private static HtmlEditorControl Editor(Form form)
        {
            // Searches nested controls too; indexing the first match throws if no control has this
            // name.
            return (HtmlEditorControl)form.Controls.Find("htmlEditor", true)[0];
        }

        private FrmNoteEditor Open(bool editState)
        {
            // The editing tests pass true; the tests that only read the editor pass false.
            FrmNoteEditor frm = new FrmNoteEditor(mNote.NoteLocalId, editState);
            Assert.True(frm.LoadData(1));
            frm.Show();
            // Pumps pending window messages once after Show, before the test reads the editor.
            Application.DoEvents();
            return frm;
        }

        [Fact]
        public void SavedNoteReopensWithSameContentAndAttachment()
        {
            FrmNoteEditor frm = Open(true);
            string shown = Editor(frm).GetHtml();
            Assert.Contains(string.Format("id=\"{0}\"", mAtt.Digest), shown);
            // The shown HTML carries a src pointing at the attachment file, while the saved
            // content checked below keeps only the bare id tag.
            Assert.Contains(string.Format("src=\"{0}\"", mAtt.GetSrcPath()), shown);
            Editor(frm).InsertHtml("<p>补充</p>");
            string msg = "";
            Assert.True(frm.SaveCurrentNote(ref msg), msg);
            frm.Close();

            TNDataNote saved = mFactory.GetINote().GetCompleteNote(mNote.NoteLocalId);
            Assert.Contains("补充", saved.Content);
            Assert.Contains(string.Format("<img id=\"{0}\" />", mAtt.Digest), saved.Content);
            // Exactly one attachment is listed and its Trash flag is 0, because the content still
            // references it.
            Assert.Equal(0, Assert.Single(saved.NoteAttList).Trash);

            // Reopening read-only checks that the saved content is expanded the same way again.
            FrmNoteEditor again = Open(false);
            Assert.Contains("补充", Editor(again).GetHtml());
            Assert.Contains(string.Format("id=\"{0}\"", mAtt.Digest), Editor(again).GetHtml());
            Assert.Contains(string.Format("src=\"{0}\"", mAtt.GetSrcPath()), Editor(again).GetHtml());
            again.Close();
        }

        [Fact]
        public void AttachmentRemovedFromContentIsTrashedOnSave()
        {
            FrmNoteEditor frm = Open(true);
            // Replacing the whole body drops the image tag, so after saving, the attachment lookup
            // for the note returns null.
            Editor(frm).InvokeScript("setContent", "<p>没有附件了</p>");
            string msg = "";
            Assert.True(frm.SaveCurrentNote(ref msg), msg);
            frm.Close();
            Assert.Null(mFactory.GetIAttachment().GetAttListByNoteLocalId(mNote.NoteLocalId));
        }

        private static TNNoteEditor NoteEditor(FrmNoteEditor frm)
        {
            // Relies on the inner editor being the form's first control.
            return (TNNoteEditor)frm.Controls[0];
        }

        private TNDataNote Saved(FrmNoteEditor frm)
        {
            string msg = "";
            Assert.True(frm.SaveCurrentNote(ref msg), msg);
            return TNFactory.GetCompleteNote(mNote.NoteLocalId);
        }

        [Fact]
        public void PastedFilesBecomeAttachmentOrText_RenamedAttachmentIsKept()
        {
            FrmNoteEditor frm = Open(true);
            string png = TNAppParam.AppDataPath + "p.png", txt = TNAppParam.AppDataPath + "t.txt";
            using (Bitmap bmp = new Bitmap(60, 60)) bmp.Save(png, ImageFormat.Png);
            File.WriteAllText(txt, "文本文件内容");
            Clipboard.SetFileDropList(new System.Collections.Specialized.StringCollection { png, txt });
            // The handler is registered before the paste so it answers the paste-type dialog by
            // choosing text.
            PageTestEnv.OnShown<FrmSelectPasteType>(f => { PageTestEnv.Get<RadioButton>(f, "rbtnText").Checked = true; ((Button)f.AcceptButton).PerformClick(); });
            PageTestEnv.Call(NoteEditor(frm), "PasteClipboardContent");
            // The image still became an attachment named after its file, even though text was
            // chosen.
            TNDataAttachment image = mFactory.GetIAttachment().GetAttListByNoteLocalId(mNote.NoteLocalId).Find(a => a.AttName == "p.png");
            Assert.Contains(image.Digest, Editor(frm).GetHtml());
            PageTestEnv.OnShown<FrmUpdateAtt>(f => { PageTestEnv.Get<TextBox>(f, "txtName").Text = "新名.png"; ((Button)f.AcceptButton).PerformClick(); });
            // The rename dialog is answered in advance; the RenameAtt event then opens it for the
            // attachment with this digest.
            Editor(frm).OnTNEditorEvent(new TNEditorEventArgs(ETNEditorEventType.RenameAtt, image.Digest));
            TNDataNote saved = Saved(frm);
            frm.Close();
            Assert.Contains("文本文件内容", saved.Content);
            // Only the original and the renamed image are attachments; the text file's content
            // went into the note body instead.
            Assert.Equal(new[] { "a.txt", "新名.png" }, saved.NoteAttList.ConvertAll(a => a.AttName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void TagsTypedAndFolderPickedAreStored_AutoSaveSaves()
        {
            // This target category has WritePriv 1, and the picker below accepts it by returning
            // true.
            TNDataCategory other = new TNDataCategory { CatName = "生活", UserLocalId = 1, WritePriv = 1 };
            mFactory.GetICategory().AddCategory(other);
            TNDataUser.S.AddUserCat(other, 0);
            FrmNoteEditor frm = Open(true);
            TagControls tags = PageTestEnv.Get<TagControls>(NoteEditor(frm), "tagControls");
            foreach (string name in new[] { "alpha", "beta" })
            {
                PageTestEnv.Call(tags, "ClickLabel");
                // Each tag needs the label click first, then the add handler receives the tag name
                // as its sender.
                PageTestEnv.Call(tags, "tag_AddTagControls", name, EventArgs.Empty);
            }
            Assert.True((bool)PageTestEnv.Call(NoteEditor(frm), "combCat_PreSelected", new TreeNode { Tag = other }));
            Editor(frm).InsertHtml("<p>自动保存</p>");
            TNAppParam.UserSetting.AutoSaveInterval = 30;
            // The loop runs 31 ticks (0 through 30) against an interval of 30, so at least 30
            // ticks pass; no explicit save follows, so the stored note shows that the timer saved
            // it.
            for (int i = 0; i <= 30; i++) PageTestEnv.Call(NoteEditor(frm), "timerAutoSave_Tick", null, EventArgs.Empty);
            TNDataNote saved = TNFactory.GetCompleteNote(mNote.NoteLocalId);
            frm.Close();
            Assert.Contains("自动保存", saved.Content);
            Assert.Equal(other.CatLocalId, saved.BelongCat.CatLocalId);
            Assert.Equal(new[] { "alpha", "beta" }, saved.NoteTagList.ConvertAll(t => t.TagName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void NoteMovedWhileOpen_EditorShowsNewFolder_FoldersKeepTheirIds()
        {
            TNDataCategory other = new TNDataCategory { CatName = "生活", UserLocalId = 1 };
            mFactory.GetICategory().AddCategory(other);
            TNDataUser.S.AddUserCat(other, 0);
            // Captures the folder ids before the move so their order and values can be compared
            // afterwards.
            long[] ids = TNDataUser.S.UserCatList.ConvertAll(c => c.CatLocalId).ToArray();
            FrmNoteEditor frm = Open(false);
            // Moves the note while the view window is open; the folder box must follow to the new
            // category.
            ValdeRixUtils.S.NoteListChangeCat(other, new System.Collections.Generic.List<TNDataNote> { mNote });
            string shown = PageTestEnv.Get<TreeComboBox.TreeComboBox>(NoteEditor(frm), "combCat").SelectedNode.Text;
            frm.Close();
            Assert.Equal("生活", shown);
            Assert.Equal(ids, TNDataUser.S.UserCatList.ConvertAll(c => c.CatLocalId).ToArray());
        }

        /// <summary>
        /// A file added as an attachment is typed by its extension. When its copy into the store fails
        /// (a file stands where the store's folder goes), no live row is left behind.
        /// </summary>
        [Fact]
        public void AddedFileTypedByExtension_FailedCopyLeavesNoLiveRow()
        {
            string pdf = TNAppParam.AppDataPath.TrimEnd(Path.DirectorySeparatorChar) + "\\b.pdf";
            File.WriteAllText(pdf, "%PDF-1.4");
            // The store folder is named by the attachment id divided by 1000, so an id of 1 gives
            // folder 0.
            string store = Path.Combine(TNAppParam.AttPath, (mAtt.AttLocalId / 1000).ToString());
            Directory.Delete(store, true);
            // A plain file takes the folder's place, so copying the new attachment into the store
            // fails.
            File.WriteAllText(store, "");
            Assert.Null(TNFactory.AddAttachment(pdf, mNote, false));
            Assert.Null(new TNComplexUtils().AddAttachment(pdf, mNote, false, null));
            // After both failed calls, the original attachment is the only row for the note.
            Assert.Equal(mAtt.AttLocalId, Assert.Single(mFactory.GetIAttachment().GetAttListByNoteLocalId(mNote.NoteLocalId)).AttLocalId);
            File.Delete(store);
            // With the blocking file gone the same call succeeds, and the .pdf extension sets the
            // type.
            Assert.Equal(EAttExtension._PDF, new TNComplexUtils().AddAttachment(pdf, mNote, false, null).Type);
        }

        [Fact]
        public void LinksToNotesAndWebPagesRaiseTheirOwnEvents()
        {
            using (HtmlEditorControl editor = new HtmlEditorControl())
            {
                // Starts at a value neither assertion expects, so a missing event fails the test.
                ETNEditorEventType type = ETNEditorEventType.HtmlChanged;
                editor.TNEditorEvent += (s, e) => type = e.EventType;
                // A link whose path is showNote followed by a numeric id is routed as a note link;
                // any other address raises OpenUrl.
                editor.ClickLink("http://www.notes-home.example/showNote/12345678901234567");
                Assert.Equal(ETNEditorEventType.OpenNoteLink, type);
                editor.ClickLink("http://example.org/");
                Assert.Equal(ETNEditorEventType.OpenUrl, type);
            }
        }

        [Fact]
        public void PastedHtmlLosesScriptsAndGetsItsSourceLink()
        {
            string html = "<html><head><title>t</title></head><body><p>粘贴</p><script>alert(1)</script></body></html>";
            new TNXHtmlTools().LoadStringAsXml(null, null, ref html, "http://example.org/a", true);
            // Only the body's content remains, the script element is removed, and a link to the
            // source address is added.
            Assert.StartsWith("<p>粘贴</p>", html);
            Assert.DoesNotContain("script", html);
            Assert.Contains("<a href = 'http://example.org/a'>", html);
        }
    }
}
