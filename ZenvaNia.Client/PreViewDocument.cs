/*
 * Read-only preview pane for one note. SetPreView loads the full note, shows its title and plain
 * text, and highlights a search key; DelaySetPreView, RefreshPreView and UpdatePreView all end in
 * SetPreView. The control remembers the shown note and key, so a refresh or an outside update
 * keeps the current highlight. A delayed preview goes through a one-shot timer and always clears
 * the key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 笔记预览区：显示笔记标题和正文文字（关键字高亮），点击“编辑”或双击正文时触发 EditNoteEvent（sender 为笔记）
    /// </summary>
    public partial class PreViewDocument : UserControl
    {
        public event EventHandler EditNoteEvent;

        private TNDataNote m_Note;
        private TNDataNote m_DelayNote;
        private string m_Key = "";

        public PreViewDocument()
        {
            InitializeComponent();
            lnkEdit.LinkClicked += (sender, e) => OnEditNote();
            rtbContent.DoubleClick += (sender, e) => OnEditNote();
            timerDelay.Tick += (sender, e) =>
            {
                // Stopping first makes the timer fire once per DelaySetPreView call.
                timerDelay.Stop();
                SetPreView(m_DelayNote, "");
            };
        }

        /// <summary>
        /// 预览笔记，note 为 null 时清空
        /// </summary>
        /// <param name="highlightKey">高亮显示的关键字</param>
        public void SetPreView(TNDataNote note, string highlightKey)
        {
            // Any pending delayed preview is cancelled so it cannot replace the note shown by this
            // direct call.
            timerDelay.Stop();
            m_Key = highlightKey ?? "";
            m_Note = null;
            if (note != null)
            {
                try
                {
                    // The stored copy is preferred. If loading throws TNException, or returns a
                    // note whose UserLocalId is below 1, the passed note is shown instead.
                    m_Note = new TNFactory().GetINote().GetCompleteNote(note.NoteLocalId);
                }
                catch (TNException ex)
                {
                    Console.WriteLine(ex.ShowMsg);
                }
                if (m_Note == null || m_Note.UserLocalId < 1)
                {
                    m_Note = note;
                }
            }
            lblTitle.Text = m_Note == null ? "" : m_Note.Title;
            lnkEdit.Visible = m_Note != null && m_Note.CanEdit();
            if (m_Note == null)
            {
                rtbContent.Clear();
                return;
            }
            // Content that is not yet downloaded shows a placeholder and starts
            // ValdeRixUtils.AsyncTask; nothing is highlighted on this path.
            if (m_Note.NeedDownloadContent == 1)
            {
                rtbContent.Text = R.Word[115];
                ValdeRixUtils.AsyncTask(m_Note);
                return;
            }
            rtbContent.Text = string.IsNullOrEmpty(m_Note.Content) ? "" : TNUtils.ReplaceHTML(m_Note.Content, false);
            HighLight();
        }

        /// <summary>
        /// 延迟 ms 毫秒后预览笔记
        /// </summary>
        public void DelaySetPreView(TNDataNote note, int ms)
        {
            m_DelayNote = note;
            timerDelay.Stop();
            // Timer intervals must be positive, so a ms of 0 or less becomes 1. Restarting the
            // timer means rapid calls preview only the last note.
            timerDelay.Interval = Math.Max(ms, 1);
            timerDelay.Start();
        }

        /// <summary>
        /// 重新读取并显示当前笔记
        /// </summary>
        public void RefreshPreView()
        {
            if (m_Note != null)
            {
                SetPreView(m_Note, m_Key);
            }
        }

        /// <summary>
        /// 正在预览的笔记被修改时更新显示（已不属于用户的笔记清空预览）
        /// </summary>
        public void UpdatePreView(TNDataNote note)
        {
            if (note == null || m_Note == null || note.NoteLocalId != m_Note.NoteLocalId)
            {
                return;
            }
            // Only the note being shown is updated; if its UserLocalId is 0 or less, the pane is
            // cleared.
            SetPreView(note.UserLocalId > 0 ? note : null, m_Key);
        }

        private void HighLight()
        {
            if (string.IsNullOrEmpty(m_Key))
            {
                return;
            }
            int index = rtbContent.Text.IndexOf(m_Key, StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                rtbContent.Select(index, m_Key.Length);
                rtbContent.SelectionBackColor = Color.Yellow;
                // Each search resumes after the previous match, so matches never overlap: the key
                // "aa" in "aaaa" marks positions 0 and 2.
                index = rtbContent.Text.IndexOf(m_Key, index + m_Key.Length, StringComparison.OrdinalIgnoreCase);
            }
            // Collapsing the selection to the start leaves no match selected.
            rtbContent.Select(0, 0);
        }

        private void OnEditNote()
        {
            if (m_Note != null && EditNoteEvent != null)
            {
                EditNoteEvent(m_Note, EventArgs.Empty);
            }
        }
    }
}
