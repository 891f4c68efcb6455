/*
 * Stores and queries note attachments in a SQLite Attachment table, joining Note and Category
 * where a query depends on note state. Each public method lazily creates the single TNDbTools kept
 * in mDbTools, stages named parameters on it with AddParam, runs its statement, and wraps any
 * SQLiteException in a TNException. Result tables are turned into TNDataAttachment objects by
 * EncapAtt, either as a flat list or grouped per note, and queries that find no rows return null
 * rather than an empty collection. Writes wrapped in a TNTrans are rolled back on a SQLite error
 * and committed otherwise. The sync queries select attachments by their attId, uploadFlag,
 * serverUploadFlag, syncState and trash values, other methods move rows between those values, and
 * GetField picks which id column a caller's id is compared against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvaNia.Common.Entity;
using System.Data.SQLite;
using ZenvaNia.DbBase;
using System.Data;

namespace ZenvaNia.Db
{
    /// <summary>
    /// IAttachment implementation over the SQLite Attachment table; all methods share one lazily
    /// created mDbTools, so parameters staged by AddParam and the statement that follows belong to
    /// the same instance.
    /// </summary>
    public class TNIAttachmentImp : IAttachment
    {
        /// <summary>
        /// Created on first use by whichever public method runs first; every later call on this
        /// instance reuses it.
        /// </summary>
        private TNDbTools mDbTools;

        #region IAttachment 成员
        /// <summary>
        /// Inserts a new row from att and writes the new row's local id back into att.AttLocalId,
        /// so the caller's object can be used with the update methods right away.
        /// </summary>
        public void AddAttachment(TNDataAttachment att)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql;
                sql = " INSERT INTO Attachment(attName, type, path, noteLocalId, size, syncState, createTime, lastAccess, attId, digest, trash, accessTimes, revision, uploadFlag, serverUploadFlag, downloadSize ) " +
                        "VALUES ( @AttName, @Type, @Path, @NoteLocalId, @Size, @SyncState, @CreateTime, @LastAccess, @AttId, @Digest, @Trash, @AccessTimes, @Revision, @UploadFlag, @ServerUploadFlag, @DownloadSize ) ";

                // The same parameter set also serves UpdateAttachment; the insert names 16 of the
                // staged parameters and leaves out @AttLocalId and @AttCloneId.
                this.AddDbParamForAtt(att);

                // The returned id replaces whatever AttLocalId att carried before; with no
                // exception the object is now tied to the inserted row.
                att.AttLocalId = this.mDbTools.ExecSQLReturnLastInserId(sql, null, true);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("AddAttachment Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Soft delete: the row is kept and only its trash and syncState columns change, so queries
        /// here that filter on trash = 0 stop returning it.
        /// </summary>
        public void DelAttachment(TNDataAttachment att)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql = " UPDATE Attachment SET syncState = @SyncState, trash = @Trash  WHERE attLocalId = @AttLocalId ";

                // syncState 1 matches the Attachment.syncState = 1 filter used by GetAddAttCmdData
                // and FinishAddAttCmd.
                this.mDbTools.AddParam("@SyncState", 1);
                this.mDbTools.AddParam("@Trash", 1);
                this.mDbTools.AddParam("@AttLocalId", att.AttLocalId);

                this.mDbTools.ExecSQL(sql);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("DelAttachment Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Rewrites the editable columns of the row whose attLocalId equals att.AttLocalId; attId,
        /// revision and the upload flags are left alone (SetAttParam writes those).
        /// </summary>
        public void UpdateAttachment(TNDataAttachment att)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql = " UPDATE Attachment SET attName = @AttName, digest = @Digest, type = @Type, path = @Path, " +
                            "trash = @Trash, noteLocalId = @NoteLocalId, size = @Size, syncState = @SyncState, createTime = @CreateTime, " +
                            "lastAccess = @LastAccess, attCloneId = @AttCloneId WHERE attLocalId = @AttLocalId  ";

                // Stages every attachment parameter, including @AttLocalId for the WHERE clause
                // and @AttCloneId, which only this statement uses.
                this.AddDbParamForAtt(att);
                mDbTools.ExecSQL(sql);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("UpdateAttachment Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Returns the non-trashed attachments of one note in table order, or null when the note
        /// has none, so callers must check for null instead of an empty list.
        /// </summary>
        public List<TNDataAttachment> GetAttListByNoteLocalId(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            try
            {
                String sql = " SELECT * FROM Attachment WHERE noteLocalId = @NoteLocalId AND trash = 0 ";

                mDbTools.AddParam("@NoteLocalId", noteLocalId);

                DataTable dtResult = this.mDbTools.ExecSQLReturnTable(sql);

                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }

                return EncapAttList(dtResult);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("GetAttListByNoteLocalId Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Looks up an attachment by content digest to find an existing copy of the same file;
        /// trash is not filtered, so a trashed row can be returned.
        /// </summary>
        public TNDataAttachment GetAttByMd5(string strMd5, long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // limit 1 returns at most one row even when several attachments share a digest,
                // and without ORDER BY the row returned is whichever SQLite yields first.
                String sql = " SELECT * FROM Attachment WHERE digest = @Digest limit 1";

                this.mDbTools.AddParam("@Digest", strMd5);

                DataTable dtResult = this.mDbTools.ExecSQLReturnTable(sql);

                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }
                // The empty case has already returned null above, so EncapAttList yields at least
                // one element here.
                return EncapAttList(dtResult)[0];
            }
            catch (SQLiteException exc)
            {
                throw new TNException("GetAttByMd5 Error!", exc, "TNIAttachmentImp", "Local");
            }
            catch (IndexOutOfRangeException e)
            {
                throw new TNException("GetAttByMd5 Error!", e, "TNIAttachmentImp", "Local");
            }
        }

        /// <summary>
        /// Applies two batches in one transaction: attachments in lsAttTrue get trash = 0 and those
        /// in lsAttFalse get trash = 1, and both batches get syncState = 1.
        /// </summary>
        public void SetTrash(List<TNDataAttachment> lsAttTrue, List<TNDataAttachment> lsAttFalse)
        {
            // Returns before any database work when both lists are null or empty, so no
            // transaction is opened.
            if ((lsAttTrue == null || lsAttTrue.Count == 0) && (lsAttFalse == null || lsAttFalse.Count == 0))
            {
                return;
            }

            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    String sql = "";
                    // Each batch runs only when its own list is non-empty, because GetWhereIn
                    // returns an empty string for an empty list and the WHERE clause would have no
                    // condition.
                    if (lsAttTrue != null && lsAttTrue.Count > 0)
                    {
                        // Example: lsAttTrue holding local ids 3 and 7 gives " UPDATE Attachment
                        // SET trash = 0, syncState = 1 WHERE  attLocalId IN ( 3 ,7  ) ".
                        sql = String.Format(" UPDATE Attachment SET  trash = 0, syncState = 1 WHERE {0} ", this.GetWhereIn(lsAttTrue));
                        mDbTools.ExecSQL(sql, trans, true);
                    }
                    if (lsAttFalse != null && lsAttFalse.Count > 0)
                    {
                        sql = String.Format(" UPDATE Attachment SET  trash = 1, syncState = 1 WHERE {0} ", this.GetWhereIn(lsAttFalse));
                        mDbTools.ExecSQL(sql, trans, true);
                    }
                }
                catch (SQLiteException exc)
                {
                    // A failure in either batch undoes both, so a partial restore or trash never
                    // remains.
                    trans.RollBack();
                    throw new TNException("SetTrash() Error", exc, "TNIAttachmentImp", "Db");
                }
                // Reached only when neither update threw, since the catch block rethrows.
                trans.Commit();
            }

        }

        /// <summary>
        /// Fetches the non-trashed attachments of several notes with one query and groups them by
        /// noteLocalId; notes without attachments get no key, and null is returned when no rows
        /// match at all.
        /// </summary>
        public Dictionary<long, List<TNDataAttachment>> GetAttListByNoteLocalIdList(List<long> lsNoteLocalId)
        {
            // The guard ensures the builder below gets at least one "id ," entry, so removing its
            // last character always removes a comma.
            if (lsNoteLocalId == null || lsNoteLocalId.Count == 0)
            {
                return null;
            }

            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            try
            {
                StringBuilder sb = new StringBuilder();
                // Ids go straight into the IN list as text rather than as parameters; being longs
                // they only ever format as digits and a sign.
                lsNoteLocalId.ForEach(e =>
                {
                    sb.AppendFormat("{0} ,", e);
                });
                // Example: ids 5 and 9 give "5 ,9 ,", and removing the last character leaves "5 ,9
                // " for the IN clause.
                sb.Remove(sb.Length - 1, 1);

                String sql = String.Format(" SELECT * FROM Attachment WHERE noteLocalId IN ({0}) AND trash = 0 ", sb.ToString());

                DataTable dtResult = this.mDbTools.ExecSQLReturnTable(sql);

                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }

                return this.EncapAttDic(dtResult);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("GetAttListByNoteLocalIdList Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Writes only the transfer-related columns (downloadSize, uploadFlag, serverUploadFlag,
        /// revision) of one row, which are the columns UpdateAttachment leaves untouched.
        /// </summary>
        public void SetAttParam(TNDataAttachment att)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql = " UPDATE Attachment SET downloadSize = @DownloadSize, uploadFlag = @UploadFlag, serverUploadFlag = @ServerUploadFlag, revision = @Revision WHERE attLocalId = @AttLocalId ";

                this.mDbTools.AddParam("@Revision", att.Revision);
                this.mDbTools.AddParam("@UploadFlag", att.UploadFlag);
                this.mDbTools.AddParam("@ServerUploadFlag", att.ServerUploadFlag);
                this.mDbTools.AddParam("@DownloadSize", att.DownloadSize);
                this.mDbTools.AddParam("@AttLocalId", att.AttLocalId);

                mDbTools.ExecSQL(sql);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("SetAttParam Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Hands server-assigned attachment ids to a note's attachments that still have attId = -1,
        /// one id for each pending attachment.
        /// </summary>
        public void FinishAddAttCmd(long noteLocalId, System.Collections.ArrayList attIdList)
        {
            // Returns without opening a transaction when there are no ids.
            if (attIdList == null || attIdList.Count == 0)
            {
                return;
            }

            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    // The subquery picks one non-trashed attachment of the note with attId = -1
                    // and syncState = 1; after it is updated it no longer matches, so the next
                    // loop pass picks a different row.
                    String sql = " UPDATE Attachment SET attId = @AttId WHERE attLocalId IN " +
                                 "( SELECT Attachment.attLocalId FROM Attachment, Note WHERE Note.noteLocalId = Attachment.noteLocalId " +
                                    "AND Note.noteLocalId = @NoteLocalId AND attId = -1 AND Attachment.trash = 0 AND Attachment.syncState = 1 limit 1 ) ";

                    long attLocalId = 0;
                    foreach (object attId in attIdList)
                    {
                        // Both parameters are staged again on every pass before ExecSQL so each
                        // statement gets its own values.
                        this.mDbTools.AddParam("@NoteLocalId", noteLocalId);
                        // Entries are parsed from their string form; a value that does not parse
                        // leaves attLocalId at 0, the value TryParse assigns on failure. Example:
                        // ids 101 and 102 with two pending attachments give one row attId 101 and
                        // the other 102; a third id would match no row and change nothing.
                        long.TryParse(attId.ToString(), out attLocalId);
                        this.mDbTools.AddParam("@AttId", attLocalId);
                        mDbTools.ExecSQL(sql, trans);
                    }
                }
                catch (SQLiteException exc)
                {
                    // Any failure undoes every id assigned so far in this call.
                    trans.RollBack();
                    throw new TNException("FinishAddAttCmd Error", exc, "TNIAttachmentImp", "Db");
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Lists notes that have attachments not yet added on the server, keyed by noteLocalId,
        /// each mapped to a dictionary with "noteId" and "num" (how many such attachments it has).
        /// </summary>
        public Dictionary<long, Dictionary<String, long>> GetAddAttCmdData(long userLocalId, int type, ETNDataType dataType)//获取需要上传附件的笔记列表
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            String field = "";
            String sql = "";
            try
            {
                // GetField turns the operation type into the column compared with @UserLocalId; an
                // unmapped type gives an empty string and the method returns null without
                // querying.
                field = GetField(type);

                if (String.IsNullOrEmpty(field))
                {
                    return null;
                }

                // Only notes already on the server (noteId > -1) with live, pending attachments
                // (attId = -1, syncState = 1, trash = 0) are counted; NoteLocalData selects notes
                // with projectLocalId = 0 and any other data type selects projectLocalId > 0.
                sql = String.Format(" SELECT Note.noteId AS id, Note.noteLocalId AS localId, COUNT(attLocalId) AS num " +
                                      "FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND {0} = @UserLocalId AND Note.noteId > -1 AND attId = -1 " +
                                      "AND Attachment.syncState = 1 AND Attachment.trash = 0 AND Note.{1} " +
                                      "GROUP BY Attachment.noteLocalId  ORDER BY Note.noteLocalId ", field, dataType == ETNDataType.NoteLocalData ? "projectLocalId = 0 " : "projectLocalId > 0 ");

                this.mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable dtResult = this.mDbTools.ExecSQLReturnTable(sql);
                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }

                Dictionary<long, Dictionary<string, long>> dicAttInfo = new Dictionary<long, Dictionary<string, long>>();
                long noteLocalId = 0;
                long noteId = 0;
                long attNum = 0;
                Dictionary<String, long> dicAttData = null;
                foreach (DataRow dr in dtResult.Rows)
                {
                    // The columns are read through the aliases localId, id and num set in the
                    // SELECT; a NULL or non-numeric value makes long.Parse throw a
                    // FormatException, which the SQLiteException catch does not handle.
                    noteLocalId = long.Parse(dr["localId"].ToString().Trim());
                    noteId = long.Parse(dr["id"].ToString().Trim());
                    attNum = long.Parse(dr["num"].ToString().Trim());
                    // Example: note local id 12 with server id 3400 and two pending attachments
                    // adds 12 -> { "noteId": 3400, "num": 2 }; a repeated key would keep the first
                    // row's values.
                    if (!dicAttInfo.ContainsKey(noteLocalId))
                    {
                        dicAttData = new Dictionary<String, long>();
                        dicAttData.Add("noteId", noteId);
                        dicAttData.Add("num", attNum);
                        dicAttInfo.Add(noteLocalId, dicAttData);
                    }
                }

                return dicAttInfo;
            }
            catch (SQLiteException exc)
            {
                throw new TNException("GetAddAttachmentData Error", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// After a note update is accepted, marks its server-known attachments as synced (syncState
        /// 0): attachments whose attId is in arrAttIds keep their revision, and the others with
        /// attId &gt; -1 are also stamped with the new revision.
        /// </summary>
        public void FinishUpdateNoteAttCmd(long revision, long noteLocalId, ArrayList arrAttIds)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    // These three parameters are staged once and serve both statements in the
                    // transaction.
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    mDbTools.AddParam("@Revision", revision);
                    mDbTools.AddParam("@SyncState", 0);

                    StringBuilder sbSql = new StringBuilder();
                    long tempAttId = 0;
                    // The first statement runs only when ids were given; it resets syncState for
                    // the listed attachments without touching their revision.
                    if (arrAttIds != null && arrAttIds.Count != 0)
                    {
                        sbSql.Append(" UPDATE Attachment SET syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND attId IN ( ");
                        foreach (object attId in arrAttIds)
                        {
                            // Unparseable entries become 0 in the IN list. Example: ids 7 and 8
                            // build "attId IN (  7 , 8  ) " after the trailing comma is removed.
                            long.TryParse(attId.ToString(), out tempAttId);
                            sbSql.AppendFormat(" {0} ,", tempAttId);
                        }
                        sbSql.Remove(sbSql.Length - 1, 1);
                        sbSql.Append(" ) ");

                        mDbTools.ExecSQL(sbSql.ToString(), trans, false);

                        // A fresh builder is needed because the second statement is built from
                        // scratch and must not carry the first one's text.
                        sbSql = new StringBuilder();
                    }

                    // With an empty or null arrAttIds this updates every server-known attachment
                    // of the note. Example: ids 7 and 8 with revision 5 leave 7 and 8 at their old
                    // revision, while attachment 9 gets revision 5 and syncState 0.
                    sbSql.Append(" UPDATE Attachment SET revision = @Revision , syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND attId > -1 ");
                    if (arrAttIds != null && arrAttIds.Count != 0)
                    {
                        sbSql.Append(" AND attId NOT IN ( ");
                        foreach (object attId in arrAttIds)
                        {
                            long.TryParse(attId.ToString(), out tempAttId);
                            sbSql.AppendFormat(" {0} ,", tempAttId);
                        }
                        sbSql.Remove(sbSql.Length - 1, 1);
                        sbSql.Append(" ) ");
                    }
                    mDbTools.ExecSQL(sbSql.ToString(), trans, true);
                }
                catch (SQLiteException exc)
                {
                    // Undoes the first statement too when the second fails, so the two groups
                    // never end up out of step.
                    trans.RollBack();
                    throw new TNException("FinishUpdateNoteAttCmd Error!", exc, "TNIAttachmentImp", "Db");
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Returns attachments that have a server attId but an uploadFlag of -1, for notes that are
        /// on the server, not trashed and not waiting for content download; each object carries
        /// only the columns selected here.
        /// </summary>
        public List<TNDataAttachment> GetUploadAttCmdData(long id, int type, ETNDataType dataType)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // The caller's id is compared with whichever column GetField returns for type, so
                // depending on type it may be a user, note, category or attachment local id.
                String field = GetField(type);

                if (String.IsNullOrEmpty(field))
                {
                    return null;
                }

                // The join with Category keeps only notes whose catLocalId exists in Category;
                // SQLite accepts "==" as equality, so the NoteLocalData filter matches
                // projectLocalId 0 as in the other queries.
                String sql = String.Format(" SELECT attLocalId, path, attId, attName, digest, Attachment.revision, size, Note.projectLocalId " +
                                          "FROM Attachment, Note, Category WHERE Attachment.noteLocalId = Note.noteLocalId AND Note.catLocalId = Category.catLocalId AND {0} = @UserLocalId AND Note.{1} AND Note.noteId > -1 AND Attachment.attId > -1 AND Attachment.uploadFlag = -1 " +
                                          "AND Note.trash != 1 AND Attachment.trash = 0 AND Note.needDownloadContent = 0 ", field, dataType == ETNDataType.NoteLocalData ? "projectLocalId == 0 " : "projectLocalId > 0 ");

                this.mDbTools.AddParam("@UserLocalId", id);
                DataTable dtResult = this.mDbTools.ExecSQLReturnTable(sql);
                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }

                List<TNDataAttachment> lsAtt = new List<TNDataAttachment>();

                TNDataAttachment att;
                foreach (DataRow dr in dtResult.Rows)
                {
                    att = new TNDataAttachment();
                    att.AttId = long.Parse(dr["attId"].ToString().Trim());
                    att.Digest = dr["digest"].ToString().Trim();
                    att.AttName = dr["attName"].ToString().Trim();
                    att.AttLocalId = long.Parse(dr["attLocalId"].ToString().Trim());
                    att.Path = dr["path"].ToString().Trim();
                    att.Revision = long.Parse(dr["revision"].ToString().Trim());
                    // Size and ProjectLocalId use TryParse, so an empty or NULL cell leaves 0
                    // instead of throwing, unlike the Parse calls above.
                    int.TryParse(dr["size"].ToString().Trim(), out att.Size);
                    long.TryParse(dr["projectLocalId"].ToString().Trim(), out att.ProjectLocalId);
                    lsAtt.Add(att);
                }

                return lsAtt;
            }
            catch (SQLiteException exc)
            {
                throw new TNException("GetUploadAttCmdData Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Returns attachments that have uploadFlag = 1 but serverUploadFlag = 0, for live notes
        /// that are not waiting for content download, including the netdisk flag and URL needed to
        /// continue their transfer.
        /// </summary>
        public List<TNDataAttachment> GetSyncAttDataByIdCmdData(long userLocalId, int type, ETNDataType dataType)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String field = GetField(type);
                if (String.IsNullOrEmpty(field))
                {
                    return null;
                }

                String sql = String.Format(" SELECT attLocalId, attName, attId, digest, path, Attachment.revision, size, downloadSize, Note.noteLocalId, Note.projectLocalId, Attachment.uploadFlag, Attachment.serverUploadFlag, Attachment.netdiskUploadFlag, Attachment.netdiskUrl " +
                                              "FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND {0} = @UserLocalId AND Note.{1} AND attId > -1 AND uploadFlag = 1 AND serverUploadFlag = 0 " +
                                              "AND Note.trash != 1 AND Attachment.trash = 0 AND Note.needDownloadContent = 0 ", field, dataType == ETNDataType.NoteLocalData ? "projectLocalId = 0 " : "projectLocalId > 0 ");

                this.mDbTools.AddParam("@UserLocalId", userLocalId);

                DataTable dtResult = mDbTools.ExecSQLReturnTable(sql);

                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }

                List<TNDataAttachment> lsAtt = new List<TNDataAttachment>();
                TNDataAttachment att = null;
                foreach (DataRow dr in dtResult.Rows)
                {
                    att = new TNDataAttachment();
                    att.AttId = long.Parse(dr["attId"].ToString().Trim());
                    // Digest is not trimmed here, unlike every other string column this class
                    // reads.
                    att.Digest = dr["digest"].ToString();
                    att.Path = dr["path"].ToString().Trim();
                    att.Revision = long.Parse(dr["revision"].ToString().Trim());
                    att.AttLocalId = long.Parse(dr["attLocalId"].ToString().Trim());
                    att.AttName = dr["attName"].ToString().Trim();
                    // These columns may be NULL or empty without failing the row; such values
                    // become 0 (or an empty URL string below).
                    long.TryParse(dr["downloadSize"].ToString().Trim(), out att.DownloadSize);
                    long.TryParse(dr["noteLocalId"].ToString().Trim(), out att.NoteLocalId);
                    int.TryParse(dr["size"].ToString().Trim(), out att.Size);
                    // uploadFlag and serverUploadFlag use strict Parse; the WHERE clause has
                    // already required both to be present and numeric.
                    att.UploadFlag = int.Parse(dr["uploadFlag"].ToString().Trim());
                    att.ServerUploadFlag = int.Parse(dr["serverUploadFlag"].ToString().Trim());
                    int.TryParse(dr["netdiskUploadFlag"].ToString().Trim(), out att.NetdiskUploadFlag);
                    long.TryParse(dr["projectLocalId"].ToString().Trim(), out att.ProjectLocalId);
                    att.NetdiskUrl = dr["netdiskUrl"].ToString().Trim();

                    lsAtt.Add(att);
                }
                return lsAtt;
            }
            catch (SQLiteException exc)
            {
                throw new TNException(" GetSyncAttDataByIdCmdData Error!", exc, "TNIAttachmentImp", "Db");
            }
        }


        /// <summary>
        /// Returns the attachment with this local id together with every row whose attCloneId
        /// points to it, sorted by ascending attLocalId, or null when none exist.
        /// </summary>
        public List<TNDataAttachment> GetAttCloneList(long attLocalId)
        {

            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            // The statement and its parameter are prepared outside the try, so only the query and
            // row conversion are wrapped into a TNException.
            String sql = " SELECT * FROM Attachment WHERE attLocalId = @AttLocalId OR attCloneId = @AttLocalId ORDER BY attLocalId ASC ";

            mDbTools.AddParam("@AttLocalId", attLocalId);

            try
            {
                DataTable dtResult = this.mDbTools.ExecSQLReturnTable(sql);
                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }
                List<TNDataAttachment> lsAtt = new List<TNDataAttachment>();
                foreach (DataRow dr in dtResult.Rows)
                {
                    lsAtt.Add(EncapAtt(dr));
                }

                return lsAtt;
            }
            catch (SQLiteException exc)
            {
                throw new TNException("GetAttCloneList Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Reads a single attachment by local id including trashed rows, or null when no row has
        /// that id.
        /// </summary>
        public TNDataAttachment GetAttByLocalId(long attLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql = " SELECT * FROM Attachment WHERE attLocalId = @AttLocalId ";

                this.mDbTools.AddParam("@AttLocalId", attLocalId);

                DataTable dtResult = this.mDbTools.ExecSQLReturnTable(sql);

                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }

                // attLocalId is the key used for the insert's returned id, so the first row is
                // taken as the only one.
                DataRow dr = dtResult.Rows[0];

                TNDataAttachment att = EncapAtt(dr);

                return att;
            }
            catch (SQLiteException exc)
            {
                throw new TNException(" GetAttByLocalId Error!", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Flags the note that owns this attachment: syncState 0 and needDownloadContent 3, a value
        /// that takes the note's attachments out of the upload and sync queries, which require
        /// needDownloadContent = 0.
        /// </summary>
        public void SetUploadFileNoWritePriv(long attLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    // The subquery finds the owning note through Attachment.noteLocalId; a local
                    // id with no row updates nothing and raises no error.
                    String sql = " UPDATE Note SET syncState = 0, needDownloadContent = 3 WHERE noteLocalId IN ( SELECT noteLocalId FROM Attachment WHERE attLocalId = @AttLocalId ) ";

                    this.mDbTools.AddParam("@AttLocalId", attLocalId);

                    mDbTools.ExecSQL(sql, trans);
                }
                catch (SQLiteException exc)
                {
                    trans.RollBack();
                    throw new TNException("SetUploadFileNoWritePriv Error!", exc, "TNIAttachmentImp", "Db");
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Builds a TNDataNote with a few header fields and exactly one attachment in NoteAttList,
        /// taken from the first joined row, or null when the attachment or its note is missing.
        /// </summary>
        public TNDataNote GetNoteByAttLocalId(long attLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            try
            {
                String sql = " SELECT Note.title, Note.noteLocalId, Note.noteId, Note.createTime, Note.lastAccess, Note.lastUpdate, " +
                            "Attachment.attLocalId, Attachment.attId, Attachment.attName FROM Note, Attachment " +
                            "WHERE Note.noteLocalId = Attachment.noteLocalId AND Attachment.attLocalId = @AttLocalId ";
                mDbTools.AddParam("@AttLocalId", attLocalId);

                DataTable dtResult = this.mDbTools.ExecSQLReturnTable(sql);

                if (dtResult == null || dtResult.Rows.Count == 0)
                {
                    return null;
                }

                TNDataNote note = new TNDataNote();
                note.NoteLocalId = long.Parse(dtResult.Rows[0]["noteLocalId"].ToString().Trim());
                note.NoteId = long.Parse(dtResult.Rows[0]["noteId"].ToString().Trim());
                note.Title = dtResult.Rows[0]["title"].ToString().Trim();
                // Times are stored as Ticks (see AddDbParamForAtt); adding them to a default
                // DateTime restores the same Ticks value with an unspecified Kind.
                note.CreateTime = new DateTime().AddTicks(long.Parse(dtResult.Rows[0]["createTime"].ToString().Trim()));
                note.LastAccess = new DateTime().AddTicks(long.Parse(dtResult.Rows[0]["lastAccess"].ToString().Trim()));
                note.LastUpdate = new DateTime().AddTicks(long.Parse(dtResult.Rows[0]["lastUpdate"].ToString().Trim()));
                TNDataAttachment att = new TNDataAttachment();
                att.AttLocalId = long.Parse(dtResult.Rows[0]["attLocalId"].ToString().Trim());
                att.AttId = long.Parse(dtResult.Rows[0]["attId"].ToString().Trim());
                att.AttName = dtResult.Rows[0]["attName"].ToString().Trim();
                note.NoteAttList.Add(att);

                return note;
            }
            catch (SQLiteException exc)
            {
                throw new TNException("GetNoteByAttLocalId Error", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Clears netdiskUploadFlag to 0 for one attachment; the row stays in the sync query only
        /// if its upload flags still match there.
        /// </summary>
        public void SetNetdiskAttlose(long attLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql = " UPDATE Attachment SET netdiskUploadFlag = 0 WHERE attLocalId = @AttLocalId  ";

                this.mDbTools.AddParam("@AttLocalId", attLocalId);

                mDbTools.ExecSQL(sql);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("SetNetdiskAttlose Error", exc, "TNIAttachmentImp", "Db");
            }

        }

        /// <summary>
        /// Sets uploadFlag to 0, which removes the attachment from both GetUploadAttCmdData
        /// (uploadFlag = -1) and GetSyncAttDataByIdCmdData (uploadFlag = 1).
        /// </summary>
        public void FinishDownloadAtt(long attLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql = " UPDATE Attachment SET uploadFlag = 0 WHERE attLocalId = @AttLocalId  ";

                this.mDbTools.AddParam("@AttLocalId", attLocalId);

                mDbTools.ExecSQL(sql);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("FinishDownloadAttFromNetdiskCmd Error", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Like FinishDownloadAtt, but it also records netdiskUploadFlag = 1 in the same statement
        /// so the two columns change together.
        /// </summary>
        public void FinishUploadAttToNetdiskCmd(long attLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql = " UPDATE Attachment SET uploadFlag = 0, netdiskUploadFlag = 1 WHERE attLocalId = @AttLocalId  ";

                this.mDbTools.AddParam("@AttLocalId", attLocalId);

                mDbTools.ExecSQL(sql);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("FinishUploadAttToNetdiskCmd Error", exc, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Sets netdiskUrl to an empty string instead of NULL, so GetSyncAttDataByIdCmdData later
        /// reads back an empty URL.
        /// </summary>
        public void ClearNetdiskUrl(long attLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                String sql = " UPDATE Attachment SET netdiskUrl = '' WHERE attLocalId = @AttLocalId  ";

                this.mDbTools.AddParam("@AttLocalId", attLocalId);

                mDbTools.ExecSQL(sql);
            }
            catch (SQLiteException exc)
            {
                throw new TNException("ClearNetdiskUrl Error", exc, "TNIAttachmentImp", "Db");
            }
        }
        #endregion

        /// <summary>
        /// Stages one parameter for every attachment column so the insert and the update can share
        /// it; enums are stored as ints, and dates as DateTime.Ticks, which EncapAtt converts back.
        /// </summary>
        private void AddDbParamForAtt(TNDataAttachment att)
        {
            this.mDbTools.AddParam("@AttName", att.AttName);
            this.mDbTools.AddParam("@Type", (int)att.Type);
            this.mDbTools.AddParam("@Path", att.Path);
            this.mDbTools.AddParam("@NoteLocalId", att.NoteLocalId);
            this.mDbTools.AddParam("@Size", att.Size);
            this.mDbTools.AddParam("@SyncState", (int)att.State);
            this.mDbTools.AddParam("@CreateTime", att.CreateTime.Ticks);
            this.mDbTools.AddParam("@LastAccess", att.LastAccess.Ticks);
            this.mDbTools.AddParam("@AttId", att.AttId);
            this.mDbTools.AddParam("@Digest", att.Digest);
            this.mDbTools.AddParam("@Trash", att.Trash);
            this.mDbTools.AddParam("@AccessTimes", att.AccessTimes);
            this.mDbTools.AddParam("@Revision", att.Revision);
            this.mDbTools.AddParam("@UploadFlag", att.UploadFlag);
            this.mDbTools.AddParam("@ServerUploadFlag", att.ServerUploadFlag);
            this.mDbTools.AddParam("@DownloadSize", att.DownloadSize);
            this.mDbTools.AddParam("@AttLocalId", att.AttLocalId);
            this.mDbTools.AddParam("@AttCloneId", att.AttCloneId);
        }

        /// <summary>
        /// Builds an "attLocalId IN (...)" condition from the attachments' local ids. Example: ids
        /// 3 and 7 give " attLocalId IN ( 3 ,7  ) ".
        /// </summary>
        private String GetWhereIn(List<TNDataAttachment> lsAtt)
        {
            // An empty list yields an empty string; SetTrash never passes one because it checks
            // each list's Count first.
            if (lsAtt.Count == 0)
            {
                return "";
            }
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" attLocalId IN ( ");
            foreach (TNDataAttachment att in lsAtt)
            {
                sbSql.AppendFormat("{0} ,", att.AttLocalId);
            }
            // Drops the trailing comma left by the last "{0} ," entry before the list is closed.
            sbSql = sbSql.Remove(sbSql.Length - 1, 1);

            sbSql.Append(" ) ");
            return sbSql.ToString();
        }

        /// <summary>
        /// Converts every row, in table order, with EncapAtt; an empty table gives an empty list.
        /// </summary>
        private List<TNDataAttachment> EncapAttList(DataTable dt)
        {
            List<TNDataAttachment> lsAtt = new List<TNDataAttachment>();
            foreach (DataRow dr in dt.Rows)
            {
                lsAtt.Add(EncapAtt(dr));
            }
            return lsAtt;
        }

        /// <summary>
        /// Groups converted rows by NoteLocalId, keeping table order inside each note's list.
        /// Example: rows for notes 5, 9, 5 give 5 -&gt; [first, third] and 9 -&gt; [second].
        /// </summary>
        private Dictionary<long, List<TNDataAttachment>> EncapAttDic(DataTable dt)
        {

            Dictionary<long, List<TNDataAttachment>> dicRst = new Dictionary<long, List<TNDataAttachment>>();
            TNDataAttachment att;
            List<TNDataAttachment> lsAtt;
            foreach (DataRow dr in dt.Rows)
            {
                att = EncapAtt(dr);

                if (dicRst.ContainsKey(att.NoteLocalId))
                {
                    dicRst[att.NoteLocalId].Add(att);
                }
                else
                {
                    lsAtt = new List<TNDataAttachment>();
                    lsAtt.Add(att);
                    dicRst.Add(att.NoteLocalId, lsAtt);
                }
            }

            return dicRst;
        }

        /// <summary>
        /// Maps a full Attachment row (SELECT *) to a TNDataAttachment; strict Parse columns throw
        /// FormatException when NULL, since DBNull gives an empty string, while the TryParse
        /// columns fall back to 0.
        /// </summary>
        private static TNDataAttachment EncapAtt(DataRow dr)
        {
            TNDataAttachment att = new TNDataAttachment();
            att.AttId = long.Parse(dr["attId"].ToString().Trim());
            att.AttLocalId = long.Parse(dr["attLocalId"].ToString().Trim());
            att.AttName = dr["attName"].ToString().Trim();
            // Rebuilds each DateTime from the Ticks stored by AddDbParamForAtt, so values
            // round-trip without time zone conversion.
            att.CreateTime = new DateTime().AddTicks(long.Parse(dr["createTime"].ToString().Trim()));
            att.LastAccess = new DateTime().AddTicks(long.Parse(dr["lastAccess"].ToString().Trim()));
            att.NoteLocalId = long.Parse(dr["noteLocalId"].ToString().Trim());
            att.Path = dr["path"].ToString().Trim();
            att.Size = int.Parse(dr["size"].ToString().Trim());
            // Casts the stored ints back into ESyncState and EAttExtension without range checks;
            // unknown numbers become enum values with no named member.
            att.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            att.Type = (EAttExtension)int.Parse(dr["type"].ToString().Trim());
            att.AccessTimes = int.Parse(dr["accessTimes"].ToString().Trim());
            att.Revision = long.Parse(dr["revision"].ToString().Trim());
            att.Trash = int.Parse(dr["trash"].ToString().Trim());
            att.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            att.UploadFlag = int.Parse(dr["uploadFlag"].ToString().Trim());
            att.ServerUploadFlag = int.Parse(dr["serverUploadFlag"].ToString().Trim());
            att.Digest = dr["digest"].ToString().Trim();
            // downloadSize, attCloneId and netdiskUploadFlag may be NULL in a row, and then the
            // fields are set to 0 rather than failing the whole conversion.
            long.TryParse(dr["downloadSize"].ToString().Trim(), out att.DownloadSize);
            long.TryParse(dr["attCloneId"].ToString().Trim(), out att.AttCloneId);
            int.TryParse(dr["netdiskUploadFlag"].ToString().Trim(), out att.NetdiskUploadFlag);

            return att;
        }

        /// <summary>
        /// Maps an ETNOperationType value to the column compared with the caller's id: ENone -&gt;
        /// user, share operations -&gt; note, EUpdateNote -&gt; category, ENoteFlagSet -&gt;
        /// attachment local id.
        /// </summary>
        private static String GetField(int type)
        {
            String field = "";
            switch (type)
            {
                case (int)ETNOperationType.ENone:
                    {
                        field = "Note.userLocalId";
                        break;
                    }
                case (int)ETNOperationType.EShareNote:
                case (int)ETNOperationType.EUpdateShareNote:
                    {
                        field = "Note.noteLocalId";
                        break;
                    }
                case (int)ETNOperationType.EUpdateNote:
                    {
                        field = "Note.catLocalId";
                        break;
                    }
                case (int)ETNOperationType.ENoteFlagSet:
                    {
                        field = "Attachment.attLocalId";
                        break;
                    }
                // Any other type returns an empty string, which the query methods treat as a
                // reason to return null without touching the database.
                default:
                    {
                        break;
                    }
            }

            return field;
        }
    }
}
