/*
 * Declares one method taking a TNNoteConflictInfo; TNSyncFactory caches its implementation.
 */
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Sync
{
    public interface ISyncNoteConflict
    {
        void AddConflictInfo(TNNoteConflictInfo conflict);
    }
}
