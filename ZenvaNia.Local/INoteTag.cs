using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    /// <summary>
    /// Operations on the index that links notes to tags.
    /// </summary>
    public interface INoteTag
    {
        /// <summary>
        /// 新增一条笔记标签索引
        /// </summary>
        /// <param name="note"></param>
        /// <param name="tag"></param>
        void AddNotaTag(TNDataNote note, TNDataTag tag);

        /// <summary>
        /// 删除一条笔记索引
        /// </summary>
        /// <param name="note"></param>
        /// <param name="tag"></param>
        void DelNoteTag(TNDataNote note, TNDataTag tag);

        /// <summary>
        /// Looks up many note local ids in one call, limited by the paging info in pag, returning
        /// lists of long values per key.
        /// </summary>
        Dictionary<long, List<long>> GetNoteTagListByNoteLocalIdList(List<long> noteLocalIdList, TNPageInfo pag);
    }
}
