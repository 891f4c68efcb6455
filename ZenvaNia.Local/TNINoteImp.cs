/*
 * Reads and writes notes in a local SQLite Note table through one TNDbTools helper held in a
 * field, and also touches NoteTag and Attachment rows when notes are removed. Writes bind values
 * as SQLite parameters, except id lists, which are inlined as numbers. Writes that run several
 * statements share a TNTrans, which commits only after every statement succeeds and otherwise
 * rolls back and rethrows as TNException. Reads combine a WHERE clause with the page object's
 * ORDER BY text and pass it to a paging helper, which turns each DataRow into a TNDataNote through
 * EncapNote. The trash column holds 0 for live notes, 2 for notes in the recycle bin and 1 for
 * notes removed from it; rows are only updated, never deleted here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;


namespace ZenvaNia.Local {

    /// <summary>
    /// 笔记操作类,主要是笔记的增删查改
    /// </summary>
    public class TNINoteImp : INote {

        /// <summary>
        /// Shared database helper. Most methods create it on first use and reuse it, but
        /// GetNoteListByCatID and GetNoteListByAllCat replace it with a new instance on every call.
        /// </summary>
        private TNDbTools sqliteHelper;

        #region INote成员

        /// <summary>
        /// 添加一条笔记
        /// </summary>
        /// <param name="note"></param>
        public void AddNote(TNDataNote note) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            // Column order must match the VALUES list; noteLocalId is left out so the database
            // assigns it.
            string strSql = "INSERT INTO Note(title, userLocalId, catLocalId, content,contentDigest, client, source, createTime, lastAccess, lastUpdate, syncState, noteId, trash, accessTimes, revision ) "
                        + " VALUES ( @Title, @UserLocalId, @CatLocalId, @Content, @ContentDigest, @Client, @Source, @CreateTime, @LastAccess, @LastUpdate, @SyncState, @NoteId, @Trash, @AccessTimes, @Revision ) ";
            // InstantiateNoteParam reads note.BelongCat.CatLocalId, so the note must already have
            // a category object set.
            List<SQLiteParameter> param = InstantiateNoteParam(note);
            try {
                // The id returned for the inserted row is written back into the note, so the
                // caller's object carries its new local key after a successful insert.
                note.NoteLocalId = sqliteHelper.ExecSQLReturnLastInserId(strSql, param);
            } catch (SQLiteException ex) {
                throw new TNException("添加笔记失败!", ex, "BaseInfo", "ImplementINote");
            }
        }

        /// <summary>
        /// 修改一条笔记
        /// accessTimes | lastAccess不用管
        /// Trash|Revision | createTime | client | noteId | userLocalId | catLocalId | noteLocalId 从本地获得 和用户输入无关
        /// title | content | contentDigest | source node 用户输入
        /// lastUpdate 和 syncState 在此函数中处理
        /// </summary>
        /// <param name="note"></param>
        public void UpdateNote(TNDataNote note) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            // Only the user-editable text fields, the two timestamps and the sync state are
            // written; category, trash, revision and the other columns keep their stored values.
            string strSql = "UPDATE Note SET title = @Title , content = @Content, contentDigest = @ContentDigest, source = @Source, lastAccess = @LastAccess, lastUpdate = @LastUpdate, syncState = @SyncState "
                        + " WHERE noteLocalId = @NoteLocalId ";
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            // The id is cast to int before binding, so it must fit in 32 bits to address the
            // intended row.
            param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, (int)note.NoteLocalId));
            param.Add(sqliteHelper.GetSqliteParameter("@Title", DbType.String, note.Title));
            param.Add(sqliteHelper.GetSqliteParameter("@Content", DbType.String, note.Content));
            param.Add(sqliteHelper.GetSqliteParameter("@ContentDigest", DbType.String, note.ContentDigest));
            param.Add(sqliteHelper.GetSqliteParameter("@Source", DbType.String, note.Source));
            // Times are stored as DateTime.Ticks, the same Int64 form that EncapNote turns back
            // into a DateTime.
            param.Add(sqliteHelper.GetSqliteParameter("@LastAccess", DbType.Int64, note.LastAccess.Ticks));
            param.Add(sqliteHelper.GetSqliteParameter("@LastUpdate", DbType.Int64, note.LastUpdate.Ticks));
            // The sync state is always written as Update, whatever State the note held, so an
            // edited note is queued for sync.
            param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Update));
            try {
                sqliteHelper.ExecSQL(strSql, param);
                // The in-memory state is changed only after the statement succeeds, so a failed
                // update leaves the note object as it was.
                note.State = ESyncState.Update;
            } catch (SQLiteException ex) {
                throw new TNException("修改笔记失败!", ex, "BaseInfo", "ImplementINote");
            }
        }


        /// <summary>
        /// 按类别Id查询笔记列表
        /// </summary>
        /// <returns></returns>
        public List<TNDataNote> GetNoteListByCatID(long catLocalId, TNPageInfo pag) {
            sqliteHelper = new TNDbTools();
            // Only live notes (trash = 0) of the category are listed; the page object supplies the
            // ORDER BY text, and GetNoteListByPage3 adds the LIMIT text.
            string strSql = "SELECT * FROM Note WHERE catLocalId = @CatLocalId AND trash = 0 " + pag.GetOrderBySql();
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, catLocalId));
            return GetNoteListByPage3(strSql, param, pag);
        }
        /// <summary>
        /// 按Tag的Id,查询对应Note列表
        /// </summary>
        /// <param name="tagLocalId"></param>
        /// <returns></returns>
        public List<TNDataNote> GetNoteListByTagID(long tagLocalId, TNPageInfo pag) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            // Columns are listed and qualified with Note. because NoteTag also has noteLocalId,
            // syncState, trash and revision columns; this way EncapNote reads the note's own
            // values, not the link row's.
            string strSql = "SELECT Note.noteLocalId, title, content, userLocalId, catLocalId, client, source, createTime, lastAccess, lastUpdate, Note.syncState, noteId, contentDigest, accessTimes, Note.trash, Note.revision FROM Note, NoteTag " +
                             " WHERE Note.noteLocalId = NoteTag.noteLocalId AND Note.trash = 0 AND tagLocalId = @TagLocalId AND NoteTag.trash = 0  " + pag.GetOrderBySql();
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int64, tagLocalId));
            return GetNoteListByPage3(strSql, param, pag);
        }

        /// <summary>
        /// 按用户id查询回收站笔记列表
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        public List<TNDataNote> GetNoteListByRecycle(long userLocalId, TNPageInfo pag) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            // trash = 2 selects the notes currently in the recycle bin.
            string strSql = "SELECT * FROM Note WHERE UserLocalId = @UserLocalId AND trash = 2 " + pag.GetOrderBySql();
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            return GetNoteListByPage3(strSql, param, pag);
        }

        /// <summary>
        /// 按用户id查询所有类别下笔记列表
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        public List<TNDataNote> GetNoteListByAllCat(long userLocalId, TNPageInfo pag) {
            sqliteHelper = new TNDbTools();
            string strSql = "SELECT * FROM Note WHERE userLocalId = @UserLocalId AND trash = 0 " + pag.GetOrderBySql();
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            return GetNoteListByPage3(strSql, param, pag);
        }

        public List<TNDataNote> GetNoteListByKeyWords(long userLoaclId, string keyWords, TNPageInfo pag) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            // The same @KeyWords value is used for both the title and the content LIKE tests. The
            // value is used exactly as given, so any % or _ wildcards must already be in keyWords
            // for a partial match.
            string strSql = "SELECT * FROM Note WHERE userLocalId = @UserLocalId AND (title like @KeyWords OR content like @KeyWords) AND trash = 0 " + pag.GetOrderBySql();
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLoaclId));
            param.Add(sqliteHelper.GetSqliteParameter("@KeyWords", DbType.String, keyWords));
            // When the page needs a total count, GetNoteListByPage1 reads every match and pages in
            // memory; otherwise GetNoteListByPage3 lets SQL apply the LIMIT.
            if (pag.NeedCalculate) {
                return GetNoteListByPage1(strSql, param, pag);
            } else {
                return GetNoteListByPage3(strSql, param, pag);
            }
        }
        /// <summary>
        /// 按用户id查询所有类别下有标签的笔记列表
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        public List<TNDataNote> GetNoteListByAllTag(long userLocalId, TNPageInfo pag) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            // DISTINCT collapses the several join rows that a note with more than one live tag
            // would produce, so each tagged note appears once.
            string strSql = "SELECT DISTINCT Note.noteLocalId, title, content, userLocalId, catLocalId, client, source, createTime, lastAccess, lastUpdate, Note.syncState, noteId, contentDigest, accessTimes, Note.trash, Note.revision FROM Note, NoteTag "
                            + "WHERE Note.noteLocalId = NoteTag.noteLocalId AND Note.userLocalId = @UserLocalId AND Note.trash = 0 AND NoteTag.trash = 0 " + pag.GetOrderBySql();
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            if (pag.NeedCalculate) {
                return GetNoteListByPage1(strSql, param, pag);
            } else {
                return GetNoteListByPage3(strSql, param, pag);
            }
        }

        /// <summary>
        /// 根据NoteLocalId 的列表 查询 记录列表
        /// </summary>
        /// <param name="noteLocalIdList"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        public List<TNDataNote> GetNoteListByNoteLocalIdList(List<long> noteLocalIdList, TNPageInfo pag) {
            // A null or empty id list gives null rather than an empty list, so callers must check
            // for null.
            if (noteLocalIdList == null || noteLocalIdList.Count == 0) {
                return null;
            }
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT * FROM Note WHERE noteLocalId IN ( ");
            // Each id is a long written straight into the IN list. For example, ids 5 and 9 give "
            // 5 , 9 ," before the trailing comma is removed.
            foreach (long id in noteLocalIdList) {
                sb.AppendFormat(" {0} ,", id);
            }
            // Drops the final comma so the list ends in an id, giving " 5 , 9 " followed by the
            // closing parenthesis.
            sb.Remove(sb.Length - 1, 1);
            sb.Append(" )");
           
            return GetNoteListByStrSql(sb.ToString(), null, pag.LastMaxId, pag.PageMaxRecords);
        }

        /// <summary>
        /// 将一组Note 改变所属的Category
        /// 请调用者更新TNUpdateNote 同时更新Category
        /// </summary>
        /// <param name="noteList"></param>
        public void ChangeCategory(List<TNDataNote> noteList, TNDataCategory newCat) {
            // Nothing is written for a null or empty list.
            if (noteList == null || noteList.Count == 0) {
                return;
            }
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            StringBuilder sqlBuilder = new StringBuilder();
            foreach (TNDataNote note in noteList) {
                // Builds "3 ,7 ," for notes 3 and 7; the next step removes the last comma to leave
                // "3 ,7 ".
                sqlBuilder.AppendFormat("{0} ,", note.NoteLocalId.ToString());
            }
            sqlBuilder.Remove(sqlBuilder.Length - 1, 1);
            string strSql = string.Format("UPDATE Note SET catLocalId = @CatLocalId, lastUpdate = @LastUpdate, syncState = @SyncState WHERE noteLocalId IN ( {0} )"
                     , sqlBuilder.ToString());
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Update));
            param.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, newCat.CatLocalId));
            // All moved notes get the first note's LastUpdate, so the caller must set that time on
            // noteList[0] before calling. The in-memory notes' categories are not changed here.
            param.Add(sqliteHelper.GetSqliteParameter("@LastUpdate", DbType.Int64, noteList[0].LastUpdate.Ticks));
            try {
                sqliteHelper.ExecSQL(strSql, param);
            } catch (SQLiteException ex) {
                throw new TNException("移动笔记失败!", ex, "BaseInfo", "ImplementINote");
            }
        }

        /// <summary>
        /// 将一组Note 移动到 回收站
        /// 请调用者更新 TNUpdateNote .Category
        /// </summary>
        /// <param name="noteList"></param>
        public void SetFalseNoteList(List<TNDataNote> noteList) {
            // Trash value 2 puts the notes into the recycle bin; no default category is needed for
            // that direction.
            SetNoteListTrueOrFalse(noteList, 2, null);
        }

        /// <summary>
        /// 将一组Note 移动到 非回收站
        /// 请调用者更新 TNUpdateNote .Category
        /// </summary>
        /// <param name="noteList"></param>
        public void SetTrueNoteList(List<TNDataNote> noteList, TNDataCategory defaultCat) {
            // Trash value 0 restores the notes, and defaultCat becomes the category of any
            // restored note whose BelongCat is null.
            SetNoteListTrueOrFalse(noteList, 0, defaultCat);
        }
        /// <summary>
        /// 将一组Note 移入或移出 回收站
        /// 请调用者更新TNUpdateNote, Category,计数
        /// </summary>
        /// <param name="noteList"></param>
        /// <returns></returns>
        private void SetNoteListTrueOrFalse(List<TNDataNote> noteList, int trash, TNDataCategory defaultCat) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            // Builds the " noteLocalId IN ( ... ) " clause once from the given notes, so the bulk
            // update covers exactly those ids.
            string strWhereIn = GetWhereIn(noteList);
            // One timestamp is taken up front so the database rows and the in-memory notes get the
            // same lastUpdate.
            DateTime curTime = DateTime.Now;
            using (TNTrans trans = new TNTrans()) {
                try {
                    // The trash flag and lastUpdate for all notes are set in a single statement
                    // inside the transaction.
                    string strSql = string.Format("UPDATE Note SET trash = @Trash, syncState = 1, lastUpdate = @LastUpdate WHERE {0}  ", strWhereIn);
                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                    param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, trash));
                    param.Add(sqliteHelper.GetSqliteParameter("@LastUpdate", DbType.Int64, curTime.Ticks));
                    sqliteHelper.ExecSQL(strSql, param, trans);

                    // The in-memory notes are brought in line with the row values so callers can
                    // use them without reloading.
                    foreach (TNDataNote note in noteList) {
                        note.LastUpdate = curTime;
                        note.Trash = trash;
                        note.State = ESyncState.Update;
                        // Only on restore is a note without a category given defaultCat;
                        // defaultCat must be non-null whenever such a note is restored.
                        if (note.BelongCat == null && trash == 0) {
                            strSql = string.Format(" UPDATE Note SET catLocalId = @CatLocalId WHERE noteLocalId = @NoteLocalId ", defaultCat);
                            param.Clear();
                            param.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, defaultCat.CatLocalId));
                            param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, note.NoteLocalId));
                            // Runs in the same transaction as the bulk update, so a failure here
                            // also undoes the trash change.
                            sqliteHelper.ExecSQL(strSql, param, trans);
                        }
                    }
                } catch (SQLiteException ex) {
                    // On a database error the whole batch is rolled back before the exception is
                    // wrapped, so no note is left half-updated in the table.
                    trans.RollBack();
                    throw new TNException("SetNoteListTrueOrFalse() 失败 ", ex, "ImplementINote", "Local");
                }
                // Commit is reached only when the try block finishes without an SQLiteException.
                trans.Commit();
            }
        }

        /// <summary>
        /// 彻底删除一组Note
        /// 请调用者更新TNUpdateNote, Category,Tag计数
        /// </summary>
        /// <param name="noteList"></param>
        /// <returns></returns>
        public void RemoveNoteList(List<TNDataNote> noteList) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            string strWhereIn = GetWhereIn(noteList);

            DateTime curTime = DateTime.Now;
            using (TNTrans trans = new TNTrans()) {
                try {
                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                    // Trash value 1 marks the notes and their linked rows as removed from the
                    // recycle bin; the rows stay in the tables.
                    param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, 1));
                    param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Update));
                    param.Add(sqliteHelper.GetSqliteParameter("@LastUpdate", DbType.Int64, curTime.Ticks));

                    StringBuilder sqlBuilder = new StringBuilder();
                    // The three statements are joined into one command text and run together in
                    // the transaction with one shared parameter list. The tag links and
                    // attachments of the same notes are marked before the notes themselves, and
                    // only the Note rows get a new lastUpdate.
                    sqlBuilder.AppendFormat(" UPDATE NoteTag SET trash = @Trash, syncState = @SyncState WHERE {0}; ", strWhereIn);
                    sqlBuilder.AppendFormat(" UPDATE Attachment SET trash = @Trash, syncState = @SyncState WHERE {0}; ", strWhereIn);
                    sqlBuilder.AppendFormat(" UPDATE Note SET trash = @Trash, syncState = @SyncState, lastUpdate = @LastUpdate WHERE {0}; ", strWhereIn);
                    sqliteHelper.ExecSQL(sqlBuilder.ToString(), param, trans);
                } catch (SQLiteException ex) {
                    trans.RollBack();
                    throw new TNException("将多条笔记移动到回收站失败", ex, "ImplementINote", "Local");
                }
                trans.Commit();
            }
        }
        /// <summary>
        /// Returns " noteLocalId IN ( 4 , 8 ) " for notes 4 and 8, and an empty string for a null
        /// or empty list. The first id is added before the loop, so commas appear only between ids.
        /// </summary>
        private string GetWhereIn(List<TNDataNote> noteList) {
            StringBuilder sqlBuilder = new StringBuilder();
            if (noteList != null && noteList.Count != 0) {
                sqlBuilder.Append(" noteLocalId IN ( ");
                sqlBuilder.Append(noteList[0].NoteLocalId.ToString());
                for (int i = 1; i < noteList.Count; i++) {
                    sqlBuilder.Append(" , ");
                    sqlBuilder.Append(noteList[i].NoteLocalId.ToString());
                }
                sqlBuilder.Append(" ) ");
            }
            return sqlBuilder.ToString();
        }

        /// <summary>
        ///  清空回收站
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <returns></returns>
        public void ClearRecycle(long userLocalId) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }

            using (TNTrans trans = new TNTrans()) {
                try {
                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                    param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, 1));
                    param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Update));
                    param.Add(sqliteHelper.GetSqliteParameter("@LastUpdate", DbType.Int64, DateTime.Now.Ticks));
                    param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));

                    // Attachments of every note in this user's recycle bin (trash = 2) are marked
                    // removed; "AND trash = 0" limits this to attachments that are still live.
                    string strSql = " UPDATE Attachment SET trash = @Trash, syncState = @SyncState WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE userLocalId = @UserLocalId AND trash = 2 ) AND trash = 0 ";
                    sqliteHelper.ExecSQL(strSql, param, trans);

                    // Tag links are marked the same way, again chosen through the notes that still
                    // have trash = 2.
                    strSql = " UPDATE NoteTag SET trash = @Trash, syncState = @SyncState WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE userLocalId = @UserLocalId AND trash = 2 ) AND trash = 0  ";
                    sqliteHelper.ExecSQL(strSql, param, trans);

                    // The notes are switched from 2 to 1 last, because the two subqueries above
                    // find the affected notes by trash = 2 and would match nothing once this
                    // statement has run.
                    strSql = " UPDATE Note SET trash = @Trash, syncState = @SyncState, lastUpdate = @LastUpdate WHERE userLocalId = @UserLocalId AND trash = 2 ";
                    sqliteHelper.ExecSQL(strSql, param, trans);                    

                } catch (SQLiteException ex) {
                    trans.RollBack();
                    throw new TNException("ClearRecycle() Error", ex, "ImplementINote", "Local");
                }
                // All three updates are committed together, or none if an SQLiteException caused a
                // rollback.
                trans.Commit();
            }
        }

        #endregion

        /// <summary>
        /// 实例化Note中的所有属性
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        private List<SQLiteParameter> InstantiateNoteParam(TNDataNote note) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, note.NoteLocalId));
            param.Add(sqliteHelper.GetSqliteParameter("@Title", DbType.String, (note.Title)));
            param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, note.UserLocalId));
            // Throws if BelongCat is null, so every note passed in must already have a category.
            param.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, note.BelongCat.CatLocalId));
            param.Add(sqliteHelper.GetSqliteParameter("@Content", DbType.String, (note.Content)));
            param.Add(sqliteHelper.GetSqliteParameter("@ContentDigest", DbType.String, note.ContentDigest));
            param.Add(sqliteHelper.GetSqliteParameter("@Client", DbType.String, (note.Client)));
            param.Add(sqliteHelper.GetSqliteParameter("@Source", DbType.String, (note.Source)));
            param.Add(sqliteHelper.GetSqliteParameter("@CreateTime", DbType.Int64, (note.CreateTime.Ticks)));
            param.Add(sqliteHelper.GetSqliteParameter("@LastAccess", DbType.Int64, (note.LastAccess.Ticks)));
            param.Add(sqliteHelper.GetSqliteParameter("@LastUpdate", DbType.Int64, (note.LastUpdate.Ticks)));
            // The sync state is stored as the enum's integer value, and EncapNote casts it back to
            // ESyncState.
            param.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, ((int)note.State)));
            param.Add(sqliteHelper.GetSqliteParameter("@NoteId", DbType.Int64, (note.NoteId)));
            param.Add(sqliteHelper.GetSqliteParameter("@AccessTimes", DbType.Int32, (note.AccessTimes)));
            param.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, (note.Trash)));
            param.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, (note.Revision)));
            return param;
        }

        /// <summary>
        /// 将DataRow包装为Note
        /// </summary>
        private TNDataNote EncapNote(DataRow dr) {
            TNDataNote note = new TNDataNote();
            // The id is parsed as an int, so a stored id beyond the 32-bit range raises an
            // OverflowException, which is not caught as SQLiteException.
            note.NoteLocalId = int.Parse(dr["noteLocalId"].ToString().Trim());
            // Text columns are trimmed, so leading or trailing whitespace in title or content is
            // not kept when read back.
            note.Title = dr["title"].ToString().Trim();
            note.UserLocalId = long.Parse(dr["userLocalId"].ToString().Trim());
            // Only the category id is filled in; the rest of the category object keeps its default
            // values.
            TNDataCategory cat = new TNDataCategory();
            cat.CatLocalId = long.Parse(dr["catLocalId"].ToString().Trim());
            note.BelongCat = cat;
            note.Client = dr["client"].ToString().Trim();
            note.Source = dr["source"].ToString().Trim();
            // A default DateTime is tick zero, so adding the stored ticks rebuilds the saved
            // value; for example, 0 ticks gives DateTime.MinValue.
            note.CreateTime = new DateTime().AddTicks(long.Parse(dr["createTime"].ToString().Trim()));
            note.LastAccess = new DateTime().AddTicks(long.Parse(dr["lastAccess"].ToString().Trim()));
            note.LastUpdate = new DateTime().AddTicks(long.Parse(dr["lastUpdate"].ToString().Trim()));
            note.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            // Every numeric column is parsed from its string form, so a NULL value (ToString gives
            // "") throws a FormatException instead of an SQLiteException.
            note.NoteId = long.Parse(dr["noteId"].ToString().Trim());
            note.ContentDigest = dr["contentDigest"].ToString().Trim();
            note.Content = dr["content"].ToString().Trim();
            note.AccessTimes = int.Parse(dr["accessTimes"].ToString().Trim());
            note.Trash = int.Parse(dr["trash"].ToString().Trim());
            note.Revision = long.Parse(dr["revision"].ToString().Trim());
            return note;
        }
        /// <summary>
        /// 根据不同的Sql语句,将执行后获得的笔记列表返回。
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="param"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private List<TNDataNote> GetNoteListByStrSql(string strSql, List<SQLiteParameter> param, int startIndex, int length) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            List<TNDataNote> noteList = new List<TNDataNote>();
            try {
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSql, param);
                // No rows gives null instead of an empty list.
                if (dt == null || dt.Rows.Count == 0) {
                    return null;
                }

                foreach (DataRow dr in dt.Rows) {
                    noteList.Add(EncapNote(dr));
                }
            } catch (SQLiteException ex) {
                throw new TNException("查询笔记列表失败", ex, "ImplementINote", "Local");
            }
            return noteList;
        }

        /// <summary>
        /// 3号! 【查询第二页不会执行计数】
        /// 将查询后的数据表,进行分页处理, 得到处理后的page
        /// </summary>
        /// <param name="strSql">查询语句</param>
        /// <param name="param">参数列表</param>
        /// <param name="pag">分页信息</param>
        /// <returns></returns>
        private List<TNDataNote> GetNoteListByPage3(string strSql, List<SQLiteParameter> param, TNPageInfo pag) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            List<TNDataNote> noteList = new List<TNDataNote>();
            try {
                // The page object's LIMIT text is appended, so SQLite returns only the requested
                // page and no count query is run.
                DataTable dt = sqliteHelper.ExecSQLReturnTable(string.Format(" {0} {1} ", strSql, pag.GetLimitSql()), param);
                if (dt == null || dt.Rows.Count == 0) {
                    // An empty result sets the total to 0 only when the page asks for a count;
                    // otherwise the total is left as it was.
                    if (pag.NeedCalculate) {
                        pag.SetTotalRecords(0);
                    }
                    return null;
                }
                foreach (DataRow dr in dt.Rows) {
                    noteList.Add(EncapNote(dr));
                }
            } catch (SQLiteException ex) {
                throw new TNException("查询笔记列表失败", ex, "ImplementINote", "Local");
            }
            return noteList;
        }
        /// <summary>
        /// 2号! 【会执行计数,适用于查询第一页&新增】
        /// 将查询后的数据表,进行分页处理, 得到处理后的page
        /// </summary>
        /// <param name="strTableSql">查询语句</param>
        /// <param name="strCountSql">计数的汇总语句</param>
        /// <param name="param">参数列表</param>
        /// <param name="pag">分页信息</param>
        /// <returns></returns>
        private List<TNDataNote> GetNoteListByPage2(string strTableSql, string strCountSql, List<SQLiteParameter> param, TNPageInfo pag) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            List<TNDataNote> noteList = new List<TNDataNote>();
            using (TNTrans trans = new TNTrans()) {
                try {
                    // The page query and the count query run in one transaction so that both read
                    // the same snapshot of the data.
                    DataTable dt = sqliteHelper.ExecSQLReturnTable(string.Format(" {0} {1} ", strTableSql, pag.GetLimitSql()), param, trans);
                    if (dt == null || dt.Rows.Count == 0) {
                        if (pag.NeedCalculate) {
                            pag.SetTotalRecords(0);
                        }
                        return null;
                    }
                    foreach (DataRow dr in dt.Rows) {
                        noteList.Add(EncapNote(dr));
                    }
                    if (pag.NeedCalculate) {
                        object o = null;
                        int i = -1;
                        // The count statement reuses the same parameters as the page query, so it
                        // must use the same parameter names.
                        o = sqliteHelper.ExecSQLReturnObject(strCountSql, param, trans);
                        // If the count is null or not an integer, the total is left unchanged
                        // rather than set to a guess.
                        if (o != null && Int32.TryParse(o.ToString(), out i)) {
                            pag.SetTotalRecords(i);
                        }
                    }
                } catch (SQLiteException ex) {
                    trans.RollBack();
                    throw new TNException("查询笔记列表失败", ex, "ImplementINote", "Local");
                }
                trans.Commit();
            }
            return noteList;
        }
        /// <summary>
        /// 1号! 【读取全部结果后在内存中分页,并计算总数】
        /// 将查询后的数据表,进行分页处理, 得到处理后的page
        /// </summary>
        /// <param name="strSql">查询语句</param>
        /// <param name="param">参数列表</param>
        /// <param name="pag">分页信息</param>
        /// <returns></returns>
        private List<TNDataNote> GetNoteListByPage1(string strSql, List<SQLiteParameter> param, TNPageInfo pag) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }
            List<TNDataNote> noteList = new List<TNDataNote>();
            try {
                // Runs without a LIMIT, so every match is loaded and the page is cut out in
                // memory.
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSql, param);
                if (dt == null || dt.Rows.Count == 0) {
                    if (pag.NeedCalculate) {
                        pag.SetTotalRecords(0);
                    }
                    return null;
                }
                // PageIndex is treated as 1-based. For example, page 3 with 20 per page over 45
                // rows gives iStart 40 and iEnd min(60, 45) = 45, so 5 notes. Page 4 gives iStart
                // 60 and iEnd 45, so the loop is skipped and the list is empty.
                int iStart = (pag.PageIndex - 1) * pag.PageMaxRecords, iEnd = Math.Min(iStart + pag.PageMaxRecords, dt.Rows.Count);

                for (int i = iStart; i < iEnd; i++) {
                    noteList.Add(EncapNote(dt.Rows[i]));
                }
                // The total is set to the full row count even when the requested page lies past
                // the end.
                pag.SetTotalRecords(dt.Rows.Count);
            } catch (SQLiteException ex) {
                throw new TNException("查询笔记列表失败", ex, "ImplementINote", "Local");
            }
            return noteList;
        }
    }
}
