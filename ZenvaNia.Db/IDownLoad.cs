/*
 * Declares how note lists are fetched by project, recent updates, open state, keywords, time,
 * category, tag, recycle state or an explicit id list, plus full fetches of a user's tags and
 * categories. Most note-list methods take the caller's TNDataTag and TNDataCategory lists along
 * with their own criterion. Every note-list method except DownLoadNoteListByLastUpdate also takes
 * a TNPageInfo for paging.
 */
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    public interface IDownLoad
    {
        List<TNDataNote> DownLoadNoteListByProject(TNDataProject project, List<TNDataCategory> catList,
            TNPageInfo pag);

        /// <summary>
        /// Takes an int count instead of a TNPageInfo, so it is the only note-list query here
        /// without paging.
        /// </summary>
        List<TNDataNote> DownLoadNoteListByLastUpdate(int nTimes, long userLocalId, List<TNDataCategory> catList,
            List<TNDataTag> tagList);

        List<TNDataNote> DownLoadNoteListByOpen(long userLocalId, TNPageInfo pag, List<TNDataCategory> catList,
            List<TNDataTag> tagList);

        /// <summary>
        /// Returns nothing, so the passed TNDataUser is the only object the caller shares with the
        /// implementation.
        /// </summary>
        void DownLoadFullUser(TNDataUser user, int type);

        List<TNDataTag> DownLoadFullTagList(long userLocalId);

        List<TNDataCategory> DownLoadFullCatList(long userLocalId);

        List<TNDataNote> DownLoadNoteListByKeyWords(long userLocalId, string keyWords, List<TNDataTag> userTagList,
            List<TNDataCategory> userCatList, TNPageInfo pag);

        /// <summary>
        /// This overload takes a project local id and no tag list, so it has four arguments against
        /// the other overload's five; the compiler picks between them by argument count.
        /// </summary>
        List<TNDataNote> DownLoadNoteListByKeyWords(long projectLocalId, string keyWords, List<TNDataCategory> userCatList, TNPageInfo pag);

        List<TNDataNote> DownLoadNoteListByTime(long userLocalId, System.DateTime time, List<TNDataTag> userTagList,
            List<TNDataCategory> userCatList, TNPageInfo pag);

        /// <summary>
        /// The category comes in as a whole TNDataCategory, and unlike the other list queries no
        /// category list is passed.
        /// </summary>
        List<TNDataNote> DownLoadNoteListByCat(TNDataCategory cat, List<TNDataTag> userTagList, TNPageInfo pag);

        List<TNDataNote> DownLoadNoteListByTag(TNDataTag tag, List<TNDataTag> userTagList,
            List<TNDataCategory> userCatList, TNPageInfo pag);

        List<TNDataNote> DownLoadNoteListByRecycle(long userId, List<TNDataTag> userTagList,
            List<TNDataCategory> userCatList, TNPageInfo pag);

        List<TNDataNote> DownLoadNoteListByAllCat(long userLocalId, List<TNDataTag> userTagList,
            List<TNDataCategory> userCatList, TNPageInfo pag);

        /// <summary>
        /// Named arguments passed through this interface must use the parameter name exactly as
        /// declared here, noteLoacalIdList.
        /// </summary>
        List<TNDataNote> DownLoadNoteListByNoteLocalIdList(List<long> noteLoacalIdList, List<TNDataTag> userTagList,
            List<TNDataCategory> userCatList, TNPageInfo pag);

        List<TNDataNote> DownLoadNoteListByAllTag(long userLocalId, List<TNDataTag> userTagList,
            List<TNDataCategory> userCatList, TNPageInfo pag);
    }
}
