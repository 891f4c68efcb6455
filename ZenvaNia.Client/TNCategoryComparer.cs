/*
 * Comparers for the folder and tag lists. They read the sort field and direction from
 * TNAppParam.UserSetting on every comparison, so a changed setting takes effect at the next sort.
 * Descending order comes from negating the ascending result.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 旧一代左侧列表的文件夹排序：按用户在“排序列表”菜单中选的字段（名称、创建时间、笔记数量）与升降序
    /// </summary>
    public class TNCategoryComparer : IComparer<TNDataCategory>
    {
        public int Compare(TNDataCategory x, TNDataCategory y)
        {
            int r;
            switch (TNAppParam.UserSetting.SortFieldCatList)
            {
                case ESortField.CreateTime:
                    r = x.CreateTime.CompareTo(y.CreateTime);
                    break;
                case ESortField.NoteNum:
                    r = x.CatNoteNum.CompareTo(y.CatNoteNum);
                    break;
                case ESortField.LastUpdate:
                // Both LastUpdate and LastAccess sort folders by LastUpdate. Any other field, Name
                // included, falls through to the name compare.
                case ESortField.LastAccess:
                    r = x.LastUpdate.CompareTo(y.LastUpdate);
                    break;
                default:
                    r = string.Compare(x.CatName, y.CatName, StringComparison.CurrentCulture);
                    break;
            }
            // For example, names "A" and "B" compare to a negative value, so with Desc, B sorts
            // first.
            return TNAppParam.UserSetting.SortTypeCatList == ESortType.Asc ? r : -r;
        }
    }

    /// <summary>
    /// 旧一代左侧列表的标签排序：名称、创建先后（本地id）或笔记数量，升降序
    /// </summary>
    public class TNTagComparer : IComparer<TNDataTag>
    {
        public int Compare(TNDataTag x, TNDataTag y)
        {
            int r;
            switch (TNAppParam.UserSetting.SortFieldTagList)
            {
                case ESortField.Name:
                    r = string.Compare(x.TagName, y.TagName, StringComparison.CurrentCulture);
                    break;
                case ESortField.NoteNum:
                    r = x.TagNoteNum.CompareTo(y.TagNoteNum);
                    break;
                // Tags sorted by any field other than Name or NoteNum, such as CreateTime, are
                // ordered by TagLocalId.
                default:
                    r = x.TagLocalId.CompareTo(y.TagLocalId);
                    break;
            }
            return TNAppParam.UserSetting.SortTypeTagList == ESortType.Asc ? r : -r;
        }
    }
}
