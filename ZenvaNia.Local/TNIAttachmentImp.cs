/*
 * Stores and reads note attachments in the local SQLite Attachment table for the IAttachment
 * interface. Each public method creates the shared TNDbTools helper if it is missing, binds named
 * parameters, runs one statement through it and wraps SQLiteException in TNException. Deletion and
 * trash changes are soft: rows stay in the table and only the trash and syncState columns change,
 * so a reader that filters on trash = 0 stops seeing them. Dates are written as DateTime ticks,
 * and EncapAttList turns each returned row back into a TNDataAttachment, so the column names used
 * here and in that mapper must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    /// <summary>
    /// 附件接口的实现
    /// 从SQLITE中获取附件信息
    /// </summary>
    public class TNIAttachmentImp : IAttachment
    {
        /// <summary>
        /// Created by whichever public method runs first, then reused by every later call on this
        /// instance.
        /// </summary>
        private TNDbTools sqliteHelper;

        /// <summary>
        /// 添加附件附件，附件信息
        /// </summary>
        /// <param name="att"></param>
        public void AddAttachment(TNDataAttachment att)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                // Sixteen columns are set, each matched by one named parameter below. attLocalId
                // is not listed, because it is taken from the last insert id once the row exists.
                string strSql = " INSERT INTO Attachment(attName, type, path, noteLocalId, size, syncState, createTime, lastAccess, attId, digest, trash, accessTimes, revision, uploadFlag, serverUploadFlag, downloadSize ) VALUES ( @AttName, @Type, @Path, @NoteLocalId, @Size, @SyncState, @CreateTime, @LastAccess, @AttId, @Digest, @Trash, @AccessTimes, @Revision, @UploadFlag, @ServerUploadFlag, @DownloadSize ) ";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@AttName", DbType.String, att.AttName));
                param.Add(sqliteHelper.GetSqliteParameter("@Type", DbType.Int32, att.Type));
                param.Add(sqliteHelper.GetSqliteParameter("@Path", DbType.String, att.Path));
                param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalID", DbType.Int32, att.NoteLocalId));
                param.Add(sqliteHelper.GetSqliteParameter("@Size", DbType.Int32, att.Size));
                param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, att.State));
                // Times are stored as raw DateTime.Ticks in Int64 columns. EncapAttList rebuilds
                // them with AddTicks, so the tick value round-trips exactly, but DateTimeKind is
                // not stored.
                param.Add(sqliteHelper.GetSqliteParameter("@CreateTime", DbType.Int64, att.CreateTime.Ticks));
                param.Add(sqliteHelper.GetSqliteParameter("@LastAccess", DbType.Int64, att.LastAccess.Ticks));
                param.Add(sqliteHelper.GetSqliteParameter("@AttID", DbType.Int64, att.AttId));
                param.Add(sqliteHelper.GetSqliteParameter("@Digest", DbType.String, att.Digest));
                param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, att.Trash));
                param.Add(sqliteHelper.GetSqliteParameter("@AccessTimes", DbType.Int32, att.AccessTimes));
                param.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, att.Revision));
                param.Add(sqliteHelper.GetSqliteParameter("@UploadFlag", DbType.Int32, att.UploadFlag));
                param.Add(sqliteHelper.GetSqliteParameter("@ServerUploadFlag", DbType.Int32, att.ServerUploadFlag));
                param.Add(sqliteHelper.GetSqliteParameter("@DownloadSize", DbType.Int64, att.DownloadSize));
                // The caller's object receives the new row's local id. DelAttachment,
                // UpdateAttachment and SetTrash later use that id to find the row.
                att.AttLocalId = sqliteHelper.ExecSQLReturnLastInserId(strSql, param,null);
            }
            catch (SQLiteException ex)
            {
                // Only SQLiteException is wrapped into TNException, with the inner exception kept;
                // any other exception passes through unchanged.
                throw new TNException("添加附件失败!", ex, "ImplementIAttachment", "Local");
            }
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="att"></param>
        public void DelAttachment(TNDataAttachment att)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                // Soft delete: the row stays, its trash flag is set and syncState marks it
                // changed, so GetAttListByNoteLocalId (which filters on trash = 0) no longer
                // returns it.
                string strSql = " UPDATE Attachment SET syncState = @SyncState, trash = @Trash  WHERE attLocalId = @AttLocalId ";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.STATE_CHANGED));
                param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, (int)EDataTrash.TES_TRUE));
                param.Add(sqliteHelper.GetSqliteParameter("@AttLocalId", DbType.Int64, att.AttLocalId));
                sqliteHelper.ExecSQL(strSql, param,null);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("删除一个附件失败", ex, "ImplementIAttachment", "Local");
            }
        }

        /// <summary>
        /// 根据附件ID 修改附件
        /// </summary>
        /// <param name="att"></param>
        public void UpdateAttachment(TNDataAttachment att)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                // Rewrites only the listed columns, found by attLocalId. attId, digest,
                // accessTimes, revision, uploadFlag, serverUploadFlag and downloadSize keep their
                // stored values.
                string strSql = " UPDATE Attachment SET attName = @AttName, type = @Type, path = @Path, trash = @Trash, noteLocalId = @NoteLocalId, size = @Size, syncState = @SyncState, createTime = @CreateTime, lastAccess = @LastAccess WHERE attLocalId = @AttLocalId  ";
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(sqliteHelper.GetSqliteParameter("@AttName", DbType.String, att.AttName));
                param.Add(sqliteHelper.GetSqliteParameter("@Type", DbType.Int32, att.Type));
                param.Add(sqliteHelper.GetSqliteParameter("@Path", DbType.String, att.Path));
                param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalID", DbType.Int32, att.NoteLocalId));
                param.Add(sqliteHelper.GetSqliteParameter("@Size", DbType.Int32, att.Size));
                param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, att.State));
                param.Add(sqliteHelper.GetSqliteParameter("@CreateTime", DbType.Int64, att.CreateTime.Ticks));
                param.Add(sqliteHelper.GetSqliteParameter("@LastAccess", DbType.Int64, att.LastAccess.Ticks));
                param.Add(sqliteHelper.GetSqliteParameter("@AttLocalId", DbType.Int32, att.AttLocalId));
                param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, att.Trash));
                sqliteHelper.ExecSQL(strSql, param,null);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("添加附件失败!", ex, "ImplementIAttachment", "Local");
            }
        }

        /// <summary>
        /// 根据笔记ID 条件查询附件信息
        /// </summary>
        /// <param name="noteLocalId">笔记ID</param>
        /// <returns>附件列表</returns>
        public List<TNDataAttachment> GetAttListByNoteLocalId(long noteLocalId)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                // Returns only the note's non-trashed attachments. An empty result gives null
                // rather than an empty list, so callers must check for null.
                string strSql = " SELECT * FROM Attachment WHERE noteLocalId = @NoteLocalId AND trash = 0 ";
                param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSql, param,null);
                if (dt == null || dt.Rows.Count == 0)
                    return null;
                return EncapAttList(dt);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("读取附件信息失败!", ex, "ImplementIAttachment", "Local");
            }
        }

        /// <summary>
        /// 根据MD5值查询附件对象
        /// </summary>
        /// <param name="strMd5">MD5值</param>
        /// <param name="userLocalId">用户本地ID</param>
        /// <returns></returns>
        public TNDataAttachment GetAttByMd5(string strMd5, long userLocalId)
        {
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            try
            {
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                // Matches on digest alone, whatever the trash value. When several attachments
                // share a digest, it takes the first row SQLite returns.
                string strSql = " SELECT * FROM Attachment WHERE digest = @Digest limit 1";
                param.Add(sqliteHelper.GetSqliteParameter("@Digest", DbType.String, strMd5));
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSql, param,null);
                if (dt == null || dt.Rows.Count == 0)
                    return null;
                // The row count was checked above, so index 0 is present whenever this line runs.
                return (EncapAttList(dt))[0];
            }
            catch (SQLiteException ex)
            {
                throw new TNException("$查询附件信息失败!", ex, "ImplementIAttachment", "Local");
            }
            catch (IndexOutOfRangeException ex)
            {
                throw new TNException("$查询附件信息失败!", ex, "ImplementIAttachment", "Local");
            }
        }

        /// <summary>
        /// 设置附件的有效性
        /// </summary>
        /// <param name="lsAttTrue">附件为有效的列表</param>
        /// <param name="lsAttFalse">附件为无效的列表</param>
        public void SetTrash(List<TNDataAttachment> lsAttTrue, List<TNDataAttachment> lsAttFalse)
        {
            // When both lists are null or empty there is nothing to do, so no transaction is
            // opened.
            if ((lsAttTrue == null || lsAttTrue.Count == 0) && (lsAttFalse == null || lsAttFalse.Count == 0))
                return;
            if (sqliteHelper == null)
                sqliteHelper = new TNDbTools();
            // Both updates share one transaction. A SQLiteException rolls back whichever update
            // already ran and is rethrown, so Commit is reached only when both succeed.
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    string strSql = "";
                    if (lsAttTrue != null && lsAttTrue.Count > 0)
                    {
                        // The ids are written into the SQL text by GetWhereIn, so no parameters
                        // are passed. Restored rows get trash = 0 and syncState = 1.
                        strSql = string.Format(" UPDATE Attachment SET  trash = 0, syncState = 1 WHERE {0} ", GetWhereIn(lsAttTrue));
                        sqliteHelper.ExecSQL(strSql, null, tran);
                    }
                    if (lsAttFalse != null && lsAttFalse.Count > 0)
                    {
                        // Because this update runs second, an id that appears in both lists ends
                        // up with trash = 1.
                        strSql = string.Format(" UPDATE Attachment SET  trash = 1, syncState = 1 WHERE {0} ", GetWhereIn(lsAttFalse));
                        sqliteHelper.ExecSQL(strSql, null, tran);
                    }
                }
                catch (SQLiteException ex)
                {
                    tran.RollBack();
                    throw new TNException("SetTrash() Error", ex, "TNIAttachmentImp", "Local");
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 获取附件集合的 WhereIn Sql语句
        /// </summary>
        /// <param name="lsAtt"></param>
        /// <returns></returns>
        private string GetWhereIn(List<TNDataAttachment> lsAtt)
        {
            // Returns an empty string for an empty list. SetTrash never calls it that way, since
            // it checks Count first.
            if (lsAtt.Count == 0)
                return "";
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" attLocalId IN ( ");
            foreach (TNDataAttachment att in lsAtt)
            {
                sb.AppendFormat("{0} ,", att.AttLocalId);
            }
            // Drops the trailing comma. For ids 5 and 9 the result is " attLocalId IN ( 5 ,9  ) ".
            sb = sb.Remove(sb.Length - 1, 1);
            sb.Append(" ) ");
            return sb.ToString();
        }

        /// <summary>
        /// 将查询到的封装成附件集合
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<TNDataAttachment> EncapAttList(DataTable dt)
        {
            List<TNDataAttachment> lsAtt = new List<TNDataAttachment>();
            // Each column is read through ToString, trimmed and parsed. A DBNull reads as an empty
            // string, on which int.Parse and long.Parse throw FormatException, so every parsed
            // column must hold a value.
            foreach (DataRow dr in dt.Rows)
            {
                TNDataAttachment att = new TNDataAttachment();
                att.AttId = int.Parse(dr["attID"].ToString().Trim());
                att.AttLocalId = int.Parse(dr["attLocalID"].ToString().Trim());
                att.AttName = dr["attName"].ToString().Trim();
                // new DateTime() is tick 0, so adding the stored ticks restores the value that
                // AddAttachment wrote.
                att.CreateTime = new DateTime().AddTicks(long.Parse(dr["createTime"].ToString().Trim()));
                att.LastAccess = new DateTime().AddTicks(long.Parse(dr["lastAccess"].ToString().Trim()));
                att.NoteLocalId = int.Parse(dr["noteLocalID"].ToString().Trim());
                att.Path = dr["path"].ToString().Trim();
                att.Size = int.Parse(dr["size"].ToString().Trim());
                att.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
                att.Type = (EAttExtension)int.Parse(dr["type"].ToString().Trim());
                att.AccessTimes = int.Parse(dr["accessTimes"].ToString().Trim());
                att.Revision = long.Parse(dr["revision"].ToString().Trim());
                att.Trash = int.Parse(dr["trash"].ToString().Trim());
                att.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
                att.UploadFlag = int.Parse(dr["uploadFlag"].ToString().Trim());
                att.Digest = dr["digest"].ToString().Trim();
                // TryParse leaves DownloadSize at 0 when the column is empty or not a number. The
                // other numeric columns throw instead.
                long.TryParse(dr["downloadSize"].ToString().Trim(), out att.DownloadSize);
                lsAtt.Add(att);
            }
            return lsAtt;
        }
    }
}
