/*
 * Declares the local note operations as method signatures only: adding and updating one note,
 * setting the trash state of note lists, removing them, moving them to another folder and emptying
 * the recycle bin. Read methods return lists of notes chosen by tag, id list, keyword, folder or
 * recycle bin.
 */
using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    public interface INote
    {
        /// <summary>
        /// 新增一则笔记,附件，标签
        /// </summary>
        /// <param name="note"></param>
        void AddNote(TNDataNote note);

        /// <summary>
        /// Unlike AddNote, this has no summary; like it, it takes a single note.
        /// </summary>
        void UpdateNote(TNDataNote note);


        /// <summary>
        /// 删除整个列表的笔记,单纯更改trash
        /// </summary>
        /// <param name="notelist"></param>
        void SetFalseNoteList(List<TNDataNote> notelist);

        /// <summary>
        /// 恢复整个列表的笔记
        /// </summary>
        /// <param name="noteList"></param>
        /// <param name="defaultCat"></param>
        void SetTrueNoteList(List<TNDataNote> noteList, TNDataCategory defaultCat);

        /// <summary>
        /// 彻底删除整个列表的笔记
        /// </summary>
        /// <param name="noteList"></param>
        void RemoveNoteList(List<TNDataNote> noteList);

        void ChangeCategory(List<TNDataNote> noteList, TNDataCategory newCat);

        /// <summary>
        /// Unlike the list operations above, this takes only a user local id and no notes.
        /// </summary>
        void ClearRecycle(long userLocalId);

        /// <summary>
        /// Every query method below returns List&lt;TNDataNote&gt; and takes a TNPageInfo as its
        /// last parameter.
        /// </summary>
        List<TNDataNote> GetNoteListByAllTag(long userLocalId, TNPageInfo pag);

        List<TNDataNote> GetNoteListByNoteLocalIdList(List<long> noteLocalIdList, TNPageInfo pag);

        List<TNDataNote> GetNoteListByKeyWords(long userLoaclId, string keyWords, TNPageInfo pag);

        List<TNDataNote> GetNoteListByCatID(long catLocalId, TNPageInfo pag);

        List<TNDataNote> GetNoteListByTagID(long tagLocalId, TNPageInfo pag);

        List<TNDataNote> GetNoteListByRecycle(long userId, TNPageInfo pag);

        /// <summary>
        /// 获取所有笔记
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        List<TNDataNote> GetNoteListByAllCat(long userId, TNPageInfo pag);
    }
}
