/*
 * Main window of the notes client. It hosts five page controls in one panel, switches among them
 * from toolbar buttons, and brings the results of background sync, import and push work back onto
 * the UI thread. Those results arrive through TNAction runners registered in InitAction and
 * InitEvents; each runner marshals with Invoke and then flags or redraws the pages. Lock and
 * Unlock hide or restore the open forms, and showing or exiting the app goes through Unlock first.
 * An exit can wait for an upload: TNExit and WndProc set IsSyncOverExit, and SyncSuccessExit or
 * SyncFailedExit finish the exit later. Pages and event wiring are built on the first activation.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Framework;
using ZenvaNia.Sync;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    public class FrmMain : FrmBase
    {
        /// <summary>
        /// The toolbar button whose page is in front. It is null while the note page (index 4) is
        /// shown after ShowPageNotesEvent. GoBack and SelectLabelEvent use that null to recognise
        /// the note page.
        /// </summary>
        TNPanel mActiveButton;
        /// <summary>
        /// The last page button that entered the Enter state. It survives when mActiveButton is
        /// cleared, so GoBack has a page to return to. InitUI sets it to Home, so it is never null
        /// after that.
        /// </summary>
        TNPanel mLastActiveButton;
        /// <summary>
        /// Registers the global hot keys against this window's handle in StartSysKeyHook.
        /// StopSysKeyHook releases them when the form closes.
        /// </summary>
        TNHotKeyTools mHookTools;

        /// <summary>
        /// Ids returned by RegisterHotkey for Ctrl+F10 (show or hide) and Ctrl+F11 (lock toggle).
        /// Sys_KeyHook compares the id it receives against these two fields.
        /// </summary>
        int mShowThinkerHotKey;
        int mLockHotKey;

        /// <summary>
        /// Set the first time ShowLastOpenNoteList runs. The pages are therefore built and the last
        /// open notes reopened only once, although Activated fires many times.
        /// </summary>
        bool mIsShowLastOpenNoteList = false;
        /// <summary>
        /// Guards the one-time lock and auto-start handling in FrmMain_Activated.
        /// </summary>
        bool mIsActived = false;
        /// <summary>
        /// True after a boot auto-start hid the window on first activation. The first left click on
        /// the tray icon clears it.
        /// </summary>
        bool mIsAutoLogin = false;

        /// <summary>
        /// All five pages sit in pnlCenter at once. ShowPanel brings one to the front instead of
        /// adding and removing controls. These fields stay null until InitPage runs on first
        /// activation.
        /// </summary>
        PageAll mPageAll;
        PageCat mPageCat;
        PageHome mPageHome;
        PageGroup mPageGroup;
        PageNotes mPageNotes;

        /// <summary>
        /// Windows sends this message to top-level windows when the session is ending. WndProc
        /// answers it to allow the end or to hold it off while notes upload.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x0011;

        /// <summary>
        /// Only the designer layout is built here. Pages, events, hot keys and action runners are
        /// set up later, when InitPage runs from the first activation.
        /// </summary>
        public FrmMain()
        {
            InitializeComponent();
        }

        #region Form Show or Hide

        /// <summary>
        /// Brings the window back for the user. A locked app asks for the password first, and
        /// nothing is shown if that is refused. A hidden window is made visible, a minimized or
        /// zero-size one is maximized, and then the window is activated.
        /// </summary>
        public void ShowZenvaNia()
        {
            if (!Unlock())
            {
                return;
            }
             
            if (!this.Visible) //窗体如果处于隐藏状态则显示窗体
            {
                this.Visible = true;
            }

            // An empty client size is handled like a minimized window, so a window restored with
            // no usable size still comes back maximized.
            if (this.WindowState == FormWindowState.Minimized || this.ClientSize.IsEmpty)//窗体如果是最最小化状态则最大化窗体
            {
                this.WindowState = FormWindowState.Maximized;
            }

            this.Activate();//活动窗口
            this.Focus();
           
        }

        /// <summary>
        /// Toggle used by Ctrl+F10 and the tray menu. A hidden or minimized window is shown through
        /// ShowZenvaNia, which may ask to unlock. A visible, non-minimized window is hidden,
        /// leaving only the tray icon.
        /// </summary>
        private void ShowOrHideForm()
        {            
            if (!this.Visible)
            {
                this.ShowZenvaNia();
                return;
            }
            if (this.WindowState == FormWindowState.Minimized)//如果窗体最小化则显示窗体
            {
                this.ShowZenvaNia();
                return;
            }
            this.Visible = false;            
        }

        #endregion Show

        #region Notify BalloonTip

        /// <summary>
        /// Shows a tray balloon with the app title, but only when there is text. A null that comes
        /// from an "as string" cast in UI_FrmMain_Notify is skipped here.
        /// </summary>
        private void SetNotifyBalloonTip(string tipText)
        {
            if (!string.IsNullOrEmpty(tipText))
            {
                notifyIcon.ShowBalloonTip(100, "轻笔记", tipText, ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// Same as the one-argument form, with a caller-chosen timeout in milliseconds. WndProc
        /// uses 900000 while a sync delays shutdown.
        /// </summary>
        private void SetNotifyBalloonTip(string tipText, int timeout)
        {
            if (!string.IsNullOrEmpty(tipText))
            {
                notifyIcon.ShowBalloonTip(timeout, "轻笔记", tipText, ToolTipIcon.Info);
            }
        }

        #endregion

        #region Exit

        /// <summary>
        /// Exits only after the unlock check passes. Exit-after-sync applies when it is on, the
        /// user has a server id and sync is possible. In that case the open note is saved, every
        /// window is hidden, and any unsynced notes hand the exit to the sync. IsSyncOverExit is set
        /// and the method returns, so the process ends later in SyncSuccessExit or SyncFailedExit.
        /// Otherwise confirmation is asked only while a sync is running.
        /// </summary>
        private void TNExit()
        {
            if (!Unlock())
            {
                return;
            }

            // All three conditions must hold for exit-after-sync. With no server id, or when
            // CanSync is false, the method falls through to the ordinary exit below.
            if (TNAppParam.UserSetting.LastSelectedSyncOverExit &&
                    TNDataUser.S.UserId > 0
                    && TNSyncCenter.S.CanSync())
            {
                string strInfo = "";
                // A failed save stops the exit and shows why, before any window is hidden.
                if (!ValdeRixUtils.S.SaveNote(ref strInfo))
                {
                    FrmMsg.ShowNormal(strInfo);
                    return;
                }
                // Windows are hidden, not closed, so the process keeps running in the background
                // while any unsynced notes upload.
                foreach (Form theForm in Application.OpenForms)
                {
                    if (!theForm.Disposing && !theForm.IsDisposed)
                    {
                        theForm.Visible = false;
                    }
                }
                // Counts this user's notes that have not been synced. With a count of zero there
                // is nothing to upload, and the exit continues at once through the code below.
                long pre = new TNFactory().GetINote().GetNotesCountByUnSync(TNDataUser.S.UserLocalId);
                if (pre > 0)
                {
                    this.SetNotifyBalloonTip(string.Format("轻笔记正在上传{0}篇笔记\r\n同步完成后将自动退出!", pre));
                    TNDataSync.S.IsSyncOverExit = true;
                    // When this SyncAll task pair ends, Sync_SyncSuccessEvent or the failure
                    // handlers find IsSyncOverExit set and then finish the exit or offer it.
                    TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.SyncAll, ECmdType.QuitSync)); //上传笔记后才退出    
                    return;
                }
                
            }

            DialogResult dr;
            // If a sync is already running, the window is shown so that the Yes/No prompt has a
            // visible owner. Focus starts on No, and any answer but Yes cancels the exit.
            if (TNDataSync.S.IsSyncing)
            {
                this.ShowZenvaNia();
                dr = FrmMsg.Show("正在同步笔记，\r\n您是否要立即退出？",EDialogType.YesNo,EFocusButton.No,this);
                if (dr != DialogResult.Yes)
                {
                    return;
                }
            }
            // Called with true here and from the deferred-exit paths. The backup and restore menu
            // items call it with false and check its result.
            ValdeRixUtils.S.ExitZenvaNia(true);          

        }

        #endregion

        #region ShowLastOpenNoteList

        /// <summary>
        /// Runs on every activation but does its work only once. It builds the pages, reopens the
        /// notes that were open at the last close, and then checks for a note sent in from outside.
        /// </summary>
        private void ShowLastOpenNoteList()
        {
            if (mIsShowLastOpenNoteList)
            {
                return;
            }

            mIsShowLastOpenNoteList = true;

            // InitPage creates the pages and subscribes to their events. No code before this call
            // may touch the mPage fields.
            InitPage();

            //打开上次未关闭的卡片
            List<long> lst = TNDataConverter.JsonConverterToTFromString<List<long>>(TNAppParam.UserSetting.LastOpenNoteList);
            // An empty or unreadable list opens no note, but a pending send-to request is still
            // handled.
            if (lst == null || lst.Count == 0)
            {
                StartReceive();
                return;
            }
            // Each stored id is passed to ShowLastOpen in list order. For a list such as [12, 40]
            // there are two calls, followed by one ShowLastOpenOver.
            foreach (var item in lst)
            {
                ValdeRixUtils.S.ShowLastOpen(item);
            }
            // DoEvents lets the reopened windows paint before the final step, and before
            // StartReceive may open yet another note.
            Application.DoEvents();

            ValdeRixUtils.S.ShowLastOpenOver();
            Application.DoEvents();

            StartReceive();
        }

        #endregion


        #region Lock&&Unlock

        /// <summary>
        /// Lock
        /// </summary>
        private bool Lock()
        {
            // Already locked: the method reports success without hiding anything again. A timer
            // tick or hot key while locked therefore has no further effect.
            if (TNAppParam.UserLogin.BoAppLock)
            {
                return true;
            }
            //当前密码不存在,获取新密码
            if (string.IsNullOrEmpty(TNAppParam.UserSetting.LKM))
            {
                // If a settings window is already open, it is brought forward and the lock is
                // refused. This avoids opening a second settings dialog.
                foreach (Form theForm in Application.OpenForms)
                {
                    if (!theForm.Disposing && !theForm.IsDisposed && theForm is FrmUserSettings)
                    {
                        theForm.Visible = true;
                        theForm.Activate();
                        theForm.Focus();
                        return false;
                    }
                }

                // Opens settings in set-lock-password mode. If the user closes it without setting
                // a password, LKM stays empty and the lock is refused.
                this.UserSetting(true);
                if (string.IsNullOrEmpty(TNAppParam.UserSetting.LKM))
                {
                    return false;
                }
            }
            this.WindowState = FormWindowState.Minimized;
            // Index loop over OpenForms. Every live form, this one included, is minimized and
            // hidden, so no note content stays on screen while locked.
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                Form form = Application.OpenForms[i];
                if (!form.Disposing && !form.IsDisposed)
                {
                    form.WindowState = FormWindowState.Minimized;
                    form.Visible = false;
                }
            }
            // The new flag goes through ChangeTNUserLogin. FrmMain_Activated reads BoAppLock on
            // the first activation and locks again when it is set.
            TNAppParam.UserLogin.BoAppLock = true;
            TNAppParam.UserLogins.ChangeTNUserLogin(false);
            // The tray icon is hidden and shown again around the swap to the lock image. The image
            // is loaded from a resource embedded in the entry assembly.
            notifyIcon.Visible = false;
            notifyIcon.Icon = new Icon(Assembly.GetEntryAssembly().GetManifestResourceStream(
                string.Format("ZenvaNia.Client.ConfigFile.{0}", "icoLockLogo.ico")));
            notifyIcon.Visible = true;
            this.SetNotifyBalloonTip("轻笔记已锁定!");
            // The idle timer stops while the app is locked. Unlock turns it back on from
            // IsAutoLock.
            this.timerAutoLock.Enabled = false;
            return true;
        }

        /// <summary>
        /// Returns true when the app is not locked or the password dialog was confirmed. A missing
        /// UserLogin counts as unlocked. ShowZenvaNia, TNExit and ISeeHandler stop when this
        /// returns false.
        /// </summary>
        private bool Unlock()
        {
            if (TNAppParam.UserLogin == null || !TNAppParam.UserLogin.BoAppLock)
            {
                return true;
            }
            // An unlock dialog that is already open is raised instead of stacking a second one.
            // The call returns false because no password has been confirmed yet.
            foreach (Form theForm in Application.OpenForms)
            {
                if (!theForm.Disposing && !theForm.IsDisposed && !(theForm is FrmLogin) && theForm is FrmUnlock)
                {
                    theForm.Visible = true;
                    theForm.Activate();
                    theForm.Focus();
                    return false;
                }
            }

            // Modal password prompt. Any result but OK leaves the app locked and its windows
            // hidden.
            if (new FrmUnlock().ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            // Login windows and FrmAwaitWord are left hidden. Every other live form, including the
            // ones Lock hid, becomes visible again.
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                Form form = Application.OpenForms[i];
                if (!form.Disposing && !form.IsDisposed && !(form is FrmLogin) && !(form is TagControlsList.FrmAwaitWord))                    
                {
                    form.Visible = true;
                }
            }

            // Pumps messages so the restored windows paint before the lock flag and tray icon
            // change back.
            Application.DoEvents();

            TNAppParam.UserLogin.BoAppLock = false;
            TNAppParam.UserLogins.ChangeTNUserLogin(false);
            notifyIcon.Icon = new Icon(Assembly.GetEntryAssembly().GetManifestResourceStream(
                string.Format("ZenvaNia.Client.ConfigFile.{0}", "icoLogo.ico")));
            notifyIcon.Visible = true;
            // Auto-lock resumes only if the user still has it enabled in the settings.
            this.timerAutoLock.Enabled = TNAppParam.UserSetting.IsAutoLock;
            this.Activate();
            this.Focus();
            // The main window always comes back maximized after an unlock, whatever size it had
            // before it was locked.
            this.WindowState = FormWindowState.Maximized;
            return true;
        }

        /// <summary>
        /// Toggle used by Ctrl+F11 and the tray menu. An unlocked app is locked; a locked one asks
        /// for the password. It reads UserLogin.BoAppLock directly, so it expects a logged-in user.
        /// </summary>
        private void LockAndUnlock()
        {
            if (!TNAppParam.UserLogin.BoAppLock)
            {
                Lock();
                return;
            }
            Unlock();
        }
        #endregion

        #region InitPage
        /// <summary>
        /// Builds the five pages and everything that depends on them. The order matters: the pages
        /// must exist before InitUI, because InitEvents (called from InitUI) subscribes to their
        /// events and InitUI calls mPageHome.SetQuickCatList.
        /// </summary>
        private void InitPage()
        {

            mPageHome = new PageHome();
            mPageAll = new PageAll();
            mPageCat = new PageCat();
            mPageGroup = new PageGroup();
            mPageNotes = new PageNotes();

            // Each page gets the same docking, font and margins and starts hidden. The name and
            // TabIndex 0 to 4 match the index ShowPanel takes for each page.
            SetPage(this.mPageHome, "pageHome", 0);
            SetPage(this.mPageAll, "pageAll", 1);
            SetPage(this.mPageCat, "pageCat", 2);
            SetPage(this.mPageGroup, "pageGroup", 3);
            SetPage(this.mPageNotes, "pageNotes", 4);            

            ValdeRixUtils.S.SetLabelControl(this.labelControl);

            // Layout is suspended while the pages are added, so the panel lays out once. Only Home
            // is made visible before layout resumes.
            this.SuspendLayout();
            this.InitUI();
            this.pnlCenter.SuspendLayout();
            this.pnlCenter.Controls.AddRange(new Control[] { this.mPageHome, this.mPageAll, this.mPageCat, this.mPageGroup, this.mPageNotes });
            this.mPageHome.Visible = true;
            this.pnlCenter.ResumeLayout(false);
            this.ResumeLayout(false);
            Application.DoEvents();

            // The other pages are then made visible too. They stay behind Home because ShowPanel
            // uses BringToFront. The category and group pages call CloseButton at once, and
            // ShowPanel calls ShowButton when their page is chosen.
            this.mPageAll.Visible = true;
            this.mPageCat.Visible = true;
            this.mPageCat.CloseButton();
            this.mPageGroup.Visible = true;
            this.mPageGroup.CloseButton();
            this.mPageNotes.Visible = true;            
        }
        #endregion

        #region Init

        /// <summary>
        /// Wires hot keys, events and action runners first, then skins the toolbar and tray from
        /// TNSkin images and icons embedded in the entry assembly.
        /// </summary>
        private void InitUI()
        {
            this.StartSysKeyHook();
            this.InitEvents();
            this.InitAction();

            pnlTop.BackgroundImage = TNSkin.S["toolbar_background"];
            pnlTop.BackgroundImageLayout = ImageLayout.Tile;
            pnlTopLogo.BackgroundImage = TNSkin.S["toolbar_logo"];

            Icon notifyIc = new Icon(Assembly.GetEntryAssembly().GetManifestResourceStream(
                string.Format("ZenvaNia.Client.ConfigFile.{0}", "icoLogo.ico")));
            notifyIcon.Icon = notifyIc;
            this.Icon = new Icon(Assembly.GetEntryAssembly().GetManifestResourceStream(
                string.Format("ZenvaNia.Client.ConfigFile.{0}", "logo_form.ico")));

            this.picStatus.Image = TNSkin.S["icon_status"];

            btnHome.Init("toolbar_home", 3, 25, -1, new Point(20, 60));
            btnAll.Init("toolbar_all", 3, 26, -1, new Point(10, 60));
            btnCat.Init("toolbar_cat", 3, 27, -1, new Point(10, 60));
            btnGroup.Init("toolbar_group", 3, 28, -1, new Point(10, 60));
            btnSet.Init("toolbar_set", 3, 29, -1, new Point(20, 60),false);
            btnSync.Init("toolbar_sync", 3, 30, -1, new Point(20, 60),false);
            
            // Home starts as the selected page, so both active and last-active fields point to it.
            // GoBack relies on mLastActiveButton being set from here on.
            btnHome.State = EButtonState.Enter;
            mActiveButton = btnHome;
            mLastActiveButton = btnHome;
            
            // The quick folder list is stored in the settings as JSON for a list of ids. It is
            // parsed and passed to the home page, and the saved folder index is restored.
            this.mPageHome.SetQuickCatList(TNDataConverter.JsonConverterToTFromString<List<long>>(TNAppParam.UserSetting.QuickCatList));
            TNDataUser.S.CatIndex = TNAppParam.UserSetting.CatIndex;
            
            pnlCenterMain.BackColor = SystemColors.Control;

            // The window buttons come from FrmBase helpers. btnMore, btnComment and btnLock are
            // skinned here, and their clicks are wired in the designer.
            this.SetCloseButton(btnClose, "sysmenu_close");
            this.SetMaxButton(btnMax, 1);
            this.SetMinButton(btnMin);

            btnMore.Init("sysmenu_more", 3, -1, 43);
            btnComment.Init("sysmenu_comment", 3, -1, 103);
            btnLock.Init("sysmenu_lock", 3, -1, 129);

            pnlBottom.BackColor = Color.FromArgb(0, 148, 243);

            pnlTop.Init("line_3", 2);

            pnlMain.BackColor = SystemColors.Control;

            lblUrl.NormalForeColor = Color.White;

        }
        /// <summary>
        /// Gives a page the shared look and layout: borderless, filling its parent, no margin or
        /// padding, and hidden until InitPage shows it. The 960 by 600 size gives way to Dock Fill
        /// once the page is inside pnlCenter.
        /// </summary>
        private void SetPage(UserControl control, string name,int tabIndex)
        {
            control.BorderStyle = System.Windows.Forms.BorderStyle.None;
            control.Dock = System.Windows.Forms.DockStyle.Fill;
            control.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            control.Location = new System.Drawing.Point(0, 0);
            control.Margin = new System.Windows.Forms.Padding(0);
            control.Name = name;
            control.Padding = new System.Windows.Forms.Padding(0);
            control.Size = new System.Drawing.Size(960, 600);
            control.TabIndex = tabIndex;
            control.Visible = false;
        }

        private void InitEvents()
        {
            try
            {
                // Waits on TNMain.Wait with no timeout (-1) and executeOnlyOnce false, so
                // WaitOrTimerCallBack runs on a pool thread each time that handle is signalled. If
                // registration throws, the error is dropped and no callback is registered.
                ThreadPool.RegisterWaitForSingleObject(TNMain.Wait, new WaitOrTimerCallback(WaitOrTimerCallBack), null, -1, false);
            }
            catch (Exception)
            {
            }
            // Before each sync the open note is saved. If the save fails, the sync timer is paused
            // while the message is shown, then set back to the AutoSync setting.
            TNSyncCenter.S.StartSyncEvent += delegate
            {
                string strInfo = "";
                if (!ValdeRixUtils.S.SaveNote(ref strInfo))
                {
                    TNSyncCenter.S.SetTimerEnableToSync(false);
                    FrmMsg.ShowNormal(strInfo);
                    TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
                }
            };
            // Cross-page refresh: an add or delete on the category page refreshes All, and the
            // reverse. Copies from either personal page go to pageAll_CopyNoteEvent.
            mPageCat.AddNoteEvent += new AddNoteHandler(pageCat_AddNoteEvent);
            mPageCat.DeleteNoteEvent += new DeleteNoteHandler(pageCat_DeleteNoteEvent);
            mPageCat.CopyNoteEvent += new CopyNoteHandler(pageAll_CopyNoteEvent);

            mPageAll.AddNoteEvent += new AddNoteHandler(pageAll_AddNoteEvent);
            mPageAll.DeleteNoteEvent += new DeleteNoteHandler(pageAll_DeleteNoteEvent);
            mPageAll.CopyNoteEvent += new CopyNoteHandler(pageAll_CopyNoteEvent);

            mPageHome.NewNoteEvent += new EventHandler(pageHome_NewNoteEvent);
            mPageHome.ViewNoteEvent += new EventHandler(pageHome_ViewNoteEvent);
            mPageHome.ViewCatEvent += new EventHandler(mPageHome_ViewCatEvent);
            mPageHome.ImportEvent += new EventHandler(mPageHome_ImportEvent);

            mPageGroup.CopyNoteEvent += new CopyNoteHandler(pageGroup_CopyNoteEvent);

            ValdeRixUtils.S.AddTagEvent += new EventHandler(S_AddTagEvent);
            ValdeRixUtils.S.SaveNoteEvent += new SaveNoteHandler(S_SaveNoteEvent);
            ValdeRixUtils.S.ChangeCategoryEvent += new ChangeCategoryHandler(S_ChangeCategoryEvent);
            ValdeRixUtils.S.CopyNoteEvent += new ZenvaNia.Common.Tools.Action<long, ETNDataType>(S_CopyNoteEvent);
            // Opening a note in the note page clears the toolbar selection. The null mActiveButton
            // then marks that the note page is in front.
            ValdeRixUtils.S.ShowPageNotesEvent += delegate 
            {
                if (this.mActiveButton != null)
                {
                    this.ShowPanel(4);
                    this.mActiveButton.State = EButtonState.Normal;
                    this.mActiveButton = null;
                }
            };
            // Label selection is cancelled while a toolbar page is active, so labels take effect
            // only while the note page is up.
            ValdeRixUtils.S.SelectLabelEvent += delegate(object sender, CancelEventArgs e)
            {                
                e.Cancel = mActiveButton != null;
            };
            // Only the GoBack label event is handled. It returns from the note page to the last
            // toolbar page, and all other label events are ignored here.
            this.labelControl.LabelEvents+=new ZenvaNia.Common.Tools.Action<ETNLabelControlEvents,long>(delegate(ETNLabelControlEvents events,long id)
            {
                if (events == ETNLabelControlEvents.GoBack)
                {
                    this.GoBack();
                }                
            });

            TNAction.RegRunner(ECmdType.ChangeAttId, UI_change_Att_Id);
        }
        #endregion
        /// <summary>
        /// The home page signals an import by passing the kind as the sender: the string "Txt" or
        /// "Zip". Any other sender, or one that is not a string, does nothing.
        /// </summary>
        void mPageHome_ImportEvent(object sender, EventArgs e)
        {
            if (sender is string)
            {
                if ((sender as string).Equals("Txt"))
                {
                    this.ImportFromTxt();
                    return;
                }
                if ((sender as string).Equals("Zip"))
                {
                    this.ImportFromZip();
                    return;
                }
            }
        }
        #region Receive
        //收到转发笔记
        private void StartReceive()
        {
            // Handles a note sent to the app from outside. It runs on first activation and
            // whenever TNMain.Wait is signalled. Only a second start brings the window up first,
            // so a "/start" launch with nothing pending stays in the tray.
            if (Disposing || IsDisposed)
            {
                return;
            }
            // A pending temp send-to file takes priority. The All page starts a note through
            // NewNote(1), and the send-to info is not read on this call.
            if (File.Exists(TNAppParam.TempSendToFile))
            {
                mPageAll.NewNote(1);
                return;
            }
            // A null result from ReadInfo(1) means there is nothing to open.
            Dictionary<string, object> dicInfo = new TNSendtoTools().ReadInfo(1);
            if (dicInfo == null)
            {
                return;
            }
            if (dicInfo.ContainsKey("SendTo_OpenNote"))
            {
                long local_id = 0;
                long id = 0;
                // The value is trimmed and split on ':', dropping empty parts. The first part is
                // read as the note's local id, the second as the hashed user id.
                string[] arg = dicInfo["SendTo_OpenNote"].ToString().Trim().Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (arg != null && arg.Length > 0)
                {
                    long.TryParse(arg[0], out local_id);
                }
                if (arg != null && arg.Length > 1)
                {
                    long.TryParse(arg[1], out id);
                }

                // If a user part was given, it is passed through DHash17 and compared to the
                // logged-in user's id. A mismatch rejects the request with a not-found message.
                // With no second part, id stays 0 and this check is skipped.
                if (id > 0)
                {
                    id = new TNUtils().DHash17(id);
                    if (id != TNDataUser.S.UserId)
                    {
                        FrmMsg.ShowNormal("未找到该笔记!");
                        return;
                    }
                }
                // Example: "57:0" gives local_id 57 and id 0, so the user check is skipped and
                // note 57 opens; "57" alone does the same. A non-numeric first part leaves
                // local_id at 0, and nothing opens.
                if (local_id > 0)
                {
                    ShowZenvaNia();
                    ValdeRixUtils.S.ShowNote(local_id,true,0,0);
                }
            }
        }
        #endregion

        /// <summary>
        /// Acts only while the note page is up, that is, with no active button. It replays a click
        /// on the last toolbar button and then sets that button to Enter. For selectable buttons
        /// wired to btnHome_StateChanged, that makes it active again.
        /// </summary>
        private void GoBack()
        {
            if (this.mActiveButton == null&&this.mLastActiveButton != null)
            {
                this.btnHome_Click(this.mLastActiveButton, EventArgs.Empty);
                this.mLastActiveButton.State = EButtonState.Enter;
            }
        }

        #region Action 事件

        /// <summary>
        /// Maps sync command types to handlers. Handlers may be invoked off the UI thread, so each
        /// one starts with an InvokeRequired check. FrmMain_Notify and ShowProgress share one
        /// handler.
        /// </summary>
        private void InitAction()
        {
            TNAction.RegRunner(ECmdType.SetStatus, Sync_SetStatus);
            TNAction.RegRunner(ECmdType.SyncSuccessEvent, Sync_SyncSuccessEvent);
            TNAction.RegRunner(ECmdType.SyncFaieldEvent, Sync_SyncFaieldEvent);
            TNAction.RegRunner(ECmdType.ConnectServerFaieldEvent, Sync_ConnectServerFaieldEvent);
            TNAction.RegRunner(ECmdType.RefreshUIEvent, Sync_RefreshUIEvent);
            TNAction.RegRunner(ECmdType.RefreshAttEvent, Sync_RefreshAttEvent);

            TNAction.RegRunner(ECmdType.RefreshTaskUI, Sync_RefreshTaskUI);
            TNAction.RegRunner(ECmdType.FrmMain_Notify, UI_FrmMain_Notify);
            TNAction.RegRunner(ECmdType.ShowProgress, UI_FrmMain_Notify);
        }
        #endregion

        /// <summary>
        /// Shows page 0 Home, 1 All, 2 Category, 3 Group or 4 Notes by bringing it to the front.
        /// Any other value changes nothing visible. The category and group pages keep their extra
        /// buttons only while they are in front.
        /// </summary>
        private void ShowPanel(int type)
        {
            Control control = null;
            switch (type)
            {
                case 0:
                    control = this.mPageHome;
                    break;
                case 1:
                    control = this.mPageAll;
                    break;
                case 2:
                    control = this.mPageCat;
                    this.mPageCat.ShowButton();
                    break;
                case 3:
                    control = this.mPageGroup;
                    this.mPageGroup.ShowButton();
                    break;
                case 4:
                    control = this.mPageNotes;
                    break;
                default:
                    break;
            }
            this.pnlCenter.SuspendLayout();
            if (control != null)
            {
                if (!control.Equals(this.mPageCat))
                {
                    this.mPageCat.CloseButton();
                }
                if (!control.Equals(this.mPageGroup))
                {
                    this.mPageGroup.CloseButton();
                }
                control.BringToFront();                
            }
            this.pnlCenter.ResumeLayout(true);
            // DoEvents paints the new page before the refresh work below runs.
            Application.DoEvents();
            // Leaving the note page, that is any index below 4, clears the label selection.
            // Category and group are refreshed after they are brought forward, and the list pages
            // then take focus.
            if (type < 4)
            {
                ValdeRixUtils.S.ClearSelectLabel();
            }
            switch (type)
            {
                case 1:
                    mPageAll.IconListFocus();
                    break;
                case 2:
                    mPageCat.RefreshCatUI();
                    mPageCat.IconListFocus();
                    break;
                case 3:
                    mPageGroup.RefreshGroupUI();
                    mPageGroup.IconListFocus();                    
                    break;                
                default: break;
            }
        }
        #region Closeing

        /// <summary>
        /// The close is always cancelled here. With LastSelectedExit set, the app exits through
        /// TNExit, which may wait for a sync; otherwise the window only hides to the tray.
        /// </summary>
        private void CloseMethod(FormClosingEventArgs e)
        {
            e.Cancel = true;
            if (TNAppParam.UserSetting.LastSelectedExit)
            {
                TNExit();
                return;
            }
            this.Visible = false;
        }


        #endregion Closeing

        /// <summary>
        /// Writes the sync status text to the bottom bar. It must run on the UI thread, which
        /// Sync_SetStatus makes sure of.
        /// </summary>
        private void SetStatus(string msg)
        {
           this.lblStatus.Text = string.Format("同步状态：{0}", msg);
        }

        #region AsyncRefreshToken

        /// <summary>
        /// Runs on a pool thread, started from FrmMain_Load. If the token was not yet refreshed,
        /// RefreshToken is tried: -1 leads to the expired-login message and logout, 1 continues,
        /// and any other value stops quietly. Login types that allow it then queue an UPDATE_TOKEN
        /// task carrying the current tokens.
        /// </summary>
        private void AsyncRefreshToken(string args)
        {
            if (!TNLogin.TokenRefreshed)
            {
                string message = "";
                int result = TNLoginTools.RefreshToken(TNAppParam.UserLogin, ref message);
                if (result == -1)
                {
                    this.AsyncRefreshFailed(args);
                    return;
                }
                if (result != 1)
                {
                    return;
                }
            }
            ILogin login = TNLoginFactory.CreateLogin(TNAppParam.UserLogin.USER_TYPE);
            if (login == null)
            {
                return;
            }
            if (!login.CanRefreshToken)
            {
                return;
            }
             TNCmd_UPDATE_TOKEN parameter = new TNCmd_UPDATE_TOKEN(0L, TNAppParam.UserLogin.USER_TYPE, TNAppParam.UserLogin.UNIQUE_ID, TNAppParam.UserLogin.ACCESS_TOKEN, TNAppParam.UserLogin.REFRESH_TOKEN);
            TNTaskInfo task = new TNTaskInfo(ECmdType.RefreshToken, ECmdType.RefreshToken, parameter);
            TNSyncCenter.S.AddTaskAndBackgroudRun(task);
        }

        /// <summary>
        /// Reached from the pool thread, so it re-enters itself on the UI thread before it shows
        /// the message and logs out.
        /// </summary>
        private void AsyncRefreshFailed(string args)
        {
            if (this.InvokeRequired)
            {
                base.Invoke(new System.Action<string>(this.AsyncRefreshFailed), new object[]
				{
					args
				});
                return;
            }
            FrmMsg.ShowNormal("授权已过期，请重新登录！");
            ValdeRixUtils.S.LogoutZenvaNia(true);
        }

        #endregion

        #region ImportFromTxt

        /// <summary>
        /// Imports several .txt files into the default folder. The import runs on a pool thread and
        /// reports through FinishedImport. The last-used directory is the file's directory.
        /// </summary>
        private void ImportFromTxt()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                try
                {
                    ofd.InitialDirectory = TNAppParam.UserSetting.LastSelectedPath;
                    ofd.CheckFileExists = true;
                    ofd.CheckPathExists = true;
                    ofd.RestoreDirectory = true;
                    ofd.Multiselect = true;
                    ofd.Filter = "记事本文件(*.txt)|*.txt";                   
                    if (ofd.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    // The directory is stored before the file list is checked, so it is remembered
                    // even when nothing is imported.
                    TNAppParam.UserSetting.LastSelectedPath = Path.GetDirectoryName(ofd.FileName);
                    string[] paths = ofd.FileNames;
                    if (paths == null || paths.Length == 0)
                    {
                        FrmMsg.ShowNormal("没有可导入的笔记!");
                        return;
                    }
                    // Txt imports always go to the default folder. If there is none, the user is
                    // told and nothing is imported.
                    TNDataCategory cat = TNDataUser.S.GetDefaultCat();
                    if (cat == null)
                    {
                        FrmMsg.ShowNormal("没有默认文件夹!");
                        return;
                    }
                    // BeginInvoke runs TNImport.ImportFromTxt on a pool thread with FinishedImport
                    // as its report callback. The dialog closes at once, and FinishedImport may
                    // run off the UI thread.
                    new ZenvaNia.Common.Tools.Action<string[], TNDataCategory, System.Action<TNDataImportLog>>(new TNImport().ImportFromTxt).BeginInvoke(paths, cat, FinishedImport, null, null); 
                }
                catch (InvalidOperationException ex)
                {
                    // An InvalidOperationException from this block is shown to the user as a
                    // too-many-files message, and its text goes to the console.
                    FrmMsg.ShowNormal("您选择的文件过多，请重试并选择少量的Txt文件!");
                    Console.WriteLine(ex.Message);
                }               
            }
        }

        /// <summary>
        /// Single-file counterpart for the app's own zip export. It takes no target folder and
        /// reports through FinishedImport from a pool thread, like the txt import.
        /// </summary>
        private void ImportFromZip()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.InitialDirectory = TNAppParam.UserSetting.LastSelectedPath;
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                ofd.RestoreDirectory = true;
                ofd.Multiselect = false;
                ofd.Filter = "轻笔记特定的导出文件(*.zip)|*.zip";   
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                TNAppParam.UserSetting.LastSelectedPath = Path.GetDirectoryName(ofd.FileName);
                string filePath = ofd.FileName;   
                new ZenvaNia.Common.Tools.Action<string, System.Action<TNDataImportLog>>(new TNImport().ImportFromZip).BeginInvoke(filePath, FinishedImport, null, null);        
            }
        }
        #endregion

        /// <summary>
        /// Import report callback, possibly on a pool thread. Result 0 is shown as still importing
        /// in the background. Otherwise the count is shown, in the error variant when ErrorTimes is
        /// above 0; for example 12 notes with 2 errors. The pages refresh only when at least one
        /// note came in.
        /// </summary>
        private void FinishedImport(TNDataImportLog log)
        {
            string msg = "";
            if (log.Result == 0)
            {
                msg = "正在后台导入笔记,请稍候!";
            }
            else
            {
                msg = string.Format("导入笔记成功!共导入{0}篇笔记", log.ImportNoteNum);
                if (log.ErrorTimes > 0)
                {
                    msg = string.Format("导入笔记已完成，其中发生了{0}个错误!\r\n共导入{1}篇笔记", log.ErrorTimes, log.ImportNoteNum);
                }
            }
            // RunAction routes the text to UI_FrmMain_Notify, which marshals to the UI thread for
            // the balloon.
            TNAction.RunAction(ECmdType.FrmMain_Notify, msg);          
            if (log.Result == 0 || log.ImportNoteNum == 0)
            {
                return;
            }            
            this.RefreshImportUI(log.Type);
        }

        /// <summary>
        /// Marshals to the UI thread, then marks the All and Category lists dirty. Only the page
        /// currently in front is redrawn at once; the flags make the others rebuild when they are
        /// next shown.
        /// </summary>
        private void RefreshImportUI(int type)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<int>(RefreshImportUI), type);
                return;
            }
            if(Disposing || IsDisposed)
            {
                return;
            }
            mPageAll.RefreshIconList = true;
            mPageCat.RefreshIconList = true;
            mPageCat.RefreshLineList = true;
            if (mActiveButton != null && mActiveButton.Equals(btnCat))
            {
                mPageCat.RefreshCatUI();
            }
            if (mActiveButton != null && mActiveButton.Equals(btnAll))
            {
                mPageAll.RefreshAllUI();
            }
        }        

        #region HotKey

        /// <summary>
        /// Registers Ctrl+F10 and Ctrl+F11 as system-wide hot keys on this window's handle, which
        /// is created on first access if needed. Sys_KeyHook receives the id of the key that fired.
        /// </summary>
        private void StartSysKeyHook()
        {
            mHookTools = new TNHotKeyTools(this.Handle, new HotkeyEventHandler(Sys_KeyHook));
            this.mShowThinkerHotKey = mHookTools.RegisterHotkey(Keys.F10, TNHotKeyTools.KeyFlags.MOD_CONTROL);
            this.mLockHotKey = this.mHookTools.RegisterHotkey(Keys.F11, TNHotKeyTools.KeyFlags.MOD_CONTROL);
        }
        /// <summary>
        /// Called from FormClosed. The null check covers a form that closes before InitUI has run.
        /// </summary>
        private void StopSysKeyHook()
        {
            if (this.mHookTools != null)
            {
                this.mHookTools.UnregisterHotkeys();
            }
        }
        #endregion

        #region WriteLog

        /// <summary>
        /// Builds an error log entry from TNDataSync.S.LogInfo: the command type and shown message,
        /// then details chosen by exception type. A socket wrapper is checked first, then
        /// TNException with its inner exception, then any other exception. The entry is written
        /// even when no exception is recorded.
        /// </summary>
        private void WriteLog()
        {
            StringBuilder sb = new StringBuilder();
            TNDataSync syncInfo = TNDataSync.S;
            sb.AppendLine("\r\n");
            if (syncInfo != null)
            {
                sb.AppendFormat(" ECmdType : {0} \r\n ", syncInfo.LogInfo.CmdType);
                sb.AppendFormat(" ShowMsg : {0} \r\n", syncInfo.LogInfo.ShowMsg);
                if (syncInfo.LogInfo.Ex is TNSocketExecption)
                {
                    TNSocketExecption socketEx = syncInfo.LogInfo.Ex as TNSocketExecption;
                    if (socketEx != null)
                    {
                        if (socketEx.SocketEx != null)
                        {
                            sb.AppendFormat("SocketException.Message: {0} \r\n", socketEx.SocketEx.Message);
                            sb.AppendFormat("SocketException.StackTrace: {0} \r\n", socketEx.SocketEx.StackTrace);
                            sb.AppendFormat("SocketException.TargetSite: {0} \r\n", socketEx.SocketEx.TargetSite);
                        }
                        if (socketEx.ShowMsg != null)
                        {
                            sb.AppendFormat("Socket.ShowMsg: {0} \r\n ", socketEx.ShowMsg);
                        }
                    }
                }
                else if (syncInfo.LogInfo.Ex is TNException)
                {
                    TNException myEx = syncInfo.LogInfo.Ex as TNException;
                    sb.AppendFormat("MyExecption :  \r\n");
                    sb.AppendFormat("NameSpace : {0}\r\n", myEx.NameSpace);
                    sb.AppendFormat("ClassName : {0}\r\n", myEx.ClassName);
                    sb.AppendFormat("ShowMsg : {0}  \r\n", myEx.ShowMsg);
                    sb.AppendFormat("DateTime :{0}  \r\n", myEx.OperateTime.ToString());
                    if (myEx.Ex != null)
                    {
                        sb.AppendFormat("SqliteExecption.Message ：{0} \r\n", myEx.Ex.Message);
                        sb.AppendFormat("SqliteExecption.StackTrace ：{0} \r\n", myEx.Ex.StackTrace);
                        sb.AppendFormat("SqliteExecption.TargetSite ：{0} \r\n", myEx.Ex.TargetSite);
                    }
                }
                else if (syncInfo.LogInfo.Ex != null)
                {
                    sb.AppendFormat(" Message : {0}    \r\n", syncInfo.LogInfo.Ex.Message);
                    sb.AppendFormat(" StackTrace : {0} \r\n", syncInfo.LogInfo.Ex.StackTrace);
                    sb.AppendFormat(" TargetSite : {0} \r\n", syncInfo.LogInfo.Ex.TargetSite);
                }
            }
            new TNUtils().WriteLog(sb.ToString(), ELogType.Error);
        }
        #endregion

        #region UserSetting

        private void UserSetting(bool isSetLockPwdFlag = false)
        {
            using (FrmUserSettings settingFrom = new FrmUserSettings())
            {
                //设置锁定解锁密码
                if (isSetLockPwdFlag)
                {
                    settingFrom.SetLockPwd();
                }
                settingFrom.ShowDialog();
                TNAppParam.UserLogins.ChangeTNUserLogin(false);
                TNAppParam.UserSetting.WriteUserSetting(TNDataUser.S.Username);
                timerAutoLock.Enabled = TNAppParam.UserSetting.IsAutoLock;
                // The message timer is reapplied only when NewDataPathFlag is 0 (not a backup
                // database), as the sync timer in FrmUserSettings. MsgInterval must be at least 1,
                // as in Load.
                if (TNDataUser.S.NewDataPathFlag == 0)
                {
                    timerMsg.Enabled = TNAppParam.UserSetting.AutoMsg;
                    timerMsg.Interval = TNAppParam.UserSetting.MsgInterval * 60 * 1000;
                }
            }
        }

        #endregion UserSetting

        #region Jobs


        /// <summary>
        /// Fills Percen and then Msg on a sync notice; the messages embed the percent, so it must
        /// come first. The quit-soon body-data type is left untouched.
        /// </summary>
        private static void BulidNotify(TNDataNotify notify)
        {
            if (notify.NotifyType == ENotifyType.SyncOver_QuitSoon_bodyData)
            {
                return;
            }
            BulidPercen(notify);
            BulidMsg(notify);
        }

        /// <summary>
        /// Maps a sync stage to a progress percent. Personal data uses roughly the 0 to 50 range
        /// and group data 50 to 100. Each task stage has a min and a max, and the percent is
        /// interpolated by finished over total tasks.
        /// </summary>
        private static void BulidPercen(TNDataNotify notify)
        {
            // Retry path: the base is 45 for personal data and 95 otherwise. The larger of the
            // stage offset from SyncingTask and the retry count is added; for personal data with
            // RedoTimes 3 and an offset of 1, that gives 48. These comparisons depend on the task
            // stages following SyncingTask in the enum.
            if (notify.NotifyType >= ENotifyType.SyncingTask && notify.RedoTimes > 0)
            {
                if (notify.DataType == ETNDataType.User)
                {
                    notify.Percen = 45;
                }
                else
                {
                    notify.Percen = 95;
                }
                notify.Percen += Math.Max((int)notify.NotifyType - (int)ENotifyType.SyncingTask, notify.RedoTimes);
                return;
            }
            switch (notify.NotifyType)
            {
                case ENotifyType.SyncOver_Success:
                case ENotifyType.SyncOver_Failed:
                case ENotifyType.ConnectServerFailed:
                    notify.Percen = 100;
                    break;
                case ENotifyType.SyncBegin:
                    notify.Percen = 1;
                    break;
                case ENotifyType.SyncInit:
                    notify.Percen = 2;
                    break;
                case ENotifyType.SyncingTask:
                    if (notify.DataType == ETNDataType.User)
                    {
                        notify.MinPercen = 2;
                        notify.MaxPercen = 5;
                    }
                    else
                    {
                        notify.MinPercen = 50;
                        notify.MaxPercen = 55;
                    }
                    break;
                case ENotifyType.SyncingTask_GetDatas:
                    if (notify.DataType == ETNDataType.User)
                    {
                        notify.MinPercen = 5;
                        notify.MaxPercen = 15;
                    }
                    else
                    {
                        notify.MinPercen = 55;
                        notify.MaxPercen = 65;
                    }
                    break;
                case ENotifyType.SyncingTask_GetNotes:
                    if (notify.DataType == ETNDataType.User)
                    {
                        notify.MinPercen = 15;
                        notify.MaxPercen = 25;
                    }
                    else
                    {
                        notify.MinPercen = 65;
                        notify.MaxPercen = 75;
                    }
                    break;
                case ENotifyType.SyncingTask_GetNotesBody:
                    if (notify.DataType == ETNDataType.User)
                    {
                        notify.MinPercen = 25;
                        notify.MaxPercen = 35;
                    }
                    else
                    {
                        notify.MinPercen = 75;
                        notify.MaxPercen = 85;
                    }
                    break;
                case ENotifyType.SyncingTask_GetAtts:
                    if (notify.DataType == ETNDataType.User)
                    {
                        notify.MinPercen = 35;
                        notify.MaxPercen = 45;
                    }
                    else
                    {
                        notify.MinPercen = 85;
                        notify.MaxPercen = 95;
                    }
                    break;
            }
            // Example: a personal GetNotes stage with 3 of 4 tasks done gives 15 + (int)(10 *
            // 0.75) = 15 + 7 = 22, since the cast truncates 7.5 to 7.
            if (notify.NotifyType >= ENotifyType.SyncingTask)
            {
                notify.Percen = notify.MinPercen + (int)((notify.MaxPercen - notify.MinPercen) * (notify.FinishedTaskCount * 1.0 / notify.TotalTaskCount));
            }
        }

        /// <summary>
        /// tag is the personal or group word. It goes into R.Word format strings together with the
        /// percent, and retry notices use their own format.
        /// </summary>
        private static void BulidMsg(TNDataNotify notify)
        {
            string tag = notify.DataType == ETNDataType.User ? "个人" : "群组";
            if (notify.RedoTimes > 0 && notify.NotifyType >= ENotifyType.SyncingTask)
            {
                notify.Msg = string.Format(R.Word[62], tag, notify.Percen);
                return;
            }
            string msg;
            switch (notify.NotifyType)
            {
                // BuilldSuccessMsg stores its text on notify itself, so this branch returns
                // without setting Msg here.
                case ENotifyType.SyncOver_Success:
                    msg = BuilldSuccessMsg(notify);
                    return;
                case ENotifyType.SyncOver_Failed:
                    msg = "同步失败";
                    // A failure message that starts with $ is shown as given, minus the $.
                    // Otherwise a generic failure text is used. The connect-failure branch does
                    // the same without trimming first.
                    if (TNDataSync.S.LogInfo.ShowMsg.Trim().StartsWith("$"))
                    {
                        msg = TNDataSync.S.LogInfo.ShowMsg.Trim().TrimStart(new char[] { '$' });
                    }
                    notify.Msg = msg;
                    return;
                case ENotifyType.SyncBegin:
                    notify.Msg = string.Format("{0}(同步已完成{1}%)", R.Word[46], notify.Percen);
                    return;
                case ENotifyType.ConnectServerFailed:
                    msg = "";
                    if (TNDataSync.S.LogInfo.ShowMsg.StartsWith("$"))
                    {
                        msg = TNDataSync.S.LogInfo.ShowMsg.TrimStart(new char[] { '$' });
                    }
                    else
                    {
                        msg = "连接服务器失败，请检查网络是否正常！";
                    }
                    notify.Msg = msg;
                    return;
                case ENotifyType.SyncInit:
                    notify.Msg = string.Format("{0}(同步已完成{1}%)", R.Word[47], notify.Percen);
                    return;
                case ENotifyType.SyncingTask:
                    notify.Msg = string.Format(R.Word[63], tag, notify.Percen);
                    return;
                case ENotifyType.SyncingTask_GetDatas:
                case ENotifyType.SyncingTask_GetNotes:
                    notify.Msg = string.Format(R.Word[64], tag, notify.Percen);
                    return;
                case ENotifyType.SyncingTask_GetNotesBody:
                case ENotifyType.SyncingTask_GetAtts:
                    notify.Msg = string.Format(R.Word[65], tag, notify.Percen);
                    return;
            }
        }

        /// <summary>
        /// Picks a state phrase, then wraps it with the clock time, the number of data exchanges
        /// and the duration, and stores the result on notify.
        /// </summary>
        private static string BuilldSuccessMsg(TNDataNotify notify)
        {
            string msg = "";
            string state = "同步成功";
            #region 状态的判断
            List<TNTaskInfo> lstTask = TNDataSync.S.TaskListClone;
            // Undownloaded attachments set a partial-success phrase, but a stop or a single
            // finished task below replaces it.
            if (TNDataSync.S.OffsetInfo.UnDownloadCount > 0)
            {
                state = string.Format("同步完成 其中有{0}个附件未能正常处理", TNDataSync.S.OffsetInfo.UnDownloadCount);
            }
            // A SyncStop task anywhere in the cloned list wins. Otherwise a lone finished task
            // names what was done by its command type.
            if (lstTask.Find(item => item.CmdType == ECmdType.SyncStop) != null)
            {
                state = "同步已中止";
            }
            else if (lstTask.Count == 1 && lstTask[0].Finished)
            {
                switch (lstTask[0].CmdType)
                {
                    case ECmdType.SyncCategory://文件夹下的笔记
                        state = "成功同步一个文件夹下的笔记";
                        break;
                    case ECmdType.GetNoteContent://单篇笔记内容
                        state = "成功获取笔记内容";
                        break;
                    case ECmdType.GetProjectLog://更新日志
                        state = "成功获取更新日志";
                        break;                    
                    case ECmdType.GetNote:
                    case ECmdType.ImportNote3:
                        state = R.Word[3501];
                        break;
                    case ECmdType.DownLoadAttachment://单个附件
                        state = "成功下载一个附件";
                        break;
                    case ECmdType.SyncProject:
                        state = "成功同步群组笔记";
                        break;
                    case ECmdType.SyncUser:
                        state = "成功同步个人笔记";
                        break;
                    case ECmdType.RefreshToken:
                    case ECmdType.BindPhone:
                    case ECmdType.UnBinding:
                        state = "成功获取用户信息";
                        break;
                    case ECmdType.SetPushInfoReaded:
                        state = "成功设置消息已读";
                        break;
                    case ECmdType.SetNoteReaded:
                    case ECmdType.SetProjectReaded:
                        state = "成功设置笔记已读";
                        break;
                }
            }
            else if (!lstTask.Exists(delegate(TNTaskInfo task)
            {
                // True when every task's top command is GetNoteContent or SetNoteReaded; an empty
                // list also counts. The phrase is then the same R.Word[3501] used for a lone
                // GetNote.
                return !(task.TopCmdType == ECmdType.GetNoteContent || task.TopCmdType == ECmdType.SetNoteReaded);
            }))
            {
                state = R.Word[3501];
            }
            #endregion
            TimeSpan span = TNDataSync.S.SyncTimeSpan;
            // Example: 75.4 seconds is cast to 75, giving 75 / 60 = 1 minute and 75 % 60 = 15
            // seconds. Under a minute, 42.36 seconds is shown as 42.4 through F1.
            if (span.TotalSeconds >= 60)
            {
                msg = string.Format("{0} {4},与服务器共对比{1}次数据,用时{2}分{3}秒!", new object[]
				{
					DateTime.Now.ToString("HH:mm"),
					TNDataSync.S.LogInfo.SendDataNums,
					(int)TNDataSync.S.SyncTimeSpan.TotalSeconds / 60,
					(int)TNDataSync.S.SyncTimeSpan.TotalSeconds % 60,
					state
				});
            }
            else
            {
                msg = string.Format("{0} {3},与服务器共对比{1}次数据,用时{2}秒!", new object[]
				{
					DateTime.Now.ToString("HH:mm"),
					TNDataSync.S.LogInfo.SendDataNums,
					TNDataSync.S.SyncTimeSpan.TotalSeconds.ToString("F1"),
					state
				});
            }
            notify.Msg = msg;
            return msg;
        }
        #endregion

        #region Form Event

        private void FrmMain_Load(object sender, EventArgs e)
        {
            TNControlTools.SetIme(this);
            // The saved maximized state and the first-use lock prompt apply only to a normal
            // start. A boot auto-start skips them, and so does an auto-login that auto-locks,
            // unless that login was by password.
            if (!TNAppParam.UserSetting.AppBootAutoStart)
            {
                if (!TNAppParam.UserSetting.IsAutoLoginAutoLock || TNAppParam.UserSetting.AppLoginByPwd)
                {
                    if (TNAppParam.UserSetting.WindowState == (int)FormWindowState.Maximized)
                    {
                        WindowState = FormWindowState.Maximized;
                    }
                    // AutoLockTipTimes is increased before asking, so the lock suggestion is
                    // offered only once, whatever the answer.
                    if (TNAppParam.UserSetting.AutoLockTipTimes == 0)
                    {
                        TNAppParam.UserSetting.AutoLockTipTimes++;
                        if (FrmMsg.ShowYesNo("系统检测到您尚未开启“笔记防偷看”功能，是否立即去设置？") == DialogResult.Yes)
                        {
                            this.UserSetting(true);
                        }
                    }
                }
            }

            // Timers and the token refresh start only when sync is possible. MsgInterval is in
            // minutes; for example 5 becomes 5 * 60 * 1000 = 300000 ms.
            if (TNSyncCenter.S.CanSync())
            {
                TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
                timerAutoLock.Enabled = TNAppParam.UserSetting.IsAutoLock;
                timerMsg.Enabled = TNAppParam.UserSetting.AutoMsg;
                timerMsg.Interval = TNAppParam.UserSetting.MsgInterval * 60 * 1000;
                ValdeRixUtils.GetBinding();
                if (TNAppParam.UserLogin.USER_TYPE > 0)
                {
                    // AsyncRefreshToken runs on a pool thread, so the token call does not hold up
                    // Load.
                    new System.Action<string>(AsyncRefreshToken).BeginInvoke(null, null, null);
                }
            }
            new TNAutoUpdate(false).AsyncAutoUpdate();
            // Backdating LastSyncTime by SyncInterval minutes makes the last sync look exactly one
            // interval old at startup.
            TNDataSync.S.LastSyncTime = DateTime.Now.AddMinutes(-TNAppParam.UserSetting.SyncInterval);
        }

        #endregion

        private void btnMore_Click(object sender, EventArgs e)
        {
            cmsMenu.Show(btnMore, new Point(0, this.btnMore.Height));
        }        
        /// <summary>
        /// Hot key callback from TNHotKeyTools. The registered id tells which key fired, and any
        /// other id is ignored.
        /// </summary>
        private void Sys_KeyHook(int registerKey)
        {
            if (registerKey == mShowThinkerHotKey)
            {
                ShowOrHideForm();
                return;
            }
            if (registerKey == mLockHotKey)
            {
                LockAndUnlock();
            }
        }
        /// <summary>
        /// Hides the tray icon and releases the global hot keys when the window is gone.
        /// </summary>
        private void FrmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            notifyIcon.Visible = false;
            StopSysKeyHook();
        }        
        /// <summary>
        /// Callback for TNMain.Wait on a pool thread. It re-enters on the UI thread, shows the
        /// window (which may ask to unlock) and then handles a pending send-to request.
        /// </summary>
        private void WaitOrTimerCallBack(object state, bool timeout)
        {
            if (InvokeRequired)
            {
                Invoke(new WaitOrTimerCallback(WaitOrTimerCallBack), state, timeout);
                return;
            }
            ShowZenvaNia();
            StartReceive();
        }
        private void btnLock_Click(object sender, EventArgs e)
        {
            Lock();
        }
        #region     Active
        private void FrmMain_Activated(object sender, EventArgs e)
        {
            if (!this.mIsActived)
            {
                this.mIsActived = true;
                // Runs once, on the first activation. A boot auto-start hides the window to the
                // tray. When the app was left locked, or auto-login with auto-lock is set without
                // a password login, BoAppLock is cleared so that Lock does its full work instead
                // of returning early.
                if (TNAppParam.UserSetting.AppBootAutoStart || TNAppParam.UserLogin.BoAppLock || (TNAppParam.UserSetting.IsAutoLoginAutoLock && !TNAppParam.UserSetting.AppLoginByPwd))
                {
                    if (TNAppParam.UserSetting.AppBootAutoStart)
                    {
                        mIsAutoLogin = true;
                        this.Visible = false;
                    }
                    if (TNAppParam.UserLogin.BoAppLock || (TNAppParam.UserSetting.IsAutoLoginAutoLock && !TNAppParam.UserSetting.AppLoginByPwd))
                    {
                        TNAppParam.UserLogin.BoAppLock = false;
                        if (this.Lock())
                        {
                            // When Lock returns true it has just set BoAppLock, so this condition
                            // holds and the unlock prompt follows right after locking.
                            if (TNAppParam.UserLogin.BoAppLock || !TNAppParam.UserSetting.AppBootAutoStart)
                            {
                                this.Unlock();
                            }
                        }
                    }
                }
            }
            // Called on every activation; the flag inside makes it do its work only once.
            this.ShowLastOpenNoteList();
        }
        #endregion

        private void pageHome_ViewNoteEvent(object sender, EventArgs e)
        {
            btnAll.State = EButtonState.Enter;
            ShowPanel(1);
            mPageAll.ShowAllNote();
        }

        /// <summary>
        /// A new note from Home opens the All page first and then starts the note through
        /// NewNote(0). The send-to path uses NewNote(1).
        /// </summary>
        private void pageHome_NewNoteEvent(object sender, EventArgs e)
        {
            btnAll.State = EButtonState.Enter;
            ShowPanel(1);
            mPageAll.ShowAllNote();
            mPageAll.NewNote(0);
        }

        /// <summary>
        /// The sender carries the folder to open. A sender that is not a TNDataCategory is ignored.
        /// </summary>
        private void mPageHome_ViewCatEvent(object sender, EventArgs e)
        {
            TNDataCategory cat = sender as TNDataCategory;
            if (cat == null)
            {
                return;
            }
            btnCat.State = EButtonState.Enter;
            ShowPanel(2);
            mPageCat.NavigateToCat(cat);
        }

        /// <summary>
        /// A delete in the All page leaves the category page out of date, so it is flagged and
        /// redrawn.
        /// </summary>
        private void pageAll_DeleteNoteEvent(List<TNDataNote> lsNote, long catLocalId, ETNDataType dataType)
        {
            mPageCat.RefreshIconList = true;
            mPageCat.RefreshCatUI();
        }

        private void pageAll_AddNoteEvent(long noteLocalId, long catLocalId, ETNDataType dataType)
        {
            mPageCat.RefreshIconList = true;
            mPageCat.RefreshCatUI();
        }

        /// <summary>
        /// Copying a personal note needs at least one group. CopyNote is called with no target
        /// folder, and the group list is flagged for rebuild only when it returns true.
        /// </summary>
        private void pageAll_CopyNoteEvent(long noteLocalId)
        {
            if (TNDataUser.S.ProCatList.Count == 0)
            {
                FrmMsg.ShowNormal("您还没有加入任何群组，请在加入群组后再进行复制!");
                return;
            }
            bool bol = ValdeRixUtils.S.CopyNote(noteLocalId);
            if (bol)
            {
                mPageGroup.RefreshIconList = true;
            }
        }

        private void pageCat_AddNoteEvent(long noteLocalId, long catLocalId, ETNDataType dataType)
        {
            mPageAll.RefreshIconList = true;
            mPageAll.RefreshAllUI();
        }

        private void pageCat_DeleteNoteEvent(List<TNDataNote> lsNote, long catLocalId, ETNDataType dataType)
        {
            mPageAll.RefreshIconList = true;
            mPageAll.RefreshAllUI();
        }

        /// <summary>
        /// A copy from a group goes to the default folder. On success both personal lists are
        /// flagged, to rebuild when they are next shown.
        /// </summary>
        private void pageGroup_CopyNoteEvent(long noteLocalId)
        {
            bool bol = ValdeRixUtils.S.CopyNote(noteLocalId, TNDataUser.S.GetDefaultCat());
            if (bol)
            {
                mPageAll.RefreshIconList = true;
                mPageCat.RefreshIconList = true;
            }
        }

        /// <summary>
        /// Moving notes between folders refreshes only the page for that data type.
        /// </summary>
        private void S_ChangeCategoryEvent(List<TNDataNote> lsNote, long fromCatLocalId, long toCatLocalId, ETNDataType dataType)
        {
            if (dataType == ETNDataType.User)
            {
                mPageCat.RefreshIconList = true;
                mPageCat.RefreshCatUI();
            }
            else
            {
                mPageGroup.RefreshIconList = true;
                mPageGroup.RefreshGroupUI();
            }
        }

        /// <summary>
        /// A saved note is updated in place in the pages for its data type, not by rebuilding the
        /// lists.
        /// </summary>
        private void S_SaveNoteEvent(TNDataNote note, ETNDataType dataType)
        {
            if (dataType == ETNDataType.User)
            {
                mPageAll.UpdateNote(note);
                mPageCat.UpdateNote(note);
                return;
            }
            mPageGroup.UpdateNote(note);
        }

        /// <summary>
        /// A new tag goes to the category page; a sender that is not a TNDataTag reaches AddTag as
        /// null.
        /// </summary>
        private void S_AddTagEvent(object sender, EventArgs e)
        {
            mPageCat.AddTag(sender as TNDataTag);
        }

        private void S_CopyNoteEvent(long noteLocalId, ETNDataType dataType)
        {
            if (dataType == ETNDataType.User)
            {
                this.pageAll_CopyNoteEvent(noteLocalId);

            }
            else
            {
                this.pageGroup_CopyNoteEvent(noteLocalId);
            }
        }        

        /// <summary>
        /// Shared click handler for the toolbar buttons. The Tag string picks the action, and
        /// clicking the page already in front does nothing.
        /// </summary>
        private void btnHome_Click(object sender, EventArgs e)
        {
            if (((sender as TNPanel)).Equals(mActiveButton))
            {
                return;
            }
            // Tag must be set on every button that uses this handler. The designer sets Home, All,
            // Cat, Group, Set and Sync.
            string tag = (sender as Control).Tag.ToString();
            switch (tag)
            {
                case "Home":
                    ShowPanel(0);
                    mPageHome.SetUserInfo();
                    mPageHome.SetQuickCat();
                    break;
                case "All":
                    ShowPanel(1);
                    mPageAll.RefreshAllUI();
                    break;
                case "Cat":
                    ShowPanel(2);
                    break;
                case "Group":
                    ShowPanel(3);
                    break;
                case "Set":
                    UserSetting(false);
                    break;
                case "Sync":
                    // The Sync button also stops: during a sync it queues a SyncStop task and
                    // shows a balloon instead of starting another sync.
                    if (TNDataSync.S.IsSyncing)//正在同步
                    {
                        TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.SyncStop, ECmdType.SyncStop));
                        this.SetNotifyBalloonTip(R.Word[3500]);
                        return;
                    }
                    string strInfo = "";
                    // Same save-first rule as StartSyncEvent. A failed save cancels the manual
                    // sync, and the timer returns to the AutoSync setting.
                    if (!ValdeRixUtils.S.SaveNote(ref strInfo))
                    {
                        TNSyncCenter.S.SetTimerEnableToSync(false);
                        FrmMsg.ShowNormal(strInfo);
                        TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
                        return;
                    }
                    TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.SyncAll, ECmdType.QuitSync));
                    break;
            }
        }

        /// <summary>
        /// Keeps a single selected page button. When a selectable button enters Enter, the previous
        /// active one is set back to Normal and both tracking fields point to the new one.
        /// </summary>
        private void btnHome_StateChanged(object sender, EventArgs e)
        {
            if ((sender as TNPanel).State == EButtonState.Enter && (sender as TNPanel).CanSelected)
            {
                if (mActiveButton != null && !sender.Equals(mActiveButton))
                {
                    mActiveButton.State = EButtonState.Normal;
                }
                mActiveButton = sender as TNPanel;
                mLastActiveButton = sender as TNPanel;
            }
        }

        /// <summary>
        /// Double-clicking the top bar or logo toggles maximize, as a title bar would.
        /// </summary>
        private void pnlLeft_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            base.btnMax_Click(sender, e);
        }

        /// <summary>
        /// Mouse moves over the top bar or logo go to FrmBase.MoveForm to drag the window.
        /// </summary>
        private void pnlLeft_MouseMove(object sender, MouseEventArgs e)
        {
            base.MoveForm(e);
        }

        private void pnlTopLogo_MouseClick(object sender, MouseEventArgs e)
        {
            ValdeRixUtils.LoginWeb("home");
        }
        #region Menu Item Event
        /// <summary>
        /// Imports one .enex file into the default folder on the UI thread, unlike the txt and zip
        /// imports. It waits until the import is done, then refreshes the pages and reports the
        /// count.
        /// </summary>
        private void tsmItemImportFromEvernote_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.InitialDirectory = TNAppParam.UserSetting.LastSelectedPath;
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                ofd.RestoreDirectory = true;
                ofd.Multiselect = false;
                ofd.Filter = "Evernote文件(*.enex)|*.enex";
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                    
                TNAppParam.UserSetting.LastSelectedPath = Path.GetDirectoryName(ofd.FileName);
                string desc = "";
                List<TNDataNote> lst = new List<TNDataNote>();
                TNDataCategory cat = TNDataUser.S.GetDefaultCat();
                // With no default folder the import is dropped without a message, after the
                // directory has already been saved.
                if(cat == null)
                {
                    return;
                }
                if (!new TNImport().ImportFromEvernote(ofd.FileName, cat, ref desc, lst))
                {
                    FrmMsg.ShowNormal(string.Format("导入失败：[{0}]", desc));
                    return;
                }                
                // The UI thread is already current here, so RefreshImportUI runs directly; 0 is
                // passed as the type.
                this.RefreshImportUI(0);
                FrmMsg.ShowNormal(string.Format("共导入{0}篇笔记!", lst.Count));
            }
        }
        private void tsmImportFromTxt_Click(object sender, EventArgs e)
        {
            this.ImportFromTxt();
        }

        private void tsmImportFrmZip_Click(object sender, EventArgs e)
        {
            this.ImportFromZip();
        }

        private void tsmItemBackup_Click(object sender, EventArgs e)
        {
           // The prompt warns that the app will exit for the backup. Any answer but Yes leaves
           // everything as it was.
           DialogResult dr = FrmMsg.ShowYesNo("请在备份前确定已经同步所有数据，\r\n以免数据备份不全的情况发生，备份数据时将退出轻笔记！\r\n\r\n您是否要继续？");
            if (dr != DialogResult.Yes)
            {
                return;
            }
            // The updater starts only if ExitZenvaNia(false) reports success. It runs from the
            // install folder with /backup.
            if (ValdeRixUtils.S.ExitZenvaNia(false))
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = Path.Combine(Application.StartupPath, "ZenvaNia.Update.exe"),
                    Arguments = "/backup"
                });
            }            
        }

        /// <summary>
        /// Same flow as backup, with /revert passed to the updater. The designer hides this menu
        /// item.
        /// </summary>
        private void tsmItemRevert_Click(object sender, EventArgs e)
        {
            DialogResult dr = FrmMsg.ShowYesNo("还原数据时轻笔记将会退出!\r\n是否继续？");

            if (dr != DialogResult.Yes)
            {
                return;
            }
            if (ValdeRixUtils.S.ExitZenvaNia(false))
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = Path.Combine(Application.StartupPath, "ZenvaNia.Update.exe"),
                    Arguments = "/revert"
                });
            }            
        }

        private void tsmItemClearDb_Click(object sender, EventArgs e)
        {
            // The sync timer is stopped, and the UI thread waits 25 ms before it reads IsSyncing.
            TNSyncCenter.S.SetTimerEnableToSync(false);
            Thread.Sleep(25);
            if (TNDataSync.S.IsSyncing)//正在同步
            {
                FrmMsg.ShowNormal("正在同步笔记,\r\n请稍后重试！");
                TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
                return;
            }
            using (FrmClearData frmClear = new FrmClearData())
            {                
                // Cancelling the confirm dialog restores the timer. On OK the timer stays off,
                // because the app exits below.
                if (frmClear.ShowDialog() != DialogResult.OK)
                {
                    TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
                    return;
                }
            }
            try
            {                
                // The current tick count is encoded with TNAESEncode and passed with /clear to the
                // updater. Application.Exit runs even if starting the updater threw and its
                // message was shown.
                string clearTag = DateTime.Now.Ticks.ToString();
                string encode = TNDataConverter.TNAESEncode(clearTag);
                Process.Start(new ProcessStartInfo
                {
                    Arguments = string.Format("{0} {1}", "/clear", encode),
                    FileName = Path.Combine(Application.StartupPath, "ZenvaNia.Update.exe")
                });
            }
            catch (Exception ex)
            {
                FrmMsg.ShowNormal(ex.Message);
            }
            Application.Exit();
        }

        void tsmItemUserInfo_Click(object sender, EventArgs e)
        {
            // The home page's user area is refreshed after ShowUserInfo returns.
            ValdeRixUtils.ShowUserInfo();
            this.mPageHome.SetUserInfo();
        }
        
        /// <summary>
        /// Proxy settings can be changed only while no sync is running. The sync timer is paused
        /// while the dialog is open and restored to AutoSync afterwards, whether or not the server
        /// changed.
        /// </summary>
        private void tsmItemSocketSet_Click(object sender, EventArgs e)
        {
            if (TNDataSync.S.IsSyncing)//正在同步
            {
                FrmMsg.ShowNormal("正在同步笔记,\r\n请稍后重试！");
                return;
            }
            TNSyncCenter.S.SetTimerEnableToSync(false);
            using (FrmLoginSetting frmLoginSetting = new FrmLoginSetting())
            {
                frmLoginSetting.OnlyProxySetting();
                frmLoginSetting.Server = TNDataSync.S.ServerInfo;
                if (frmLoginSetting.ShowDialog() == DialogResult.OK)
                {
                    TNDataSync.S.SetServer(frmLoginSetting.Server);
                }
            }
            TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);
        }
        private void tsmItemUserSettings_Click(object sender, EventArgs e)
        {
            UserSetting();
        }

        private void tsmItemCheckRevision_Click(object sender, EventArgs e)
        {
            // true is passed here; FrmMain_Load uses false for its startup check.
            new TNAutoUpdate(true).AsyncAutoUpdate();
        }

        private void tsmItemAbout_Click(object sender, EventArgs e)
        {
            new FrmAbout().ShowDialog();
        }

        private void tsmItemContact_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.LoginWeb("feedback");
        }

        private void tsmItemGuize_Click(object sender, EventArgs e)
        {
            new FrmContribution().ShowDialog();
        }

        private void tsmItemHotKey_Click(object sender, EventArgs e)
        {            
        }

        private void tsmItemQQ_Click(object sender, EventArgs e)
        {
            string url = "http://wpa.qq.com/msgrd?V=1&Uin=10000";
            TNUtils.RunProcess(url);
        }

        private void tsmItemFAQ_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.LoginWeb("help");
        }

        /// <summary>
        /// Opens a mailto link with an empty recipient and the invite text. A user with a server id
        /// gets an invite code built from UserId inserted. If the exception text matches the
        /// no-associated-program message, the invite is copied to the clipboard instead; any other
        /// launch error shows nothing.
        /// </summary>
        private void tsmSendEmail_Click(object sender, EventArgs e)
        {
            string mailToContent = "";
            string emailContent = "";
            if (TNDataUser.S.UserId > 0)
            {
                string inviteCode = TNInviteCodeTools.ToInviteCode(TNDataUser.S.UserId);
                emailContent = string.Format("我发现了一款好用的软件，叫做轻笔记。我的资料编写都放在了轻笔记中进行，电脑中不再有拖慢系统的琐碎文件，U盘也成为了多余的东西，利用云存储我可以随时随地在电脑和手机上使用这些信息。现在轻笔记还推出了群组功能，我们可以一起通过它组织活动，注册时记得填上我的邀请码{0}，就可以获得3G的免费空间，同时我也可以增加100M空间。点击(http://www.notes.example/)立即注册，畅享轻笔记带来的全新生活体验！", inviteCode);
                mailToContent = string.Format("mailto:{0}?subject={1}&body={2}", "", "来自轻笔记的邀请", emailContent);
            }
            else
            {
                emailContent = "我发现了一款好用的软件，叫做轻笔记。我的资料编写都放在了轻笔记中进行，电脑中不再有拖慢系统的琐碎文件，U盘也成为了多余的东西，利用云存储我可以随时随地在电脑和手机上使用这些信息。现在轻笔记还推出了群组功能，我们可以一起通过它组织活动，注册就可以获得3G的免费空间。点击(http://www.notes.example/)立即注册，畅享轻笔记带来的全新生活体验！";
                mailToContent = string.Format("mailto:{0}?subject={1}&body={2}", "", "来自轻笔记的邀请", emailContent);
            }
            try
            {
                System.Diagnostics.Process.Start(mailToContent);
            }
            catch(Exception ex)
            {
                if (ex.Message.IndexOf("没有应用程序与此操作的指定文件有关联") > -1)
                {
                    try
                    {
                        Clipboard.SetText(emailContent, TextDataFormat.Text);
                        FrmMsg.ShowNormal("您的系统没有安装Email客户端，无法直接发送邀请信!\r\n您的邀请信内容已经被复制到剪切板!");
                    }
                    catch(Exception exe)
                    {
                        Console.WriteLine(exe.Message);
                        FrmMsg.ShowNormal("复制失败,请重试!");
                    }                    
                }
            }
        }

        /// <summary>
        /// Copies the same invite text as the email to the clipboard. A clipboard error shows a
        /// retry message.
        /// </summary>
        private void tsmCopyEmail_Click(object sender, EventArgs e)
        {
            string result = "";
            if (TNDataUser.S.UserId > 0)
            {
                string inviteCode = TNInviteCodeTools.ToInviteCode(TNDataUser.S.UserId);
                result = string.Format("我发现了一款好用的软件，叫做轻笔记。我的资料编写都放在了轻笔记中进行，电脑中不再有拖慢系统的琐碎文件，U盘也成为了多余的东西，利用云存储我可以随时随地在电脑和手机上使用这些信息。现在轻笔记还推出了群组功能，我们可以一起通过它组织活动，注册时记得填上我的邀请码{0}，就可以获得3G的免费空间，同时我也可以增加100M空间。点击(http://www.notes.example/)立即注册，畅享轻笔记带来的全新生活体验！", inviteCode);
            }
            else
            {
                result ="我发现了一款好用的软件，叫做轻笔记。我的资料编写都放在了轻笔记中进行，电脑中不再有拖慢系统的琐碎文件，U盘也成为了多余的东西，利用云存储我可以随时随地在电脑和手机上使用这些信息。现在轻笔记还推出了群组功能，我们可以一起通过它组织活动，注册就可以获得3G的免费空间。点击(http://www.notes.example/)立即注册，畅享轻笔记带来的全新生活体验！";
            }
            try
            {
                Clipboard.SetText(result, TextDataFormat.Text);
                FrmMsg.ShowNormal("您的邀请信内容已经被复制到剪切板!");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                FrmMsg.ShowNormal("复制失败,请重试!");
            }     
        }

        /// <summary>
        /// Copies the invite code built from UserId; clipboard errors show a retry message.
        /// </summary>
        private void tsmCopyInvoteCode_Click(object sender, EventArgs e)
        {
            try
            {
                string result = TNInviteCodeTools.ToInviteCode(TNDataUser.S.UserId);
                Clipboard.SetText(result, TextDataFormat.Text);
                FrmMsg.ShowNormal("您的邀请码已经被复制到剪切板!");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                FrmMsg.ShowNormal("复制失败,请重试!");
            }  
        }

        private void btnComment_Click(object sender, EventArgs e)
        {
            using (FrmCommitComments frm = new FrmCommitComments())
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// A running sync brings the window up before LogoutZenvaNia(false). The expired-token and
        /// forced-logout paths call it with true.
        /// </summary>
        private void tsmItemLogout_Click(object sender, EventArgs e)
        {
            if (TNDataSync.S.IsSyncing)
            {
                ShowZenvaNia();               
            }            
            ValdeRixUtils.S.LogoutZenvaNia(false);
        }

        /// <summary>
        /// The main menu and the tray menu exit items both route here.
        /// </summary>
        private void tsmItemExit_Click(object sender, EventArgs e)
        {
            TNExit();            
        }
        #endregion Menu Item Event

        #region Notify Event

        private void lblUrl_Click(object sender, EventArgs e)
        {
            ValdeRixUtils.LoginWeb("home");
        }

        /// <summary>
        /// The first left click after a boot auto-start clears mIsAutoLogin and toggles twice
        /// through ShowOrHideForm. Later left clicks call ShowZenvaNia.
        /// </summary>
        private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (mIsAutoLogin)
                {
                    mIsAutoLogin = false;
                    // Traced: the window is hidden, so the first call shows it through
                    // ShowZenvaNia. The second call then finds it visible and not minimized and
                    // hides it again. If unlocking is refused, both calls find it hidden and
                    // prompt in turn.
                    ShowOrHideForm();
                    ShowOrHideForm();
                    Application.DoEvents();
                    return;
                }
                ShowZenvaNia();
            }
        }

        private void tsmItem_Show_Click(object sender, EventArgs e)
        {
            ShowOrHideForm();
        }

        private void tsmItem_Lock_Click(object sender, EventArgs e)
        {
            LockAndUnlock();
        }

        #endregion Notify Event
         
        #region Sync

        /// <summary>
        /// Status runner for every sync notice. The single input must be a TNDataNotify;
        /// BulidNotify fills it, and its text is shown without a leading $. The text is also logged
        /// when debugging or after a sync error. Any other input count is ignored, and an input of
        /// the wrong type throws.
        /// </summary>
        private void Sync_SetStatus(TNAction action)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<TNAction>(this.Sync_SetStatus), action);
                return;
            }
            if (Disposing || IsDisposed)
            {
                return;
            }
            if (action.Inputs.Count != 1)
            {
                return;
            }
            TNDataNotify notify = action.Inputs[0] as TNDataNotify;
            if (notify == null)
            {
                throw new ArgumentNullException(" TNDataNotify:notify ");
            }
            BulidNotify(notify);
            string msg = notify.Msg;
            if (msg == null)
            {
                msg = "";
            }
            if (TNAppParam.Debug || TNDataSync.S.IsSyncError)
            {
                new TNUtils().WriteLog(notify.Msg, ELogType.Log);
            }
            SetStatus(msg.TrimStart(new char[]
				{
					'$'
				}));
        }

        private void Sync_SyncSuccessEvent(TNAction action)
        {
            // ResetTime is cleared once it is used, so LastSyncTime restarts from now only for the
            // sync that asked for it.
            if (TNDataSync.S.ResetTime)
            {
                TNDataSync.S.ResetTime = false;
                TNDataSync.S.LastSyncTime = DateTime.Now;
            }
            TNDataNotify notify = new TNDataNotify(ENotifyType.SyncOver_Success, ETNDataType.Base);
            // The SetStatus child action builds and shows the success notice, so notify.Msg is
            // filled before it is logged.
            action.RunChildAction(ECmdType.SetStatus, new object[]
				{
					notify
				});
            new TNUtils().WriteLog(notify.Msg);
            SyncSuccessExit(action);
        }

        /// <summary>
        /// Completes an exit that TNExit or WndProc handed to the sync. IsSyncOverExit is cleared
        /// first, so this runs once. A visible window asks before exiting; a hidden one exits
        /// without asking.
        /// </summary>
        private void SyncSuccessExit(TNAction action)
        {
            if (InvokeRequired)
            {
                base.Invoke(new System.Action<TNAction>(this.SyncSuccessExit), action);
                return;
            }
            if (Disposing || IsDisposed)
            {
                return;
            }
            if (TNDataSync.S.IsSyncOverExit)
            {
                TNDataSync.S.IsSyncOverExit = false;
                if (Visible && FrmMsg.ShowYesNo("同步已完毕，是否退出？") != DialogResult.Yes)
                    return;
                ValdeRixUtils.S.ExitZenvaNia(true);
            }
        }

        private void Sync_SyncFaieldEvent(TNAction action)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<TNAction>(this.Sync_SyncFaieldEvent), action);
                return;
            }
            if (Disposing || IsDisposed)
            {
                return;
            }
            // LastSyncTime is moved back by SyncInterval minus SyncFailureReSyncMin, so
            // LastSyncTime plus SyncInterval lands SyncFailureReSyncMin minutes from now. Example:
            // interval 30 and retry 5 give addMin -25.
            int addMin = -TNAppParam.UserSetting.SyncInterval + TNAppParam.UserSetting.SyncFailureReSyncMin;
            TNDataSync.S.LastSyncTime = DateTime.Now.AddMinutes(addMin);
            TNDataNotify notify = new TNDataNotify(ENotifyType.SyncOver_Failed, ETNDataType.Base);
            action.RunChildAction(ECmdType.SetStatus, new object[]
			{
				notify
			});
            // A login-failure or must-upgrade message, found by its text, logs the user out
            // instead of the usual failure steps, and no deferred exit is offered.
            if (notify.Msg.IndexOf("登录服务器失败") > -1 || notify.Msg.IndexOf("您必须升级才可以继续使用") > -1)
            {
                this.ShowZenvaNia();
                FrmMsg.ShowNormal(string.Format("{0}\r\n轻笔记将要退出登录!", notify.Msg.TrimStart(new char[] { '$' })));
                ValdeRixUtils.S.LogoutZenvaNia(true);
                return;
            }
            // Otherwise the error is logged, each unfinished task's UI is told of the failure, and
            // a deferred exit is offered if one is pending.
            WriteLog();
            RefreshTaskUIForNotFinish();
            SyncFailedExit(notify.Msg);
            
        }

        /// <summary>
        /// After a failed or unreachable sync, each task in the cloned list that is still
        /// unfinished has its window or page told of the failure by top command type, and is then
        /// marked finished.
        /// </summary>
        private void RefreshTaskUIForNotFinish()
        {
            foreach (var item in TNDataSync.S.TaskListClone)
            {
                if (!item.Finished)
                {
                    #region switch
                    Form form = null;
                    switch (item.TopCmdType)
                    {
                        case ECmdType.AddComment:
                            ValdeRixUtils.S.RefreshAddComment(item);
                            break;
                        case ECmdType.ShareByEmailNew:
                        case ECmdType.ShareByEmailReset:
                        case ECmdType.ShareByAnonymousNew:
                        case ECmdType.ShareByAnonymousReset:
                            // Share requests show the server message with any leading $ removed.
                            string msg = TNDataSync.S.LogInfo.ShowMsg.TrimStart(new char[] { '$' });
                            FrmMsg.ShowNormal(string.Format("分享笔记失败\r\n{0}", msg));
                            break;
                        case ECmdType.ShareByEmail:
                            // Only the first live FrmShareEmail is told of the failure; the inner
                            // break leaves the loop.
                            for (int i = 0; i < Application.OpenForms.Count; i++)
                            {
                                form = Application.OpenForms[i];
                                if (!form.Disposing && !form.IsDisposed && form is FrmShareEmail)
                                {
                                    (form as FrmShareEmail).Failed(TNDataSync.S.LogInfo.ShowMsg.TrimStart(new char[] { '$' }));
                                    break;
                                }
                            }
                            break;
                        case ECmdType.UnBinding:
                            UnBinding(item);
                            break;
                        default:
                            break;
                    }
                    #endregion
                    item.Finished = true;
                }
            }
        }
        /// <summary>
        /// Failure counterpart of SyncSuccessExit. A pending deferred exit shows the window if it
        /// is hidden and asks, with the failure text, whether to exit anyway. No keeps the app
        /// running.
        /// </summary>
        private void SyncFailedExit(string msg)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<string>(SyncFailedExit), msg);
                return;
            }        
            if (TNDataSync.S.IsSyncOverExit)
            {
                TNDataSync.S.IsSyncOverExit = false;
                if (!this.Visible)
                {
                    ShowZenvaNia();
                }
                if (DialogResult.Yes == FrmMsg.ShowYesNo(msg + ",您是否要退出？"))
                {
                    ValdeRixUtils.S.ExitZenvaNia(true);
                }                
            }           
        }

        /// <summary>
        /// Like the sync failure handler, but it uses ConnectServerFailureReSyncMin as the retry
        /// delay. It neither writes the error log nor checks for a forced logout.
        /// </summary>
        private void Sync_ConnectServerFaieldEvent(TNAction action)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<TNAction>(Sync_ConnectServerFaieldEvent), action);
                return;
            }
            TNDataNotify notify = new TNDataNotify(ENotifyType.ConnectServerFailed, ETNDataType.Base);
            action.RunChildAction(ECmdType.SetStatus, new object[] 
			{
				notify
			});
            int addMin = -TNAppParam.UserSetting.SyncInterval + TNAppParam.UserSetting.ConnectServerFailureReSyncMin;
            TNDataSync.S.LastSyncTime = DateTime.Now.AddMinutes(addMin);
            RefreshTaskUIForNotFinish();
            SyncFailedExit(notify.Msg);            
        }

        private void Sync_RefreshUIEvent(TNAction action)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Invoke blocks until the UI work is done. Only after that is NextTaskAtOnce
                    // cleared, on the calling thread.
                    Invoke(new System.Action<TNAction>(Sync_RefreshUIEvent), action);
                    if (TNDataSync.S.NextTaskAtOnce)
                    {
                        TNDataSync.S.NextTaskAtOnce = false;
                    }
                    return;
                }
                if (Disposing || IsDisposed)
                {
                    return;
                }
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
                #region ExChageData
                // After a sync error the user data is reloaded and every page is flagged and
                // redrawn, skipping the finer per-note logic below.
                if (TNDataSync.S.IsSyncError)
                {
                    ReloadTNDataUser(task);    
                    mPageHome.SetUserInfo();
                    mPageHome.SetQuickCat(); 

                    mPageAll.RefreshIconList = true;
                    mPageCat.RefreshIconList = true;
                    mPageCat.RefreshLineList = true;
                    mPageAll.RefreshAllUI();
                    mPageCat.RefreshCatUI();
                    mPageGroup.RefreshNavigate = true;
                    mPageGroup.RefreshIconList = true;
                    mPageGroup.RefreshLineList = true;
                    mPageGroup.RefreshGroupUI();
                    return;
                }
                #endregion
                if (TNAppParam.Debug)
                {
                    string msg = TNDataConverter.SerializeToString(TNDataSync.S.UIInfo);
                    new TNUtils().WriteLog(msg, ELogType.Other, "RefreshUI");
                }
                // Notes that were both downloaded and uploaded in this sync are dropped from the
                // download list. For example, down [3, 5, 8] with up [5] leaves [3, 8].
                List<long> lsNoteLocalId = TNDataSync.S.UIInfo.DownNoteLocalIdList;
                if (TNDataSync.S.UIInfo.UpNoteLocalIdList.Count > 0)
                {
                    lsNoteLocalId.RemoveAll(lg =>
                        TNDataSync.S.UIInfo.UpNoteLocalIdList.Contains(lg)
                        );
                }
                // The user data is reloaded when the cache list, the changed note ids or the
                // default folder changed.
                if (TNDataSync.S.UIInfo.IsRefreshCacheList || (lsNoteLocalId != null && lsNoteLocalId.Count > 0) || TNDataSync.S.UIInfo.IsRefreshDefaultCat)
                {               
                    ReloadTNDataUser(task);
                }

                TNDataNote refreshNote = null;
                // A single GetNote task updates just that note in place. Otherwise the list pages
                // are rebuilt when anything changed.
                if (task.TopCmdType == ECmdType.GetNote)
                {
                    refreshNote = TNFactory.GetCompleteNote(task.LocalId, 0);
                }
                if (task.DataType == ETNDataType.User)
                {
                    mPageHome.SetUserInfo();
                    mPageHome.SetQuickCat();
                    if (refreshNote != null)
                    {
                        mPageCat.RefreshLineList = true;
                        mPageCat.RefreshCatUI();
                        mPageCat.UpdateNote(refreshNote);
                        mPageAll.UpdateNote(refreshNote);
                    }
                    else if (lsNoteLocalId != null && lsNoteLocalId.Count > 0 || (TNDataSync.S.UIInfo.IsRefreshCacheList || TNDataSync.S.UIInfo.IsRefreshDefaultCat))
                    {
                        mPageAll.RefreshIconList = true;
                        mPageCat.RefreshIconList = true;
                        mPageCat.RefreshLineList = true;
                        mPageAll.RefreshAllUI();
                        mPageCat.RefreshCatUI();
                    }
                }
                else if (task.DataType == ETNDataType.Group)
                {
                    if (refreshNote != null)
                    {
                        mPageGroup.RefreshLineList = true;
                        mPageGroup.RefreshGroupUI();
                        mPageGroup.UpdateNote(refreshNote);
                    }
                    else if (task.TopCmdType != ECmdType.GetNote)
                    {
                        if (lsNoteLocalId != null && lsNoteLocalId.Count > 0 || TNDataSync.S.UIInfo.IsRefreshCacheList)
                        {
                            mPageGroup.RefreshNavigate = true;
                            mPageGroup.RefreshIconList = true;
                            mPageGroup.RefreshLineList = true;
                            mPageGroup.RefreshGroupUI();
                        }
                    }
                }
                // With no changed note ids, the UIInfo flags and lists are left as they are.
                if (lsNoteLocalId == null || lsNoteLocalId.Count == 0)
                {
                    return;
                }
                // RefreshUI receives the task and the changed ids, and then the UIInfo flags and
                // both id lists are reset.
                ValdeRixUtils.S.RefreshUI(task,lsNoteLocalId);
                TNDataSync.S.UIInfo.IsRefreshCacheList = false;
                TNDataSync.S.UIInfo.IsRefreshNoteList = false;
                TNDataSync.S.UIInfo.DownNoteLocalIdList.Clear();
                TNDataSync.S.UIInfo.UpNoteLocalIdList.Clear();           
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, so a UI refresh failure does not reach
                // the caller.
                new TNUtils().WriteLog(ex, ELogType.Exception, "释放资源RefreshUI");
            }
        }
        #region YES
        /// <summary>
        /// Reload type 1 is passed for personal data and 2 for group data.
        /// </summary>
        private static void ReloadTNDataUser(TNTaskInfo task)
        {
            int reloadDataType = 1;
            if (task.DataType == ETNDataType.Group)
            {
                reloadDataType = 2;
            }
            new TNFactory().GetIDownLoad().DownLoadFullUser(TNDataUser.S, reloadDataType);            
        }     
        /// <summary>
        /// Attachment counterpart of Sync_RefreshUIEvent. When attachments arrived, the notes
        /// holding them are refreshed and the pages for the task's data type are redrawn, then the
        /// list is cleared. An empty list returns early.
        /// </summary>
        private void Sync_RefreshAttEvent(TNAction action)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new System.Action<TNAction>(Sync_RefreshAttEvent), action);
                    if (TNDataSync.S.NextTaskAtOnce)
                    {
                        TNDataSync.S.NextTaskAtOnce = false;
                    }
                    return;
                }
                if (Disposing || IsDisposed)
                {
                    return;
                }
                if (TNDataSync.S.UIInfo.DownAttNoteLocalIdList.Count == 0)
                {
                    return;
                }
                List<long> lsAttNoteLocalId = TNDataSync.S.UIInfo.DownAttNoteLocalIdList;
                TNTaskInfo curTask = action.Inputs[0] as TNTaskInfo;
                ValdeRixUtils.S.RefreshAtt(lsAttNoteLocalId);

                if (curTask.DataType == ETNDataType.User)
                {
                    mPageAll.RefreshIconList = true;
                    mPageAll.RefreshAllUI();
                    mPageCat.RefreshIconList = true;
                    mPageCat.RefreshCatUI();
                }
                else if (curTask.DataType == ETNDataType.Group)
                {
                    mPageGroup.RefreshIconList = true;
                    mPageGroup.RefreshGroupUI();
                }
                TNDataSync.S.UIInfo.DownAttNoteLocalIdList.Clear();
            }
            catch (Exception ex)
            {
                new TNUtils().WriteLog(ex, ELogType.Exception, "释放资源RefreshATT");
            }
        }
        #endregion
        /// <summary>
        /// Shows a tray balloon from a single string input. It serves FrmMain_Notify and
        /// ShowProgress, including the import results from FinishedImport.
        /// </summary>
        private void UI_FrmMain_Notify(TNAction action)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<TNAction>(UI_FrmMain_Notify), action);
                return;
            }
            if (action.Inputs.Count != 1)
            {
                return;
            }
            SetNotifyBalloonTip(action.Inputs[0] as string);
        }

        /// <summary>
        /// Per-task completion router. Once on the UI thread, the task's top command type picks the
        /// window or page to update; other types are ignored.
        /// </summary>
        private void Sync_RefreshTaskUI(TNAction action)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<TNAction>(Sync_RefreshTaskUI), action);
                if (TNDataSync.S.NextTaskAtOnce)
                {
                    TNDataSync.S.NextTaskAtOnce = false;
                }
                return;
            }

            if (Disposing || IsDisposed)
            {
                return;
            }
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            switch (task.TopCmdType)
            {
                case ECmdType.GetNote:
                case ECmdType.GetNoteContent:
                    this.RefreshGetNoteContent(task);
                    break;
                case ECmdType.DownLoadAttachment:
                    this.RefreshSingleAttachment(task);
                    break;
                case ECmdType.AddComment:
                    ValdeRixUtils.S.RefreshAddComment(task);
                    break;
                case ECmdType.GetPushInfo:
                    this.RefreshGetPushInfo(task);
                    break; 
                case ECmdType.GetProjectLog:
                case ECmdType.SetProjectReaded:
                    this.RefreshGetProjectLogAndSetProjectReaded(task);
                    break;
                case ECmdType.ImportNote3:      //分享笔记回传的任务
                    this.UploadSinlgeNote(task);
                    break;
                case ECmdType.UnBinding:
                    UnBinding(task);
                    break;
                case ECmdType.ShareByEmailNew:
                case ECmdType.ShareByEmailReset:
                case ECmdType.ShareByAnonymousNew:
                case ECmdType.ShareByAnonymousReset:
                    this.ShareNote(task);
                    break;
                case ECmdType.ShareByEmail:
                    this.RefreshShareByEmail(task);
                    break;
                default:
                    break;
            }
        }
        //分享笔记回传的任务
        private void UploadSinlgeNote(TNTaskInfo task)
        {
            //向笔记列表中添加一篇笔记
            TNDataNote note = TNFactory.GetCompleteNote(task.LocalId);
            // Personal notes are updated in the All and Category pages, group notes in the group
            // page.
            if (task.DataType == ETNDataType.User)
            {
                mPageAll.UpdateNote(note);
                mPageCat.UpdateNote(note);
            }
            else
            {
                mPageGroup.UpdateNote(note);
            }
        }
        //分享笔记
        private void ShareNote(TNTaskInfo task)
        {
            TNDataNote note = new TNFactory().GetINote().GetCompleteNote(task.LocalId);
            // The mode passed on is the command's offset from ShareByEmailNew, so ShareByEmailNew
            // itself gives 0.
            ValdeRixUtils.S.ShareNoteTaskFinsih(note, (int)task.CmdType - (int)ECmdType.ShareByEmailNew);
        }

        /// <summary>
        /// Every live FrmUserInfo gets the task, not just the first one.
        /// </summary>
        private static void UnBinding(TNTaskInfo task)
        {
            Form userInfoUI = null;
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                userInfoUI = Application.OpenForms[i];                
                if (!userInfoUI.Disposing && !userInfoUI.IsDisposed && userInfoUI is FrmUserInfo)
                {
                    (userInfoUI as FrmUserInfo).UnBinding(task);
                }
            }
        }

        /// <summary>
        /// Only the first live FrmShareEmail is updated. Result 0 is success, 1 means the note was
        /// not synced, and any other value shows the server message without its $.
        /// </summary>
        private void RefreshShareByEmail(TNTaskInfo task)
        {
            Form emailUI = null;
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                emailUI = Application.OpenForms[i];
                if (!emailUI.Disposing && !emailUI.IsDisposed && emailUI is FrmShareEmail)
                {
                    if (task.Result == 0)
                    {
                        (emailUI as FrmShareEmail).Success();
                        return;
                    }
                    if (task.Result == 1)
                    {
                        (emailUI as FrmShareEmail).Failed("笔记未能同步!");
                        return;
                    }
                    (emailUI as FrmShareEmail).Failed(TNDataSync.S.LogInfo.ShowMsg.TrimStart(new char[] { '$' }));
                    return;
                }
            }
        }

        /// <summary>
        /// Turns the latest push info into a popup when result is 0 and remindTime is positive.
        /// remindType 1 is a group note change, with the title cut to 40 characters plus an
        /// ellipsis and an unread count above 1. Any other type is a group notice built from the
        /// nickname and status.
        /// </summary>
        private void RefreshGetPushInfo(TNTaskInfo task)
        {
            if (TNAppParam.PushInfo.result == 0 && TNAppParam.PushInfo.remindTime > 0)
            {
                StringBuilder strMsg = new StringBuilder();
                if (TNAppParam.PushInfo.remindType == 1)//群组笔记
                {
                    string newTitle = "";
                    newTitle = string.IsNullOrEmpty(TNAppParam.PushInfo.title) ? ""
                       : TNAppParam.PushInfo.title.Length > 40 ? TNAppParam.PushInfo.title.Substring(0, 40) + "…" : TNAppParam.PushInfo.title;
                    strMsg.AppendFormat("{0} 于{1}\r\n修改了笔记 《{2}》\r\n\r\n", TNAppParam.PushInfo.nickname, TNTimeConverter.TicksToDateTime(TNAppParam.PushInfo.updateTime).ToString("yy.MM.dd HH:mm"), newTitle);
                    if (TNAppParam.PushInfo.remindCount > 1)
                    {
                        strMsg.AppendFormat("您累计共有{0}条未读消息", TNAppParam.PushInfo.remindCount);
                    }
                }
                else//群组小纸条
                {
                    string nickName = TNAppParam.PushInfo.nickname;
                    // The sender's nickname is compared to the user's, trimmed and ignoring case.
                    // A match is shown as the second-person word, and for a pending request that
                    // means the user's own application, which is not shown.
                    if (!string.IsNullOrEmpty(nickName) && nickName.Trim().Equals(TNDataUser.S.Nickname.Trim(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        nickName = "您";
                    }
                    string status = "";
                    if (!string.IsNullOrEmpty(TNAppParam.PushInfo.status))
                    {
                        if (TNAppParam.PushInfo.status.Trim().Equals("active", StringComparison.CurrentCultureIgnoreCase))
                        {
                            status = string.Format("已经成功加入群组\"{0}\"", TNAppParam.PushInfo.projectName);
                        }
                        else if (TNAppParam.PushInfo.status.Trim().Equals("deny", StringComparison.CurrentCultureIgnoreCase))
                        {
                            status = string.Format("加入群组\"{0}\"的申请被拒绝", TNAppParam.PushInfo.projectName);
                        }
                        else if (TNAppParam.PushInfo.status.Trim().Equals("removed", StringComparison.CurrentCultureIgnoreCase))
                        {
                            status = string.Format("被移出了群组\"{0}\"", TNAppParam.PushInfo.projectName);
                        }
                        else if (TNAppParam.PushInfo.status.Trim().Equals("pending", StringComparison.CurrentCultureIgnoreCase))
                        {
                            status = string.Format("申请加入群组\"{0}\",请审批", TNAppParam.PushInfo.projectName);
                            //自己提交的申请不提示
                            if (nickName == "您")
                            {
                                return;
                            }
                        }
                    }
                    strMsg.AppendFormat("{0} {1}", nickName, status);
                }
                // ISeeHandler runs when the user acts on the popup.
                FrmPushMsg.ShowPushMsg(strMsg.ToString(), ISeeHandler);
            }
        }

        /// <summary>
        /// A missing attachment, or one with UploadFlag 1, is skipped. Otherwise the attachment
        /// view and its note are refreshed in the pages for the data type.
        /// </summary>
        private void RefreshSingleAttachment(TNTaskInfo task)
        {
            TNDataAttachment dataAtt = new TNFactory().GetIAttachment().GetAttByLocalId(task.LocalId);
            if (dataAtt == null || dataAtt.UploadFlag == 1)
            {
                return;
            }
            ValdeRixUtils.S.RefreshSingleAtt(dataAtt);

            //刷新PageAll、PageCat或PageGroup
            TNDataNote note = TNFactory.GetCompleteNote(dataAtt.NoteLocalId);
            if (task.DataType == ETNDataType.User)
            {
                mPageAll.UpdateNote(note);
                mPageCat.UpdateNote(note);
                return;
            }
            mPageGroup.UpdateNote(note);      
        }

        private void RefreshGetNoteContent(TNTaskInfo task)
        {
            ValdeRixUtils.S.RefreshNoteContent(task);
            TNDataNote note = TNFactory.GetCompleteNote(task.LocalId);
            if (task.DataType == ETNDataType.User)
            {
                mPageAll.UpdateNote(note);
                mPageCat.UpdateNote(note);
                return;
            }
            mPageGroup.UpdateNote(note);
        }

        /// <summary>
        /// SetProjectReaded tasks carry the server project id in Id, and GetProjectLog tasks carry
        /// the local id in LocalId, so the lookup key differs. An unknown project does nothing.
        /// </summary>
        private void RefreshGetProjectLogAndSetProjectReaded(TNTaskInfo task)
        {
            TNDataProject p = null;
            if (task.TopCmdType == ECmdType.SetProjectReaded)
            {
                p = TNDataUser.S.UserProjectList.Find(delegate(TNDataProject item)
                {
                    return item.ProjectId == task.Id;
                });
            }
            else
            {
                p = TNDataUser.S.UserProjectList.Find(delegate(TNDataProject item)
                {
                    return item.ProjectLocalId == task.LocalId;
                });
            }
            if (p != null)
            {
                mPageGroup.RefreshProjectLog(p);
            }
        }

        private void ISeeHandler(object sender, EventArgs e)
        {
            if (TNAppParam.PushInfo.result == 0 && TNAppParam.PushInfo.remindTime > 0)
            {
                //每查看一次消息,就要上传一次remindTime,哪怕没有新的消息
                TNTaskInfo ISeeTask = new TNTaskInfo(ECmdType.SetPushInfoReaded, ECmdType.SetPushInfoReaded, ETNDataType.Group);
                TNSyncCenter.S.AddHttpTaskAndBackgroudRun(ISeeTask);

                //群组邀请或群组申请,直接更新
                if (TNAppParam.PushInfo.remindType == 2 && !string.IsNullOrEmpty(TNAppParam.PushInfo.status)
                    && TNAppParam.PushInfo.status.Trim().Equals("active", StringComparison.CurrentCultureIgnoreCase))
                {
                    // An accepted join (type 2, status active) queues a SyncProject task.
                    TNTaskInfo taskGroup = new TNTaskInfo(ECmdType.SyncProject, ECmdType.SyncProject, ETNDataType.Group);
                    TNSyncCenter.S.AddTaskAndBackgroudRun(taskGroup);
                }
                else if (TNAppParam.PushInfo.remindType == 3 && !string.IsNullOrEmpty(TNAppParam.PushInfo.status)
                    && TNAppParam.PushInfo.status.Trim().Equals("pending", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A pending request of type 3 opens the group page on the web site, not in the
                    // app.
                    ValdeRixUtils.LoginWeb("group");
                    return;
                }
                else
                {
                    // Every other case shows the group page in the app, after an unlock if one is
                    // needed. A refused unlock stops here.
                    if (TNAppParam.UserLogin.BoAppLock && !Unlock())
                    {
                        return;
                    }
                    if (!this.Visible)
                    {
                        this.Visible = true;
                    }
                    if (this.WindowState == FormWindowState.Minimized)
                    {
                        this.WindowState = FormWindowState.Normal;
                    }
                    // Switches to the group page only when the note page is up or another page is
                    // in front.
                    if (mActiveButton == null && mLastActiveButton != null || (mActiveButton != null && !mActiveButton.Equals(btnGroup)))
                    {
                       btnGroup.State = EButtonState.Enter;
                        ShowPanel(3);
                    }
                    mPageGroup.ShowPushInfo();
                }
            }
        }

        /// <summary>
        /// Expects three inputs: the note, the old attachment name and the new one. The name is
        /// replaced in that note; any other input count is ignored.
        /// </summary>
        private void UI_change_Att_Id(TNAction action)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action<TNAction>(UI_change_Att_Id), action);
                return;
            }
            if (Disposing || IsDisposed)
            {
                return;
            }
            if (action.Inputs.Count != 3)
            {
                return;
            }
            TNDataNote note = action.Inputs[0] as TNDataNote;
            string oldImageName = action.Inputs[1] as string;
            string newName = action.Inputs[2] as string;
            ValdeRixUtils.S.ReplaceAtt(note, oldImageName, newName);
        }

        /// <summary>
        /// Fires every 5 seconds (the designer interval) and compares the idle time from
        /// GetLastInputTime with AutoLockInterval minutes. For 10 minutes the limit is 600000 ms,
        /// so the app locks after more idle time than that. Lock turns this timer off.
        /// </summary>
        private void timerAutoLock_Tick(object sender, EventArgs e)
        {
            long time = TNWinTools.GetLastInputTime();
            if (time > TNAppParam.UserSetting.AutoLockInterval * 60 * 1000)
            {
                Lock();
            }
            Console.WriteLine(time.ToString());
        }

        /// <summary>
        /// Polls for push messages only when the user belongs to at least one project.
        /// </summary>
        private void timerMsg_Tick(object sender, EventArgs e)
        {
            if (TNDataUser.S.UserProjectList.Count > 0)
            {
                TNTaskInfo task = new TNTaskInfo(ECmdType.GetPushInfo, ECmdType.GetPushInfo, ETNDataType.Group);
                TNSyncCenter.S.AddHttpTaskAndBackgroudRun(task);
            }
        }
        #endregion Sync
        #region OverIde
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The close reason comes with OnFormClosing; Mono hands OnClosing a plain
            // CancelEventArgs without one.
            FormClosingEventArgs fe = e as FormClosingEventArgs;
            string result = "";
            if (fe != null)
            {
                switch (fe.CloseReason)
                {
                    case CloseReason.UserClosing:
                        // With AppExitTip on, FrmExit asks first. OK goes through CloseMethod, and
                        // any other result cancels the close.
                        if (TNAppParam.UserSetting.AppExitTip)
                        {
                            using (FrmExit frm = new FrmExit())
                            {
                                if (frm.ShowDialog() == DialogResult.OK)
                                {
                                    CloseMethod(fe);
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            }
                        }
                        else
                        {
                            CloseMethod(fe);
                        }
                        break;
                    // Shutdown, Task Manager and unknown close reasons save the open note and exit
                    // at once, without checking the save result.
                    case CloseReason.WindowsShutDown:
                        new TNUtils().WriteLog("[Windows关机] 轻笔记 退出!");
                        ValdeRixUtils.S.SaveNote(ref result);
                        ValdeRixUtils.S.ExitZenvaNia(false);
                        break;
                    case CloseReason.TaskManagerClosing:
                        new TNUtils().WriteLog("[任务管理器强制关闭]轻笔记 退出!");
                        ValdeRixUtils.S.SaveNote(ref result);
                        ValdeRixUtils.S.ExitZenvaNia(false);
                        break;
                    case CloseReason.None:
                        new TNUtils().WriteLog("轻笔记 异常退出!");
                        ValdeRixUtils.S.SaveNote(ref result);
                        ValdeRixUtils.S.ExitZenvaNia(false);
                        break;
                    // When the close comes from Application.Exit, only the tray icon is hidden
                    // here.
                    case CloseReason.ApplicationExitCall:
                        notifyIcon.Visible = false;
                        break;
                }
            }
            // These run for every close reason, including a close that was cancelled to hide the
            // window, so the open-note list and the settings are saved each time.
            ValdeRixUtils.S.SaveLastOpenNoteList();
            TNAppParam.UserSetting.WriteUserSetting(TNDataUser.S.Username);
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Saves every window state change in the settings; FrmMain_Load reads it to restore a
        /// maximized window.
        /// </summary>
        protected override void OnWindowStateChanged(EventArgs e)
        {
            TNAppParam.UserSetting.WindowState = (int)this.WindowState;
            base.OnWindowStateChanged(e);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_QUERYENDSESSION:
                    {
                        string strMsg = "";
                        // Answering 0 to WM_QUERYENDSESSION asks Windows not to end the session. A
                        // failed note save does this and shows the reason.
                        if (!ValdeRixUtils.S.SaveNote(ref strMsg))
                        {
                            m.Result = new IntPtr(0);
                            FrmMsg.ShowNormal(strMsg);
                            break;
                        }
                        long nInEffective = new TNFactory().GetINote().GetNotesCountByUnSync(TNDataUser.S.UserLocalId);
                        // Unsynced notes, with exit-after-sync on, a server user and
                        // NewDataPathFlag 0, hold off the shutdown. The upload is queued, the
                        // deferred-exit flag is set, and a balloon stays up to 900000 ms (15
                        // minutes).
                        if (nInEffective > 0 && TNAppParam.UserSetting.LastSelectedSyncOverExit && TNDataUser.S.UserId > 0 && TNDataUser.S.NewDataPathFlag == 0)
                        {
                            TNDataSync.S.IsSyncOverExit = true;
                            TNSyncCenter.S.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.SyncAll, ECmdType.QuitSync)); //上传笔记后才退出    
                             m.Result = new IntPtr(0);
                            SetNotifyBalloonTip("轻笔记正在同步数据，请稍后关机!",900000);
                        }
                        else
                        {
                            // Otherwise 1 lets the session end, and the default handling runs.
                            m.Result = new IntPtr(1);
                            base.WndProc(ref m);
                        }
                        break;
                    }
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        
        /// <summary>
        /// Disposing the designer container also disposes the menus, tray icon and timers that were
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }       

        #endregion        

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlBottom;
        private TNBorder pnlTop;
        private System.Windows.Forms.PictureBox pnlTopLogo;
        private TNPanel btnMin;
        private TNPanel btnMax;
        private TNPanel btnClose;
        private TNPanel btnSet;
        private TNPanel btnGroup;
        private TNPanel btnAll;
        private TNPanel btnCat;
        private TNPanel btnHome;
        private TNPanel btnSync;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlCenter;
        private TNLabel lblUrl;
        private TNPanel btnMore;
        private System.Windows.Forms.ContextMenuStrip cmsMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmItemSys;
        private System.Windows.Forms.ToolStripMenuItem tsmItemRevert;
        private System.Windows.Forms.ToolStripMenuItem tsmItemClearDb;
        private System.Windows.Forms.ToolStripMenuItem tsmItemImportFromEvernote;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem tsmItemSocketSet;
        private System.Windows.Forms.ToolStripMenuItem tsmItemInvote;
        private System.Windows.Forms.ToolStripMenuItem tsmItemSendEmail;
        private System.Windows.Forms.ToolStripMenuItem tsmItemCopyEmail;
        private System.Windows.Forms.ToolStripMenuItem tsmItemCopyInvoteCode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem tsmItemGuize;
        private System.Windows.Forms.ToolStripMenuItem tsmItemHelp;
        private System.Windows.Forms.ToolStripMenuItem tsmItemFAQ;
        private System.Windows.Forms.ToolStripMenuItem tsmItemCheckRevision;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem tsmItemContact;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem tsmItemAbout;
        private System.Windows.Forms.ToolStripMenuItem tsmItemUserSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmItemLogout;
        private System.Windows.Forms.ToolStripMenuItem tsmItemExit;
        /// <summary>
        /// Tray icon; Lock and Unlock swap its image between the lock and normal icons.
        /// </summary>
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// Idle check with a 5 second designer interval, enabled from IsAutoLock in Load, Unlock
        /// and UserSetting.
        /// </summary>
        private System.Windows.Forms.Timer timerAutoLock;
        /// <summary>
        /// Push-message poll; its interval is set from MsgInterval minutes in Load and UserSetting.
        /// </summary>
        private System.Windows.Forms.Timer timerMsg;
        private System.Windows.Forms.ContextMenuStrip cmsNotify;
        private System.Windows.Forms.ToolStripMenuItem tsmItem_NotifyLock;
        private System.Windows.Forms.ToolStripMenuItem tsmItem_Show;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem tsmItem_NotifyExit;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.PictureBox picStatus;
        private TNPanel btnComment;
        private System.Windows.Forms.ToolStripMenuItem tsmUserInfo;
        private TNPanel btnLock;
        /// <summary>
        /// Label strip above the pages; it starts hidden and is handed to ValdeRixUtils.S in
        /// InitPage.
        /// </summary>
        private TNLabelControl labelControl;
        private System.Windows.Forms.Panel pnlCenterMain;
        private System.Windows.Forms.ToolStripMenuItem tsmImportFromTxt;
        private System.Windows.Forms.ToolStripMenuItem tsmImportFrmZip;

        /// <summary>
        /// Designer layout. The top bar holds the page and window buttons, the centre holds the
        /// label strip and the pnlCenter that InitPage fills, and the bottom bar shows the sync
        /// status. Only Home, All, Cat and Group are wired to btnHome_StateChanged; Set and Sync
        /// share the click handler but never become the active button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.picStatus = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblUrl = new TNLabel();
            this.pnlTop = new TNBorder();
            this.btnLock = new TNPanel();
            this.btnComment = new TNPanel();
            this.btnMore = new TNPanel();
            this.btnSync = new TNPanel();
            this.btnMin = new TNPanel();
            this.btnSet = new TNPanel();
            this.pnlTopLogo = new System.Windows.Forms.PictureBox();
            this.btnMax = new TNPanel();
            this.btnClose = new TNPanel();
            this.btnAll = new TNPanel();
            this.btnGroup = new TNPanel();
            this.btnHome = new TNPanel();
            this.btnCat = new TNPanel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlCenterMain = new System.Windows.Forms.Panel();
            this.pnlCenter = new System.Windows.Forms.Panel();
            this.labelControl = new TNLabelControl();
            this.cmsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmItemUserSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmUserInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemSys = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemRevert = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemClearDb = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemImportFromEvernote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmImportFromTxt = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmItemSocketSet = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemInvote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemSendEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemCopyEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemCopyInvoteCode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmItemGuize = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemFAQ = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemCheckRevision = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmItemContact = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemLogout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmsNotify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmItem_NotifyLock = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmItem_Show = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmItem_NotifyExit = new System.Windows.Forms.ToolStripMenuItem();
            this.timerAutoLock = new System.Windows.Forms.Timer(this.components);
            this.timerMsg = new System.Windows.Forms.Timer(this.components);
            this.tsmImportFrmZip = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picStatus)).BeginInit();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlTopLogo)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlCenterMain.SuspendLayout();
            this.cmsMenu.SuspendLayout();
            this.cmsNotify.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.pnlBottom.Controls.Add(this.picStatus);
            this.pnlBottom.Controls.Add(this.lblStatus);
            this.pnlBottom.Controls.Add(this.lblUrl);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 593);
            this.pnlBottom.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(948, 25);
            this.pnlBottom.TabIndex = 10010;
            // 
            // picStatus
            // 
            this.picStatus.BackColor = System.Drawing.Color.Transparent;
            this.picStatus.Location = new System.Drawing.Point(6, 3);
            this.picStatus.Name = "picStatus";
            this.picStatus.Size = new System.Drawing.Size(18, 19);
            this.picStatus.TabIndex = 1;
            this.picStatus.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Location = new System.Drawing.Point(27, 4);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(164, 17);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "同步状态：本次启动尚未同步";
            // 
            // lblUrl
            // 
            this.lblUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblUrl.AutoSize = true;
            this.lblUrl.ColorMouseDown = System.Drawing.Color.Red;
            this.lblUrl.Font = new System.Drawing.Font("Microsoft YaHei", 10.5F);
            this.lblUrl.ForeColor = System.Drawing.Color.Blue;
            this.lblUrl.IsLink = true;
            this.lblUrl.Location = new System.Drawing.Point(828, 3);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.NormalForeColor = System.Drawing.Color.Blue;
            this.lblUrl.Size = new System.Drawing.Size(116, 20);
            this.lblUrl.TabIndex = 0;
            this.lblUrl.Text = "www.notes.example";
            this.lblUrl.Click += new System.EventHandler(this.lblUrl_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTop.Controls.Add(this.btnLock);
            this.pnlTop.Controls.Add(this.btnComment);
            this.pnlTop.Controls.Add(this.btnMore);
            this.pnlTop.Controls.Add(this.btnSync);
            this.pnlTop.Controls.Add(this.btnMin);
            this.pnlTop.Controls.Add(this.btnSet);
            this.pnlTop.Controls.Add(this.pnlTopLogo);
            this.pnlTop.Controls.Add(this.btnMax);
            this.pnlTop.Controls.Add(this.btnClose);
            this.pnlTop.Controls.Add(this.btnAll);
            this.pnlTop.Controls.Add(this.btnGroup);
            this.pnlTop.Controls.Add(this.btnHome);
            this.pnlTop.Controls.Add(this.btnCat);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(948, 90);
            this.pnlTop.TabIndex = 10011;
            this.pnlTop.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pnlLeft_MouseDoubleClick);
            this.pnlTop.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlLeft_MouseMove);
            // 
            // btnLock
            // 
            this.btnLock.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLock.BackColor = System.Drawing.Color.Transparent;
            this.btnLock.CanSelected = false;
            this.btnLock.Location = new System.Drawing.Point(760, 3);
            this.btnLock.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnLock.Name = "btnLock";
            this.btnLock.Size = new System.Drawing.Size(18, 18);
            this.btnLock.State = EButtonState.Normal;
            this.btnLock.TabIndex = 10012;
            this.btnLock.TabStop = false;
            this.btnLock.Click += new System.EventHandler(this.btnLock_Click);
            // 
            // btnComment
            // 
            this.btnComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnComment.BackColor = System.Drawing.Color.Transparent;
            this.btnComment.CanSelected = false;
            this.btnComment.Location = new System.Drawing.Point(778, 3);
            this.btnComment.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnComment.Name = "btnComment";
            this.btnComment.Size = new System.Drawing.Size(18, 18);
            this.btnComment.State = EButtonState.Normal;
            this.btnComment.TabIndex = 10011;
            this.btnComment.TabStop = false;
            this.btnComment.Click += new System.EventHandler(this.btnComment_Click);
            // 
            // btnMore
            // 
            this.btnMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMore.BackColor = System.Drawing.Color.Transparent;
            this.btnMore.CanSelected = false;
            this.btnMore.Location = new System.Drawing.Point(798, 2);
            this.btnMore.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnMore.Name = "btnMore";
            this.btnMore.Size = new System.Drawing.Size(36, 19);
            this.btnMore.State = EButtonState.Normal;
            this.btnMore.TabIndex = 10010;
            this.btnMore.TabStop = false;
            this.btnMore.Click += new System.EventHandler(this.btnMore_Click);
            // 
            // btnSync
            // 
            this.btnSync.BackColor = System.Drawing.Color.Transparent;
            this.btnSync.CanSelected = false;
            this.btnSync.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSync.Location = new System.Drawing.Point(350, 2);
            this.btnSync.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(73, 83);
            this.btnSync.State = EButtonState.Normal;
            this.btnSync.TabIndex = 10009;
            this.btnSync.TabStop = false;
            this.btnSync.Tag = "Sync";
            this.btnSync.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnMin
            // 
            this.btnMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMin.CanSelected = false;
            this.btnMin.Location = new System.Drawing.Point(834, 2);
            this.btnMin.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnMin.Name = "btnMin";
            this.btnMin.Size = new System.Drawing.Size(37, 19);
            this.btnMin.State = EButtonState.Normal;
            this.btnMin.TabIndex = 10000;
            this.btnMin.TabStop = false;
            // 
            // btnSet
            // 
            this.btnSet.BackColor = System.Drawing.Color.Transparent;
            this.btnSet.CanSelected = false;
            this.btnSet.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSet.Location = new System.Drawing.Point(433, 2);
            this.btnSet.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(73, 83);
            this.btnSet.State = EButtonState.Normal;
            this.btnSet.TabIndex = 10008;
            this.btnSet.TabStop = false;
            this.btnSet.Tag = "Set";
            this.btnSet.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // pnlTopLogo
            // 
            this.pnlTopLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTopLogo.BackColor = System.Drawing.Color.Transparent;
            this.pnlTopLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlTopLogo.Location = new System.Drawing.Point(773, 28);
            this.pnlTopLogo.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pnlTopLogo.Name = "pnlTopLogo";
            this.pnlTopLogo.Size = new System.Drawing.Size(174, 52);
            this.pnlTopLogo.TabIndex = 1;
            this.pnlTopLogo.TabStop = false;
            this.pnlTopLogo.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlTopLogo_MouseClick);
            this.pnlTopLogo.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pnlLeft_MouseDoubleClick);
            this.pnlTopLogo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlLeft_MouseMove);
            // 
            // btnMax
            // 
            this.btnMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMax.CanSelected = false;
            this.btnMax.Location = new System.Drawing.Point(871, 2);
            this.btnMax.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnMax.Name = "btnMax";
            this.btnMax.Size = new System.Drawing.Size(36, 19);
            this.btnMax.State = EButtonState.Normal;
            this.btnMax.TabIndex = 10001;
            this.btnMax.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.CanSelected = false;
            this.btnClose.Location = new System.Drawing.Point(907, 2);
            this.btnClose.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(38, 19);
            this.btnClose.State = EButtonState.Normal;
            this.btnClose.TabIndex = 10002;
            this.btnClose.TabStop = false;
            // 
            // btnAll
            // 
            this.btnAll.BackColor = System.Drawing.Color.Transparent;
            this.btnAll.CanSelected = false;
            this.btnAll.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnAll.Location = new System.Drawing.Point(101, 2);
            this.btnAll.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnAll.Name = "btnAll";
            this.btnAll.Size = new System.Drawing.Size(73, 83);
            this.btnAll.State = EButtonState.Normal;
            this.btnAll.TabIndex = 10005;
            this.btnAll.TabStop = false;
            this.btnAll.Tag = "All";
            this.btnAll.StateChanged += new System.EventHandler(this.btnHome_StateChanged);
            this.btnAll.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnGroup
            // 
            this.btnGroup.BackColor = System.Drawing.Color.Transparent;
            this.btnGroup.CanSelected = false;
            this.btnGroup.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnGroup.Location = new System.Drawing.Point(267, 2);
            this.btnGroup.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnGroup.Name = "btnGroup";
            this.btnGroup.Size = new System.Drawing.Size(73, 83);
            this.btnGroup.State = EButtonState.Normal;
            this.btnGroup.TabIndex = 10007;
            this.btnGroup.TabStop = false;
            this.btnGroup.Tag = "Group";
            this.btnGroup.StateChanged += new System.EventHandler(this.btnHome_StateChanged);
            this.btnGroup.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnHome
            // 
            this.btnHome.BackColor = System.Drawing.Color.Transparent;
            this.btnHome.CanSelected = false;
            this.btnHome.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnHome.Location = new System.Drawing.Point(18, 2);
            this.btnHome.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(73, 83);
            this.btnHome.State = EButtonState.Normal;
            this.btnHome.TabIndex = 10004;
            this.btnHome.TabStop = false;
            this.btnHome.Tag = "Home";
            this.btnHome.StateChanged += new System.EventHandler(this.btnHome_StateChanged);
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnCat
            // 
            this.btnCat.BackColor = System.Drawing.Color.Transparent;
            this.btnCat.CanSelected = false;
            this.btnCat.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnCat.Location = new System.Drawing.Point(184, 2);
            this.btnCat.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnCat.Name = "btnCat";
            this.btnCat.Size = new System.Drawing.Size(73, 83);
            this.btnCat.State = EButtonState.Normal;
            this.btnCat.TabIndex = 10006;
            this.btnCat.TabStop = false;
            this.btnCat.Tag = "Cat";
            this.btnCat.StateChanged += new System.EventHandler(this.btnHome_StateChanged);
            this.btnCat.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlCenterMain);
            this.pnlMain.Controls.Add(this.pnlTop);
            this.pnlMain.Controls.Add(this.pnlBottom);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(1, 1);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(1);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(948, 618);
            this.pnlMain.TabIndex = 23;
            // 
            // pnlCenterMain
            // 
            this.pnlCenterMain.Controls.Add(this.pnlCenter);
            this.pnlCenterMain.Controls.Add(this.labelControl);
            this.pnlCenterMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenterMain.Location = new System.Drawing.Point(0, 90);
            this.pnlCenterMain.Name = "pnlCenterMain";
            this.pnlCenterMain.Size = new System.Drawing.Size(948, 503);
            this.pnlCenterMain.TabIndex = 0;
            // 
            // pnlCenter
            // 
            this.pnlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenter.Location = new System.Drawing.Point(0, 25);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Size = new System.Drawing.Size(948, 478);
            this.pnlCenter.TabIndex = 10013;
            // 
            // labelControl
            // 
            this.labelControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl.Location = new System.Drawing.Point(0, 0);
            this.labelControl.Margin = new System.Windows.Forms.Padding(0);
            this.labelControl.Name = "labelControl";
            this.labelControl.Size = new System.Drawing.Size(948, 25);
            this.labelControl.TabIndex = 0;
            this.labelControl.Visible = false;
            // 
            // cmsMenu
            // 
            this.cmsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItemUserSettings,
            this.tsmUserInfo,
            this.tsmItemSys,
            this.tsmItemInvote,
            this.tsmItemHelp,
            this.tsmItemLogout,
            this.tsmItemExit});
            this.cmsMenu.Name = "cmsMenu";
            this.cmsMenu.Size = new System.Drawing.Size(153, 180);
            // 
            // tsmItemUserSettings
            // 
            this.tsmItemUserSettings.Name = "tsmItemUserSettings";
            this.tsmItemUserSettings.Size = new System.Drawing.Size(152, 22);
            this.tsmItemUserSettings.Text = "设置";
            this.tsmItemUserSettings.Click += new System.EventHandler(this.tsmItemUserSettings_Click);
            // 
            // tsmUserInfo
            // 
            this.tsmUserInfo.Name = "tsmUserInfo";
            this.tsmUserInfo.Size = new System.Drawing.Size(152, 22);
            this.tsmUserInfo.Text = "用户信息";
            this.tsmUserInfo.Click += new System.EventHandler(this.tsmItemUserInfo_Click);
            // 
            // tsmItemSys
            // 
            this.tsmItemSys.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItemRevert,
            this.tsmItemClearDb,
            this.tsmItemImportFromEvernote,
            this.tsmImportFromTxt,
            this.tsmImportFrmZip,
            this.toolStripSeparator4,
            this.tsmItemSocketSet});
            this.tsmItemSys.Name = "tsmItemSys";
            this.tsmItemSys.Size = new System.Drawing.Size(152, 22);
            this.tsmItemSys.Text = "系统";
            // 
            // tsmItemRevert
            // 
            this.tsmItemRevert.Name = "tsmItemRevert";
            this.tsmItemRevert.Size = new System.Drawing.Size(185, 22);
            this.tsmItemRevert.Text = "还原数据";
            this.tsmItemRevert.Visible = false;
            this.tsmItemRevert.Click += new System.EventHandler(this.tsmItemRevert_Click);
            // 
            // tsmItemClearDb
            // 
            this.tsmItemClearDb.Name = "tsmItemClearDb";
            this.tsmItemClearDb.Size = new System.Drawing.Size(185, 22);
            this.tsmItemClearDb.Text = "清空本地缓存数据";
            this.tsmItemClearDb.Click += new System.EventHandler(this.tsmItemClearDb_Click);
            // 
            // tsmItemImportFromEvernote
            // 
            this.tsmItemImportFromEvernote.Name = "tsmItemImportFromEvernote";
            this.tsmItemImportFromEvernote.Size = new System.Drawing.Size(185, 22);
            this.tsmItemImportFromEvernote.Text = "从Evernote导入笔记";
            this.tsmItemImportFromEvernote.Click += new System.EventHandler(this.tsmItemImportFromEvernote_Click);
            // 
            // tsmImportFromTxt
            // 
            this.tsmImportFromTxt.Name = "tsmImportFromTxt";
            this.tsmImportFromTxt.Size = new System.Drawing.Size(185, 22);
            this.tsmImportFromTxt.Text = "从Txt文件导入笔记";
            this.tsmImportFromTxt.Click += new System.EventHandler(this.tsmImportFromTxt_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(182, 6);
            // 
            // tsmItemSocketSet
            // 
            this.tsmItemSocketSet.Name = "tsmItemSocketSet";
            this.tsmItemSocketSet.Size = new System.Drawing.Size(185, 22);
            this.tsmItemSocketSet.Text = "代理设置";
            this.tsmItemSocketSet.Click += new System.EventHandler(this.tsmItemSocketSet_Click);
            // 
            // tsmItemInvote
            // 
            this.tsmItemInvote.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItemSendEmail,
            this.tsmItemCopyEmail,
            this.tsmItemCopyInvoteCode,
            this.toolStripSeparator15,
            this.tsmItemGuize});
            this.tsmItemInvote.Name = "tsmItemInvote";
            this.tsmItemInvote.Size = new System.Drawing.Size(152, 22);
            this.tsmItemInvote.Text = "邀请好友";
            // 
            // tsmItemSendEmail
            // 
            this.tsmItemSendEmail.Name = "tsmItemSendEmail";
            this.tsmItemSendEmail.Size = new System.Drawing.Size(158, 22);
            this.tsmItemSendEmail.Text = "发送邀请信";
            this.tsmItemSendEmail.Click += new System.EventHandler(this.tsmSendEmail_Click);
            // 
            // tsmItemCopyEmail
            // 
            this.tsmItemCopyEmail.Name = "tsmItemCopyEmail";
            this.tsmItemCopyEmail.Size = new System.Drawing.Size(158, 22);
            this.tsmItemCopyEmail.Text = "复制邀请信内容";
            this.tsmItemCopyEmail.Click += new System.EventHandler(this.tsmCopyEmail_Click);
            // 
            // tsmItemCopyInvoteCode
            // 
            this.tsmItemCopyInvoteCode.Name = "tsmItemCopyInvoteCode";
            this.tsmItemCopyInvoteCode.Size = new System.Drawing.Size(158, 22);
            this.tsmItemCopyInvoteCode.Text = "复制邀请码";
            this.tsmItemCopyInvoteCode.Click += new System.EventHandler(this.tsmCopyInvoteCode_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(155, 6);
            // 
            // tsmItemGuize
            // 
            this.tsmItemGuize.Name = "tsmItemGuize";
            this.tsmItemGuize.Size = new System.Drawing.Size(158, 22);
            this.tsmItemGuize.Text = "奖励规则";
            this.tsmItemGuize.Click += new System.EventHandler(this.tsmItemGuize_Click);
            // 
            // tsmItemHelp
            // 
            this.tsmItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItemFAQ,
            this.tsmItemCheckRevision,
            this.toolStripSeparator11,
            this.tsmItemContact,
            this.toolStripSeparator13,
            this.tsmItemAbout});
            this.tsmItemHelp.Name = "tsmItemHelp";
            this.tsmItemHelp.Size = new System.Drawing.Size(152, 22);
            this.tsmItemHelp.Text = "帮助";
            // 
            // tsmItemFAQ
            // 
            this.tsmItemFAQ.Name = "tsmItemFAQ";
            this.tsmItemFAQ.Size = new System.Drawing.Size(134, 22);
            this.tsmItemFAQ.Text = "常见问题";
            this.tsmItemFAQ.Click += new System.EventHandler(this.tsmItemFAQ_Click);
            // 
            // tsmItemCheckRevision
            // 
            this.tsmItemCheckRevision.Name = "tsmItemCheckRevision";
            this.tsmItemCheckRevision.Size = new System.Drawing.Size(134, 22);
            this.tsmItemCheckRevision.Text = "检查更新";
            this.tsmItemCheckRevision.Click += new System.EventHandler(this.tsmItemCheckRevision_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(131, 6);
            // 
            // tsmItemContact
            // 
            this.tsmItemContact.Name = "tsmItemContact";
            this.tsmItemContact.Size = new System.Drawing.Size(134, 22);
            this.tsmItemContact.Text = "联系我们";
            this.tsmItemContact.Click += new System.EventHandler(this.tsmItemContact_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(131, 6);
            // 
            // tsmItemAbout
            // 
            this.tsmItemAbout.Name = "tsmItemAbout";
            this.tsmItemAbout.Size = new System.Drawing.Size(134, 22);
            this.tsmItemAbout.Text = "关于轻笔记";
            this.tsmItemAbout.Click += new System.EventHandler(this.tsmItemAbout_Click);
            // 
            // tsmItemLogout
            // 
            this.tsmItemLogout.Name = "tsmItemLogout";
            this.tsmItemLogout.Size = new System.Drawing.Size(152, 22);
            this.tsmItemLogout.Text = "注销";
            this.tsmItemLogout.Click += new System.EventHandler(this.tsmItemLogout_Click);
            // 
            // tsmItemExit
            // 
            this.tsmItemExit.Name = "tsmItemExit";
            this.tsmItemExit.Size = new System.Drawing.Size(152, 22);
            this.tsmItemExit.Text = "退出";
            this.tsmItemExit.Click += new System.EventHandler(this.tsmItemExit_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.cmsNotify;
            this.notifyIcon.Text = "轻笔记";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseClick);
            // 
            // cmsNotify
            // 
            this.cmsNotify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmItem_NotifyLock,
            this.tsmItem_Show,
            this.toolStripSeparator8,
            this.tsmItem_NotifyExit});
            this.cmsNotify.Name = "cmsNotify";
            this.cmsNotify.Size = new System.Drawing.Size(184, 76);
            // 
            // tsmItem_NotifyLock
            // 
            this.tsmItem_NotifyLock.Name = "tsmItem_NotifyLock";
            this.tsmItem_NotifyLock.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F11)));
            this.tsmItem_NotifyLock.Size = new System.Drawing.Size(183, 22);
            this.tsmItem_NotifyLock.Text = "锁定/解锁";
            this.tsmItem_NotifyLock.Click += new System.EventHandler(this.tsmItem_Lock_Click);
            // 
            // tsmItem_Show
            // 
            this.tsmItem_Show.Name = "tsmItem_Show";
            this.tsmItem_Show.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F10)));
            this.tsmItem_Show.Size = new System.Drawing.Size(183, 22);
            this.tsmItem_Show.Text = "显示/隐藏";
            this.tsmItem_Show.Click += new System.EventHandler(this.tsmItem_Show_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(180, 6);
            // 
            // tsmItem_NotifyExit
            // 
            this.tsmItem_NotifyExit.Name = "tsmItem_NotifyExit";
            this.tsmItem_NotifyExit.Size = new System.Drawing.Size(183, 22);
            this.tsmItem_NotifyExit.Text = "退出";
            this.tsmItem_NotifyExit.Click += new System.EventHandler(this.tsmItemExit_Click);
            // 
            // timerAutoLock
            // 
            this.timerAutoLock.Interval = 5000;
            this.timerAutoLock.Tick += new System.EventHandler(this.timerAutoLock_Tick);
            // 
            // timerMsg
            // 
            this.timerMsg.Tick += new System.EventHandler(this.timerMsg_Tick);
            // 
            // tsmImportFrmZip
            // 
            this.tsmImportFrmZip.Name = "tsmImportFrmZip";
            this.tsmImportFrmZip.Size = new System.Drawing.Size(185, 22);
            this.tsmImportFrmZip.Text = "从Zip文件导入笔记";
            this.tsmImportFrmZip.Click += new System.EventHandler(this.tsmImportFrmZip_Click);
            // 
            // FrmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(950, 620);
            this.Controls.Add(this.pnlMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.Name = "FrmMain";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Text = "轻笔记";
            this.Activated += new System.EventHandler(this.FrmMain_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMain_FormClosed);
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picStatus)).EndInit();
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlTopLogo)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlCenterMain.ResumeLayout(false);
            this.cmsMenu.ResumeLayout(false);
            this.cmsNotify.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
