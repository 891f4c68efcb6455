/*
 * Holds one comment's fields: ids, author, owning note, content, post time, status and revision.
 * The constructor sets CommentId to -1 until a real id is assigned.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    public class TNDataComment
    {
        public TNDataComment()
        {
            CommentId = -1;
        }
        public long CommentLocalId;
        public long CommentId;
        public long UserId;
        public string Username;
        public long NoteLocalId;
        public string Content;
        public DateTime PostTime;
        public int Status;//0 原有条目 1新添加 2删改
        public long Revision;// >=0有效
        public object ExpandObject;
    }
}
