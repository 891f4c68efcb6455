using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.HtmlEditor;

namespace ZenvaNia.Client
{


    /// <summary>
    /// Keeps one embedded note editor and every open FrmNoteEditor window in step: it relays
    /// category and tag changes from the left panel, pushes synced data into all editors, saves all
    /// editors and forwards editor events to its own subscribers.
    /// </summary>
    public class TNNoteEditManager
    {
        /// <summary>
        /// Created only in Instantiate, so Instantiate must run before any other member, since
        /// almost all of them dereference this field without a null check.
        /// </summary>
        private TNNoteEditorControl mNoteEditor;
        public TNNoteEditorControl NoteEditor
        {
            get { return this.mNoteEditor; }
        }

        /// <summary>
        /// Subscribes to the left panel's six category and tag events, then builds the embedded
        /// editor. The control is docked to fill but not added to any container here; the caller
        /// hosts it through NoteEditor.
        /// </summary>
        public void Instantiate()
        {
            TNUIManager mUIManager = TNApp.Singleton().UIManager;
            // 分类和标签管理事件处理
            mUIManager.LeftManager.AddCategoryEvent += new AddCategoryHandler(this.LeftManrager_AddCategoryEvent);
            mUIManager.LeftManager.DelCategoryEvent += new DelCategoryHandler(this.LeftManrager_DelCategoryEvent);
            mUIManager.LeftManager.AddTagEvent += new AddTagHandler(this.LeftManrager_AddTagEvent);
            mUIManager.LeftManager.DelTagEvent += new DelTagHandler(this.LeftManrager_DelTagEvent);
            mUIManager.LeftManager.UpdateCategoryEvent += new UpdateCategoryHandler(this.LeftManrager_UpdateCategoryEvent);
            mUIManager.LeftManager.UpdateTagEvent += new UpdateTagHandler(this.LeftManrager_UpdateTagEvent);

            this.mNoteEditor = new TNNoteEditorControl();
            // Only the embedded editor's NoteChanged is relayed; windows opened by
            // OpenNoteNewWindow forward NoteSaved alone.
            this.mNoteEditor.NoteSaved += new EventHandler(this.frmNoteEditor_NoteSaved);
            this.mNoteEditor.NoteChanged += new EventHandler(this.frmNoteEdit_NoteChanged);
            this.mNoteEditor.Location = new System.Drawing.Point(0, 0);
            this.mNoteEditor.Dock = DockStyle.Fill;
        }

        // 同步后的本地笔记更新到界面
        public void SetNoteListWhenSycnOver(List<TNDataNote> noteList)
        {
            // A null or empty list returns at once and leaves every editor untouched.
            if (noteList == null || noteList.Count == 0)
            {
                return;
            }
            long curLocalId = 0;
            // curLocalId holds the embedded editor's note id for every note in the list; window
            // editors are compared against their own ids.
            curLocalId = mNoteEditor.NoteLocalIdCurrent;
            foreach (TNDataNote note in noteList)
            {
                // A note matching the embedded editor is applied there only, so open windows are
                // searched just for notes whose id differs from the embedded one.
                if (note.NoteLocalId == curLocalId)
                {
                    // A note with Trash equal to 1 clears the editor showing it instead of loading
                    // it; any other value reloads the synced note.
                    if (note.Trash == 1)
                    {
                        mNoteEditor.SetNoteCurrent(null);
                    }
                    else
                    {
                        mNoteEditor.SetNoteCurrent(note);
                    }
                }
                else
                {
                    foreach (Form frm in Application.OpenForms)
                    {
                        if (frm is FrmNoteEditor)
                        {
                            if (((FrmNoteEditor)frm).NoteEditor.NoteLocalIdCurrent == note.NoteLocalId)
                            {
                                if (note.Trash == 1)
                                {
                                    ((FrmNoteEditor)frm).NoteEditor.SetNoteCurrent(null);
                                }
                                else
                                {
                                    ((FrmNoteEditor)frm).NoteEditor.SetNoteCurrent(note);
                                }
                                // Stops at the first window showing this note, so a second window
                                // with the same note keeps its old content.
                                break;
                            }
                        }
                    }
                }
            }
        }

