/*
 * Runs the client's network work for notes and projects. A singleton registers a handler per
 * ECmdType with TNAction, keeps one socket connection, and drives socket sync tasks and HTTP tasks
 * queued in TNDataSync.S. A sync starts from AddTaskAndBackgroudRun or the 2-second timer, which
 * launch User_Sync asynchronously; User_Sync connects, registers the app, logs in, then takes
 * tasks and hands each to a phase loop that moves the shared TNDataSync.S.CurrentSyncPhase forward
 * one step at a time. Every server request goes through SEND_JSON and then SEND_SOCKET_DATA, which
 * can reconnect and log in again. Other paths handle one-shot account commands that open their own
 * connection and return [code, message] in action.Outputs, HTTP calls that use a token from
 * HttpLogin, and cleanup of edited temporary attachment files.
 */
namespace ZenvaNia.Sync
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using ZenvaNia.Common.Entity;
    using ZenvaNia.Common.Framework;
    using ZenvaNia.Common.Res;
    using ZenvaNia.Common.TNControl;
    using ZenvaNia.Common.Tools;
    using ZenvaNia.Db;
    using ZenvaNia.SyncBase;

    public partial class TNSyncCenter
    {
        /// <summary>
        /// Sole instance returned by S; it is created on first access and cleared by SReset.
        /// </summary>
        private static TNSyncCenter m_SyncCenter;
        /// <summary>
        /// Guards both creation and reset of m_SyncCenter.
        /// </summary>
        private static readonly object m_Lock = new object();
        /// <summary>
        /// The one live socket connection. Connet and AsyncConnet replace it after calling Stop,
        /// and Stop sets it to null, so code that uses it checks for null or relies on an earlier
        /// connect.
        /// </summary>
        private TNSocketClient mSocket;
        /// <summary>
        /// Created on first need by SetTimerEnableToSync or CanSync with a 2-second interval; each
        /// tick goes to syncTimer_Tick.
        /// </summary>
        private System.Windows.Forms.Timer mSyncTimer;
        /// <summary>
        /// Shared factory for the data-access objects used by the instance methods; the static
        /// helpers build their own TNFactory instead.
        /// </summary>
        private TNFactory mFactory;
        /// <summary>
        /// Receives parsed HTTP JSON replies from Invoke_SendPostData.
        /// </summary>
        private TNSyncHttpReceiver mHttpReceiver;

        /// <summary>
        /// Raised from syncTimer_Tick just before a timed full sync is queued.
        /// </summary>
        public event EventHandler StartSyncEvent;

        private TNSyncCenter()
        {
            this.mFactory = new TNFactory();
            this.mHttpReceiver = new TNSyncHttpReceiver();
        }

        /// <summary>
        /// Creates the singleton while holding m_Lock, so concurrent first calls all get the same
        /// instance.
        /// </summary>
        public static TNSyncCenter S
        {
            get
            {
                lock (TNSyncCenter.m_Lock)
                {
                    if (null == TNSyncCenter.m_SyncCenter)
                    {
                        lock (TNSyncCenter.m_Lock)
                        {
                            if (null == TNSyncCenter.m_SyncCenter)
                            {
                                TNSyncCenter.m_SyncCenter = new TNSyncCenter();
                            }
                        }
                    }
                }

                return m_SyncCenter;
            }
        }

        /// <summary>
        /// Only clears the reference under the lock; it does not call Stop or disable the timer.
        /// The next access to S builds a new instance with a fresh factory and no socket.
        /// </summary>
        public static void SReset()
        {
            lock (TNSyncCenter.m_Lock)
            {
                TNSyncCenter.m_SyncCenter = null;
            }
        }

        /// <summary>
        /// Binds each command type to a handler on this instance. The sync loop, the account flows
        /// and the send pipeline reach these private methods only through TNAction by ECmdType, so
        /// this has to run before any of them is dispatched.
        /// </summary>
        public void RegAction()
        {
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SYNC, new Action<TNAction>(User_Sync));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SYNC_HTTP, new Action<TNAction>(User_Sync_Http));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL, new Action<TNAction>(User_Sync_All_Personal));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT, new Action<TNAction>(User_Sync_All_Project));


            TNAction.RegRunner(ECmdType.CMDTYPE_USER_REG, new Action<TNAction>(User_Reg));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_CHECK_EMAIL, new Action<TNAction>(User_CheckEmail));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_FORGET_PWD, new Action<TNAction>(User_ForgetPwd));

            //Invoke
            TNAction.RegRunner(ECmdType.CMDTYPE_INVOKE_SEND_ATT, new Action<TNAction>(Invoke_SendAtt));
            TNAction.RegRunner(ECmdType.CMDTYPE_INVOKE_SEND_JSON, new Action<TNAction>(Invoke_SendJson));
            TNAction.RegRunner(ECmdType.CMDTYPE_INVOKE_SEND_SOCKET_DATA, new Action<TNAction>(Invoke_SendSocketData));
            TNAction.RegRunner(ECmdType.CMDTYPE_INVOKE_SEND_POST_DATA, new Action<TNAction>(Invoke_SendPostData));
            TNAction.RegRunner(ECmdType.CMDTYPE_INVOKE_SEND_GET_ATT_DATA, new Action<TNAction>(Invoke_SendGetAttData));

            //其他登录
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_OTHER_LOGIN, new Action<TNAction>(User_Other_Login));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_GET_PROJECT, new Action<TNAction>(GetProject));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_JOIN_PROJECT, new Action<TNAction>(JoinProject));

            //个人资料
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_CHANGE_EMAIL, new Action<TNAction>(ChangeEmail));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_CHANGE_PWD, new Action<TNAction>(ChangePwd));


            //附件
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_GET_SINGLE_ATTA, new Action<TNAction>(User_Get_Single_Attachment));

            //评论
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_ADD_COMMENT, new Action<TNAction>(User_Add_Comment));

            //未读
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_GET_PROJECT_LOG, new Action<TNAction>(User_Get_Project_Log));
            // SET_NOTE_READED and SET_ALL_READED share one handler; Set_Note_ReadedMsg tells them
            // apart by TopCmdType.
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SET_NOTE_READED, new Action<TNAction>(User_Set_Note_Readed));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SET_ALL_READED, new Action<TNAction>(User_Set_Note_Readed));

            //第三方相关
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_GET_PUSH, new Action<TNAction>(User_Get_Push_Info));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SET_REMIND_TIME, new Action<TNAction>(User_Set_Remind_Time));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_UPDATE_TOKEN, new Action<TNAction>(User_Update_Token));

            //笔记相关
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_GET_NOTE_CONTENT, new Action<TNAction>(this.User_Get_Note_Content));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE, new Action<TNAction>(this.User_Upload_Single_Note));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SHARE_EMAIL, new Action<TNAction>(User_Share_Email));
            // All four share command types go to the same handler, which uploads the note and then
            // ends the task.
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SHARE_SINA, new Action<TNAction>(User_Share_Note_With_Jiathis));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SHARE_TENCENT, new Action<TNAction>(User_Share_Note_With_Jiathis));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SHARE_QZONE, new Action<TNAction>(this.User_Share_Note_With_Jiathis));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_SHARE_WEIXIN_FRIENDS, new Action<TNAction>(User_Share_Note_With_Jiathis));

            //解除绑定
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_UNBINDING, new Action<TNAction>(User_UNBinding));
            TNAction.RegRunner(ECmdType.CMDTYPE_USER_GET_BINDING_LIST, new Action<TNAction>(User_Get_Binding_List));
        }

        /// <summary>
        /// Runs DelNeedAttFile on a background thread, so pending deletions do not block the caller
        /// and do not keep the process alive.
        /// </summary>
        public void BackgroundDelFile()
        {
            Thread t = new Thread(DelNeedAttFile);
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Tries a socket connection with the given server settings and reports whether it worked.
        /// An empty ProxyAddress returns false without trying and leaves strMsg as it was. On
        /// failure, the known socket messages are replaced with proxy-specific wording; any other
        /// message passes through unchanged.
        /// </summary>
        public bool TestProxy(TNServerInfo server, ref string strMsg)
        {
            if (string.IsNullOrEmpty(server.ProxyAddress))
            {
                return false;
            }

            TNSocketClient mTestSocket = new TNSocketClient(server, new TNIDataPackagerImp());
            if (mTestSocket.AsyncConnect(ref strMsg))
            {
                // The test socket only checks reachability, so it is closed as soon as the connect
                // succeeds.
                mTestSocket.Stop();
                return true;
            }

            if ("$网络异常,请重试!" == strMsg || "$网络已断开,连接服务器失败!" == strMsg || "$连接服务器失败!" == strMsg)
            {
                strMsg = "无法连接到代理服务器\r\n请检查代理服务器地址是否正确!";
            }
            else if ("$服务器正在维护,请稍候!" == strMsg)
            {
                strMsg = "代理服务器拒绝连接!";
            }
            else if ("$通信中断,请重试!" == strMsg)
            {
                strMsg = "与代理服务器连接中断,请重试!";
            }

            return false;
        }

        /// <summary>
        /// Opens a blocking connection for the sync loop. Any previous socket is stopped first, so
        /// only one stays open. A TNSocketExecption stores its message in TNDataSync.S and tries
        /// the other proxy setup before returning false; the caller decides whether to retry. The
        /// action argument is not used.
        /// </summary>
        public bool Connet(TNAction action)
        {
            try
            {
                Stop();
                this.mSocket = new TNSocketClient(TNDataSync.S.ServerInfo, new TNIDataPackagerImp());
                this.mSocket.Connect();
            }
            catch (TNSocketExecption ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                // The result of the proxy switch is not used here; a changed proxy applies to the
                // caller's next Connet.
                TestIEAndConfigProxy(TNDataSync.S);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects for the one-shot account commands. It clears the shared sync state first. On
        /// failure it writes [-3, message] to action.Outputs, so callers can tell a connection
        /// failure apart from the -1 used for server errors.
        /// </summary>
        public bool AsyncConnet(TNAction action)
        {
            TNDataSync.S.Reset();
            Stop();
            string msg = "";
            this.mSocket = new TNSocketClient(TNDataSync.S.ServerInfo, new TNIDataPackagerImp());
            if (!this.mSocket.AsyncConnect(ref msg))
            {
                // When TestIEAndConfigProxy finds a working proxy it has already updated
                // ServerInfo; the connect is then retried once on the same socket object before
                // giving up.
                if (TestIEAndConfigProxy(TNDataSync.S))
                {
                    if (!this.mSocket.AsyncConnect(ref msg))
                    {
                        action.Outputs.Clear();
                        action.Outputs.Add(-3);
                        action.Outputs.Add(msg);
                        return false;
                    }
                }
                else
                {
                    action.Outputs.Clear();
                    action.Outputs.Add(-3);
                    action.Outputs.Add(msg);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Can be called repeatedly: it does nothing when no socket exists, and otherwise stops the
        /// socket and forgets it.
        /// </summary>
        public void Stop()
        {
            if (null == this.mSocket)
                return;
            this.mSocket.Stop();
            this.mSocket = null;
        }

        /// <summary>
        /// False when no socket exists; otherwise the socket's own Connected state.
        /// </summary>
        public bool Conneted()
        {
            if (null == this.mSocket)
                return false;
            return this.mSocket.Connected;
        }

        /// <summary>
        /// Queues a sync task and starts User_Sync if no sync is running. TNDataSync.S.CanSync
        /// works as a gate while the queue changes: it is set false, and IsWaitSync set true makes
        /// the running sync loop wait before it takes its next task. Both flags are restored on
        /// every path once the gate is passed. A caller that finds CanSync already false returns
        /// without queuing anything.
        /// </summary>
        public void AddTaskAndBackgroudRun(TNTaskInfo task)
        {
            if (false == TNDataSync.S.CanSync)
                return;

            // CanSync may show a dialog when a backup database is open; if the user declines,
            // nothing is queued.
            if (false == CanSync())
                return;

            TNDataSync.S.CanSync = false;
            TNDataSync.S.IsWaitSync = true;
            bool isAdd = false;
            // A full sync is split into a personal task and then a project task, each with ids -1;
            // isAdd stays false in this case.
            if (ECmdType.CMDTYPE_USER_SYNC_ALL == task.CmdType)
            {
                TNDataSync.S.AddTask(new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL, ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL, ETNDataType.Personal, -1, -1, null, null));
                TNDataSync.S.AddTask(new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT, ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT, ETNDataType.Project, -1, -1, null, null));
            }
            else
            {
                isAdd = TNDataSync.S.AddTask(task);
            }

            // STOP and EXIT are queued, and NextTaskAtOnce makes the running phase loop break so
            // User_Sync reaches them promptly.
            if (ECmdType.CMDTYPE_USER_STOP == task.CmdType || ECmdType.CMDTYPE_USER_EXIT == task.CmdType)
            {
                TNDataSync.S.NextTaskAtOnce = true;
                TNDataSync.S.CanSync = true;
                TNDataSync.S.IsWaitSync = false;
                return;
            }

            // While a sync runs, only these interactive commands interrupt the current task, and
            // only when AddTask accepted them; other tasks wait their turn in the queue.
            if (TNDataSync.S.IsSyncing)
            {
                switch (task.CmdType)
                {
                    case ECmdType.CMDTYPE_USER_EDIT_PROJECT:
                    case ECmdType.CMDTYPE_USER_SYNC_CAT_ALL:
                    case ECmdType.CMDTYPE_USER_SYNC_SINGLE_NOTE:
                    case ECmdType.CMDTYPE_USER_GET_SINGLE_ATTA:
                    case ECmdType.CMDTYPE_USER_GET_NOTE_CONTENT:
                    case ECmdType.CMDTYPE_USER_UPLOAD_NOTEBOOK:
                    case ECmdType.CMDTYPE_USER_GET_PROJECT_LOG:
                    case ECmdType.CMDTYPE_USER_ADD_COMMENT:
                    case ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE:
                    case ECmdType.CMDTYPE_USER_SHARE_EMAIL:
                    case ECmdType.CMDTYPE_USER_SHARE_SINA:
                    case ECmdType.CMDTYPE_USER_SHARE_TENCENT:
                    case ECmdType.CMDTYPE_USER_SHARE_QZONE:
                    case ECmdType.CMDTYPE_USER_SHARE_WEIXIN_FRIENDS:
                        {
                            if (isAdd)
                            {
                                TNDataSync.S.NextTaskAtOnce = true;
                            }
                        }
                        break;
                }
            }
            else
            {
                // CanSync is reopened before the async start so that User_Sync passes its first
                // check. Setting IsSyncing here keeps a second caller from starting another loop.
                TNDataSync.S.CanSync = true;
                TNDataSync.S.IsSyncing = true;
                TNAction.RunActionAsync(ECmdType.CMDTYPE_USER_SYNC);
            }

            TNDataSync.S.IsWaitSync = false;
            TNDataSync.S.CanSync = true;
        }

        /// <summary>
        /// HTTP counterpart of AddTaskAndBackgroudRun. Once both checks pass, the task is always
        /// queued, and User_Sync_Http starts only if IsHttpSyncing is false; a loop that is already
        /// running takes the task from the queue.
        /// </summary>
        public void AddHttpTaskAndBackgroudRun(TNTaskInfo task)
        {
            if (false == TNDataSync.S.CanHttpSync)
                return;

            if (false == CanSync())
                return;

            TNDataSync.S.AddHttpTask(task);

            if (TNDataSync.S.IsHttpSyncing)
            {
                return;
            }

            TNDataSync.S.IsHttpSyncing = true;
            TNAction.RunActionAsync(ECmdType.CMDTYPE_USER_SYNC_HTTP);
        }

        /// <summary>
        /// Enables the auto-sync timer only when asked to and when CanSync allows it, so enabling
        /// can first show the backup-database prompt. The timer is created once and then reused.
        /// </summary>
        public void SetTimerEnableToSync(bool bo)
        {
            if (null == this.mSyncTimer)
            {
                this.mSyncTimer = new System.Windows.Forms.Timer();
                this.mSyncTimer.Tick += new EventHandler(syncTimer_Tick);
                // The timer fires every 2000 ms; whether a tick starts a sync depends on the
                // SyncInterval minutes checked in syncTimer_Tick.
                this.mSyncTimer.Interval = 2 * 1000;
            }

            this.mSyncTimer.Enabled = (bo && CanSync());
        }

        /// <summary>
        /// Gets an HTTP access token and returns one of three results. It returns -1 when no reply
        /// bytes came back. It returns 0 when the reply has no usable resultCode, a nonzero
        /// resultCode, or no accessToken. It returns 1 after storing the token and clearing
        /// IsTimeout. USER_TYPE 0 logs in with the stored username and password; any other value
        /// logs in with the third-party token and unique id.
        /// </summary>
        public int HttpLogin()
        {
            string postUrl = "";
            string urlParam = "";
            if (TNAppParam.UserLogin.USER_TYPE == 0)
            {
                // The first placeholder becomes TNAppParam.BaseUrl and the second the query built
                // below; the same query string is also sent as the POST body in the PostMessage
                // call.
                postUrl = "{0}/open/loginV3?{1}";
                string strUrlParamFmt = "clientId={0}&username={1}&password={2}";
                urlParam = string.Format(strUrlParamFmt, TNAppParam.TNAppKey, TNDataUser.S.Username, TNDataUser.S.Password);
            }
            else
            {
                postUrl = "{0}/open/thirdPartyLogin?{1}";
                string strUrlParamFmt = "clientId={0}&userType={1}&customAccessToken={2}&uniqueId={3}";
                urlParam = string.Format(strUrlParamFmt, TNAppParam.TNAppKey, TNAppParam.UserLogin.USER_TYPE, TNAppParam.UserLogin.ACCESS_TOKEN, TNAppParam.UserLogin.UNIQUE_ID);
            }

            byte[] msg = null;
            TNNetTools netTool = new TNNetTools();
            netTool.PostMessage(string.Format(postUrl, TNAppParam.BaseUrl, urlParam), urlParam, ref msg);
            if (null == msg)
            {
                return -1;
            }

            Dictionary<string, object> json = TNDataConverter.Deserialize(msg);
            int resultCode = 0;
            // A reply that is not JSON, or whose resultCode is missing or not an integer, counts
            // as a failed login (0) and not as a network failure (-1), so Invoke_SendPostData does
            // not retry it.
            if ((null == json) || (!json.ContainsKey("resultCode")) || (false == int.TryParse(json["resultCode"].ToString().Trim(), out resultCode)))
            {
                return 0;
            }


            // Only resultCode 0 together with an accessToken counts as success; failed replies are
            // logged only when TNAppParam.Debug is set.
            if ((resultCode != 0) || (false == json.ContainsKey("accessToken")))
            {
                if (TNAppParam.Debug)
                {
                    TNUtils helper = new TNUtils();
                    helper.WriteLog(json, ELogType.ERROR, "HttpLogin");
                }

                return 0;
            }

            TNDataToken.S.AccessToken = json["accessToken"].ToString().Trim();
            TNDataToken.S.IsTimeout = false;
            return 1;
        }

        /// <summary>
        /// Returns false only while a backup database is open (NewDataPathFlag 1) and the user has
        /// not agreed to sync. In that state it turns auto-sync and the timer off and asks through
        /// an FrmMsg dialog. Agreeing turns both back on and clears the flag in memory and in the
        /// store, so later calls pass straight through.
        /// </summary>
        public bool CanSync()
        {
            if (TNDataUser.S.NewDataPathFlag == 1)
            {
                // If a live FrmMsg is already showing, no second prompt is opened and the answer
                // counts as no.
                foreach (Form frm in Application.OpenForms)
                {
                    if (frm.Disposing || frm.IsDisposed)
                        continue;

                    if (frm is FrmMsg)
                    {
                        return false;
                    }
                }

                // Same on-demand creation as in SetTimerEnableToSync; it is needed because this
                // path can run before the timer exists and must still disable it.
                if (null == this.mSyncTimer)
                {
                    this.mSyncTimer = new System.Windows.Forms.Timer();
                    this.mSyncTimer.Tick += new EventHandler(syncTimer_Tick);
                    this.mSyncTimer.Interval = 2 * 1000;
                }
                TNAppParam.UserSetting.AutoSync = false;
                this.mSyncTimer.Enabled = false;
                StringBuilder tipMsg = new StringBuilder();
                // The message warns that the open database is a backup that may be older than the
                // cloud copy, and that syncing overwrites local data.
                tipMsg.AppendLine("警告：您当前打开的是备份数据库，日期可能早于云端数据库，");
                tipMsg.AppendLine("如果选择“是”本地数据将会被云端数据覆盖；");
                tipMsg.AppendLine("如果您希望恢复备份数据库中的部分笔记，建议将其手动备份到第三方软件中。");
                tipMsg.AppendLine("当前“同步”功能已被禁用，您是否希望打开同步功能？");
                using (FrmMsg alert = new FrmMsg())
                {
                    alert.DialogType = EDialogType.YEST;
                    alert.FocusButton = EFocusButton.Yes;
                    alert.TopMost = true;
                    alert.StartPosition = FormStartPosition.CenterScreen;
                    alert.Tip = tipMsg.ToString();
                    DialogResult dialogResult = alert.ShowDialog();
                    // Any answer other than Yes, including closing the dialog, keeps sync disabled
                    // with the flag still set, so the prompt appears again at the next check.
                    if (dialogResult != DialogResult.Yes)
                    {
                        return false;
                    }
                }
                TNAppParam.UserSetting.AutoSync = true;
                this.mSyncTimer.Enabled = TNAppParam.UserSetting.AutoSync;
                TNDataUser.S.NewDataPathFlag = 0;
                TNFactory mFactory = new TNFactory();
                mFactory.GetIUser().ResetNewDataPathFlag(TNDataUser.S.UserLocalId);
            }

            return true;
        }

        /// <summary>
        /// Body of the socket sync loop; it starts asynchronously with IsSyncing already true. It
        /// connects with one reconnect allowed, sends app registration and login, then takes tasks
        /// from the TNDataSync.S queue and hands each to its handler. It stops at a STOP or EXIT
        /// task or when IsSyncOver is set. It always finishes by stopping the socket, reporting the
        /// end state, clearing the queue and setting IsSyncing false. Every early exit does the
        /// last two as well, so a new sync can start.
        /// </summary>
        private void User_Sync(TNAction action)
        {
            if (false == TNDataSync.S.CanSync)
            {
                TNDataSync.S.IsSyncing = false;
                return;
            }

            // Clears the shared sync state left by the previous run before the first connection.
            TNDataSync.S.Reset();
            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            // Shows the loading indicator for the connect and registration stage; it is dismissed
            // once registration succeeds.
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.LOADING_SHOW, ETNDataType.Default, 0, 1, 1));

            // A failed connect gets one more attempt after another state reset. Two failures
            // report a timeout and drop all queued tasks.
            if (false == Connet(action))
            {
                TNDataSync.S.Reset();
                if (false == Connet(action))
                {
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SYNC_TIMEOUT);
                    TNDataSync.S.ClearTask();
                    TNDataSync.S.IsSyncing = false;
                    return;
                }
            }

            // Every socket session starts with app registration and then login; errors from either
            // are read from IsSyncError, not from return values.
            SendAppReg(action);

            if (TNDataSync.S.IsSyncError)
            {
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SYNC_END_ERROR);
                TNDataSync.S.ClearTask();
                TNDataSync.S.IsSyncing = false;
                return;
            }

            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.LOADING_DISMISS, ETNDataType.Default, 0, 1, 1));

            SendLogin(action);

            if (TNDataSync.S.IsSyncError)
            {
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SYNC_END_ERROR);
                TNDataSync.S.ClearTask();
                TNDataSync.S.IsSyncing = false;
                return;
            }

            try
            {
                while (false == TNDataSync.S.IsSyncOver)
                {
                    // AddTaskAndBackgroudRun sets IsWaitSync while it changes the queue. Polling
                    // every 20 ms keeps this loop from reading the queue halfway through a change.
                    while (TNDataSync.S.IsWaitSync)
                    {
                        Thread.Sleep(20);
                    }

                    TNTaskInfo task = TNDataSync.S.GetNextTask();
                    // LogInfo records the current command and data type, so later messages and
                    // logs refer to the task in progress.
                    TNDataSync.S.LogInfo.CmdType = task.CmdType;
                    TNDataSync.S.LogInfo.DataType = task.DataType;
                    // STOP or EXIT ends the whole loop, not just the current task.
                    if (ECmdType.CMDTYPE_USER_EXIT == task.CmdType || ECmdType.CMDTYPE_USER_STOP == task.CmdType)
                    {
                        TNDataSync.S.IsSyncOver = true;
                        break;
                    }

                    // Each task starts its phase machine at 0 with no redo pending and no
                    // interrupt request, so state from the previous task cannot leak into it.
                    TNDataSync.S.CurrentSyncPhase = 0;
                    TNDataSync.S.RedoInfo.IsRedo = false;
                    TNDataSync.S.RedoInfo.CurrentRedoIndex = 0;
                    TNDataSync.S.NextTaskAtOnce = false;
                    TNDataSync.S.UIInfo.ResetParam();

                    // Full personal and project syncs set ResetTime; other tasks leave it as it
                    // was.
                    if (ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL == task.CmdType || ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT == task.CmdType)
                    {
                        TNDataSync.S.ResetTime = true;
                    }

                    // Folder syncs and single-note syncs reuse the full-sync phase machines,
                    // chosen by data type; the task's TopCmdType then decides which phases do work
                    // inside them. Every other command goes to its own registered handler.
                    switch (task.CmdType)
                    {
                        case ECmdType.CMDTYPE_USER_SYNC_CAT_ALL:
                        case ECmdType.CMDTYPE_USER_SYNC_SINGLE_NOTE:
                            {
                                if (task.DataType == ETNDataType.Personal)
                                {
                                    action.RunChildAction(ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL, task);
                                }
                                else
                                {
                                    action.RunChildAction(ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT, task);
                                }
                            }
                            break;
                        default:
                            {
                                action.RunChildAction(task.CmdType, task);
                            }
                            break;
                    }

                    // A handler that returned without finishing, with no error and no interrupt,
                    // is marked finished and logged as incomplete. An interrupted task keeps
                    // Finished false.
                    if (task.Finished == false && TNDataSync.S.IsSyncError == false && TNDataSync.S.NextTaskAtOnce == false)
                    {
                        task.Finished = true;
                        TNUtils helper = new TNUtils();
                        helper.WriteLog(string.Format("ECmdType: {0} -- 任务未完成", task.CmdType), ELogType.INFO);
                    }
                }
            }
            catch (Exception ex)
            {
                // An unexpected exception ends the task loop with a generic message from R.Word;
                // the socket is still closed and the end state reported below.
                TNDataSync.S.SetShowMsgParam(R.Word[2], ex);
            }

            // Logout is only sent on a live connection with no error; if it fails, the failure is
            // printed and otherwise ignored.
            if (Conneted() && (false == TNDataSync.S.IsSyncError))
            {
                try
                {
                    SendLogout(action);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            Stop();
            watch.Stop();

            // Duration of the whole run as measured by the stopwatch, including connecting and
            // login.
            TNDataSync.S.SyncTimeSpan = watch.Elapsed;
            try
            {
                if (TNDataSync.S.IsSyncError)
                {
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SYNC_END_ERROR);
                }
                else
                {
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SYNC_END_OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            TNDataSync.S.ClearTask();
            TNDataSync.S.IsSyncing = false;
        }

        /// <summary>
        /// Runs queued HTTP tasks one after another until a STOP task arrives or an HTTP error is
        /// set, renewing the token first if it has timed out. If that token login fails, the run
        /// ends without touching the queue. Otherwise the queue is cleared and IsHttpSyncing reset
        /// at the end, also after an exception.
        /// </summary>
        private void User_Sync_Http(TNAction action)
        {
            if (false == TNDataSync.S.CanHttpSync)
            {
                TNDataSync.S.IsHttpSyncing = false;
                return;
            }

            // An error left over from a previous run must not stop this one before its first task.
            TNDataSync.S.IsHttpSyncError = false;
            if (TNDataToken.S.IsTimeout)
            {
                int nRet = HttpLogin();
                if (nRet != 1)
                {
                    TNDataSync.S.IsHttpSyncing = false;
                    return;
                }
            }

            try
            {
                while (false == TNDataSync.S.IsHttpSyncError)
                {
                    TNTaskInfo task = TNDataSync.S.GetNextHttpTask();
                    if (ECmdType.CMDTYPE_USER_STOP == task.CmdType)
                    {
                        break;
                    }

                    action.RunChildAction(task.CmdType, task);
                    // A task is marked finished even if the child call set IsHttpSyncError; the
                    // loop condition then ends the run.
                    task.Finished = true;
                }
            }
            catch (Exception ex)
            {
                TNUtils helper = new TNUtils();
                helper.WriteLog(ex, ELogType.ERROR, "User_Sync_Http");
            }

            TNDataSync.S.ClearHttpTask();
            TNDataSync.S.IsHttpSyncing = false;
        }

        /// <summary>
        /// Phase machine for personal data, driven by TNDataSync.S.CurrentSyncPhase; the loop
        /// repeats while the task is unfinished and the sync is not over. Each step advances the
        /// phase itself. Numbers without a case fall to default and advance by one per pass, so a
        /// gap costs only an empty iteration. A step that does not advance, such as one that sent a
        /// single note or hit the attachment cap, runs again on the next pass.
        /// </summary>
        private void User_Sync_All_Personal(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            try
            {
                while (false == task.Finished && false == TNDataSync.S.IsSyncOver)
                {
                    int nPhase = TNDataSync.S.CurrentSyncPhase;
                    switch (nPhase)
                    {
                        // Phase 1 sends new folders; the loading notice shows stage 1 of 3.
                        case 1:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_PERSONAL, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    3, 1));
                                Add_CatMsg(action);
                            }
                            break;
                        case 2:
                            {
                                Update_CatMsg(action);
                            }
                            break;
                        // Phase 3 downloads the folder list; it is skipped when the sync is
                        // exiting, unless a redo pass is running.
                        case 3:
                            {
                                if (TNDataSync.S.IsSyncOverExit && false == TNDataSync.S.RedoInfo.IsRedo)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }
                                Sync_CatMsg(action);
                            }
                            break;
                        // Phase 5 uploads user profile changes; phase 6 downloads the user record,
                        // and Sync_UserMsg decides whether it actually does.
                        case 5:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_PERSONAL, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    3, 2));
                                Update_UserMsg(action);
                            }
                            break;
                        case 6:
                            {
                                Sync_UserMsg(action);
                            }
                            break;
                        // Phases 10 to 12 follow the same add, update and download order for tags.
                        case 10:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_PERSONAL, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    3, 3));
                                Add_TagMsg(action);
                            }
                            break;
                        case 11:
                            {
                                Update_TagMsg(action);
                            }
                            break;
                        case 12:
                            {
                                if (TNDataSync.S.IsSyncOverExit && false == TNDataSync.S.RedoInfo.IsRedo)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }
                                Sync_TagMsg(action);
                            }
                            break;
                        // Phase 15 puts edited temporary attachment files back into their notes
                        // before new notes and attachments are sent.
                        case 15:
                            {
                                CheckAttachment(action);
                            }
                            break;
                        // Phases 16 to 20 upload, in order, new notes, new attachments, changed
                        // notes, note tags and note attachments, and report progress as steps 1 to
                        // 5 of 5.
                        case 16:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 1));
                                Add_NoteMsg(action);
                            }
                            break;
                        case 17:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 2));
                                Add_AttMsg(action);
                            }
                            break;
                        case 18:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 3));
                                Update_Note_PrepareMsg(action);
                            }
                            break;
                        case 19:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 4));
                                Update_Note_TagMsg(action);
                            }
                            break;
                        case 20:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 5));
                                Update_Note_AttMsg(action);
                            }
                            break;
                        // Phase 21 downloads the note list. An exiting sync jumps to phase 30. A
                        // single-note sync fetches only that note and skips phase 22 by adding 2.
                        // Redo passes, and full personal syncs that already did this step, skip
                        // it.
                        case 21:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 1));
                                if (TNDataSync.S.IsSyncOverExit)
                                {
                                    TNDataSync.S.CurrentSyncPhase = 30;
                                    break;
                                }
                                else if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_SINGLE_NOTE)
                                {
                                    Sync_Note_By_IdMsgForSyncSingleNote(action);
                                    TNDataSync.S.CurrentSyncPhase += 2;
                                    break;
                                }
                                else if (TNDataSync.S.RedoInfo.CurrentRedoIndex > 0 || TNDataSync.S.ContainsPhase(ETNDataType.Personal) && task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }
                                else
                                {
                                    Sync_NoteMsg(action);
                                    // The Personal mark is added only when this step was not
                                    // interrupted, so an interrupted full sync does the step again
                                    // later.
                                    if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL && false == TNDataSync.S.NextTaskAtOnce)
                                    {
                                        TNDataSync.S.AddPhase(ETNDataType.Personal);
                                    }
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }
                            }
                        // Phase 22 downloads content for notes that still lack it, one note per
                        // pass.
                        case 22:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 3));
                                Sync_Note_By_IdMsgForOnlyContent(action);
                            }
                            break;
                        // Phase 23 fetches again the notes returned by GetRevertNote; it does work
                        // only in a full personal sync.
                        case 23:
                            {
                                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }

                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 5));
                                Sync_Note_By_IdMsgForRevertNote(action);
                            }
                            break;
                        // Phase 24 syncs comments, unless this is a full personal sync with
                        // comment auto-sync turned off.
                        case 24:
                            {
                                if (false == TNAppParam.UserSetting.AutoSyncComment && task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }

                                Sync_CommentMsg(action);
                            }
                            break;
                        // Phase 30 advances before the sort runs, so an exception during sorting
                        // cannot make it run again.
                        case 30:
                            {
                                TNDataSync.S.CurrentSyncPhase += 1;
                                action.RunChildAction(ECmdType.CMDTYPE_USER_SORT_NOTEBOOK, task);
                            }
                            break;
                        // Phase 35 uploads attachment data and phase 36 downloads it; the download
                        // is skipped when the sync is exiting.
                        case 35:
                            {
                                Upload_AttMsg(action);
                            }
                            break;
                        case 36:
                            {
                                if (TNDataSync.S.IsSyncOverExit)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }

                                Sync_Att_Data_By_IdMsg(action);
                            }
                            break;
                        // Phase 40 reports the end of attachment work.
                        case 40:
                            {
                                TNDataSync.S.CurrentSyncPhase += 1;
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SYNC_ATT_END, task);
                            }
                            break;
                        // Phase 41 either finishes the task or starts again at phase 0 for a redo.
                        // CurrentRedoIndex counts redo passes. With MaxRedoNum 2, passes with
                        // index 0, 1 and 2 run; the next redo request raises the index to 3, which
                        // logs an error and finishes the task instead.
                        case 41:
                            {
                                if (TNDataSync.S.RedoInfo.IsRedo)
                                {
                                    TNDataSync.S.RedoInfo.IsRedo = false;
                                    TNDataSync.S.RedoInfo.CurrentRedoIndex += 1;
                                    if (TNDataSync.S.RedoInfo.CurrentRedoIndex > TNDataSync.S.RedoInfo.MaxRedoNum)
                                    {
                                        TNUtils helper = new TNUtils();
                                        helper.WriteLog("多次Redo 个人数据", ELogType.ERROR);
                                        TNDataSync.S.CurrentSyncPhase += 1;
                                        task.Finished = true;
                                        break;
                                    }
                                    TNDataSync.S.CurrentSyncPhase = 0;
                                }
                                else
                                {
                                    task.Finished = true;
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                }
                            }
                            break;
                        default:
                            {
                                TNDataSync.S.CurrentSyncPhase += 1;
                            }
                            break;
                    }

                    // An interrupting task (NextTaskAtOnce) breaks out here and leaves the phase
                    // and Finished as they are; User_Sync resets the phase for the next task.
                    if (TNDataSync.S.NextTaskAtOnce)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are recorded with SetShowMsgParam and hand control back to User_Sync.
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
        }

        /// <summary>
        /// Phase machine for project data, with the same rules as the personal one: each step
        /// advances the shared phase, missing numbers step by one through default, and a step that
        /// leaves the phase unchanged runs again.
        /// </summary>
        private void User_Sync_All_Project(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            try
            {
                while (false == task.Finished && false == TNDataSync.S.IsSyncOver)
                {
                    int nPhase = TNDataSync.S.CurrentSyncPhase;
                    switch (nPhase)
                    {
                        // Phase 0 downloads the project list. It is skipped for other top
                        // commands, while exiting, on redo passes, and once the Project mark
                        // exists.
                        case 0:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_PERSONAL, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 1));
                                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT || TNDataSync.S.IsSyncOverExit || TNDataSync.S.RedoInfo.CurrentRedoIndex > 0 || TNDataSync.S.ContainsPhase(ETNDataType.Project))
                                {
                                    TNDataSync.S.CurrentSyncPhase = 5;
                                    break;
                                }

                                TNDataSync.S.AddPhase(ETNDataType.Project);
                                Sync_ProjectMsg(action);
                            }
                            break;
                        // Phases 5 and 6 add and update project folders.
                        case 5:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_PERSONAL, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 3));
                                Add_CatMsg(action);
                            }
                            break;
                        case 6:
                            {
                                Update_CatMsg(action);
                            }
                            break;
                        case 7:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_PERSONAL, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 5));
                                // The project folder list is fetched once per full project sync.
                                // A redo pass fetches it again, so folders whose parent came in the
                                // same reply are linked to it.
                                if (TNDataSync.S.IsSyncOverExit && false == TNDataSync.S.RedoInfo.IsRedo ||
                                    TNDataSync.S.ContainsPhase(ETNDataType.Project) && task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT && TNDataSync.S.RedoInfo.CurrentRedoIndex == 0)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }
                                Sync_Pro_CatMsg(action);
                                if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT && false == TNDataSync.S.NextTaskAtOnce)
                                {
                                    TNDataSync.S.AddPhase(ETNDataType.Project);
                                }
                                TNDataSync.S.CurrentSyncPhase += 1;
                            }
                            break;
                        // Phase 10 puts edited temp attachment files back into their notes; phases
                        // 11 to 14 then upload new notes, new attachments, changed notes and note
                        // attachments. Tags are personal, so there is no tag step here.
                        case 10:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 1));
                                CheckAttachment(action);
                            }
                            break;
                        case 11:
                            {
                                Add_NoteMsg(action);
                            }
                            break;
                        case 12:
                            {
                                Add_AttMsg(action);
                            }
                            break;
                        case 13:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 3));
                                Update_Note_PrepareMsg(action);
                            }
                            break;
                        case 14:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 5));
                                Update_Note_AttMsg(action);
                            }
                            break;
                        // Phase 15 fetches unread lists, only on the first pass of a full project
                        // sync; an exiting sync jumps to 30.
                        case 15:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 1));
                                if (TNDataSync.S.IsSyncOverExit)
                                {
                                    TNDataSync.S.CurrentSyncPhase = 30;
                                    break;
                                }
                                else if (TNDataSync.S.RedoInfo.CurrentRedoIndex > 0 || task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT || TNDataSync.S.ContainsPhase(ETNDataType.Project))
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }

                                TNDataSync.S.AddPhase(ETNDataType.Project);
                                Get_Unread_ListMsg(action);
                            }
                            break;
                        // Phase 16 downloads project notes. A single-note sync fetches only its
                        // note and jumps to 22, which skips the content, revert, unread and
                        // read-mark steps.
                        case 16:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 2));
                                if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_SINGLE_NOTE)
                                {
                                    Sync_Note_By_IdMsgForSyncSingleNote(action);
                                    TNDataSync.S.CurrentSyncPhase = 22;
                                    break;
                                }
                                else if (TNDataSync.S.RedoInfo.CurrentRedoIndex > 0 || TNDataSync.S.ContainsPhase(ETNDataType.Project) && task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }
                                Sync_Pro_NoteMsg(action);
                                if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT && false == TNDataSync.S.NextTaskAtOnce)
                                {
                                    TNDataSync.S.AddPhase(ETNDataType.Project);
                                }
                                TNDataSync.S.CurrentSyncPhase += 1;
                            }
                            break;
                        // Phase 17 fetches missing content, one note per pass. Phase 18 handles
                        // reverted notes in a full project sync and sends other syncs straight to
                        // comments at 22.
                        case 17:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 3));
                                Sync_Note_By_IdMsgForOnlyContent(action);
                            }
                            break;
                        case 18:
                            {
                                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                                {
                                    TNDataSync.S.CurrentSyncPhase = 22;
                                    break;
                                }
                                Sync_Note_By_IdMsgForRevertNote(action);
                            }
                            break;
                        // Phase 19 syncs notes in the folders listed by
                        // Get_Sync_Note_ForNoreadPriv; phase 20 has no case and passes through;
                        // phase 21 sends read marks.
                        case 19:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 4));
                                Sync_Pro_NoteMsgForNoreadPriv(action);
                            }
                            break;
                        case 21:
                            {
                                Set_Note_ReadedMsg(action);
                            }
                            break;
                        // Phase 22 syncs comments, unless this is a full project sync with project
                        // comment auto-sync turned off.
                        case 22:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 5));
                                if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT && false == TNAppParam.UserSetting.AutoSyncProComment)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }

                                Sync_CommentMsg(action);
                            }
                            break;
                        case 30:
                            {
                                TNDataSync.S.CurrentSyncPhase += 1;
                                action.RunChildAction(ECmdType.CMDTYPE_USER_SORT_NOTEBOOK, task);
                            }
                            break;
                        case 35:
                            {
                                Upload_AttMsg(action);
                            }
                            break;
                        case 36:
                            {
                                if (TNDataSync.S.IsSyncOverExit)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    break;
                                }

                                Sync_Att_Data_By_IdMsg(action);
                            }
                            break;
                        case 40:
                            {
                                TNDataSync.S.CurrentSyncPhase += 1;
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SYNC_ATT_END, task);
                            }
                            break;
                        // Same redo rule as the personal machine, with its own log message.
                        case 41:
                            {
                                if (TNDataSync.S.RedoInfo.IsRedo)
                                {
                                    TNDataSync.S.RedoInfo.IsRedo = false;
                                    TNDataSync.S.RedoInfo.CurrentRedoIndex += 1;
                                    if (TNDataSync.S.RedoInfo.CurrentRedoIndex > TNDataSync.S.RedoInfo.MaxRedoNum)
                                    {
                                        TNUtils helper = new TNUtils();
                                        helper.WriteLog("多次Redo 群组数据", ELogType.ERROR);
                                        TNDataSync.S.CurrentSyncPhase += 1;
                                        task.Finished = true;
                                        break;
                                    }
                                    TNDataSync.S.CurrentSyncPhase = 0;
                                }
                                else
                                {
                                    task.Finished = true;
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                }
                            }
                            break;
                        default:
                            {
                                TNDataSync.S.CurrentSyncPhase += 1;
                            }
                            break;
                    }

                    if (TNDataSync.S.NextTaskAtOnce)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
        }

        /// <summary>
        /// Logs in with the current third-party login data on its own connection, then runs a short
        /// fixed sequence and logs out. Outputs become [0, ""] on success, or [-1, message] as soon
        /// as any step sets IsSyncError. Connection, registration and login failures leave their
        /// own outputs.
        /// </summary>
        private void User_Other_Login(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            if (false == AsyncConnet(action))
            {
                return;
            }

            if (false == SendAppReg(action, true))
            {
                return;
            }

            if (false == SendOtherLogin(action))
            {
                return;
            }

            // The sequence always starts at phase 1. Every step it calls advances the phase, and
            // phase 8 ends the loop through IsSyncOver.
            TNDataSync.S.CurrentSyncPhase = 1;
            while (false == TNDataSync.S.IsSyncOver)
            {
                switch (TNDataSync.S.CurrentSyncPhase)
                {
                    case 1:
                        {
                            Add_CatMsg(action);
                        }
                        break;
                    case 2:
                        {
                            Add_TagMsg(action);
                        }
                        break;
                    case 3:
                        {
                            Update_CatMsg(action);
                        }
                        break;
                    case 4:
                        {
                            Update_TagMsg(action);
                        }
                        break;
                    // Phase 5 only advances, so this flow never uploads user profile changes.
                    case 5:
                        {
                            TNDataSync.S.CurrentSyncPhase += 1;
                        }
                        break;
                    case 6:
                        {
                            Sync_UserMsg(action);
                        }
                        break;
                    case 7:
                        {
                            Sync_TagMsg(action);
                        }
                        break;
                    case 8:
                        {
                            SendLogout(action);
                            if (false == TNDataSync.S.IsSyncError)
                            {
                                TNDataSync.S.IsSyncOver = true;
                            }
                        }
                        break;
                }

                if (TNDataSync.S.IsSyncError)
                {
                    action.Outputs.Clear();
                    action.Outputs.Add(-1);
                    action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                    return;
                }
            }

            Stop();
            action.Outputs.Clear();
            action.Outputs.Add(0);
            action.Outputs.Add("");
        }

        /// <summary>
        /// Downloads data for one attachment when the task was queued as GET_SINGLE_ATTA, then
        /// reports the end of the task; any other top command returns without finishing it. A
        /// failure is stored as the message, and TASK_END still runs.
        /// </summary>
        private void User_Get_Single_Attachment(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            if (task.TopCmdType != ECmdType.CMDTYPE_USER_GET_SINGLE_ATTA)
            {
                return;
            }

            try
            {
                Sync_Att_Data_By_IdMsg(action);
            }
            catch (Exception ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }

            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, task);
            task.Finished = true;
        }

        /// <summary>
        /// Fetches one note by id; GET_NOTE_CONTENT asks for its content with sync mark 2. TASK_END
        /// runs only when no error was set, and the task is finished either way.
        /// </summary>
        private void User_Get_Note_Content(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            Sync_Note_By_IdMsgForSyncSingleNote(action);

            if (false == TNDataSync.S.IsSyncError)
            {
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, task);
            }
            task.Finished = true;
        }

        /// <summary>
        /// Registers a new account over a fresh connection without logging in. Outputs are [0, ""]
        /// on success, [-1, message] on a server error, or [-3, message] from AsyncConnet.
        /// </summary>
        private void User_Reg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNDataUser user = task.ExpandObject as TNDataUser;

            if (false == AsyncConnet(action))
            {
                return;
            }

            if (false == SendAppReg(action, true))
            {
                return;
            }

            TNCmd_REG reg = new TNCmd_REG(user, "便签");

            // TopCmdType STOP is passed here, as in the app registration, login and logout tasks
            // built further down.
            TNTaskInfo reg_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_REG, ECmdType.CMDTYPE_USER_STOP, reg);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, reg_task, reg);

            if (TNDataSync.S.IsSyncError)
            {
                action.Outputs.Clear();
                action.Outputs.Add(-1);
                action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                return;
            }

            action.Outputs.Clear();
            action.Outputs.Add(0);
            action.Outputs.Add("");

            Stop();
        }

        /// <summary>
        /// Asks the server about an email address, taken from the TNDataUser in ExpandObject,
        /// without logging in. Outputs follow the same [code, message] pattern as User_Reg.
        /// </summary>
        private void User_CheckEmail(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            string email = (task.ExpandObject as TNDataUser).UserEmail;

            if (false == AsyncConnet(action))
            {
                return;
            }

            if (false == SendAppReg(action, true))
            {
                return;
            }

            TNCmd_CHECK_EMAIL from = new TNCmd_CHECK_EMAIL(email);

            TNTaskInfo reg_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_CHECK_EMAIL, task.TopCmdType, from);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, reg_task, from);

            if (TNDataSync.S.IsSyncError)
            {
                action.Outputs.Clear();
                action.Outputs.Add(-1);
                action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                return;
            }

            action.Outputs.Clear();
            action.Outputs.Add(0);
            action.Outputs.Add("");

            Stop();
        }

        /// <summary>
        /// Same pattern for a forgotten password; here ExpandObject holds the email string itself.
        /// </summary>
        private void User_ForgetPwd(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            string email = task.ExpandObject as string;

            if (false == AsyncConnet(action))
            {
                return;
            }

            if (false == SendAppReg(action, true))
            {
                return;
            }

            TNCmd_FORGET_PWD from = new TNCmd_FORGET_PWD(email);

            TNTaskInfo reg_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_FORGET_PWD, task.TopCmdType, from);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, reg_task, from);

            if (TNDataSync.S.IsSyncError)
            {
                action.Outputs.Clear();
                action.Outputs.Add(-1);
                action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                return;
            }

            action.Outputs.Clear();
            action.Outputs.Add(0);
            action.Outputs.Add("");

            Stop();
        }

        /// <summary>
        /// Fetches project data using the TNCmd_GET_PROJECT in ExpandObject. Without it, nothing
        /// happens and Outputs are left as they are. It needs a full login. The reply object is
        /// taken from Outputs when the send leaves exactly one item there, and is returned as [0,
        /// data], where data can be null.
        /// </summary>
        public void GetProject(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNCmd_GET_PROJECT jsonCmd = task.ExpandObject as TNCmd_GET_PROJECT;
            if (jsonCmd == null)
            {
                return;
            }

            if (false == AsyncConnet(action))
            {
                return;
            }

            if (false == SendAppReg(action, true))
            {
                return;
            }

            SendLogin(action);
            if (TNDataSync.S.IsSyncError)
            {
                SetOutputErrorMsg(action);
                return;
            }

            TNTaskInfo get_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_GET_PROJECT, task.TopCmdType, jsonCmd);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, get_task, jsonCmd);

            TNDataReceiveGet_Project data = null;
            if (action.Outputs.Count == 1)
            {
                data = action.Outputs[0] as TNDataReceiveGet_Project;
            }

            if (TNDataSync.S.IsSyncError)
            {
                SetOutputErrorMsg(action);
                return;
            }

            if (Conneted() && (false == TNDataSync.S.IsSyncError))
            {
                try
                {
                    SendLogout(action);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            Stop();

            action.Outputs.Clear();
            action.Outputs.Add(0);
            action.Outputs.Add(data);
        }

        /// <summary>
        /// Writes the shared error shape that the account commands return: [-1, LogInfo.ShowMsg].
        /// </summary>
        private static void SetOutputErrorMsg(TNAction action)
        {
            action.Outputs.Clear();
            action.Outputs.Add(-1);
            action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
        }

        /// <summary>
        /// Joins a project using the same flow as GetProject, but success returns the JOIN task's
        /// Result code in place of 0.
        /// </summary>
        public void JoinProject(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNCmd_JOIN_PROJECT jsonCmd = task.ExpandObject as TNCmd_JOIN_PROJECT;
            if (jsonCmd == null)
            {
                return;
            }
            if (false == AsyncConnet(action))
            {
                return;
            }

            if (false == SendAppReg(action, true))
            {
                return;
            }

            SendLogin(action);
            if (TNDataSync.S.IsSyncError)
            {
                SetOutputErrorMsg(action);
                return;
            }

            TNTaskInfo addTask = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_JOIN_PROJECT, task.TopCmdType, jsonCmd);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, addTask, jsonCmd);
            if (TNDataSync.S.IsSyncError)
            {
                action.Outputs.Clear();
                action.Outputs.Add(-1);
                action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                return;
            }

            if (Conneted() && (false == TNDataSync.S.IsSyncError))
            {
                try
                {
                    SendLogout(action);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            Stop();

            action.Outputs.Clear();
            action.Outputs.Add(addTask.Result);
            action.Outputs.Add("");
        }

        /// <summary>
        /// Changes the password after a token login; outputs are [0, ""] or [-1, message].
        /// </summary>
        public void ChangePwd(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNDataUser user = task.ExpandObject as TNDataUser;

            if (false == AsyncConnet(action))
            {
                return;
            }

            if (false == SendAppReg(action, true))
            {
                return;
            }

            SendLogin(action);
            if (TNDataSync.S.IsSyncError)
            {
                SetOutputErrorMsg(action);
                return;
            }

            TNCmd_CHANGE_PWD form2 = new TNCmd_CHANGE_PWD(user);

            TNTaskInfo add_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_CHANGE_PWD, task.TopCmdType, form2);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, add_task, form2);
            if (TNDataSync.S.IsSyncError)
            {
                action.Outputs.Clear();
                action.Outputs.Add(-1);
                action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                return;
            }

            if (Conneted() && (false == TNDataSync.S.IsSyncError))
            {
                try
                {
                    SendLogout(action);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            Stop();

            action.Outputs.Clear();
            action.Outputs.Add(0);
            action.Outputs.Add("");
        }

        /// <summary>
        /// Same flow as ChangePwd, for the email address.
        /// </summary>
        public void ChangeEmail(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNDataUser user = task.ExpandObject as TNDataUser;

            if (false == AsyncConnet(action))
            {
                return;
            }

            if (false == SendAppReg(action, true))
            {
                return;
            }

            SendLogin(action);
            if (TNDataSync.S.IsSyncError)
            {
                SetOutputErrorMsg(action);
                return;
            }

            TNCmd_CHANGE_EMAIL reg = new TNCmd_CHANGE_EMAIL(user);

            TNTaskInfo reg_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_CHANGE_EMAIL, task.TopCmdType, reg);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, reg_task, reg);

            if (TNDataSync.S.IsSyncError)
            {
                action.Outputs.Clear();
                action.Outputs.Add(-1);
                action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                return;
            }

            if (Conneted() && (false == TNDataSync.S.IsSyncError))
            {
                try
                {
                    SendLogout(action);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            Stop();

            action.Outputs.Clear();
            action.Outputs.Add(0);
            action.Outputs.Add("");
        }

        /// <summary>
        /// Sends one comment for a note. The task is marked finished before sending, and TASK_END
        /// runs with the comment task whatever the outcome.
        /// </summary>
        private void User_Add_Comment(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNDataComment comment = task.ExpandObject as TNDataComment;
            task.Finished = true;

            TNTaskInfo add_comment_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_ADD_COMMENT, task.TopCmdType, task.DataType, comment.NoteLocalId, -1, null, comment);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, add_comment_task, new TNCmd_ADD_COMMENT(comment));
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, add_comment_task);
        }

        /// <summary>
        /// Loads the recent activity of one project (task.LocalId) in four steps: unread list,
        /// reverted notes, read marks, then TASK_END. The default branch finishes the task once
        /// phase 4 is reached. The steps start from the current CurrentSyncPhase, which User_Sync
        /// sets to 0.
        /// </summary>
        private void User_Get_Project_Log(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            try
            {
                while (false == task.Finished && false == TNDataSync.S.IsSyncOver)
                {
                    int nPhase = TNDataSync.S.CurrentSyncPhase;
                    switch (nPhase)
                    {
                        case 0:
                            {
                                Get_Unread_ListMsg(action);
                            }
                            break;
                        case 1:
                            {
                                Sync_Note_By_IdMsgForRevertNote(action);
                            }
                            break;
                        case 2:
                            {
                                Set_Note_ReadedMsg(action);
                            }
                            break;
                        case 3:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, task);
                                TNDataSync.S.CurrentSyncPhase += 1;
                            }
                            break;
                        default:
                            {
                                task.Finished = true;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
            task.Finished = true;
        }

        /// <summary>
        /// Sends read marks for one note or for all notes, and reports TASK_END only when no error
        /// was set; Set_Note_ReadedMsg picks the request from TopCmdType.
        /// </summary>
        private void User_Set_Note_Readed(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            Set_Note_ReadedMsg(action);
            if (false == TNDataSync.S.IsSyncError)
            {
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, task);
            }
            task.Finished = true;
        }

        /// <summary>
        /// Requests push settings over HTTP; TASK_END runs only if that set no HTTP error.
        /// Invoke_SendPostData passes the reply to the HTTP receiver.
        /// </summary>
        private void User_Get_Push_Info(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNTaskInfo http_task = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_GET_PUSH_INFO, task.TopCmdType, ETNDataType.Project, -1, -1, null, null);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_POST_DATA, http_task);

            if (false == TNDataSync.S.IsHttpSyncError)
            {
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, task);
            }

            task.Finished = true;
        }

        /// <summary>
        /// Sends the remind time from TNAppParam.PushInfo over HTTP; no TASK_END is raised.
        /// </summary>
        private void User_Set_Remind_Time(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNTaskInfo http_task = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_SET_REMIND, task.TopCmdType, ETNDataType.Project, -1, -1, null, null);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_POST_DATA, http_task);
            task.Finished = true;
        }

        /// <summary>
        /// Sends the token update through the socket pipeline and finishes the task without
        /// checking for errors.
        /// </summary>
        private void User_Update_Token(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNCmd_UPDATE_TOKEN cmd = task.ExpandObject as TNCmd_UPDATE_TOKEN;

            TNTaskInfo up_task = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_UPDATE_TOKEN, task.TopCmdType, cmd);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, up_task, cmd);

            task.Finished = true;
        }

        /// <summary>
        /// Uploads one note together with what it depends on: its folders, its tags (personal
        /// only), its attachments and its changes. Folder and tag lists are downloaded only during
        /// redo passes. Here `continue` goes straight back to the loop check instead of leaving the
        /// switch. Phase 31 finishes with TASK_END, or starts again for a redo under the same
        /// MaxRedoNum limit as the full syncs.
        /// </summary>
        private void User_Upload_Single_Note(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            try
            {
                while (false == task.Finished && false == TNDataSync.S.IsSyncOver)
                {
                    int nPhase = TNDataSync.S.CurrentSyncPhase;
                    switch (nPhase)
                    {
                        case 0:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_PERSONAL, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    3, 1));
                                Add_CatMsg(action);
                            }
                            break;
                        case 1:
                            {
                                Update_CatMsg(action);
                            }
                            break;
                        // Sync_Pro_CatMsg does not advance the phase itself, so the project branch
                        // adds the step.
                        case 2:
                            {
                                if (false == TNDataSync.S.RedoInfo.IsRedo)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    continue;
                                }

                                if (ETNDataType.Personal == task.DataType)
                                {
                                    Sync_CatMsg(action);
                                }
                                else
                                {
                                    Sync_Pro_CatMsg(action);
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                }
                            }
                            break;
                        case 10:
                            {
                                // Projects have no tags, so project notes jump from phase 10 to
                                // 15.
                                if (task.DataType == ETNDataType.Project)
                                {
                                    TNDataSync.S.CurrentSyncPhase = 15;
                                    continue;
                                }

                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_PERSONAL, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    3, 3));
                                Add_TagMsg(action);
                            }
                            break;
                        case 11:
                            {
                                Update_TagMsg(action);
                            }
                            break;
                        case 12:
                            {
                                if (false == TNDataSync.S.RedoInfo.IsRedo)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    continue;
                                }
                                Sync_TagMsg(action);
                            }
                            break;
                        case 15:
                            {
                                CheckAttachment(action);
                            }
                            break;
                        case 16:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 1));
                                Add_NoteMsg(action);
                            }
                            break;
                        case 17:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 2));
                                Add_AttMsg(action);
                            }
                            break;
                        case 18:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 3));
                                Update_Note_PrepareMsg(action);
                            }
                            break;
                        case 19:
                            {
                                // Note tags are personal only, so project notes pass this step.
                                if (task.DataType == ETNDataType.Project)
                                {
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                    continue;
                                }

                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 4));
                                Update_Note_TagMsg(action);
                            }
                            break;
                        case 20:
                            {
                                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_GROUP, task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex,
                                    5, 5));
                                Update_Note_AttMsg(action);
                            }
                            break;
                        // Phase 30 uploads attachment data; phases 21 to 29 have no case and pass
                        // through.
                        case 30:
                            {
                                Upload_AttMsg(action);
                            }
                            break;
                        case 31:
                            {
                                if (TNDataSync.S.RedoInfo.IsRedo)
                                {
                                    TNDataSync.S.RedoInfo.IsRedo = false;
                                    TNDataSync.S.RedoInfo.CurrentRedoIndex += 1;
                                    if (TNDataSync.S.RedoInfo.CurrentRedoIndex > TNDataSync.S.RedoInfo.MaxRedoNum)
                                    {
                                        TNUtils helper = new TNUtils();
                                        helper.WriteLog("多次Redo 个人数据", ELogType.ERROR);
                                        TNDataSync.S.CurrentSyncPhase += 1;
                                        task.Finished = true;
                                        continue;
                                    }
                                    TNDataSync.S.CurrentSyncPhase = 0;
                                }
                                else
                                {
                                    task.Finished = true;
                                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, task);
                                    TNDataSync.S.CurrentSyncPhase += 1;
                                }
                            }
                            break;
                        default:
                            {
                                TNDataSync.S.CurrentSyncPhase += 1;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
        }

        /// <summary>
        /// Shares a note by email. It uploads the note first as a child task, then sends the share
        /// request if the note now has a server id. task.Result becomes -1 on any error, 1 when the
        /// note has no server id, and 0 otherwise; TASK_END always runs.
        /// </summary>
        private void User_Share_Email(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNCmd_SHARE_BY_EMAIL cmd = task.ExpandObject as TNCmd_SHARE_BY_EMAIL;

            // PROJECT_LOCAL_ID is passed as ExpandObject; Sync_Pro_CatMsg parses it to limit
            // folder sync to that project.
            action.RunChildAction(ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE, new TNTaskInfo(ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE, ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE,
                task.DataType, cmd.NOTE_LOCAL_ID, -1, null, cmd.PROJECT_LOCAL_ID));

            if (false == TNDataSync.S.IsSyncError)
            {
                TNDataNote note = mFactory.GetINote().GetCompleteNote(cmd.NOTE_LOCAL_ID);
                cmd.NOTE_ID = note.NoteId;
                if (cmd.NOTE_ID > 0)
                {
                    TNTaskInfo http_task = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_SHARE_EMAIL, ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE, cmd);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, http_task, cmd);
                }
                else
                {
                    task.Result = 1;
                }
            }

            if (TNDataSync.S.IsSyncError)
            {
                task.Result = -1;
            }
            else if (task.Result != 1)
            {
                task.Result = 0;
            }

            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, task);
            task.Finished = true;
        }

        /// <summary>
        /// Handles all four share types alike. It uploads the note using the task's own ids, folder
        /// and ExpandObject, then reports TASK_END regardless of upload errors.
        /// </summary>
        private void User_Share_Note_With_Jiathis(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNTaskInfo upload_single_note_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE, ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE,
                task.DataType, task.LocalId, task.Id, task.Cat, task.ExpandObject);
            action.RunChildAction(ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE, upload_single_note_task);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, task);
            task.Finished = true;
        }

        /// <summary>
        /// Fetches the binding list and reports TASK_END with the request task; the queued task in
        /// Inputs[0] is marked finished through a cast.
        /// </summary>
        private void User_Get_Binding_List(TNAction action)
        {
            TNCmd_GET_BINDING_LIST form = new TNCmd_GET_BINDING_LIST();
            TNTaskInfo http_task = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_GET_BINDING_LIST, ECmdType.CMDTYPE_USER_GET_BINDING_LIST);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, http_task, form);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, http_task);
            ((TNTaskInfo)action.Inputs[0]).Finished = true;
        }

        /// <summary>
        /// Unbinds the account described in ExpandObject, then fetches the binding list again so
        /// the caller gets the updated list; TASK_END carries the unbind task.
        /// </summary>
        private void User_UNBinding(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNDataReceiveGet_Binding_List cmd = task.ExpandObject as TNDataReceiveGet_Binding_List;

            TNCmd_UNBINDING form = new TNCmd_UNBINDING(cmd.USER_TYPE, cmd.UNIQUE_ID);
            TNTaskInfo http_task = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_UNBINDING, task.TopCmdType, cmd);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, http_task, form);

            TNCmd_GET_BINDING_LIST get_form = new TNCmd_GET_BINDING_LIST();
            TNTaskInfo get_task = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_GET_BINDING_LIST, task.TopCmdType);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, get_task, get_form);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_TASK_END, http_task);
            task.Finished = true;
        }

        /// <summary>
        /// Serializes a command object and passes it on as a JSON socket packet. Both inputs must
        /// be present. If serialization returns null, nothing is sent and no error is reported.
        /// </summary>
        private void Invoke_SendJson(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            object cmd = action.Inputs[1];
            if (task == null || cmd == null)
            {
                throw new NullReferenceException(" Invoke_SendJson null ");
            }

            byte[] data = TNDataConverter.SerializeToBuffer(cmd);
            if (null == data)
            {
                return;
            }
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_SOCKET_DATA, task, new TNSocketData((short)TNDataType.CMDTYPE_JSON, data));
        }

        /// <summary>
        /// Sends one chunk of an attachment file, starting at offset bIndex and at most
        /// TNAppParam.MaxReadLen bytes long. A missing file resets the attachment's upload fields
        /// in the store and reports [true, 0] without sending; a failed read also reports [true,
        /// 0].
        /// </summary>
        private void Invoke_SendAtt(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNDataAttachment att = action.Inputs[1] as TNDataAttachment;
            long bIndex = (long)action.Inputs[2];
            if (task == null || att == null)
            {
                throw new NullReferenceException(" Invoke_SendAtt null ");
            }

            string strFile = string.Format("{0}{1}", TNAppParam.AttPath, att.Path);
            // These are the same values AttLose sets: revision 0, upload flag 0, server upload
            // flag -1 and download size 0.
            if (!File.Exists(strFile))
            {
                att.Revision = 0;
                att.UploadFlag = 0;
                att.ServerUploadFlag = -1;
                att.DownloadSize = 0;
                try
                {
                    mFactory.GetIAttachment().SetAttParam(att);
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                }
                action.Outputs.Clear();
                action.Outputs.Add(true);
                action.Outputs.Add(0);
                return;
            }

            TNFileTools fileTools = new TNFileTools();
            byte[] fileData = fileTools.ReadFile(strFile, bIndex, TNAppParam.MaxReadLen);
            if (null == fileData)
            {
                action.Outputs.Clear();
                action.Outputs.Add(true);
                action.Outputs.Add(0);
                return;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                // Packet layout: the bytes of AttId, then the offset as a 4-byte int (bIndex is
                // cast to int), then the chunk length as a 4-byte int, then the data, all in
                // BitConverter's machine byte order.
                byte[] AttId = BitConverter.GetBytes(att.AttId);
                stream.Write(AttId, 0, AttId.Length);
                byte[] index = BitConverter.GetBytes((int)bIndex);
                stream.Write(index, 0, index.Length);
                byte[] size = BitConverter.GetBytes(fileData.Length);
                stream.Write(size, 0, size.Length);
                stream.Write(fileData, 0, fileData.Length);
                fileData = stream.ToArray();
                stream.Close();
            }

            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_SOCKET_DATA, task, new TNSocketData((short)TNDataType.CMDTYPE_BYTE, fileData));
        }

        /// <summary>
        /// Sends a packet and waits for the reply, which ReceiveSSL handles with this action. Up to
        /// three attempts are made. A socket error stores the message and drops the socket, and
        /// logout is never retried. Other commands are retried, after reconnecting and redoing app
        /// registration and login, only in the cases checked below.
        /// </summary>
        private void Invoke_SendSocketData(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNSocketData data = action.Inputs[1] as TNSocketData;

            // Only server command types from 3000 to 3999 are allowed; for example 3005 passes,
            // while 2999 or 4000 throws.
            if ((short)task.CmdType >= 4000 || (short)task.CmdType < 3000)
            {
                throw new System.ArgumentException(" CmdType is not ServerCmd");
            }

            int nodeRetry = 0;
            int nodeRetryMax = 3;
            while (nodeRetry < nodeRetryMax)
            {
                try
                {
                    if (task == null || data == null)
                    {
                        throw new NullReferenceException("task or data is null ");
                    }

                    // SendDataNums counts data requests only; the session commands (init, login,
                    // logout) are left out.
                    if (task.CmdType != ECmdType.CMDTYPE_USER_APP_INIT && task.CmdType != ECmdType.CMDTYPE_USER_LOGIN && task.CmdType != ECmdType.CMDTYPE_USER_LOGOUT)
                    {
                        TNDataSync.S.LogInfo.SendDataNums += 1;
                    }

                    // Both the send and the receive check for a socket first; a missing socket is
                    // handled like any other socket error.
                    if (null == this.mSocket)
                    {
                        throw new TNSocketExecption("socket is null", null);
                    }
                    this.mSocket.SendSSL(data);

                    if (null == this.mSocket)
                    {
                        throw new TNSocketExecption("socket is null", null);
                    }
                    this.mSocket.ReceiveSSL(action);
                    break;
                }
                catch (TNSocketExecption ex)
                {
                    WriteLog(task, data, null);
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                    Stop();
                    if (task.CmdType == ECmdType.CMDTYPE_USER_LOGOUT)
                    {
                        break;
                    }

                    nodeRetry += 1;
                    TNAction root = action.rootAction();
                    // Only asynchronous roots, and the other-login and registration flows,
                    // reconnect. Init and login commands are excluded, so the re-login done below
                    // cannot start another reconnect.
                    if (null != root && (root.isAsync() || root.type.Equals(ECmdType.CMDTYPE_USER_OTHER_LOGIN) || root.type.Equals(ECmdType.CMDTYPE_USER_REG)))
                    {
                        if (task.CmdType != ECmdType.CMDTYPE_USER_APP_INIT && task.CmdType != ECmdType.CMDTYPE_USER_LOGIN)
                        {
                            // The earlier error is cleared so the reconnect and login results can
                            // be judged on their own.
                            TNDataSync.S.ClearErrorMsg();

                            // Every path here ends in `continue`, and nodeRetry has already gone
                            // up, so each failed reconnect uses one of the three attempts.
                            // Example: a send fails (1) and the reconnect fails; the next attempt
                            // has no socket and fails (2); the same happens at 3 and the loop
                            // ends.
                            if (false == Connet(action))
                            {
                                Stop();
                                continue;
                            }
                            else
                            {
                                // SendAppReg and SendLogin come back through this method with init
                                // and login types, which are never retried.
                                SendAppReg(action);
                                if (false == TNDataSync.S.IsSyncError)
                                {
                                    SendLogin(action);
                                    if (false == TNDataSync.S.IsSyncError)
                                    {
                                        continue;
                                    }
                                }
                                Stop();
                                continue;
                            }
                        }
                    }

                    // Synchronous roots, and init or login commands, stop after the first socket
                    // error with the message stored.
                    break;
                }
                catch (Exception ex)
                {
                    // Any other exception, such as a null task or data, is stored as the error and
                    // ends the attempts.
                    TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                    Stop();
                    break;
                }
            }
        }

        /// <summary>
        /// Sends an HTTP POST for the task, with at most three attempts; token logins count as
        /// attempts. A token login that fails without a network problem sets IsHttpSyncError and
        /// stops. resultCode 300000 marks the token as expired and loops to log in again; any other
        /// parsed reply goes to the HTTP receiver.
        /// </summary>
        private void Invoke_SendPostData(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            int retry = 0;
            while (retry < 3)
            {
                // Invalid-URL reports skip the token login; see NeedLogin.
                if (NeedLogin(task) && TNDataToken.S.IsTimeout)
                {
                    int ret = HttpLogin();
                    retry += 1;
                    if (ret == -1)
                    {
                        continue;
                    }
                    else if (ret != 1)
                    {
                        TNDataSync.S.IsHttpSyncError = true;
                        return;
                    }
                }

                byte[] msg = null;
                TNDataPost post = GetDataPost(task);
                TNNetTools netTool = new TNNetTools();
                netTool.PostMessage(CombineUrl(post.PostUrl, post.UrlParam), post.Content, ref msg);
                retry += 1;
                // A missing reply is retried once. Example: the first empty reply leaves retry at
                // 1 and continues; a second empty reply makes retry 2 and sets the error.
                if (null == msg)
                {
                    if (retry > 1)
                    {
                        TNDataSync.S.IsHttpSyncError = true;
                        return;
                    }
                    else
                    {
                        continue;
                    }
                }

                Dictionary<string, object> json = TNDataConverter.Deserialize(msg);
                // A reply that cannot be parsed is logged and dropped without setting
                // IsHttpSyncError.
                if (null == json)
                {
                    TNUtils helper = new TNUtils();
                    helper.WriteLog("未收到合法数据", ELogType.ERROR, "Invoke_SendPostData");
                    return;
                }
                int resultCode = 0;
                // Only resultCode 300000 is treated as an expired token; the login is redone on
                // the next attempt if attempts remain.
                if (json.ContainsKey("resultCode") && int.TryParse(json["resultCode"].ToString().Trim(), out resultCode) && resultCode == 300000)
                {
                    TNDataToken.S.IsTimeout = true;
                }
                else
                {
                    mHttpReceiver.ReceiverDictionary(json, action);
                    return;
                }
            }
        }

        /// <summary>
        /// Downloads an attachment over HTTP to a temp file, copies it into the attachment folder
        /// and marks it finished. Up to three attempts are made, counting any token login.
        /// </summary>
        private void Invoke_SendGetAttData(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNDataAttachment att = task.ExpandObject as TNDataAttachment;
            int retry = 0;
            while (retry < 3)
            {
                if (NeedLogin(task) && TNDataToken.S.IsTimeout)
                {
                    int ret = HttpLogin();
                    retry += 1;
                    if (ret == -1)
                    {
                        continue;
                    }
                    else if (ret != 1)
                    {
                        TNDataSync.S.IsHttpSyncError = true;
                        return;
                    }
                }

                string strFile = string.Format("{0}{1}", TNAppParam.AttPath, att.Path);
                string tempPath = null;
                TNDataPost post = GetDataPost(task);
                string url = CombineUrl(post.PostUrl, post.UrlParam);
                TNNetTools netTool = new TNNetTools();
                netTool.DownLoadFile(url, ref tempPath);
                retry += 1;
                // A failed download or copy records the attachment as not downloaded and tries
                // again; after the last attempt it stays on that list.
                if (null == tempPath)
                {
                    TNDataSync.S.OffsetInfo.AddUnDownlaod(att);
                    continue;//continue、重试
                }

                TNFileTools fileTools = new TNFileTools();
                if (false == fileTools.CopyFile(tempPath, strFile, true))
                {
                    TNDataSync.S.OffsetInfo.AddUnDownlaod(att);
                    continue;
                }

                FinishDownloadAtt(att);
                break;
            }
        }

        /// <summary>
        /// Sends newly created folders of the task's data type, parents before children. Each pass
        /// reloads the folders from the store. A folder whose parent still has CatId -1 waits, and
        /// the first such wait in a pass requests another pass. Passes stop on an error, when
        /// nothing waited, or after 10 waiting passes. The phase always advances, so folders still
        /// waiting are left for a later sync.
        /// </summary>
        private void Add_CatMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            bool bAdd = false;
            int nDepth = 0;
            do
            {
                List<TNDataProject> listPro = null;
                List<TNDataCategory> listCat = mFactory.GetICategory().GetCategoryListByUserLocalId(TNDataUser.S.UserLocalId);
                int nCat = 0;
                if (task.DataType == ETNDataType.Project)
                {
                    listPro = this.mFactory.GetIProject().GetProjectList(TNDataUser.S.UserLocalId);
                }
                if (null != listCat && listCat.Count > 0)
                {
                    nCat = listCat.Count;
                }

                bAdd = false;
                TNDataCategory cat;
                for (int i = 0; i < nCat; i++)
                {
                    cat = listCat[i];
                    if (null == cat) continue;
                    // Folders already synced (positive CatId) and folders in state NULL are
                    // skipped.
                    if (cat.CatId > 0)
                    {
                        continue;
                    }

                    if (cat.State == ESyncState.NULL)
                    {
                        continue;
                    }

                    // Personal runs take only folders outside any project; project runs take only
                    // folders inside one.
                    if (task.DataType == ETNDataType.Personal && cat.Project.ProjectLocalId > 0)
                    {
                        continue;
                    }

                    if (task.DataType == ETNDataType.Project && cat.Project.ProjectLocalId < 1)
                    {
                        continue;
                    }

                    long projectId = 0;
                    if (task.DataType == ETNDataType.Project)
                    {
                        if (listPro != null)
                        {
                            // The project's server id is copied onto the folder; a folder whose
                            // project the server does not know yet is left for later.
                            TNDataProject pro = listPro.Find(p => p.ProjectLocalId == cat.Project.ProjectLocalId);
                            if (pro != null)
                            {
                                cat.Project.ProjectId = pro.ProjectId;
                            }
                        }
                        if (cat.Project.ProjectId <= 0)
                        {
                            continue;
                        }

                        projectId = cat.Project.ProjectId;
                    }

                    TNCmd_ADD_CAT add_cat_json = null;
                    if (cat.PCatLocalId <= 0)//根目录、无父
                    {
                        add_cat_json = new TNCmd_ADD_CAT(cat, 0, projectId);
                    }
                    else//非根目录、有父
                    {
                        TNDataCategory temp = listCat.Find(e => e.CatLocalId == cat.PCatLocalId);
                        if (null == temp)//父丢失
                        {
                            TNUtils helper = new TNUtils();
                            helper.WriteLog("Add_CatMsg 父级丢失", ELogType.ERROR);
                            continue;
                        }

                        // Folders under a trashed parent are not sent.
                        if (temp.Trash == 1)
                        {
                            continue;
                        }

                        // Example: a new chain A > B > C, all at CatId -1. Pass 1 sends A; B waits
                        // and sets bAdd; C is skipped because bAdd is already set. If A's reply
                        // stored its id, pass 2 sends B while C waits, and pass 3 sends C.
                        if (temp.CatId == -1)//父级未同步
                        {
                            if (bAdd)
                            {
                                continue;
                            }

                            nDepth += 1;
                            bAdd = true;
                            continue;
                        }

                        add_cat_json = new TNCmd_ADD_CAT(cat, temp.CatId, projectId);
                    }

                    TNTaskInfo add_cat_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_ADD_CAT, task.TopCmdType, task.DataType, cat.CatLocalId, -1, null, add_cat_json);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, add_cat_task, add_cat_json);
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }
            } while (false == TNDataSync.S.IsSyncError && bAdd && nDepth < 10);

            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Sends tags that have no server id and are in EDIT state, one request each, and stops at
        /// the first error; the phase advances either way.
        /// </summary>
        private void Add_TagMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            List<TNDataTag> listTag = mFactory.GetITag().GetTrueTagList(TNDataUser.S.UserLocalId);
            TNCmd_ADD_TAG json = null;
            TNDataTag tag = null;
            if (listTag != null && listTag.Count > 0)
            {
                for (int i = 0; i < listTag.Count; i++)
                {
                    tag = listTag[i];
                    if (tag.TagId != -1)
                    {
                        continue;
                    }

                    if (tag.State != ESyncState.EDIT)
                    {
                        continue;
                    }

                    json = new TNCmd_ADD_TAG(tag);
                    TNTaskInfo add_tag_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_ADD_TAG, task.TopCmdType, ETNDataType.Personal, tag.TagLocalId, -1, null, null);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, add_tag_task, json);
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }
            }

            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Sends one ADD_NOTE request per entry from GetAddNoteCmdData, which maps a local note id
        /// to "noteId" and "num" values. Full syncs query the store for the whole user; other
        /// commands pass the top command and the task's LocalId. A "num" above
        /// TNAppParam.MaxAttNums is capped and the phase stays the same, so the step runs again on
        /// the next pass. Example: with MaxAttNums 20 and num 45, 20 is sent now and the store is
        /// queried again on the next pass.
        /// </summary>
        private void Add_NoteMsg(TNAction action)
        {
            try
            {
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                    && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }

                Dictionary<long, Dictionary<string, long>> dict = mFactory.GetINote().GetAddNoteCmdData(LocalUserId, cmdType, task.DataType);
                if (null == dict || 0 == dict.Count)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                TNCmd_ADD_NOTE json = null;
                bool attOverflow = false;
                foreach (long localNoteId in dict.Keys)
                {
                    if (dict[localNoteId]["num"] > TNAppParam.MaxAttNums)
                    {
                        dict[localNoteId]["num"] = TNAppParam.MaxAttNums;
                        attOverflow = true;
                    }
                    TNTaskInfo add_note_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_ADD_NOTE, task.TopCmdType, task.DataType, localNoteId, -1, null, null);
                    json = new TNCmd_ADD_NOTE(dict[localNoteId]["noteId"], (int)dict[localNoteId]["num"]);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, add_note_task, json);
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }

                if (false == attOverflow)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                }
            }
            catch (TNException e)
            {
                TNDataSync.S.SetShowMsgParam(e.ShowMsg, e);
            }
        }

        /// <summary>
        /// Same procedure as Add_NoteMsg, but reads GetAddAttCmdData; it uses the same capping and
        /// repeat rule and builds the same ADD_NOTE request and task type.
        /// </summary>
        private void Add_AttMsg(TNAction action)
        {
            try
            {
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                    && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }

                Dictionary<long, Dictionary<string, long>> dict = mFactory.GetIAttachment().GetAddAttCmdData(LocalUserId, cmdType, task.DataType);
                if (null == dict || 0 == dict.Count)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                TNCmd_ADD_NOTE json = null;
                bool attOverflow = false;
                foreach (long localNoteId in dict.Keys)
                {
                    if (dict[localNoteId]["num"] > TNAppParam.MaxAttNums)
                    {
                        dict[localNoteId]["num"] = TNAppParam.MaxAttNums;
                        attOverflow = true;
                    }
                    TNTaskInfo add_att_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_ADD_NOTE, task.TopCmdType, task.DataType, localNoteId, -1, null, null);
                    json = new TNCmd_ADD_NOTE(dict[localNoteId]["noteId"], (int)dict[localNoteId]["num"]);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, add_att_task, json);
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }

                if (false == attOverflow)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                }
            }
            catch (TNException e)
            {
                TNDataSync.S.SetShowMsgParam(e.ShowMsg, e);
            }
        }

        /// <summary>
        /// Sends folder changes of the task's data type from GetUpdateCatCmdData, in the reverse of
        /// ComparerCat order. The first pass sends only folders that have a parent, looking up the
        /// parent's server id each time. If any root folder is in the list, a second pass sends
        /// every folder, with parent id 0 for roots. Example: for a list with root R and child C,
        /// pass 1 sends C and defers R; pass 2 sends R and C.
        /// </summary>
        private void Update_CatMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            List<TNDataCategory> listCat = null;
            try
            {
                listCat = mFactory.GetICategory().GetUpdateCatCmdData(TNDataUser.S.UserLocalId, task.DataType);

                if (listCat == null || listCat.Count == 0)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                bool bAdd = false;
                int nDepth = 0, uDepth = 0;
                listCat.Sort(new ComparerCat());
                listCat.Reverse();
                TNCmd_UPDATE_CAT json = null;
                do
                {
                    bAdd = false;
                    foreach (TNDataCategory cat in listCat)
                    {
                        if (cat.PCatLocalId <= 0)//根目录、无父
                        {
                            if (uDepth != 0)
                            {
                                json = new TNCmd_UPDATE_CAT(cat, 0);
                            }
                            else
                            {
                                if (bAdd)
                                {
                                    continue;
                                }

                                nDepth++;
                                bAdd = true;
                                continue;
                            }
                        }
                        else//非根目录、有父
                        {
                            long pCatId = 0;
                            pCatId = mFactory.GetICategory().GetCatIdByCatLocalId(cat.PCatLocalId);
                            // A parent without a server id sets the message and IsSyncError and
                            // ends the current pass; the phase still advances after the loop.
                            if (pCatId < 1)
                            {
                                TNDataSync.S.SetShowMsgParam("UPDATE_CAT 文件夹父节点丢失", null);
                                TNDataSync.S.IsSyncError = true;
                                break;
                            }
                            json = new TNCmd_UPDATE_CAT(cat, pCatId);
                        }

                        TNTaskInfo update_cat_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_UPDATE_CAT, task.TopCmdType, task.DataType, cat.CatLocalId, cat.CatId, cat, json);
                        action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, update_cat_task, json);
                        if (TNDataSync.S.IsSyncError)
                        {
                            break;
                        }
                    }

                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }

                    uDepth++;
                } while (bAdd && nDepth < 50);

                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException e)
            {
                TNDataSync.S.SetShowMsgParam(e.ShowMsg, e);
            }
        }

        /// <summary>
        /// Uploads user profile changes unless the user's state is NULL. The default folder's
        /// server id goes into the request; without a default folder the message is set and the
        /// phase does not advance.
        /// </summary>
        private void Update_UserMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            if (ESyncState.NULL == TNDataUser.S.State)
            {
                TNDataSync.S.CurrentSyncPhase += 1;
                return;
            }

            TNDataCategory cat = null;
            cat = TNDataUser.S.GetDefaultCat();
            if (null == cat)
            {
                TNDataSync.S.SetShowMsgParam("默认文件夹丢失，同步失败！", null);
                return;
            }
            TNCmd_UPDATE_USER form = new TNCmd_UPDATE_USER(TNDataUser.S, cat.CatId);
            TNTaskInfo up_user_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_UPDATE_USER, task.TopCmdType, ETNDataType.Personal, -1, -1, null, null);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, up_user_task, form);

            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Sends each tag change from Get_Update_TagList and stops at the first error; the phase
        /// advances even then.
        /// </summary>
        private void Update_TagMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            List<TNDataTag> listTag = null;
            try
            {
                listTag = mFactory.GetITag().Get_Update_TagList(TNDataUser.S.UserLocalId);

                if (listTag == null || listTag.Count == 0)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                TNCmd_UPDATE_TAG form = null;
                foreach (TNDataTag tag in listTag)
                {
                    form = new TNCmd_UPDATE_TAG(tag);
                    TNTaskInfo up_tag_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_UPDATE_TAG, task.TopCmdType, ETNDataType.Personal, tag.TagLocalId, tag.TagId, null, form);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, up_tag_task, form);
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }
                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException e)
            {
                TNDataSync.S.SetShowMsgParam(e.ShowMsg, e.Ex);
            }
        }

        /// <summary>
        /// Sends one note-prepare request per call and leaves the phase unchanged, so the step
        /// repeats, one note per pass, until the store has none left. For personal data, once no
        /// changed note remains, it falls back to notes whose comments need updating. Each sent
        /// note is recorded in UIInfo, and its NeedDownloadContent value is carried on the task.
        /// </summary>
        private void Update_Note_PrepareMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            try
            {
                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                    && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }
                TNDataNote note = mFactory.GetINote().Get_Update_Note_Prepare(LocalUserId, cmdType, task.DataType);
                if (note == null)
                {
                    if (task.DataType == ETNDataType.Project)
                    {
                        TNDataSync.S.CurrentSyncPhase += 1;
                        return;
                    }
                    else
                    {
                        note = mFactory.GetINote().Get_Update_Comments_Note_Prepare(LocalUserId, cmdType);
                        if (note == null)
                        {
                            TNDataSync.S.CurrentSyncPhase += 1;
                            return;
                        }
                    }
                }

                TNDataSync.S.UIInfo.AddUpNote(note.NoteLocalId);
                TNTaskInfo up_note_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_UPDATE_NOTE_PREPARE, task.TopCmdType, task.DataType, note.NoteLocalId, note.NoteId,
                    null, note.NeedDownloadContent);
                TNCmd_UPDATE_NOTE_PREPARE form = new TNCmd_UPDATE_NOTE_PREPARE(note);
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, up_note_task, form);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Sends tag links for each changed note and records the note in UIInfo; only a null list
        /// skips the work, while an empty list simply advances.
        /// </summary>
        private void Update_Note_TagMsg(TNAction action)
        {
            try
            {
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                    && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }
                List<TNDataNote> noteList = mFactory.GetINote().Get_Update_Note_Tag(LocalUserId, cmdType);
                if (null == noteList)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                TNCmd_UPDATE_NOTE_TAG form = null;
                foreach (TNDataNote note in noteList)
                {
                    form = new TNCmd_UPDATE_NOTE_TAG(note);
                    TNDataSync.S.UIInfo.AddUpNote(note.NoteLocalId);
                    TNTaskInfo up_note_tag_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_UPDATE_NOTE_TAG, task.TopCmdType, ETNDataType.Personal, note.NoteLocalId, note.NoteId, null, null);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, up_note_tag_task, form);
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }

                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Same as Update_Note_TagMsg, but for attachment links and using the task's data type.
        /// </summary>
        private void Update_Note_AttMsg(TNAction action)
        {
            try
            {
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                    && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }
                List<TNDataNote> noteList = mFactory.GetINote().Get_Update_Note_Att(LocalUserId, cmdType, task.DataType);
                if (null == noteList)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                TNCmd_UPDATE_NOTE_ATT form = null;
                foreach (TNDataNote note in noteList)
                {
                    form = new TNCmd_UPDATE_NOTE_ATT(note);
                    TNDataSync.S.UIInfo.AddUpNote(note.NoteLocalId);
                    TNTaskInfo up_note_att_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_UPDATE_NOTE_ATT, task.TopCmdType, task.DataType, note.NoteLocalId, note.NoteId, null, null);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, up_note_att_task, form);
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }

                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Requests the project list starting from the user's ProSyncRevision, then advances.
        /// </summary>
        private void Sync_ProjectMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNTaskInfo sync_pros_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_PROJECT, task.TopCmdType, ETNDataType.Project, -1, -1, null, null);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_pros_task, new TNCmd_SYNC_PROJECT(TNDataUser.S.ProSyncRevision));
            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Requests personal folders starting from CatSyncRevision with project id 0;
        /// Sync_Pro_CatMsg passes each project's id instead.
        /// </summary>
        private void Sync_CatMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNTaskInfo sync_pros_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_CAT, task.TopCmdType, ETNDataType.Personal, -1, -1, null, null);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_pros_task, new TNCmd_SYNC_CAT(TNDataUser.S.CatSyncRevision, 0));
            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Requests the folders of each project flagged by GetSyncFlagList, each from that
        /// project's own CatSyncRevision. For folder, single-note and upload tasks that carry an
        /// ExpandObject, only the project whose local id equals the parsed ExpandObject is synced.
        /// The loop stops when AllowBreakTask says so or on an error. It never advances the phase;
        /// its callers do.
        /// </summary>
        private void Sync_Pro_CatMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            List<TNDataProject> listPro = null;
            try
            {
                listPro = mFactory.GetIProject().GetSyncFlagList(TNDataUser.S.UserLocalId);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                return;
            }
            if (listPro == null || listPro.Count == 0)
            {
                return;
            }

            TNDataCategory cat;
            TNTaskInfo sync_pros_task;
            foreach (TNDataProject pro in listPro)
            {
                if ((task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_CAT_ALL || task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_SINGLE_NOTE
                   || task.TopCmdType == ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE) && task.ExpandObject != null && long.Parse(task.ExpandObject.ToString().Trim()) != pro.ProjectLocalId)
                {
                    continue;
                }

                if (TNDataSync.S.AllowBreakTask(task))
                {
                    break;
                }
                cat = new TNDataCategory();
                cat.Project = pro;
                sync_pros_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_CAT, task.TopCmdType, ETNDataType.Project, pro.ProjectLocalId, pro.ProjectId, cat, pro);
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_pros_task, new TNCmd_SYNC_CAT(pro.CatSyncRevision, pro.ProjectId));
                if (TNDataSync.S.IsSyncError)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Downloads the user record from Revision only in full personal syncs and other-login
        /// flows, not while exiting, and only once per run through the Personal mark; in every
        /// other case it only advances.
        /// </summary>
        private void Sync_UserMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

            if ((task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL && task.TopCmdType != ECmdType.CMDTYPE_USER_OTHER_LOGIN)
            || TNDataSync.S.IsSyncOverExit || TNDataSync.S.ContainsPhase(ETNDataType.Personal))
            {
                TNDataSync.S.CurrentSyncPhase += 1;
                return;
            }

            TNTaskInfo sync_users_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_USER, task.TopCmdType, ETNDataType.Personal, -1, -1, null, null);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_users_task, new TNCmd_SYNC_USER(TNDataUser.S.Revision));
            TNDataSync.S.AddPhase(ETNDataType.Personal);
            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Requests tags starting from TagSyncRevision, then advances.
        /// </summary>
        private void Sync_TagMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            TNTaskInfo sync_tags_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_TAG, task.TopCmdType, ETNDataType.Personal, -1, -1, null, null);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_tags_task, new TNCmd_SYNC_TAG(TNDataUser.S.TagSyncRevision));
            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Requests the personal note list starting from SyncRevision and does not advance; phase
        /// 21 does that. A folder sync adds the folder's server id and requests a redo when the
        /// folder has none. If SyncNoteOffsetList holds a saved position for this request and
        /// phase, the saved request is sent again directly through the data packager and marked
        /// done.
        /// </summary>
        private void Sync_NoteMsg(TNAction action)
        {
            try
            {
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
                TNCmd_SYNC_NOTE form = new TNCmd_SYNC_NOTE(TNDataUser.S.SyncRevision, 0, 0);
                TNTaskInfo sync_notes_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_NOTE, task.TopCmdType, task.DataType, -1, -1, null, form);
                if (ECmdType.CMDTYPE_USER_SYNC_CAT_ALL == task.TopCmdType)
                {
                    TNDataCategory cat = new TNDataCategory();
                    cat.CatLocalId = task.LocalId;
                    cat.CatId = mFactory.GetICategory().GetCatIdByCatLocalId(task.LocalId);
                    form.CAT_ID = cat.CatId;
                    if (form.CAT_ID < 1)
                    {
                        TNDataSync.S.RedoInfo.IsRedo = true;
                        TNUtils helper = new TNUtils();
                        helper.WriteLog(" 单文件夹同步 无CatID 已经REDO Personal ", ELogType.INFO);
                        return;
                    }
                    sync_notes_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_NOTE, task.TopCmdType, task.DataType, -1, -1, cat, form);
                }

                TNSyncNoteOffset offset = TNDataSync.S.SyncNoteOffsetList.Find(form, TNDataSync.S.CurrentSyncPhase);
                if (null != offset)
                {
                    this.mSocket.DataPackager.SendSyncNoteByIdData(offset.SyncNote, action, offset.Task);
                    offset.Fnished = true;
                }
                else
                {
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_notes_task, form);
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Requests project note lists for every flagged project, or for a single folder when the
        /// top command is a folder sync; the caller advances the phase.
        /// </summary>
        private void Sync_Pro_NoteMsg(TNAction action)
        {
            try
            {
                List<TNDataProject> listPro = mFactory.GetIProject().GetSyncFlagList(TNDataUser.S.UserLocalId);
                if (listPro == null || listPro.Count == 0)
                {
                    return;
                }

                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
                if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_CAT_ALL)
                {
                    SyncProNoteForSingleCat(action, listPro, task);
                }
                else
                {
                    SyncProNote(action, listPro, task);
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Resumes project note syncing from a saved offset, if one exists for this data type,
        /// command and phase. Projects before the saved one are skipped, the saved one continues
        /// from its offset, and the later ones are requested from their SyncRevision. Example: with
        /// projects A, B and C and an offset in B, A is skipped, B resumes, and C gets a normal
        /// request.
        /// </summary>
        private void SyncProNote(TNAction action, List<TNDataProject> list, TNTaskInfo task)
        {
            TNSyncNoteOffset offset = TNDataSync.S.SyncNoteOffsetList.Find(task.DataType, task.TopCmdType, TNDataSync.S.CurrentSyncPhase);
            bool findByOffset = false;
            long localId = -1;
            if (null != offset)
            {
                findByOffset = true;
                localId = offset.Task.LocalId;
            }

            TNCmd_SYNC_NOTE form;
            TNDataCategory cat;
            TNTaskInfo sync_notes_task;
            foreach (TNDataProject pro in list)
            {
                if (TNDataSync.S.AllowBreakTask(task))
                {
                    break;
                }

                if (findByOffset)
                {
                    if (localId == pro.ProjectLocalId)
                    {
                        findByOffset = false;
                        this.mSocket.DataPackager.SendSyncNoteByIdData(offset.SyncNote, action, offset.Task);
                        offset.Fnished = true;
                    }
                }
                else
                {
                    form = new TNCmd_SYNC_NOTE(pro.SyncRevision, 0, pro.ProjectId);
                    cat = new TNDataCategory();
                    cat.Project = pro;
                    sync_notes_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_NOTE, task.TopCmdType, task.DataType, pro.ProjectLocalId, pro.ProjectId,
                        cat, form);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_notes_task, form);
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Folder sync inside one project. It resumes a saved offset if there is one. Otherwise it
        /// finds the project whose local id is ExpandObject, sets the folder's server id and
        /// requests its notes. A folder without a server id advances the phase and requests a redo.
        /// </summary>
        private void SyncProNoteForSingleCat(TNAction action, List<TNDataProject> list, TNTaskInfo task)
        {
            TNSyncNoteOffset offset = TNDataSync.S.SyncNoteOffsetList.Find(task, TNDataSync.S.CurrentSyncPhase);
            if (null != offset)
            {
                this.mSocket.DataPackager.SendSyncNoteByIdData(offset.SyncNote, action, offset.Task);
                offset.Fnished = true;
                return;
            }

            long proLocalId = long.Parse(task.ExpandObject.ToString().Trim());
            TNDataProject findPro = list.Find(temp => temp.ProjectLocalId == proLocalId);
            if (null == findPro)
            {
                return;
            }

            TNCmd_SYNC_NOTE form = new TNCmd_SYNC_NOTE(findPro.SyncRevision, 0, findPro.ProjectId);
            TNDataCategory cat = new TNDataCategory();
            cat.Project = findPro;
            cat.CatLocalId = task.LocalId;
            cat.CatId = mFactory.GetICategory().GetCatIdByCatLocalId(task.LocalId);
            form.CAT_ID = cat.CatId;
            if (form.CAT_ID < 1)
            {
                TNDataSync.S.CurrentSyncPhase += 1;
                TNDataSync.S.RedoInfo.IsRedo = true;
                TNUtils helper = new TNUtils();
                helper.WriteLog("单文件夹同步 无CatID 已经REDO", ELogType.INFO);
                return;
            }
            TNTaskInfo sync_notes_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_NOTE, task.TopCmdType, task.DataType, cat.CatLocalId, cat.CatId,
                cat, form);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_notes_task, form);

        }

        /// <summary>
        /// Requests notes for each folder returned by Get_Sync_Note_ForNoreadPriv, with revision 0.
        /// In full project syncs, a saved offset resumes at the folder with the saved CatId and
        /// skips the folders before it.
        /// </summary>
        private void Sync_Pro_NoteMsgForNoreadPriv(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            try
            {
                List<TNDataCategory> list = mFactory.GetINote().Get_Sync_Note_ForNoreadPriv(TNDataUser.S.UserLocalId);
                if (list == null || list.Count == 0)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                bool findByOffset = false;
                long catId = -1;
                TNSyncNoteOffset offset = null;
                if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    offset = TNDataSync.S.SyncNoteOffsetList.Find(task.DataType, task.TopCmdType, TNDataSync.S.CurrentSyncPhase);
                    if (null != offset)
                    {
                        findByOffset = true;
                        if (null != offset.Task.Cat)
                        {
                            catId = offset.Task.Cat.CatId;
                        }
                    }
                }

                TNCmd_SYNC_NOTE form;
                TNTaskInfo sync_notes_task;
                foreach (TNDataCategory cat in list)
                {
                    if (TNDataSync.S.AllowBreakTask(task))
                    {
                        break;
                    }

                    if (findByOffset)
                    {
                        if (catId == cat.CatId)
                        {
                            findByOffset = false;
                            this.mSocket.DataPackager.SendSyncNoteByIdData(offset.SyncNote, action, offset.Task);
                            offset.Fnished = true;
                        }
                    }
                    else
                    {
                        form = new TNCmd_SYNC_NOTE(0, cat.CatId, cat.Project.ProjectId);
                        sync_notes_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_NOTE, task.TopCmdType, task.DataType, -1, -1, cat, form);
                        action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_notes_task, form);
                        if (TNDataSync.S.IsSyncError)
                        {
                            break;
                        }
                    }
                }

                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Fetches one note by the task's LocalId. A note still in EDIT state is not fetched; a
        /// redo is requested instead. Revision 0 is sent when the content needs downloading, and
        /// always for GET_NOTE_CONTENT, which also uses sync mark 2; every other fetch uses mark 0.
        /// </summary>
        private void Sync_Note_By_IdMsgForSyncSingleNote(TNAction action)
        {
            try
            {
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
                long localId = task.LocalId;

                int syncMark = 0;
                TNDataNote note = mFactory.GetINote().GetSyncNoteByIdCmdData(TNDataUser.S.UserLocalId, localId, 1);
                if (null == note)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }
                if (note.State == ESyncState.EDIT)
                {
                    TNDataSync.S.RedoInfo.IsRedo = true;
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }
                if (note.NeedDownloadContent != 0)//下载更新
                {
                    note.Revision = 0;
                }
                if (task.TopCmdType == ECmdType.CMDTYPE_USER_GET_NOTE_CONTENT)
                {
                    syncMark = 2;
                    note.Revision = 0;
                }
                TNTaskInfo sync_notes_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_NOTE_BY_ID, task.TopCmdType, task.DataType, note.NoteLocalId, note.NoteId, null, syncMark);
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_notes_task, new TNCmd_SYNC_NOTE_BY_ID(note, syncMark));
                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
            catch (System.Exception err)
            {
                TNDataSync.S.SetShowMsgParam(err.Message, err);
            }
        }

        /// <summary>
        /// Fetches each note from GetRevertNote again with revision -1, then recalculates unread
        /// counts. For GET_PROJECT_LOG and EDIT_PROJECT only the project with the task's LocalId is
        /// counted; for other commands every flagged project is. A fetch error stops the fetch
        /// loop, but the counts are still computed and the phase advanced.
        /// </summary>
        private void Sync_Note_By_IdMsgForRevertNote(TNAction action)
        {
            try
            {
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

                List<TNDataNote> list = mFactory.GetINote().GetRevertNote(TNDataUser.S.UserLocalId, (int)task.DataType);
                if (list == null || list.Count == 0)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                TNTaskInfo sync_notes_task;
                foreach (TNDataNote note in list)
                {
                    note.Revision = -1;
                    sync_notes_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_NOTE_BY_ID, task.TopCmdType, task.DataType, note.NoteLocalId, note.NoteId, null, 0);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_notes_task, new TNCmd_SYNC_NOTE_BY_ID(note, 0));
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }

                List<TNDataProject> listPro = mFactory.GetIProject().GetSyncFlagList(TNDataUser.S.UserLocalId);
                if ((listPro != null) && (false == (listPro.Count == 0)))
                {
                    try
                    {
                        foreach (TNDataProject pro in listPro)
                        {
                            if ((((task.TopCmdType == ECmdType.CMDTYPE_USER_GET_PROJECT_LOG) || (task.TopCmdType == ECmdType.CMDTYPE_USER_EDIT_PROJECT)) && (task.LocalId == pro.ProjectLocalId)) || (task.TopCmdType != ECmdType.CMDTYPE_USER_GET_PROJECT_LOG && task.TopCmdType != ECmdType.CMDTYPE_USER_EDIT_PROJECT))
                            {
                                this.mFactory.GetIProject().CalculateUnreadNotesCount(pro.ProjectLocalId);
                            }
                        }
                    }
                    catch (TNException ex)
                    {
                        TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                    }
                }

                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Requests comments for each note from Get_Sync_CommentData, stopping on a break request
        /// or an error, then advances.
        /// </summary>
        private void Sync_CommentMsg(TNAction action)
        {
            try
            {
                TNTaskInfo task = action.Inputs[0] as TNTaskInfo;

                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                    && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }
                List<TNDataNote> noteList = mFactory.GetINote().Get_Sync_CommentData(LocalUserId, task.DataType, cmdType);
                if (noteList == null || noteList.Count == 0)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                TNTaskInfo sync_comment_task;
                foreach (TNDataNote note in noteList)
                {
                    if (TNDataSync.S.AllowBreakTask(task))
                    {
                        break;
                    }

                    sync_comment_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_COMMENT, task.TopCmdType, task.DataType, note.NoteLocalId, -1, null, null);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_comment_task, new TNCmd_SYNC_COMMENT(note));
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }

                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Fetches content for one note per call, with sync mark 2 and revision -1. It leaves the
        /// phase unchanged, so the step repeats until no note is left. The step is skipped entirely
        /// when content auto-sync is off for the data type.
        /// </summary>
        private void Sync_Note_By_IdMsgForOnlyContent(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            if (ETNDataType.Personal == task.DataType && false == TNAppParam.UserSetting.AutoSyncNoteContent)
            {
                TNDataSync.S.CurrentSyncPhase += 1;
                return;
            }

            if (ETNDataType.Project == task.DataType && false == TNAppParam.UserSetting.AutoSyncProNoteContent)
            {
                TNDataSync.S.CurrentSyncPhase += 1;
                return;
            }

            try
            {
                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                    && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }
                TNDataNote note = mFactory.GetINote().GetNoteForOnlyContent(LocalUserId, task.DataType, cmdType);
                if (null == note)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                TNTaskInfo sync_notes_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_NOTE_BY_ID, task.TopCmdType, task.DataType, note.NoteLocalId, note.NoteId, null, 2);
                note.Revision = -1;
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_notes_task, new TNCmd_SYNC_NOTE_BY_ID(note, 2));
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }


        /// <summary>
        /// Requests unread lists for flagged projects. It does work only for GET_PROJECT_LOG, which
        /// covers just that one project, and for full project syncs. A store error returns without
        /// advancing.
        /// </summary>
        private void Get_Unread_ListMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            if (task.TopCmdType != ECmdType.CMDTYPE_USER_GET_PROJECT_LOG && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
            {
                TNDataSync.S.CurrentSyncPhase += 1;
                return;
            }

            List<TNDataProject> listPro = null;
            try
            {
                listPro = mFactory.GetIProject().GetSyncFlagList(TNDataUser.S.UserLocalId);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                return;
            }
            if (listPro == null || listPro.Count == 0)
            {
                TNDataSync.S.CurrentSyncPhase += 1;
                return;
            }

            TNDataCategory cat;
            TNTaskInfo recentTask;
            foreach (TNDataProject pro in listPro)
            {
                if (task.TopCmdType == ECmdType.CMDTYPE_USER_GET_PROJECT_LOG && pro.ProjectLocalId != task.LocalId)
                {
                    continue;
                }

                if (TNDataSync.S.AllowBreakTask(task))
                {
                    break;
                }
                cat = new TNDataCategory();
                cat.Project = pro;
                recentTask = new TNTaskInfo(ECmdType.CMDTYPE_USER_GET_RECENT, task.TopCmdType, task.DataType, pro.ProjectLocalId, pro.ProjectId, cat, pro);
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, recentTask, new TNCmd_GET_UNREAD_LIST(pro.ProjectId));
                if (TNDataSync.S.IsSyncError)
                {
                    break;
                }
            }

            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Sends read marks; the phase is advanced first, so every early return still moves on.
        /// Project log, full project sync and single-note marking send one request per note from
        /// Get_SET_NOTE_READED, filtered by task.Id only for single-note marking and by 0
        /// otherwise. SET_ALL_READED sends one request with note id 0 and task.Id in the second
        /// field.
        /// </summary>
        private void Set_Note_ReadedMsg(TNAction action)
        {
            TNDataSync.S.CurrentSyncPhase += 1;

            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            if (task.TopCmdType != ECmdType.CMDTYPE_USER_GET_PROJECT_LOG && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT &&
                task.TopCmdType != ECmdType.CMDTYPE_USER_SET_NOTE_READED && task.TopCmdType != ECmdType.CMDTYPE_USER_SET_ALL_READED)
            {
                return;
            }

            if (task.TopCmdType == ECmdType.CMDTYPE_USER_GET_PROJECT_LOG || task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT ||
                task.TopCmdType == ECmdType.CMDTYPE_USER_SET_NOTE_READED)
            {
                List<TNDataNote> list = null;
                try
                {
                    long localId = (task.TopCmdType == ECmdType.CMDTYPE_USER_SET_NOTE_READED) ? task.Id : 0;
                    list = mFactory.GetINote().Get_SET_NOTE_READED(TNDataUser.S.UserLocalId, localId);
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                    return;
                }
                if (list == null || list.Count == 0)
                {
                    return;
                }

                TNTaskInfo read_task;
                foreach (TNDataNote note in list)
                {
                    read_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_SET_NOTE_READED, task.TopCmdType, ETNDataType.Project, -1, note.NoteId, null, null);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, read_task, new TNCmd_SET_NOTE_READED(note.NoteId, 0));
                    if (TNDataSync.S.IsSyncError)
                    {
                        break;
                    }
                }
            }
            else if ((task.TopCmdType == ECmdType.CMDTYPE_USER_SET_ALL_READED))
            {
                TNTaskInfo read_task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_SET_NOTE_READED, task.TopCmdType, ETNDataType.Project, -1, task.Id, null, null);
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, read_task, new TNCmd_SET_NOTE_READED(0, task.Id));
            }
        }

        /// <summary>
        /// Downloads attachment data for the task unless attachment auto-sync is off; see Offset.
        /// An attachment with a netdisk URL is tried there first, and on failure falls back to the
        /// server after the error is logged in debug mode and cleared. Progress is reported as a
        /// count and an index, and the phase advances after the loop.
        /// </summary>
        private void Sync_Att_Data_By_IdMsg(TNAction action)
        {
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            if (Offset(task))
            {
                return;
            }

            try
            {
                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                   && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }
                List<TNDataAttachment> list = mFactory.GetIAttachment().GetSyncAttDataByIdCmdData(LocalUserId, cmdType, task.DataType);
                if (null == list || list.Count == 0)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return;
                }

                int retryCount = list.Count;
                int currentIndex = 0;
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK_ATTS, task.DataType,
                    TNDataSync.S.RedoInfo.CurrentRedoIndex, retryCount, currentIndex));
                foreach (TNDataAttachment att in list)
                {
                    // Offset and AllowBreakTask are both checked before each attachment.
                    if (Offset(task) || TNDataSync.S.AllowBreakTask(task))
                    {
                        break;
                    }

                    // Attachments without a netdisk URL are downloaded straight from the server.
                    if (string.IsNullOrEmpty(att.NetdiskUrl))
                    {
                        SyncAttDataFromServer(action, task, att);
                    }
                    else
                    {
                        SyncAttDataFromUrl(action, att);
                        // A URL download counts as one sent request in LogInfo.
                        TNDataSync.S.LogInfo.SendDataNums += 1;
                        if (TNDataSync.S.IsSyncError)
                        {
                            TNDataSync.S.OffsetInfo.AddUnDownlaod(att);
                            if (TNAppParam.Debug)
                            {
                                TNUtils helper = new TNUtils();
                                helper.WriteLog(TNDataSync.S.LogInfo.ShowMsg, ELogType.INFO, string.Format("SyncAttDataFromUrl [attId : {0}] [netdiskUrl : {1}]", att.AttId, att.NetdiskUrl));
                            }
                            TNDataSync.S.ClearErrorMsg();
                            SyncAttDataFromServer(action, task, att);
                        }
                    }

                    currentIndex += 1;
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK_ATTS,
                        task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex, retryCount, currentIndex));
                }

                TNDataSync.S.CurrentSyncPhase += 1;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// Returns true and advances the phase when the task is a full or folder sync and
        /// attachment auto-sync is off for its data type; for other top commands it always returns
        /// false.
        /// </summary>
        private static bool Offset(TNTaskInfo task)
        {
            if (task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL || task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT ||
                task.TopCmdType == ECmdType.CMDTYPE_USER_SYNC_CAT_ALL)
            {
                if (task.DataType == ETNDataType.Personal && !TNAppParam.UserSetting.AutoSyncAttachment)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return true;
                }
                else if (task.DataType == ETNDataType.Project && !TNAppParam.UserSetting.AutoSyncProAttachment)
                {
                    TNDataSync.S.CurrentSyncPhase += 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the attachment data request repeatedly until the first output parses as true,
        /// AllowBreakTask says stop, or an error occurs. On error the attachment is listed as not
        /// downloaded and the message is logged and cleared, so the remaining attachments still
        /// run.
        /// </summary>
        private static void SyncAttDataFromServer(TNAction action, TNTaskInfo task, TNDataAttachment attTemp)
        {
            bool isRetry = false;
            while (!isRetry)
            {
                if (TNDataSync.S.AllowBreakTask(task))
                {
                    return;
                }

                TNCmd_SYNC_ATT_DATA_BY_ID form = new TNCmd_SYNC_ATT_DATA_BY_ID(attTemp);
                TNTaskInfo sync_att_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_ATT_BY_ID, task.TopCmdType, task.DataType, attTemp.AttLocalId,
                    attTemp.AttId, (TNDataCategory)null, attTemp);
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, sync_att_task, form);

                if (action.Outputs.Count > 0)
                {
                    // A missing output, or one that is not a boolean, leaves isRetry false, so the
                    // request is sent again.
                    bool.TryParse(action.Outputs[0].ToString().Trim(), out isRetry);
                }
                if (TNDataSync.S.IsSyncError)
                {
                    TNDataSync.S.OffsetInfo.AddUnDownlaod(attTemp);
                    TNUtils helper = new TNUtils();
                    helper.WriteLog(TNDataSync.S.LogInfo.ShowMsg, ELogType.ERROR, "SyncAttDataFromServer");
                    TNDataSync.S.ClearErrorMsg();
                    break;
                }
            }
        }

        /// <summary>
        /// Marks the attachment as downloaded in the store, queues its note for a UI refresh and
        /// removes it from the not-downloaded list; a store error only sets the message.
        /// </summary>
        private void FinishDownloadAtt(TNDataAttachment att)
        {
            try
            {
                mFactory.GetIAttachment().FinishDownloadAtt(att.AttLocalId);
                TNDataSync.S.UIInfo.AddDownAttNote(att.NoteLocalId);
                TNDataSync.S.OffsetInfo.RemoveUnDownload(att.AttLocalId);
                if (TNAppParam.Debug)
                {
                    TNUtils helper = new TNUtils();
                    helper.WriteLog(string.Format("成功下载附件 attLocalId: {0} attId: {1} netdiskUrl: {2}", att.AttLocalId, att.AttId, att.NetdiskUrl));
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, null);
            }
        }

        /// <summary>
        /// Downloads from NetdiskUrl to a temp file and copies it to AttPath plus Path. An HTTP
        /// status of 400 or more reports the URL as invalid, clears it and sets an error message,
        /// so the caller falls back to the server. Example: a StatusCode of "NotFound" or "404"
        /// parses to 404, which is at least 400. No temp file also clears the URL, while a failed
        /// copy keeps it.
        /// </summary>
        private void SyncAttDataFromUrl(TNAction action, TNDataAttachment att)
        {
            string strFile = string.Format("{0}{1}", TNAppParam.AttPath, att.Path);
            string tempPath = null;
            TNNetTools netTool = new TNNetTools();
            Dictionary<string, string> resultDict = netTool.DownLoadFile(att.NetdiskUrl, ref tempPath);
            if ((null != resultDict) && resultDict.ContainsKey("StatusCode") && !string.IsNullOrEmpty(resultDict["StatusCode"]))
            {
                String str_StatusCode = resultDict["StatusCode"];
                HttpStatusCode httpStatusCode = (HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), str_StatusCode);
                if ((int)httpStatusCode >= 400)
                {
                    TNTaskInfo result = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_REPORT_INVALID_URL, ECmdType.CMDTYPE_THIRD_PARTY_REPORT_INVALID_URL, att);
                    action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_POST_DATA, result);
                    mFactory.GetIAttachment().ClearNetdiskUrl(att.AttLocalId);
                    TNDataSync.S.SetShowMsgParam(string.Format("HttpStatusCode:{0}", httpStatusCode), null);
                    return;//从服务器下载
                }
            }

            if (null == tempPath)
            {
                mFactory.GetIAttachment().ClearNetdiskUrl(att.AttLocalId);
                TNDataSync.S.SetShowMsgParam("Not Download", null);
                return;
            }

            TNFileTools fileTool = new TNFileTools();
            if (false == fileTool.CopyFile(tempPath, strFile, true))
            {
                TNDataSync.S.SetShowMsgParam("Copy File Error", null);
                return;
            }

            FinishDownloadAtt(att);
        }

        /// <summary>
        /// Queues a GET_ATTACHMENT download through Invoke_SendGetAttData.
        /// </summary>
        private void SyncAttDataFromHttpInterface(TNAction action, TNDataAttachment att)
        {
            TNTaskInfo download_task = new TNTaskInfo(ECmdType.CMDTYPE_THIRD_PARTY_GET_ATTACHMENT, ECmdType.CMDTYPE_THIRD_PARTY_GET_ATTACHMENT, att);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_GET_ATT_DATA, download_task);
        }

        /// <summary>
        /// Uploads data for each attachment from GetUploadAttCmdData and reports progress. A failed
        /// upload is logged, listed in OffsetInfo and cleared, so the remaining uploads continue;
        /// the phase advances at the end. A store error while loading the list returns without
        /// advancing.
        /// </summary>
        private void Upload_AttMsg(TNAction action)
        {
            List<TNDataAttachment> list = null;
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            try
            {
                int cmdType = 0;
                long LocalUserId = TNDataUser.S.UserLocalId;
                if (task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL
                   && task.TopCmdType != ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT)
                {
                    cmdType = (int)task.TopCmdType;
                    LocalUserId = task.LocalId;
                }
                list = mFactory.GetIAttachment().GetUploadAttCmdData(LocalUserId, cmdType, task.DataType);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }

            if (null == list || list.Count == 0)
            {
                TNDataSync.S.CurrentSyncPhase += 1;
                return;
            }

            int retryCount = list.Count;
            int currentIndex = 0;
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK_UPATTS, task.DataType,
                TNDataSync.S.RedoInfo.CurrentRedoIndex, retryCount, currentIndex));
            foreach (TNDataAttachment att in list)
            {
                if (TNDataSync.S.AllowBreakTask(task))
                {
                    break;
                }

                UploadAttToServer(action, task, att);

                TNDataSync.S.LogInfo.SendDataNums += 1;
                if (TNDataSync.S.IsSyncError)
                {
                    TNDataSync.S.OffsetInfo.AddUnDownlaod(att);
                    TNUtils helper = new TNUtils();
                    helper.WriteLog(TNDataSync.S.LogInfo.ShowMsg, ELogType.ERROR, string.Format("UploadAttToServer[attId :{0}]", att.AttId));
                    TNDataSync.S.ClearErrorMsg();
                }

                currentIndex += 1;
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_LOADING, new TNDataNotify(ENotifyType.SYNC_MARK_UPATTS,
                    task.DataType, TNDataSync.S.RedoInfo.CurrentRedoIndex, retryCount, currentIndex));
            }

            TNDataSync.S.CurrentSyncPhase += 1;
        }

        /// <summary>
        /// Builds the UPDATE_ATT task and sends the upload command; the caller judges the result
        /// from IsSyncError.
        /// </summary>
        private static void UploadAttToServer(TNAction action, TNTaskInfo task, TNDataAttachment attTemp)
        {
            TNCmd_UPLOAD_ATT form = new TNCmd_UPLOAD_ATT(attTemp);
            TNTaskInfo up_att_task = new TNTaskInfo(ECmdType.CMDTYPE_USER_UPDATE_ATT, task.TopCmdType, task.DataType,
                attTemp.AttLocalId, attTemp.AttId, (TNDataCategory)null, attTemp);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, up_att_task, form);
        }

        /// <summary>
        /// Resets an attachment's revision, upload flags and download size and saves it with a new
        /// factory; a store error only sets the message.
        /// </summary>
        private static void AttLose(TNDataAttachment att)
        {
            att.Revision = 0;
            att.UploadFlag = 0;
            att.ServerUploadFlag = -1;
            att.DownloadSize = 0;
            try
            {
                new TNFactory().GetIAttachment().SetAttParam(att);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }



        /// <summary>
        /// Returns edited temporary attachment files to their notes. Files in TempAttPath are named
        /// by attachment local id. Files whose MD5 equals the stored Digest, and files whose note
        /// is gone, are marked for deletion. A changed file is added as a new attachment and its
        /// note's content updated. The deletion list in NeedDelAttFile is read first and written
        /// back at the end, and DelNeedAttFile deletes the listed files later.
        /// </summary>
        public void CheckAttachment(TNAction action)
        {
            // Advanced first, so every early return still moves the sync on.
            TNDataSync.S.CurrentSyncPhase += 1;
            if (false == Directory.Exists(TNAppParam.TempAttPath))
            {
                return;
            }

            string[] strFiles = null;
            try
            {
                strFiles = Directory.GetFiles(TNAppParam.TempAttPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            if (null == strFiles || 0 == strFiles.Length)
            {
                return;
            }

            TNFileTools fileTools = new TNFileTools();
            byte[] data = fileTools.ReadFile(TNAppParam.NeedDelAttFile);
            List<long> delAttIds = TNDataConverter.JsonConverterToTFromBuffer<List<long>>(data);
            if (null == delAttIds)
            {
                delAttIds = new List<long>();
            }

            long attLocalId = 0;
            TNDataAttachment attOld;
            TNDataNote noteOld;
            List<TNDataAttachment> lsOld;
            TNFactory factory = new TNFactory();
            TNDataAttachment newAtt;
            string attMd5;
            foreach (string strFile in strFiles)
            {
                attLocalId = 0;
                noteOld = null;
                lsOld = null;
                newAtt = null;
                attLocalId = GetAttLocalId(attLocalId, strFile);//获得附件ID
                if (attLocalId == 0)
                {
                    continue;
                }

                attMd5 = TNDataConverter.GetFileMD5String(strFile);
                // Files with this fixed MD5 value are left alone.
                if (attMd5 == "D4E9C8094CB7F4A938E044D1DD0C1117")
                {
                    continue;
                }

                // An attachment with no stored record has its temp file deleted and is skipped.
                attOld = GetOldAtt(fileTools, attLocalId, factory, strFile, ref lsOld);
                if (null == attOld)
                {
                    continue;
                }

                if (attOld.Digest == attMd5)
                {
                    if (false == delAttIds.Contains(attLocalId))
                    {
                        delAttIds.Add(attLocalId);
                    }
                    continue;
                }
                else//原附件被编辑
                {
                    // An edited file is taken off the deletion list so it is not deleted before
                    // its change is saved.
                    if (delAttIds.Contains(attLocalId))
                    {
                        delAttIds.Remove(attLocalId);
                    }
                }

                noteOld = GetOldNote(factory, attOld);
                if (noteOld == null)
                {
                    if (false == delAttIds.Contains(attLocalId))
                    {
                        delAttIds.Add(attLocalId);
                    }
                    continue;
                }

                // The new attachment reuses the old name and local id; a null result leaves the
                // file and its list entry for a later run.
                newAtt = TNFactory.AddAttachment(strFile, noteOld, false, attOld.AttName, attLocalId);
                if (null == newAtt)
                {
                    continue;
                }

                try
                {
                    ReplaceAttAndRefreshNoteEditor(action, noteOld, lsOld, newAtt, attOld);//修改Content、刷新编辑器
                    if (false == delAttIds.Contains(attLocalId))
                    {
                        delAttIds.Add(attLocalId);
                    }
                }
                catch (TNException err)
                {
                    TNDataSync.S.SetShowMsgParam(err.ShowMsg, err);
                }
                catch (Exception err)
                {
                    Console.WriteLine(err.Message);
                }
            }

            fileTools.WriteFileCreate(TNAppParam.NeedDelAttFile, TNDataConverter.SerializeToBuffer(delAttIds));
        }

        /// <summary>
        /// Parses the text between the last backslash and the last dot as the id;
        /// "C:\temp\1234.docx" gives 1234. Text that is not a number gives 0, and a name without
        /// that pattern returns attLocalId unchanged.
        /// </summary>
        private static long GetAttLocalId(long attLocalId, string strFile)
        {
            int nBeg = 0, nEnd = 0;
            nBeg = strFile.LastIndexOf('\\');
            nEnd = strFile.LastIndexOf('.');
            if (nBeg > -1 && nEnd > -1 && nEnd > nBeg)
            {
                long.TryParse(strFile.Substring(nBeg + 1, nEnd - nBeg - 1), out attLocalId);
            }
            return attLocalId;
        }

        /// <summary>
        /// The last entry of the stored list is used as the old attachment; an empty or null list
        /// deletes the temp file and returns null.
        /// </summary>
        private static TNDataAttachment GetOldAtt(TNFileTools fileTools, long attLocalId, TNFactory factory, string strFile, ref List<TNDataAttachment> lsOld)
        {
            lsOld = factory.GetIAttachment().GetAttCloneList(attLocalId);//获得全部旧附件
            TNDataAttachment attOld = null;
            if (null != lsOld && lsOld.Count > 0)
            {
                attOld = lsOld[lsOld.Count - 1];//获得旧附件，此附件内有与替换的新附件相关的关联数据
            }
            else
            {
                fileTools.DelFile(strFile);//删除无用的临时附件
            }

            return attOld;
        }

        /// <summary>
        /// Returns the note that owns the attachment, or null when its UserLocalId is below 1 or
        /// the store throws.
        /// </summary>
        private static TNDataNote GetOldNote(TNFactory factory, TNDataAttachment attOld)
        {
            try
            {
                TNDataNote noteOld = factory.GetINote().GetCompleteNote(attOld.NoteLocalId);
                if (noteOld.UserLocalId < 1)
                {
                    return null;
                }
                return noteOld;
            }
            catch (TNException ex)
            {
                Console.WriteLine(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Replaces the old attachment digest with the new one in the note content, and saves the
        /// note only when its content digest changed. Old attachments that are not trashed are then
        /// deleted: all of them when the note was saved, otherwise all except attOld. Finally
        /// ADD_ATT runs with the note, which now lists only the new attachment, and both digests.
        /// </summary>
        private static void ReplaceAttAndRefreshNoteEditor(TNAction action, TNDataNote noteOld, List<TNDataAttachment> lsOld, TNDataAttachment attNew, TNDataAttachment attOld)
        {
            string strDigest = noteOld.ContentDigest;
            bool bUpdate = false;
            noteOld.Content = noteOld.Content.Replace(attOld.Digest, attNew.Digest);//生成新的Content
            noteOld.ContentDigest = TNDataConverter.GetMD5String(noteOld.Content);
            noteOld.State = ESyncState.EDIT;
            noteOld.LastUpdate = DateTime.Now;
            if (noteOld.ContentDigest != strDigest)
            {
                bUpdate = true;
            }

            //保存新笔记、附件列表添加新附件
            TNFactory factory = new TNFactory();
            if (bUpdate)
            {
                factory.GetINote().UpdateNote(noteOld);
            }
            noteOld.NoteAttList.Clear();
            noteOld.NoteAttList.Add(attNew);

            foreach (TNDataAttachment att in lsOld)
            {
                if (att.Trash != 0)
                {
                    continue;
                }

                if (bUpdate || att.AttLocalId != attOld.AttLocalId)
                {
                    factory.GetIAttachment().DelAttachment(att);
                }
            }

            action.RunChildAction(ECmdType.CMDTYPE_USER_ADD_ATT, noteOld, attOld.Digest, attNew.Digest);
        }

        /// <summary>
        /// Builds the path and query for HTTP tasks by command type; the content is always empty.
        /// An unknown type or a missing attachment gives empty strings, so CombineUrl returns
        /// BaseUrl alone.
        /// </summary>
        private TNDataPost GetDataPost(TNTaskInfo task)
        {
            string postUrl = "";
            string urlParam = "";

            switch (task.CmdType)
            {
                case ECmdType.CMDTYPE_THIRD_PARTY_GET_PUSH_INFO:
                    postUrl = "/open/getPushInfo";
                    urlParam = string.Format("?accessToken={0}&userId={1}&pushType={2}", TNDataToken.S.AccessToken, TNDataUser.S.UserId, "remind");
                    break;
                case ECmdType.CMDTYPE_THIRD_PARTY_SET_REMIND:
                    postUrl = "/open/setRemindTime";
                    urlParam = string.Format("?accessToken={0}&userId={1}&remindTime={2}", TNDataToken.S.AccessToken, TNDataUser.S.UserId, TNAppParam.PushInfo.remindTime);
                    break;
                case ECmdType.CMDTYPE_THIRD_PARTY_REPORT_INVALID_URL:
                    TNDataAttachment attReport = task.ExpandObject as TNDataAttachment;
                    if (attReport != null)
                    {
                        postUrl = "/open/reportInvalidUrl";
                        urlParam = string.Format("?attId={0}&url={1}", attReport.AttId, TNUtils.UrlEncode(attReport.NetdiskUrl));
                    }
                    break;
                case ECmdType.CMDTYPE_THIRD_PARTY_GET_ATTACHMENT:
                    TNDataAttachment attDownload = task.ExpandObject as TNDataAttachment;
                    if (attDownload != null)
                    {
                        postUrl = string.Format("/open/attachment/{0}", attDownload.AttId);
                        urlParam = string.Format("?accessToken={0}&userId={1}", TNDataToken.S.AccessToken, TNDataUser.S.UserId);
                    }
                    break;
            }
            return new TNDataPost(postUrl, urlParam, "");
        }

        /// <summary>
        /// Only invalid-URL reports are sent without an access token.
        /// </summary>
        private bool NeedLogin(TNTaskInfo task)
        {
            if (task.CmdType == ECmdType.CMDTYPE_THIRD_PARTY_REPORT_INVALID_URL)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends app registration with a STOP top command and stores any exception as the message.
        /// With flag true, an error also writes [-1, message] to Outputs and returns false. Without
        /// the flag it always returns true, and callers check IsSyncError.
        /// </summary>
        private bool SendAppReg(TNAction action, bool flag = false)
        {
            try
            {
                TNTaskInfo task = new TNTaskInfo(ECmdType.CMDTYPE_USER_APP_INIT, ECmdType.CMDTYPE_USER_STOP);
                action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, task, new TNCmd_APP_REG());
            }
            catch (Exception ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }

            if (flag)
            {
                if (TNDataSync.S.IsSyncError)
                {
                    action.Outputs.Clear();
                    action.Outputs.Add(-1);
                    action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Logs in with the third-party data. On error, Outputs get the task's Result when it is
        /// nonzero, or -1 otherwise, followed by the message.
        /// </summary>
        private bool SendOtherLogin(TNAction action)
        {
            TNTaskInfo task = new TNTaskInfo(ECmdType.CMDTYPE_SERVER_OTHER_LOGIN, ECmdType.CMDTYPE_USER_STOP);
            TNCmd_LOGIN cmd_login = new TNCmd_LOGIN();
            cmd_login.LOGIN_TYPE = ELoginType.TYPE_OTHER_LOGIN;
            GetLoginJson(cmd_login);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, task, cmd_login);
            if (TNDataSync.S.IsSyncError)
            {
                int result = task.Result;
                if (result != 0)
                {
                    action.Outputs.Clear();
                    action.Outputs.Add(result);
                    action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                    return false;
                }
                else
                {
                    action.Outputs.Clear();
                    action.Outputs.Add(-1);
                    action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the login fields from TNAppParam.UserLogin, turning null into an empty string; a
        /// null or empty password becomes a fixed value. VERIFY_CODE is the MD5 of the username
        /// followed by the unique id.
        /// </summary>
        private static void GetLoginJson(TNCmd_LOGIN json)
        {
            json.ACCESS_TOKEN = string.IsNullOrEmpty(TNAppParam.UserLogin.ACCESS_TOKEN) ? "" : TNAppParam.UserLogin.ACCESS_TOKEN;
            json.REFRESH_TOKEN = string.IsNullOrEmpty(TNAppParam.UserLogin.REFRESH_TOKEN) ? "" : TNAppParam.UserLogin.REFRESH_TOKEN;
            json.USERNAME = string.IsNullOrEmpty(TNAppParam.UserLogin.Username) ? "" : TNAppParam.UserLogin.Username;
            json.PASSWORD = string.IsNullOrEmpty(TNAppParam.UserLogin.Password) ? "D4E9C8094CB7F4A938E044D1DD0C1117" : TNAppParam.UserLogin.Password;
            json.SHOW_NAME = string.IsNullOrEmpty(TNAppParam.UserLogin.SHOW_NAME) ? "" : TNAppParam.UserLogin.SHOW_NAME;
            json.UNIQUE_ID = string.IsNullOrEmpty(TNAppParam.UserLogin.UNIQUE_ID) ? "" : TNAppParam.UserLogin.UNIQUE_ID;
            json.OPERATION = TNAppParam.UserLogin.OPERATION;
            json.USER_TYPE = TNAppParam.UserLogin.USER_TYPE;
            json.VERIFY_CODE = TNDataConverter.GetMD5String(string.Format("{0}{1}", json.USERNAME, json.UNIQUE_ID));

        }

        /// <summary>
        /// Refreshes the stored token first. A result of -1 sets the message (the preset expiry
        /// text unless RefreshToken changed it) and sends nothing; any other result sends a token
        /// login.
        /// </summary>
        private void SendLogin(TNAction action)
        {
            TNTaskInfo task = new TNTaskInfo(ECmdType.CMDTYPE_USER_LOGIN, ECmdType.CMDTYPE_USER_STOP);
            string msg = @"$授权已过期, 请重新登录!";
            int nRet = TNLoginTools.RefreshToken(TNAppParam.UserLogin, ref msg);
            if (-1 == nRet)
            {
                TNDataSync.S.SetShowMsgParam(msg, null);
                return;
            }

            TNCmd_LOGIN cmd_login = new TNCmd_LOGIN();
            cmd_login.LOGIN_TYPE = ELoginType.TYPE_TOKEN_LOGIN;
            GetLoginJson(cmd_login);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, task, cmd_login);
        }

        /// <summary>
        /// Sends logout; with flag true, an error writes [-1, message]. Invoke_SendSocketData never
        /// retries logout.
        /// </summary>
        private bool SendLogout(TNAction action, bool flag = false)
        {
            TNTaskInfo task = new TNTaskInfo(ECmdType.CMDTYPE_USER_LOGOUT, ECmdType.CMDTYPE_USER_STOP);
            action.RunChildAction(ECmdType.CMDTYPE_INVOKE_SEND_JSON, task, new TNCmd_LOGOUT());
            if (flag)
            {
                if (TNDataSync.S.IsSyncError)
                {
                    action.Outputs.Clear();
                    action.Outputs.Add(-1);
                    action.Outputs.Add(TNDataSync.S.LogInfo.ShowMsg);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes the temp attachment files listed in NeedDelAttFile, plus files whose id cannot
        /// be read (0). If every deletion succeeds, the list file is removed; otherwise the
        /// remaining ids are written back for the next run.
        /// </summary>
        private void DelNeedAttFile()
        {
            List<long> delAttIds = null;
            TNFileTools fileTools = new TNFileTools();
            byte[] data = fileTools.ReadFile(TNAppParam.NeedDelAttFile);
            delAttIds = TNDataConverter.JsonConverterToTFromBuffer<List<long>>(data);
            if (null == delAttIds || 0 == delAttIds.Count)
            {
                return;
            }

            if (false == Directory.Exists(TNAppParam.TempAttPath))
            {
                return;
            }

            string[] strFiles = null;
            try
            {
                strFiles = Directory.GetFiles(TNAppParam.TempAttPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            if (null == strFiles || 0 == strFiles.Length)
            {
                return;
            }

            long attLocalId = 0;
            bool bErr = false;
            foreach (string strFile in strFiles)
            {
                try
                {
                    attLocalId = GetAttLocalId(attLocalId, strFile);
                    // An id is taken off the list only after its file is gone; a failed delete
                    // marks the run as failed.
                    if (0 == attLocalId || delAttIds.Contains(attLocalId))
                    {
                        if (false == fileTools.DelFile(strFile))
                        {
                            bErr = true;
                            continue;
                        }

                        if (delAttIds.Contains(attLocalId))
                        {
                            delAttIds.Remove(attLocalId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            if (false == bErr)
            {
                fileTools.DelFile(TNAppParam.NeedDelAttFile);
            }
            else
            {
                fileTools.WriteFileCreate(TNAppParam.NeedDelAttFile, TNDataConverter.SerializeToBuffer(delAttIds));
            }
        }


        /// <summary>
        /// Tries the other proxy mode after a connection failure. When proxying is off and no proxy
        /// is configured, the address from IEProxyInfo is copied in if that one is enabled.
        /// EnableProxy is then flipped and tested; on success the settings are saved. Otherwise a
        /// different IEProxyInfo proxy is tried, and if that also fails EnableProxy is inverted
        /// once more. Example: proxy off and nothing works, so it is flipped on, the test fails,
        /// and it is flipped back off.
        /// </summary>
        private bool TestIEAndConfigProxy(TNDataSync data)
        {
            //IE代理服务器测试
            TNServerInfo ieServer = IEProxyInfo.GetIEProxyInfo().GetTNProxy();
            //配置代理服务器测试
            if (!data.ServerInfo.EnableProxy)
            {
                if (string.IsNullOrEmpty(data.ServerInfo.ProxyAddress) || data.ServerInfo.ProxyPort == 0)
                {
                    if (ieServer.EnableProxy)
                    {
                        data.ServerInfo.ProxyAddress = ieServer.ProxyAddress;
                        data.ServerInfo.ProxyPort = ieServer.ProxyPort;
                        data.ServerInfo.ProxyAddressType = EProxyAddressType.TYPE_IP;
                        data.ServerInfo.EnableUserPwd = false;
                    }
                }
            }

            bool setEnable = !data.ServerInfo.EnableProxy;
            data.ServerInfo.EnableProxy = setEnable;

            string str_msg = "";
            if (TestProxy(data.ServerInfo, ref str_msg))
            {
                TNProxyTools tools = new TNProxyTools();
                tools.WriteProxy(data.ServerInfo, TNAppParam.ProxyFile);
                // Sets LastSyncTime one SyncInterval back. With SyncInterval 30, LastSyncTime
                // becomes 30 minutes ago, so the tick's under-30-minutes check fails and a sync
                // can start on the next tick.
                data.LastSyncTime = DateTime.Now.AddMinutes(-TNAppParam.UserSetting.SyncInterval);
                return true;
            }

            // The IEProxyInfo proxy is tried only when it is enabled, has an address and a port,
            // and differs in address or port from the one just tested.
            if (ieServer.EnableProxy && (false == string.IsNullOrEmpty(ieServer.ProxyAddress)) && ieServer.ProxyPort > 0 && (!ieServer.ProxyAddress.Equals(data.ServerInfo.ProxyAddress, StringComparison.CurrentCultureIgnoreCase) || ieServer.ProxyPort != data.ServerInfo.ProxyPort))
            {
                data.ServerInfo.EnableProxy = true;
                data.ServerInfo.ProxyAddress = ieServer.ProxyAddress;
                data.ServerInfo.ProxyPort = ieServer.ProxyPort;
                data.ServerInfo.ProxyAddressType = EProxyAddressType.TYPE_IP;
                data.ServerInfo.EnableUserPwd = false;
                if (TestProxy(data.ServerInfo, ref str_msg))
                {
                    TNProxyTools tools = new TNProxyTools();
                    tools.WriteProxy(data.ServerInfo, TNAppParam.ProxyFile);
                    data.LastSyncTime = DateTime.Now.AddMinutes(-TNAppParam.UserSetting.SyncInterval);
                    return true;
                }
            }

            data.ServerInfo.EnableProxy = !data.ServerInfo.EnableProxy;
            return false;
        }

        /// <summary>
        /// Joins BaseUrl, the path and the query; a null or empty query adds nothing.
        /// </summary>
        private string CombineUrl(string postUrl, string urlParam)
        {
            return string.Format("{0}{1}{2}", TNAppParam.BaseUrl, postUrl, (string.IsNullOrEmpty(urlParam) ? "" : urlParam));
        }

        /// <summary>
        /// Runs on the UI thread every 2 seconds. It queues a full sync only when none is running,
        /// SyncInterval minutes have passed since LastSyncTime, and CanSync is open. Example: with
        /// SyncInterval 10 and the last sync 9.5 minutes ago, it returns.
        /// </summary>
        private void syncTimer_Tick(object sender, EventArgs e)
        {
            if (TNDataSync.S.IsSyncing)
            {
                return;
            }

            if ((DateTime.Now - TNDataSync.S.LastSyncTime).TotalMinutes < TNAppParam.UserSetting.SyncInterval)
            {
                return;
            }

            if (!TNDataSync.S.CanSync)
            {
                return;
            }

            if (StartSyncEvent != null)
            {
                StartSyncEvent(this, EventArgs.Empty);
            }
            // AddTaskAndBackgroudRun splits SYNC_ALL into a personal task and a project task.
            this.AddTaskAndBackgroudRun(new TNTaskInfo(ECmdType.CMDTYPE_USER_SYNC_ALL, ECmdType.CMDTYPE_USER_STOP));
        }
    }
}
