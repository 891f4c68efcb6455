/*
 * Keeps the shared state of a sync run in one instance obtained through S: status flags set and
 * read by the sync code, server and proxy settings, the current phase and the phases already
 * finished, a sync task queue and a separate HTTP task queue, and per-run info objects for
 * retries, UI refresh, errors, pending attachment downloads and note offsets. Reset renews the
 * per-run objects and flags before a run. Tasks enter through AddTask or AddHttpTask and are taken
 * one at a time by GetNextTask or GetNextHttpTask until marked Finished. TNSyncNoteOffsetList ties
 * a task and phase to a received sync note and an offset note id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 同步数据类，单例模式
    /// </summary>
    public class TNDataSync
    {
        /// <summary>
        /// One lock object guards creation of the singleton as well as the task list access in
        /// AddTask, GetNextTask, AddHttpTask and GetNextHttpTask.
        /// </summary>
        private static readonly Object mLock = new Object();

        private static TNDataSync mSyncData = null;

        //防止线程同时执行
        private bool mCanHttpSync = true;
        /// <summary>
        /// Starts false, but the constructor calls Reset, which sets it to true, so a newly created
        /// instance reports CanSync as true.
        /// </summary>
        private bool mCanSync = false;

        //阻塞同步
        private bool mIsWaitSync = false;

        //正在同步
        private bool mIsSyncing = false;

        //是否正在Http同步
        private bool mIsHttpSyncing = false;

        //下一个任务立刻开始
        private bool mNextTaskAtOnce = false;

        //同步是否完成
        private bool mIsSyncOver = false;
        //同步是否出错
        private bool mIsSyncError = false;
        private bool mIsHttpSyncError = false;

        //同步完成后直接退出
        private bool mIsSyncOverExit = false;

        //重新同步
        private bool mResetTime = false;

        //再次同步是否需要重新计算
        private bool mIsReCalculate = true;

        private TimeSpan mSyncTimeSpan;

        /// <summary>
        /// Zero-based phase counter; AddPhase and ContainsPhase turn it into a key for
        /// mFinishedList.
        /// </summary>
        private int mCurrentSyncPhase = 0;

        private DateTime mLastSyncTime;
        //服务器信息
        private TNServerInfo mServerInfo;
        //重新同步信息
        private TNSyncRedoInfo mRedoInfo;
        //界面数据信息
        private TNSyncUIInfo mUIInfo;
        //错误码信息
        private TNSyncLogInfo mLogInfo;

        //同步任务队列
        private List<TNTaskInfo> mTaskList = new List<TNTaskInfo>();

        //HttpTask
        private List<TNTaskInfo> mHttpTaskList = new List<TNTaskInfo>();

        private TNOffsetInfo mOffsetInfo;

        private TNSyncNoteOffsetList mSyncNoteOffsetList;


        /// <summary>
        /// Keys of phases already finished, as computed by AddPhase.
        /// </summary>
        private List<int> mFinishedList = new List<int>();


        /// <summary>
        /// Private so that instances come only from S; Reset creates the per-run info objects, so
        /// RedoInfo, UIInfo, LogInfo, OffsetInfo and SyncNoteOffsetList are non-null from the
        /// start.
        /// </summary>
        private TNDataSync()
        {
            mServerInfo = new TNServerInfo();

            mLastSyncTime = DateTime.Now;

            Reset();
        }


        public static TNDataSync S
        {
            get
            {
                // Creation happens under mLock, so concurrent first callers all receive the same
                // instance; later calls still take the lock before returning it.
                lock (mLock)
                {
                    if (mSyncData == null)
                    {
                        lock (mLock)
                        {
                            if (mSyncData == null)
                            {
                                mSyncData = new TNDataSync();
                            }
                        }
                    }
                }

                return mSyncData;
            }
        }

        public TNSyncRedoInfo RedoInfo
        {
            get
            {
                return mRedoInfo;
            }
        }

        public TNServerInfo ServerInfo
        {
            get
            {
                return mServerInfo;
            }
        }

        public TNSyncUIInfo UIInfo
        {
            get
            {
                return mUIInfo;
            }
        }

        public TNSyncLogInfo LogInfo
        {
            get
            {
                return mLogInfo;
            }
        }

        public TNOffsetInfo OffsetInfo
        {
            get
            {
                return mOffsetInfo;
            }
        }

        public TNSyncNoteOffsetList SyncNoteOffsetList
        {
            get
            {
                return mSyncNoteOffsetList;
            }
        }

        public List<TNTaskInfo> TaskListClone
        {
            get
            {
                // Each task is rebuilt through the constructor with its Finished and Result
                // copied, so setting Finished or Result on a returned task leaves the queued task
                // unchanged; these copies also do not match TNSyncNoteOffsetList.Find(TNTaskInfo),
                // which compares by reference.
                return mTaskList.ConvertAll(delegate(TNTaskInfo task)
                {
                    return new TNTaskInfo(task.CmdType, task.TopCmdType, task.DataType, task.LocalId, task.Id, task.Cat, task.ExpandObject)
                    {
                        Finished = task.Finished,
                        Result = task.Result
                    };
                });
            }
        }

        public bool CanSync
        {
            get
            {
                return mCanSync;
            }
            set
            {
                mCanSync = value;
            }
        }

        public bool CanHttpSync
        {
            get
            {
                return mCanHttpSync;
            }
            set
            {
                mCanHttpSync = value;
            }
        }

        public bool IsWaitSync
        {
            get
            {
                return mIsWaitSync;
            }
            set
            {
                mIsWaitSync = value;
            }
        }

        public bool IsSyncing
        {
            get
            {
                return mIsSyncing;
            }
            set
            {
                mIsSyncing = value;
            }
        }

        public bool IsHttpSyncing
        {
            get
            {
                return mIsHttpSyncing;
            }
            set
            {
                mIsHttpSyncing = value;
            }
        }

        public bool NextTaskAtOnce
        {
            get
            {
                return mNextTaskAtOnce;
            }
            set
            {
                mNextTaskAtOnce = value;
            }
        }

        public bool ResetTime
        {
            get
            {
                return mResetTime;
            }
            set
            {
                mResetTime = value;
            }
        }

        public TimeSpan SyncTimeSpan
        {
            get
            {
                return mSyncTimeSpan;
            }
            set
            {
                mSyncTimeSpan = value;
            }
        }

        public bool IsSyncOver
        {
            get
            {
                return mIsSyncOver;
            }
            set
            {
                mIsSyncOver = value;
            }
        }

        public bool IsSyncError
        {
            get
            {
                return mIsSyncError;
            }
            set
            {
                mIsSyncError = value;
            }
        }

        public bool IsHttpSyncError
        {
            get
            {
                return mIsHttpSyncError;
            }
            set
            {
                mIsHttpSyncError = value;
            }
        }

        public bool IsReCalculate
        {
            get
            {
                return mIsReCalculate;
            }

            // Only a change to false is logged, and only in debug mode; Reset writes the field
            // directly and so logs nothing.
            set
            {
                mIsReCalculate = value;

                if (!value && TNAppParam.Debug)
                {
                    new TNUtils().WriteLog(" [ReCalculate] not ReCalculate ", ELogType.TAG);
                }
            }
        }

        public bool IsSyncOverExit
        {
            get
            {
                return mIsSyncOverExit;
            }

            set
            {
                mIsSyncOverExit = value;
            }
        }

        public DateTime LastSyncTime
        {
            get
            {
                return mLastSyncTime;
            }

            set
            {
                mLastSyncTime = value;
            }
        }

        public int CurrentSyncPhase
        {
            get
            {
                return mCurrentSyncPhase;
            }

            // Every assignment is logged in debug mode; Reset writes the field directly and
            // bypasses this log.
            set
            {
                mCurrentSyncPhase = value;
                if (TNAppParam.Debug)
                {
                    new TNUtils().WriteLog(string.Format(" [Phase] [{0}] ", mCurrentSyncPhase), ELogType.TAG);
                }
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Each info object is replaced by a new one, so references obtained earlier from
            // RedoInfo, UIInfo, LogInfo, OffsetInfo or SyncNoteOffsetList keep the previous run's
            // data.
            mRedoInfo = new TNSyncRedoInfo();
            mUIInfo = new TNSyncUIInfo();
            mLogInfo = new TNSyncLogInfo();
            mOffsetInfo = new TNOffsetInfo();
            mSyncNoteOffsetList = new TNSyncNoteOffsetList();
            if (mFinishedList.Count > 0)
            {
                mFinishedList.Clear();
            }
            // The task lists, server settings, LastSyncTime and the IsWaitSync, IsSyncing,
            // IsHttpSyncing, IsHttpSyncError and IsSyncOverExit flags are left unchanged; the
            // queues are emptied separately with ClearTask and ClearHttpTask.
            mCurrentSyncPhase = 0;
            mIsSyncOver = false;
            mIsSyncError = false;
            mIsReCalculate = true;
            mCanSync = true;
            mResetTime = false;
            mNextTaskAtOnce = false;
            mSyncTimeSpan = new TimeSpan();
        }

        public void AddPhase(ETNDataType dataType = ETNDataType.Personal)
        {
            // The key is CurrentSyncPhase + 1, times 1 for a data type whose numeric value is 0
            // and times 100 for any other, so a phase is marked finished separately per kind; at
            // phase 2 a type-0 key is 3 and another type's key is 300. An existing key is not
            // added twice.
            int phase = ((int)dataType == 0 ? 1 : 100) * (CurrentSyncPhase + 1);
            if (!mFinishedList.Contains(phase))
            {
                mFinishedList.Add(phase);
            }
        }

        public bool ContainsPhase(ETNDataType dataType = ETNDataType.Personal)
        {
            // Uses the same key formula as AddPhase, so it only finds the mark while
            // CurrentSyncPhase still has the value it had when AddPhase was called.
            int phase = ((int)dataType == 0 ? 1 : 100) * (CurrentSyncPhase + 1);
            return mFinishedList.Contains(phase);
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public bool AddTask(TNTaskInfo task)
        {
            lock (mLock)
            {
                // A task counts as a duplicate when an unfinished queued task has the same
                // CmdType, LocalId and Id; finished tasks do not block re-adding, and TopCmdType
                // and DataType are not compared. A duplicate makes the method return false.
                if (mTaskList.Find(delegate(TNTaskInfo t)
                {
                    return t.CmdType == task.CmdType && t.LocalId == task.LocalId && t.Id == task.Id && !t.Finished;
                }) == null)
                {
                    mTaskList.Add(task);
                    return true;
                }
            }

            return false;
        }

        public TNTaskInfo GetNextTask()
        {
            lock (mLock)
            {
                //排序
                mTaskList.Sort(new ComparerTask());

                TNTaskInfo task = mTaskList.Find(delegate(TNTaskInfo t)
                {
                    return !t.Finished;
                });

                if (task != null)
                {
                    return task;
                }
            }

            // With no unfinished task, a new task with CmdType None is returned instead of null,
            // so callers test CmdType rather than null.
            return new TNTaskInfo(ECmdType.None, ECmdType.None);
        }

        /// <summary>
        /// 清除任务
        /// </summary>
        public void ClearTask()
        {
            mTaskList.Clear();
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public bool AddHttpTask(TNTaskInfo task)
        {
            lock (mLock)
            {
                // Same duplicate rule as AddTask, applied to the HTTP queue only; the two queues
                // are independent, so one task may sit in both.
                if (mHttpTaskList.Find(delegate(TNTaskInfo t)
                {
                    return t.CmdType == task.CmdType && t.LocalId == task.LocalId && t.Id == task.Id && !t.Finished;
                }) == null)
                {
                    mHttpTaskList.Add(task);
                    return true;
                }
            }

            return false;
        }

        public TNTaskInfo GetNextHttpTask()
        {
            lock (mLock)
            {
                //排序
                mHttpTaskList.Sort(new ComparerTask());

                // Same selection as GetNextTask on the HTTP queue, with the same None task when
                // nothing unfinished remains.
                TNTaskInfo task = mHttpTaskList.Find(delegate(TNTaskInfo t)
                {
                    return !t.Finished;
                });

                if (task != null)
                {
                    return task;
                }
            }

            return new TNTaskInfo(ECmdType.None, ECmdType.None);
        }

        /// <summary>
        /// 清除任务
        /// </summary>
        public void ClearHttpTask()
        {
            mHttpTaskList.Clear();
        }

        public void SetShowMsgParam(string showMsg, Exception ex = null)
        {
            // Both overloads mark the run as over and failed before passing the message on to
            // LogInfo; ClearErrorMsg resets both flags.
            IsSyncOver = true;
            IsSyncError = true;

            mLogInfo.SetShowMsgParam(showMsg, ex);
        }

        /// <summary>
        /// 错误清除
        /// </summary>
        public void ClearErrorMsg()
        {
            IsSyncOver = false;
            IsSyncError = false;
            mLogInfo.ClearErrorMsg();
        }

        /// <summary>
        /// 设置SHOW
        /// </summary>
        /// <param name="dic"></param>
        public void SetShowMsgParam(Dictionary<string, object> dic)
        {
            IsSyncOver = true;
            IsSyncError = true;

            mLogInfo.SetShowMsgParam(dic);
        }

        public void SetServer(TNServerInfo server)
        {
            // HostName and Port always come from TNAppParam, even when server is null; only the
            // proxy fields are taken from server, and its HostName, Port and timeouts are ignored.
            mServerInfo.HostName = TNAppParam.HostName;
            mServerInfo.Port = TNAppParam.Port;

            if (server == null)
            {
                return;
            }

            mServerInfo.EnableProxy = server.EnableProxy;
            mServerInfo.EnableUserPwd = server.EnableUserPwd;
            mServerInfo.ProxyAddress = server.ProxyAddress;
            mServerInfo.ProxyAddressType = server.ProxyAddressType;
            mServerInfo.ProxyPassword = server.ProxyPassword;
            mServerInfo.ProxyPort = server.ProxyPort;
            mServerInfo.ProxyType = server.ProxyType;
            mServerInfo.ProxyUsername = server.ProxyUsername;
        }

        public bool AllowBreakTask(TNTaskInfo task)
        {
            bool result = NextTaskAtOnce;

            // A task whose TopCmdType is User_Upload_Single_Note is never interrupted, whatever
            // NextTaskAtOnce says.
            if (task != null && task.TopCmdType == ECmdType.User_Upload_Single_Note)
            {
                result = false;
            }

            // A null task with NextTaskAtOnce set reaches this point with result true, and is
            // returned without being logged.
            if (result && task != null)
            {
                new TNUtils().WriteLog(string.Format("[BreakTask] [ {0}  {1}  {2} ]", task.DataType, task.TopCmdType, CurrentSyncPhase), ELogType.TAG, "BreakTask");
            }

            return result;
        }
    }

    /// <summary>
    /// 同步Note记录
    /// </summary>
    public class TNSyncNoteOffset
    {
        /// <summary>
        /// Phase is stored as long but set from an int constructor argument; the Find overloads
        /// compare it with int phases.
        /// </summary>
        public readonly long Phase;
        public readonly TNTaskInfo Task;
        public readonly TNDataReceiveSyncNote SyncNote;
        public readonly long OffsetNoteId;

        /// <summary>
        /// The only mutable field; once it is set true, no Find overload of TNSyncNoteOffsetList
        /// returns this record.
        /// </summary>
        public bool Fnished;

        public TNSyncNoteOffset(int phase, TNTaskInfo task, TNDataReceiveSyncNote syncNote, long offsetNoteId)
        {
            this.Phase = phase;
            this.Task = task;
            this.SyncNote = syncNote;
            this.OffsetNoteId = offsetNoteId;
            this.Fnished = false;
        }
    }

    /// <summary>
    /// Add appends records without any duplicate check, and each Find returns the first unfinished
    /// matching record in insertion order.
    /// </summary>
    public class TNSyncNoteOffsetList
    {
        private List<TNSyncNoteOffset> mList;

        public TNSyncNoteOffsetList()
        {
            mList = new List<TNSyncNoteOffset>();
        }

        public int Count
        {
            get
            {
                return mList.Count;
            }
        }

        /// <summary>
        /// Matches on phase and the task's DataType and TopCmdType, ignoring LocalId.
        /// </summary>
        public TNSyncNoteOffset Find(ETNDataType dataType, ECmdType topCmdType, int phase)
        {
            return mList.Find(delegate(TNSyncNoteOffset temp)
            {
                return !temp.Fnished && temp.Phase == phase && temp.Task.DataType == dataType && temp.Task.TopCmdType == topCmdType;
            });
        }

        /// <summary>
        /// Like the previous overload but also requires the same task LocalId, which tells apart
        /// several records of one command type within a phase.
        /// </summary>
        public TNSyncNoteOffset Find(TNTaskInfo task, int phase)
        {
            return mList.Find(delegate(TNSyncNoteOffset temp)
            {
                return !temp.Fnished && temp.Phase == phase && temp.Task.DataType == task.DataType && temp.Task.TopCmdType == task.TopCmdType && temp.Task.LocalId == task.LocalId;
            });
        }

        public TNSyncNoteOffset Find(TNTaskInfo task)
        {
            return mList.Find(delegate(TNSyncNoteOffset temp)
            {
                // Identity comparison: only the very TNTaskInfo object passed to Add matches,
                // never an equal copy.
                return !temp.Fnished && object.ReferenceEquals(task, temp.Task);
            });
        }

        public TNSyncNoteOffset Find(TNCmd_SYNC_NOTE cmdSyncNote, int phase)
        {
            return mList.Find(delegate(TNSyncNoteOffset temp)
            {
                if (temp.Fnished || phase != temp.Phase)
                {
                    return false;
                }

                // Records whose task ExpandObject is not a TNCmd_SYNC_NOTE are skipped; the rest
                // match on the command's CAT_ID and PROJECT_ID.
                TNCmd_SYNC_NOTE note = temp.Task.ExpandObject as TNCmd_SYNC_NOTE;

                if (note == null)
                {
                    return false;
                }

                return note.CAT_ID == cmdSyncNote.CAT_ID && note.PROJECT_ID == cmdSyncNote.PROJECT_ID;
            });
        }

        public void Add(int phase, TNTaskInfo task, TNDataReceiveSyncNote syncNote, long offsetNoteId)
        {
            TNSyncNoteOffset noteOffset = new TNSyncNoteOffset(phase, task, syncNote, offsetNoteId);

            mList.Add(noteOffset);
        }
    }

}
