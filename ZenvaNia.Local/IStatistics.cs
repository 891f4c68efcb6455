using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    /// <summary>
    /// Counting queries scoped to one user. Each returns counts rather than entities.
    /// </summary>
    public interface IStatistics
    {
        /// <summary>
        /// 统计笔记
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        Dictionary<long, int> CalculateCatId_NoteNum(long userId);

        /// <summary>
        /// 统计标签
        /// </summary>
        /// <param name="userId"></param>
        Dictionary<long, int> CalculateTagId_NoteNum(long userId);

        /// <summary>
        /// 统计回收站
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        int CalculateTrashNoteNum(long userId);
    }
}
