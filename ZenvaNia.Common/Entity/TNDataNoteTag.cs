namespace ZenvaNia.Common.Entity
{
	/// <summary>
	/// 笔记标签关联表
	/// </summary>
	public class TNDataNoteTag
	{
        /// <summary>
        /// 笔记本地主键
        /// </summary>
        public long NoteLocalId = 0L;
		/// <summary>
        /// 标签本地主键
		/// </summary>
        public long TagLocalId = 0L;
		/// <summary>
		/// 是否回收
		/// </summary>
        public int Trash = 0;
        /// <summary>
        /// 同步状态
        /// </summary>
        public ESyncState SyncState;

        /// <summary>
        /// 修订版本号
        /// </summary>
        public long Revision = 0;
        /// <summary>
        /// Link row between a note and a tag, both given by local keys. Trash is an int flag.
        /// </summary>
        public TNDataNoteTag()
		{
		}
	}
}
