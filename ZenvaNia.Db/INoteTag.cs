/*
 * Declares note–tag links: adding or removing a single pair, adding one tag to a list of notes,
 * and a paged lookup that maps long keys to lists of long ids.
 */
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    public interface INoteTag
    {
        void AddNotaTag(TNDataNote note, TNDataTag tag);

        void DelNoteTag(TNDataNote note, TNDataTag tag);

        /// <summary>
        /// Results are returned as a dictionary from each long key to a List&lt;long&gt;, paged by
        /// TNPageInfo.
        /// </summary>
        Dictionary<long, List<long>> GetNoteTagListByNoteLocalIdList(List<long> noteLocalIdList, TNPageInfo pag);

        void AddNoteTagForList(List<TNDataNote> lsNote, TNDataTag tag);


    }
}
