/*
 * Declares tag sync operations: adding a tag for a user, listing a note's tag ids, listing tags to
 * push, finishing one tag update, reading a minimum revision and applying a server tag list.
 */
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Sync
{
    public interface ISyncTag
    {
        void AddNewTag(TNDataTag tag, TNDataUser user);

        List<int> GetAdd_NoteTagIdList(long noteLocalId);

        List<TNDataTag> GetUpdate_TagSyncList(long userLocalId);

        void FinishUpdate_Tag(TNDataTag tag, TNSyncShareData shareParam);

        long GetMinRevision(long userLocalId);

        void Sync_TagList(List<TNDataTag> tagList, TNSyncShareData shareParam);
    }
}
