/*
 * Keeps the local SQLite note store in step with a server sync protocol. It reads the notes, tags
 * and attachments that still have to be sent, and it writes back what the server returns. Each
 * public method creates the shared TNDbTools helper on first use, builds a parameter list, runs
 * SQL and wraps any SQLiteException in TNException. Writes with several statements run inside a
 * TNTrans, which is rolled back on a SQLiteException and otherwise committed after the try block.
 * A server id of -1 marks a row the server does not know yet, and revision values flow from the
 * server into the Note, NoteTag and Attachment rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using ZenvaNia.DbBase;
using ZenvaNia.Common.Entity;
using ZenvaNia.Db;
using System.Data.SQLite;

namespace ZenvaNia.Sync
{
    /// <summary>
    /// 同步的Note接口的实现类
    /// </summary>
    public class TNISyncNoteImp : ISyncNote
    {

        #region ---------------- Private Vars ----------------
        /// <summary>
        /// Shared database helper, created by the null check at the start of each public method.
        /// GetNoteTagParam and EncapNote use it without that check, so they are only reached from
        /// methods that have already set it.
        /// </summary>
        private TNDbTools sqliteHelper;
        #endregion

        #region UPDATE_NOTE
        /// <summary>
        /// 重置Note的SyncState, noteId和revision ( 进行完UPDATE_NOTE命令后，在进行下一个同步命令前的必要操作。  ) 
        /// </summary>
        /// <param name="noteLocalId"></param>
        public void ResetNote(long noteLocalId)
        {
            // Marks a note for a fresh update. It writes syncState Update and -1 into the noteId
            // and revision of the Note row, into the revision of its NoteTag rows, and into attId,
            // both upload flags and revision of its Attachment rows. A noteId of -1 matches the
            // noteId = -1 filter that GetAddNoteData uses to find notes not yet added.
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // The transaction is committed only when the try block completes. A SQLiteException
            // rolls it back and is rethrown as TNException, so the commit is skipped.
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    StringBuilder sql = new StringBuilder();
                    string temp = @" UPDATE Note SET syncState = @SyncState, noteId = @NoteNewId, revision = @Revision  WHERE noteLocalId = @NoteLocalId; ";
                    sql.Append(temp);
                    temp = @" UPDATE NoteTag SET syncState = @SyncState, revision = @Revision WHERE noteLocalId = @NoteLocalId; ";
                    sql.Append(temp);
                    temp = @" UPDATE Attachment SET attId = @AttId, serverUploadFlag = @ServerUploadFlag, uploadFlag = @UploadFlag, syncState = @SyncState, revision = @Revision WHERE noteLocalId = @NoteLocalId; ";
                    sql.Append(temp);

                    List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                    paramList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Update));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@NoteNewId", DbType.Int64, -1));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, -1));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@UploadFlag", DbType.Int32, -1));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@ServerUploadFlag", DbType.Int32, -1));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@AttId", DbType.Int64, -1));

                    // All three statements go to one ExecSQL call under tran and share one
                    // parameter list, so every placeholder they name must be in it. Example:
                    // noteLocalId 8 gets revision -1 on its note, link and attachment rows in a
                    // single step.
                    sqliteHelper.ExecSQL(sql.ToString(), paramList, tran);
                }
                catch (SQLiteException e)
                {
                    tran.RollBack();
                    throw new TNException("ResetNote 失败！", e, "ImplementISyncNote", "Sync");
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// Picks one note of the user whose sync state is Update and which, like its category,
        /// already has a server id (noteId and catId above -1). The join drops notes whose category
        /// row is missing. Returns null when nothing matches; otherwise only the ids, revision,
        /// title and digest are filled. noteId and noteLocalId are read with int.Parse, so their
        /// values must fit in Int32.
        /// </summary>
        public TNDataNote GetUpdate_Note_PrepareData(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string strSql = @" SELECT noteLocalId, Note.revision, noteId, title, contentDigest FROM Note, Category WHERE Category.catLocalId = Note.catLocalId AND Note.userLocalId = @UserLocalId AND Note.syncState = @SyncState AND  Category.catId > -1 AND  noteId > -1 limit 1";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            paramList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Update));
            try
            {
                DataTable dtNote = sqliteHelper.ExecSQLReturnTable(strSql, paramList, null);
                if (dtNote == null || dtNote.Rows.Count == 0)
                {
                    return null;
                }
                TNDataNote note = null;
                // The query has limit 1 and the loop breaks after the first row, so at most one
                // note is built.
                foreach (DataRow dr in dtNote.Rows)
                {
                    note = new TNDataNote();
                    note.NoteId = int.Parse(dr["noteId"].ToString().Trim());
                    note.Revision = long.Parse(dr["revision"].ToString().Trim());
                    note.ContentDigest = dr["contentDigest"].ToString().Trim();
                    note.NoteLocalId = int.Parse(dr["noteLocalId"].ToString().Trim());
                    note.Title = dr["title"].ToString().Trim();
                    break;
                }
                return note;
            }
            catch (SQLiteException e)
            {
                throw new TNException("同步-读取笔记信息失败", e, "ImplementISyncNote", "Sync");
            }
        }


        /// <summary>
        /// 主要是用在注释中，当笔记 noteId ！＝－1 ，但是 trash ＝3 ，在这里查找
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <returns></returns>
        public TNDataNote GetUpdate_Comments_Note_PrepareDate(long userLocalId) 
        {
            // Uses the same selection and mapping as GetUpdate_Note_PrepareData, but with no
            // category join and with the filters written as literals: syncState 1, trash 3 and an
            // existing server id. Notes in any category, or whose category row is absent, can
            // therefore be returned here.
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string strSql = @" SELECT noteLocalId, Note.revision, noteId, title, contentDigest FROM Note WHERE Note.userLocalId = @UserLocalId AND syncState = 1 AND trash = 3 AND  noteId > -1 limit 1";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            try
            {
                DataTable dtNote = sqliteHelper.ExecSQLReturnTable(strSql, paramList, null);
                if (dtNote == null || dtNote.Rows.Count == 0)
                {
                    return null;
                }
                TNDataNote note = null;
                foreach (DataRow dr in dtNote.Rows)
                {
                    note = new TNDataNote();
                    note.NoteId = int.Parse(dr["noteId"].ToString().Trim());
                    note.Revision = long.Parse(dr["revision"].ToString().Trim());
                    note.ContentDigest = dr["contentDigest"].ToString().Trim();
                    note.NoteLocalId = int.Parse(dr["noteLocalId"].ToString().Trim());
                    note.Title = dr["title"].ToString().Trim();
                    break;
                }
                return note;
            }
            catch (SQLiteException e)
            {
                throw new TNException("同步-读取笔记信息失败", e, "ImplementISyncNote", "Sync");
            }
        }


        /// <summary>
        /// Looks up a note by server id with SELECT * and maps the first row through EncapNote.
        /// EncapNote reads columns by name, so the Note table must keep those names. Returns null
        /// when no row matches.
        /// </summary>
        public TNDataNote GetUpdate_NoteData(long noteId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string strSql = @" SELECT * FROM Note WHERE noteId = @NoteId ";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteId", DbType.Int64, noteId));
            try
            {
                DataTable dtNote = sqliteHelper.ExecSQLReturnTable(strSql, paramList, null);
                if (dtNote == null || dtNote.Rows.Count == 0)
                {
                    return null;
                }
                return EncapNote(dtNote.Rows[0]);
            }
            catch (SQLiteException e)
            {
                throw new TNException("GetUpdate_NoteData 失败！", e, "ImplementISyncNote", "Sync");
            }
        }


        /// <summary>
        /// Closes an update by storing the server's revision and setting syncState to Nothing. The
        /// noteId &gt; -1 filter leaves a note without a server id untouched, and no error is
        /// raised.
        /// </summary>
        public void FinishUpdate_Note(long noteLocalId, long revision)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string temp = @" UPDATE Note SET revision = @Revision, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND noteId > -1 ";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
            paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, revision));
            paramList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Nothing));
            try
            {
                sqliteHelper.ExecSQL(temp, paramList, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("FinishUpdate_Note_Att失败!", e, "ImplementISyncAttachment", "Sync");
            }
        }


        /// <summary>
        /// Collects every attachment of the user with syncState 1 whose attachment and note both
        /// have server ids (attId and noteId above -1), grouped by note. Returns null when nothing
        /// matches; otherwise it returns one TNDataNote per noteLocalId holding only NoteId,
        /// NoteLocalId and its NoteAttList. The second catch also wraps non-SQLite errors, such as
        /// a parse failure on a column, in TNException.
        /// </summary>
        public List<TNDataNote> GetUpdate_Note_AttData(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string sqlText = @" SELECT Note.noteLocalId, noteId, attId, attName, type, size, Attachment.createTime, Attachment.lastAccess, Attachment.accessTimes, digest, Attachment.revision, Attachment.trash FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND Note.userLocalId = @UserLocalId AND Attachment.syncState = 1 AND attId > -1 AND noteId > -1  ";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            try
            {
                DataTable dtNoteAtt = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, null);
                // 以 NOTE 为 key ，组装 NOTE -- LIST-ATTACHMENT 的对象关系
                Dictionary<long, TNDataNote> dictNoteId = new Dictionary<long, TNDataNote>();
                // The empty check comes after the dictionary is made, and the method returns null
                // rather than an empty list when there are no rows.
                if (dtNoteAtt == null || dtNoteAtt.Rows.Count == 0)
                {
                    return null;
                }
                {
                    long noteId = -1;
                    long noteLocalId = -1;
                    TNDataAttachment attachment = null;
                    TNDataNote belongNote = null;
                    foreach (DataRow dr in dtNoteAtt.Rows)
                    {
                        noteId = long.Parse(dr["noteId"].ToString().Trim());
                        noteLocalId = long.Parse(dr["noteLocalId"].ToString().Trim());
                        attachment = new TNDataAttachment();
                        attachment.AttId = long.Parse(dr["attId"].ToString().Trim());
                        attachment.AttName = dr["attName"].ToString().Trim();
                        attachment.Type = (EAttExtension)int.Parse(dr["type"].ToString().Trim());
                        attachment.Size = int.Parse(dr["size"].ToString().Trim());
                        // Times are stored as tick counts, and adding them to a default DateTime
                        // rebuilds the value. A stored 0 becomes DateTime.MinValue.
                        attachment.CreateTime = new DateTime().AddTicks(long.Parse(dr["createTime"].ToString().Trim()));
                        attachment.LastAccess = new DateTime().AddTicks(long.Parse(dr["lastAccess"].ToString().Trim()));
                        attachment.AccessTimes = int.Parse(dr["accessTimes"].ToString().Trim());
                        attachment.Digest = dr["digest"].ToString().Trim();
                        attachment.Revision = long.Parse(dr["revision"].ToString().Trim());
                        attachment.Trash = int.Parse(dr["trash"].ToString().Trim());

                        // Rows of the same note share one TNDataNote. Example: rows for
                        // attachments 11 and 12 of noteLocalId 5 give one note 5 whose NoteAttList
                        // holds both, in row order.
                        if (dictNoteId.ContainsKey(noteLocalId))
                        {
                            dictNoteId[noteLocalId].NoteAttList.Add(attachment);
                        }
                        else
                        {
                            belongNote = new TNDataNote();
                            belongNote.NoteId = noteId;
                            belongNote.NoteLocalId = noteLocalId;
                            belongNote.NoteAttList.Add(attachment);
                            dictNoteId.Add(noteLocalId, belongNote);
                        }
                    }
                    List<TNDataNote> returnList = new List<TNDataNote>();
                    {
                        // Copying the dictionary values into an array gives one list entry per
                        // distinct note.
                        TNDataNote[] values = new TNDataNote[dictNoteId.Values.Count];
                        dictNoteId.Values.CopyTo(values, 0);
                        returnList.AddRange(values);

                        return returnList;
                    }
                }
            }
            catch (SQLiteException e)
            {
                throw new TNException("GetUpdate_Note_AttData失败！", e, "ImplementISync", "Sync");
            }
            catch (Exception e)
            {
                throw new TNException("GetUpdate_Note_AttData失败！", e, "ImplementISync", "Sync");
            }
        }


        /// <summary>
        /// Groups rows like GetUpdate_Note_AttData, but for NoteTag links with syncState 1 whose
        /// tag and note both have server ids. Each TNDataTag carries the server tagId and the
        /// link's own revision and trash. Returns null when no link matches.
        /// </summary>
        public List<TNDataNote> GetUpdate_Note_TagData(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string sqlText = @" SELECT Note.noteLocalId, noteId, tagId, NoteTag.revision, NoteTag.trash FROM Note, Tag, NoteTag  WHERE Note.noteLocalId = NoteTag.noteLocalId AND NoteTag.tagLocalId = Tag.tagLocalId AND Note.userLocalId = @UserLocalId AND NoteTag.syncState = 1 AND tagId > -1 AND noteId > -1 ";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            try
            {
                DataTable dtNoteTag = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, null);
                if (dtNoteTag == null || dtNoteTag.Rows.Count == 0)
                {
                    return null;
                }
                Dictionary<long, TNDataNote> dictNote = new Dictionary<long, TNDataNote>();
                long noteId = -1;
                long noteLocalId = -1;
                TNDataTag tag = null;
                TNDataNote belongNote = null;
                foreach (DataRow dr in dtNoteTag.Rows)
                {
                    noteId = long.Parse(dr["noteId"].ToString().Trim());
                    noteLocalId = long.Parse(dr["noteLocalId"].ToString().Trim());

                    tag = new TNDataTag();
                    tag.TagId = long.Parse(dr["tagId"].ToString().Trim());
                    tag.Revision = long.Parse(dr["revision"].ToString().Trim());
                    tag.Trash = int.Parse(dr["trash"].ToString().Trim());

                    // Example: links to tags 3 and 9 on noteLocalId 5 give one note 5 whose
                    // NoteTagList holds two tags.
                    if (dictNote.ContainsKey(noteLocalId))
                    {
                        dictNote[noteLocalId].NoteTagList.Add(tag);
                    }
                    else
                    {
                        belongNote = new TNDataNote();
                        belongNote.NoteId = noteId;
                        belongNote.NoteLocalId = noteLocalId;
                        belongNote.NoteTagList.Add(tag);
                        dictNote.Add(noteLocalId, belongNote);
                    }
                }
                {
                    List<TNDataNote> returnList = new List<TNDataNote>();
                    {
                        TNDataNote[] values = new TNDataNote[dictNote.Values.Count];
                        dictNote.Values.CopyTo(values, 0);
                        returnList.AddRange(values);
                        return returnList;
                    }
                }
            }
            catch (SQLiteException e)
            {
                throw new TNException("GetUpdate_Note_TagData失败!", e, "ImplementISync", "Sync");
            }
            catch (Exception e)
            {
                throw new TNException("GetUpdate_Note_TagData失败！", e, "ImplementISync", "Sync");
            }
        }

        #endregion

        /// <summary>
        /// Writes the server id, revision and sync state from the note object onto the row with the
        /// note's NoteLocalId.
        /// </summary>
        public void SetNoteId(TNDataNote note)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string strSql = @" UPDATE Note SET noteId = @NoteId, revision = @Revision, syncState = @SyncState WHERE noteLocalId = @NoteLocalId ";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteId", DbType.Int32, note.NoteId));
            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int32, note.NoteLocalId));
            paramList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)note.State));
            paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, note.Revision));
            try
            {
                sqliteHelper.ExecSQL(strSql, paramList, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("设置Note的Id和Revision失败", e, "ImplementISyncNote", "Sync");
            }
        }
        /// <summary>
        /// Stores only the server id for a local note and leaves its revision and sync state as
        /// they are.
        /// </summary>
        public void SetNoteId(long noteId, long noteLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string strSql = @" UPDATE Note SET noteId = @NoteId WHERE noteLocalId = @NoteLocalId ";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteId", DbType.Int64, noteId));
            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
            try
            {
                sqliteHelper.ExecSQL(strSql, paramList, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("设置Note的Id值失败", e, "ImplementISyncNote", "Sync");
            }
        }


        #region ADD_NOTE_DATA
        /// <summary>
        /// Lists the user's notes not yet on the server (noteId -1, trash 0, 2 or 3, syncState 1).
        /// Each noteLocalId maps to a small dictionary with the keys "noteId" and "num". "num"
        /// counts that note's attachments that are also waiting to be sent (attId -1, trash 0,
        /// syncState 1). Example: notes 4 and 7 are pending and note 7 has two such attachments,
        /// giving {4: {noteId: -1, num: 0}, 7: {noteId: -1, num: 2}}.
        /// </summary>
        public Dictionary<long, Dictionary<string, long>> GetAddNoteData(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                string strSql = @" SELECT noteLocalId, noteId FROM Note WHERE userLocalId = @UserLocalId AND noteId = -1 AND trash IN(0, 2, 3) AND syncState = 1  ORDER BY noteLocalId ";
                List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                paramList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
                DataTable dtNote = sqliteHelper.ExecSQLReturnTable(strSql, paramList, null);// 待添加的笔记
                // When no note is pending, the attachment query is never run and null is returned.
                if (dtNote == null || dtNote.Rows.Count == 0)
                {
                    return null;
                }

                // Reuses paramList, whose single @UserLocalId parameter also fits this statement.
                // The note filters repeat those of the first query, so only pending notes are
                // counted.
                strSql = @" SELECT Note.noteLocalId AS id, COUNT(attId) AS num FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND userLocalId = @UserLocalId AND noteId = -1 AND Note.trash IN(0, 2, 3) AND Note.syncState = 1 AND Attachment.attId = -1 AND Attachment.trash = 0 AND Attachment.syncState = 1 GROUP BY Note.noteLocalId ORDER BY Note.noteLocalId ";// 附件 ;
                DataTable dtNoteAtt = sqliteHelper.ExecSQLReturnTable(strSql, paramList, null);// 有附件的笔记

                Dictionary<long, Dictionary<string, long>> dictNote = new Dictionary<long, Dictionary<string, long>>();
                {
                    long noteLocalId = 0L;
                    long noteId = 0L;
                    long num = 0L;
                    Dictionary<string, long> dictTemp = null;
                    foreach (DataRow dr in dtNote.Rows)
                    {
                        noteLocalId = int.Parse(dr["noteLocalId"].ToString().Trim());
                        // The key check keeps Dictionary.Add from throwing on a repeated
                        // noteLocalId.
                        if (!dictNote.ContainsKey(noteLocalId))
                        {
                            dictTemp = new Dictionary<string, long>();
                            noteId = int.Parse(dr["noteId"].ToString().Trim());
                            dictTemp.Add("noteId", noteId);
                            dictNote.Add(noteLocalId, dictTemp);
                        }
                    }
                    // With no attachment counts, every note gets num 0 and the method returns
                    // early. The blank-first-cell test treats an empty aggregate row the same as
                    // no rows.
                    if (dtNoteAtt == null || dtNoteAtt.Rows.Count == 0 || ( dtNoteAtt.Rows[0][0].ToString().Trim() ) == "")
                    {
                        // Only the inner dictionaries change here, so enumerating the outer Keys
                        // stays valid.
                        foreach (long dr in dictNote.Keys )
                        {
                            int dr1 = (int)dr;
                            dictTemp = dictNote[dr1];
                            dictTemp.Add("num", 0);// 无附件的笔记
                        }
                        return dictNote;
                    }
                    {
                        foreach (DataRow dr in dtNoteAtt.Rows)
                        {
                            noteLocalId = long.Parse(dr["id"].ToString().Trim());
                            num = int.Parse(dr["num"].ToString().Trim());
                            if (dictNote.ContainsKey(noteLocalId))
                            {// 有附件的笔记加入
                                // A counted note gets its attachment total beside its "noteId"
                                // entry.
                                dictNote[noteLocalId].Add("num", num);
                            }
                            else
                            {// 无附件的笔记加入
                                dictNote[noteLocalId].Add("num", 0);
                            }
                        }

                        // Notes the attachment query did not list still hold only "noteId" (Count
                        // 1), so they get num 0 here. After this loop every entry has both keys.
                        foreach (long noteLocoldId in dictNote.Keys)
                        {
                            if (dictNote[noteLocoldId].Count == 1)
                            {
                                dictNote[noteLocoldId].Add("num", 0);
                            }
                        }
                        return dictNote;
                    }
                }
            }
            catch (SQLiteException e)
            {
                throw new TNException("读取ADD_NOTE数据失败!", e, "ImplementISyncNote", "Sync");
            }
        }
        #endregion


        /// <summary>
        /// Returns the lowest positive revision among the user's notes and the tag links and
        /// attachments of those notes. Example: note minimum 5, attachment minimum 3 and no tag
        /// rows give 3.
        /// </summary>
        public long GetMinRevision(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    string sqlText = " SELECT MIN(revision) FROM Note WHERE userLocalId = @UserLocalId AND revision > 0 ";
                    List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                    paramList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
                    // Returns 0 at once when the note query yields null, without looking at tags
                    // or attachments.
                    object obj = sqliteHelper.ExecSQLReturnObject(sqlText, paramList, tran);
                    if (obj == null)
                    {
                        return 0;
                    }

                    sqlText = " SELECT MIN(Attachment.revision) FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND userLocalId = @UserLocalId AND Attachment.revision > 0 ";
                    object objAtt = sqliteHelper.ExecSQLReturnObject(sqlText, paramList, tran);
                    sqlText = " SELECT MIN(NoteTag.revision) FROM Note, NoteTag WHERE Note.noteLocalId = NoteTag.noteLocalId AND userLocalId = @UserLocalId AND NoteTag.revision > 0 ";
                    object objTag = sqliteHelper.ExecSQLReturnObject(sqlText, paramList, tran);

                    // Starts at long.MaxValue so that any accepted value replaces it. If no value
                    // is accepted, the method returns long.MaxValue.
                    long minRevision = long.MaxValue;
                    long tempRe = 0;
                    if ( obj != null)
                    {
                        // long.TryParse leaves tempRe at 0 when the text does not parse, as with
                        // an empty aggregate result. For the note value that 0 passes the > -1
                        // test and becomes the minimum, while attachment and tag values must be
                        // above 0 to count.
                        long.TryParse(obj.ToString(), out tempRe);
                        if (tempRe > -1 && tempRe < minRevision)
                        {
                            minRevision = tempRe;
                        }
                    }
                    if (objAtt != null)
                    {
                        long.TryParse(objAtt.ToString(), out tempRe);
                        if (tempRe > 0 && tempRe < minRevision)
                        {
                            minRevision = tempRe;
                        }
                    }
                    if (objTag != null)
                    {
                        long.TryParse(objTag.ToString(), out tempRe);
                        if (tempRe > 0 && tempRe < minRevision)
                        {
                            minRevision = tempRe;
                        }
                    }
                    return minRevision;
                }
                catch (SQLiteException e)
                {
                    throw new TNException("获取Note表最小Revision值失败!", e, "ImplementISyncNote", "Sync");
                }
            }
        }


        #region SYNC_NOTE_BY_ID
        /// <summary>
        /// Reads a note by server id and returns it with Revision replaced by the smallest positive
        /// revision among the note itself and its attachments and tag links. Returns null when no
        /// row matches. Example: note revision 10, attachment minimum 7 and tag minimum 12 give
        /// Revision 7. NoteLocalId, ContentDigest and State come straight from the row.
        /// </summary>
        public TNDataNote GetSyncNoteByID(long noteId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    string sqlText = " SELECT noteId, noteLocalId, revision, contentDigest, syncState FROM Note WHERE noteId = @NoteId ";
                    List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                    paramList.Add(sqliteHelper.GetSqliteParameter("@NoteId", DbType.Int64, noteId));
                    DataTable dtNote = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, tran);
                    if (dtNote == null || dtNote.Rows.Count == 0)
                    {
                        return null;
                    }
                    TNDataNote note = null;
                    foreach (DataRow dr in dtNote.Rows)
                    {
                        note = new TNDataNote();
                        note.NoteId = noteId;
                        note.Revision = long.Parse(dr["revision"].ToString().Trim());
                        note.ContentDigest = dr["contentDigest"].ToString().Trim();
                        note.NoteLocalId = long.Parse(dr["noteLocalId"].ToString().Trim());
                        note.NoteId = long.Parse(dr["noteId"].ToString().Trim());
                        // The column was selected as syncState. DataRow lookup by column name
                        // falls back to a match that ignores case, so "SyncState" finds it.
                        note.State = (ESyncState)int.Parse(dr["SyncState"].ToString().Trim());
                        break;
                    }
                    // paramList holds @NoteId, which both MIN queries also use.
                    sqlText = " SELECT MIN(Attachment.revision) FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND Note.noteId = @NoteId AND Attachment.revision > 0 ";
                    DataTable dtNoteAtt = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, tran);
                    sqlText = " SELECT MIN(NoteTag.revision) FROM Note, NoteTag WHERE Note.noteLocalId = NoteTag.noteLocalId AND Note.noteId = @NoteId AND NoteTag.revision > 0 ";
                    DataTable dtNoteTag = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, tran);

                    long minRevision = long.MaxValue;
                    {
                        long temp = 0;
                        noteId = note.NoteId;
                        // The note's own revision is the starting point, so an attachment or tag
                        // minimum wins only when it is positive and smaller. An empty or
                        // unparsable MIN cell leaves temp at 0, and that value is skipped.
                        minRevision = note.Revision;
                        if (dtNoteAtt != null && dtNoteAtt.Rows.Count > 0)
                        {
                            long.TryParse(dtNoteAtt.Rows[0][0].ToString(), out temp);
                            if (temp > 0 && temp < minRevision)
                            {
                                minRevision = temp;
                            }
                        }
                        if (dtNoteTag != null && dtNoteTag.Rows.Count > 0)
                        {
                            long.TryParse(dtNoteTag.Rows[0][0].ToString(), out temp);
                            if (temp > 0 && temp < minRevision)
                            {
                                minRevision = temp;
                            }
                        }
                        note.Revision = minRevision;

                        return note;
                    }
                }
                catch (SQLiteException e)
                {
                    throw new TNException("获取SYNC_NOTE_BY_ID命令所需要的数据失败!", e, "ImplementISyncNote", "Sync");
                }
            }
        }
        /// <summary>
        /// Hands the whole note to the INote implementation from TNFactory. This class runs no SQL
        /// and opens no transaction for it.
        /// </summary>
        public void Sync_AddNote(TNDataNote note)
        {
            INote lNote = new TNFactory().GetINote();
            lNote.AddNote(note);
        }
        /// <summary>
        /// Applies a note the server sent back for SYNC_NOTE_BY_ID to the local rows in one
        /// transaction. It writes the note row (in full, or only its sync state), its tag links and
        /// its attachments, then aligns the revisions of its settled link and attachment rows. The
        /// note must carry the NoteLocalId of the local row. Category, tags and attachments are
        /// matched by their server ids.
        /// </summary>
        public void Sync_Note_By_Id(TNDataNote note, ref bool isRedo)
        {
            // A null note, or one the server marks as Recycle, leaves local data untouched, and no
            // transaction is opened.
            if (note == null || note.Trash == (int)ETNTrash.Recycle )
            {// SYNC_NOTE_BY_ID 回送的数据有不更新的时候
                return ;
            }
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    string sqlText = "";
                    DataTable dtTemp = null;
                    List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                    // With category data, the note row is overwritten from the server copy.
                    // Without it, only syncState and revision change.
                    if (note.BelongCat != null)
                    {// note.BelongCat 信息没有的话，只更改笔记的syncState值即可
                        sqlText = " SELECT catLocalId, trash FROM Category WHERE catId = @CatId ";
                        paramList.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int64, note.BelongCat.CatId));
                        dtTemp = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, tran);
                        if (dtTemp == null || dtTemp.Rows.Count == 0)
                        {// 本地不应缺少该分类
                            // A server category unknown locally stops the whole update with
                            // TNException.
                            throw new TNException("Sync_Note_By_Id 分类丢失", null, "ImplementISyncNote", "Sync");
                        }
                        // A note that is not in the trash brings its trashed local category back
                        // out of the trash.
                        if (note.Trash != (int)ETNTrash.Trash && int.Parse(dtTemp.Rows[0]["trash"].ToString().Trim()) == (int)ETNTrash.Trash)
                        {
                            sqlText = " UPDATE Category SET trash = 0 WHERE catId = @CatId "; // 本地数据改变
                            sqliteHelper.ExecSQL(sqlText, paramList, tran);
                            // Clearing here drops @CatId, which the note UPDATE below does not
                            // use.
                            paramList.Clear();// 条件得重新修改
                        }
                        long catLocalId = -1;
                        long.TryParse(dtTemp.Rows[0]["catLocalId"].ToString(), out catLocalId);
                        // The local category id found by the lookup is what the catLocalId column
                        // receives.
                        note.BelongCat.CatLocalId = catLocalId;

                        StringBuilder strSqlText = new StringBuilder( );
                        strSqlText.Append(" UPDATE NOTE SET trash = @Trash, catLocalId = @CatLocalId, client = @Client, source = @Source , createTime = @CreateTime, lastAccess = @LastAccess, lastUpdate = @LastUpdate , accessTimes = @AccessTimes, syncState = @SyncState, revision = @Revision ");
                        // A null Title or Content leaves that column as it is locally. Content and
                        // ContentDigest are always written together.
                        if (note.Title != null)
                        {
                            strSqlText.Append(", title = @Title ");
                            paramList.Add(sqliteHelper.GetSqliteParameter("@Title", DbType.String, note.Title));
                        }
                        if ( note.Content != null )
                        {
                            strSqlText.Append(", content = @Content, contentDigest = @ContentDigest ");
                            paramList.Add(sqliteHelper.GetSqliteParameter("@Content", DbType.String, note.Content));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@ContentDigest", DbType.String, note.ContentDigest));
                        }
                        strSqlText.Append(" WHERE noteLocalId = @NoteLocalId ");
                        paramList.Add(sqliteHelper.GetSqliteParameter("@Client", DbType.String, note.Client));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@Source", DbType.String, note.Source));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@CreateTime", DbType.Int64, note.CreateTime.Ticks));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@LastAccess", DbType.Int64, note.LastAccess.Ticks));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@LastUpdate", DbType.Int64, note.LastUpdate.Ticks));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, note.Trash));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@AccessTimes", DbType.Int32, note.AccessTimes));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@NoteId", DbType.Int64, note.NoteId));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, note.BelongCat.CatLocalId));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, note.Revision));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, note.NoteLocalId));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Nothing));
                        // Example: a note with Title set and Content null gets its title and the
                        // fixed columns written, but keeps its local content and contentDigest.
                        sqliteHelper.ExecSQL(strSqlText.ToString(), paramList, tran ) ;// 更改NOTE本地数据
                        paramList.Clear();// 条件得重新修改
                    }
                    else
                    {
                        paramList.Clear();// 条件得重新修改
                        sqlText = " UPDATE Note SET syncState = @SyncState, revision = @Revision WHERE noteLocalId = @NoteLocalId ";
                        paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, note.Revision));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, note.NoteLocalId));
                        paramList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Nothing));
                        sqliteHelper.ExecSQL(sqlText, paramList, tran);
                        paramList.Clear();
                    }
                    // Each server tag is matched to an existing NoteTag link through the note's
                    // and the tag's server ids. A missing link is inserted, and an existing one is
                    // updated with the server's trash, revision and state.
                    if (note.NoteTagList != null && note.NoteTagList.Count != 0)
                    {
                        TNDataNoteTag noteTag = null;
                        long noteLocalId = note.NoteLocalId;
                        long tagLocalId = -1;
                        int trash = 0;
                        foreach (TNDataTag tag in note.NoteTagList)
                        {
                            sqlText = " SELECT Tag.trash, NoteTag.noteLocalId, NoteTag.tagLocalId FROM Note, Tag, NoteTag WHERE Note.noteLocalId = NoteTag.noteLocalId AND Tag.tagLocalId = NoteTag.tagLocalId AND Note.noteId = @NoteId AND Tag.tagId = @TagId  ";
                            paramList.Clear();
                            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteId", DbType.Int64, note.NoteId));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@TagId", DbType.Int64, tag.TagId));
                            dtTemp = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, tran);
                            if (dtTemp == null || dtTemp.Rows.Count == 0)
                            {// 服务器添加NOTETAG
                                sqlText = " SELECT tagLocalId, trash FROM Tag WHERE tagId = @TagId ";
                                // paramList still holds @NoteId and @TagId from the link query.
                                // This lookup and the UPDATE below it use only @TagId.
                                dtTemp = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, tran);
                                if (dtTemp == null || dtTemp.Rows.Count == 0)
                                {
                                    // A tag that is not found locally cannot be linked, so it is
                                    // skipped.
                                    continue;
                                }
                                long.TryParse(dtTemp.Rows[0]["tagLocalId"].ToString(), out tagLocalId);
                                int.TryParse(dtTemp.Rows[0]["trash"].ToString(), out trash);
                                // A link the server marks as live revives a local tag that is in
                                // the trash (trash 1), so the new link does not point at a deleted
                                // tag.
                                if (tag.Trash == (int)ETNTrash.Nothing && trash == 1)
                                {// 确保Tag表中的所有tag都是正常的
                                    sqlText = " UPDATE Tag set trash = 0 WHERE tagId = @TagId ";
                                    sqliteHelper.ExecSQL(sqlText, paramList, tran);
                                }
                                noteTag = new TNDataNoteTag();
                                noteTag.NoteLocalId = noteLocalId;
                                noteTag.TagLocalId = tagLocalId;
                                noteTag.Trash = tag.Trash;
                                noteTag.Revision = tag.Revision;
                                noteTag.SyncState = tag.State;
                                sqlText = " INSERT INTO NoteTag ( noteLocalId, tagLocalId, trash, syncState, revision ) VALUES (@NoteLocalId, @TagLocalId, @Trash, @SyncState, @Revision ) ";
                                // GetNoteTagParam replaces paramList with a new list holding the
                                // five link parameters that both the INSERT and the UPDATE use.
                                paramList = GetNoteTagParam(noteTag);
                                sqliteHelper.ExecSQL(sqlText, paramList, tran);
                            }
                            else
                            {
                                // The local ids come from the link row that was found, and they
                                // then key the tag revival and the NoteTag UPDATE.
                                noteLocalId = long.Parse(dtTemp.Rows[0]["noteLocalId"].ToString().Trim());
                                tagLocalId = long.Parse(dtTemp.Rows[0]["tagLocalId"].ToString().Trim());
                                trash = int.Parse(dtTemp.Rows[0]["trash"].ToString().Trim());
                                if (trash == 1 && tag.Trash == 0)
                                {// 防止操作失误，将Tag删除了
                                    paramList.Clear();
                                    sqlText = " UPDATE Tag SET trash = 0 WHERE tagLocalId = @TagLocalId ";
                                    paramList.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int64, tagLocalId));
                                    sqliteHelper.ExecSQL(sqlText, paramList, tran);
                                    paramList.Clear();
                                }
                                noteTag = new TNDataNoteTag();
                                noteTag.NoteLocalId = noteLocalId;
                                noteTag.TagLocalId = tagLocalId;
                                noteTag.Trash = tag.Trash;
                                noteTag.Revision = tag.Revision;
                                noteTag.SyncState = tag.State;
                                sqlText = " UPDATE NoteTag SET trash = @Trash, revision = @Revision, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND tagLocalId = @TagLocalId  ";
                                paramList = GetNoteTagParam(noteTag);
                                sqliteHelper.ExecSQL(sqlText, paramList, tran);
                            }
                        }
                    }
                    // Each server attachment is looked up locally by attId. An existing row is
                    // updated and a missing one is inserted, with the upload and download state
                    // chosen from the digest.
                    if ( note.NoteAttList != null && note.NoteAttList.Count != 0)
                    {
                        long noteLocalId = note.NoteLocalId;
                        foreach (TNDataAttachment att in note.NoteAttList)
                        {
                            paramList.Clear();
                            sqlText = " SELECT path, downloadSize, uploadFlag, digest FROM Attachment WHERE attId = @AttId ";
                            paramList.Add(sqliteHelper.GetSqliteParameter("@AttId", DbType.Int64, att.AttId));
                            dtTemp = sqliteHelper.ExecSQLReturnTable(sqlText, paramList,tran);
                            paramList.Clear();
                            int uploadFlag = -2;
                            string digest = null;
                            long downloadSize = 0;
                            if (dtTemp != null && dtTemp.Rows.Count != 0 )
                            {
                                // A matching row always gives a non-null string here, because
                                // ToString of an empty column gives "". So digest stays null only
                                // when no row matched attId.
                                digest = dtTemp.Rows[0]["digest"].ToString().Trim();
                                int.TryParse(dtTemp.Rows[0]["uploadFlag"].ToString().Trim(), out uploadFlag);
                                long.TryParse(dtTemp.Rows[0]["downloadSize"].ToString().Trim(), out downloadSize);
                            }
                            if (digest != null)
                            {// 本地已有该附件，更新
                                // A digest that differs from the server's sets uploadFlag to 1 and
                                // DownloadSize to 0. With the same digest, the locally stored
                                // downloadSize is kept.
                                if (digest != att.Digest)
                                {
                                    uploadFlag = 1;
                                    att.DownloadSize = 0;
                                }
                                else
                                {
                                    att.DownloadSize = downloadSize;
                                }
                                sqlText = " UPDATE Attachment SET serverUploadFlag = @ServerUploadFlag, uploadFlag = @UploadFlag, attName = @AttName, type = @Type, trash = @Trash, syncState = @SyncState, revision = @Revision, size = @Size, createTime = @CreateTime, lastAccess = @LastAccess, digest = @Digest, accessTimes = @AccessTimes, syncState = @SyncState, downloadSize = @DownloadSize WHERE attId = @AttId  ";
                            }
                            else
                            {
                                // An attachment new to this database is inserted with uploadFlag 1
                                // and nothing downloaded.
                                uploadFlag = 1;// 服务器上传上来的附件
                                att.DownloadSize = 0;
                                sqlText = " INSERT INTO Attachment(noteLocalId, attName, type, trash, path, revision, syncState, size, createTime, lastAccess, digest, accessTimes, attId, uploadFlag, serverUploadFlag, downloadSize ) VALUES (@NoteLocalId, @AttName, @Type, @Trash, @Path, @Revision, @SyncState, @Size, @CreateTime, @LastAccess, @Digest, @AccessTimes, @AttId, @UploadFlag, @ServerUploadFlag, @DownloadSize ) ";
                            }
                            // Both statements draw on one parameter list. The UPDATE ignores
                            // @Path and @NoteLocalId.
                            paramList.Add(sqliteHelper.GetSqliteParameter("@Path", DbType.String, ""));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int32, noteLocalId));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@AttName", DbType.String, att.AttName));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@Type", DbType.String, (int)att.Type));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, att.Trash));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, att.Revision));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)att.State));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@Size", DbType.Int32, att.Size));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@CreateTime", DbType.Int64, att.CreateTime.Ticks));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@LastAccess", DbType.Int64, att.LastAccess.Ticks));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@Digest", DbType.String, att.Digest));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@AccessTimes", DbType.Int32, att.AccessTimes));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@AttId", DbType.Int32, att.AttId));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@UploadFlag", DbType.Int32, uploadFlag));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@ServerUploadFlag", DbType.Int32, att.ServerUploadFlag));
                            paramList.Add(sqliteHelper.GetSqliteParameter("@DownloadSize", DbType.Int64, att.DownloadSize));

                            // The same call runs whichever statement was chosen above. Its
                            // returned id is stored on att.AttLocalId and, for a new row, used to
                            // build the file path.
                            int attLocalId = sqliteHelper.ExecSQLReturnLastInserId(sqlText, paramList,tran);
                            att.AttLocalId = attLocalId;

                            if (digest == null)// 重新下载过来的附件 
                            {
                                sqlText = " UPDATE Attachment SET path = @Path WHERE attLocalId = @AttLocalId  ";
                                paramList.Clear();
                                paramList.Add(sqliteHelper.GetSqliteParameter("@AttLocalId", DbType.Int32, attLocalId));
                                // The path groups ids into folders of 1000 by integer division.
                                // Example: attLocalId 12345 gives "12\12345".
                                paramList.Add(sqliteHelper.GetSqliteParameter("@Path", DbType.String, string.Format("{0}\\{1}", attLocalId / 1000, attLocalId)));
                                sqliteHelper.ExecSQL(sqlText, paramList,tran);
                            }
                        }
                    }
                    // Clearing drops the parameters left over from the tag and attachment loops
                    // before the final statements.
                    paramList.Clear();
                    paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, note.Revision));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, note.NoteLocalId));
                    // After the links and attachments are written, the note's NoteTag and
                    // Attachment rows with syncState 0 and a revision above -1 take the note's
                    // revision.
                    sqlText = " UPDATE NoteTag SET revision = @Revision WHERE noteLocalId = @NoteLocalId AND syncState = 0 AND revision > -1 ; UPDATE Attachment SET revision = @Revision WHERE noteLocalId = @NoteLocalId AND syncState = 0 AND revision > -1;";
                    sqliteHelper.ExecSQL(sqlText, paramList, tran);
                }
                catch (SQLiteException e)
                {
                    // The rollback covers the writes made under tran above. Only a SQLiteException
                    // reaches this path, and the commit after the try block is then skipped.
                    tran.RollBack();
                    throw new TNException("处理Sync_NOTE_BY_ID回发的数据 失败!", e, "ImplementISyncNote", "Sync");
                }
                tran.Commit();
            }
        }


        #endregion

        #region FINISH_SYNC_NOTE
        /// <summary>
        /// Stamps the given revision onto the user's settled notes (syncState 0) whose server ids
        /// are not in array, and onto those notes' settled NoteTag and Attachment rows. The ids are
        /// passed as numbered parameters. A null or empty array returns at once; otherwise the
        /// placeholder text would be empty and removing the trailing comma would call Remove(-1,
        /// 1).
        /// </summary>
        public void FinishSync_Note(long userLocalId, ArrayList array, long revision)
        {
            if (array == null || array.Count == 0)
            {
                return;
            }

            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }

            StringBuilder strNoteId = new StringBuilder();
            List<SQLiteParameter> idParamList = new List<SQLiteParameter>();
            int index = 0;
            foreach (object item in array)
            {
                // Example: two ids give "@NoteIdItem0 ,@NoteIdItem1 ,", which becomes
                // "@NoteIdItem0 ,@NoteIdItem1 " once the trailing comma is removed.
                string paramName = "@NoteIdItem" + index;
                strNoteId.AppendFormat("{0} ,", paramName) ;
                // Each item is passed as its string form with DbType.Int64.
                idParamList.Add(sqliteHelper.GetSqliteParameter(paramName, DbType.Int64, item.ToString()));
                index++;
            }
            strNoteId.Remove(strNoteId.Length - 1, 1);// 删除末尾逗号

            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    // All three statements share paramList, which holds @Revision, @UserLocalId
                    // and every id placeholder.
                    string sqlText = string.Format(@" UPDATE NOTE SET revision = @Revision WHERE userLocalId = @UserLocalId AND syncState = 0 AND noteId NOT IN ( {0} ) ", strNoteId.ToString());
                    List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                    paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, revision));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
                    paramList.AddRange(idParamList);
                    sqliteHelper.ExecSQL(sqlText, paramList, tran);

                    // The two child updates select notes by Note.syncState = 0. The Note update
                    // above does not change that column, so they reach the same notes it did.
                    sqlText = string.Format(@" UPDATE NoteTag SET revision = @Revision WHERE syncState = 0 AND  noteLocalId IN ( SELECT noteLocalId FROM Note WHERE userLocalId = @UserLocalId AND syncState = 0 AND noteId NOT IN ( {0} ) ) ", strNoteId.ToString());
                    sqliteHelper.ExecSQL(sqlText, paramList, tran);
                    sqlText = string.Format(@" UPDATE Attachment SET revision = @Revision WHERE syncState = 0  AND noteLocalId IN ( SELECT noteLocalId FROM Note WHERE userLocalId = @UserLocalId AND syncState = 0 AND noteId NOT IN ( {0} ) ) ", strNoteId.ToString());
                    sqliteHelper.ExecSQL(sqlText, paramList, tran);
                }
                catch (SQLiteException e)
                {
                    tran.RollBack();
                    throw new TNException("FinishSync_Note 失败!", e, "ImplementISyncNote", "Sync");
                }
                tran.Commit();
            }
        }
        #endregion


        /// <summary>
        /// 修复Revision（将笔记及其标签、附件的revision统一设为指定值）
        /// </summary>
        /// <param name="noteLocalId"></param>
        /// <param name="revision"></param>
        public void RepairRevision( long noteLocalId , long revision ) 
        {
            // The three statements share the two parameters and run in one call under tran. The
            // commit follows the try block and is skipped when a SQLiteException is rolled back
            // and rethrown.
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                    paramList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, revision));
                    paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
                    StringBuilder sql = new StringBuilder();
                    sql.Append(" UPDATE Note SET revision = @Revision WHERE noteLocalId = @NoteLocalId ; ");
                    sql.Append(" UPDATE NoteTag SET revision = @Revision WHERE noteLocalId = @NoteLocalId ; ");
                    sql.Append(" UPDATE Attachment SET revision = @Revision WHERE noteLocalId = @NoteLocalId ; ");

                    sqliteHelper.ExecSQL(sql.ToString(), paramList, tran);
                }
                catch (SQLiteException e)
                {
                    tran.RollBack();
                    throw new TNException("RepairRevision Method Error", e, "Sync", "TNISyncNoteImp");
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// Loads only the trimmed title, content and digest of a local note; every other field of
        /// the returned object keeps its default. Returns null when the local id is not found.
        /// </summary>
        public  TNDataNote GetConflictNote(long noteLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string sqlText = @" SELECT  title, contentDigest, content FROM Note WHERE noteLocalId = @NoteLocalId ";
            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
            paramList.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
            try
            {
                DataTable dtNote = sqliteHelper.ExecSQLReturnTable(sqlText, paramList, null);
                if (dtNote == null || dtNote.Rows.Count == 0)
                {
                    return null;
                }
                TNDataNote note = new TNDataNote();
                note.Title = dtNote.Rows[0]["title"].ToString().Trim();
                note.Content = dtNote.Rows[0]["content"].ToString().Trim();
                note.ContentDigest = dtNote.Rows[0]["contentDigest"].ToString().Trim();
                return note;
            }
            catch (SQLiteException e)
            {
                throw new TNException("GetConflictNote 失败!", e, "ImplementISyncNote", "Sync");
            }
        }

        /// <summary>
        /// Builds the five parameters that both the NoteTag INSERT and the NoteTag UPDATE in
        /// Sync_Note_By_Id use. It reads sqliteHelper without creating it.
        /// </summary>
        private List<SQLiteParameter> GetNoteTagParam(TNDataNoteTag noteTag)
        {
            return new List<SQLiteParameter>
            {
                sqliteHelper.GetSqliteParameter( "@NoteLocalId", DbType.Int64, noteTag.NoteLocalId),
                sqliteHelper.GetSqliteParameter( "@Revision", DbType.Int64, noteTag.Revision ),
                sqliteHelper.GetSqliteParameter( "@SyncState", DbType.Int32, (int)noteTag.SyncState),
                sqliteHelper.GetSqliteParameter( "@TagLocalId", DbType.Int64, noteTag.TagLocalId),
                sqliteHelper.GetSqliteParameter( "@Trash", DbType.Int32, noteTag.Trash)
            };
        }
        /// <summary>
        /// Maps a full Note row into a TNDataNote. The category gets only its local id, and times
        /// are rebuilt from stored ticks. Every numeric column goes through Parse, so an empty or
        /// non-numeric value there throws.
        /// </summary>
        private TNDataNote EncapNote(DataRow dr)
        {
            TNDataNote note = new TNDataNote();
            note.NoteLocalId = long.Parse(dr["noteLocalId"].ToString().Trim());
            note.Title = dr["title"].ToString().Trim();
            note.UserLocalId = long.Parse(dr["userLocalId"].ToString().Trim());
            TNDataCategory cat = new TNDataCategory();
            cat.CatLocalId = long.Parse(dr["catLocalId"].ToString().Trim());
            note.BelongCat = cat;
            note.Client = dr["client"].ToString().Trim();
            note.Source = dr["source"].ToString().Trim();
            note.CreateTime = new DateTime().AddTicks(long.Parse(dr["createTime"].ToString().Trim()));
            note.LastAccess = new DateTime().AddTicks(long.Parse(dr["lastAccess"].ToString().Trim()));
            note.LastUpdate = new DateTime().AddTicks(long.Parse(dr["lastUpdate"].ToString().Trim()));
            note.State = (ESyncState)Convert.ToInt32(dr["syncState"].ToString().Trim());
            note.NoteId = long.Parse(dr["noteId"].ToString().Trim());
            note.Content = dr["content"].ToString().Trim();
            note.ContentDigest = dr["contentDigest"].ToString().Trim();
            note.Trash = int.Parse(dr["trash"].ToString().Trim());
            note.Revision = long.Parse(dr["revision"].ToString().Trim());
            return note;
        }

    }
}
