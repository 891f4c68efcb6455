/*
 * Declares the note sync operations: assigning server note ids, listing notes with pending data,
 * fetching and applying server notes, finishing a sync or update with a revision, preparing note,
 * comment, attachment and tag data for upload, and reading or resetting a conflicting note.
 * TNSyncFactory hands out one cached implementation per factory.
 */
using System.Collections.Generic;
using System.Collections;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Sync
{
    public interface ISyncNote
    {
        void SetNoteId(TNDataNote note);

        void SetNoteId(long noteLocalIdId, long noteId);

        Dictionary<long, Dictionary<string, long>> GetAddNoteData(long userLocalId);

        long GetMinRevision(long userLocalId);

        TNDataNote GetSyncNoteByID(long noteId);

        void Sync_AddNote(TNDataNote note);

        void Sync_Note_By_Id(TNDataNote note, ref bool isRedo);

        void FinishSync_Note(long userLocalId, ArrayList arrNoteIds, long revision);

        void RepairRevision(long noteLocalId, long revision);

        TNDataNote GetUpdate_Note_PrepareData(long userLocalId);

        TNDataNote GetUpdate_Comments_Note_PrepareDate(long userLocalId);

        TNDataNote GetUpdate_NoteData(long noteId);

        void FinishUpdate_Note(long noteLocalId, long revision);

        List<TNDataNote> GetUpdate_Note_AttData(long userLocalId);

        List<TNDataNote> GetUpdate_Note_TagData(long userLocalId);

        TNDataNote GetConflictNote(long noteLocalId);

        void ResetNote(long noteLocalId);
    }
}
