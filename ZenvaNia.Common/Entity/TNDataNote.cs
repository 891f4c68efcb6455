/*
 * Holds one note's data for the client: IDs, HTML content, permissions, comment, tag and
 * attachment lists, sync state, and share and location settings. The parameterless constructor
 * gives unsaved defaults with -1 IDs. The bool constructor either sets only the basics or fills a
 * complete new note from the current user (TNDataUser.S) and the client setting. GetSubContent and
 * GetWordCount derive text from Content through TNUtils.ReplaceHTML, GetThumbnailAtt chooses an
 * attachment, and CanEdit combines the trash state with project and category permissions.
 * Equality, the == and != operators and hashing all use NoteLocalId alone.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Tools;
namespace ZenvaNia.Common.Entity
{
    public class TNDataNote
    {
        private int m_Trash;

        //HTML内容的摘要
        private string mContentDigest;

        public string ContentDigest
        {
            get { return mContentDigest; }

            set
            {
                mContentDigest = value;
                // Only a 32-character value is kept; null or any other length is replaced by the
                // fixed default, so the getter never returns null. For example, setting "abc"
                // stores the default instead.
                if (mContentDigest == null || mContentDigest.Length != 32)
                {
                    mContentDigest = "D41D8CD98F00B204E9800998ECF8427E";
                }
            }
        }

        public long NoteLocalId; //本地数据库中的ID
        public long NoteId; //服务端的数据库中的ID
        public string Title;
        public long UserLocalId; //用户ID
        public TNDataCategory BelongCat;

        /// <summary>
        ///   笔记所属项目的本地id，只有create_priv == 1才能创建项目笔记，也只有在此情况下客户端能够修改项目笔记
        ///   也就是说是项目组的成员，但是只有阅读权限的话，可以在项目笔记下创建自己的笔记，这样的笔记并不属于项目笔记。
        ///   这种限制目前限制了项目成员仅仅是阅读的时候无法删除项目笔记，但是不影响我们日后打开更大的权限，允许一个规范的项目成员，
        ///   在没有创建权限的情况下，依然可以高效完整的完成项目笔记的编辑工作
        /// </summary>
        public long ProjectLocalId;

        public string Content; //HTML内容
        public int NeedDownloadContent;
        public bool IsReadFull; //附件列表已读取（旧一代编辑器打开笔记时读取一次）
        public string SubContent; //HTML内容的摘要

        public int ReadPriv;
        public int WritePriv;
        public int DeletePriv; //高于WritePriv，拥有这个权限，可以删除笔记
        public int ManagePriv; //高于DeletePriv，笔记权限的管理权限

        public int ComCount; //评论数
        /// <summary>
        /// Neither constructor creates this list, so it stays null until it is assigned, unlike the
        /// tag and attachment lists.
        /// </summary>
        private List<TNDataComment> m_NoteCommentList; //评论列表-从服务器获取到的评论到此为止，因为无法跟踪变更

        public List<TNDataComment> NoteCommentList
        {
            get { return m_NoteCommentList; }
            set { m_NoteCommentList = value; }
        }

        public long ComSyncRevision; //评论同步修订号
        public long ComLatestRevision; //最后一次评论修订号

        public int AllowComment; //是否允许评论 0 1

        public ESyncState State;
        private List<TNDataTag> m_NoteTagList; //标签列表-为了UI实现的方便，提高工作效率

        public List<TNDataTag> NoteTagList
        {
            get { return m_NoteTagList; }
            set { m_NoteTagList = value; }
        }

        private List<TNDataAttachment> m_NoteAttList; //附件列表，为了从附件拉取附件列表中与笔记关系脱钩，避免烂附件

        public List<TNDataAttachment> NoteAttList
        {
            get { return m_NoteAttList; }
            set { m_NoteAttList = value; }
        }

        public string Source; //笔记来源
        public string Client;
        public DateTime CreateTime;
        public DateTime LastAccess;
        public DateTime LastUpdate;
        public int AccessTimes;
        public long Revision;
        public int Share; //笔记封锁状态，0完全对公司、1完全对个人 2限制坐标对人 3限制密码对人
        public string SharePassword = "";
        public string CreatorNickname;

        public long CreateUserId; //创建笔记用户的用户id
        public string UpdateNickname; //最后更新人昵称

        public string LbsAddress = "";
        public DateTime UnreadTime;

        /// <summary>
        /// CanEdit reads m_Trash directly rather than through this property; any nonzero value
        /// blocks editing.
        /// </summary>
        public int Trash
        {
            get { return m_Trash; }
            set { m_Trash = value; }
        }

        //显示的来源文字
        public string SourceShowText = "";
        public string SourceHyperLink = "";

        public int LbsLongitude; //经度，仅当share为2时起作用
        public int LbsLatitude; //纬度
        public int LbsRadius; //半径
        public object ExpandObject;

        public TNDataNote()
        {
            // Assigning through the property runs the length check in the setter.
            ContentDigest = "D41D8CD98F00B204E9800998ECF8427E";
            // A CatLocalId of -1 marks a note with no real category yet.
            BelongCat = new TNDataCategory {CatLocalId = -1};
            UpdateNickname = "";
            CreatorNickname = "";
            Title = "";
            Share = 0;
            NoteId = -1;
            NoteLocalId = -1;
            UserLocalId = -1;
            State = ESyncState.Update;
            ProjectLocalId = 0;
            m_NoteTagList = new List<TNDataTag>();
            m_NoteAttList = new List<TNDataAttachment>();
        }

        /// <summary>
        /// When bo is false, only the lists, nicknames, title, Share and ProjectLocalId are set,
        /// and the method returns early. NoteId and NoteLocalId then keep the long default of 0
        /// rather than -1, and State keeps its enum default.
        /// </summary>
        public TNDataNote(bool bo)
        {
            Share = 0;
            ProjectLocalId = 0;
            BelongCat = new TNDataCategory();
            m_NoteTagList = new List<TNDataTag>();
            m_NoteAttList = new List<TNDataAttachment>();
            UpdateNickname = "";
            CreatorNickname = "";
            Title = "";
            if (!bo)
            {
                return;
            }
            // The client value's name has underscores removed, so a name such as "Win_PC" becomes
            // "WinPC".
            Client = TNAppParam.Client.ToString().Replace("_", "");
            Content = "";
            ContentDigest = "D41D8CD98F00B204E9800998ECF8427E";
            CreateTime = DateTime.Now;
            // All three timestamps share one DateTime.Now reading, so a new note starts with
            // identical create, access and update times.
            LastAccess = CreateTime;
            LastUpdate = CreateTime;
            //标题
            Title = CreateTime.ToString("yyyy年MM月dd日 HH:mm");
            Trash = 0;
            Source = "";
            NoteId = -1;
            Revision = -1;
            AccessTimes = 0;
            State = ESyncState.Update;
            ReadPriv = 1;
            WritePriv = 1;
            DeletePriv = 1;
            ManagePriv = 1;
            AllowComment = 0;
            // TNDataUser.S must already hold the signed-in user; its ID, name and local ID become
            // the creator fields.
            CreateUserId = TNDataUser.S.UserId;
            CreatorNickname = TNDataUser.S.Username;
            UserLocalId = TNDataUser.S.UserLocalId;
            SourceShowText = TNDataUser.S.Username;
        }

        /// <summary>
        ///   从HTML中获取摘要信息（用于UI快速显示）
        /// </summary>
        public string GetSubContent()
        {
            if (string.IsNullOrEmpty(Content))
            {
                return "";
            }
            // Passes false to ReplaceHTML, while GetWordCount passes true, so the two results can
            // differ for the same Content.
            return TNUtils.ReplaceHTML(Content, false);
        }

        /// <summary>
        ///   统计正文字数
        /// </summary>
        public int GetWordCount()
        {
            string content = Content;
            // Unlike GetSubContent, Content goes to ReplaceHTML even when null or empty. The count
            // is the character length of the result, or 0 if it is empty.
            content = TNUtils.ReplaceHTML(content, true);
            if (!string.IsNullOrEmpty(content))
            {
                return content.Length;
            }
            return 0;
        }

        /// <summary>
        ///   取得缩略图
        /// </summary>
        public TNDataAttachment GetThumbnailAtt()
        {
            if (NoteAttList == null || NoteAttList.Count == 0)
            {
                return null;
            }
            // The first choice is the first untrashed image whose UploadFlag is not 1. Failing
            // that, it takes the first untrashed non-image, so an image with UploadFlag 1 is never
            // returned. The result can be null.
            TNDataAttachment thumbAtt = NoteAttList.Find(
                e => e.IsImage && e.Trash == 0 && e.UploadFlag != 1);
            if (thumbAtt == null)
            {
                return NoteAttList.Find(e => e.Trash == 0 && !e.IsImage);
            }
            return thumbAtt;
        }

        /// <summary>
        ///   笔记权限判断，是否能修改
        /// </summary>
        public bool CanEdit()
        {
            // The checks run in order: trashed notes are never editable, and personal notes
            // (ProjectLocalId below 1) always are. Project notes need either category write
            // permission, or create permission on a note the current user created.
            if (m_Trash != 0)
            {
                return false;
            }
            //个人笔记
            if (ProjectLocalId < 1)
            {
                return true;
            }
            if (BelongCat == null)
            {
                return false;
            }
            //自己的笔记
            if (BelongCat.WritePriv == 1)
            {
                return true;
            }
            //渠道及管理权限
            if (BelongCat.CreatePriv == 1 && CreateUserId == TNDataUser.S.UserId)
            {
                return true;
            }

            return false;
        }

        #region Operation "=="

        /// <summary>
        /// Only NoteLocalId is compared, so two notes from the parameterless constructor are equal
        /// because both have -1.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is null, return false. 
            if (ReferenceEquals(obj, null))
            {
                return false;
            }

            var a = obj as TNDataNote;
            if (ReferenceEquals(a, null))
            {
                return false;
            }
            // Return true if the fields match: 
            return ((obj as TNDataNote).NoteLocalId == NoteLocalId);
        }

        /// <summary>
        /// The reference check comes first, so two nulls compare equal without any field access.
        /// Only then does a single null give false.
        /// </summary>
        public static bool operator ==(TNDataNote a, TNDataNote b)
        {
            // If both are null, or both are same instance, return true. 
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false. 
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            // Return true if the fields match: 
            return a.NoteLocalId == b.NoteLocalId;
        }

        public static bool operator !=(TNDataNote a, TNDataNote b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            // Matches Equals by hashing only NoteLocalId. Changing that field while the note is in
            // a hash-based collection changes its hash.
            return NoteLocalId.GetHashCode();
        }
        #endregion
    }
}
