/*
 * Declares per-user counting queries: counts keyed by category id and by tag id, a trash count
 * narrowed by project, and int-to-int counts computed for a given DateTime.
 */
using System;
using System.Collections.Generic;

namespace ZenvaNia.Db
{
    /// <summary>
    /// The monthly count takes both a DateTime and a project local id, so results depend on all
    /// three arguments.
    /// </summary>
    public interface IStatistics
    {
        /// <summary>
        /// 用来统计当前用户中所有分类下的笔记记录条数
        /// </summary>
        Dictionary<long, int> CalculateCatId_NoteNum(long userId);

        /// <summary>
        /// 用来统计当前用户下，系统部分的tag标签下的笔记个数
        /// </summary>
        Dictionary<long, int> CalculateTagId_NoteNum(long userId);

        /// <summary>
        /// 用来统计当前用户下在回收站中的笔记条数
        /// </summary>
        int CalculateTrashNoteNum(long userId, long projectLocalId);

        /// <summary>
        /// 用来统计每个月的笔记数量
        /// </summary>
        Dictionary<int, int> CalculateNoteNumByMonth(long userId, DateTime time, long projectLocalId);
    }
}
