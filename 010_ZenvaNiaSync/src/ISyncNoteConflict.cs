using ZenvaNia.Base.Entity;

namespace ZenvaNia.Sync
{
    /// <summary>
    /// Stores the information for one note conflict.
    /// </summary>
    public interface ISyncNoteConflict
    {
        void AddConflictInfo(NoteConflict conflict);
    }
}
