/*
 * Sort rules for folder, tag, task and login lists, each given to a sort call as an IComparer.
 * Folders and tags fall back to their local id, so two items never compare equal unless their
 * local ids match too.
 */
using System.Collections.Generic;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 文件夹按界面顺序 Index 排序，相同时按本地id
    /// </summary>
    public class ComparerCat : IComparer<TNDataCategory>
    {
        public int Compare(TNDataCategory x, TNDataCategory y)
        {
            int r = x.Index.CompareTo(y.Index);
            // The local id tie-break keeps the order fixed between sorts when several items share
            // an Index.
            return r != 0 ? r : x.CatLocalId.CompareTo(y.CatLocalId);
        }
    }

    /// <summary>
    /// 标签按界面顺序 Index 排序，相同时按本地id
    /// </summary>
    public class ComparerTag : IComparer<TNDataTag>
    {
        public int Compare(TNDataTag x, TNDataTag y)
        {
            int r = x.Index.CompareTo(y.Index);
            return r != 0 ? r : x.TagLocalId.CompareTo(y.TagLocalId);
        }
    }

    /// <summary>
    /// 任务执行顺序：停止/退出最先，全量同步（先个人后群组）最后，其余任务在中间
    /// </summary>
    public class ComparerTask : IComparer<TNTaskInfo>
    {
        public int Compare(TNTaskInfo x, TNTaskInfo y)
        {
            // Tasks with the same rank compare as equal, so their order among themselves is
            // whatever the sort leaves.
            return Rank(x).CompareTo(Rank(y));
        }

        /// <summary>
        /// Example: a stop task (0) sorts before any ordinary task (1), and a personal full sync
        /// (2) sorts before a group full sync (3).
        /// </summary>
        private static int Rank(TNTaskInfo task)
        {
            switch (task.CmdType)
            {
                case ECmdType.CMDTYPE_USER_STOP:
                case ECmdType.CMDTYPE_USER_EXIT:
                    return 0;
                case ECmdType.CMDTYPE_USER_SYNC_ALL_PERSONAL:
                    return 2;
                case ECmdType.CMDTYPE_USER_SYNC_ALL_PROJECT:
                    return 3;
                default:
                    return 1;
            }
        }
    }

    /// <summary>
    /// 登录记录按登录次数从多到少排序
    /// </summary>
    public class CompareUserLogin : IComparer<TNUserLogin>
    {
        public int Compare(TNUserLogin x, TNUserLogin y)
        {
            // Comparing y against x gives descending order, so an account with 12 logins comes
            // before one with 3.
            return y.LoginTimes.CompareTo(x.LoginTimes);
        }
    }
}
