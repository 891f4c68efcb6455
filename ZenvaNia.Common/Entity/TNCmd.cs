/*
 * Builds the request payloads that the client sends for account, token, attachment, folder, tag,
 * user and note commands. Each class is a flat object of public upper-case fields, and its
 * constructor sets CMD to the command's own name and copies values from its arguments or from a
 * TNDataCategory, TNDataTag, TNDataUser, TNDataNote or TNDataAttachment. Several constructors
 * normalise data on the way: empty digests get a fixed constant, empty titles and attachment names
 * get placeholders, negative access counts become zero, and DateTime values go through
 * TNTimeConverter.DateTimeToTicks. The tag and attachment commands nest TNSubcmd_TAG and
 * TNSubcmd_ATT lists, and neither list is ever left null.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity {
    /// <summary>
    /// 解绑账号请求
    /// </summary>
    public class TNCmd_UNBINDING {
        public string CMD;
        public int USER_TYPE;
        public string UNIQUE_ID;

        /// <summary>
        /// CMD is fixed to the command name, and the user type and unique id are copied as given,
        /// with no check on either.
        /// </summary>
        public TNCmd_UNBINDING(int userType, string id) {
            this.CMD = "UNBINDING";
            this.USER_TYPE = userType;
            this.UNIQUE_ID = id;
        }
    }

    /// <summary>
    /// 上传附件到网盘请求
    /// </summary>
    public class TNCmd_UPLOAD_ATT_NETDISK {
        public string CMD;
        public long ATT_ID;
        public string DIGEST;
        public int NETDISK_TYPE;
        public string NETDISK_ID;

        /// <summary>
        /// The parameter order differs from the field order: the net disk id comes before the net
        /// disk type. The type defaults to 1, so a call with three arguments always sends
        /// NETDISK_TYPE 1.
        /// </summary>
        public TNCmd_UPLOAD_ATT_NETDISK(long attId, string digest, string netDiskId, int netDiskType = 1) {
            this.CMD = "UPLOAD_ATT_NETDISK";
            this.ATT_ID = attId;
            this.DIGEST = digest;
            this.NETDISK_TYPE = netDiskType;
            this.NETDISK_ID = netDiskId;
        }
    }

    /// <summary>
    /// 更新token请求
    /// </summary>
    public class TNCmd_UPDATE_TOKEN {
        public string CMD;
        public long PROJECT_ID;
        public int USER_TYPE;
        public string UNIQUE_ID;
        public string ACCESS_TOKEN;
        public string REFRESH_TOKEN;

        /// <summary>
        /// All five values are copied as given and null tokens are not replaced, so the request
        /// carries exactly what the caller passes.
        /// </summary>
        public TNCmd_UPDATE_TOKEN(long projectId, int userType, string uniqueId, string accessToken, string refreshToken) {
            this.CMD = "UPDATE_TOKEN";
            this.PROJECT_ID = projectId;
            this.USER_TYPE = userType;
            this.UNIQUE_ID = uniqueId;
            this.ACCESS_TOKEN = accessToken;
            this.REFRESH_TOKEN = refreshToken;
        }
    }

    /// <summary>
    /// 设置笔记已读请求
    /// </summary>
    [Serializable]
    public class TNCmd_SET_NOTE_READED
    {
        public string CMD;
        public long PROJECT_ID;
        public long NOTE_ID;

        /// <summary>
        /// The note id comes first and the project id defaults to 0 when omitted, so
        /// TNCmd_SET_NOTE_READED(42) sends NOTE_ID 42 with PROJECT_ID 0.
        /// </summary>
        public TNCmd_SET_NOTE_READED(long noteId, long projectId = 0)
        {
            this.CMD = "SET_NOTE_READED";
            this.NOTE_ID = noteId;
            this.PROJECT_ID = projectId;
        }
    }

    /// <summary>
    /// Folder update request built from a TNDataCategory plus a parent id chosen by the caller.
    /// </summary>
    [Serializable]
    public class TNCmd_UPDATE_CAT {
        public string CMD;
        public long REVISION;
        public string CAT_NAME;
        public long CAT_ID;
        /// <summary>
        /// 是否关联回收站：0-不关联(目标不是回收站文件夹)；1-关联（目标是回收站文件夹）
        /// </summary>
        public int TRASH;
        /// <summary>
        /// 文件夹深度：根文件夹是0，子文件夹为父文件夹+1，目前不要大于0
        /// </summary>
        public int DEEP;
        /// <summary>
        /// 父文件夹ID：根文件夹为0
        /// </summary>
        public long PARENT_CAT_ID;
        public long CREATE_TIME;
        public long LAST_UPDATE;

        /// <summary>
        /// The placement comes from pCatId, not from the folder's own fields. With pCatId 0 the
        /// request gets DEEP 0 and PARENT_CAT_ID 0 even when cat.Deep is 2. With any other pCatId,
        /// DEEP comes from cat.Deep and PARENT_CAT_ID from the argument.
        /// </summary>
        public TNCmd_UPDATE_CAT(TNDataCategory cat, long pCatId) {
            CMD = "UPDATE_CAT";
            REVISION = cat.Revision;
            this.CAT_NAME = cat.CatName;
            this.CAT_ID = cat.CatId;
            this.TRASH = cat.Trash;
            if (pCatId == 0) {//父文件夹是根文件夹
                DEEP = 0;
                this.PARENT_CAT_ID = 0;
            } else {
                this.DEEP = cat.Deep;
                this.PARENT_CAT_ID = pCatId;
            }
            // Both timestamps pass through TNTimeConverter.DateTimeToTicks, so the request carries
            // long values rather than DateTime.
            this.CREATE_TIME = TNTimeConverter.DateTimeToTicks(cat.CreateTime);
            this.LAST_UPDATE = TNTimeConverter.DateTimeToTicks(cat.LastUpdate);
        }
    }

    /// <summary>
    /// Tag update request that copies revision, id, name and trash flag straight from a TNDataTag,
    /// with no placeholder for an empty name.
    /// </summary>
    [Serializable]
    public class TNCmd_UPDATE_TAG {
        public string CMD;
        public long REVISION;
        public string TAG_NAME;
        public long TAG_ID;
        /// <summary>
        /// 是否关联回收站：0-不关联(目标不是回收站标签)；1-关联（目标是回收站标签）
        /// </summary>
        public int TRASH;

        public TNCmd_UPDATE_TAG(TNDataTag tag) {
            this.CMD = "UPDATE_TAG";
            this.REVISION = tag.Revision;
            this.TAG_ID = tag.TagId;
            this.TAG_NAME = tag.TagName;
            this.TRASH = tag.Trash;
        }
    }

    /// <summary>
    /// User update request that carries only the user's revision and nickname plus a default folder
    /// id.
    /// </summary>
    [Serializable]
    public class TNCmd_UPDATE_USER {
        public string CMD;
        public long REVISION;
        public string NICKNAME;
        public long DEFAULT_CAT_ID;

        /// <summary>
        /// DEFAULT_CAT_ID comes from the defaultCatId argument, not from the user object, so the
        /// caller decides which id is sent.
        /// </summary>
        public TNCmd_UPDATE_USER(TNDataUser user, long defaultCatId) {
            this.CMD = "UPDATE_USER";
            this.REVISION = user.Revision;
            this.NICKNAME = user.Nickname;
            this.DEFAULT_CAT_ID = defaultCatId;
        }
    }

    /// <summary>
    /// Lighter note request that carries revision, id, digest and title, but no content and no
    /// other metadata.
    /// </summary>
    [Serializable]
    public class TNCmd_UPDATE_NOTE_PREPARE {
        public string CMD;
        public long REVISION;
        public long NOTE_ID;
        public string CONTENT_DIGEST;
        public string TITLE;

        public TNCmd_UPDATE_NOTE_PREPARE(TNDataNote note) {
            CMD = "UPDATE_NOTE_PREPARE";
            REVISION = note.Revision;
            NOTE_ID = note.NoteId;
            // A null or empty digest is replaced below by a fixed constant, so CONTENT_DIGEST is
            // never empty. The title, unlike in TNCmd_UPDATE_NOTE, passes through as is, null
            // included.
            CONTENT_DIGEST = note.ContentDigest;
            if (string.IsNullOrEmpty(CONTENT_DIGEST)) {//空白内容的MD5是D41D8CD98F00B204E9800998ECF8427E
                CONTENT_DIGEST = "D41D8CD98F00B204E9800998ECF8427E";
            }
            TITLE = note.Title;
        }
    }

    /// <summary>
    /// Full note update request: the same fields and rules as TNCmd_UPDATE_NOTE_WITHOUT_CONTENT,
    /// plus CONTENT and CONTENT_DIGEST.
    /// </summary>
    [Serializable]
    public class TNCmd_UPDATE_NOTE {
        public string CMD;
        public long REVISION;
        public long NOTE_ID;
        public int TRASH;
        public string TITLE;
        public string CONTENT;
        public string CONTENT_DIGEST;
        public string SOURCE;
        public string CLIENT;
        public long CAT_ID;
        public long CREATE_TIME;
        public long LAST_ACCESS;
        public long LAST_UPDATE;
        public int ACCESS_TIMES;
        public int IS_PUBLIC;
        public int ALLOW_COMMENT;
        public int LBS_LONGITUDE;
        public int LBS_LATITUDE;
        public int LBS_RADIUS;
        public string LBS_ADDRESS;
        public string SHARE_PASSWORD;

        public TNCmd_UPDATE_NOTE(TNDataNote note) {
            this.CMD = "UPDATE_NOTE";
            this.REVISION = note.Revision;
            this.NOTE_ID = note.NoteId;
            this.TRASH = note.Trash;
            // A null or empty title is sent as the fixed placeholder "无标题", so TITLE is never
            // empty.
            this.TITLE = string.IsNullOrEmpty(note.Title) ? "无标题" : note.Title;
            this.CONTENT = note.Content;
            this.CONTENT_DIGEST = note.ContentDigest;
            if (string.IsNullOrEmpty(CONTENT_DIGEST)) {//空白内容的MD5是D41D8CD98F00B204E9800998ECF8427E
                this.CONTENT_DIGEST = "D41D8CD98F00B204E9800998ECF8427E";
            }
            this.CLIENT = note.Client;
            // note.BelongCat is dereferenced here, so a note without a folder makes the
            // constructor throw a NullReferenceException.
            this.CAT_ID = note.BelongCat.CatId;
            this.CREATE_TIME = TNTimeConverter.DateTimeToTicks(note.CreateTime);
            this.LAST_ACCESS = TNTimeConverter.DateTimeToTicks(note.LastAccess);
            this.LAST_UPDATE = TNTimeConverter.DateTimeToTicks(note.LastUpdate);
            this.ACCESS_TIMES = note.AccessTimes;
            // Negative counts are clamped: AccessTimes -3 is sent as 0, while 0 and positive
            // values pass unchanged.
            if (this.ACCESS_TIMES < 0) {
                this.ACCESS_TIMES = 0;
            }
            // The note's Share value is what goes out as IS_PUBLIC.
            this.IS_PUBLIC = note.Share;
            this.ALLOW_COMMENT = note.AllowComment;
            // SourceHyperLink wins whenever it has text, and the plain Source goes out only when
            // it is null or empty. For example, SourceHyperLink "" and Source "web" sends "web".
            this.SOURCE = string.IsNullOrEmpty(note.SourceHyperLink) ? note.Source : note.SourceHyperLink;
            this.LBS_LONGITUDE = note.LbsLongitude;
            this.LBS_LATITUDE = note.LbsLatitude;
            this.LBS_RADIUS = note.LbsRadius;
            this.LBS_ADDRESS = note.LbsAddress;
            this.SHARE_PASSWORD = note.SharePassword;
        }
    }

    /// <summary>
    /// Same field set and normalisation as TNCmd_UPDATE_NOTE, minus the content and its digest, so
    /// the request carries the note's metadata without its body.
    /// </summary>
    [Serializable]
    public class TNCmd_UPDATE_NOTE_WITHOUT_CONTENT {
        public string CMD;
        public long REVISION;
        public long NOTE_ID;
        public int TRASH;
        public string TITLE;
        public string SOURCE;
        public string CLIENT;
        public long CAT_ID;
        public long CREATE_TIME;
        public long LAST_ACCESS;
        public long LAST_UPDATE;
        public int ACCESS_TIMES;
        public int IS_PUBLIC;
        public int ALLOW_COMMENT;
        public int LBS_LONGITUDE;
        public int LBS_LATITUDE;
        public int LBS_RADIUS;
        public string LBS_ADDRESS;
        public string SHARE_PASSWORD;

        public TNCmd_UPDATE_NOTE_WITHOUT_CONTENT(TNDataNote note) {
            this.CMD = "UPDATE_NOTE_WITHOUT_CONTENT";
            this.REVISION = note.Revision;
            this.NOTE_ID = note.NoteId;
            this.TRASH = note.Trash;
            this.TITLE = string.IsNullOrEmpty(note.Title) ? "无标题" : note.Title;
            this.CLIENT = note.Client;
            // As in TNCmd_UPDATE_NOTE, BelongCat must be non-null or construction throws.
            this.CAT_ID = note.BelongCat.CatId;
            this.CREATE_TIME = TNTimeConverter.DateTimeToTicks(note.CreateTime);
            this.LAST_ACCESS = TNTimeConverter.DateTimeToTicks(note.LastAccess);
            this.LAST_UPDATE = TNTimeConverter.DateTimeToTicks(note.LastUpdate);
            this.ACCESS_TIMES = note.AccessTimes;
            if (this.ACCESS_TIMES < 0) {
                this.ACCESS_TIMES = 0;
            }
            this.IS_PUBLIC = note.Share;
            this.ALLOW_COMMENT = note.AllowComment;
            this.SOURCE = string.IsNullOrEmpty(note.SourceHyperLink) ? note.Source : note.SourceHyperLink;
            this.LBS_LONGITUDE = note.LbsLongitude;
            this.LBS_LATITUDE = note.LbsLatitude;
            this.LBS_RADIUS = note.LbsRadius;
            this.LBS_ADDRESS = note.LbsAddress;
            this.SHARE_PASSWORD = note.SharePassword;
        }
    }

    /// <summary>
    /// Note tag request that carries the note id and one TNSubcmd_TAG per tag in note.NoteTagList.
    /// </summary>
    [Serializable]
    public class TNCmd_UPDATE_NOTE_TAG {
        public string CMD;
        public long NOTE_ID;
        public List<TNSubcmd_TAG> TAGS;

        public TNCmd_UPDATE_NOTE_TAG(TNDataNote note) {
            this.CMD = "UPDATE_NOTE_TAG";
            this.NOTE_ID = note.NoteId;
            // A null or empty tag list gives an empty TAGS list rather than null, so the field is
            // always present.
            if (note.NoteTagList == null || note.NoteTagList.Count == 0) {//不允许为空
                this.TAGS = new List<TNSubcmd_TAG>();
            } else {
                List<TNSubcmd_TAG> lsSubTags = new List<TNSubcmd_TAG>();
                TNSubcmd_TAG subTag = null;
                // Entries keep the order of NoteTagList, and a tag listed twice in the source is
                // copied twice.
                foreach (TNDataTag tag in note.NoteTagList) {
                    subTag = new TNSubcmd_TAG(tag);
                    lsSubTags.Add(subTag);
                }
                this.TAGS = lsSubTags;
            }
        }
    }

    /// <summary>
    /// Compact tag entry nested in TNCmd_UPDATE_NOTE_TAG, holding only id, trash flag and revision,
    /// with no name.
    /// </summary>
    [Serializable]
    public class TNSubcmd_TAG {
        public long TAG_ID;
        public int TRASH;
        public long REVISION;

        public TNSubcmd_TAG(TNDataTag tag) {
            this.TAG_ID = tag.TagId;
            this.TRASH = tag.Trash;
            this.REVISION = tag.Revision;
        }
    }

    /// <summary>
    /// Note attachment request that carries the note id and one TNSubcmd_ATT per attachment.
    /// </summary>
    [Serializable]
    public class TNCmd_UPDATE_NOTE_ATT {
        public string CMD;
        public long NOTE_ID;
        public List<TNSubcmd_ATT> ATTS;
        public TNCmd_UPDATE_NOTE_ATT(TNDataNote note) {
            this.CMD = "UPDATE_NOTE_ATT";
            this.NOTE_ID = note.NoteId;
            // ATTS is created before the check, so a null or empty NoteAttList gives an empty
            // list, never null.
            this.ATTS = new List<TNSubcmd_ATT>();
            if (note.NoteAttList != null && note.NoteAttList.Count != 0) {
                foreach (TNDataAttachment att in note.NoteAttList) {
                    this.ATTS.Add(new TNSubcmd_ATT(att));
                }
            }
        }
    }

    /// <summary>
    /// Attachment entry nested in TNCmd_UPDATE_NOTE_ATT.
    /// </summary>
    [Serializable]
    public class TNSubcmd_ATT {
        public long ATT_ID;
        public string ATT_NAME;
        public int TYPE;
        public int SIZE;
        public long CREATE_TIME;
        public long LAST_ACCESS;
        public int ACCESS_TIMES;
        public string DIGEST;
        public long REVISION;
        public int TRASH;

        /// <summary>
        /// 构造一个发送附件的对象
        /// </summary>
        public TNSubcmd_ATT(TNDataAttachment att) {
            this.ATT_ID = att.AttId;
            // A null or empty name is sent as the placeholder "空名称".
            this.ATT_NAME = string.IsNullOrEmpty(att.AttName) ? "空名称" : att.AttName;
            // The attachment's Type is cast to its int value for the request.
            this.TYPE = (int)att.Type;
            this.SIZE = att.Size;
            this.CREATE_TIME = TNTimeConverter.DateTimeToTicks(att.CreateTime);
            this.LAST_ACCESS = TNTimeConverter.DateTimeToTicks(att.LastAccess);
            this.ACCESS_TIMES = att.AccessTimes;
            // Same clamp as for notes: a negative count is sent as 0.
            if (this.ACCESS_TIMES < 0) {
                this.ACCESS_TIMES = 0;
            }
            // A null or empty digest falls back to the same fixed constant the note commands use,
            // so DIGEST is never empty.
            this.DIGEST = att.Digest;
            if (string.IsNullOrEmpty(DIGEST)) {//附件一定有digest
                this.DIGEST = "D41D8CD98F00B204E9800998ECF8427E";
            }
            this.REVISION = att.Revision;
            this.TRASH = att.Trash;
        }
    }
}
