/*
 * Declares the contract for loading a user's data. One call takes a user object and returns
 * nothing. Two return that user's full tag and category lists by user id. The rest return note
 * lists chosen by keyword, category, tag, recycle bin, all categories, all tags, or a list of note
 * local ids. Every note query takes a TNPageInfo for paging and the user's tag list, and all but
 * the category query also take the category list, so both lists must be at hand before any note
 * query.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Base.Entity;

namespace ZenvaNia.ComplexOperation.ComplexLocal
{
    /// <summary>
    /// Only signatures are declared here; how each list is filled, paged or ordered is left to the
    /// implementing class.
    /// </summary>
    public interface IDownLoad
    {
        /// <summary>
        /// 下载用户数据
        /// </summary>
        void DownLoadFullUser(TNDataUser user);

        /// <summary>
        /// 下载完整的标签列表
        /// </summary>
        List<TNDataTag> DownLoadFullTagList(Int64 userId);

        /// <summary>
        /// 下载完整的分类列表
        /// </summary>
        List<TNDataCategory> DownLoadFullCatList(Int64 userId);

        /// <summary>
        /// 按关键词下载笔记首页列表
        /// </summary>
        List<TNDataNote> DownLoadNoteListByKeyWords(Int64 userLocalId, String keyWords, List<TNDataTag> userTagList, List<TNDataCategory> userCatList, TNPageInfo pag);

        /// <summary>
        /// 下载笔记按分类
        /// </summary>
        List<TNDataNote> DownLoadNoteListByCat(TNDataCategory cat, List<TNDataTag> UserTagList, TNPageInfo pag);

        /// <summary>
        /// 按标签下载笔记列表
        /// </summary>
        List<TNDataNote> DownLoadNoteListByTag(TNDataTag tag, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag);

        /// <summary>
        /// 按照最近删除下载笔记
        /// </summary>
        List<TNDataNote> DownLoadNoteListByRecycle(Int64 userId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag);

        /// <summary>
        /// 按照全部分类下载笔记
        /// </summary>
        List<TNDataNote> DownLoadNoteListByAllCat(Int64 userId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag);

        /// <summary>
        /// 按照笔记本地Id下载笔记
        /// </summary>
        List<TNDataNote> DownLoadNoteListByNoteLocalIdList(List<Int64> noteLoacalIdList, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag);

        /// <summary>
        /// 按照全部标签下载笔记
        /// </summary>
        List<TNDataNote> DownLoadNoteListByAllTag(Int64 userId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag);
    }
}
