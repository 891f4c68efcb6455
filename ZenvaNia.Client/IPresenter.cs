/*
 * Declares the contract an editor view must meet: it exposes the current note's local id, edit
 * state, data type and title, and offers load, refresh, save, attachment, tag and category
 * operations. It also declares the callback signatures used to pass note, category and tag changes
 * around, mostly keyed by local ids and a data type.
 */
using System.Collections.Generic;
using System.Web;
using EG = ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    public interface IEditor
    {
        long NoteLocalId { get; }
        bool EditState { get; }
        EG.ETNDataType DataType { get; }
        string Title { get; }

        bool LoadData(int flag);

        bool RefreshNote();

        bool RefreshAtt();

        bool ReplaceImgSrc(EG.TNDataAttachment att);

        void ReplaceAtt(EG.TNDataNote note, string oldMd5, string newMd5);

        void AddComment(EG.TNTaskInfo task);

        /// <summary>
        /// The bool result reports success, while the ref parameter lets the implementation pass a
        /// message back through the caller's variable.
        /// </summary>
        bool SaveCurrentNote(ref string strMsg);

        bool SaveNoteByTip();

        void RemoveTagFromTagControlsList(EG.TNDataTag tag);

        void UpdateTagFromTagControlsList(EG.TNDataTag tag);

        void BandingCatList();

        void BandingUserTagList();

        void ChangeCat(long newCatLocalId);

        void StartReceive();

    }

    public delegate void SaveNoteHandler(EG.TNDataNote note, EG.ETNDataType dataType);

    public delegate void AddNoteHandler(long noteLocalId, long catLocalId, EG.ETNDataType dataType);

    /// <summary>
    /// A single category id accompanies the whole list of notes.
    /// </summary>
    public delegate void DeleteNoteHandler(List<EG.TNDataNote> lsNote, long catLocalId, EG.ETNDataType dataType);

    public delegate void RestoreNoteHandler(List<EG.TNDataNote> lsNote, EG.ETNDataType dataType);

    /// <summary>
    /// Carries both the source and target category ids along with the notes being moved.
    /// </summary>
    public delegate void ChangeCategoryHandler(List<EG.TNDataNote> lsNote, long fromCatLocalId, long toCatLocalId, EG.ETNDataType dataType);

    public delegate void CopyNoteHandler(long noteLocalId);

    public delegate void AppendCatHandler(EG.TNDataCategory cat, EG.TNDataCategory pCat);

    public delegate void AppendTagHandler(EG.TNDataTag tag);
}
