using System;
using System.Collections.Generic;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 同步项目及项目的分类结构
    /// 客户端到服务器命令
    /// </summary>
    [Serializable]
    public class TNCmd_SYNC_PROJECT
    {
        /// <summary>
        /// SYNC_PROJECT
        /// 客户端到服务器
        /// </summary>
        public string CMD;
        /// <summary>
        /// 同步版本号
        /// </summary>
        public long REVISION;

        /// <summary>
        /// The CMD string is the command name the server dispatches on, so it must stay exactly
        /// "SYNC_PROJECT"; REVISION is the starting revision, 0 asks for everything.
        /// </summary>
        public TNCmd_SYNC_PROJECT(long revision)
        {
            CMD = "SYNC_PROJECT";
            REVISION = revision;
        }
    }

    /// <summary>
    /// 同步项目的特定的分类结构，不包括该项目的基本信息。用于解决项目被删除的情况。
    /// 客户端到服务器命令
    /// </summary>
    [Serializable]
    public class TNCmd_SYNC_CAT
    {
        /// <summary>
        /// SYNC_CAT
        /// 客户端到服务器
        /// </summary>
        public string CMD;
        /// <summary>
        /// 要同步数据的起始revision
        /// </summary>
        public long REVISION;
        /// <summary>
        /// 项目的项目ID
        /// </summary>
        public long PROJECT_ID;

        /// <summary>
        /// PROJECT_ID defaults to 0 when only a revision is given.
        /// </summary>
        public TNCmd_SYNC_CAT(long revision, long projectId = 0)
        {
            CMD = "SYNC_CAT";
            REVISION = revision;
            PROJECT_ID = projectId;
        }
    }

    /// <summary>
    /// 分块查询项目的未读数
    /// </summary>
    [Serializable]
    public class TNCmd_GET_UNREAD_LIST
    {
        /// <summary>
        /// GET_UNREAD_LIST
        /// 客户端到服务器
        /// </summary>
        public string CMD;
        /// <summary>
        /// 项目的项目ID
        /// </summary>
        public long PROJECT_ID;
        /// <summary>
        /// 未读数类型
        /// 目前固定为note
        /// 可扩展
        /// </summary>
        public string UNREAD_TYPE;

        /// <summary>
        /// UNREAD_TYPE is always "note" from this constructor.
        /// </summary>
        public TNCmd_GET_UNREAD_LIST(long projectId)
        {
            CMD = "GET_UNREAD_LIST";
            PROJECT_ID = projectId;
            UNREAD_TYPE = "note";
        }
    }

    /// <summary>
    /// 客户端到服务器命令
    /// </summary>
    [Serializable]
    public class TNCmd_SYNC_TAG
    {
        /// <summary>
        /// SYNC_TAG
        /// 客户端到服务器
        /// </summary>
        public string CMD;
        /// <summary>
        /// 要同步数据的起始revision
        /// </summary>
        public long REVISION;

        public TNCmd_SYNC_TAG(long revision)
        {
            CMD = "SYNC_TAG";
            REVISION = revision;
        }
    }

    /// <summary>
    /// 同步某个文件夹下的笔记
    /// </summary>
    [Serializable]
    public class TNCmd_SYNC_NOTE
    {
        /// <summary>
        /// SYNC_NOTE
        /// 客户端到服务器
        /// </summary>
        public string CMD;
        /// <summary>
        /// 要同步数据的起始revision
        /// </summary>
        public long REVISION;
        /// <summary>
        /// 分页用
        /// </summary>
        public long LAST_NOTE_ID;
        /// <summary>
        /// 文件夹的cat_local_id 需要转换为cat_id 0表示所有文件夹
        /// </summary>
        public long CAT_ID;
        /// <summary>
        /// 项目的项目local_id，需要转换为project_id, 0表示所有项目
        /// </summary>
        public long PROJECT_ID;

        /// <summary>
        /// LAST_NOTE_ID starts at -1 so the first page is requested; later pages pass the last note
        /// id from the previous reply.
        /// </summary>
        public TNCmd_SYNC_NOTE(long revision, long catId = 0, long projectId = 0)
        {
            CMD = "SYNC_NOTE";
            REVISION = revision;
            // -1 marks "no page fetched yet"; a real note id here would skip notes.
            LAST_NOTE_ID = -1;
            CAT_ID = catId;
            PROJECT_ID = projectId;
        }
    }

    /// <summary>
    /// 同步服务器返回数据
    /// </summary>
    public class TNDataReceiveSyncNote
    {
        /// <summary>
        /// 同步版本号
        /// </summary>
        public long Revision;
        /// <summary>
        /// 笔记列表
        /// </summary>
        public List<TNDataSyncNote> Notes;
        /// <summary>
        /// 最后一个笔记的NoteId
        /// </summary>
        public long LastNoteId;
    }

    /// <summary>
    /// One note entry in a sync reply; READ_PRIV defaults to 1 when the server omits it.
    /// </summary>
    [Serializable]
    public class TNDataSyncNote
    {
        /// <summary>
        /// 笔记ID
        /// </summary>
        public long NOTE_ID;
        /// <summary>
        /// 笔记版本号
        /// </summary>
        public long REVISION;
        /// <summary>
        /// 是否被删除
        /// </summary>
        public int TRASH;
        /// <summary>
        /// 阅读权限
        /// </summary>
        public int READ_PRIV = 1;
    }

    /// <summary>
    /// 同步笔记内容及笔记属性
    /// </summary>
    [Serializable]
    public class TNCmd_SYNC_NOTE_BY_ID
    {
        /// <summary>
        /// SYNC_NOTE_BY_ID
        /// 客户端到服务器
        /// </summary>
        public string CMD;
        /// <summary>
        /// 笔记ID
        /// </summary>
        public long NOTE_ID;
        /// <summary>
        /// 笔记版本号
        /// </summary>
        public long REVISION;
        /// <summary>
        /// 笔记内容摘要
        /// </summary>
        public string CONTENT_DIGEST;
        /// <summary>
        /// 0x1同步内容 0x2同步属性 0x3同步内容和属性
        /// </summary>
        public int REQUEST_TYPE;

        /// <summary>
        /// The note must not be null; its id, revision and content digest are copied into the
        /// command.
        /// </summary>
        public TNCmd_SYNC_NOTE_BY_ID(TNDataNote note, int requestType)
        {
            CMD = "SYNC_NOTE_BY_ID";
            NOTE_ID = note.NoteId;
            REVISION = note.Revision;
            CONTENT_DIGEST = note.ContentDigest;
            REQUEST_TYPE = requestType;
            // A request type of 2 (attributes only) sends revision 0, so the server's revision
            // check does not apply to the attribute request.
            if (requestType == 2)
            {
                REVISION = 0;
            }
        }
    }

    /// <summary>
    /// 修改密码命令
    /// </summary>
    [Serializable]
    public class TNCmd_SYNC_PWD
    {
        /// <summary>
        /// 命令
        /// </summary>
        public string CMD;
        /// <summary>
        /// 用户名
        /// </summary>
        public string USERNAME;
        /// <summary>
        /// 用户id
        /// </summary>
        public long USERID;
        /// <summary>
        /// 新密码
        /// </summary>
        public string PASSWORD;
        /// <summary>
        /// 修改版本
        /// </summary>
        public long REVISION;

        /// <summary>
        /// Empty constructor keeps the command name set so serialization gives a valid command even
        /// before fields are filled.
        /// </summary>
        public TNCmd_SYNC_PWD()
        {
            CMD = "SYNC_PWD";
        }

        /// <summary>
        /// USERNAME takes the user's nickname, not a login name; the password is sent as held in
        /// the user record.
        /// </summary>
        public TNCmd_SYNC_PWD(TNDataUser user)
        {
            CMD = "SYNC_PWD";
            USERID = user.UserId;
            USERNAME = user.Nickname;
            REVISION = user.Revision;
            PASSWORD = user.Password;
        }
    }
}
