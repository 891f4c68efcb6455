/*
 * Declares the note-tag link operations TNISyncNoteTagImp implements: stamping revisions by server
 * tag id, inserting or updating one link, and finishing a note's tag update.
 */
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using System.Collections;

namespace ZenvaNia.Sync
{
    public interface ISyncNoteTag
    {
        void SetNoteTagId(List<long> tagIdList, TNDataNoteTag noteTag);

        void AddNoteTag(TNDataNoteTag noteTag);

        void UpdateNoteTag(TNDataNoteTag noteTag);

        void FinishUpdate_Note_Tag(long revision, long noteId, ArrayList arrTagIds);
    }
}
