/*
 * Declares the attachment operations the sync layer calls: writing server attachment ids, listing
 * per-note pending attachments, finishing a note's attachment update, picking attachments by
 * transfer flags and storing transfer results. TNISyncAttachmentImp implements it over SQLite.
 */
using System.Collections.Generic;
using System.Collections;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Sync
{
    public interface ISyncAttachment
    {
        void SetAttId(long noteId, ArrayList attIdList);

        Dictionary<long, Dictionary<string, long>> GetAddAttachmentData(long userLocalId);

        void FinishUpdate_Note_Att(long revision, long noteId, ArrayList arrAttIds);

        TNDataAttachment GetUpload_AttData(long userLocalId);

        TNDataAttachment GetSync_Att_Data_By_Id(long userLocalId);

        void SetAttachmentParam(TNDataAttachment att);

        void FileNotUpload(long attLocalId);

        TNDataAttachment GetAttachmentByAttLocalId(long attLocalId);
    }
}