        // 同步后的本地分类和标签更新到界面
        public void SetCatAndTagListWhenSyncOver(List<TNDataCategory> userCatList, List<TNDataTag> userTagList)
        {
            // The same list instances are shared by reference among the embedded editor and all
            // windows rather than copied per editor.
            this.mNoteEditor.UserCatList = userCatList;
            this.mNoteEditor.UserTagList = userTagList;
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    ((FrmNoteEditor)frm).NoteEditor.UserCatList = userCatList;
                    ((FrmNoteEditor)frm).NoteEditor.UserTagList = userTagList;
                }
            }
        }

        /// <summary>
        /// Saves only editors whose SaveState equals 1 and that hold a note with a nonzero id. It
        /// stops at the first failed save, leaving strMsg with that save's message, and later
        /// editors stay unsaved.
        /// </summary>
        public bool SaveAllNote(ref string strMsg)
        {
            if (mNoteEditor.SaveState == 1 && mNoteEditor.NoteLocalIdCurrent != 0)
            {
                if (!mNoteEditor.SaveCurrentNote(ref strMsg))
                {
                    return false;
                }
            }
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor && ((FrmNoteEditor)frm).NoteEditor.SaveState == 1 && ((FrmNoteEditor)frm).NoteEditor.NoteLocalIdCurrent != 0)
                {
                    if (!((FrmNoteEditor)frm).NoteEditor.SaveCurrentNote(ref strMsg))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the ref overload, this never stops early: a failed save is backed up and the loop
        /// goes on to the next editor.
        /// </summary>
        public void SaveAllNote()
        {
            // Backup keys start at the current tick count and increase by one per failure, so each
            // backup gets its own value; for example, with a start of T, the first failing editor
            // gets T and the second gets T+1.
            long tickTemp = DateTime.Now.Ticks;
            // Receives save messages but is never shown or returned; each failed save may
            // overwrite it.
            string strMsg = "";
            if (mNoteEditor.SaveState == 1 && mNoteEditor.NoteLocalIdCurrent != 0)
            {
                if (!mNoteEditor.SaveCurrentNote(ref strMsg))
                {
                    mNoteEditor.BackupCurrentNote(tickTemp++);
                }
            }
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor && ((FrmNoteEditor)frm).NoteEditor.SaveState == 1 && ((FrmNoteEditor)frm).NoteEditor.NoteLocalIdCurrent != 0)
                {
                    if (!((FrmNoteEditor)frm).NoteEditor.SaveCurrentNote(ref strMsg))
                    {
                        ((FrmNoteEditor)frm).NoteEditor.BackupCurrentNote(tickTemp++);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the body HTML of the embedded editor and of every editor window in turn.
        /// </summary>
        public void RefreshPic(ref string strMsg)
        {
            mNoteEditor.RefreshBodyHtml();
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    ((FrmNoteEditor)frm).NoteEditor.RefreshBodyHtml();
                }
            }
        }

        public void ShowProperty(TNDataNote note)
        {
            using (FrmNoteProperty frm = new FrmNoteProperty())
            {
                // Loads the full note only once. IsReadFull is set only after GetCompleteNote
                // returns, so a TNException leaves it false and the next call tries again.
                if (!note.IsReadFull)
                {
                    try
                    {
                        // The access time and count are updated before the load, so they stay
                        // changed even when the load throws.
                        note.LastAccess = DateTime.Now;
                        note.AccessTimes += 1;
                        TNApp.Factory.GetINote().GetCompleteNote(note);
                        note.IsReadFull = true;
                    }
                    catch (TNException ex)
                    {
                        FrmMsg.ShowNormal(ex.ShowMsg);
                        // On failure the message is shown and the property dialog never opens; the
                        // using block still disposes the form.
                        return;
                    }
                }
                frm.Note = note;
                frm.ShowDialog();
            }
        }

        #region 分类和标签的处理

        // 收集所有tab页中标签增加或删除的标签，一个标签对应多个笔记时，解决前面页中笔记增加或删除了某标签，之后添加或删除的笔记不显示
        public List<long> CollectNoteLocalId()
        {
            string strMsg = "";
            List<long> lstLocalid = new List<long>();
            long noteId = 0;
            // The embedded editor is skipped when IsPnlNull is true, whereas window editors are
            // always checked.
            if (!this.mNoteEditor.IsPnlNull)
            {
                if (mNoteEditor.SaveState == 1)
                {
                    if (!mNoteEditor.SaveCurrentNote(ref strMsg))
                    {
                        FrmMsg.ShowNormal(strMsg);
                    }
                }
                noteId = this.mNoteEditor.NoteLocalIdCurrent;
                if (noteId != 0)
                {
                    // Ids are not made unique, so a note open in both the embedded editor and a
                    // window appears twice.
                    lstLocalid.Add(noteId);
                }
            }
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    if (((FrmNoteEditor)frm).NoteEditor.SaveState == 1)
                    {
                        if (!((FrmNoteEditor)frm).NoteEditor.SaveCurrentNote(ref strMsg))
                        {
                            FrmMsg.ShowNormal(strMsg);
                        }
                    }
                    noteId = ((FrmNoteEditor)frm).NoteEditor.NoteLocalIdCurrent;
                    if (noteId != 0)
                    {
                        lstLocalid.Add(noteId);
                    }
                }
            }
            return lstLocalid;
        }

        /// <summary>
        /// The new category itself is not used; every editor just receives the full updated list.
        /// </summary>
        private void LeftManrager_AddCategoryEvent(TNDataCategory newCat, List<TNDataCategory> userCatList)
        {
            this.mNoteEditor.UserCatList = userCatList;
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    ((FrmNoteEditor)frm).NoteEditor.UserCatList = userCatList;
                }
            }
        }

        /// <summary>
        /// Categories are matched by CatLocalId, not by reference, so a different object with the
        /// same id still counts as the deleted category.
        /// </summary>
        private void LeftManrager_DelCategoryEvent(TNDataCategory delCat, List<TNDataCategory> userCatList, TNDataCategory defaultCat)
        {
            TNDataCategory tmpCat = null;
            tmpCat = this.mNoteEditor.NoteCatCurrent;
            // Notes whose category is the deleted one fall back to defaultCat.
            if (tmpCat != null && tmpCat.CatLocalId == delCat.CatLocalId)
            {
                // Reassigns the category on the note object itself; the updated category list is
                // assigned afterwards.
                this.mNoteEditor.GetNoteCurrent().BelongCat = defaultCat;
            }
            this.mNoteEditor.UserCatList = userCatList;
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    tmpCat = ((FrmNoteEditor)frm).NoteEditor.NoteCatCurrent;
                    if (tmpCat != null && tmpCat.CatLocalId == delCat.CatLocalId)
                    {
                        ((FrmNoteEditor)frm).NoteEditor.GetNoteCurrent().BelongCat = defaultCat;
                    }
                    ((FrmNoteEditor)frm).NoteEditor.UserCatList = userCatList;
                }
            }
        }

        private void LeftManrager_AddTagEvent(TNDataTag newTag, List<TNDataTag> userTagList)
        {
            // 增加时无需处理，只是遍历并更新其他窗体的标签列表
            this.mNoteEditor.UserTagList = userTagList;
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    ((FrmNoteEditor)frm).NoteEditor.UserTagList = userTagList;
                }
            }
        }

        /// <summary>
        /// The embedded editor's tag controls are updated only when it has a note with a non-null
        /// tag list, but window editors update their tag controls whenever NoteEditor is non-null.
        /// </summary>
        private void LeftManrager_DelTagEvent(TNDataTag delTag, List<TNDataTag> userTagList)
        {
            TNDataNote noteTemp;
            if (mNoteEditor != null)
            {
                noteTemp = this.mNoteEditor.GetNoteCurrent();
                if (noteTemp != null && noteTemp.NoteTagList != null)
                {
                    // Checks with Contains before removing, so a tag the note does not carry
                    // leaves the list unchanged.
                    if (noteTemp.NoteTagList.Contains(delTag))
                    {
                        noteTemp.NoteTagList.Remove(delTag);
                    }
                    this.mNoteEditor.RemoveTagFromTagControlsList(delTag);
                }
            }
            FrmNoteEditor frmNew;
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    frmNew = ((FrmNoteEditor)frm);
                    if (frmNew.NoteEditor != null)
                    {
                        // Window editors drop the tag from their note's tag list and the tag control.
                        noteTemp = frmNew.NoteEditor.GetNoteCurrent();
                        if (noteTemp != null && noteTemp.NoteTagList != null)
                        {
                            noteTemp.NoteTagList.Remove(delTag);
                        }
                        frmNew.NoteEditor.RemoveTagFromTagControlsList(delTag);
                    }
                }
            }
        }

        /// <summary>
        /// The updated category object is not used; each editor simply receives the new list.
        /// </summary>
        private void LeftManrager_UpdateCategoryEvent(TNDataCategory updateCat, List<TNDataCategory> userCatList)
        {
            this.mNoteEditor.UserCatList = userCatList;
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    ((FrmNoteEditor)frm).NoteEditor.UserCatList = userCatList;
                }
            }
        }

        /// <summary>
        /// The embedded editor refreshes its tag control only when its note carries the tag, while
        /// every window editor is asked to refresh whether or not its note has the tag. userTagList
        /// is not assigned to any editor here.
        /// </summary>
        private void LeftManrager_UpdateTagEvent(TNDataTag tag, List<TNDataTag> userTagList)
        {
            if (mNoteEditor != null)
            {
                TNDataNote noteTemp = NoteEditor.GetNoteCurrent();
                if (noteTemp != null && noteTemp.NoteTagList != null && noteTemp.NoteTagList.Contains(tag))
                {
                    mNoteEditor.UpdateTagFromTagControlsList(tag);
                }
            }
            foreach (Form frm in Application.OpenForms)
            {
                if (frm is FrmNoteEditor)
                {
                    ((FrmNoteEditor)frm).NoteEditor.UpdateTagFromTagControlsList(tag);
                }
            }
        }
        #endregion

        /// <summary>
        /// Raised for saves in the embedded editor and in windows from OpenNoteNewWindow, with the
        /// saving editor control passed through unchanged as sender.
        /// </summary>
        public event EventHandler NoteSaved;
        private void frmNoteEditor_NoteSaved(object sender, EventArgs e)
        {
            // The null check keeps a save from throwing when nothing has subscribed.
            if (NoteSaved != null)
            {
                this.NoteSaved(sender, e);
            }
        }

        /// <summary>
        /// Raised only when the embedded editor reports a change, passing its sender and arguments
        /// through.
        /// </summary>
        public event EventHandler NoteChanged;
        private void frmNoteEdit_NoteChanged(object sender, EventArgs e)
        {
            if (NoteChanged != null)
            {
                this.NoteChanged(sender, e);
            }
        }

        /// <summary>
        /// Each call creates a new window, even when the note is already open in another one. The
        /// window's save events reach NoteSaved subscribers through the same relay as the embedded
        /// editor.
        /// </summary>
        public void OpenNoteNewWindow(TNDataNote note)
        {
            FrmNoteEditor frmNote = new FrmNoteEditor();
            frmNote.NoteEditor.NoteSaved += new EventHandler(this.frmNoteEditor_NoteSaved);
            // The fresh editor is first set to no note, then loaded with the requested one.
            frmNote.NoteEditor.SetNoteCurrent(null);
            frmNote.NoteEditor.SetNoteCurrent(note);
            frmNote.Show();
        }
    }
}
