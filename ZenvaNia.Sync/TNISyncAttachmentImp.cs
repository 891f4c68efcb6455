/*
 * Keeps attachment rows in the local SQLite database in step with the server during sync.
 * Attachments with attId -1 and syncState 1 wait for server ids: GetAddAttachmentData counts them
 * per note, SetAttId writes the ids it is given, and FinishUpdate_Note_Att sets syncState to 0 and
 * stamps the revision. GetUpload_AttData and GetSync_Att_Data_By_Id each return at most one
 * attachment that matches their flag filters, and SetAttachmentParam stores flags, revision and
 * download size by server attId. Every method creates the shared TNDbTools helper on first use;
 * the two multi-statement writers run inside one TNTrans that is rolled back on a SQLiteException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaNia.DbBase;
using System.Data.SQLite;
using ZenvaNia.Common.Entity;
using System.Collections;
using System.Data;

namespace ZenvaNia.Sync
{
    public class TNISyncAttachmentImp:ISyncAttachment
    {
        /// <summary>
        /// Created by whichever method runs first on this instance and reused by every later call;
        /// no constructor sets it.
        /// </summary>
        private TNDbTools sqliteHelper;
        /**
         * Sync 设置attId
         */
        public void SetAttId(long noteId, ArrayList attIdList)
        {
            // With no ids to place, the method returns before creating the helper or opening a
            // transaction.
            if (attIdList==null||attIdList.Count==0)
            {
                return;
            }
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            //出错则回滚
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                    // This list is reused: it holds @NoteId for the lookup and is cleared before
                    // the update loop.
                    param.Add(sqliteHelper.GetSqliteParameter("@NoteId", DbType.Int64, noteId));
                    
                    //获取noteLocalId
                    string selectSql = " SELECT noteLocalId FROM Note WHERE noteId = @NoteId ORDER BY noteLocalId limit 1 ";
                    // When several local notes carry this server id, ORDER BY noteLocalId LIMIT 1
                    // picks the lowest noteLocalId.
                    object noteLocalId = sqliteHelper.ExecSQLReturnObject(selectSql, param, tran);
                    // A server note id with no local row cannot take attachment ids; this
                    // TNException is caught by the generic handler below, which rolls back and
                    // wraps it again.
                    if (noteLocalId == null)
                    {
                        throw new TNException("SetAttId()业务逻辑存在问题", null, "ImplementISyncAttachment", "Sync");
                    }
                    
                    int localId = int.Parse(noteLocalId.ToString().Trim());
                    // The subquery selects one attachment of the note that still has attId -1, is
                    // not trashed and has syncState 1; once updated it no longer matches, so each
                    // run fills the next waiting attachment. Example: a note with three waiting
                    // attachments and ids [501, 502] ends with two rows set to 501 and 502 and one
                    // left at -1. No ORDER BY fixes which row is filled first.
                    string sql = " UPDATE Attachment SET attId = @AttId WHERE attLocalId IN ( SELECT Attachment.attLocalId FROM Attachment, Note WHERE Note.noteLocalId = Attachment.noteLocalId AND Note.noteLocalId = @NoteLocalId AND attId = -1 AND Attachment.trash = 0 AND Attachment.syncState = 1 limit 1 ) ";
                    // After clearing, @NoteLocalId sits at index 0 and stays there for every
                    // iteration.
                    param.Clear();
                    param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, localId));
                    
                    long attId = 0;

                    foreach (var item in attIdList)
                    {
                        // An item that does not parse leaves attId at 0, and 0 is what gets
                        // written.
                        long.TryParse(item.ToString(), out attId);

                        param.Add(sqliteHelper.GetSqliteParameter("@AttId", DbType.Int64, attId));
                        //每次执行后更新attLocalId
                        sqliteHelper.ExecSQL(sql, param, tran);

                        // Removes the @AttId just added, so each iteration runs with exactly
                        // @NoteLocalId and one fresh @AttId.
                        param.RemoveAt(1);
                    }

                }
                catch (SQLiteException sqe)
                {
                    // Undoes every id already written in this call, so a failure never leaves a
                    // note half numbered.
                    tran.RollBack();
                    throw new TNException("同步-设置Attachment Id 失败", sqe, "ImplementISyncAttachment", "ISync");

                }
                catch (Exception e)
                {
                    tran.RollBack();
                    throw new TNException("同步-设置Attachment Id 失败", e, "ImplementISyncAttachment", "ISync");
                }
                // Only reached without an exception, so all ids of the call are committed
                // together.
                tran.Commit();
            }
        }

        /**
         * 获取增量同步附件
         * @param userLocalId
         * @return
         * @throws TNException
         */
        public Dictionary<long, Dictionary<string, long>> GetAddAttachmentData(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                // Counts only notes that already have a server id (noteId > -1) and only their
                // attachments still without one (attId -1, syncState 1, not trashed); grouping by
                // noteLocalId yields one row per note.
                string selectSql = " SELECT Note.noteId AS id, Note.noteLocalId AS localId, COUNT(attLocalId) AS num FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND userLocalId = @UserLocalId AND noteId > -1 AND attId = -1 AND Attachment.syncState = 1 AND Attachment.trash = 0 GROUP BY Attachment.noteLocalId  ORDER BY Note.noteLocalId  ";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));

                DataTable dt = sqliteHelper.ExecSQLReturnTable(selectSql, param, null);

                if (dt == null || dt.Rows.Count == 0)
                {
                    // Callers get null, not an empty map, when nothing is pending.
                    return null;
                }
                Dictionary<long, Dictionary<string, long>> map = new Dictionary<long, Dictionary<string, long>>();
                long localId = 0;
                long noteId = 0;
                long num = 0;
                Dictionary<string, long> temp = null;
                foreach (DataRow row in dt.Rows)
                {
                    localId = long.Parse(row["localId"].ToString().Trim());
                    noteId = long.Parse(row["id"].ToString().Trim());
                    num = long.Parse(row["num"].ToString().Trim());
                    // GROUP BY already makes localId unique per row, so every row normally takes
                    // this branch; a repeated key would keep its first entry.
                    if (!map.ContainsKey(localId))
                    {
                        temp = new Dictionary<string, long>();
                        temp.Add("noteId", noteId);
                        temp.Add("num", num);
                        // Example: local note 3 with server id 100 and two waiting attachments
                        // gives map[3] = { noteId: 100, num: 2 }.
                        map.Add(localId, temp);
                    }
                }
                return map;
            }
            catch (SQLiteException sqe)
            {
                // Only SQLite errors are wrapped; a FormatException from the parsing in the loop
                // propagates unchanged.
                throw new TNException("GetAddAttachmentData 失败!", sqe, "ImplementISyncNote", "Sync");
            }
        }

        /**
         * 完成添加更新attachment
         * @param revision
         * @param noteId
         * @param arr
         * @return
         * @throws TNException
         */
        public void FinishUpdate_Note_Att(long revision, long noteLocalId, ArrayList arrAttIds)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Both updates share this transaction, so the note's pending attachments are marked
            // together or not at all.
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                    param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
                    param.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, revision));
                    // The same three parameters are passed to both statements below.
                    param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 0));
                    
                    //syncState = 0
                    if (arrAttIds != null&&arrAttIds.Count!=0)
                    {
                        StringBuilder sbDeleteSql = new StringBuilder();
                        sbDeleteSql.Append(" UPDATE Attachment SET syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND attId IN ( ");
                        foreach (var obj in arrAttIds)
                        {
                            long attId = 0;
                            long.TryParse(obj.ToString(), out attId);
                            sbDeleteSql.AppendFormat(" {0} ,", attId);
                        }
                        // Drops the comma left after the last id.
                        sbDeleteSql.Remove(sbDeleteSql.Length - 1, 1);
                        sbDeleteSql.Append(" ) ");

                        sqliteHelper.ExecSQL(sbDeleteSql.ToString(), param, tran);
                    }
                    
                    //syncState = 0
                    {
                        // Runs after the list update, so attachments already set to 0 there no
                        // longer match syncState = 1 and keep their old revision; the note's other
                        // pending attachments get the new one. Example: A (attId 5) and B both at
                        // syncState 1 with list [5]: A ends at 0 with its old revision, B at 0
                        // with the new revision.
                        string sql = " UPDATE Attachment SET revision = @Revision , syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND syncState = 1 ";

                        sqliteHelper.ExecSQL(sql, param, tran);
                    }
                }
                catch (SQLiteException sqe)
                {
                    tran.RollBack();
                    throw new TNException("FinishUpdate_Note_Att失败!", sqe, "ImplementISyncAttachment", "Sync");
                }
                // Commit happens only when neither statement threw.
                tran.Commit();
            }
        }

        /**
         * 获取需要同步到服务器的附件
         * @param userLocalId
         * @return
         * @throws TNException
         */
        public TNDataAttachment GetUpload_AttData(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                // Returns at most one attachment: it must have a server id on a note with a server
                // id, uploadFlag -1, syncState 0 (the state FinishUpdate_Note_Att leaves), and
                // neither note nor attachment trashed.
                string sql = " SELECT attLocalId, path, attId, digest, Attachment.revision, size FROM Attachment, Note WHERE Attachment.noteLocalId = Note.noteLocalId AND userLocalId = @UserLocalId AND noteId > -1 AND attId > -1 AND uploadFlag = -1 AND Note.trash = 0 AND Attachment.trash = 0 AND Attachment.syncState = 0 limit 1 ";

                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));

                DataTable dt = sqliteHelper.ExecSQLReturnTable(sql, param, null);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // Null means no attachment currently matches the filter.
                    return null;
                }
                DataRow row = dt.Rows[0];
                TNDataAttachment att = new TNDataAttachment();
                att.AttId = long.Parse(row["attId"].ToString().Trim());
                att.Digest = row["digest"].ToString().Trim();
                att.AttLocalId = long.Parse(row["attLocalId"].ToString().Trim());
                att.Path = row["path"].ToString().Trim();
                att.Revision = long.Parse(row["revision"].ToString().Trim());
                // TryParse leaves Size at 0 for an empty or non-numeric value, whereas the
                // long.Parse calls above throw FormatException on such values, and that exception
                // is not caught here.
                int.TryParse(row["size"].ToString().Trim(), out att.Size);
                return att;
            }
            catch (SQLiteException sqe)
            {
                throw new TNException("GetUpload_AttData失败!", sqe, "ImplementISyncAttachment", "Sync");
            }
        }

        /**
         * attopt == download search
         * @param userLocalId
         * @return
         * @throws TNException
         */
        public TNDataAttachment GetSync_Att_Data_By_Id(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                // The argument is matched against userLocalId. Requires a server id, uploadFlag 1
                // and serverUploadFlag 0, allows note trash values 0 and 2, and excludes trashed
                // attachments.
                string sql = " SELECT attLocalId, attId, digest, path, Attachment.revision, size, downloadSize FROM Attachment, Note WHERE Attachment.noteLocalId = Note.noteLocalId AND userLocalId = @UserLocalId AND attId > -1 AND uploadFlag = 1 AND serverUploadFlag = 0 AND Note.trash IN(0, 2) AND Attachment.trash = 0  limit 1";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));

                DataTable dt = sqliteHelper.ExecSQLReturnTable(sql, param, null);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }
                TNDataAttachment att = null;
                // LIMIT 1 returns at most one row, and the break reads only the first row either
                // way.
                foreach (DataRow row in dt.Rows)
                {
                    att = new TNDataAttachment();
                    att.AttId = long.Parse(row["attId"].ToString().Trim());
                    // Unlike in GetUpload_AttData, the digest is kept untrimmed here.
                    att.Digest = row["digest"].ToString();
                    att.Path = row["path"].ToString().Trim();
                    att.Revision = long.Parse(row["revision"].ToString().Trim());
                    att.AttLocalId = long.Parse(row["attLocalId"].ToString().Trim());
                    // DownloadSize and Size fall back to 0 when the column is empty or not
                    // numeric.
                    long.TryParse(row["downloadSize"].ToString().Trim(), out att.DownloadSize);
                    int.TryParse(row["size"].ToString().Trim(), out att.Size);
                    break;
                }
                return att;
            }
            catch (SQLiteException sqe)
            {
                throw new TNException(" GetSync_Att_Data_By_Id 失败!", sqe, "ImplementISyncAttachment", "Sync");
            }
        }

        /**
         * 设置Att参数
         * @param att
         * @return
         * @throws TNException
         */
        public void SetAttachmentParam(TNDataAttachment att)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Rows are matched by server attId, so every local attachment sharing that attId is
            // updated; the statement runs on its own, without a transaction.
            string sql = " UPDATE Attachment SET downloadSize = @DownloadSize, uploadFlag = @UploadFlag, serverUploadFlag = @ServerUploadFlag, revision = @Revision WHERE attId = @AttId ";
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@AttId", DbType.Int64, att.AttId));
            param.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int32, att.Revision));
            param.Add(sqliteHelper.GetSqliteParameter("@UploadFlag", DbType.Int32, att.UploadFlag));
            param.Add(sqliteHelper.GetSqliteParameter("@ServerUploadFlag", DbType.Int32, att.UploadFlag));
            param.Add(sqliteHelper.GetSqliteParameter("@DownloadSize", DbType.Int64, att.DownloadSize));

            try
            {
                sqliteHelper.ExecSQL(sql, param, null);
            }
            catch (SQLiteException sqe)
            {
                throw new TNException("FinishUploadAttachmentFile 失败!", sqe, "ImplementISyncAttachment", "Sync");
            }
        }

        /**
         * 设置附件不上传的标志
         * @param attLocalId
         * @return
         * @throws TNException
         */
        public void FileNotUpload(long attLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
        }

        /**
         * 根据attLocalId 获取附件
         * @param attLocalId
         * @return
         * @throws TNException
         */
        public TNDataAttachment GetAttachmentByAttLocalId(long attLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                // Only noteLocalId, digest, path, trash and attName are read; the other fields of
                // the returned object are not set here.
                string sql = " SELECT noteLocalId, digest, path, trash, attName FROM Attachment WHERE attLocalId = @AttLocalId ";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@AttLocalId", DbType.Int64, attLocalId));

                DataTable dt = sqliteHelper.ExecSQLReturnTable(sql, param, null);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // Null means no attachment has this local id.
                    return null;
                }
                TNDataAttachment att = null;
                att = new TNDataAttachment();
                // If several rows matched, only the first would be used.
                att.NoteLocalId = long.Parse(dt.Rows[0]["noteLocalId"].ToString().Trim());
                att.Digest = dt.Rows[0]["digest"].ToString();
                att.Path = dt.Rows[0]["path"].ToString().Trim();
                att.AttName = dt.Rows[0]["attName"].ToString().Trim();
                att.Trash = int.Parse(dt.Rows[0]["trash"].ToString().Trim());
                return att;
            }
            catch (SQLiteException sqe)
            {
                throw new TNException(" GetAttachmentByAttLocalId 失败!", sqe, "ImplementISyncAttachment", "Sync");
            }
        }
    }
}
