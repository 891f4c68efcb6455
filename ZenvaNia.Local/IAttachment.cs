/*
 * Declares the attachment store's contract: add, delete or update records, find one by MD5 string
 * within a user, list a note's attachments, and set trash state.
 */
using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    public interface IAttachment
    {
        void AddAttachment(TNDataAttachment att);

        void DelAttachment(TNDataAttachment att);

        void UpdateAttachment(TNDataAttachment att);

        TNDataAttachment GetAttByMd5(string strMd5, long userLocalId);

        List<TNDataAttachment> GetAttListByNoteLocalId(long noteLocalId);

        void SetTrash(List<TNDataAttachment> lsAttTrue, List<TNDataAttachment> lsAttFalse);
    }
}
