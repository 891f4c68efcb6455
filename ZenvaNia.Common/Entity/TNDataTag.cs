/*
 * Holds one tag record: its name, note count, local and server ids, sync state and revision. It
 * raises an event when the name or the note count really changes, unless IsTriggerEvent is false,
 * and the handlers are not serialized. Equals, == and GetHashCode all use TagLocalId alone, so two
 * instances with the same local id count as equal whatever their other fields.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    [Serializable]
    public class TNDataTag
	{
        private string tagName;
        public string TagName
        {
            get
            {
                return tagName;
            }
            set
            {
                // The comparison runs before the assignment, so setting the current name again
                // raises no event.
                bool changed = tagName != value;
                tagName = value;
                if (changed && IsTriggerEvent && TagDBValueChanged != null) TagDBValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 名称（存库的值）改变；旧一代界面 TNLeftControl 据此改名入库
        /// </summary>
        [field: NonSerialized]
        public event EventHandler TagDBValueChanged;
        /// <summary>
        /// 笔记数（只用于显示的值）改变
        /// </summary>
        [field: NonSerialized]
        public event EventHandler TagCacheValueChanged;
        /// <summary>
        /// 为 false 时改值不发出上面两个事件（同步写入服务器的值时）
        /// </summary>
        public bool IsTriggerEvent = true;
        private int m_TagNoteNum;
        public int TagNoteNum
        {
            get
            {
                return m_TagNoteNum;
            }
            set
            {
                // Zero passes even when it is unchanged, so assigning 0 to a count that is already
                // 0 still sets TagNoteNumChanged, but no event fires because changed is false.
                if ((value != m_TagNoteNum) || (value == 0))
                {
                    bool changed = value != m_TagNoteNum;
                    m_TagNoteNum = value;
                    m_TagNoteNumChanged = true;
                    if (changed && IsTriggerEvent && TagCacheValueChanged != null) TagCacheValueChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Only the TagNoteNum setter sets this flag, and nothing here clears it, so callers reset
        /// it through TagNoteNumChanged.
        /// </summary>
        private bool m_TagNoteNumChanged;
        public bool TagNoteNumChanged
        {
            get
            {
                return m_TagNoteNumChanged;
            }
            set
            {
                m_TagNoteNumChanged = value;
            }
        }
        public long TagLocalId;
        public long TagId;
        public int Index;
        public long UserLocalId;
        public ESyncState State;
        public int Trash;
        public long Revision;
        public object ExpandObject;

        public TNDataTag()
        {
            // Fields are written directly, not through the property setters, so building a tag
            // fires no events.
            TagId = -1;
            tagName = "";
            m_TagNoteNum = 0;
            TagLocalId = -1;
            UserLocalId = -1;
            Revision = -1;
            State = ESyncState.Update;
            Trash = 0;
            Index = -1;
        }

        #region 重构


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            TNDataTag TagObj = obj as TNDataTag;
            if ((object)TagObj == null)
            {
                return false;
            }
            TNDataTag tag = obj as TNDataTag;
            return tag.TagLocalId == TagLocalId;
        }



        public static bool operator ==(TNDataTag a, TNDataTag b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object stop these null checks from calling this operator again and
            // recursing.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.TagLocalId == b.TagLocalId;
        }

        public static bool operator !=(TNDataTag a, TNDataTag b)
        {
            return !(a == b);
        }


        public override int GetHashCode()
        {
            return TagLocalId.GetHashCode();
        }


        #endregion
    }

}
