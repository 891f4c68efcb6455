/*
 * Hosts a note editor in its own top-level window. The (long, bool) constructor wraps a
 * TNNoteEditor, re-raises its save, category, tag and copy events as the form's own events, and
 * passes the editor members below straight to it. Closing first asks that editor to exit and
 * releases it after the form has closed. The parameterless constructor instead hosts a
 * TNNoteEditorControl exposed through NoteEditor and leaves mNoteEditor null. The forwarding
 * members and the closing overrides therefore apply to windows made by the other constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 在独立窗口中打开的笔记(与 TNTabPage 一样承载 TNNoteEditor)
    /// </summary>
    public partial class FrmNoteEditor : Form, IEditor
    {
        public event SaveNoteHandler SaveNoteEvent;
        public event ChangeCategoryHandler ChangeCategoryEvent;
        public event EventHandler AddTagEvent;
        public event ZenvaNia.Common.Tools.Action<long, ETNDataType> CopyNoteEvent;

        /// <summary>
        /// Set only by the (long, bool) constructor; every forwarding member and both closing
        /// overrides read it.
        /// </summary>
        private readonly TNNoteEditor mNoteEditor;

        public FrmNoteEditor(long noteLocalId, bool editState)
        {
            InitializeComponent();
            mNoteEditor = new TNNoteEditor(noteLocalId, editState);
            mNoteEditor.Dock = DockStyle.Fill;
            Controls.Add(mNoteEditor);

            // Each forwarding handler checks for subscribers at the moment the event is raised, so
            // inner editor events with no listener on the form are dropped.
            mNoteEditor.SaveNoteEvent += (note, dataType) =>
            {
                if (SaveNoteEvent != null)
                {
                    SaveNoteEvent(note, dataType);
                }
            };
            mNoteEditor.ChangeCategoryEvent += (lsNote, fromCatLocalId, toCatLocalId, dataType) =>
            {
                if (ChangeCategoryEvent != null)
                {
                    ChangeCategoryEvent(lsNote, fromCatLocalId, toCatLocalId, dataType);
                }
            };
            mNoteEditor.AddTagEvent += (sender, e) =>
            {
                if (AddTagEvent != null)
                {
                    AddTagEvent(sender, e);
                }
            };
            mNoteEditor.CopyNoteEvent += (localId, dataType) =>
            {
                if (CopyNoteEvent != null)
                {
                    CopyNoteEvent(localId, dataType);
                }
            };
            // The window caption follows the note title each time the editor reports note info.
            mNoteEditor.SetNoteInfoEvent += (note, type) => Text = note.Title;
        }

        private readonly TNNoteEditorControl mNoteEditorControl;

        /// <summary>
        /// 旧一代界面的编辑窗口（TNNoteEditManager.OpenNoteNewWindow）：承载 TNNoteEditorControl
        /// </summary>
        public FrmNoteEditor()
        {
            // Size and start position are set directly instead of calling InitializeComponent; the
            // values match those set in InitializeComponent.
            ClientSize = new Size(950, 650);
            StartPosition = FormStartPosition.CenterScreen;
            mNoteEditorControl = new TNNoteEditorControl();
            mNoteEditorControl.Dock = DockStyle.Fill;
            Controls.Add(mNoteEditorControl);
        }

        /// <summary>
        /// 旧一代编辑窗口中的编辑器（另一构造的窗口中为 null）
        /// </summary>
        public TNNoteEditorControl NoteEditor
        {
            get { return mNoteEditorControl; }
        }

        /// <summary>
        /// This and the members below pass straight through to mNoteEditor and return its results
        /// unchanged.
        /// </summary>
        public long NoteLocalId
        {
            get { return mNoteEditor.NoteLocalId; }
        }

        public bool EditState
        {
            get { return mNoteEditor.EditState; }
        }

        public ETNDataType DataType
        {
            get { return mNoteEditor.DataType; }
        }

        public string Title
        {
            get { return mNoteEditor.Title; }
        }

        public bool LoadData(int flag)
        {
            return mNoteEditor.LoadData(flag);
        }

        public bool RefreshNote()
        {
            return mNoteEditor.RefreshNote();
        }

        public bool RefreshAtt()
        {
            return mNoteEditor.RefreshAtt();
        }

        public bool ReplaceImgSrc(TNDataAttachment att)
        {
            return mNoteEditor.ReplaceImgSrc(att);
        }

        public void ReplaceAtt(TNDataNote note, string oldMd5, string newMd5)
        {
            mNoteEditor.ReplaceAtt(note, oldMd5, newMd5);
        }

        public void AddComment(TNTaskInfo task)
        {
            mNoteEditor.AddComment(task);
        }

        public bool SaveCurrentNote(ref string strMsg)
        {
            return mNoteEditor.SaveCurrentNote(ref strMsg);
        }

        public bool SaveNoteByTip()
        {
            return mNoteEditor.SaveNoteByTip();
        }

        public void RemoveTagFromTagControlsList(TNDataTag tag)
        {
            mNoteEditor.RemoveTagFromTagControlsList(tag);
        }

        public void UpdateTagFromTagControlsList(TNDataTag tag)
        {
            mNoteEditor.UpdateTagFromTagControlsList(tag);
        }

        public void BandingCatList()
        {
            mNoteEditor.BandingCatList();
        }

        public void BandingUserTagList()
        {
            mNoteEditor.BandingUserTagList();
        }

        public void ChangeCat(long newCatLocalId)
        {
            mNoteEditor.ChangeCat(newCatLocalId);
        }

        public void StartReceive()
        {
            mNoteEditor.StartReceive();
        }

        /// <summary>
        /// 关闭前保存并退出编辑；保存失败且用户不继续时不关闭
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // If ExitNote returns false, the close is cancelled; base runs afterwards so
            // FormClosing subscribers see the Cancel value.
            if (!mNoteEditor.ExitNote())
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Runs only once a close has gone through, so a cancelled close never releases the
            // editor.
            mNoteEditor.TNDisposed();
            base.OnFormClosed(e);
        }
    }
}
