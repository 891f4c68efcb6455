/*
 * Shows a read-only list of a note's properties when the dialog loads. The caller sets Note before
 * showing the form. On load the code tries to fetch a fuller copy of the note by its local id and
 * falls back to the given note. Each property then becomes one name/value row through AddRow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 笔记属性
    /// </summary>
    public partial class FrmNoteProperty : Form
    {
        public TNDataNote Note { get; set; }

        public FrmNoteProperty()
        {
            InitializeComponent();
        }

        private void FrmNoteProperty_Load(object sender, EventArgs e)
        {
            // If Note was never set, the list stays empty.
            if (Note == null) return;
            TNDataNote note = Note;
            try
            {
                TNDataNote complete = TNFactory.GetCompleteNote(Note.NoteLocalId);
                // The fetched copy replaces the given note only when it exists and has a positive
                // UserLocalId.
                if (complete != null && complete.UserLocalId > 0) note = complete;
            }
            catch (TNException ex)
            {
                // On TNException the message goes to the console, and the rows are built from the
                // note that was passed in.
                Console.WriteLine(ex.ShowMsg);
            }
            AddRow("标题", note.Title);
            AddRow("所在文件夹", note.BelongCat == null ? "" : note.BelongCat.CatName);
            AddRow("创建者", note.CreatorNickname);
            AddRow("创建时间", note.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            AddRow("最近更新时间", note.LastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
            AddRow("最近访问时间", note.LastAccess.ToString("yyyy-MM-dd HH:mm:ss"));
            AddRow("访问次数", note.AccessTimes.ToString());
            // When NeedDownloadContent is 1 the word count cell is left blank rather than
            // computed.
            AddRow("字数", note.NeedDownloadContent == 1 ? "" : note.GetWordCount().ToString());
            // Only attachments with Trash 0 are counted: three attachments with one at Trash 1
            // show "2", and a null list shows "0".
            AddRow("附件数", note.NoteAttList == null ? "0" : note.NoteAttList.FindAll(att => att.Trash == 0).Count.ToString());
            // Tag names are joined with commas, so tags A and B show as "A,B".
            AddRow("标签", note.NoteTagList == null ? "" : string.Join(",", note.NoteTagList.ConvertAll(tag => tag.TagName).ToArray()));
            AddRow("来源", note.Source);
            AddRow("公开", note.Share == 0 ? "否" : "是");
        }

        private void AddRow(string name, string value)
        {
            // The first string becomes the item text in colName and the second a subitem in
            // colValue; null values become empty cells.
            lvProperty.Items.Add(new ListViewItem(new string[] { name, value ?? "" }));
        }
    }
}
