/*
 * Declares the storage operations for note attachments: adding, updating and deleting rows,
 * looking them up by digest, note or local id, trash and netdisk flags, and recording finished
 * download, upload and sync steps. TNFactory is a caller that relies on AddAttachment filling in
 * the new local id.
 */
#region using

using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using System.Collections;


#endregion

namespace ZenvaNia.Db
{
    public interface IAttachment
    {
        /// <summary>
        /// TNFactory passes a trashed placeholder with AttLocalId -1 and then reads AttLocalId to
        /// name the stored file, so an implementation must set the new local id on the passed
        /// object.
        /// </summary>
        void AddAttachment(TNDataAttachment att);

        void DelAttachment(TNDataAttachment att);

        /// <summary>
        /// TNFactory calls this once the file is stored, with Path, Type, Trash 0 and State Update
        /// already set.
        /// </summary>
        void UpdateAttachment(TNDataAttachment att);

        TNDataAttachment GetAttByMd5(String strMd5, long userLocalId);

        List<TNDataAttachment> GetAttListByNoteLocalId(long noteLocalId);

        Dictionary<long, List<TNDataAttachment>> GetAttListByNoteLocalIdList(List<long> lsNoteLocalId);

        void SetTrash(List<TNDataAttachment> lsAttTrue, List<TNDataAttachment> lsAttFalse);

        void ClearNetdiskUrl(long attLocalId);

        void SetNetdiskAttlose(long attLocalId);

        #region

        void FinishDownloadAtt(long attLocalId);

        void FinishUploadAttToNetdiskCmd(long attLocalId);

        void FinishAddAttCmd(long noteLocalId, ArrayList attIdList);

        Dictionary<long, Dictionary<String, long>> GetAddAttCmdData(long userLocalId, int type, ETNDataType dataType);

        void FinishUpdateNoteAttCmd(long revision, long noteLocalId, ArrayList arrAttIds);

        List<TNDataAttachment> GetUploadAttCmdData(long id, int type, ETNDataType dataType);

        List<TNDataAttachment> GetSyncAttDataByIdCmdData(long id, int type, ETNDataType dataType);
        
        void SetAttParam(TNDataAttachment att);

        TNDataAttachment GetAttByLocalId(long attLocalId);

        List<TNDataAttachment> GetAttCloneList(long attLocalId);

        void SetUploadFileNoWritePriv(long attLocalId);

        TNDataNote GetNoteByAttLocalId(long attLocalId);

        #endregion
    }
}
