using System;
using System.Web;

namespace ZenvaNia.Common.Entity
{
    public enum ELoginType
    {
        /// <summary>
        /// Explicit numbers let a login kind be stored or compared as an int, so keep them fixed
        /// when adding members.
        /// </summary>
        PasswordLogin = 1,
        AutoLogin = 2,
        SyncLogin = 3
    }

    public enum ENotifyType
    {
        Sync_Success = 1,
        Sync_Failed = 2,
        Connect_Server = 3,
        Connect_Server_Failed = 4,
        Login = 5,
        Msg = 6,

        /// <summary>
        /// Values from 100 up are per-item progress kinds, kept apart from the general notices
        /// below 100.
        /// </summary>
        Category = 100,
        UploadNote = 101,
        DownloadNote = 102,
        UploadAtt = 103,
        DownloadAtt = 104
    }

    public enum EPasteType
    {
        Attachment,
        Content
    }

    public enum EProxyAddressType
    {
        HostName,
        IPV4,
        IPV6
    }

    public enum EProxyType
    {
        Http,
        Socks5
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
        Desc,
        Asc
    }

    /// <summary>
    /// Marked serializable, so saved state depends on these numbers. Over is 0 and is therefore the
    /// default value.
    /// </summary>
    [Serializable]
    public enum ESyncState
    {
        Update = 1,
        Over = 0
    }

    public enum ETNDataType
    {
        /// <summary>
        /// None is 2, not 0, so a default ETNDataType means Personal.
        /// </summary>
        Personal = 0,
        Enterprise = 1,
        None = 2
    }

    public delegate void TrashChangedHandler(TNDataNote note, int trash);
}
