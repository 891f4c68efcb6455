/*
 * Flag values for tags, folders and attachments, plus two enums whose values are tied to ECmdType.
 * Because of that tie, a task's top command can be cast straight to them when choosing what a sync
 * query compares.
 */
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    /// <summary>
    /// 标签删除标志
    /// </summary>
    public enum ETrash
    {
        Normal = 0,
        Filed = 1
    }

    /// <summary>
    /// 文件夹删除标志
    /// </summary>
    public enum ECatTrash
    {
        Normol = 0,
        Recycle = 1
    }

    /// <summary>
    /// 附件上传标记：Update 表示本地文件需重新下载
    /// </summary>
    public enum EFlag
    {
        Update = 1
    }

    /// <summary>
    /// 同步查询按任务的顶层命令（TNTaskInfo.TopCmdType）选比较的列，值即该命令的值；全量同步传 0
    /// </summary>
    public enum ETNSyncCmd
    {
        /// <summary>
        /// Each member equals the ECmdType value it is assigned, so (ETNSyncCmd)task.TopCmdType
        /// selects the member directly. Renumbering ECmdType silently changes these values too.
        /// </summary>
        AddTags = (int)ECmdType.None,
        SyncNoteByCat = (int)ECmdType.CMDTYPE_USER_SYNC_CAT_ALL,
        AddNote = (int)ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE,
        SyncNoteTag = (int)ECmdType.CMDTYPE_USER_SYNC_SINGLE_NOTE,
        SyncAllTagDelte = (int)ECmdType.CMDTYPE_USER_GET_NOTE_CONTENT,
        AddNoteCmt = (int)ECmdType.CMDTYPE_USER_ADD_COMMENT,
        UploadNoteAtt = (int)ECmdType.CMDTYPE_USER_GET_SINGLE_ATTA
    }

    /// <summary>
    /// 附件的同步查询，与 ETNSyncCmd 同样取顶层命令的值
    /// </summary>
    public enum ETNOperationType
    {
        /// <summary>
        /// Like ETNSyncCmd, each member is a cast ECmdType value, and ENone is the value for no
        /// command.
        /// </summary>
        ENone = (int)ECmdType.None,
        EShareNote = (int)ECmdType.CMDTYPE_USER_UPLOAD_SINGLE_NOTE,
        EUpdateShareNote = (int)ECmdType.CMDTYPE_USER_SYNC_SINGLE_NOTE,
        EUpdateNote = (int)ECmdType.CMDTYPE_USER_SYNC_CAT_ALL,
        ENoteFlagSet = (int)ECmdType.CMDTYPE_USER_GET_SINGLE_ATTA
    }
}
