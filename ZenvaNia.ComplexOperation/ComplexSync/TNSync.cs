/*
 * Drives a note client's synchronisation with a server over TNSocketClient, in two modes that
 * share one SocketAsyncParam. Main-thread requests (registration, login, username and email
 * checks, password and email changes) use the reusable mSocketClient. They walk fixed message
 * sequences through TNSyncSender, check ShareParam.IsError after each send and hand a message back
 * through a ref string. Background sync is started by SyncAtOnce, either directly or from a
 * five-second Windows Forms timer once the configured interval has passed. It runs StartSync on
 * its own thread with a private socket, stepping a phase number through a state machine until
 * IsOver is set. Results reach callers through events raised on that worker thread, and SendApp
 * refuses main-thread work while ShareParam.IsSyncing is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using ZenvaNia.SyncBase;
using ZenvaNia.Sync;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.ComplexOperation.ComplexSync
{
    /// <summary>
    /// Owns the sync settings and the shared TNSyncShareData. One instance serves both the UI-side
    /// request methods and the background sync thread, so both work on the same Server and
    /// ShareParam objects.
    /// </summary>
    public class TNSync
    {
        /// <summary>
        /// Connection for main-thread requests only. It is replaced on each registration or login
        /// and can stay open between SendApp-based calls. The background sync never touches it and
        /// creates its own client.
        /// </summary>
        TNSocketClient  mSocketClient;
        /// <summary>
        /// Most recent background sync thread. SyncAtOnce checks IsAlive on it so a second thread
        /// is not started while one is still running.
        /// </summary>
        Thread          mThread;

        /// <summary>
        /// Sync interval in minutes, compared in syncTimer_Tick against the time elapsed since
        /// ShareParam.LastSyncTime.
        /// </summary>
        int             mSyncInterval; 
        /// <summary>
        /// Polling timer. Because it is a Windows Forms timer, its Tick runs on the UI thread,
        /// which then hands the real work to a background thread.
        /// </summary>
        System.Windows.Forms.Timer mSyncTimer;
        /// <summary>
        /// Holds the server settings and the shared sync state. The same instance is passed to
        /// StartSync, so changes the worker makes to Server, such as the proxy toggle, are visible
        /// to the main thread.
        /// </summary>
        SocketAsyncParam mSocketASyncParam;
        /// <summary>
        /// Serialises SyncAtOnce so the IsSyncing and IsAlive checks and the thread start happen as
        /// one step.
        /// </summary>
        private readonly object mSyncStartLock = new object();

        /// <summary>
        /// Reads the shared flag that StartSync sets just before connecting. SendApp and the timer
        /// both consult it to stay out of a running sync.
        /// </summary>
        public bool IsSyncing { get { return mSocketASyncParam.ShareParam.IsSyncing; } }
        /// <summary>
        /// Setting copies only the proxy fields into the existing Server object via SetProxy. Host,
        /// port and timeouts are unaffected, and assigning null does nothing.
        /// </summary>
        public TNServerInfo Server { set { SetProxy(value); } get { return mSocketASyncParam.Server; } }
        /// <summary>
        /// Returns the live shared state object held by mSocketASyncParam, so readers see it change
        /// while a sync is running.
        /// </summary>
        public TNSyncShareData SyncShareData { get { return mSocketASyncParam.ShareParam; } }

        //----------------------事件定义
        #region
        /// <summary>
        /// 同步完成事件
        /// </summary>
        public event Action<TNSyncShareData> SyncSuccessEvent;
        /// <summary>
        /// 同步失败事件
        /// </summary>
        public event Action<TNSyncShareData> SyncFaieldEvent;
        /// <summary>
        /// 同步阶段
        /// </summary>
        public event ZenvaNia.Common.Tools.Action<string, int> SyncPhaseEvent;
        /// <summary>
        /// 连接服务器失败事件
        /// </summary>
        public event Action<TNSyncShareData> ConnectServerFaieldEvent;
        /// <summary>
        /// 通知刷新UI
        /// </summary>
        public event Action<TNSyncShareData> RefreshUIEvent;

        /// <summary>
        /// Raised from the background thread after phase 32 and again on the failure path in
        /// SyncOver. Handlers that touch controls must marshal back to the UI thread themselves.
        /// </summary>
        public event Action<TNSyncShareData> RefreshAttEvent;

        /// <summary>
        /// Delegate passed unchanged to TNSyncSender.CheckAttachment during phase 10.
        /// </summary>
        public ZenvaNia.Common.Tools.Action<TNDataNote, string, string> InvokeRefreshNoteHandler;
        #endregion


        /// <summary>
        /// hostName and port go into a new SocketAsyncParam together with a fresh TNSyncShareData.
        /// The timer is not created here, so nothing syncs automatically until SetTimerEnableToSync
        /// is called.
        /// </summary>
        public TNSync(string hostName, int port, int syncInterval)
        {
            mSyncInterval = syncInterval; 
            mSocketASyncParam = new SocketAsyncParam(hostName, port, new TNSyncShareData());

        }

        #region 测试代理
        public void SetProxy(TNServerInfo server)
        {
            // A null server leaves the current proxy settings untouched.
            if (server == null) return;

            // The fields are copied into the existing Server object rather than replacing it. The
            // sync thread and any client built later from mSocketASyncParam.Server therefore pick
            // up the new proxy.
            this.mSocketASyncParam.Server.EnableProxy = server.EnableProxy;
            this.mSocketASyncParam.Server.EnableUserPwd = server.EnableUserPwd;
            this.mSocketASyncParam.Server.ProxyAddress = server.ProxyAddress;
            this.mSocketASyncParam.Server.ProxyAddressType = server.ProxyAddressType;
            this.mSocketASyncParam.Server.ProxyPassword = server.ProxyPassword;
            this.mSocketASyncParam.Server.ProxyPort = server.ProxyPort;
            this.mSocketASyncParam.Server.ProxyType = server.ProxyType;
            this.mSocketASyncParam.Server.ProxyUsername = server.ProxyUsername;
        }
        #endregion

        #region 同步控制
        /// <summary>
        /// 根据登录信息重置同步数据参数
        /// </summary>
        public void ResetSocketASyncParam(int intReceiveTimeout, int intConnectTimeout, TNDataUser user)
        {
            // Timeouts are written into the shared Server object, so they apply to every
            // TNSocketClient created afterwards, both on the main thread and in StartSync.
            mSocketASyncParam.Server.ReceiveTimeout = intReceiveTimeout;
            mSocketASyncParam.Server.ConnectTimeout = intConnectTimeout;
            mSocketASyncParam.ShareParam.UserCurrent = user;
        }

        /// <summary>
        /// 设置上次同步时间
        /// 用于第一次登录,注册后立刻同步一次
        /// </summary>
        public void SetLastSyncTime(DateTime time, int syncInterval)
        {
            // Both the time and the interval are set only when the shared state exists; otherwise
            // the call has no effect. Backdating the time by at least the interval lets the next
            // timer tick start a sync.
            if (mSocketASyncParam != null && mSocketASyncParam.ShareParam != null)
            {
                mSocketASyncParam.ShareParam.LastSyncTime = time;
                mSyncInterval = syncInterval;
            }
        }

        /// <summary>
        /// 开启或关闭后台定时器
        /// </summary>
        public void SetTimerEnableToSync(bool bo)
        {
            if (mSyncTimer != null)
            {
                // The old timer is stopped and unhooked before a new one is made, so repeated
                // calls never leave two timers firing syncTimer_Tick.
                mSyncTimer.Enabled = false;
                mSyncTimer.Tick -= new EventHandler(syncTimer_Tick);
            }
            mSyncTimer = new System.Windows.Forms.Timer();
            mSyncTimer.Tick += new EventHandler(syncTimer_Tick);
            // Ticks every 5000 ms. This is only the polling rate; the actual spacing between syncs
            // comes from mSyncInterval in syncTimer_Tick.
            mSyncTimer.Interval = 5000;
            mSyncTimer.Enabled = bo;
            if (mSocketASyncParam != null && mSocketASyncParam.ShareParam != null)
            {
                // Disabling also sets IsStopSyncing, which makes StartSync return at once even
                // when SyncAtOnce is called directly.
                mSocketASyncParam.ShareParam.IsStopSyncing = !bo;
            }
        }

        /// <summary>
        /// 立即开始同步
        /// 开一新线程
        /// </summary>
        public void SyncAtOnce()
        {
            lock (mSyncStartLock)
            {
                //同步中
                if (mSocketASyncParam.ShareParam.IsSyncing) return;
                // The IsAlive check covers the window between the thread start and StartSync
                // setting IsSyncing, when the flag is still false.
                if (mThread != null && mThread.IsAlive) return;

                mThread = new Thread(new ParameterizedThreadStart(StartSync));
                // As a background thread it does not keep the process alive after the last
                // foreground thread ends.
                mThread.IsBackground = true;
                mThread.Start(mSocketASyncParam);
            }
        }
        #endregion

        #region 主线程中用到的方法

        /// <summary>
        /// 测试代理设置
        /// </summary>
        public bool TestProxy(TNServerInfo server, ref string strMsg)
        {
            // Uses a throwaway client on the given settings. It is stopped only after a successful
            // connect, and strMsg receives whatever AsyncConnect reports.
            TNSocketClient client = new TNSocketClient(server, new TNIDataPackagerImp());
            if (client.AsyncConnect(ref strMsg))
            {
                client.Stop();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 注册 主线程
        /// </summary>
        public bool RegAtMainThread(TNDataUser user, string defaultCatName, ref string strMsg)
        {
            //1 建立连接
            if (mSocketClient != null) mSocketClient.Stop();

            // Any previous main-thread connection is stopped first and a new client replaces it,
            // so registration always starts from a fresh connection.
            mSocketClient = new TNSocketClient(mSocketASyncParam.Server, new TNIDataPackagerImp());
            bool bo = mSocketClient.AsyncConnect(ref strMsg);
            if (!bo)
            {
                return false;
            }

            // Shared state is reset only after the connection succeeds, so a failed connect leaves
            // the earlier state in place.
            mSocketASyncParam.ShareParam.ResetAllParam();

            TNSyncSender sendMsg = new TNSyncSender();

            //2 应用连接
            sendMsg.SendApp_RegMsg(mSocketClient, mSocketASyncParam.ShareParam);

            //2.1 错误处理
            if (mSocketASyncParam.ShareParam.IsError)
            {
                // An app-registration error ends registration only when DealWithAppReg rejects it.
                // An upgrade notice that allows continuing falls through to the registration send.
                if (!DealWithAppReg(mSocketASyncParam.ShareParam))
                {
                    DealError(ref strMsg);
                    return false;
                }
                //可以升级 继续向下执行
            }
            //3 注册
            sendMsg.SendRegMsg(mSocketClient, mSocketASyncParam.ShareParam, user, defaultCatName);

            //3.1 错误处理
            if (mSocketASyncParam.ShareParam.IsError)
            {
                // Registration errors copy ShowMsg into strMsg directly instead of going through
                // DealError.
                strMsg = mSocketASyncParam.ShareParam.ShowMsg;
                return false;
            }
            // On success the connection is closed, so later requests reconnect.
            mSocketClient.Stop();
            return true;
        }


        /// <summary>
        /// 登录同步 主线程使用
        /// </summary>
        /// <returns>是否登录成功</returns>
        public int LoginPromptAtMainThread(TNUserLogin userLogin, BackgroundWorker worker, DoWorkEventArgs e, ref string strMsg)
        {
            //1 建立连接
            if (mSocketClient != null) mSocketClient.Stop();

            // Return codes: 0 success, 1 cancelled with e.Cancel set, -1 a protocol error with the
            // message in strMsg, -2 a login error whose message begins with '$', -3 the connection
            // could not be made.
            mSocketClient = new TNSocketClient(mSocketASyncParam.Server, new TNIDataPackagerImp());
            bool bo = mSocketClient.AsyncConnect(ref strMsg);
            if (!bo)
            {
                return -3;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                // Cancellation is honoured only between steps, never during a send, and only when
                // the worker supports it.
                e.Cancel = true;
                return 1;
            }

            mSocketASyncParam.ShareParam.ResetAllParam();

            TNSyncSender sendMsg = new TNSyncSender();

            //2 应用连接
            sendMsg.SendApp_RegMsg(mSocketClient, mSocketASyncParam.ShareParam);

            //2.1 错误处理
            if (mSocketASyncParam.ShareParam.IsError)
            {
                if (!DealWithAppReg(mSocketASyncParam.ShareParam))
                {
                    // When the worker supports cancellation, a blocking app-registration result is
                    // reported as a cancel (1) and strMsg is left unchanged. Only a worker without
                    // cancellation support gets -1 with the message.
                    if (worker.WorkerSupportsCancellation)
                    {
                        e.Cancel = true;
                        return 1;
                    }
                    DealError(ref strMsg);
                    return -1;
                }
                // When app registration reports an error that only allows an upgrade, login
                // carries on, as RegAtMainThread and SendApp do.
                //可以升级 继续向下执行
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //1 登录
            //1.1 组织登录数据
            mSocketASyncParam.ShareParam.UserCurrent = new TNDataUser();    //请注意这些默认值
            // UserCurrent is rebuilt from scratch with only the credentials filled in. The -1
            // Revision and UserId and the empty category and tag lists are what the login exchange
            // starts from.
            mSocketASyncParam.ShareParam.UserCurrent.Username = userLogin.Username;
            mSocketASyncParam.ShareParam.UserCurrent.Password = userLogin.Password;
            mSocketASyncParam.ShareParam.UserCurrent.Revision = -1;
            mSocketASyncParam.ShareParam.UserCurrent.State = ESyncState.Idea;
            mSocketASyncParam.ShareParam.UserCurrent.UserId = -1;
            mSocketASyncParam.ShareParam.UserCurrent.Nickname = "";
            mSocketASyncParam.ShareParam.UserCurrent.UserEmail = "";
            mSocketASyncParam.ShareParam.UserCurrent.UserCatList =
                new List<TNDataCategory>();
            mSocketASyncParam.ShareParam.UserCurrent.UserTagList =
                new List<TNDataTag>();

            //1.2 发送
            sendMsg.SendOther_LoginMsg(mSocketClient, mSocketASyncParam.ShareParam);

            //1.3 错误处理
            if (mSocketASyncParam.ShareParam.IsError)
            {
                strMsg = mSocketASyncParam.ShareParam.ShowMsg;
                // Example: a ShowMsg of "$abc" gives index 0 and so -2, while "abc" gives -1.
                // Unlike the later error paths, this one does not call DealError.
                return strMsg.IndexOf('$') == 0 ? -2 : -1;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //2 发送分类数据
            sendMsg.SendAdd_CatMsg(mSocketClient, mSocketASyncParam.ShareParam);

            // From here each step stops with -1 through DealError as soon as IsError is set. The
            // order is add categories, add tags, update categories, update tags, sync categories,
            // update user, sync user, sync tags. Notes and attachments are not exchanged in this
            // method.
            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //3 发送标签数据
            sendMsg.SendAdd_TagMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //4 发送分类修改数据
            sendMsg.SendUpdate_CatMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //5 发送标签修改数据
            sendMsg.SendUpdate_TagMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //6 发送分类同步数据
            sendMsg.SendSync_CatMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //7 发送用户修改数据
            sendMsg.SendUpdate_UserMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //8 发送用户同步数据
            sendMsg.SendSync_UserMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }
            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //9 发送标签同步数据
            sendMsg.SendSync_TagMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }

            //点击取消 退出
            if (worker.CancellationPending && worker.WorkerSupportsCancellation)
            {
                e.Cancel = true;
                return 1;
            }

            //退出登录
            sendMsg.SendLogoutMsg(mSocketClient, mSocketASyncParam.ShareParam);

            // The session ends with an explicit logout before the client is stopped. An error here
            // still returns -1 even though every data step succeeded.
            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return -1;
            }
            mSocketClient.Stop();
            return 0;
        }

        #region 发送各种常规指令

        /// <summary>
        /// 检测用户名
        /// </summary>
        /// <param name="strMsg">不是必要的参数不用去赋值,里面不会再做处理</param>
        public bool CheckUsername(string strUsername, ref string strMsg)
        {
            //判断是否可以
            TNSyncSender sendMsg = new TNSyncSender();
            // SendApp refuses while a background sync is running and otherwise reuses or opens
            // mSocketClient. When it fails, its message is already in strMsg.
            if (!SendApp(ref strMsg, sendMsg))
            {
                return false;
            }
            //发送
            sendMsg.SendCheckUsername(mSocketClient, mSocketASyncParam.ShareParam, strUsername);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return false;
            }

            // On success mSocketClient stays open, so a following SendApp-based call finds it
            // connected and skips app registration.
            return true;
        }

        /// <summary>
        /// 检测邮箱
        /// </summary>
        /// <param name="strMsg">不是必要的参数不用去赋值,里面不会再做处理</param>
        public bool CheckEmail(string strEmail, ref string strMsg)
        {
            //判断是否可以
            TNSyncSender sendMsg = new TNSyncSender();
            if (!SendApp(ref strMsg, sendMsg))
            {
                return false;
            }
            //发送
            sendMsg.SendCheckEmail(mSocketClient, mSocketASyncParam.ShareParam, strEmail);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return false;
            }

            return true;
        }


        /// <summary>
        /// 改变密码
        /// </summary>
        /// <param name="strMsg">不是必要的参数不用去赋值,里面不会再做处理</param>
        public bool ChangePwd(TNDataUser user, ref string strMsg)
        {
            //判断是否可以
            TNSyncSender sendMsg = new TNSyncSender();
            if (!SendApp(ref strMsg, sendMsg))
            {
                return false;
            }
            // Logs in over the same connection before the change is sent. A login error stops here
            // through DealError.
            sendMsg.SendLoginMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return false;
            }

            sendMsg.SendChangePassword(mSocketClient, mSocketASyncParam.ShareParam, user);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return false;
            }
            // Unlike the check methods, this one closes the connection when done.
            mSocketClient.Stop();
            return true;
        }

        /// <summary>
        /// 改变邮箱
        /// </summary>
        /// <param name="strMsg">不是必要的参数不用去赋值,里面不会再做处理</param>
        public bool ChangeEmail(TNDataUser user, ref string strMsg)
        {
            //判断是否可以
            TNSyncSender sendMsg = new TNSyncSender();
            if (!SendApp(ref strMsg, sendMsg))
            {
                return false;
            }
            // Same login-then-change sequence as ChangePwd, closing the connection on success.
            sendMsg.SendLoginMsg(mSocketClient, mSocketASyncParam.ShareParam);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return false;
            }

            sendMsg.SendChangeEmail(mSocketClient, mSocketASyncParam.ShareParam, user);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return false;
            }
            mSocketClient.Stop();
            return true;
        }

        /// <summary>
        /// 忘记密码
        /// </summary>
        /// <param name="strMsg">不是必要的参数不用去赋值,里面不会再做处理</param>
        public bool ForgetPassword(string strUsername, ref string strMsg)
        {
            //判断是否可以
            TNSyncSender sendMsg = new TNSyncSender();
            if (!SendApp(ref strMsg, sendMsg))
            {
                return false;
            }
            //发送
            sendMsg.SendForgetPwd(mSocketClient, mSocketASyncParam.ShareParam, strUsername);

            if (mSocketASyncParam.ShareParam.IsError)
            {
                DealError(ref strMsg);
                return false;
            }
            // Like the check methods, this leaves the connection open on success.
            return true;
        }

        #endregion

        #endregion

        #region 副线程方法---最重点的地方
        void StartSync(object stateInfo)
        {
            //1-0 初始化数据
            SocketAsyncParam param = stateInfo as SocketAsyncParam;
            TNSyncShareData shareParam = param.ShareParam;
            if (param == null || shareParam == null) return;

            // A sync stopped through SetTimerEnableToSync(false) exits before IsSyncing is set, so
            // no events are raised.
            if (shareParam.IsStopSyncing) return;

            // The phase event carries 1 for this start message; every later phase message passes
            // 0.
            SpringSyncPhaseEvent("开始同步,正在连接服务器…", 1);

            // Timing covers the connection and every phase, and is stored in SyncTime only when
            // the run ends without an error.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            shareParam.IsSyncing = true;//不要放进try中
            TNSocketClient socketClient = null;
            //1-1 处理Socket建立的异常
            try
            {
                // This socket is local to the worker thread and separate from mSocketClient,
                // created on each run from the shared Server settings.
                socketClient = new TNSocketClient(param.Server, new TNIDataPackagerImp());
                socketClient.Connect();
            }
            catch (TNSocketExecption socketEx)
            {
                // The failure is recorded on the shared state before ConnectServerFaieldEvent
                // runs, so handlers can read the message.
                shareParam.SetShowMsgParam(socketEx.ShowMsg, socketEx);
                //连接服务器失败事件
                if (ConnectServerFaieldEvent != null)
                {
                    ConnectServerFaieldEvent(shareParam);
                }

                //使用代理连接
                if ((!param.Server.EnableProxy
                    && param.Server.ProxyAddress != null
                    && param.Server.ProxyAddress != ""
                    && param.Server.ProxyPort != 0) || param.Server.EnableProxy)
                {
                    // Tries the opposite proxy mode: a direct setup with a stored proxy address
                    // and nonzero port tries the proxy, and a proxy setup tries a direct
                    // connection. Example: EnableProxy false with ProxyAddress set and ProxyPort
                    // 8080 tests through the proxy, while EnableProxy true tests directly.
                    param.Server.EnableProxy = !param.Server.EnableProxy;
                    string strMsg = "";
                    if (TestProxy(param.Server, ref strMsg))
                    {
                        //代理测试成功 持久化代理
                        TNProxyTools proxyTools = new TNProxyTools();
                        // A working alternative is saved to the proxy file. LastSyncTime is then
                        // backdated by the user's sync interval so the next timer tick can retry
                        // the sync right away.
                        proxyTools.WriteProxy(param.Server, TNAppParam.ProxyFile);
                        param.ShareParam.LastSyncTime = DateTime.Now.AddMinutes(-TNAppParam.UserSetting.SyncInterval);
                    }
                    else
                    {
                        // On failure EnableProxy is flipped back, leaving the shared Server as it
                        // was.
                        param.Server.EnableProxy = !param.Server.EnableProxy;
                    }
                }
                // After a failed connect the method returns without calling SyncOver. No success
                // or failure event fires, only ConnectServerFaieldEvent, and IsSyncing is cleared.
                shareParam.IsSyncing = false;
                return;
            }


            // Shared state is cleared only after a successful connect, and the state machine then
            // starts at phase 0.
            shareParam.ResetAllParam();
            shareParam.CurrentSyncPhase = 0;
            //1-2 应用同步逻辑
            //应用层发送对象
            TNSyncSender sendMsg = new TNSyncSender();
            try
            {
                // The loop runs until IsOver is set at phase 99 or 101, or until an exception
                // escapes. Cases that call a TNSyncSender method do not change the phase here, so
                // moving on depends on what that call does to shareParam. Cases 26, 32, 33 and
                // default advance the phase themselves.
                while (!shareParam.IsOver)
                {
                    switch (shareParam.CurrentSyncPhase)
                    {
                        case 0: //发送注册 应用注册
                            sendMsg.SendApp_RegMsg(socketClient, shareParam);
                            break;

                        case 1: //发送登录
                            sendMsg.SendLoginMsg(socketClient, shareParam);
                            break;

                        case 2: //发送增加的分类
                            SpringSyncPhaseEvent("正在同步文件夹…", 0);
                            sendMsg.SendAdd_CatMsg(socketClient, shareParam);
                            break;

                        case 3: //发送修改的分类
                            sendMsg.SendUpdate_CatMsg(socketClient, shareParam);
                            break;

                        case 4:
                            sendMsg.SendSync_CatMsg(socketClient, shareParam);
                            break;

                        case 5:
                            sendMsg.SendUpdate_UserMsg(socketClient, shareParam);
                            break;

                        case 6:
                            sendMsg.SendSync_UserMsg(socketClient, shareParam);
                            break;

                        case 7://发送增加的标签
                            SpringSyncPhaseEvent("正在同步标签…", 0);
                            sendMsg.SendAdd_TagMsg(socketClient,shareParam);
                            break;

                        case 8:
                            sendMsg.SendUpdate_TagMsg(socketClient, shareParam);
                            break;

                        case 9:
                            sendMsg.SendSync_TagMsg(socketClient, shareParam);
                            break;

                        case 10://判断出未更新的附件
                            //2-5 本地更新附件
                            SpringSyncPhaseEvent("正在更新附件…", 0);
                            // Runs locally without the socket, handing InvokeRefreshNoteHandler to
                            // the sender.
                            sendMsg.CheckAttachment(shareParam, InvokeRefreshNoteHandler);
                            break;

                        #region 同步各种笔记内容
                        case 11://发送笔记
                            SpringSyncPhaseEvent("正在同步笔记内容…", 0);
                            sendMsg.SendAdd_NoteMsg(socketClient, shareParam);
                            break;

                        case 12://上传附件
                            sendMsg.SendAdd_AttMsg(socketClient, shareParam);
                            break;

                        case 14:
                            sendMsg.SendUpdate_Note_PrepareMsg(socketClient, shareParam);
                            break;

                        case 15:
                            sendMsg.SendUpdate_Note_Without_ContentMsg(socketClient, shareParam);
                            break;

                        case 16:
                            sendMsg.SendUpdate_NoteMsg(socketClient, shareParam);
                            break;

                        case 20:
                            sendMsg.SendUpdate_Note_TagMsg(socketClient,shareParam);
                            break;

                        case 21:
                            sendMsg.SendUpdate_Note_AttMsg(socketClient, shareParam);
                            break;

                        case 22:
                            sendMsg.SendSync_NoteMsg(socketClient, shareParam);
                            break;

                        case 23:
                            sendMsg.SendSync_Note_By_IdMsg(socketClient, shareParam);
                            break;
                        #endregion
                        //刷新

                        case 26:
                            //UI刷新
                            if (RefreshUIEvent != null)
                            {
                                // The command name is set only when a handler is attached, just
                                // before the handler runs on this worker thread.
                                shareParam.CurrentSyncCommand = "Sync_Successed_RefreshUI";
                                RefreshUIEvent(shareParam);
                            }

                            SpringSyncPhaseEvent("正在同步附件…", 0);
                            // Phase 26 advances itself, and phase 27 has no case, so the default
                            // step carries the run on to 28.
                            shareParam.CurrentSyncPhase++;
                            break;
                        case 28:
                            sendMsg.SendUpload_AttMsg(socketClient, shareParam);
                            break;

                        case 29:
                            sendMsg.SendUpload_Att_FileMsg(socketClient, shareParam);
                            break;

                        case 30:
                            sendMsg.SendSync_Att_Data_By_IdMsg(socketClient, shareParam);
                            break;

                        case 32:
                            if (RefreshAttEvent != null)
                            {
                                RefreshAttEvent(shareParam);
                            }
                            shareParam.CurrentSyncPhase++;
                            break;

                        case 33://重做
                            // Example: with CurrentRedoIndex at 0 and MaxRedoNum 3, the first two
                            // redo requests send the run back to phase 2 with the index at 1, then
                            // 2. The third brings the index to 3, logs an error and moves on to 34
                            // instead.
                            if (shareParam.RedoInfo.IsRedo)
                            {
                                shareParam.RedoInfo.IsRedo = false;
                                shareParam.RedoInfo.CurrentRedoIndex++;
                                if (shareParam.RedoInfo.CurrentRedoIndex >= shareParam.RedoInfo.MaxRedoNum)
                                {//超过最大重做次数
                                    new TNUtils().WriteLog("多次Redo", ELogType.Error);
                                    shareParam.CurrentSyncPhase++;
                                }
                                else
                                {//是小于最大重做次数 重做
                                    // Phase 2 restarts from adding categories. App registration
                                    // and login are not repeated, because the same connection
                                    // stays open.
                                    shareParam.CurrentSyncPhase = 2;
                                    // The default-category check only logs; the redo proceeds
                                    // either way.
                                    if (shareParam.UserCurrent.GetDefaultCat() == null)
                                    {
                                        new TNUtils().WriteLog(
                                            string.Format("REDO : 默认分类丢失 \r\n CurrentRedoIndex :{0}",
                                            shareParam.RedoInfo.CurrentRedoIndex),
                                            ELogType.Info
                                            );
                                    }
                                }
                            }
                            else
                            {
                                shareParam.CurrentSyncPhase++;
                            }
                            break;

                        case 34://退出登录
                            sendMsg.SendLogoutMsg(socketClient, shareParam);
                            break;
                        case 99://同步完成
                            shareParam.IsOver = true;
                            break;


                        case 100://处理冲突
                            // Stays on phase 100 as long as the conflict flag remains set, since
                            // the check below resets the phase to 100 after every pass.
                            sendMsg.SendConflictMsg(socketClient, shareParam);
                            break;

                        case 101://出现冲突
                            // A conflict run ends here, and SyncOver then picks the success or
                            // failure event from IsError alone.
                            shareParam.IsOver = true;
                            break;

                        default://到下一步
                            // Numbers with no case (13, 17 to 19, 24, 25, 27, 31 and 35 to 98)
                            // step forward by one per pass. If logout leaves the phase at 35, this
                            // walk carries it up to 99, where the loop ends.
                            shareParam.CurrentSyncPhase++;
                            break;
                    }

                    // Checked after every pass, so a conflict raised by any phase diverts the run
                    // to 100 before the next step.
                    if (shareParam.ConflictInfo.IsConflict)
                    { shareParam.CurrentSyncPhase = 100; }
                }
            }
            catch (TNException tnEx)
            {
                // Each handler only records the message and exception. Success or failure is
                // decided later from IsError in the finally block.
                shareParam.SetShowMsgParam(tnEx.ShowMsg, tnEx);
            }
            catch (TNSocketExecption socketEx)
            {
                shareParam.SetShowMsgParam(socketEx.ShowMsg, socketEx);
            }
            catch (Exception ex)
            { 
                shareParam.SetShowMsgParam(ex.Message, ex);
            }
            finally
            {
                try
                {
                    if (!shareParam.IsError)
                    {
                        sw.Stop();
                        shareParam.SyncTime = sw.Elapsed;
                    }
                    // SyncOver runs on every path that got past the connect. Exceptions from it or
                    // from event handlers are written to the console instead of escaping the
                    // thread.
                    SyncOver(shareParam, socketClient);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// 同步完成 处理
        /// 结束socket连接
        /// 执行事件
        /// </summary>
        void SyncOver(TNSyncShareData shareParam, TNSocketClient socketClient)
        {
            // On failure all four UI refresh flags are set and both refresh events fire, since the
            // in-loop refreshes at phases 26 and 32 may not have been reached. On success only
            // SyncSuccessEvent fires.
            if (shareParam.IsError)
            {//同步失败 执行失败事件
                if (SyncFaieldEvent != null)
                {
                    SyncFaieldEvent(shareParam);
                }

                //仅仅在error 时开启
                shareParam.UIInfo.IsRefreshAttList = true;
                shareParam.UIInfo.IsRefreshLeftList = true;
                shareParam.UIInfo.IsRefreshNoteList = true;
                shareParam.UIInfo.IsRefreshUserInfo = true;

                if (RefreshAttEvent != null)
                {
                    RefreshAttEvent(shareParam);
                }
                if (RefreshUIEvent != null)
                {
                    RefreshUIEvent(shareParam);
                }
            }
            else
            {
                //同步成功 执行成功事件
                if (SyncSuccessEvent != null)
                {
                    SyncSuccessEvent(shareParam);
                }
            }
            // The worker's socket is stopped last, after the handlers have run.
            socketClient.Stop();
        }

        /// <summary>
        /// Raises the event only when it has subscribers. It runs on whichever thread calls it,
        /// which for StartSync is the worker thread.
        /// </summary>
        void SpringSyncPhaseEvent(string strSyncStatus, int phaseResult)
        {
            if (SyncPhaseEvent != null)
            {
                SyncPhaseEvent(strSyncStatus, phaseResult);
            }
        }
        #endregion


        #region 主线程方法
        private bool SendApp(ref string strErrorMsg, TNSyncSender sendMsg)
        {
            // Main-thread requests are refused while a background sync runs, and the message they
            // get back starts with '$'.
            if (mSocketASyncParam != null && mSocketASyncParam.ShareParam != null && mSocketASyncParam.ShareParam.IsSyncing)
            {//正在同步
                strErrorMsg = "$正在同步请稍后重试!";
                return false;
            }

            // The client is created once, on first use, and reused across calls.
            if (mSocketClient == null)
            {
                mSocketClient = new TNSocketClient(mSocketASyncParam.Server, new TNIDataPackagerImp());
            }
            // Shared state is reset on every call, including when the existing connection is
            // reused.
            mSocketASyncParam.ShareParam.ResetAllParam();
            //连接
            if (!mSocketClient.Connected)
            {

                // App registration is sent only when a new connection is opened; an
                // already-connected client is not registered again.
                bool bo = mSocketClient.AsyncConnect(ref strErrorMsg);
                if (!bo)
                {

                    return false;
                }
                //发送应用连接
                sendMsg.SendApp_RegMsg(mSocketClient, mSocketASyncParam.ShareParam);

                if (mSocketASyncParam.ShareParam.IsError)
                {
                    if (!DealWithAppReg(mSocketASyncParam.ShareParam))
                    {
                        DealError(ref strErrorMsg);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <returns>true 可以继续</returns>
        private bool DealWithAppReg(TNSyncShareData shareParam)
        {
            string msg = shareParam.ShowMsg;
            msg = msg.Replace("$", "");
            // The mandatory phrase is matched anywhere, including at the very start of the
            // message after the '$' marks are removed. Any message matching neither phrase lets
            // the caller continue.
            if (msg.IndexOf("必须升级") >= 0)
            {
                // The mandatory-upgrade message is shown, and false tells the caller to stop.
                FrmMsg.ShowNormal(msg);
                return false;
            }
            else if (msg.IndexOf("可以升级") > 0)
            {
                // The optional phrase uses > 0, so the dialog shows only when the phrase is not at
                // the very start. At position 0 no dialog appears, yet the result is still true.
                FrmMsg.ShowNormal(msg);
                return true;
            }
            return true;
        }

        /// <summary>
        /// 处理连接等出现的错误
        /// 假设主线程中有socket时
        /// 连接主动应该关闭
        /// </summary>
        private void DealError(ref string strMsg)
        {
            // Copies the shared error text and stops the main-thread connection. The background
            // thread's socket is not affected.
            strMsg = mSocketASyncParam.ShareParam.ShowMsg;
            if (mSocketClient != null) mSocketClient.Stop();
        }
        #endregion

        /// <summary>
        /// Runs on the UI thread every five seconds while the timer is enabled.
        /// </summary>
        void syncTimer_Tick(object sender, EventArgs e)
        {
            //如果已在同步中则无需触发
            if (mSocketASyncParam.ShareParam.IsSyncing) return;

            // Example: with mSyncInterval 10 and the last sync 9 minutes ago the tick returns. At
            // 10 minutes or more it calls SyncAtOnce to start a run.
            if (DateTime.Now - mSocketASyncParam.ShareParam.LastSyncTime < TimeSpan.FromMinutes(mSyncInterval))
            {
                return;
            }
            SyncAtOnce();
        }
    }
}
