/*
 * Coordinates the note client's open notes from one shared instance, reached through S, which
 * holds the tab control and the label strip that host tabbed notes. It also finds stand-alone
 * FrmNoteEditor windows through Application.OpenForms. Most open, refresh and close operations
 * look at the tabs first and the windows second, so every open copy of a note reacts to sync, tag,
 * category, attachment and delete changes. Editor events are re-raised through this object's own
 * events, and label-strip commands arrive in mLabelControl_LabelEvents. Static helpers share
 * notes, copy links and queue work on TNSyncCenter.S. The label control made in the constructor
 * has no LabelEvents handler, so label commands are only handled after SetLabelControl is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Framework;
using ZenvaNia.Db;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Res;
using ZenvaNia.Sync;
using System.Web;
using System.Diagnostics;

namespace ZenvaNia.Client
{
    public class ValdeRixUtils
    {
        /// <summary>
        /// Holds the single instance once S has created it; it stays null until the first read of
        /// S.
        /// </summary>
        private static ValdeRixUtils m_AllEidtor = null;
        /// <summary>
        /// Private so that S is the only way to get an instance. Placeholder tab and label controls
        /// are created so the fields are never null, but the host is expected to replace them
        /// through SetTabControl and SetLabelControl.
        /// </summary>
        private ValdeRixUtils()
        {
            this.mTabControl = new TNTabControl();
            this.mLabelControl = new TNLabelControl();
        }
        /// <summary>
        /// Guards the creation of the singleton in S. It also serialises the methods that walk the
        /// tabs and Application.OpenForms, so two refresh or save passes cannot interleave.
        /// </summary>
        private static readonly object m_Lock = new object();
        /// <summary>
        /// Double-checked lazy creation: the first null test avoids taking the lock once the
        /// instance exists, and the second test inside the lock stops two threads that both saw
        /// null from each building an instance.
        /// </summary>
        public static ValdeRixUtils S
        {
            get
            {
                if (m_AllEidtor == null)
                {
                    lock (m_Lock)
                    {
                        if (m_AllEidtor == null)
                        {
                            m_AllEidtor = new ValdeRixUtils();
                        }
                    }
                }
                return m_AllEidtor;
            }
        }

        /////////////////////////////////////////////////
        /// <summary>
        /// Client 中FrmNoteEditor所在的应用程序线程
        /// 用于向 TNMain 发送通知
        /// </summary>
        public event SaveNoteHandler SaveNoteEvent;
        /// <summary>
        /// Raised with the moved notes and the source and target category local ids when an open
        /// editor changes a note's category.
        /// </summary>
        public event ChangeCategoryHandler ChangeCategoryEvent;
        /// <summary>
        /// Raised when an open editor adds a tag; the editor's own sender and arguments are passed
        /// through.
        /// </summary>
        public event EventHandler AddTagEvent;
        /// <summary>
        /// Argument二个参数分别为：两个  noteLocalId  dataType
        /// </summary>
        public event ZenvaNia.Common.Tools.Action<long, ETNDataType> CopyNoteEvent;
        /// <summary>
        /// Sender为打开Note的LocalId
        /// </summary>
        public event EventHandler ShowPageNotesEvent;
        /// <summary>
        /// Raised by AutoRemoveNote with Cancel already set to true. A handler must set Cancel to
        /// false for the page id chosen by the tab control to reach the label control; with no
        /// handler, or if Cancel is left as true, -1 is passed instead.
        /// </summary>
        public event EventHandler<System.ComponentModel.CancelEventArgs> SelectLabelEvent;
        /////////////////////////////////////////////////
        private TNTabControl mTabControl;
        /// <summary>
        /// Each call subscribes mLabelControl_LabelEvents to the new control's LabelEvents. This is
        /// the only place that handler is attached, so label commands only take effect through this
        /// method.
        /// </summary>
        public void SetLabelControl(TNLabelControl labelControl)
        {
            this.mLabelControl = labelControl;
            this.mLabelControl.LabelEvents += new ZenvaNia.Common.Tools.Action<ETNLabelControlEvents, long>(mLabelControl_LabelEvents);
        }
        private TNLabelControl mLabelControl;
        /// <summary>
        /// Replaces the tab control whose NoteLocalIdList and TabPages every tab-based method here
        /// reads.
        /// </summary>
        public void SetTabControl(TNTabControl tabControl)
        {
            this.mTabControl = tabControl;
        }
        /// <summary>
        /// 开单视图中调用TNLabelControl.ClearSelect()导致不能全选
        /// </summary>
        public void ClearSelectLabel()
        {
            // Delegates to the current label control. With the constructor's placeholder, this
            // acts on a control the UI never shows.
            this.mLabelControl.ClearSelect();
        }
        /// <summary>
        /// 显示新笔记，检查笔记是否已打开
        /// </summary>
        /// <param name="noteLocalId"></param>
        /// <returns></returns>
        public void ShowNote(long noteLocalId, bool editState, int type = 0,
            int flagReceiveSendto = 0)
        {
            // 检查笔记是否已打开
            lock (m_Lock)
            {
                // The reuse check runs only when flagReceiveSendto is 0. With any other value a
                // new tab or window is always created, even if the note is already open.
                if (flagReceiveSendto == 0)
                {
                    // A note already open in a tab is brought forward instead of being opened
                    // again: the page-notes listeners are told, then the label and the tab are
                    // selected.
                    if (this.mTabControl.NoteLocalIdList.Contains(noteLocalId))
                    {
                        this.ShowPageNotesEvent.Invoke(noteLocalId, EventArgs.Empty);
                        this.mLabelControl.SelectTNLabel(noteLocalId);
                        this.mTabControl.SelectTNTab(noteLocalId);
                        return;
                    }
                    Form form = null;
                    // Next, the method looks for a stand-alone editor window for the same note. It
                    // is made visible, restored if minimised and activated, and nothing new is
                    // opened.
                    for (int i = 0; i < Application.OpenForms.Count; i++)
                    {
                        form = Application.OpenForms[i];
                        // Forms that are closing or already closed are skipped, so a window that
                        // is going away is never revived.
                        if (form.Disposing || form.IsDisposed) { continue; }
                        if (form is FrmNoteEditor && (form as FrmNoteEditor).NoteLocalId == noteLocalId)
                        {
                            if (!form.Visible) { form.Visible = true; }
                            if (form.WindowState == FormWindowState.Minimized) { form.WindowState = FormWindowState.Normal; }
                            form.Activate();
                            form.Focus();
                            return;
                        }
                    }
                }
            }
            // type 0 opens the note as a tab, type 1 opens it as its own FrmNoteEditor window, and
            // any other value opens nothing.
            if (type == 0)
            {
                TNTabPage page = new TNTabPage(noteLocalId, editState);
                this.RegisterEditor(page);
                // RegisterEditor runs before LoadData so events raised while loading are already
                // forwarded. The page is added to the tab control and the label strip only if the
                // load succeeds; otherwise a not-found message is shown and the page is never
                // shown.
                if (page.LoadData(0))
                {
                    this.ShowPageNotesEvent.Invoke(noteLocalId, EventArgs.Empty);

                    this.mTabControl.AddTNTab(page);
                    this.mLabelControl.AddTNLabel(noteLocalId, page.Title);
                    // A flagReceiveSendto of 1 means the note was opened to receive content, so
                    // receiving starts only after the page is loaded and added.
                    if (flagReceiveSendto == 1)
                    {
                        page.StartReceive();
                    }
                }
                else
                {
                    FrmMsg.ShowNormal("未找到该笔记!");
                }
            }
            else if (type == 1)
            {
                // The window path mirrors the tab path: the events are wired first, and the window
                // is shown only when LoadData(0) succeeds.
                FrmNoteEditor editor = new FrmNoteEditor(noteLocalId, editState);
                this.RegisterEditor(editor);
                if (editor.LoadData(0))
                {
                    editor.Show();
                    if (flagReceiveSendto == 1)
                    {
                        editor.StartReceive();
                    }
                }
                else
                {
                    FrmMsg.ShowNormal("未找到该笔记!");
                }
            }
        }
        /// <summary>
        /// 根据上次笔记打开列表，显示笔记
        /// </summary>
        /// <param name="noteLocalId"></param>
        public void ShowLastOpen(long noteLocalId)
        {
            // Restores one tab from the saved last-open list as a read-only page. It loads with
            // LoadData(1) instead of 0 and shows no message on failure, so a note that no longer
            // loads is skipped without a message. The label is added through AddLastOpenTNLabel.
            TNTabPage page = new TNTabPage(noteLocalId, false);
            this.RegisterEditor(page);
            if (page.LoadData(1))
            {
                this.mTabControl.AddTNTab(page);
                this.mLabelControl.AddLastOpenTNLabel(noteLocalId, page.Title);
            }
        }

        /// <summary>
        /// 根据上次笔记打开列表，显示笔记完成
        /// </summary>
        public void ShowLastOpenOver()
        {
            // Called once after all the last-open notes have been restored through ShowLastOpen,
            // so the label strip can finish its batch.
            this.mLabelControl.AddLastOpenOver();
        }
        /// <summary>
        /// 调用TNMain.Utils.UpdateNote(note, dataType);负责保存笔记
        /// </summary>
        /// <param name="note"></param>
        /// <param name="dataType"></param>
        public void SaveNote(TNDataNote note, ETNDataType dataType)
        {
            // Saves nothing itself: it only raises SaveNoteEvent, and with no subscriber the call
            // does nothing.
            if (this.SaveNoteEvent != null)
            {
                this.SaveNoteEvent.Invoke(note, dataType);
            }
        }

        /// <summary>
        /// 复制笔记，收藏笔记
        /// </summary>
        /// <param name="noteLocalId"></param>
        /// <param name="catNew"></param>
        /// <returns></returns>
        public bool CopyNote(long noteLocalId, TNDataCategory catNew)
        {
            // Copies a note into catNew. A category that belongs to a project makes a project
            // copy; otherwise the note is collected as a personal note. The result is true only
            // when the new note is stored and queued for upload.
            if (catNew == null) { return false; }
            long projectLocalId = 0;
            // The project id decides the rest. For example, a category whose Project has
            // ProjectLocalId 5 gives the copy wording in messages, AllowComment 1, data type
            // Project and a task that carries 5; a category with no Project gives 0, the collect
            // wording, AllowComment 0 and data type Note.
            projectLocalId = catNew.Project == null ? 0 : catNew.Project.ProjectLocalId;

            TNFactory factory = new TNFactory();
            TNDataNote noteSrc = factory.GetINote().GetCompleteNote(noteLocalId);
            // A UserLocalId below 1 is treated as a note that was not found.
            if (noteSrc.UserLocalId < 1)
            {
                FrmMsg.ShowNormal("未找到此笔记!");
                return false;
            }
            // A note whose body has not yet been downloaded cannot be copied, because its Content
            // would not be filled.
            if (noteSrc.NeedDownloadContent == 1)
            {
                FrmMsg.ShowNormal(string.Format("尚未获取笔记内容，请同步后再进行{0}",
                                                projectLocalId > 0 ? "复制" : "收藏"));
                return false;
            }
            // 验证附件
            if (noteSrc.NoteAttList.Count > 0)
            {
                // Any attachment with UploadFlag 1 that is not in the trash blocks the copy; the
                // message asks the user to download every attachment first.
                TNDataAttachment att = noteSrc.NoteAttList.Find(
                    delegate(TNDataAttachment t)
                    {
                        if (t.UploadFlag == 1 && t.Trash == 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    });
                if (att != null)
                {
                    FrmMsg.ShowNormal(string.Format("请下载完所有附件再进行{0}",
                                                projectLocalId > 0 ? "复制" : "收藏"));
                    return false;
                }
            }

            // The new note takes the content, digest, source fields and title from the source
            // note. It always has NeedDownloadContent 0, because the content is copied locally.
            TNDataNote noteNew = new TNDataNote(true);
            noteNew.BelongCat = catNew;
            noteNew.Content = noteSrc.Content;
            noteNew.ContentDigest = noteSrc.ContentDigest;
            noteNew.SourceShowText = noteSrc.SourceShowText;
            noteNew.SourceHyperLink = noteSrc.SourceHyperLink;
            noteNew.Source = noteSrc.Source;
            noteNew.NeedDownloadContent = 0;
            noteNew.ProjectLocalId = projectLocalId;
            noteNew.AllowComment = projectLocalId > 0 ? 1 : 0;
            noteNew.Title = noteSrc.Title;
            // The note row is added before its attachments, so each attachment can be tied to
            // noteNew. Any exception from either step shows a failure message and returns false,
            // so the category count and the upload task below are skipped.
            try
            {
                // 笔记
                factory.GetINote().AddNote(noteNew);
                // 附件
                foreach (TNDataAttachment att in noteSrc.NoteAttList)
                {
                    TNFactory.AddAttachment(att, noteNew);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                FrmMsg.ShowNormal("生成笔记副本失败!");
                return false;
            }
            // The target category's note count is raised by one only after the copy succeeds.
            TNDataUser.S.AddCatNum(ref catNew, 1, true);
            FrmMsg.ShowNormal(string.Format("笔记{0}成功!", projectLocalId > 0 ? "复制" : "收藏"));
            // The new note is queued for upload with -1 as the server note id, because it has no
            // server id yet.
            ETNDataType dataType = projectLocalId > 0 ? ETNDataType.Project : ETNDataType.Note;
            TNTaskInfo task = new TNTaskInfo(ECmdType.SendNoteToServer,
                                             ECmdType.SendNoteToServer,
                                             dataType,
                                             noteNew.NoteLocalId, -1, null,
                                             projectLocalId);
            TNSyncCenter.S.AddTaskAndBackgroudRun(task);
            return true;
        }
        public bool CopyNote(long noteLocalId)
        {
            // Lets the user pick the target category in a modal dialog. Any result other than OK
            // returns false without copying.
            using (FrmSelectedCat frm = new FrmSelectedCat())
            {
                if (DialogResult.OK != frm.ShowDialog()) { return false; }
                return this.CopyNote(noteLocalId, frm.SelectedCat);
            }
        }

        /// <summary>
        /// 根据具体情况添加笔记相关同步任务
        /// </summary>
        /// <param name="note"></param>
        public static void AsyncTask(TNDataNote note)
        {
            // Decides which download tasks a note needs when it is opened or viewed. For a null
            // note, nothing is queued.
            if (note == null) { return; }
            // Under the new data path, a note whose content still has to be downloaded is left
            // alone while TNSyncCenter.S cannot sync.
            if (TNDataUser.S.NewDataPathFlag == 1)
            {
                if (note.NeedDownloadContent == 1 && !TNSyncCenter.S.CanSync()) { return; }
            }
            bool state = false;
            // A project note with no pending local changes and an unread flag greater than 0 gets
            // two tasks: one fetches the note by id, and one fetches its content and comments.
            // Setting state stops the single fetch below from being queued a second time.
            if (note.ProjectLocalId > 0 && note.State == ESyncState.Nothing)
            {
                TNFactory factory = new TNFactory();
                int flag = factory.GetINote().NoteIsUnRead(note.NoteId, TNDataUser.S.UserLocalId);
                if (flag > 0)
                {
                    state = true;
                    TNTaskInfo task = null;
                    task = new TNTaskInfo(ECmdType.GetNoteFromServerById,
                                              ECmdType.GetNoteFromServerById,
                                              ETNDataType.Project,
                                              note.NoteLocalId,
                                              note.NoteId, null, null);
                    TNSyncCenter.S.AddTaskAndBackgroudRun(task);

                    task = new TNTaskInfo(ECmdType.GetNoteContentCommentFromServer,
                                              ECmdType.GetNoteContentCommentFromServer,
                                              ETNDataType.Project,
                                              note.NoteLocalId,
                                              note.NoteId, null, null);
                    TNSyncCenter.S.AddTaskAndBackgroudRun(task);
                }
            }
            // Any other note that still needs its content gets one fetch by id. For example, a
            // personal note with ProjectLocalId 0 gets data type Note, and a note with
            // ProjectLocalId 3 gets data type Project.
            if (note.NeedDownloadContent == 1 && !state)
            {
                TNTaskInfo task = new TNTaskInfo(
                    ECmdType.GetNoteFromServerById,
                    ECmdType.GetNoteFromServerById,
                    note.ProjectLocalId <= 0 ? ETNDataType.Note : ETNDataType.Project,
                    note.NoteLocalId, note.NoteId, null, null);
                TNSyncCenter.S.AddTaskAndBackgroudRun(task);
            }
            return;
        }
        public static void GetBinding()
        {
            // Queues a user-binding task that carries no note data and runs in the background.
            TNTaskInfo task = new TNTaskInfo(
                ECmdType.Userbinding,
                ECmdType.Userbinding);
            TNSyncCenter.S.AddTaskAndBackgroudRun(task);
        }

        public static void ShowNoteProperty(TNDataNote note)
        {
            if (note == null) { return; }
            // Shows the note's properties in a modal dialog. A null note shows nothing.
            using (FrmNoteProperty frm = new FrmNoteProperty())
            {
                frm.Note = note;
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// 复制笔记链接
        /// </summary>
        /// <param name="note"></param>
        public static void CopyNoteLink(TNDataNote note)
        {
            if (note == null) { return; }
            long noteId = note.NoteId;
            long noteLocalId = note.NoteLocalId;
            // Takes the two ids from the note and continues in the overload below.
            CopyNoteLink(noteLocalId, noteId);
        }

        public static void CopyNoteLink(long noteLocalId, long noteId)
        {
            TNDataNote note = null;
            // Without a server id (below 1), the method tries the local store for one. Only
            // TNException is caught and written to the console; on any failure noteId stays below
            // 1.
            if (noteId < 1)
            {
                try
                {
                    TNFactory factory = new TNFactory();
                    note = factory.GetINote().GetCompleteNote(noteLocalId);
                    if (note != null) { noteId = note.NoteId; }
                }
                catch (TNException e)
                {
                    Console.WriteLine(e.ShowMsg);
                }
            }
            // A note that still has no server id cannot have a link. The user is told, and an
            // upload task is queued with the note's project id, or 0 for a personal note, so a
            // server id can exist by the next attempt. Nothing is copied this time.
            if (noteId < 1)
            {
                FrmMsg.ShowNormal("笔记未同步，还未生成链接!");
                long projectLocalId = 0;
                if (note != null && note.ProjectLocalId > 0)
                {
                    projectLocalId = note.ProjectLocalId;
                }
                ETNDataType dataType = projectLocalId == 0 ?
                                  ETNDataType.Note : ETNDataType.Project;

                TNTaskInfo task = new TNTaskInfo(ECmdType.SendNoteToServer,
                                                 ECmdType.SendNoteToServer,
                                                 dataType,
                                                 noteLocalId, -1, null,
                                                 projectLocalId);
                TNSyncCenter.S.AddTaskAndBackgroudRun(task);
                return;
            }
            try
            {
                // The link is the note path followed by the EHash17 form of the server id, placed
                // on the clipboard as plain text. Any exception here is swallowed, so neither the
                // success message nor an error is shown.
                string url = string.Format("http://www.notes.example/showNote/{0}", new TNUtils().EHash17(noteId));
                Clipboard.SetText(url, TextDataFormat.Text);
                FrmMsg.ShowNormal("笔记链接复制成功!");
            }
            catch (Exception)
            { }
        }

        /// <param name="boDelFiel"></param>
        /// <returns></returns>
        public bool ExitZenvaNia(bool boDelFiel = true)
        {
            // Shuts the application down after saving. If any open tab or window fails to save,
            // the exit stops, the save's reason is shown, and the result is false.
            string msg = "";
            if (!this.SaveNote(ref msg))
            {
                FrmMsg.ShowNormal(string.Format("{0}\r\n轻笔记停止退出！", msg));
                return false;
            }
            // The open-tab list is put into UserSetting.LastOpenNoteList before WriteUserSetting
            // is called, so the list is set by the time the settings are written.
            this.SaveLastOpenNoteList();
            TNAppParam.UserSetting.WriteUserSetting(TNDataUser.S.Username);
            new TNUtils().WriteLog("轻笔记 正常退出!");
            //程序退出前需要修改用户登录信息
            TNAppParam.UserLogins.ChangeTNUserLogin(false);
            // boDelFiel chooses whether TNSyncCenter.S starts its background file deletion before
            // the exit.
            if (boDelFiel)
            {
                TNSyncCenter.S.BackgroundDelFile();
            }

            // Application.Exit is called last, after settings, log and login state are written;
            // true is returned only on this path.
            Application.Exit();
            return true;
        }

        public void LogoutZenvaNia(bool flagMustLogout = false)
        {
            // Without flagMustLogout, an active sync makes the user confirm, and the default
            // button is No.
            if (!flagMustLogout)
            {
                if (TNDataSync.S.IsSyncing)
                {
                    DialogResult rs = FrmMsg.ShowYesNo("正在同步笔记,您是否要立即注销?", EFocusButton.No);
                    if (rs != DialogResult.Yes) { return; }
                }
            }
            string msg = "";
            // A failed save normally cancels the logout with the save's reason. With
            // flagMustLogout the logout continues anyway.
            if (!this.SaveNote(ref msg))
            {
                if (!flagMustLogout)
                {
                    FrmMsg.ShowNormal(string.Format("{0}\r\n应用程序停止注销!", msg));
                    return;
                }
            }
            // The logout flag is written to the login records, and the Login2.tn file under the
            // config path is deleted.
            TNAppParam.UserLogins.Logout = true;
            TNLoginTools.WriteUserLogins();
            new TNFileTools().DelFile(string.Format("{0}{1}", TNAppParam.ConfigFilePath, "Login2.tn"));
            this.SaveLastOpenNoteList();
            TNAppParam.UserSetting.WriteUserSetting(TNDataUser.S.Username);
            new TNUtils().WriteLog("轻笔记 注销!");
            if (TNMain.Wait != null)
            {
                TNMain.Wait.Close();
            }
            // Exit followed by Restart starts a fresh instance of the application after this one
            // ends.
            Application.Exit();
            Application.Restart();
        }
        public void SaveLastOpenNoteList()
        {
            // Serialises the tab control's list of open note local ids into the user settings;
            // stand-alone windows are not part of it.
            List<long> intList = this.mTabControl.NoteLocalIdList;
            TNAppParam.UserSetting.LastOpenNoteList = TNDataConverter.SerializeToString(intList);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public static void ChangePwd()
        {
            // Opens the password dialog modally and disposes it when the dialog closes.
            using (FrmChangePwd frm = new FrmChangePwd())
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// 修改邮箱
        /// </summary>
        public static void ChangeEmail()
        {
            using (FrmChangeEmail frm = new FrmChangeEmail())
            {
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// 验证邮箱
        /// </summary>
        public static void CheckEmail()
        {
            // With no email on file, the change-email dialog opens instead of sending a
            // verification.
            if (string.IsNullOrEmpty(TNDataUser.S.UserEmail))
            {
                ChangeEmail();
                return;
            }
            // Automatic sync is paused while the verification request runs. If a sync is already
            // in progress, both settings are restored at once and only the R.Word[59] message is
            // shown.
            TNDataSync.S.CanSync = false;
            TNSyncCenter.S.SetTimerEnableToSync(false);
            if (TNDataSync.S.IsSyncing)
            {
                TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
                TNDataSync.S.CanSync = true;
                FrmMsg.ShowNormal(R.Word[59]);
                return;
            }
            TNDataUser user = new TNDataUser();
            user.Username = TNDataUser.S.Username;
            user.Password = TNDataUser.S.Password;
            user.UserEmail = TNDataUser.S.UserEmail;
            string msg = "";
            int result = -1;
            // The check-email action runs synchronously through TNAction.RunAction instead of the
            // background queue.
            TNTaskInfo task = new TNTaskInfo(ECmdType.CheckEmail, ECmdType.None, user);
            TNAction action = TNAction.RunAction(ECmdType.CheckEmail, task);
            // Sync is re-enabled right after the action, and the timer goes back to the user's
            // AutoSync setting, whatever the result.
            TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
            TNDataSync.S.CanSync = true;
            // The result is read only when there are exactly two outputs: a numeric code and a
            // message. With any other count the code stays -1 and a generic failure is reported.
            if (action.Outputs.Count == 2)
            {
                int.TryParse(action.Outputs[0].ToString().Trim(), out result);
                msg = action.Outputs[1] as string;
            }
            // A code of 0 reports that the verification mail was sent to the stored address. A
            // nonzero code shows the server message without its leading "$" when it has one,
            // otherwise the generic failure text. For example, the outputs "1" and "$xyz" show
            // "xyz".
            if (result != 0)
            {
                if (msg != null && msg.StartsWith("$"))
                {
                    msg = msg.Substring(1);
                }
                else
                {
                    msg = "验证邮箱失败!";
                }
            }
            else
            {
                msg = string.Format("验证邮箱已发送至[ {0} ],请您登录邮箱进行验证!", user.UserEmail);
            }
            FrmMsg.ShowNormal(msg);
        }
        /// <summary>
        /// 显示用户信息
        /// </summary>
        public static void ShowUserInfo()
        {
            using (FrmUserInfo frm = new FrmUserInfo(TNDataUser.S))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// 登录网页版轻笔记
        /// </summary>
        public static void LoginWeb(string urlRedir)
        {
            // HttpLogin must return exactly 1. Any other result shows a network error and opens no
            // page.
            int result = TNSyncCenter.S.HttpLogin();
            if (result != 1)
            {
                FrmMsg.ShowNormal("登陆轻笔记网页版失败!\r\n请检查网络连接是否正常!");
                return;
            }
            string token = TNDataToken.S.AccessToken;
            // The token is read first, and only then is the token marked as timed out.
            TNDataToken.S.IsTimeout = true;
            string url = string.Format("{0}/open/jump?token={1}&redir={2}", TNAppParam.BaseUrl, token, urlRedir);
            try
            {
                // Process.Start opens the built jump address with the system's default handler.
                // Any exception is ignored.
                Process.Start(url);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 分享到邮箱
        /// </summary>
        /// <param name="noteLocalId"></param>
        public void ShareNoteToEmail(long noteLocalId)
        {
            // Nothing happens, and no message is shown, while TNSyncCenter.S reports that it
            // cannot sync.
            if (!TNSyncCenter.S.CanSync())
            {
                return;
            }
            // An EmailVerify of -1 blocks sharing and points the user to the verify-email menu
            // item.
            if (TNDataUser.S.EmailVerify == -1)
            {
                FrmMsg.ShowNormal("您的邮箱尚未验证，请在菜单的系统选项中点击“验证邮箱”进行验证!");
                return;
            }
            Form form = null;
            // Only one share-by-email window is kept. An existing open one is brought forward as
            // it is, and noteLocalId is used only when a new window is created.
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                form = Application.OpenForms[i];
                if (form.Disposing || form.IsDisposed) { continue; }
                if (form is FrmShareEmail)
                {
                    form.Visible = true;
                    if (form.WindowState == FormWindowState.Minimized) { form.WindowState = FormWindowState.Normal; }
                    form.Activate();
                    form.Focus();
                    return;
                }
            }
            FrmShareEmail frmShareEmail = new FrmShareEmail(noteLocalId);
            frmShareEmail.Show();
        }

        /// <summary>
        /// 分享到社区
        /// </summary>
        /// <param name="noteLocalId"></param>
        /// <param name="type"></param>
        public bool ShareNote(long noteLocalId, int type, string pwd = "")
        {
            // Shares a note to the target picked by type. If the note still has to reach the
            // server, the share runs later through a background task; otherwise
            // ShareNoteTaskFinsih runs at once. A true result means the share was started, not
            // that it finished.
            TNFactory factory = new TNFactory();
            TNDataNote note = factory.GetINote().GetCompleteNote(noteLocalId);
            // Each of these checks shows its own message: the note is not found, it is in the
            // trash (Trash 2), or its content is not downloaded.
            if (note.UserLocalId < 1)
            {
                FrmMsg.ShowNormal("未找到该笔记!");
                return false;
            }
            if (note.Trash == 2)
            {
                FrmMsg.ShowNormal("回收站中的笔记不可以被分享!");
                return false;
            }
            if (note.NeedDownloadContent == 1)
            {
                FrmMsg.ShowNormal("笔记内容还未下载，此笔记不可以被分享!");
                return false;
            }
            // A note that is not yet public is made public only after the user confirms. The flag
            // and the password are written locally, and the note is marked Update so it goes
            // through the upload path below.
            if (note.Share == 0)
            {
                DialogResult dr = FrmMsg.ShowYesNo("分享笔记后此笔记将处于公开状态!是否继续？");
                if (dr != DialogResult.Yes) { return false; }
                factory.GetINote().UpdateNoteShare(noteLocalId, 1, pwd);
                note.Share = 1;
                note.State = ESyncState.Update;
            }
            if (note.State == ESyncState.Update)
            {
                string msg = "正在为分享笔记准备数据,请稍候!";
                TNAction.RunAction(ECmdType.MsgUPLoginDialog, msg);
                ETNDataType type1 = ETNDataType.Note;
                if (note.ProjectLocalId > 0)
                {
                    type1 = ETNDataType.Project;
                }
                // A Trick
                ECmdType cmd = (ECmdType)(type + 1102);
                TNTaskInfo task = new TNTaskInfo(cmd, cmd, type1, noteLocalId, -1, null, note.ProjectLocalId);
                TNSyncCenter.S.AddTaskAndBackgroudRun(task);
            }
            else
            {
                ShareNoteTaskFinsih(note, type);
            }
            // Also reached after a task is queued, so true does not mean the share page has opened
            // yet.
            return true;
        }
        public void ShareNoteTaskFinsih(TNDataNote note, int type)
        {
            // A negative server id means no public link can be built, so the share fails with a
            // message.
            if (note.NoteId < 0)
            {
                FrmMsg.ShowNormal("未能生成笔记链接，分享笔记失败！");
                return;
            }
            // Trashed notes and notes whose content is not downloaded end here silently, with no
            // message.
            if (note.Trash == 2 || note.NeedDownloadContent == 1) { return; }
            string temp = note.Content;
            TNDataAttachment attNote = null;
            if (temp == null) { temp = ""; }
            // The text is the note's content with HTML removed, where a null content counts as
            // empty. Text longer than 120 characters is cut down through GetWeiboContent to a 120
            // limit; for example, 300 characters of text are passed in and shortened.
            temp = TNUtils.ReplaceHTML(temp, true);
            if (temp.Length > 120)
            {
                temp = new TNUtils().GetWeiboContent(temp, 120);
            }
            if (note.NoteAttList.Count > 0)
            {
                // The picture is the first attachment with UploadFlag 0 that is an image; with
                // none, no picture parameter is sent.
                attNote = note.NoteAttList.Find(
                    delegate(TNDataAttachment att) { return (att.UploadFlag == 0 && att.IsImage); });
            }
            string url = string.Format("http://www.notes.example/note/{0}",
                                           new TNUtils().EHash17(note.NoteId));
            string title = "";
            string content1 = "";
            string img = "";
            // Types 1 and 2 carry the text as the title and send no summary. Every other type uses
            // the note title as the title and the text as the summary.
            if (type == 1 || type == 2)
            {
                title = temp;
            }
            else
            {
                title = note.Title;
                content1 = temp;
            }
            if (attNote != null)
            {
                img = string.Format("http://www.notes.example/attachment/{0}", attNote.AttId);
            }
            ShareNoteWithJiathis(type, url, title, content1, img);
        }

        /// <summary>
        /// 公开或取消公开
        /// </summary>
        /// <param name="view"></param>
        public void ShareNoteToPublicOrUnPublic(TNListView view)
        {
            // Acts on the list view's last selected item, and only when that item's Tag is a
            // TNDataNote.
            TNListViewItem item = view.LastSelected as TNListViewItem;
            if (item == null || !(item.Tag is TNDataNote)) { return; }
            int shareFlag = (item.Tag as TNDataNote).Share;
            if (shareFlag == 0)
            {
                // The current Share flag picks the direction: 0 makes the note public, and any
                // other value makes it private. The list item is redrawn only when the change was
                // confirmed.
                if (S.ShareNoteToPublic(item.Tag as TNDataNote))
                {
                    item.UpdateContent(item.Tag as TNDataNote);
                }
            }
            else
            {
                if (S.ShareNoteToUnPublic(item.Tag as TNDataNote))
                {
                    item.UpdateContent(item.Tag as TNDataNote);
                }
            }
        }
        /// <summary>
        /// 公开笔记
        /// </summary>
        /// <param name="note"></param>
        public bool ShareNoteToPublic(TNDataNote note)
        {
            if (note == null) { return false; }
            using (TNShareNote shareNote = new TNShareNote())
            {
                // The confirm dialog hosts a TNShareNote control, and default focus is on No.
                DialogResult dr = FrmMsgEx.ShowYesNo(shareNote, new Size(456, 102),
                    delegate(CancelEventArgs cancelEvent)
                    {
                        // The validation delegate keeps the dialog open when the password box is
                        // checked but empty, so a protected share always has a password.
                        if (shareNote.Checked && string.IsNullOrEmpty(shareNote.Password))
                        {
                            FrmMsg.ShowNormal("请输入公开密码");
                            cancelEvent.Cancel = true;
                        }
                    }, EFocusButton.No);
                if (dr != DialogResult.Yes) { return false; }
                // A non-empty password is stored as its MD5 string, and an empty one is stored as
                // an empty string. This happens before the control is disposed, because its
                // Password is read here.
                if (!string.IsNullOrEmpty(shareNote.Password))
                {
                    note.SharePassword = TNDataConverter.GetMD5String(shareNote.Password);
                }
                else
                {
                    note.SharePassword = "";
                }
            }
            // The share runs after the dialog has been disposed, using the hash already stored on
            // the note. true is returned even when SetShare stops early because sync is
            // unavailable.
            SetShare(note, 1, note.SharePassword);
            return true;
        }
        /// <summary>
        /// 取消公开笔记
        /// </summary>
        /// <param name="note"></param>
        public bool ShareNoteToUnPublic(TNDataNote note)
        {
            if (note == null) { return false; }
            // Making a note private also clears its share password before the change is stored.
            DialogResult dr = FrmMsg.ShowYesNo("取消公开后其他人将无法浏览此笔记!是否继续？");
            if (dr != DialogResult.Yes) { return false; }
            note.SharePassword = "";
            SetShare(note, 0, note.SharePassword);
            return true;
        }
        private void ShareNoteWithJiathis(int type, string url, string title, string summary, string pic)
        {
            // Builds a send address for the sharing service and opens it. The uid parameter is
            // always added, and the appkey only for the targets that have one.
            string uid = "&uid=YOUR_JIATHIS_UID";
            string webid = "";
            // 新浪key
            string key = "";
            // type 0 to 3 each select a different target id, and types 1 and 2 also add an appkey
            // parameter. Any other value leaves webid empty.
            switch (type)
            {
                case 0:
                    webid = "qzone";
                    break;
                case 1:
                    webid = "tsina";
                    key = "&appkey=YOUR_TSINA_APP_KEY";
                    break;
                case 2:
                    webid = "tqq";
                    key = "&appkey=YOUR_TQQ_APP_KEY";
                    break;
                case 3:
                    webid = "renren";
                    break;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("http://www.jiathis.com/send/?webid={0}{1}{2}", webid, uid, key);
            // Empty values add no parameter. url and pic are appended as they are, while title and
            // summary are URL-encoded because they hold free text.
            if (!string.IsNullOrEmpty(url))
            {
                sb.AppendFormat("&url={0}", url);
            }
            if (!string.IsNullOrEmpty(title))
            {
                sb.AppendFormat("&title={0}", HttpUtility.UrlEncode(title));
            }
            if (!string.IsNullOrEmpty(summary))
            {
                sb.AppendFormat("&summary={0}", HttpUtility.UrlEncode(summary));
            }
            if (!string.IsNullOrEmpty(pic))
            {
                sb.AppendFormat("&pic={0}", pic);
            }
            try
            {
                // Opens the built address with the default handler. A failure is only written to
                // the console.
                System.Diagnostics.Process.Start(sb.ToString());
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Stores a share change and queues it for upload. When TNSyncCenter.S cannot sync, nothing
        /// is changed: not the store, the note object or the queue.
        /// </summary>
        private static void SetShare(TNDataNote note, int share, string pwd)
        {
            // The store is updated first and the in-memory note second, and the note is marked
            // Update so later code sees a pending change.
            if (!TNSyncCenter.S.CanSync()) { return; }
            TNFactory factory = new TNFactory();
            factory.GetINote().UpdateNoteShare(note.NoteLocalId, share, pwd);
            note.Share = share;
            note.State = ESyncState.Update;
            ETNDataType type = ETNDataType.Note;
            if (note.ProjectLocalId > 0)
            {
                type = ETNDataType.Project;
            }
            TNTaskInfo task = new TNTaskInfo(ECmdType.SendNoteToServer,
                                             ECmdType.SendNoteToServer,
                                             type,
                                             note.NoteLocalId, -1, null,
                                             note.ProjectLocalId);
            TNSyncCenter.S.AddTaskAndBackgroudRun(task);
        }

        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 筛选器中事件
        /// </summary>
        /// <param name="events"></param>
        /// <param name="id"></param>
        private void mLabelControl_LabelEvents(ETNLabelControlEvents events, long id)
        {
            // Handles commands from the label strip; id is the note local id of the label
            // involved.
            switch (events)
            {
                // When the label strip clears its notes, the tab control's id list is rebuilt from
                // the label control's remaining List, so both keep the same set of ids.
                case ETNLabelControlEvents.ClearAllNotes:
                    this.mTabControl.NoteLocalIdList.Clear();
                    this.mTabControl.NoteLocalIdList.AddRange(this.mLabelControl.List);
                    break;
                case ETNLabelControlEvents.SendNoteToDesktop:
                    this.SendToDesktop(id);
                    break;
                case ETNLabelControlEvents.SyncSingle:
                    SyncSingleNote(id);
                    break;
                case ETNLabelControlEvents.CopyNoteLink:
                    CopyNoteLink(id, -1);
                    break;
                case ETNLabelControlEvents.CloseNote:
                    this.CloseNote(id);
                    break;
                case ETNLabelControlEvents.CloseOther:
                    // Every open tab and window is saved first. If any save fails, nothing is
                    // closed, so no unsaved note is lost.
                    string msg = "";
                    if (!this.SaveNote(ref msg)) { return; }      // 连同所有关闭
                    this.mLabelControl.CloseOther(id);
                    this.mTabControl.CloseOther(id);
                    break;
                case ETNLabelControlEvents.Save:
                    this.SaveNote(id);
                    break;
                case ETNLabelControlEvents.ShowNote:
                    this.SelectNote(id);
                    break;
                case ETNLabelControlEvents.NoteInNewWindow:
                    this.ShowNoteInNewWindow(id);
                    break;
            }
        }
        /// <summary>
        /// 发送到桌面
        /// </summary>
        /// <param name="id"></param>
        private void SendToDesktop(long id)
        {
            // The shortcut uses the page title, the note local id and the EHash17 form of the
            // user's server id. Nothing happens for a note with no open tab.
            TNTabPage page = this.mTabControl.GetTabPageById(id);
            if (page == null) { return; }
            TNShortcutTools.CreateShortcut(page.Title, id, new TNUtils().EHash17(TNDataUser.S.UserId));
        }

        /// <summary>
        /// 同步单条笔记
        /// </summary>
        /// <param name="id"></param>
        private void SyncSingleNote(long id)
        {
            // The tab must save first through SaveNoteByTip; a note with no tab, or a failed save,
            // is not synced.
            TNTabPage page = this.mTabControl.GetTabPageById(id);
            if (page == null || !page.SaveNoteByTip()) { return; }
            TNDataNote note = new TNFactory().GetINote().GetCompleteNote(id);
            if (note.UserLocalId < 1) { return; }
            long projectLocalId = 0;
            ETNDataType dataType = ETNDataType.Note;
            if (note.ProjectLocalId > 0)
            {
                projectLocalId = note.ProjectLocalId;
                dataType = ETNDataType.Project;
            }
            TNTaskInfo task = null;
            // A personal note is synced by local id only, with -1 and no project. A project note
            // also carries its server id and the project local id.
            if (dataType == ETNDataType.Note)
            {
                task = new TNTaskInfo(ECmdType.Sync,
                                      ECmdType.Sync,
                                      dataType,
                                      note.NoteLocalId, -1, null, null);
            }
            else
            {
                task = new TNTaskInfo(ECmdType.Sync,
                                      ECmdType.Sync,
                                      dataType,
                                      note.NoteLocalId, note.NoteId, null, projectLocalId);
            }
            if (task != null)
                TNSyncCenter.S.AddTaskAndBackgroudRun(task);
        }

        private void SaveNote(long id)
        {
            TNTabPage page = this.mTabControl.GetTabPageById(id);
            if (page == null) { return; }
            page.SaveNoteByTip();
        }
        /// <summary>
        /// ExitNote may refuse, for example when the user cancels, and then the tab stays open.
        /// </summary>
        private void CloseNote(long id)
        {
            TNTabPage page = this.mTabControl.GetTabPageById(id);
            if (page == null) { return; }
            if (!page.ExitNote()) { return; }
            long pageId = -1;
            // The label is removed first because it returns the page id that the tab control needs
            // for its own removal.
            this.mLabelControl.SelfRemove(id, out pageId);
            this.mTabControl.SelfRemove(page, pageId);
        }
        private void SelectNote(long id)
        {
            if (this.ShowPageNotesEvent != null)
            {
                this.ShowPageNotesEvent.Invoke(id, EventArgs.Empty);
            }
            this.mTabControl.SelectTNTab(id);
        }

        /// <summary>
        /// 在新窗口中打开
        /// </summary>
        /// <param name="id"></param>
        private void ShowNoteInNewWindow(long id)
        {
            TNTabPage page = this.mTabControl.GetTabPageById(id);
            // The edit state is read before ExitNote ends it, so the new window opens in the
            // same mode.
            bool flagEdit = page != null && page.EditState;
            // The tab is closed the same way as CloseNote before the note opens again as a window.
            // A refused ExitNote leaves everything unchanged.
            if (page == null || !page.ExitNote())
            {
                return;
            }
            long pageId = -1;
            this.mLabelControl.SelfRemove(id, out pageId);
            this.mTabControl.SelfRemove(page, pageId);
            // Reopens the note as a stand-alone window (type 1) in the edit state that was read
            // above.
            this.ShowNote(id, flagEdit, 1);
        }
        //////////////////////////////////////////////////////////////////////////
        private void RegisterEditor(FrmNoteEditor editor)
        {
            // Forwards a window editor's events through this object's events, so listeners
            // subscribed once on S hear from every editor. Each forwarder checks for listeners
            // except the one for CopyNoteEvent.
            editor.SaveNoteEvent += delegate(TNDataNote note, ETNDataType dataType)
            {
                if (this.SaveNoteEvent != null)
                {
                    this.SaveNoteEvent.Invoke(note, dataType);
                }
            };
            editor.CopyNoteEvent += delegate(long noteLocalId, ETNDataType dataType)
            {
                // 打开的Tab页面中有内容移动/复制
                this.CopyNoteEvent.Invoke(noteLocalId, dataType);
            };
            editor.ChangeCategoryEvent += delegate(List<TNDataNote> lsNote, long fromCatLocalId, long toCatLocalId,
                ETNDataType dataType)
            {
                // 打开的Tab页面中有内容移动/复制
                if (this.ChangeCategoryEvent != null)
                {
                    this.ChangeCategoryEvent.Invoke(lsNote, fromCatLocalId, toCatLocalId, dataType);
                }
            };
            editor.AddTagEvent += delegate(object sender, EventArgs e)
            {
                if (this.AddTagEvent != null)
                {
                    this.AddTagEvent(sender, e);
                }
            };
        }
        private void RegisterEditor(TNTabPage editor)
        {
            editor.SaveNoteEvent += delegate(TNDataNote note, ETNDataType dataType)
            {
                if (this.SaveNoteEvent != null)
                {
                    this.SaveNoteEvent.Invoke(note, dataType);
                }
            };
            editor.CopyNoteEvent += delegate(long noteLocalId, ETNDataType dataType)
            {
                // 打开的Tab页面中有内容移动/复制
                this.CopyNoteEvent.Invoke(noteLocalId, dataType);
            };
            editor.ChangeCategoryEvent += delegate(List<TNDataNote> lsNote, long fromCatLocalId, long toCatLocalId,
                ETNDataType dataType)
            {
                // 打开的Tab页面中有内容移动/复制
                if (this.ChangeCategoryEvent != null)
                {
                    this.ChangeCategoryEvent.Invoke(lsNote, fromCatLocalId, toCatLocalId, dataType);
                }
            };
            editor.AddTagEvent += delegate(object sender, EventArgs e)
            {
                if (this.AddTagEvent != null)
                {
                    this.AddTagEvent(sender, e);
                }
            };
            // Only tab pages raise this event; it keeps the matching label's text in step with
            // note changes, using the note and a type code.
            editor.SetNoteInfoEvent += delegate(TNDataNote note, int type)
            {
                this.mLabelControl.ChnageNoteInfo(note, type);
            };
        }

        /// <summary>
        /// 打开的笔记外放生变化时；比如：分类/清空所有笔记
        /// </summary>
        /// <param name="page"></param>
        private void AutoRemoveNote(TNTabPage page)
        {
            // Removes a tab whose note can no longer be shown. AutoRemove hands back a page id for
            // the label control to use.
            long pageId = -1;
            this.mTabControl.AutoRemove(page, out pageId);
            // Cancel starts as true, so unless a SelectLabelEvent handler sets it to false, -1 is
            // passed on in place of the page id.
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs(true);
            if (this.SelectLabelEvent != null)
            {
                this.SelectLabelEvent(null, e);
            }
            if (e.Cancel) { pageId = -1; }
            this.mLabelControl.AutoRemove(page.NoteLocalId, pageId);
        }
        public void RefreshUI(TNTaskInfo task, List<long> ls)
        {
            // Updates every open copy of a note after a sync task; ls holds the local ids that the
            // task changed.
            lock (m_Lock)
            {
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor)
                    {
                        // A window for a note outside ls is reloaded only when it is read-only,
                        // has the task's data type and the cache-list refresh flag is set. Because
                        // && stops early, LoadData runs only when all of these hold, and the
                        // window is closed only if that reload fails.
                        if (!ls.Contains((form as FrmNoteEditor).NoteLocalId))
                        {
                            if ((form as FrmNoteEditor).DataType == task.DataType &&
                                !(form as FrmNoteEditor).EditState &&
                                TNDataSync.S.UIInfo.IsRefreshCacheList &&
                                !(form as FrmNoteEditor).LoadData(0))
                            {
                                // Closing the form takes it out of Application.OpenForms, so
                                // stepping i back makes the next pass read the form that moved
                                // into slot i.
                                form.Close(); i--;
                            }
                        }
                        else if (!(form as FrmNoteEditor).RefreshNote())
                        {
                            form.Close(); i--;
                        }
                    }
                }
                TNTabPage page = null;
                // Tabs follow the same rules as windows. A tab that cannot be reloaded or
                // refreshed is removed through AutoRemoveNote, and i is stepped back so the tab
                // after it is not skipped.
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    if (page == null) { continue; }
                    if (!ls.Contains(page.NoteLocalId))
                    {
                        if (page.DataType == task.DataType && !page.EditState
                            && TNDataSync.S.UIInfo.IsRefreshCacheList &&
                            !page.LoadData(0))
                        {
                            this.AutoRemoveNote(page); i--;
                        }
                    }
                    else if (!page.RefreshNote())
                    {
                        this.AutoRemoveNote(page); i--;
                    }
                }
            }
        }
        public void RefreshAtt(List<long> ls)
        {
            // Only notes whose local ids are in ls reload their attachments. A window that fails
            // is closed and a tab that fails is removed, with i stepped back in both loops.
            lock (m_Lock)
            {
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && ls.Contains((form as FrmNoteEditor).NoteLocalId))
                    {
                        if (!(form as FrmNoteEditor).RefreshAtt())
                        {
                            form.Close(); i--;
                        }
                    }
                }
                TNTabPage page = null;
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    if (page == null) { continue; }
                    if (ls.Contains(page.NoteLocalId))
                    {
                        if (!page.RefreshAtt())
                        {
                            this.AutoRemoveNote(page); i--;
                        }
                    }
                }
            }
        }
        public void RefreshSingleAtt(TNDataAttachment att)
        {
            lock (m_Lock)
            {
                // A note listed in the tab control is handled only there, and the method returns
                // even when no page is found for it. Otherwise the first matching window swaps in
                // the attachment's image source.
                if (this.mTabControl.NoteLocalIdList.Contains(att.NoteLocalId))
                {
                    TNTabPage page = this.mTabControl.GetTabPageById(att.NoteLocalId);
                    if (page != null)
                    {
                        page.ReplaceImgSrc(att);
                    }
                    return;
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && (form as FrmNoteEditor).NoteLocalId == att.NoteLocalId)
                    {
                        (form as FrmNoteEditor).ReplaceImgSrc(att);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 对应Edit模式
        /// </summary>
        /// <param name="task"></param>
        public void RefreshNoteContent(TNTaskInfo task)
        {
            lock (m_Lock)
            {
                // A tabbed note refreshes its content and is removed if the refresh fails. A
                // tabbed note never reaches the window search.
                if (this.mTabControl.NoteLocalIdList.Contains(task.LocalId))
                {
                    TNTabPage page = this.mTabControl.GetTabPageById(task.LocalId);
                    if (page != null && !page.RefreshNote())
                    {
                        this.AutoRemoveNote(page);
                    }
                    return;
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && (form as FrmNoteEditor).NoteLocalId == task.LocalId)
                    {
                        // Only the first window for the note is handled; it is closed when its
                        // refresh fails.
                        if ((form as FrmNoteEditor).RefreshNote()) { break; }
                        form.Close(); break;
                    }
                }
            }
        }

        /// <summary>
        /// 对应编辑模式
        /// </summary>
        /// <param name="task"></param>
        public void RefreshAddComment(TNTaskInfo task)
        {
            lock (m_Lock)
            {
                // A listed note whose page is not found falls through to the window search, unlike
                // in RefreshSingleAtt, so the comment can still reach a stand-alone window.
                if (this.mTabControl.NoteLocalIdList.Contains(task.LocalId))
                {
                    TNTabPage page = this.mTabControl.GetTabPageById(task.LocalId);
                    if (page != null)
                    {
                        page.AddComment(task);
                        return;
                    }
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && (form as FrmNoteEditor).NoteLocalId == task.LocalId)
                    {
                        (form as FrmNoteEditor).AddComment(task);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// newMd5为空时，表明附件被删除
        /// oldMd5为空时，表示add新附件
        /// </summary>
        /// <param name="note"></param>
        /// <param name="oldMd5"></param>
        /// <param name="newMd5"></param>
        public void ReplaceAtt(TNDataNote note, string oldMd5, string newMd5)
        {
            lock (m_Lock)
            {
                // A tab holding the note is handled and the method returns without checking
                // windows.
                TNTabPage originPage = this.mTabControl.GetTabPageById(note.NoteLocalId);
                if (originPage != null)
                {
                    // An editing copy gets the incremental attachment change, so unsaved edits are
                    // kept. A read-only copy reloads all its attachments and is removed if that
                    // reload fails.
                    if (originPage.EditState)
                    {
                        originPage.ReplaceAtt(note, oldMd5, newMd5);
                    }
                    else
                    {
                        if (!originPage.RefreshAtt())
                        {
                            this.AutoRemoveNote(originPage);
                        }
                    }
                    return;
                }
                // The window search follows the same rule, with close in place of removal, and
                // stops at the first match.
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    Form form = Application.OpenForms[i];
                    if (form.IsDisposed || form.Disposing) { continue; }
                    if (form is FrmNoteEditor && (form as FrmNoteEditor).NoteLocalId == note.NoteLocalId)
                    {
                        if ((form as FrmNoteEditor).EditState)
                        {
                            (form as FrmNoteEditor).ReplaceAtt(note, oldMd5, newMd5);
                        }
                        else
                        {
                            if (!(form as FrmNoteEditor).RefreshAtt())
                            {
                                form.Close();
                            }
                        }
                        break;
                    }
                }
            }
        }
        public void RefreshCatList(ETNDataType dataType)
        {
            lock (m_Lock)
            {
                // Every tab rebinds its category list whatever its data type, but only windows
                // whose DataType equals dataType rebind.
                TNTabPage page = null;
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    if (page != null)
                    {
                        page.BandingCatList();
                    }
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && (form as FrmNoteEditor).DataType == dataType)
                    {
                        (form as FrmNoteEditor).BandingCatList();
                    }
                }
            }
        }
        public void RefreshUserTagList()   // For Note
        {
            lock (m_Lock)
            {
                // Every tab rebinds its tag list, but only windows of data type Note do.
                TNTabPage page = null;
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    if (page != null)
                    {
                        page.BandingUserTagList();
                    }
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && (form as FrmNoteEditor).DataType == ETNDataType.Note)
                    {
                        (form as FrmNoteEditor).BandingUserTagList();
                    }
                }
            }
        }
        public void NoteListChangeCat(TNDataCategory cat, List<TNDataNote> lsNote)
        {
            // A null category or an empty or null note list changes nothing. The notes are turned
            // into local ids so open tabs and windows can be matched by id.
            if (cat == null || lsNote == null || lsNote.Count == 0) { return; }
            List<long> lsLocalId = lsNote.ConvertAll<long>(delegate(TNDataNote note)
            {
                return note.NoteLocalId;
            });
            lock (m_Lock)
            {
                TNTabPage page = null;
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    if (page != null && lsLocalId.Contains(page.NoteLocalId))
                    {
                        page.ChangeCat(cat.CatLocalId);
                    }
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && lsLocalId.Contains((form as FrmNoteEditor).NoteLocalId))
                    {
                        (form as FrmNoteEditor).ChangeCat(cat.CatLocalId);
                    }
                }
            }
        }
        public void RemoveTag(TNDataTag tag)
        {
            lock (m_Lock)
            {
                // Only Note-type tabs and windows drop the removed tag; project editors are left
                // alone. UpdateTag below follows the same rule to rename or update a tag.
                TNTabPage page = null;
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    if (page != null && page.DataType == ETNDataType.Note)
                    {
                        page.RemoveTagFromTagControlsList(tag);
                    }
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && (form as FrmNoteEditor).DataType == ETNDataType.Note)
                    {
                        (form as FrmNoteEditor).RemoveTagFromTagControlsList(tag);
                    }
                }
            }
        }
        public void UpdateTag(TNDataTag tag)
        {
            lock (m_Lock)
            {
                TNTabPage page = null;
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    if (page != null && page.DataType == ETNDataType.Note)
                    {
                        page.UpdateTagFromTagControlsList(tag);
                    }
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor && (form as FrmNoteEditor).DataType == ETNDataType.Note)
                    {
                        (form as FrmNoteEditor).UpdateTagFromTagControlsList(tag);
                    }
                }
            }
        }

        /// <summary>
        /// 在Note删除时调用
        /// </summary>
        public void CloseForm(List<long> lsLocalId)
        {
            // Used when notes are deleted: every tab and window showing one of the listed ids goes
            // away, and none of them is saved first. A null or empty list does nothing.
            if (lsLocalId == null || lsLocalId.Count == 0) { return; }
            lock (m_Lock)
            {
                TNTabPage page = null;
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    if (page != null && lsLocalId.Contains(page.NoteLocalId))
                    {
                        // i is stepped back after each removal so the tab that moves into slot i
                        // is still checked.
                        this.AutoRemoveNote(page); i--;
                    }
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor &&
                        lsLocalId.Contains((form as FrmNoteEditor).NoteLocalId))
                    {
                        // Closing removes the form from Application.OpenForms, so i is stepped
                        // back in the same way.
                        form.Close(); i--;
                    }
                }
            }
        }

        /// <summary>
        /// 退出程序前保存笔记；注销时保存笔记，如果存储失败，也要注销
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SaveNote(ref string msg)
        {
            lock (m_Lock)
            {
                // Tabs are saved before stand-alone windows. A single failing page stops the pass,
                // so the windows after it are not saved.
                TNTabPage page = null;
                for (int i = 0; i < this.mTabControl.TabPages.Count; i++)
                {
                    page = this.mTabControl.TabPages[i] as TNTabPage;
                    // Every tab is saved here, and so is every window.
                    // The first failure stops the pass and leaves its reason in msg.
                    if (page != null)
                    {
                        if (!page.SaveCurrentNote(ref msg)) { return false; }
                    }
                }
                Form form = null;
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    form = Application.OpenForms[i];
                    if (form.Disposing || form.IsDisposed) { continue; }
                    if (form is FrmNoteEditor)
                    {
                        if (!(form as FrmNoteEditor).SaveCurrentNote(ref msg)) { return false; }
                    }
                }
                // With no tabs and no editor windows open, the result is true, because there is
                // nothing to save.
                return true;
            }
        }
    }
}
