/*
 * Holds the paging state and sort choice for one note list and turns them into the ORDER BY and
 * LIMIT parts of its SQL. The constructor copies the user's settings. SetTotalRecords must be
 * called before paging, because PageNums and every move depend on the total. The page moves go
 * through one private SetIndex, which only accepts a page inside 1..PageNums.
 */
namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 笔记列表的分页与排序参数；PageIndex 从 1 开始，排序默认取用户设置
    /// </summary>
    public class TNPageInfo
    {
        /// <summary>
        /// Indexed by the numeric value of SortField, so the order of this array must follow the
        /// order of ESortField.
        /// </summary>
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
            // A setting of 0 or less keeps the default of 20 rows per page.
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

        /// <summary>
        /// PageIndex is left as it is, so it can point past the last page until the next move.
        /// </summary>
        public void SetTotalRecords(int total)
        {
            mTotalRecords = total;
        }

        /// <summary>
        /// 总页数（至少 1 页）
        /// </summary>
        public int PageNums
        {
            // Rounds up: 45 records at 20 per page gives (45 + 19) / 20 = 3 pages, and 0 records
            // still counts as 1 page.
            get { return mTotalRecords <= 0 ? 1 : (mTotalRecords + PageMaxRecords - 1) / PageMaxRecords; }
        }

        /// <summary>
        /// 翻页（旧一代笔记列表的页码栏）：页码改变时返回 true
        /// </summary>
        public bool First()
        {
            return SetIndex(1);
        }

        public bool Up()
        {
            // On page 1 this asks for page 0, which SetIndex rejects, so the call returns false.
            return SetIndex(PageIndex - 1);
        }

        public bool Down()
        {
            return SetIndex(PageIndex + 1);
        }

        public bool Last()
        {
            return SetIndex(PageNums);
        }

        public bool SetIndex(string index)
        {
            int i;
            // Text that is not a number returns false without changing the page.
            return int.TryParse(index, out i) && SetIndex(i);
        }

        private bool SetIndex(int index)
        {
            // Asking for the current page also returns false, so callers reload only when the page
            // really changed.
            if (index < 1 || index > PageNums || index == PageIndex)
            {
                return false;
            }
            PageIndex = index;
            return true;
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
            // Page 3 at 20 per page gives "LIMIT 20 OFFSET 40".
            return string.Format("LIMIT {0} OFFSET {1}", PageMaxRecords, (PageIndex - 1) * PageMaxRecords);
        }
    }
}
