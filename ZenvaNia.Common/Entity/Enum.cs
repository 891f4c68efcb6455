/*
 * Defines the shared enums for login, notification, paste, proxy, sort, sync, data type, auth,
 * client and trash values, plus a delegate for trash changes. Many members are aliases that reuse
 * another member's number, so several names compare equal, and Enum.ToString on such a value may
 * print any of its names.
 */
using System;
using System.Web;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// No member is 0, so default(ELoginType) has no name; TYPE_OTHER_LOGIN is 1 and
    /// TYPE_TOKEN_LOGIN is 3.
    /// </summary>
    public enum ELoginType
    {
        PasswordLogin = 1,
        AutoLogin = 2,
        SyncLogin = 3,
        TYPE_OTHER_LOGIN = PasswordLogin,
        TYPE_TOKEN_LOGIN = SyncLogin
    }

    /// <summary>
    /// Only the eleven values 1 to 6 and 100 to 104 exist, and every later name reuses one of them;
    /// a switch cannot list LOADING_SHOW and SyncBegin as separate cases, for example, because both
    /// are 3.
    /// </summary>
    public enum ENotifyType
    {
        Sync_Success = 1,
        Sync_Failed = 2,
        Connect_Server = 3,
        Connect_Server_Failed = 4,
        Login = 5,
        Msg = 6,

        Category = 100,
        UploadNote = 101,
        DownloadNote = 102,
        UploadAtt = 103,
        DownloadAtt = 104,
        LOADING_SHOW = Connect_Server,
        LOADING_DISMISS = Login,
        SYNC_PERSONAL = Category,
        SYNC_GROUP = UploadNote,
        SYNC_MARK = DownloadNote,
        SYNC_MARK_UPATTS = UploadAtt,
        SYNC_MARK_ATTS = DownloadAtt,
        SyncOver_Success = Sync_Success,
        SyncOver_Failed = Sync_Failed,
        SyncBegin = Connect_Server,
        ConnectServerFailed = Connect_Server_Failed,
        SyncInit = Login,
        SyncOver_QuitSoon_bodyData = Msg,
        SyncingTask = Category,
        SyncingTask_GetDatas = UploadNote,
        SyncingTask_GetNotes = DownloadNote,
        SyncingTask_GetNotesBody = UploadAtt,
        SyncingTask_GetAtts = DownloadAtt
    }

    public enum EPasteType
    {
        Attachment,
        Content,
        /// <summary>
        /// WithText is the same value as Content, 1.
        /// </summary>
        WithText = Content
    }

    public enum EProxyAddressType
    {
        HostName,
        IPV4,
        IPV6,
        Ipv4 = IPV4,
        Ipv6 = IPV6,
        /// <summary>
        /// TYPE_IP equals IPV4 (1); HostName is 0 and so is the default.
        /// </summary>
        TYPE_IP = IPV4
    }

    public enum EProxyType
    {
        Http,
        Socks5,
        HttpProxy = Http,
        Sock5Proxy = Socks5
    }

    /// <summary>
    /// 排序字段
    /// </summary>
    public enum ESortField
    {
        Name,           //名称
        CreateTime,     //创建时间
        LastUpdate,     //上次更新
        LastAccess,     //上次访问
        NoteNum         //笔记数量
    }

    /// <summary>
    /// 排序类型
    /// </summary>
    public enum ESortType
    {
        /// <summary>
        /// Desc is 0, so an unset ESortType means descending.
        /// </summary>
        Desc,
        Asc
    }

    [Serializable]
    public enum ESyncState
    {
        /// <summary>
        /// Only 0 and 1 exist: each name below is an alias of Over (0) or Update (1), so NEW, EDIT
        /// and NotSync all equal 1, and an unset field reads as Over.
        /// </summary>
        Update = 1,
        Over = 0,
        PreInsert = Update,
        SYNCHRONIZED = Over,
        NULL = Over,
        NEW = Update,
        EDIT = Update,
        Normal = Over,
        SS_WAIT_SYNC = Update,
        SS_NOT_SYNC = Over,
        UnUpdate = Over,
        NoChange = Over,
        Nothing = Over,
        add = Update,
        Modify = Update,
        Sync = Update,
        NONE = Over,
        Add = Update,
        New = Update,
        SS_NEW = Update,
        StateCreated = Update,
        NeedUpdate = Update,
        Updated = Update,
        NotSync = Update,
        Idle = Over,
        Idea = Over,
        Synced = Over,
        SYNCED = Over
    }

    /// <summary>
    /// Only three values exist, Personal 0, Enterprise 1 and None 2; Project, Group and ProNote
    /// equal Enterprise, while Base and Default equal None.
    /// </summary>
    public enum ETNDataType
    {
        Personal = 0,
        Enterprise = 1,
        None = 2,
        PERSONAL = Personal,
        ENTERPRISE = Enterprise,
        Project = Enterprise,
        Default = None,
        NoteLocalData = Personal,
        DT_MSG = Personal,
        AllCat = Personal,
        DT_PRO = Enterprise,
        Note = Personal,
        Normal = Personal,
        ProNote = Enterprise,
        Category = Personal,
        User = Personal,
        Group = Enterprise,
        Base = None,
        NONE = None
    }

    public enum EAuthType
    {
        None,
        Login,
        Use,
        UseAndLogin
    }
    public enum EBType
    {
        Note,
        Baidu,
        SinaWeibo
    }
    public enum EClient
    {
        Win_Other,
        Win_2000,
        Win_Xp,
        Win_2003,
        Win_Vista,
        Win_7,
        Win_Slate
    }
    public enum ESyncType
    {
        LoginSync,
        FullSync,
        SyncSingleTask
    }
    public enum ETaskType
    {
        SyncSingleNote
    }

    /// <summary>
    /// 笔记的 trash 值：0 正常，1 已删除，2 在回收站（旧一代界面与旧同步引擎读它的各个名字）
    /// </summary>
    public enum ETNTrash
    {
        Normal = 0,
        Remove = 1,
        Recycle = 2,
        /// <summary>
        /// RecycleRemove equals Recycle (2), while Trash equals Remove (1).
        /// </summary>
        RecycleRemove = Recycle,
        NORMAL = Normal,
        REAL_DEL = Remove,
        IN_RECYCLE = Recycle,
        Nothing = Normal,
        Trash = Remove
    }

    /// <summary>
    /// The trash argument is a plain int, so it must be cast before it can be compared with
    /// ETNTrash.
    /// </summary>
    public delegate void TrashChangedHandler(TNDataNote note, int trash);
}
