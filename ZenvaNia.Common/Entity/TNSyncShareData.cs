/*
 * Holds the state of one sync run shared by the sender, the receiver and each sync phase: the
 * current user, the phase and item being synced, the data received and sent, and the error and end
 * flags. A failure goes through SetShowMsgParam, which also marks the run as over. ResetAllParam
 * clears the per-run fields before the next command starts.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 旧同步引擎（TNSync/TNSyncSender 与 ISync*）一次同步所共享的数据：当前用户、阶段、命令、
    /// 收到的网络数据与出错信息。出错即结束本次同步（IsError 与 IsOver 同时置位）。
    /// </summary>
    public class TNSyncShareData
    {
        private bool mIsOver;

        /// <summary>
        /// 当前用户
        /// </summary>
        public TNDataUser UserCurrent;

        public int CurrentSyncPhase;
        public string CurrentSyncCommand = "";
        /// <summary>
        /// -1 means no item is being synced yet; ResetAllParam puts these fields back to -1.
        /// </summary>
        public long CurrentSyncId = -1;
        public long CurrentSyncLocalId = -1;
        public long CurrentSyncNoteRevision = -1;

        /// <summary>
        /// 本阶段收到的网络数据
        /// </summary>
        public TNSocketData CurrentPhaseReceiveNetData;
        /// <summary>
        /// 本阶段发出的命令（接收时读取）
        /// </summary>
        public object PhaseTempData;
        /// <summary>
        /// 本阶段正在处理的对象（笔记、附件、数据列表）
        /// </summary>
        public object ExpandObject;

        /// <summary>
        /// These three are swapped for new objects on reset, so code that kept a reference to the
        /// old ones keeps the old data.
        /// </summary>
        public TNNoteConflictInfo ConflictInfo = new TNNoteConflictInfo();
        public TNSyncRedoInfo RedoInfo = new TNSyncRedoInfo();
        public TNSyncUIInfo UIInfo = new TNSyncUIInfo();

        public bool IsError;
        public string ShowMsg = "";
        public Exception Ex;
        public bool IsSendEnd;
        public bool IsReceiveEnd;
        public int SendDataNums;

        public bool IsSyncing;
        public bool IsStopSyncing;
        public DateTime LastSyncTime;
        public TimeSpan SyncTime;

        /// <summary>
        /// 同步结束；结束时不再处于同步中
        /// </summary>
        public bool IsOver
        {
            get { return mIsOver; }
            // Setting true also clears IsSyncing; setting false leaves IsSyncing as it is.
            set
            {
                mIsOver = value;
                if (value) IsSyncing = false;
            }
        }

        /// <summary>
        /// 记录出错信息并结束本次同步
        /// </summary>
        public void SetShowMsgParam(string showMsg, Exception ex = null)
        {
            // A null message is stored as an empty string, so ShowMsg is never null after this
            // call.
            ShowMsg = showMsg == null ? "" : showMsg;
            Ex = ex;
            IsError = true;
            // Going through the property also clears IsSyncing.
            IsOver = true;
        }

        /// <summary>
        /// 开始新的一次命令或同步前重置（用户、上次同步时间与同步开关保留）
        /// </summary>
        public void ResetAllParam()
        {
            // Writes the field directly; the setter would do nothing more for false anyway.
            mIsOver = false;
            IsError = false;
            ShowMsg = "";
            Ex = null;
            IsSendEnd = false;
            IsReceiveEnd = false;
            SendDataNums = 0;
            CurrentSyncPhase = 0;
            CurrentSyncCommand = "";
            CurrentSyncId = -1;
            CurrentSyncLocalId = -1;
            CurrentSyncNoteRevision = -1;
            CurrentPhaseReceiveNetData = null;
            PhaseTempData = null;
            ExpandObject = null;
            ConflictInfo = new TNNoteConflictInfo();
            RedoInfo = new TNSyncRedoInfo();
            // IsSyncing, IsStopSyncing and SyncTime are not touched here either.
            UIInfo = new TNSyncUIInfo();
        }
    }
}
