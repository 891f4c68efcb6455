/*
 * A WinForms user control that shows one note, picked by local id, in an HTML editor and switches
 * it between read-only and edit mode. LoadData reads the complete note, converts its stored
 * content for display, resolves its category and rights through SetPrivAndNoteBelogCat and
 * SetParam, and fills the category, tag and comment controls. The Load handler then hands the
 * prepared mContent to the editor, so whatever LoadData has set by then is what first appears.
 * Saving runs GetSaveNote, which turns editor HTML back into stored form and marks which
 * attachments are still in use, then SaveDbAndMemory and the public events, with a one-second
 * timer counting toward the user's autosave interval. Paste, attachment, link and share actions
 * arrive through editor events, key filters and menu clicks, and most of them read or change the
 * shared mNote and its attachment list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Client.Properties;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using ZenvaNia.HtmlEditor;
using ZenvaNia.Sync;
using ZenvaNia.TagControlsList;


namespace ZenvaNia.Client
{
    public partial class TNNoteEditor : UserControl
    {
        #region 构造函数

        /// <summary>
        /// Stores the id and the requested mode before InitializeComponent and Init run; no note
        /// data is read here, so LoadData has to be called separately to fill mNote, and the
        /// requested edit mode can still be turned off later by SetParam when the note is not
        /// writable.
        /// </summary>
        public TNNoteEditor(long noteLocalId, bool editState)
        {
            mNoteLocalId = noteLocalId;
            mEditState = editState;
            InitializeComponent();
            // Init wires the tag control and the XHtml tool callbacks; those callbacks work on
            // mNote, which stays null until LoadData runs.
            Init();
        }

        #endregion

        #region 事件绑定

        /// <summary>
        /// Raised by SaveCurrentNote after the note has been written to the database, with the
        /// saved note and the current data type.
        /// </summary>
        public event SaveNoteHandler SaveNoteEvent;

        /// <summary>
        /// Raised by combCat_PreSelected after a category move and its save both succeed, with the
        /// moved note, the old and new category local ids (-1 when a category is missing) and the
        /// data type.
        /// </summary>
        public event ChangeCategoryHandler ChangeCategoryEvent;

        /// <summary>
        /// Relays the tag control's AddTagEvent with the same sender and arguments, through the
        /// lambda set up in Init.
        /// </summary>
        public event EventHandler AddTagEvent;

        /// <summary>
        /// Raised from the copy-to-group menu item with the note's local id and data type; what the
        /// copy does is left to the subscriber.
        /// </summary>
        public event ZenvaNia.Common.Tools.Action<long, ETNDataType> CopyNoteEvent;

        /// <summary>
        /// The second argument is 0 after a load or a save and 1 when HtmlChangeCallBack reports
        /// edits that are not yet saved.
        /// </summary>
        public event ZenvaNia.Common.Tools.Action<TNDataNote, int> SetNoteInfoEvent;

        #endregion

        #region 属性

        /// <summary>
        /// Stays None until SetPrivAndNoteBelogCat sets ProNote for notes with a project id and
        /// Normal for all others.
        /// </summary>
        public ETNDataType DataType
        {
            get { return mDataType; }
        }

        public long NoteLocalId
        {
            get { return mNoteLocalId; }
        }

        /// <summary>
        /// Empty before LoadData; afterwards the note's title, which HtmlChangeCallBack overwrites
        /// with the title box text while editing.
        /// </summary>
        public string Title
        {
            get { return mNote == null ? "" : mNote.Title; }
        }

        /// <summary>
        /// Can change after construction: SetParam clears it for notes that are not writable,
        /// btnEditor_Click sets it, and ExitNote and ExitEditState clear it.
        /// </summary>
        public bool EditState
        {
            get { return mEditState; }
        }

        #endregion

        #region 变量

        private ETNDataType mDataType = ETNDataType.None;
        /// <summary>
        /// Readonly; every load, refresh, upload and comment lookup in this control uses this id.
        /// </summary>
        private readonly long mNoteLocalId = -1;
        /// <summary>
        /// Display form of the note content handed to htmlEditor.Init; filled from the stored
        /// content on load and replaced by the editor HTML on save or when entering edit mode after
        /// an image change.
        /// </summary>
        private string mContent = "";

        /// <summary>
        /// Working copy of the note; GetSaveNote writes editor output into this same instance and
        /// returns it for saving.
        /// </summary>
        private TNDataNote mNote;
        /// <summary>
        /// Set when ReplaceImgSrc changes an image in the page; btnEditor_Click then reads the page
        /// HTML into mContent before reinitialising the editor, so the changed image path is kept.
        /// </summary>
        private bool mContentChanged;
        private bool mEditState;
        /// <summary>
        /// Seconds counted by timerAutoSave_Tick since the last save; every save path and every
        /// message shown on failure reset it to 0.
        /// </summary>
        private int mCurrentSecond;

        /// <summary>
        /// Guard that makes ReceiveSendToFile return at once while a ReadInfo call is in progress.
        /// </summary>
        private bool mReceive;

        /// <summary>
        /// Converts between stored and display markup and calls back into this control for
        /// attachments through the four handlers assigned in Init.
        /// </summary>
        private TNXHtmlTools mXHtmlTools;
        private TNNetTools mNetTools;

        /// <summary>
        /// Created in the Load handler and disposed in TNDisposed; it stays null if the control was
        /// never loaded.
        /// </summary>
        private TNKeysFilterTools mFilterTools;

        #endregion
        #region 方法

        /// <summary>
        /// Returns false when the note has no owning user, no category, or a category that cannot
        /// be found even after a full user download; controls filled before that point stay filled.
        /// flag 0 also starts ValdeRixUtils.AsyncTask for the note, and RefreshNote passes 0. The
        /// order of steps matters: GetSetContentAndTrash computes the trash value that
        /// SetPrivAndNoteBelogCat needs, and that method sets mDataType, which
        /// SetControlWithDataType reads at the end.
        /// </summary>
        public bool LoadData(int flag)
        {
            TNFactory tnFactory = new TNFactory();

            // A freshly read TNDataNote replaces the previous one, so changes held only in the old
            // mNote are dropped.
            mNote = tnFactory.GetINote().GetCompleteNote(mNoteLocalId);
            // A UserLocalId of 0 or less is treated as note not found.
            if (mNote.UserLocalId <= 0)
            {
                return false;
            }

            // Also clears mContentChanged and fills mContent; the returned trash becomes 2
            // whenever NeedDownloadContent is not 0, which later makes the note read-only.
            int trash = GetSetContentAndTrash();

            if (flag == 0)
            {
                ValdeRixUtils.AsyncTask(mNote);
            }

            // Setting a different title raises txtTitle_TextChanged; in edit mode
            // HtmlChangeCallBack then reports the note with flag 1 just before the flag 0 report
            // below.
            this.txtTitle.Text = mNote.Title;

            if (SetNoteInfoEvent != null)
            {
                SetNoteInfoEvent(mNote, 0);
            }

            if (mNote.BelongCat.CatLocalId <= 0)
            {
                return false;
            }

            // Decides mDataType, the effective rights and mEditState, and replaces BelongCat with
            // the category object found in the user's lists.
            bool result = SetPrivAndNoteBelogCat(tnFactory, trash);
            if (!result)
            {
                return false;
            }

            // Needs BelongCat resolved above so the tree node for the current category can be
            // found and selected.
            BandingCatList();

            this.tagControls.SetNoteCurrent(mNote);

            BandingUserTagList();

            // Refills the comment list and sets whether new comments can be committed.
            BandingComment();

            // Must come after SetPrivAndNoteBelogCat, because the layout depends on mDataType.
            SetControlWithDataType();

            return true;
        }

        /// <summary>
        /// In edit mode nothing is reloaded, so the user's unsaved edits are not overwritten;
        /// otherwise the note is reloaded and the editor reinitialised with the new content.
        /// </summary>
        public bool RefreshNote()
        {
            //如果是编辑模式,则返回
            if (mEditState)
            {
                return true;
            }

            bool result = LoadData(0);
            if (!result)
            {
                return false;
            }

            // mEditState was false on this path and LoadData never sets it, so the editor is
            // always reopened read-only here.
            htmlEditor.Init(TNAppParam.EditorPath, !mEditState, mContent);

            return true;
        }

        /// <summary>
        /// Reloads only content, digest and attachment list, keeping title, category and every
        /// other field of mNote. Skipped in edit mode and when NeedDownloadContent is 1, where the
        /// page shows the R.Word[115] text instead of content.
        /// </summary>
        public bool RefreshAtt()
        {
            if (mEditState || mNote.NeedDownloadContent == 1)
            {
                return true;
            }

            TNDataNote tempNote = new TNFactory().GetINote().GetCompleteNote(mNoteLocalId);
            if (tempNote.UserLocalId < 1)
            {
                return false;
            }

            mNote.Content = tempNote.Content;
            mNote.ContentDigest = tempNote.ContentDigest;
            // The existing list object in mNote is kept and the reloaded entries are copied into
            // it.
            mNote.NoteAttList.Clear();
            mNote.NoteAttList.AddRange(tempNote.NoteAttList);
            string oldContent = mNote.Content;
            // SaveTNMLToShowTNML rewrites the string in place through ref; the converted text
            // becomes the new mContent.
            mXHtmlTools.SaveTNMLToShowTNML(ref oldContent);
            mContent = oldContent;
            htmlEditor.Init(TNAppParam.EditorPath, !mEditState, mContent);

            return true;
        }

        /// <summary>
        /// Asks the page script to replace attachment id oldMd5 with newMd5. A null, non-numeric or
        /// zero reply is treated as failure and the old attachment, found by digest, is marked
        /// Trash = 1; any other number appends the first attachment of the passed note to mNote.
        /// Example: reply "1" appends note.NoteAttList[0]; reply "0" trashes the oldMd5 entry.
        /// Further entries of note.NoteAttList are never used.
        /// </summary>
        public void ReplaceAtt(TNDataNote note, string oldMd5, string newMd5)
        {
            object ret = htmlEditor.InvokeScript("replaceAttId", oldMd5, newMd5);
            int tempTag = 0;

            if (ret == null || !int.TryParse(ret.ToString().Trim(), out tempTag) || tempTag == 0)
            {
                if (mNote.NoteAttList.Count > 0)
                {
                    TNDataAttachment att = mNote.NoteAttList.Find((t) =>
                                                                  {
                                                                      return t.Digest == oldMd5;
                                                                  });
                    if (att != null)
                    {
                        att.Trash = 1;
                    }
                }
            }
            else
            {
                if (note.NoteAttList.Count > 0)
                {
                    mNote.NoteAttList.Add(note.NoteAttList[0]);
                }
            }
        }

        /// <summary>
        /// Copies UploadFlag to the entry in mNote with the same AttLocalId, then asks the page to
        /// point the image with att.Digest at att.GetSrcPath(). Only a reply parsing to exactly 1
        /// counts as success and sets mContentChanged; the flag copy happens even when the script
        /// call fails.
        /// </summary>
        public bool ReplaceImgSrc(TNDataAttachment att)
        {

            if (mNote != null && mNote.NoteAttList.Count > 0)
            {
                TNDataAttachment tempAtt = mNote.NoteAttList.Find(t => t.AttLocalId == att.AttLocalId);

                if (tempAtt != null)
                {
                    tempAtt.UploadFlag = att.UploadFlag;
                }
                
            }

            object ret = htmlEditor.InvokeScript("replaceImgSrc", att.Digest, att.GetSrcPath());
            int tempTag = 0;

            if (ret == null || !int.TryParse(ret.ToString().Trim(), out tempTag) || tempTag != 1)
            {
                return false;
            }
            mContentChanged = true;

            return true;
        }

        /// <summary>
        /// Handles the result of an AddComment task started by btnCommit_Click. Result 0 with a
        /// TNDataComment in ExpandObject adds it to the list and clears the input; 1 turns
        /// commenting off for this note in memory; 2 reports missing view permission; any other
        /// value re-enables the button and shows the sync log message, or a default text when that
        /// is empty.
        /// </summary>
        public void AddComment(TNTaskInfo task)
        {
            switch (task.Result)
            {
                case 0:
                    TNDataComment comment = task.ExpandObject as TNDataComment;
                    // Returning here skips re-enabling, so btnCommit stays disabled from
                    // btnCommit_Click.
                    if (comment == null)
                    {
                        return;
                    }
                    txtComment.Text = "";
                    btnCommit.Enabled = true;
                    tnCommentList.AddItem(comment);
                    break;
                case 1:
                    btnCommit.Enabled = false;
                    // Changed only in memory; the next LoadData reads AllowComment from the
                    // reloaded note in BandingComment.
                    mNote.AllowComment = 0;
                    txtComment.Text = "";
                    FrmMsg.ShowNormal("提交评论失败\r\n此笔记不允许被评论!");
                    break;
                case 2:
                    FrmMsg.ShowNormal("提交评论失败\r\n您没有此笔记的浏览权限!");
                    break;
                default:
                    btnCommit.Enabled = true;
                    string msg = TNDataSync.S.LogInfo.ShowMsg;
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "评论时出现错误!";
                    }
                    // Leading dollar signs are stripped before display; example: a log message
                    // "$$timeout" is shown as "timeout".
                    FrmMsg.ShowNormal(string.Format("发表评论失败\r\n{0}", msg.TrimStart(new char[] { '$' })));
                    break;
            }
        }

        /// <summary>
        /// Returns true at once when not editing. Otherwise builds the save note, rejects over-long
        /// content, writes database and memory, raises SaveNoteEvent and SetNoteInfoEvent, and
        /// resets the edit button colour. strMsg is filled only on a false return, and the caller
        /// decides how to show it.
        /// </summary>
        public bool SaveCurrentNote(ref string strMsg)
        {
            if (!mEditState)
            {
                return true;
            }

            TNDataNote saveNote = GetSaveNote();

            if (saveNote == null)
            {
                strMsg = "获取笔记内容失败，当前修改的笔记未保存！";
                return false;
            }

            // Checked on the stored-form content before anything is written; at this point mNote
            // already holds the new content and title set by GetSaveNote.
            if (saveNote.Content.Length > TNAppParam.MaxContentLen)
            {
                strMsg = string.Format("[{0}]\r\n笔记内容过长,保存失败!\r\n轻笔记建议每篇笔记不宜过长,以免花费太多时间同步",saveNote.Title);
                return false;
            }

            try
            {
                // Can throw TNException, handled below; the events and the button reset are then
                // skipped.
                SaveDbAndMemory(saveNote);

                
                if (SaveNoteEvent != null)
                {
                    SaveNoteEvent(saveNote, mDataType);
                }

                if (SetNoteInfoEvent != null)
                {
                    SetNoteInfoEvent(saveNote, 0);
                }

                // In edit mode type 0 gives the edit button the grey text colour, while
                // HtmlChangeCallBack uses type 1 for the normal colour, so the colour shows
                // whether edits are unsaved.
                SetBtnEdit(1, 0);

                // Counts attachments not in the trash. Exceeding MaxAttNums returns false with a
                // warning even though the note is already saved; callers then treat it like a
                // failed save, and ExitNote asks whether to continue.
                int temp = saveNote.NoteAttList.FindAll((e) =>
                                         {
                                             return e.Trash == 0;
                                         }).Count;

                if (temp > TNAppParam.MaxAttNums)
                {
                    strMsg = string.Format("温馨提示：此笔记附件个数超过{0}个!\r\n此笔记将不能正常同步,请酌情删减附件!",TNAppParam.MaxAttNums);
                    return false;
                }

            }
            catch (TNException e)
            {
                // The timer is paused while the modal message is open and then set back to the
                // user's AutoSave setting, so autosave cannot fire behind the dialog.
                mCurrentSecond = 0;
                timerAutoSave.Enabled = false;
                FrmMsg.ShowNormal(e.ShowMsg);
                timerAutoSave.Enabled = TNAppParam.UserSetting.AutoSave;
                return false;

            }
            finally
            {
                // Runs on every path, including the early returns, restarting the autosave count.
                mCurrentSecond = 0;
            }
            return true;
        }

        /// <summary>
        /// Wraps SaveCurrentNote, shows its message with autosave paused, and returns its result;
        /// used by the edit button, exit-edit, category change and both Ctrl+S paths.
        /// </summary>
        public bool SaveNoteByTip()
        {
            string strMsg = "";
            if (!SaveCurrentNote(ref strMsg))
            {
                mCurrentSecond = 0;
                timerAutoSave.Enabled = false;

                FrmMsg.ShowNormal(strMsg);

                timerAutoSave.Enabled = TNAppParam.UserSetting.AutoSave;

                return false;
            }
            return true;
        }

        public void RemoveTagFromTagControlsList(TNDataTag tag)
        {
            // Removes the tag from the note held by the tag control first, then from its displayed
            // list.
            tagControls.NoteCurrent.NoteTagList.Remove(tag);
            tagControls.RemoveTagFromTagControlsList(tag);
        }

        public void UpdateTagFromTagControlsList(TNDataTag tag)
        {
            // The display is updated only when the tag is already in the note's tag list; Contains
            // uses the equality defined for TNDataTag.
            if (tagControls.NoteCurrent.NoteTagList.Contains(tag))
            {
                tagControls.UpdateTagFromTagControlsList(tag);
            }
        }

        /// <summary>
        /// Rebuilds the category drop-down from the project category lists when the note has a
        /// project id, otherwise from the personal category list, and selects the node for
        /// BelongCat. When a node is found, BelongCat is replaced by that node's Tag cast to
        /// TNDataCategory, which turns the id-only category set by ChangeCat into the listed
        /// object.
        /// </summary>
        public void BandingCatList()
        {
            List<TreeNode> nodes = null;
            if (mNote == null || mNote.BelongCat == null)
            {
                return;
            }

            TreeNode curTreeNode = null;

            if (mNote.ProjectLocalId > 0)
            {
                nodes = TNUtils.GetProTreeNodeList(TNDataUser.S.UserProjectList, TNDataUser.S.ProCatList,mNote.ProjectLocalId, mNote.BelongCat.CatLocalId, mNote.ProjectLocalId, ref curTreeNode, false, "");
            }
            else
            {
                nodes = TNUtils.GetTreeNodeList(TNDataUser.S.UserCatList, null, mNote.BelongCat.CatLocalId, ref curTreeNode, false);
            }
            // Cleared even when no nodes come back, leaving the box empty.
            combCat.Nodes.Clear();
            if (nodes != null && nodes.Count > 0)
            {
                combCat.Nodes.AddRange(nodes.ToArray());
                combCat.SelectedNode = curTreeNode;
                if (curTreeNode != null)
                {
                    mNote.BelongCat = curTreeNode.Tag as TNDataCategory;
                }
            }
        }

        public void BandingUserTagList()
        {
            tagControls.SetUserTagList(TNDataUser.S.UserTagList);
        }

        /// <summary>
        /// Sets only the category id and lets BandingCatList fill in the rest; nothing is saved
        /// here, and nothing happens before LoadData has set a category.
        /// </summary>
        public void ChangeCat(long newCatLocalId)
        {
            if (mNote == null || mNote.BelongCat == null)
            {
                return;
            }

            mNote.BelongCat = new TNDataCategory() { CatLocalId = newCatLocalId };
            BandingCatList();
        }

        public void StartReceive()
        {
            // The timer waits 1500 ms before its first tick, which turns the timer off and reads
            // the send-to data once.
            timerReceiveSendTo.Enabled = true;
        }

        /// <summary>
        /// In edit mode saves first; if that fails the user is asked whether to continue, and any
        /// answer but Yes keeps editing and returns false. Otherwise editing stops and UploadNote
        /// queues an upload. Returns true at once when not editing.
        /// </summary>
        public bool ExitNote()
        {
            if (mEditState)
            {
                string strMsg = "";
                if (!SaveCurrentNote(ref strMsg))
                {
                    mCurrentSecond = 0;
                    timerAutoSave.Enabled = false;
                    DialogResult tempResult = FrmMsg.ShowYesNo(strMsg + "\r\n您是否要继续？");
                    timerAutoSave.Enabled = TNAppParam.UserSetting.AutoSave;
                    if (tempResult != DialogResult.Yes)
                    {
                        return false;
                    }
                }
                
                // Autosave stays off after leaving edit mode; its tick would return early anyway
                // once mEditState is false.
                timerAutoSave.Enabled = false;
                mEditState = false;
                UploadNote();
            }
            return true;
        }

        /// <summary>
        /// Stops autosave and editing, disposes the editor's browser control unless it is already
        /// disposed or disposing, and releases the key filters when they were created.
        /// </summary>
        public void TNDisposed()
        {
            timerAutoSave.Enabled = false;
            mEditState = false;

            if (!htmlEditor.WebBrowserControl.Disposing && !htmlEditor.WebBrowserControl.IsDisposed)
            {
                htmlEditor.WebBrowserControl.Dispose();
            }

            if (mFilterTools != null)
            {
                mFilterTools.Dispose();
            }
        }
        /// <summary>
        /// Queues a background upload only when GetNoteSyncState returns a positive value for the
        /// note; 0 or less queues nothing.
        /// </summary>
        private void UploadNote()
        {
            if (mNote == null)
            {
                return;
            }
            TNFactory tnfactory = new TNFactory();
            int state = tnfactory.GetINote().GetNoteSyncState(mNote.NoteLocalId);
            if (state > 0)
            {
                TNTaskInfo task = new TNTaskInfo(ECmdType.UploadNote, ECmdType.UploadNote, mDataType, mNote.NoteLocalId, -1, null, mNote.ProjectLocalId);
                TNSyncCenter.S.AddTaskAndBackgroudRun(task);
            }
        }

        /// <summary>
        /// 设置笔记所属目录
        /// </summary>
        /// <param name="factory">TNFactory实例</param>
        /// <param name="trash">笔记状态</param>
        /// <returns></returns>
        private bool SetPrivAndNoteBelogCat(TNFactory factory, int trash)
        {

            // Project notes look up the category in ProCatList, personal notes in UserCatList; a
            // miss triggers DownLoadFullUser (argument 2 for project, 1 for personal) and one
            // retry, and returns false if still missing. Project notes take write, delete and
            // create rights from the category; personal notes get full rights. trash is passed on
            // so SetParam can lock trashed or incompletely downloaded notes.
            TNDataCategory cat = null;
            if (mNote.ProjectLocalId > 0)
            {
                mDataType = ETNDataType.ProNote;
                cat = TNDataUser.S.ProCatList.Find(p => p.CatLocalId == mNote.BelongCat.CatLocalId);
                if (cat == null)
                {
                    factory.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 2);
                    cat = TNDataUser.S.ProCatList.Find(p => p.CatLocalId == mNote.BelongCat.CatLocalId);
                    if (cat == null)
                    {
                        return false;
                    }
                }
                // creator is true when the note's CreateUserId equals the current user's id;
                // SetParam then grants write when the category's CreatePriv is 1.
                SetParam(cat.WritePriv, cat.DeletePriv, trash, cat.CreatePriv, mNote.CreateUserId == TNDataUser.S.UserId);
            }
            else
            {
                mDataType = ETNDataType.Normal;
                cat = TNDataUser.S.UserCatList.Find(p => p.CatLocalId == mNote.BelongCat.CatLocalId);
                if (cat == null)
                {
                    factory.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 1);
                    cat = TNDataUser.S.UserCatList.Find(p => p.CatLocalId == mNote.BelongCat.CatLocalId);
                    if (cat == null)
                    {
                        return false;
                    }
                }
                SetParam(1, 1, trash, 1, true);
            }

            // Replaces the id-only category of the loaded note with the object found in the list,
            // which BandingCatList and later rights checks use.
            mNote.BelongCat = cat;
            return true;
        }

        /// <summary>
        /// Normal notes show the tag toggle and hide the comment panel and its expand button.
        /// Project notes hide tags, widen the category box and its tree to 226 pixels, and show the
        /// comment panel directly when UpDownComment is 1, otherwise only the expand button.
        /// DataType None changes nothing.
        /// </summary>
        private void SetControlWithDataType()
        {
            if (mDataType == ETNDataType.Normal)
            {
                tnUpDownTagControls.Visible = true;
                if (TNAppParam.UserSetting.UpDown == 0)
                {
                    tnUpDownTagControls.Visible = true;
                }
                btnExpandCommon.Visible = false;
                pnlCommon.Visible = false;
            }
            else if (mDataType == ETNDataType.ProNote)
            {
                tnUpDownTagControls.Visible = false;
                tagControls.Visible = false;
                combCat.Width = 226;
                combCat.TreeViewWidth = 226;

                if (TNAppParam.UserSetting.UpDownComment == 1)
                {
                    btnExpandCommon.Visible = false;
                    pnlCommon.Visible = true;
                }
                else
                {
                    btnExpandCommon.Visible = true;
                }
            }
        }

        /// <summary>
        /// Starts from the note's own Trash value. NeedDownloadContent 0 converts the stored
        /// content for display and keeps Trash; any other value except 1 also converts but returns
        /// 2; 1 returns 2 and uses the R.Word[115] text as content. Example: Trash 0 with
        /// NeedDownloadContent 2 gives display content and trash 2, so SetParam makes the note
        /// read-only.
        /// </summary>
        private int GetSetContentAndTrash()
        {
            int trash = mNote.Trash;
            // Freshly loaded content has no pending image change from ReplaceImgSrc.
            mContentChanged = false;
            if (mNote.NeedDownloadContent != 1)
            {
                string oldContent = mNote.Content;
                mXHtmlTools.SaveTNMLToShowTNML(ref oldContent);
                mContent = oldContent;
                if (mNote.NeedDownloadContent != 0)
                {
                    trash = 2;
                }
            }
            else
            {
                trash = 2;

                mContent = R.Word[115];
            }

            return trash;
        }

        /// <summary>
        /// Enables the edit button only for writePriv 1 and reinitialises it with 20 in edit mode
        /// and 19 otherwise. The text turns grey only in edit mode with type 0 (just loaded or
        /// saved); type 1 or read mode gives WindowText. Each colour is assigned only when it
        /// differs from the current one.
        /// </summary>
        private void SetBtnEdit(int writePriv, int type)
        {
            btnEditor.Enabled = writePriv == 1;

            btnEditor.Init("button_state4", 4, mEditState ? 20 : 19, -1, false);
            if (mEditState && type == 0)
            {
                if (btnEditor.ForeColor != Color.FromArgb(203, 206, 212))
                {
                    btnEditor.ForeColor = Color.FromArgb(203, 206, 212);
                }
            }
            else
            {
                if (btnEditor.ForeColor != SystemColors.WindowText)
                {
                    btnEditor.ForeColor = SystemColors.WindowText;
                }
            }
        }

        private void BandingComment()
        {
            // Cleared before adding so a reload does not duplicate entries; commenting is enabled
            // only when AllowComment is exactly 1.
            tnCommentList.ClearItems();
            if (mNote.NoteCommentList != null && mNote.NoteCommentList.Count > 0)
            {
                tnCommentList.AddRange(mNote.NoteCommentList);
            }
            btnCommit.Enabled = mNote.AllowComment == 1;
        }

        /// <summary>
        /// Derives effective rights in order: create right plus authorship grants write; trash 2
        /// then removes write and delete regardless; without write the control is forced into read
        /// mode. Example: createPriv 1, creator true, trash 2 gives writePriv 0 and mEditState
        /// false. Changing category needs delete right and edit mode; email sharing needs trash 0.
        /// </summary>
        private void SetParam(int writePriv, int deletePriv, int trash, int createPriv, bool creator)
        {
            if (createPriv == 1)
            {
                if (creator)
                {
                    writePriv = 1;
                }
            }

            if (trash == 2)
            {
                writePriv = 0;
                deletePriv = 0;
            }
            if (writePriv != 1)
            {
                mEditState = false;
            }
            SetBtnEdit(writePriv, 0);
            btnExitEdit.Enabled = mEditState;
            txtTitle.ReadOnly = !mEditState;
            txtTitle.BackColor = mEditState ? Color.White : SystemColors.Control;
            tagControls.Enabled = mEditState;
            combCat.Enabled = deletePriv == 1 && mEditState;
            btnShareEmail.Enabled = trash == 0;
        }

        private TNDataNote GetSaveNote()
        {
            // Returns null when no note is loaded or the editor yields no HTML; SaveCurrentNote
            // turns that into a failure message.
            if (mNote == null)
            {
                return null;
            }

            // Every attachment is marked unused first; only SetAttUseing, which Init gives to
            // mXHtmlTools, sets IsUse back to true, and SaveDbAndMemory decides each attachment's
            // trash state from IsUse.
            mNote.NoteAttList.ForEach((e) =>
                                          {
                                              e.IsUse = false;
                                          });
            string tempMsg = htmlEditor.GetHtml();

            if (tempMsg == null)
            {
                return null;
            }
            // mContent keeps the editor's display HTML, while tempMsg is converted to stored form
            // in place on the next line.
            mContent = tempMsg;

            //获取显示html
            mNote.SubContent = mXHtmlTools.ShowTNMLToSaveTNML(ref tempMsg);
            mNote.Content = tempMsg;
            // The digest is computed over the stored-form content, not the display HTML.
            mNote.ContentDigest = TNDataConverter.GetMD5String(mNote.Content);
            mNote.Title = txtTitle.Text.Trim();
            // A blank title, or one equal to the creation time in the yyyy年MM月dd日 HH:mm format,
            // counts as unset and is regenerated from the content, and the title box is updated to
            // match.
            if (mNote.Title.Trim() == "" || mNote.Title.Trim() == mNote.CreateTime.ToString("yyyy年MM月dd日 HH:mm"))
            {
                GetTitle(tempMsg);
                txtTitle.Text = mNote.Title;
            }
            return mNote;
        }

        private void GetTitle(string strHtmlTag)
        {
            // Uses ContentAsTitle first; when that is empty, the title is the current time plus a
            // word chosen by the first attachment's IsImage, or the time plus a note word when
            // there are no attachments. The first attachment is checked even if it is trashed.
            string title;
            title = ContentAsTitle(strHtmlTag);

            if (string.IsNullOrEmpty(title) || title.Trim() == "")
            {
                if (mNote.NoteAttList != null && mNote.NoteAttList.Count > 0)
                {
                    string msg = mNote.NoteAttList[0].IsImage ? "图片" : "附件";
                    title = string.Format("{0} {1}", DateTime.Now.ToString("yyyy年MM月dd日 HH:mm"), msg);
                }
                else
                {
                    title = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm 笔记");
                }
            }
            mNote.Title = title;
        }

        private static void SaveDbAndMemory(TNDataNote noteSave)
        {
            //以下数据保存时根据本地id更新
            noteSave.LastUpdate = DateTime.Now;
            noteSave.State = ESyncState.Update;
            TNFactory factory = new TNFactory();
            factory.GetINote().UpdateNote(noteSave);

            //重置附件的状态
            List<TNDataAttachment> updateAtt = noteSave.NoteAttList.FindAll((e) =>
                                                                             {
                                                                                 return e.IsUse && e.Trash == 1;
                                                                             });
            List<TNDataAttachment> deleteAtt = noteSave.NoteAttList.FindAll((e) =>
                                                                            {
                                                                                return e.IsUse == false && e.Trash == 0;
                                                                            });
            // The in-memory flags are changed only after SetTrash returns, so an exception there
            // leaves them as they were.
            factory.GetIAttachment().SetTrash(updateAtt, deleteAtt);
            foreach (TNDataAttachment att in updateAtt)
            {
                att.Trash = 0;
            }
            foreach (TNDataAttachment att in deleteAtt)
            {
                att.Trash = 1;
            }
        }

        private string ContentAsTitle(string strContent)
        {
            // Strips tags, then takes the first sentence when a terminator (. ! ? their full-width
            // forms or a carriage return) sits at index 4 to 30, else the first 30 characters with
            // line breaks removed. Text under 4 characters without line breaks gives an empty
            // string, so GetTitle falls back to a date title. Example: "Plan. Next steps" has '.'
            // at 4 and gives "Plan". Any exception yields a fixed failure-text title.
            try
            {
                string strTitle = TNUtils.ReplaceHTML(strContent,false);

                if (string.IsNullOrEmpty(strTitle))
                {
                    return "";
                }

                string strTemp = "";

                if (strTitle != null)
                {
                    strTemp = (strTitle.Clone()) as string;
                }

                if (!string.IsNullOrEmpty(strTitle) && !string.IsNullOrEmpty(strTemp) && strTemp.Replace("\r\n", "").Length >= 4)
                {
                    int nIndex = strTitle.IndexOfAny(new char[] { '.', '!', '?', '。', '！', '？', '\r' });
                    if (nIndex >= 4 && nIndex <= 30)
                    {
                        return strTitle.Substring(0, nIndex).Replace("\r\n", "");
                    }

                    strTitle = strTitle.Replace("\r\n", "");
                    if (strTitle.Length > 30)
                    {
                        return strTitle.Substring(0, 30);
                    }
                    return strTitle;
                }

                return "";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return "获取笔记标题失败";
            }

        }

        private void Init()
        {
            // Runs once from the constructor after InitializeComponent. The tag control gets an
            // implementation whose AddTagEvent is forwarded to this control's AddTagEvent and
            // whose SaveNoteEvent saves through ValdeRixUtils.S; the XHtml tool gets callbacks for
            // attachment lookup by digest, image download, attachment copy and in-use marking.
            mXHtmlTools = new TNXHtmlTools();

            TNITagControlsImp tagControlsImp = new TNITagControlsImp();
            tagControlsImp.AddTagEvent += (sender, e) =>
            {
                if (AddTagEvent != null)
                {
                    AddTagEvent(sender, e);
                }
            };
            tagControlsImp.SaveNoteEvent += (sender, dataType) =>
            {
                ValdeRixUtils.S.SaveNote(sender, dataType);
            };
            this.tagControls.ITransact = tagControlsImp;

            mXHtmlTools.GetAttByDigestHandler = GetAttByDigest;
            mXHtmlTools.DownLoadAttHandler = xHtmlTools_DownLoadImgHandler;
            mXHtmlTools.DownLoadTNAttHandler = xHtmlTools_DownLoadAttHandler;
            mXHtmlTools.SetAttUseingHandler = SetAttUseing;

            this.tagControls.UserLocalId = TNDataUser.S.UserLocalId;
        }

        private void InitUI()
        {
            // Called from the Load handler; every button uses the same style name with its own
            // number, and the tag toggle tooltips are set here because InitializeComponent leaves
            // them null.
            btnCommit.Init("button_state4", 4, 104, -1, false);
            btnExpandCommon.Init("button_state4", 4, 105, -1, false);
            btnCloseCommon.Init("button_state4", 4, 106, -1, false);
            btnShareEmail.Init("button_state4", 4, 109, -1, false);
            btnExitEdit.Init("button_state4", 4, 118, -1, false);
            btnSaveAsWord.Init("button_state4", 4, 127, -1, false);

            tnUpDownTagControls.DownTip = "隐藏标签";
            tnUpDownTagControls.UpTip = "显示标签";
        }

        private void InitKeysFilter()
        {
            // Registers the keys from the editor's browser control that are routed to
            // filterTools_ActionFilterEvent; Keys.None is the modifier for the plain function keys
            // F5 and F6.
            mFilterTools = new TNKeysFilterTools();
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.F5, Keys.None);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.F6, Keys.None);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.F, Keys.Control);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.S, Keys.Control);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.T, Keys.Control);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.O, Keys.Control);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.L, Keys.Control);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.V, Keys.Control);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.F4, Keys.Alt);
            mFilterTools.AddFilter(htmlEditor.WebBrowserControl, Keys.V, Keys.Shift | Keys.Control);
            mFilterTools.ActionFilterEvent += filterTools_ActionFilterEvent;
        }

        private void ExitEditState()
        {
            // Puts the controls into read mode without saving or reinitialising the editor;
            // callers do those steps. Category change is disabled regardless of delete rights.
            mEditState = false;
            txtTitle.ReadOnly = true;
            txtTitle.BackColor = SystemColors.Control;
            SetBtnEdit(1, 0);
            btnExitEdit.Enabled = false;
            tagControls.Enabled = false;
            combCat.Enabled = false;
        }

        private void PasteClipboardContent()
        {
            // Picks exactly one paste path by checking formats in order: HTML, image, file list,
            // plain text, then the virtual-file formats. The order matters: a clipboard holding
            // both HTML and plain text is pasted as HTML, keeping formatting.
            if (Clipboard.ContainsText(TextDataFormat.Html))
            {
                PasteClipboardHtml();
                return;
            }

            if (Clipboard.ContainsImage())
            {
                PasteClipboardImage();
                return;
            }

            if (Clipboard.ContainsFileDropList())
            {
                PasteClipboardFileList();
                return;
            }

            if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                PasteClipboardWithNonFormat();
                return;
            }

            PasteClipboardFromOutLook();
        }

        private void PasteClipboardFileList()
        {
            // Each file goes through PasteAttachment, with DoEvents between files so the UI keeps
            // repainting during long lists. Clipboard access errors are swallowed; files pasted
            // before the error stay in the note.
            try
            {
                System.Collections.Specialized.StringCollection fileList = Clipboard.GetFileDropList();
                if (fileList != null)
                {
                    foreach (string file in fileList)
                    {
                        PasteAttachment(file);
                        Application.DoEvents();
                    }
                }
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
        }

        private void PasteClipboardHtml()
        {
            // Reads the raw Html Format stream and decodes it as UTF-8, the encoding that
            // clipboard format uses; its header lines such as SourceURL and the fragment markers
            // are kept for GetPasteHtml to parse.
            try
            {
                MemoryStream ms = Clipboard.GetData("Html Format") as MemoryStream;
                if (ms == null)
                    return;

                ms.Position = 0;
                // The stream length is cast to int and the whole stream is read in one call from
                // position 0.
                byte[] fileContent = new byte[ms.Length];
                ms.Read(fileContent, 0, (int)ms.Length);
                string allHtml = Encoding.UTF8.GetString(fileContent);

                PasteHtml(allHtml);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
        }

        private void PasteClipboardFromOutLook()
        {
            // Handles the shell virtual-file clipboard formats, which carry a file name descriptor
            // and the file bytes instead of a path. FileGroupDescriptor and FileContents must both
            // be present, otherwise nothing happens. Only the first name in the descriptor and the
            // first FileContents stream are used.
            try
            {
                System.Windows.Forms.IDataObject iData = Clipboard.GetDataObject();
                string[] strFormats = iData.GetFormats();
                bool hasFileGroupDescriptor = false;
                bool hasFileContents = false;
                // At least two formats must be offered, since both names have to appear.
                if (strFormats != null && strFormats.Length >= 2)
                {
                    foreach (string strFormat in strFormats)
                    {

                        if (strFormat == "FileGroupDescriptor")
                        {
                            hasFileGroupDescriptor = true;
                        }
                        else if (strFormat == "FileContents")
                        {
                            hasFileContents = true;
                        }
                    }
                }

                if (!hasFileContents || !hasFileGroupDescriptor)
                {
                    return;
                }
                // Get the file name

                try
                {
                    StringBuilder strFileName = null;
                    using (Stream fileDescriptor = Clipboard.GetDataObject().GetData("FileGroupDescriptor") as Stream)
                    {
                        if (fileDescriptor != null)
                        {
                            strFileName = new StringBuilder(20);//文件名的字节长度

                            // Only the first 512 bytes of the descriptor are read; the name loop
                            // appends one character per byte until it meets a zero byte.
                            byte[] fileDescriptorBytesArray = new byte[512];
                            //76偏移量是文件名的ASCire码第一个值
                            fileDescriptor.Read(fileDescriptorBytesArray, 0, 512);
                            for (int i = 76; fileDescriptorBytesArray[i] != 0; i++)
                            {
                                strFileName.Append(Convert.ToChar(fileDescriptorBytesArray[i]));
                            }
                        }
                    }

                    if (strFileName != null)
                    {
                        byte[] fileBytesArray = null;
                        // Requested with autoConvert true; a result that is not a MemoryStream
                        // leaves fileBytesArray null, and nothing is added.
                        using (MemoryStream fileContents = Clipboard.GetDataObject().GetData("FileContents", true) as MemoryStream)
                        {
                            if (fileContents != null)
                            {
                                fileBytesArray = new byte[fileContents.Length];
                                //ms.Position = 0是指从文件头开始读流
                                fileContents.Position = 0;
                                fileContents.Read(fileBytesArray, 0, (int)fileContents.Length);
                            }
                        }
                        if (fileBytesArray != null)
                        {
                            //当要保存的文件比较大的时候，可能需要点时间粘贴成功。
                            //所以最好在保存数据前使用Application对象的DoEvents()方法使应用程序处理队列中等待处理的所有可用的Windows消息。
                            //如果用户按下了键，或者键被一直按着就会重复WM_KEYDOWN消息。
                            Application.DoEvents();

                            //将响应的字节组写入文件流
                            TNDataAttachment att = AddAttachment(fileBytesArray, strFileName.ToString());
                            if (att != null)
                            {
                                AddAttThumbnail(att);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures inside this inner block are logged as errors; clipboard access
                    // errors from the outer block are swallowed without a log.
                    new TNUtils().WriteLog(string.Format("在OutLook中Copy附件发生错误:{0}", ex.Message), ELogType.Error);
                }
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
        }

        private void PasteClipboardImage()
        {
            // Re-encodes any clipboard image as JPEG and adds it as an attachment named with a
            // timestamp down to hundredths of a second, then inserts its thumbnail. Example:
            // copying at 14:03:07.25 gives a name whose time part reads 140307-25.
            Image iData = null;
            try
            {
                iData = Clipboard.GetImage();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
            if (iData == null)
            {
                return;
            }

            byte[] buffer = null;
            using (MemoryStream ms = new MemoryStream())
            {
                iData.Save(ms, ImageFormat.Jpeg);
                buffer = ms.ToArray();
                if (buffer != null) //检查一下是否正确地转换成为字节组
                {
                    string strFileName = string.Format("复制{0}.jpg", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"));
                    //将响应的字节组写入文件流
                    TNDataAttachment att = AddAttachment(buffer, strFileName);
                    if (att != null)
                    {
                        AddAttThumbnail(att);
                    }
                }
            }
        }

        private void PasteClipboardWithNonFormat()
        {
            // Escapes the text so it is inserted literally. '&' is replaced first so the '&' of
            // later entities is not escaped again; then tab becomes four non-breaking spaces,
            // quotes and angle brackets become numeric entities, each space becomes &nbsp; and
            // only the CRLF pair becomes <br/>. Example: "a <b>" becomes "a&nbsp;&#60;b&#62;".
            string strHtmlString = null;
            try
            {
                strHtmlString = Clipboard.GetText(TextDataFormat.Text);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
            if (strHtmlString != null)
            {
                //进行必要的替换,不然会混淆为html
                strHtmlString = strHtmlString.Replace("&", "&#38;");
                strHtmlString = strHtmlString.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;");
                strHtmlString = strHtmlString.Replace("\"", "&#34;");
                strHtmlString = strHtmlString.Replace("<", "&#60;");
                strHtmlString = strHtmlString.Replace(">", "&#62;");
                strHtmlString = strHtmlString.Replace(" ", "&nbsp;");
                strHtmlString = strHtmlString.Replace("\r\n", "<br/>");
                htmlEditor.InsertHtml(strHtmlString);
            }
        }

        public void PasteHtml(string strFullHtml)
        {
            // Converts tinymce text areas first. Content with an img or iframe carrying a src is
            // converted through the progress form's background worker and inserted by
            // AsyncCompleted; anything else is converted directly with a null worker and arguments
            // and inserted at once.
            strFullHtml = DealwithTinymceTag(strFullHtml);
            if (Regex.IsMatch(strFullHtml, "<img[^>]*src[\\s]*=[^>]*",RegexOptions.IgnoreCase)
                || Regex.IsMatch(strFullHtml, "<iframe[^>]*src[\\s]*=[^>]*", RegexOptions.IgnoreCase))
            {
                using (FrmTipPrompt frm = new FrmTipPrompt())
                {
                    frm.SetCommonParam(GetPasteHtml, AsyncCompleted, strFullHtml, "正在粘贴");
                    frm.ShowDialog(this);
                }
            }
            else
            {
                string strHtml = GetPasteHtml(null, null, strFullHtml);
                htmlEditor.InsertHtml(strHtml);
            }
        }

        public void PasteUrl(string url)
        {
            // Fetches and converts the page through GetPasteUrl behind a modal progress form;
            // AsyncCompletedPasteUrl then sets the title and inserts the content.
            using (FrmTipPrompt frm = new FrmTipPrompt())
            {
                frm.SetCommonParam(GetPasteUrl, AsyncCompletedPasteUrl,url, "正在粘贴");
                frm.ShowDialog(this);
            }
        }

        private Dictionary<string, string> GetPasteUrl(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Posts the escaped URL with the app credentials to the server's fetch endpoint and
            // expects JSON with result and message. No reply gives placeholder title and content;
            // a missing key or an error result gives null, which AsyncCompletedPasteUrl ignores.
            // Otherwise message is parsed again for title and content, and content not starting
            // with '<' is wrapped in a paragraph before LoadStringAsXml converts it with the URL
            // as source.
            string strFullHtml = "";
            if (e.Argument == null)
            {
                return null;
            }
            strFullHtml = e.Argument.ToString();

            string url = TNAppParam.BaseUrl;


            url = String.Format("{0}/open/fetch_url_content?client_id={1}&client_secret={2}&url={3}", url,TNAppParam.TNAppKey,TNAppParam.TNAppScret,Uri.EscapeDataString(strFullHtml));

            byte[] ret = null;
            new TNNetTools().PostMessage(url, "", ref ret, null);


            // A null ret after PostMessage is treated as no response and gives the placeholder
            // pair rather than null.
            if (ret == null)
            {
                return new Dictionary<string, string>
                           {
                               {"title","无标题"},
                               {"content","无内容"}
                           };
            }

            Dictionary<string, object> jsonResult = TNDataConverter.JsonConverterToTFromBuffer<Dictionary<string, object>>(ret);
            if (jsonResult == null || !jsonResult.ContainsKey("result") || !jsonResult.ContainsKey("message"))
            {
                return null;
            }

            if (jsonResult["result"].ToString().Trim().Equals("error", StringComparison.CurrentCultureIgnoreCase))
            {
                FrmMsg.ShowNormal("抓取网页内容失败!");
                new TNUtils().WriteLog(jsonResult, ELogType.Parameter, "PasteUrl");
                return null;
            }

            jsonResult = TNDataConverter.JsonConverterToTFromObject<Dictionary<string, object>>(jsonResult["message"]);

            if (jsonResult == null || !jsonResult.ContainsKey("title") || !jsonResult.ContainsKey("content"))
            {
                return null;
            }

            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            tempDic.Add("title", jsonResult["title"] as string);


            string strContent = jsonResult["content"] as string;

            // An empty or non-string content keeps the fetched title and inserts an empty body.
            if (string.IsNullOrEmpty(strContent))
            {
                tempDic.Add("content", "");
                return tempDic;
            }

            if (!strContent.StartsWith("<"))
            {
                strContent = string.Format("<p>{0}</p>", strContent);
            }

            mXHtmlTools.LoadStringAsXml(worker,e,ref strContent, strFullHtml,TNAppParam.UserSetting.IsNeedLink);

            if (strContent == null)
            {
                strContent = "";
            }
            tempDic.Add("content", strContent);
   
            return tempDic;
        }

 

        /// <summary>
        /// for tinymce 编辑器的粘贴
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <returns></returns>
        private static string DealwithTinymceTag(string strFullHtml)
        {
            // Text inside a textarea is escaped HTML, so each matching textarea is rewritten as a
            // div and its text restored with TNUtils.RestoreHtml, turning the inner markup back
            // into real elements. The outer pattern is greedy up to the last </textarea>, so
            // several such textareas in one paste are handled as one match.
            strFullHtml = Regex.Replace(strFullHtml, @"<textarea[\s\S]*?class[\s\S]*?tinymce[\s\S]*?>([\s\S]*)</textarea>",
                                        match =>
                                        {
                                            if (!match.Success)
                                            {
                                                return match.Value;
                                            }
                                            string strValue = match.Value;
                                            strValue = Regex.Replace(strValue, @"<textarea[\s\S]*?class[\s\S]*?tinymce[\s\S]*?>", "<div>", RegexOptions.IgnoreCase);
                                            strValue = Regex.Replace(strValue, @"</textarea>", "</div>", RegexOptions.IgnoreCase);
                                            return TNUtils.RestoreHtml(strValue);
                                        },
                                        RegexOptions.IgnoreCase);
            return strFullHtml;
        }

        private void PasteAttachment(string strFile)
        {
            // A .txt file asks how to paste; if confirmed and the stored choice is WithText, the
            // file is read, its encoding detected, escaped as in PasteClipboardWithNonFormat and
            // inserted as text. A cancelled dialog, any other choice or another file type adds the
            // file as an attachment with a thumbnail; an empty or unreadable .txt inserts nothing.
            if (strFile.EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase))
            {
                FrmSelectPasteType tempFrm = new FrmSelectPasteType();
                tempFrm.FileName = Path.GetFileName(strFile);
                if (tempFrm.ShowDialog() == DialogResult.OK)
                {
                    if (TNAppParam.UserSetting.PasteType == EPasteType.WithText)
                    {
                        byte[] textbuffer = new TNFileTools().ReadFile(strFile);
                        if (textbuffer == null || textbuffer.Length == 0)
                        {
                            return;
                        }
                        Encoding tEncode = TNUtils.GetEncodingType(textbuffer);
                        string strText = tEncode.GetString(textbuffer);
                        strText = strText.Replace("&", "&#38;");
                        strText = strText.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;");
                        strText = strText.Replace("\"", "&#34;");
                        strText = strText.Replace("<", "&#60;");
                        strText = strText.Replace(">", "&#62;");
                        strText = strText.Replace(" ", "&nbsp;");
                        strText = strText.Replace("\r\n", "<br/>");
                        htmlEditor.InsertHtml(strText);
                        return;
                    }
                }
            }
            TNDataAttachment att = AddAttachment(strFile);
            if (att != null)
            {
                AddAttThumbnail(att);
            }
        }

        /// <summary>
        /// Worker entry: takes the full clipboard HTML from e.Argument; a null argument gives null,
        /// which AsyncCompleted skips.
        /// </summary>
        private string GetPasteHtml(BackgroundWorker worker, DoWorkEventArgs e)
        {
            string strFullHtml = "";
            if (e.Argument == null)
            {
                return null;
            }
            strFullHtml = e.Argument.ToString();

            return GetPasteHtml(worker, e, strFullHtml);
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <returns></returns>
        private string GetPasteHtml(BackgroundWorker worker,DoWorkEventArgs e, string strFullHtml)
        {
            // Reads the SourceURL header, then cuts the HTML between StartFragment and
            // EndFragment, widened to a parent element where needed, or without markers takes
            // everything from the first '<'. An exception while cutting is only written to the
            // console and leaves strHtml null; LoadStringAsXml still runs with whatever was found
            // and the source URL.
            string strSourceUrl = null;
            string strHtml = null;


            try
            {
                strSourceUrl = SubString(strFullHtml, "SourceURL:");

                int startIndex = strFullHtml.IndexOf("<!--StartFragment-->");
                int endIndex = strFullHtml.LastIndexOf("<!--EndFragment-->");
                // The markers count only when both exist and the end follows the start;
                // LastIndexOf picks the final end marker.
                if (startIndex > -1 && endIndex > -1 && endIndex > startIndex)
                {
                    strHtml = GetFullHtmlWithFragment(strFullHtml, strHtml, startIndex, endIndex);
                }
                else
                {
                    strHtml = GetFullhtmlWithoutFragment(strFullHtml, strHtml);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }

            mXHtmlTools.LoadStringAsXml(worker, e, ref strHtml, strSourceUrl, TNAppParam.UserSetting.IsNeedLink);

            return strHtml;
        }

        /// <summary>
        /// 粘贴时获取注释在起始与结束标志之间的Html
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <param name="strHtml"></param>
        /// <param name="tempStart"></param>
        /// <param name="tempEnd"></param>
        /// <returns></returns>
        private static string GetFullHtmlWithFragment(string strFullHtml, string strHtml, int tempStart, int tempEnd)
        {
            // A fragment whose directly preceding tag is a list, table, definition list, row,
            // tbody or span would lose that container if cut alone, so the parent is kept: rows
            // and tbody take the whole enclosing table, other tags take from the parent's '<' to
            // the first '>' after the end marker. Otherwise only the text between the markers is
            // used.
            bool needParentNode = false;

            int tagStart = -1;
            int tagEnd = -1;
            string strParentTag = null;

            GetParentNodeAndCheckIsNeed(strFullHtml, tempStart, ref needParentNode, ref tagStart, ref tagEnd, ref strParentTag);

            if (needParentNode)
            {
                //表格特殊处理
                if (strParentTag.Equals("tbody", StringComparison.CurrentCultureIgnoreCase) || strParentTag.Equals("tr", StringComparison.CurrentCultureIgnoreCase))
                {
                    strHtml = GetTableParentHtml(strFullHtml, strHtml);
                }
                else
                {
                    // When no '>' follows the end marker, strHtml stays as passed in, which is
                    // null from GetPasteHtml.
                    GetOtherParentHtml(strFullHtml, ref strHtml, tempStart, tempEnd, tagStart, ref tagEnd);
                }
            }
            else
            {
                strHtml = GetFullHtmlWithoutParentHtml(strFullHtml, strHtml, tempStart, tempEnd);
            }
            return strHtml;
        }

        /// <summary>
        /// 获取html中没有parent的Html
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <param name="strHtml"></param>
        /// <param name="tempStart"></param>
        /// <param name="tempEnd"></param>
        /// <returns></returns>
        private static string GetFullHtmlWithoutParentHtml(string strFullHtml, string strHtml, int tempStart, int tempEnd)
        {
            // Example: for "<!--StartFragment--><b>x</b><!--EndFragment-->" the start is 0 and the
            // end marker is at 28, so this takes Substring(20, 8), which is "<b>x</b>", before
            // trimming line breaks and CheckHtmlTag.
            string strTemp = strFullHtml.Substring(tempStart + "<!--StartFragment-->".Length, tempEnd - tempStart - "<!--StartFragment-->".Length).Trim(new[] { '\r', '\n' });
            strHtml = strTemp.Trim(new[] { '\r', '\n' });
            strHtml = TNUtils.CheckHtmlTag(strHtml);
            return strHtml;
        }

        /// <summary>
        /// 获取html中有parent的Html
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <param name="strHtml"></param>
        /// <param name="tempStart"></param>
        /// <param name="tempEnd"></param>
        /// <param name="tagStart"></param>
        /// <param name="tagEnd"></param>
        private static void GetOtherParentHtml(string strFullHtml, ref string strHtml, int tempStart, int tempEnd, int tagStart, ref int tagEnd)
        {
            // tagEnd is reset so the value from GetParentNodeAndCheckIsNeed is not reused. The
            // search for '>' starts one character past the end marker. Example:
            // "<ul><!--StartFragment--><li>a</li><!--EndFragment--></ul>" has the marker ending at
            // 52; the next '>' is at 56, so the whole string from index 0 is taken.
            tagEnd = -1;

            if (tempEnd + "<!--EndFragment-->".Length + 1 < strFullHtml.Length)
            {
                tagEnd = strFullHtml.IndexOf('>', tempEnd + "<!--EndFragment-->".Length + 1);
            }

            if (tagEnd > -1)
            {
                strHtml = strFullHtml.Substring(tagStart, tagEnd - tagStart + 1).Trim(new[] { '\r', '\n' }).Trim(new[] { '\r', '\n' });
            }
        }

        /// <summary>
        /// 获取html中没有parent&&没有Fragment的Html
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <param name="strHtml"></param>
        /// <returns></returns>
        private static string GetFullhtmlWithoutFragment(string strFullHtml, string strHtml)
        {
            // Drops any header text before the first '<'; with no tag at all the result is a
            // single non-breaking space entity.
            int start = strFullHtml.IndexOf('<');
            if (start != -1)
            {
                strHtml = strFullHtml.Substring(start);
                strHtml = TNUtils.CheckHtmlTag(strHtml);
            }
            else
            {
                strHtml = "&#160;";
            }
            return strHtml;
        }

        /// <summary>
        /// 如果是表格要特殊处理
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <param name="strHtml"></param>
        /// <returns></returns>
        private static string GetTableParentHtml(string strFullHtml, string strHtml)
        {
            // Takes from the first <table opening before the start marker to the last </table>
            // after the end marker, markers included. Without a match an empty body is returned,
            // so nothing visible is pasted.
            Match match = Regex.Match(strFullHtml, @"<table[\s\S]*?>[\s\S]*<!--StartFragment-->([\s\S]*)<!--EndFragment-->[\s\S]*</table>", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                strHtml = match.Value;
            }
            else
            {
                strHtml = "<body></body>";
            }

            return strHtml;
        }

        /// <summary>
        /// 判断注释前面的字符是否有标志,返回是否需要，start，end
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <param name="tempStart"></param>
        /// <param name="needParentNode"></param>
        /// <param name="tagStart"></param>
        /// <param name="tagEnd"></param>
        /// <param name="strParentTag"></param>
        private static void GetParentNodeAndCheckIsNeed(string strFullHtml, int tempStart, ref bool needParentNode, ref int tagStart, ref int tagEnd, ref string strParentTag)
        {
            //获取fragment的父节点

            if (tempStart > 1)
            {
                // Reads the tag name just before the start marker: from the last '<' before it to
                // the first space or '>', which must lie before the marker. Example:
                // "<ul><!--StartFragment-->" has the marker at 4, giving tagStart 0, tagEnd 3 and
                // "ul". A marker at index 0 or 1 gives no parent. A closing tag such as </p>
                // yields "/p", which matches none of the listed names.
                tagStart = strFullHtml.LastIndexOf('<', tempStart - 1);
                if (tagStart > -1)
                {
                    tagEnd = strFullHtml.IndexOfAny(new char[] { ' ', '>' }, tagStart);
                    if (tagEnd > -1 && tagEnd > tagStart && tagEnd < tempStart)
                    {
                        strParentTag = strFullHtml.Substring(tagStart + 1, tagEnd - tagStart - 1);
                    }
                }
            }
            if (strParentTag != null)
            {
                string[] needParentNodeTags = new[] { "ul", "ol", "table", "dl", "tr", "tbody", "span" };
                foreach (string needParentNodeTag in needParentNodeTags)
                {
                    // Compared case-insensitively, so "UL" and "ul" both set needParentNode.
                    if (needParentNodeTag.Equals(strParentTag, StringComparison.CurrentCultureIgnoreCase))
                    {
                        needParentNode = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="strFullHtml"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        private string SubString(string strFullHtml, string tag)
        {
            // Returns the text after tag up to the next CRLF, or null when the tag or a following
            // CRLF is missing. Example: "SourceURL:abc\r\n" gives end 13 and length 2, so
            // Substring(10, 3) returns "abc".
            int start, end, startIndex, length;
            string strSource = null;
            start = strFullHtml.IndexOf(tag);
            if (start > -1)
            {
                end = strFullHtml.IndexOf("\r\n", start);
                if (end > -1)
                {
                    startIndex = start + tag.Length;
                    if (startIndex > -1)
                    {
                        length = end - start - tag.Length - 1;
                        if (startIndex + length <= strFullHtml.Length)
                        {
                            strSource = strFullHtml.Substring(startIndex, length + 1);
                        }
                    }
                }
            }
            return strSource;
        }

        private void AsyncCompleted(RunWorkerCompletedEventArgs e)
        {
            // Inserts only when the worker finished without cancelling and produced a result; the
            // result's ToString is inserted as HTML.
            if (e == null || e.Cancelled || e.Result == null)
            {
                return;
            }
            string tempFullHtml = e.Result.ToString();
            htmlEditor.InsertHtml(tempFullHtml);
        }

        private void AsyncCompletedPasteUrl(RunWorkerCompletedEventArgs e)
        {
            // Ignores results that are not a string dictionary, such as the null from a failed
            // fetch; the fetched title overwrites whatever the title box held.
            if (e == null || e.Cancelled || !(e.Result is Dictionary<string, string>))
            {
                return;
            }

            Dictionary<string, string> dic = e.Result as Dictionary<string, string>;

            if (!dic.ContainsKey("title") || !dic.ContainsKey("content"))
            {
                return;
            }

            txtTitle.Text = dic["title"];
            htmlEditor.InsertHtml(dic["content"]);
        }

        /// <summary>
        /// 插入图片显示
        /// </summary>
        /// <param name="att">附件</param>
        private void AddAttThumbnail(TNDataAttachment att)
        {
            // Inserts a line break and an img whose id is the attachment digest, the key that the
            // page scripts called in this control receive to find it, with a double-click hook
            // calling window.external.DoubleClickImg; then runs the Unselect editor command.
            if (att == null)
            {
                return;
            }

            string strHref = string.Format("<br /><img id = \"{0}\" src = \"{1}\" ondblclick = \"window.external.DoubleClickImg(id);\" /> ", att.Digest, att.GetSrcPath());
            htmlEditor.InsertHtml(strHref);
            htmlEditor.InvokeScript("execMCECommand", "Unselect");
        }

        private void ReceiveSendToFile()
        {
            // Reads the send-to data with ReadInfo(0) and handles one kind, checked in order: a
            // file list is pasted file by file, an HTML block uses its first line as title when
            // not blank and the rest as HTML, and a URL is fetched through PasteUrl. Example:
            // "Title\r\n<p>a</p>\r\n<p>b</p>" sets the title and pastes the two paragraphs.
            if (mReceive)
            {
                return;
            }

            mReceive = true;
            TNSendtoTools sendto = new TNSendtoTools();
            Dictionary<string, object> dic = sendto.ReadInfo(0);
            mReceive = false;

            if (dic == null)
            {
                return;
            }

            if (dic.ContainsKey("SendTo_FileList"))
            {
                Newtonsoft.Json.Linq.JArray temp = dic["SendTo_FileList"] as Newtonsoft.Json.Linq.JArray;
                if (temp != null && temp.Count > 0)
                {
                    foreach (object filePath in temp)
                    {
                        PasteAttachment(filePath.ToString());
                        Application.DoEvents();
                    }
                }
            }
            else if (dic.ContainsKey("SendTo_HTML"))
            {
                string html = dic["SendTo_HTML"].ToString();

                // RemoveEmptyEntries drops blank lines, so they are neither counted toward the
                // minimum of three nor passed on to PasteHtml.
                var msgs = html.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                if (msgs == null || msgs.Length < 3)
                {
                    FrmMsg.ShowNormal("接受到的数据不合法");
                    return;
                }
                if (msgs[0] != null && msgs[0].Trim() != "")
                {
                    txtTitle.Text = msgs[0];
                }
                PasteHtml(string.Join("\r\n", msgs, 1, msgs.Length - 1));

            }
            else if (dic.ContainsKey("SendTo_URL"))
            {
                PasteUrl(dic["SendTo_URL"] as string);
            }
        }

        private void ShareByEmail()
        {

            // Sharing by email goes through ValdeRixUtils.S with the note's local id only.
            long tempLocalId = mNote.NoteLocalId;
            ValdeRixUtils.S.ShareNoteToEmail(tempLocalId);
        }

        private void ShareNoteWithJiathis(int type)
        {
            // type picks the share target, 0 to 3 in the order of the four share menu items. When
            // sharing succeeds and the note was not shared before, Share is set to 1 and the note
            // saved; an already shared note is not saved again.
            int share = mNote.Share;

            long noteLocalId = mNote.NoteLocalId;


            bool result = ValdeRixUtils.S.ShareNote(noteLocalId, type, "");

            if (result && share == 0)
            {
                mNote.Share = 1;
                ValdeRixUtils.S.SaveNote(mNote, mDataType);
            }

        }

        private void DownLoadAttachment(TNDataAttachment att)
        {
            // Saves a copy of one attachment, preferring the temp copy named by local id and
            // extension, then the stored file under AttPath. When neither exists a message appears
            // only for UploadFlag 1 with ServerUploadFlag 0 or -1; other cases do nothing. IO
            // errors show a failure message.
            using (SaveFileDialog saveFile = new SaveFileDialog())
            {
                saveFile.Filter = string.Format("*.{0}|*.{0}", att.Extension);
                saveFile.FileName = att.AttName;
                saveFile.RestoreDirectory = true;
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        string strAtt = string.Format("{0}{1}.{2}", TNAppParam.TempAttPath, att.AttLocalId, att.Extension);
                        if (!File.Exists(strAtt))
                        {
                            strAtt = TNAppParam.AttPath + att.Path;
                        }
                        if (File.Exists(strAtt))
                        {
                            File.Copy(strAtt, saveFile.FileName, true);
                        }
                        else if (att.UploadFlag == 1 && att.ServerUploadFlag == 0)
                        {
                            FrmMsg.ShowNormal("此附件还未从服务器端下载，\r\n请同步数据后重试!");
                        }
                        else if (att.UploadFlag == 1 && att.ServerUploadFlag == -1)
                        {
                            FrmMsg.ShowNormal("此附件还未上传到服务器端!");
                        }
                    }
                    catch (IOException ex)
                    {
                        Console.WriteLine(ex.Message);
                        FrmMsg.ShowNormal("下载附件失败!");
                    }
                }
            }
        }

        private void DoubleClickAtt(string strMd5, int type = 0)
        {
            // NeedDownloadContent 2 and 3 block access with a request to sync first. An attachment
            // with UploadFlag 1 is not opened: ServerUploadFlag -1 reports it as not uploaded,
            // otherwise its image is switched to the loading picture and a download task is
            // queued. Other attachments are opened for type 0 or saved for type 1; an unknown
            // digest shows a not-found message.
            if (mNote.NeedDownloadContent == 2)
            {
                FrmMsg.ShowNormal("笔记内容已发生变化,请先进行一次数据同步，然后再下载改附件!");
                return;
            }
            if (mNote.NeedDownloadContent == 3)
            {
                FrmMsg.ShowNormal("权限已发生变化,请先进行一次数据同步，然后再下载改附件!");
                return;
            }

            TNDataAttachment att = mNote.NoteAttList.Find((t) =>
                                                          {
                                                              return t.Digest == strMd5;
                                                          });
            if (att != null)
            {
                if (att.UploadFlag == 1)
                {
                    if (att.ServerUploadFlag == -1)
                    {
                        FrmMsg.ShowNormal("此附件还未上传到服务器端");
                        return;
                    }

                    htmlEditor.InvokeScript("replaceImgSrc", att.Digest, string.Format("{0}{1}",TNAppParam.ConfigThumbnailPath,"loading.gif"));

                    TNTaskInfo task = new TNTaskInfo(ECmdType.DownLoadFtpFile, ECmdType.DownLoadFtpFile, DataType, att.AttLocalId, att.AttId, null, null);
                    TNSyncCenter.S.AddTaskAndBackgroudRun(task);
                    return;
                }
                if (type == 0)
                {
                    OpenAttachmentByMd5(att);
                }
                else if (type == 1)
                {
                    DownLoadAttachment(att);
                }
            }
            else
            {
                FrmMsg.ShowNormal("没有找到此附件!");
            }
        }

        private void OpenAttachmentByMd5(TNDataAttachment att)
        {
            // Non-image attachments open only when mNote.CanEdit() allows it; images always open.
            // An existing temp copy is opened directly; otherwise the stored file is copied over
            // the temp path, creating the folder if needed, and that copy is opened, so the stored
            // file itself is never passed to Process.Start.
            if (!att.IsImage && !mNote.CanEdit())
            {
                FrmMsg.ShowNormal("您没有编辑此附件的权限或次笔记被放入了回收站!\r\n您可以先将此附件另存为，然后再打开另存为的附件!");
                return;
            }

            string strAtt = string.Format("{0}{1}.{2}", TNAppParam.TempAttPath, att.AttLocalId, att.Extension);

            if (File.Exists(strAtt))
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    System.Diagnostics.Process.Start(strAtt);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    FrmMsg.ShowNormal("打开附件失败");
                }
                // The cursor is restored on both the success and the failure path before
                // returning.
                Cursor = Cursors.Default;
                return;
            }

            try
            {
                string strSource = string.Format("{0}{1}", TNAppParam.AttPath, att.Path);

                if (!File.Exists(strSource))
                {
                    if (att.UploadFlag == 1 && att.ServerUploadFlag == 0)
                    {
                        FrmMsg.ShowNormal("此附件还未从服务器端下载，\r\n请同步数据后重试!");
                    }
                    else if (att.UploadFlag == 1 && att.ServerUploadFlag == -1)
                    {
                        FrmMsg.ShowNormal("此附件还未上传到服务器端!");
                    }
                    return;
                }

                if (!Directory.Exists(TNAppParam.TempAttPath))
                {
                    Directory.CreateDirectory(TNAppParam.TempAttPath);
                }

                File.Copy(strSource, strAtt, true);

                Cursor = Cursors.WaitCursor;

                System.Diagnostics.Process.Start(strAtt);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                FrmMsg.ShowNormal("打开附件失败");
            }
            Cursor = Cursors.Default;
        }

        private void AddAtt()
        {
            // Multi-select file picker that starts at the last used folder and remembers the
            // folder of the first chosen file. Each file becomes an attachment with a thumbnail,
            // with DoEvents between files.
            using (var open = new OpenFileDialog())
            {
                open.Multiselect = true;
                open.RestoreDirectory = true;
                open.CheckFileExists = true;
                open.CheckPathExists = true;
                open.InitialDirectory = TNAppParam.UserSetting.LastSelectedPath;
                DialogResult result = open.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return;
                }
                var strFiles = open.FileNames;

                if (strFiles == null || strFiles.Length == 0)
                {
                    return;
                }
                TNAppParam.UserSetting.LastSelectedPath = Path.GetDirectoryName(open.FileName);
                foreach (string file in strFiles)
                {
                    TNDataAttachment att = AddAttachment(file);
                    if (att != null)
                    {
                        AddAttThumbnail(att);
                    }
                    Application.DoEvents();
                }
            }
        }

        private void ShowNoteProperty()
        {
            ValdeRixUtils.ShowNoteProperty(mNote);
        }

        private void NoteSaveAs()
        {
            // Writes only the body part of the editor HTML, as returned by TNUtils.GetContent with
            // 0; the suggested file name is the title plus .html after FilterFilename.
            string strContent = htmlEditor.GetHtml();

            //获取html中body部分
            strContent = TNUtils.GetContent(strContent, 0);

            using (SaveFileDialog saveas = new SaveFileDialog())
            {
                Stream str = null;
                saveas.DefaultExt = "html";
                saveas.Title = "笔记另存为";
                saveas.AddExtension = true;
                saveas.Filter = "Html files (*.html,*.htm)|*.html;*htm|All files (*.*)|*.*";
                saveas.FilterIndex = 1;
                saveas.RestoreDirectory = true;

                if (mNote != null && mNote.Title != null)
                {
                    string filename = mNote.Title + ".html";
                    TNUtils.FilterFilename(ref filename);
                    saveas.FileName = filename;
                }

                if (saveas.ShowDialog() == DialogResult.OK)
                {
                    if ((str = saveas.OpenFile()) != null)
                    {
                        using (StreamWriter sw = new StreamWriter(str))
                        {
                            sw.Write(strContent);
                            sw.Flush();
                        }
                    }
                    if (str != null)
                    {
                        str.Close();
                    }
                }
            }
        }

        private void SaveAsWord()
        {
            // Writes the body HTML to a new temp file and lets TNHtmlToWord.ConvertToWord turn it
            // into the chosen document; a return of 0 shows the message asking to install the word
            // processor.
            string strContent = htmlEditor.GetHtml();

            //获取html中body部分
            strContent = TNUtils.GetContent(strContent, 0);

            using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
            {
                saveFileDialog1.DefaultExt = "doc";
                saveFileDialog1.Title = "导出成word";
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.Filter = "MS Word(*.doc,*.docx)|*.doc;*docx";
                saveFileDialog1.FilterIndex = 1;
                saveFileDialog1.RestoreDirectory = true;

                if (mNote != null && mNote.Title != null)
                {
                    string filename = mNote.Title + ".doc";
                    TNUtils.FilterFilename(ref filename);
                    saveFileDialog1.FileName = filename;
                }
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        string strTempFile = Path.GetTempFileName();
                        byte[] buffer = null;

                        using (MemoryStream ms = new MemoryStream())
                        {
                            // StreamWriter uses its default UTF-8 encoding here; the buffer is
                            // read back before the writer closes the memory stream.
                            using (StreamWriter sw = new StreamWriter(ms))
                            {
                                sw.Write(strContent);
                                sw.Flush();
                                // The position is reset after Flush so the whole written text is
                                // read back into the buffer.
                                ms.Position = 0;

                                buffer = new byte[ms.Length];
                                ms.Read(buffer, 0, buffer.Length);
                            }
                        }

                        bool result = new TNFileTools().WriteFileCreate(strTempFile, buffer);
                        if (!result)
                        {
                            FrmMsg.ShowNormal("保存文件失败!");
                            return;
                        }
                        int addins = TNHtmlToWord.ConvertToWord(strTempFile, saveFileDialog1.FileName);
                        if (addins == 0)
                        {
                            FrmMsg.ShowNormal("保存文件失败,请确保您已经安装了Microsoft Office Word应用程序!");
                            return;
                        }
                        FrmMsg.ShowNormal("导出Word成功!");
                    }
                    catch (Exception ex)
                    {
                        FrmMsg.ShowNormal(ex.Message);
                    }
                }
            }
        }

        private void DownLoadAllAtt()
        {
            // Exports every attachment with Trash 0 into a chosen folder, preferring temp copies
            // and then stored files; missing files are skipped silently. Each target name is
            // prefixed with the count of files copied so far, so equal names do not overwrite one
            // another: two "a.png" become "0_a.png" and "1_a.png".
            if (mNote.NoteAttList == null || mNote.NoteAttList.Count == 0)
            {
                FrmMsg.ShowNormal("此笔记没有附件!");
                return;
            }

            List<TNDataAttachment> atts = mNote.NoteAttList.FindAll((e) =>
                                                             {
                                                                 return e.Trash == 0;
                                                             });
            if (atts == null || atts.Count == 0)
            {
                FrmMsg.ShowNormal("此笔记没有附件!");
                return;
            }

            string strDir = "";
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = TNAppParam.UserSetting.LastSelectedPath;
                dialog.ShowNewFolderButton = true;
                dialog.Description = "轻笔记\r\n请选择您要保存附件的目录：";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                strDir = dialog.SelectedPath;
                TNAppParam.UserSetting.LastSelectedPath = strDir;
            }

            string strSource = "";
            string strTarget = "";
            int i = 0;
            foreach (TNDataAttachment att in atts)
            {
                try
                {
                    strSource = string.Format("{0}\\{1}.{2}", TNAppParam.TempAttPath, att.AttLocalId, att.Extension);
                    if (File.Exists(strSource))
                    {
                        strTarget = string.Format("{0}\\{2}_{1}", strDir, att.AttName, i);
                        File.Copy(strSource, strTarget, true);
                        i++;
                    }
                    else
                    {
                        strSource = string.Format("{0}\\{1}", TNAppParam.AttPath, att.Path);
                        if (File.Exists(strSource))
                        {
                            strTarget = string.Format("{0}\\{2}_{1}", strDir, att.AttName, i);
                            File.Copy(strSource, strTarget, true);
                            i++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            DialogResult tempResult = FrmMsg.ShowYesNo("导出附件成功！\r\n您是否立即查看附件？");

            if (tempResult == DialogResult.Yes)
            {
                try
                {
                    System.Diagnostics.Process.Start(strDir);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return;
                }
            }
        }

        private void ShowAttProperty(string strMd5)
        {
            // The property form's download action saves the attachment through DoubleClickAtt with
            // type 1.
            TNDataAttachment att = GetAttByDigest(strMd5);

            if (att != null)
            {
                FrmAttProperty frm = new FrmAttProperty(att);

                frm.DownLoadAttByMd5Handler = md5 => DoubleClickAtt(md5, 1);

                frm.ShowDialog();
            }
        }

        private void RenameAtt(string strMd5)
        {
            // After the rename dialog returns OK, the cached thumbnail under AttThumbnailPath is
            // deleted, then the image src is cleared, pending messages are processed, and the src
            // is set afresh from GetSrcPath.
            TNDataAttachment att = GetAttByDigest(strMd5);
            if (att == null)
            {
                return;
            }
            using (FrmUpdateAtt fua = new FrmUpdateAtt(att))
            {
                if (fua.ShowDialog() == DialogResult.OK)
                {
                    string strAtt = string.Format("{0}{1}", TNAppParam.AttThumbnailPath, att.Path);
                    try
                    {
                        if (File.Exists(strAtt))
                        {
                            File.Delete(strAtt);
                        }
                        htmlEditor.InvokeScript("replaceImgSrc", att.Digest, "");
                        Application.DoEvents();
                        htmlEditor.InvokeScript("replaceImgSrc", att.Digest, att.GetSrcPath());
                    }
                    catch (IOException ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }

        private void AddImage()
        {
            using (FrmInsertImage frmAdd = new FrmInsertImage())
            {
                if (frmAdd.ShowDialog() == DialogResult.OK)
                {
                    TNDataAttachment att = AddAttachment(frmAdd.Buffer, frmAdd.StrFileName);
                    if (att != null)
                    {
                        AddAttThumbnail(att);
                    }
                }
            }
        }

        private void OpenNoteLink(string href)
        {
            // Accepts two link forms, told apart by a fixed path segment: one for shared notes and
            // one for the user's own notes; any other link is ignored. The id is the text after
            // the last '/', which must parse to a non-zero long; example: a link ending "/abc"
            // gives 0 and an error message. Shared links open in the browser after IsWebLink
            // passes; own links have the id passed through TNUtils.DHash17 before the local note
            // with that server id is looked up and shown.
            if (string.IsNullOrEmpty(href))
            {
                return;
            }
            long noteId = 0;
            bool isShare = false;
            //分享的笔记 / 用户的笔记
            if (href.IndexOf("www.notes-home.example/note/", StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                isShare = true;
            }
            else if (href.IndexOf("www.notes-home.example/showNote/", StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                isShare = false;
            }
            else
            {
                return;
            }

            int index = href.LastIndexOf("/");
            if (index == -1)
            {
                return;
            }
            string noteidMsg = href.Substring(index + 1);
            long.TryParse(noteidMsg, out noteId);
            if (noteId == 0)
            {
                FrmMsg.ShowNormal("错误的笔记链接!");
                return;
            }
            //共享笔记
            if (isShare)
            {
                if (!IsWebLink(href))
                {
                    FrmMsg.ShowNormal("错误的笔记链接!");
                    return;
                }
                try
                {
                    System.Diagnostics.Process.Start(href);
                }
                catch (Exception)
                {
                }
                return;
            }

            noteId = new TNUtils().DHash17(noteId);

            TNDataNote localNote = null;
            if (noteId > 0)
            {
                try
                {
                    localNote = new TNFactory().GetINote().GetNoteByServerId(noteId, TNDataUser.S.UserLocalId);
                }
                catch (TNException ex)
                {
                    Console.WriteLine(ex.ShowMsg);
                }
            }
            if (localNote == null)
            {
                FrmMsg.ShowNormal("未找到此笔记");
                return;
            }
            ValdeRixUtils.S.ShowNote(localNote.NoteLocalId, false, 0, 0);
        }

        private void CopyNoteLink()
        {
            ValdeRixUtils.CopyNoteLink(mNote);
        }

        private static bool IsWebLink(string url)
        {
            // Only absolute http, https, ftp or mailto URIs pass; relative links and other schemes
            // such as file are rejected.
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return false;
            }
            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps
                || uri.Scheme == Uri.UriSchemeFtp || uri.Scheme == Uri.UriSchemeMailto;
        }

        private void HtmlChangeCallBack()
        {
            // Runs for title edits and editor change events, only in edit mode. Marks unsaved
            // state through SetBtnEdit(1, 1), copies the title box into mNote, using a placeholder
            // when the box is empty, and reports the note with flag 1.
            if (!mEditState)
            {
                return;
            }
            SetBtnEdit(1, 1);
            string title = txtTitle.Text;
            if (string.IsNullOrEmpty(title))
            {
                title = "无标题";
            }
            mNote.Title = title;
            if (SetNoteInfoEvent != null)
            {
                SetNoteInfoEvent(mNote, 1);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="strImgUrl">可能以http://开头的网络路径，也可以是本地路径</param>
        /// <returns></returns>
        private TNDataAttachment xHtmlTools_DownLoadImgHandler(string strImgUrl)
        {
            // Given to mXHtmlTools as DownLoadAttHandler. http and https URLs are downloaded and
            // kept only when the returned ContentType contains one of the listed type strings,
            // matched case-sensitively; the file is named with a timestamp. Example: "image/png;
            // charset=x" gives a png attachment. Unlisted types are logged and give null. A path
            // with ":\" at index 1, such as a drive path, is added from disk; anything else
            // returns null.
            byte[] buffer = null;
            TNDataAttachment att = null;

            if (strImgUrl.IndexOf("http://") == 0 || strImgUrl.IndexOf("https://") == 0)
            {
                if (mNetTools == null)
                {
                    mNetTools = new TNNetTools();
                }
                TNNetTools netTools = new TNNetTools();

                Dictionary<string, string> fileDic = netTools.DownLoadFile(strImgUrl, ref buffer);
                if (fileDic != null && fileDic.ContainsKey("ContentType") && buffer != null && buffer.Length > 0)
                {
                    string strContentType = fileDic["ContentType"];
                    string strExtension = string.Empty;
                    if (!string.IsNullOrEmpty(strContentType))
                    {
                        if (strContentType.IndexOf("image/gif") > -1)
                        {
                            strExtension = "gif";
                        }
                        else if (strContentType.IndexOf("image/jpeg") > -1 || strContentType.IndexOf("image/jpg") > -1)
                        {
                            strExtension = "jpg";
                        }
                        else if (strContentType.IndexOf("application/x-MS-bmp") > -1)
                        {
                            strExtension = "bmp";
                        }
                        else if (strContentType.IndexOf("image/png") > -1)
                        {
                            strExtension = "png";
                        }
                        else if (strContentType.IndexOf("image/svg-xml") > -1)
                        {
                            strExtension = "svg";
                        }
                        else if (strContentType.IndexOf("application/octet-stream") > -1)
                        {
                            strExtension = "ico";
                        }
                        else if (strContentType.IndexOf("image/tiff") > -1)
                        {
                            strExtension = "tif";
                        }
                    }
                    if (strExtension == string.Empty)
                    {
                        new TNUtils().WriteLog(string.Format("不支持的Mime-Type格式 -- {0}",strContentType),ELogType.Debug);
                    }
                    else
                    {
                        att = AddAttachment(buffer, string.Format("附件{0}.{1}", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"), strExtension));
                    }
                }
            }
            else if (strImgUrl.IndexOf(":\\") == 1)
            {
                att = AddAttachment(strImgUrl);
            }

            return att;
        }

        private TNDataAttachment xHtmlTools_DownLoadAttHandler(string strFormerPath, string strMD5, TNDataAttachment attOld)
        {
            // Given as DownLoadTNAttHandler. Both strings must be non-null, but strFormerPath is
            // only checked. Without a passed attachment one is looked up by MD5 with GetAttByMd5
            // and 0; the result of TNFactory.AddAttachment with mNote is returned.
            if (strFormerPath == null || strMD5 == null)
            {
                return null;
            }

            if (attOld == null)
            {
                attOld = new TNFactory().GetIAttachment().GetAttByMd5(strMD5, 0);
                if (attOld == null)
                {
                    return null;
                }
            }
            return TNFactory.AddAttachment(attOld, mNote);
        }

        private string UrlImgName(string strUrl)
        {
            // Takes the last path segment when a '.' follows the last '/', cutting it at the first
            // '?' and then the first '&'. Example: "x/pic.jpg?w=1" gives "pic.jpg". Without such a
            // dot a timestamped name ending in .jpg is returned.
            int index = strUrl.LastIndexOf('/');
            string strFileName = "";
            //从url结构中按/截取文件名
            if (index > -1 && strUrl.LastIndexOf('.') > index)
            {
                strFileName = strUrl.Substring(index + 1);
                index = strFileName.IndexOf("?");
                if (index > 0)
                {
                    strFileName = strFileName.Substring(0, index);
                }

                index = strFileName.IndexOf("&");
                if (index > 0)
                {
                    strFileName = strFileName.Substring(0, index);
                }
                return strFileName;
            }
            return string.Format("附件{0}.jpg", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"));
        }
        /// <summary>
        /// 根据附件md5获取附件
        /// </summary>
        /// <param name="strDigest"></param>
        /// <returns></returns>
        private TNDataAttachment GetAttByDigest(string strDigest)
        {
            // Trashed attachments are included; returns null before LoadData has set mNote.
            TNDataAttachment tempAtt = null;
            if (mNote != null)
            {
                tempAtt = mNote.NoteAttList.Find(e => { 
                    return e.Digest == strDigest; });
            }
            return tempAtt;
        }
        /// <summary>
        /// 当为编辑状态时，将附件状态更改为使用状态
        /// </summary>
        /// <param name="strDigest"></param>
        /// <returns></returns>
        private TNDataAttachment SetAttUseing(string strDigest)
        {
            // Each call marks at most one entry, the first with this digest that is still unused.
            // A second reference to the same digest marks a second entry with it if there is one,
            // and otherwise returns null.
            if (strDigest == null)
            {
                return null;
            }
            TNDataAttachment tempAtt = null;
            if (mNote != null)
            {
                tempAtt = mNote.NoteAttList.Find(e => { 
                    return e.Digest == strDigest && e.IsUse == false; });
                if(tempAtt !=null)
                {
                    tempAtt.IsUse = true;
                }
            }
            return tempAtt;
        }

        /// <summary>
        /// 添加附件至笔记(本地文件路径)
        /// </summary>
        /// <param name="strFormerFilePath"></param>
        /// <returns></returns>
        private TNDataAttachment AddAttachment(string strFormerFilePath)
        {
            // The attachment is tied to mNote, so this needs LoadData to have run first.
            return TNFactory.AddAttachment(strFormerFilePath, mNote);
        }

        /// <summary>
        /// 添加附件至笔记(字节流）
        /// </summary>
        /// <param name="bufferFile"></param>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private TNDataAttachment AddAttachment(byte[] bufferFile, string strFileName)
        {
            // Same as the path overload, but takes the file bytes and a chosen file name instead
            // of a path.
            return TNFactory.AddAttachment(bufferFile, strFileName, mNote);
        }
        
        #endregion

        #region 事件处理

        private void FrmNoteEditor_Load(object sender, EventArgs e)
        {
            // Autosave follows the user setting from the first tick, and the editor opens with
            // mContent, read-only unless edit mode survived SetParam in LoadData.
            TNControlTools.SetIme(this);
            InitKeysFilter();
            InitUI();
            this.timerAutoSave.Enabled = TNAppParam.UserSetting.AutoSave;
            this.htmlEditor.Init(TNAppParam.EditorPath, !mEditState, mContent);
        }

        private void btnEditor_Click(object sender, EventArgs e)
        {
            // Acts as Save in edit mode. In read mode it switches to editing: if ReplaceImgSrc
            // changed the page, the current page HTML replaces mContent so the new image paths are
            // kept; then title, tags and exit button are enabled, the category box only with
            // delete right, and the editor is reinitialised writable.
            if (this.mEditState)
            {
                SaveNoteByTip();
                return;
            }
            if (mContentChanged)
            {
                string strContent = htmlEditor.GetHtml();
                if (strContent != null)
                {
                    mContent = strContent;
                }
            }

            mEditState = true;
            //当编辑器为非编辑状态，则使题目框有写的权限
            txtTitle.ReadOnly = false;
            txtTitle.BackColor = Color.White;
            tagControls.Enabled = true;
            btnExitEdit.Enabled = true;
            SetBtnEdit(1, 0);
            if (mNote != null && mNote.BelongCat != null && mNote.BelongCat.DeletePriv == 1)
            {
                combCat.Enabled = true;
            }

            this.htmlEditor.Init(TNAppParam.EditorPath, false, mContent);
        }

        #endregion

        private void btnShareEmail_Click(object sender, EventArgs e)
        {
            // Sharing is refused while editing. The share menu opens just below the button, its
            // toolbar position converted to screen coordinates.
            if (mEditState)
            {
                FrmMsg.ShowNormal("请先退出编辑,然后再进行此操作!");
                return;
            }
            
            Point tempPost = btnShareEmail.Location;
            tempPost = pnlEditorToolbar.PointToScreen(new Point(tempPost.X, btnShareEmail.Height + tempPost.Y));
            cmsShareNote.Show(tempPost);

        }

        private void btnExitEdit_Click(object sender, EventArgs e)
        {
            // Only after a successful save: leaves edit mode, reopens the editor read-only with
            // the saved display HTML and queues an upload. The autosave timer keeps running, but
            // its tick returns early outside edit mode.
            if (SaveNoteByTip())
            {
                ExitEditState();

                htmlEditor.Init(TNAppParam.EditorPath, true, mContent);
                UploadNote();
            }
        }

        private void btnSaveAsWord_Click(object sender, EventArgs e)
        {
            SaveAsWord();
        }

        private bool combCat_PreSelected(TreeNode node)
        {
            // Returning false vetoes the selection: for non-category nodes, no loaded note, a
            // category without write right, or any failure below. Otherwise moves the note in the
            // database, lowers the old category's count and raises the new one's, saves, and
            // raises ChangeCategoryEvent with the old and new ids. A TNException shows its
            // message.
            if (node == null || !(node.Tag is TNDataCategory) || mNote == null)
            {
                return false;
            }

            if ((node.Tag as TNDataCategory).WritePriv == 0)
            {
                return false;
            }

            TNDataCategory newTag = node.Tag as TNDataCategory;
            TNDataCategory oldTag = mNote.BelongCat;
            try
            {
                List<TNDataNote> noteList = new List<TNDataNote>();
                noteList.Add(mNote);
                new TNFactory().GetINote().ChangeBelongCategory(noteList, newTag);

                //更新本地数据
                mNote.State = ESyncState.Update;
                if (mNote.BelongCat != null)
                {
                    TNDataUser.S.AddCatNum(ref mNote.BelongCat, -1, false);
                }
         
                TNDataUser.S.AddCatNum(ref newTag, 1, true);

                // newTag was passed by ref to AddCatNum above, so it is tested only after that
                // call.
                if (newTag == null)
                {
                    return false;
                }

                mNote.BelongCat = newTag;

                if (!SaveNoteByTip())
                {
                    return false;
                }

                if (ChangeCategoryEvent != null)
                {
                    ChangeCategoryEvent(new List<TNDataNote> { mNote }, oldTag == null ? -1 : oldTag.CatLocalId, newTag == null ? -1 : newTag.CatLocalId, mDataType);
                }
            }
            catch (TNException ex)
            {
                FrmMsg.ShowNormal(ex.ShowMsg);
                return false;
            }
            return true;
        }

        private void timerAutoSave_Tick(object sender, EventArgs e)
        {
            // The timer ticks every 1000 ms and ticks outside edit mode are ignored. The counter
            // climbs until it equals AutoSaveInterval, and the tick after that saves, so a save
            // happens every AutoSaveInterval plus one ticks. Example: an interval of 60 saves on
            // the 61st tick after the last reset.
            if (!mEditState)
            {
                return;
            }

            if (mCurrentSecond < TNAppParam.UserSetting.AutoSaveInterval)
            {
                mCurrentSecond = mCurrentSecond + 1;
                return;
            }

            mCurrentSecond = 0;

            string strMsg = "";

            if (!SaveCurrentNote(ref strMsg))
            {
                // Paused while the message box is open so no further save is attempted, then set
                // back to the user setting.
                timerAutoSave.Enabled = false;

                FrmMsg.ShowNormal(strMsg);

                timerAutoSave.Enabled = TNAppParam.UserSetting.AutoSave;
            }
        }

        private bool tnUpDownTagControls_UpDownValueChanged(EUpDownType type)
        {
            // Up hides the tag row and UpDown shows it; any other value changes no visibility but
            // is still stored as the user's setting.
            if (type == EUpDownType.Up)
            {
                tagControls.Visible = false;
            }
            else if (type == EUpDownType.UpDown)
            {
                tagControls.Visible = true;
            }
            TNAppParam.UserSetting.UpDown = (int)type;
            return true;
        }

        private void txtTitle_TextChanged(object sender, EventArgs e)
        {
            HtmlChangeCallBack();
        }

        private void txtTitle_KeyUp(object sender, KeyEventArgs e)
        {
            // Ctrl+S in the title box saves; in read mode SaveCurrentNote returns true at once, so
            // nothing happens.
            if (e.KeyCode == Keys.S && e.Modifiers == Keys.Control)
            {
                SaveNoteByTip();
            }
        }

        private void timerReceiveSendTo_Tick(object sender, EventArgs e)
        {
            (sender as Timer).Enabled = false;

            // The timer turns itself off first, so each StartReceive call leads to exactly one
            // read.
            ReceiveSendToFile();
        }

        private void htmlEditor_TNEditorEvent(object sender, TNEditorEventArgs e)
        {
            // Dispatches editor events by type; EventTag carries the digest, URL, link or list
            // that the event refers to. Only AddAttFile is gated on edit mode here.
            if (e == null)
            {
                return;
            }
            switch (e.EventType)
            {
                case ETNEditorEventType.RenameAtt:
                    RenameAtt(e.EventTag as string);
	                break;
                case ETNEditorEventType.GetCSS:
                    // The editor passes a list to be filled with stylesheet paths; the user's own
                    // skin file, built from ContentCssFile and the user's local id, replaces the
                    // default path when it exists.
                    if (e.EventTag is List<string>)
                    {
                        string contentCssFile = "./themes/advanced/css/editor_content.css";
                        try
                        {
                            //背景换肤
                            string strFile = string.Format(TNAppParam.ContentCssFile, TNDataUser.S.UserLocalId);
                            if (File.Exists(strFile))
                            {
                                contentCssFile = strFile;
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                        (e.EventTag as List<string>).Add(contentCssFile);
                    }
                    break;
                case ETNEditorEventType.HtmlLoaded:
                    // Treated as a failed page load: the control drops into read mode and shows
                    // advice about upgrading the browser.
                    ExitEditState();
                    MessageBox.Show("笔记内容未能正常显示，如果您使用的是IE6浏览器，请尝试升级到IE8！", "轻笔记");
                    break;
                case ETNEditorEventType.AddAttFile:
                    if (mEditState)
                    {
                        AddAtt();
                    }
                    break;
                case ETNEditorEventType.AddAttImg:
                    AddImage();
                    break;
                case ETNEditorEventType.AttProperty:
                    ShowAttProperty(e.EventTag as string);
                    break;
                case ETNEditorEventType.ExportAllAtt:
                    DownLoadAllAtt();
                    break;
                case ETNEditorEventType.AttDownload:
                    DoubleClickAtt(e.EventTag as string, 1);
                    break;
                case ETNEditorEventType.NoteProperty:
                    ShowNoteProperty();
                    break;
                case ETNEditorEventType.SaveWebPage:
                    NoteSaveAs();
                    break;
                case ETNEditorEventType.AttDoubleClick:
                    DoubleClickAtt(e.EventTag as string);
                    break;
                case ETNEditorEventType.CopyLink:
                    string strCopyLink = e.EventTag as string;
                    if (!string.IsNullOrEmpty(strCopyLink))
                    {
                        try
                        {
                            Clipboard.SetText(strCopyLink, TextDataFormat.Text);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    break;
                case ETNEditorEventType.OpenUrl:
                    string strUrl = e.EventTag as string;
                    // Only web links are started; on a successful start the break skips the error
                    // message, while a rejected link or a failed start shows it.
                    if (!string.IsNullOrEmpty(strUrl) && IsWebLink(strUrl))
                    {
                        try
                        {
                            System.Diagnostics.Process.Start(strUrl);
                            break;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    FrmMsg.ShowNormal("您的链接格式有误,无法打开\r\n请在确认后重试!");
                    break;
                case ETNEditorEventType.OpenNoteLink:
                    string noteLink = e.EventTag as string;
                    OpenNoteLink(noteLink);
                    break;
                case ETNEditorEventType.CopyNoteLink:
                    CopyNoteLink();
                    break;
                case ETNEditorEventType.PasteClipboardContent:
                    // Same routing as Ctrl+V, but this path does not check edit mode.
                    PasteClipboardContent();
                    break;
                case ETNEditorEventType.PasteClipboardContentWithNonFormat:
                    PasteClipboardWithNonFormat();
                    break;
                case ETNEditorEventType.HtmlChange:
                    HtmlChangeCallBack();
                    break;

            }
        }

        private void TNNoteEditor_SizeChanged(object sender, EventArgs e)
        {
            // The editor recomputes its height on every size change of this control.
            htmlEditor.ResetHeight();
        }

        private void btnExpandCommon_Click(object sender, EventArgs e)
        {
            // The choice is stored in UpDownComment, which SetControlWithDataType reads on the
            // next project-note load.
            btnExpandCommon.Visible = false;
            pnlCommon.Visible = true;
            TNAppParam.UserSetting.UpDownComment = 1;
        }
        
        private void btnCloseCommon_Click(object sender, EventArgs e)
        {
            // Stores 0, so the next project-note load shows only the expand button.
            btnExpandCommon.Visible = true;
            pnlCommon.Visible = false;
            TNAppParam.UserSetting.UpDownComment = 0;
        }

        private void btnCommit_Click(object sender, EventArgs e)
        {
            // The trimmed comment must be 5 to 500 characters. A note without a server id is
            // reloaded to pick up an id assigned by sync, and commenting is refused if it is still
            // below 1. The comment carries the server note id as text in ExpandObject and is sent
            // as a background AddComment task; the button stays disabled until AddComment
            // re-enables it for result 0 or an unknown error.
            int length = txtComment.Text.Trim().Length;
            if (length < 5)
            {
                FrmMsg.ShowNormal("评论的内容应该在5-500个字符之间!");
                return;
            }
            if (length > 500)
            {
                FrmMsg.ShowNormal("评论的内容过长(5-500个字符),请酌情删减!");
                return;
            }

            if (mNote.NoteId < 1)
            {
                TNDataNote tempNote = new TNFactory().GetINote().GetCompleteNote(mNoteLocalId);
                mNote.NoteId = tempNote.NoteId;
                if (mNote.NoteId < 1)
                {
                    FrmMsg.ShowNormal("此笔记还未同步，不可以添加评论，请同步后重试!");
                    return;
                }
            }

            TNDataComment comment = null;

            comment = new TNDataComment();
            comment.Content = txtComment.Text.Trim().TrimStart(new [] { '\r', '\n' }).Trim();
            comment.NoteLocalId = mNoteLocalId;
            comment.Username = TNDataUser.S.Username;
            comment.UserId = TNDataUser.S.UserId;
            comment.ExpandObject = mNote.NoteId.ToString();

            TNTaskInfo task = new TNTaskInfo(ECmdType.AddComment, ECmdType.AddComment, mDataType, mNoteLocalId, -1, null, comment);
            btnCommit.Enabled = false;
            btnCommit.Enabled = false;
            TNSyncCenter.S.AddTaskAndBackgroudRun(task);
            TNAction.RunAction(ECmdType.ShowActionFrm, new object[] { "正在发表评论，请稍候!" });
        }

        private void filterTools_ActionFilterEvent(TNFilter filter)
        {
            // CanNot filters are ignored. Ctrl+F opens the editor search, Ctrl+S saves, Ctrl+T
            // inserts the current time and Ctrl+V runs the clipboard paste, the last two only in
            // edit mode; Alt+F4 closes the hosting form; Ctrl+Shift+V pastes plain text in edit
            // mode. Other registered keys reach no branch here.
            if (filter.Type == FilterType.CanNot)
            {
                return;
            }
            if (filter.KeysModifier == Keys.Control)
            {
                int temp = (int)filter.KeysFilter;
                switch (temp)
                {
                    case (int)Keys.F:
                        htmlEditor.InvokeScript("execMCECommand", "mceSearch");
                        break;
                    case (int)Keys.S:
                        SaveNoteByTip();
                        break;
                    case (int)Keys.T:
                        //插入当前时间
                        if (!mEditState)
                        {
                            break;
                        }
                        // Inserted as raw HTML; the formatted time holds only digits, date
                        // characters, a space and a colon, so nothing needs escaping.
                        string strTime = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm");
                        htmlEditor.InsertHtml(strTime);
                        break;
                    case (int)Keys.V:
                        if (!mEditState)
                        {
                            break;
                        }
                        PasteClipboardContent();
                        break;
                }
            }
            else if (filter.KeysModifier == Keys.Alt)
            {
                if (filter.KeysFilter == Keys.F4)
                {
                    //alt+F4关闭当前窗体
                    Form parent = FindForm();
                    // FindForm returns null when the control is not on a form, and then nothing is
                    // closed.
                    if (parent != null)
                    {
                        parent.Close();
                    }
                }
            }
            else if (filter.KeysModifier == (Keys.Shift | Keys.Control))
            {
                switch (filter.KeysFilter)
                {
                    //粘贴 仅仅是文本
                    case Keys.V:
                        if (!mEditState)
                        {
                            return;
                        }
                        PasteClipboardWithNonFormat();
                        break;
                }
            }
        }

        private void tsmShareNoteToGroup_Click(object sender, EventArgs e)
        {
            // The item reads copy-to-group for normal notes and collect-to-personal for project
            // notes, set in cmsShareNote_Opening; both raise CopyNoteEvent and leave the action to
            // its handler.
            if (CopyNoteEvent != null && mNote != null)
            {
                CopyNoteEvent(mNote.NoteLocalId, mDataType);
            }
        }

        private void tsmShareNoteToQZone_Click(object sender, EventArgs e)
        {
            // Targets 0 to 3 follow the order of the four external share items in the menu.
            ShareNoteWithJiathis(0);
        }

        private void tsmShareNoteToSWeibo_Click(object sender, EventArgs e)
        {
            ShareNoteWithJiathis(1);
        }

        private void tsmShareNoteToTWeibo_Click(object sender, EventArgs e)
        {
            ShareNoteWithJiathis(2);
        }

        private void tsmShareNoteToRenren_Click(object sender, EventArgs e)
        {
             ShareNoteWithJiathis(3);
           
        }

        private void tsmShareNoteToEmail_Click(object sender, EventArgs e)
        {
             ShareByEmail();
        }

        private void tsmShareNoteToPublic_Click(object sender, EventArgs e)
        {
            // Toggles the public state from the current Share value: 0 makes the note public, any
            // other value withdraws it; the note is saved through ValdeRixUtils.S either way.
            if (mNote.Share == 0)
            {
                ValdeRixUtils.S.ShareNoteToPublic(mNote);

                ValdeRixUtils.S.SaveNote(mNote,mDataType);
            }
            else
            {
                ValdeRixUtils.S.ShareNoteToUnPublic(mNote);

                ValdeRixUtils.S.SaveNote(mNote, mDataType);
            }
        }

        private void cmsShareNote_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Adjusts the menu each time it opens. Project notes show only the relabelled copy
            // item and the email item; the four external targets and the public toggle are hidden.
            // For normal notes the public item offers to make the note public when Share is 0 and
            // to cancel it otherwise.
            if (mDataType == ETNDataType.Normal)
            {
                tsmShareNoteToGroup.Text = "将笔记复制到群组";
            }
            else
            {
                tsmShareNoteToGroup.Text = "收藏到个人";
            }


            bool state = mDataType == ETNDataType.Normal;

            tsmShareNoteToQZone.Visible = state;
            tsmShareNoteToRenren.Visible = state;
            tsmShareNoteToSWeibo.Visible = state;
            tsmShareNoteToTWeibo.Visible = state;
            tsmShareNoteToPublic.Visible = state;

            if (state)
            {
                tsmShareNoteToPublic.Text = mNote.Share == 0 ? "设置此笔记为公开" : "取消公开";
            }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
        }

    }
}
