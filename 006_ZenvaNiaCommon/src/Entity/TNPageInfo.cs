namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 笔记列表的分页与排序参数；PageIndex 从 1 开始，排序默认取用户设置
    /// </summary>
    public class TNPageInfo
    {
        private static readonly string[] s_SortColumns = { "Note.title", "Note.createTime", "Note.lastUpdate", "Note.lastAccess", "Note.lastUpdate" };

        public bool UsePage;
        public bool NeedCalculate;
        public int PageIndex = 1;
        public int PageMaxRecords = 20;
        public ESortField SortField;
        public ESortType SortType;
        private int mTotalRecords;

        public TNPageInfo()
        {
            UsePage = TNAppParam.UserSetting.UsePage;
            if (TNAppParam.UserSetting.PageNum > 0)
            {
                PageMaxRecords = TNAppParam.UserSetting.PageNum;
            }
            SortField = TNAppParam.UserSetting.SortFieldNoteList;
            SortType = TNAppParam.UserSetting.SortTypeNoteList;
        }

        public int TotalRecords
        {
            get { return mTotalRecords; }
        }

        public void SetTotalRecords(int total)
        {
            mTotalRecords = total;
        }

        public string GetOrderBySql()
        {
            return string.Format("ORDER BY {0} {1}", s_SortColumns[(int)SortField], SortType == ESortType.Asc ? "ASC" : "DESC");
        }

        /// <summary>
        /// 不分页时为空串
        /// </summary>
        public string GetLimitSql()
        {
            if (!UsePage)
            {
                return "";
            }
            return string.Format("LIMIT {0} OFFSET {1}", PageMaxRecords, (PageIndex - 1) * PageMaxRecords);
        }
    }
}
