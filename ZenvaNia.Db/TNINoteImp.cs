/*
 * Keeps notes, their tag links, attachments, comments and unread entries in a local SQLite
 * database, and moves them between local edits and server sync. The public methods work through
 * the one TNDbTools instance in mDbTools. Each queues named values with AddParam and runs SQL
 * through ExecSQL or ExecSQLReturnTable/Object. When several statements must land together, they
 * are wrapped in a TNTrans that is rolled back and rethrown as TNException on SQLiteException, and
 * committed otherwise. Rows become objects through EncapNote, EncapAttList and EncapCommon, and
 * GetNoteParam binds a note's columns for the INSERT statements. Sync work comes as Get or Prepare
 * steps that pick rows with syncState 1 or no server id (-1), and Finish steps that store server
 * ids and revisions and set syncState to 0. The trash column separates live (0), recycle-bin (2)
 * and deleted (1) rows, and needDownloadContent marks notes whose content is still to be fetched
 * (1) or that are isolated from sync (2 and 3).
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.DbBase;

#endregion

namespace ZenvaNia.Db
{
    /// <summary>
    /// Every method creates mDbTools on first use and queues parameters with AddParam before the
    /// statement that consumes them. Methods that return early after adding parameters clear them
    /// explicitly.
    /// </summary>
    public class TNINoteImp : INote
    {
        #region 操作

        /// <summary>
        /// Most recently updated live personal note (projectLocalId 0), or null.
        /// </summary>
        public TNDataNote GetLastNote(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // trash = 0 leaves out both the recycle bin (trash 2) and deleted notes (trash 1).
                // Ordering by lastUpdate descending with LIMIT 1 picks the newest. Two notes with
                // the same lastUpdate have no tiebreaker, so either may come back.
                string _strSql =
                    " SELECT * FROM Note WHERE userLocalId = @UserLocalId AND trash = 0 AND projectLocalId = 0 ORDER BY lastUpdate DESC LIMIT 1 ; ";
                mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                // EncapNote reads each Note column by name, so the query must return the full Note
                // row. SELECT * does that here.
                TNDataNote _note = EncapNote(_dt.Rows[0]);
                return _note;
            }
            catch (SQLiteException ex)
            {
                // Only SQLiteException is wrapped, and the provider's message is kept. A
                // FormatException raised while EncapNote parses the row is not caught and reaches
                // the caller as it is.
                throw new TNException(ex.Message, ex, "TNINoteImp", "Db");
            }
        }

        /// <summary>
        /// Counts the user's notes that still have something to send. These are pending rows
        /// (syncState 1) that either exist on the server or are new and not deleted.
        /// </summary>
        public long GetNotesCountByUnSync(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // noteId > 0 covers uploaded notes, including deleted ones whose deletion still
                // has to go out. noteId = -1 with trash != 1 covers new notes not yet uploaded,
                // because a new note deleted before upload has nothing to send. A row with noteId
                // 0 matches neither arm. For example, pending rows (noteId 8, trash 1), (-1, 0)
                // and (-1, 1) count as 2.
                string _strSql =
                    " SELECT COUNT(*) FROM Note WHERE userLocalId = @UserLocalId AND syncState = 1 AND ( noteId > 0 OR (noteId = -1 AND trash != 1)); ";
                mDbTools.AddParam("@UserLocalId", userLocalId);
                object _obj = mDbTools.ExecSQLReturnObject(_strSql);
                if (_obj == null) return 0;
                long _n = 0;
                // COUNT(*) comes back as a number object and its text is parsed. A value that does
                // not parse leaves 0.
                long.TryParse(_obj.ToString().Trim(), out _n);
                return _n;
            }
            catch (SQLiteException ex)
            {
                throw new TNException(ex.Message, ex, "GetNotesCountByUnSync", "Db");
            }
        }

        /// <summary>
        /// Inserts a new note inside its own transaction and writes the generated id back to
        /// note.NoteLocalId. The caller's object can then be used for later updates by id.
        /// </summary>
        public void AddNote(TNDataNote note)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // A category is required, because its local id is bound as catLocalId.
            if (note == null || note.BelongCat == null)
            {
                throw new TNException("添加笔记失败:NULL!", null, "BaseInfo", "ImplementINote");
            }
            // The insert returns the new row id, which becomes the note's local id.
            using (TNTrans _trans = new TNTrans())
            {
                try
                {
                    string _strSql =
                        "INSERT INTO Note(title, userLocalId, catLocalId, content, contentDigest, client, source, createTime, lastAccess, lastUpdate, syncState, noteId, trash, accessTimes, revision , share, projectLocalId, readPriv, writePriv, deletePriv, managePriv, comCount, comSyncRevision, comLatestRevision, allowComment, needDownloadContent, noteNickname, createUserId,  lbsLongitude, lbsLatitude, lbsRadius, lbsAddress, sourceShowText, sourceHyperLink, sharePassword ) VALUES ( @Title, @UserLocalId, @CatLocalId, @Content, @ContentDigest, @Client, @Source, @CreateTime, @LastAccess, @LastUpdate, @SyncState, @NoteId, @Trash, @AccessTimes, @Revision , @Share, @ProjectLocalId, @ReadPriv, @WritePriv, @DeletePriv, @ManagePriv, @ComCount, @ComSyncRevision, @ComLatestRevision, @AllowComment, @NeedDownloadContent, @NoteNickname, @CreateUserId,  @LbsLongitude, @LbsLatitude, @LbsRadius, @LbsAddress, @SourceShowText, @SourceHyperLink, @SharePassword ) ";
                    // GetNoteParam binds every column of this INSERT, plus @NoteLocalId, which
                    // this statement does not reference. It reads BelongCat.CatLocalId, which is
                    // why the null check above must come first.
                    GetNoteParam(note);
                    note.NoteLocalId = mDbTools.ExecSQLReturnLastInserId(_strSql, _trans);
                }
                catch (SQLiteException ex)
                {
                    // RollBack comes before the throw, so a failed insert never reaches the Commit
                    // after the try block.
                    _trans.RollBack();
                    throw new TNException("添加笔记失败!", ex, "BaseInfo", "ImplementINote");
                }
                // Commit sits outside the try. An exception other than SQLiteException skips both
                // RollBack and Commit, and the transaction is then left to the using block's
                // Dispose.
                _trans.Commit();
            }
        }

        /// <summary>
        /// Saves an edited title and content and marks the note pending, but only when the title or
        /// digest actually changed.
        /// </summary>
        public void UpdateNote(TNDataNote note)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // The WHERE clause skips the write when neither the title nor the digest differs.
                // Saving an unchanged note therefore neither moves lastUpdate nor queues the note
                // for upload. Content is not compared directly, so an edit that keeps the same
                // digest is not written.
                string _strSql =
                    " UPDATE Note SET title = @Title, content = @Content, contentDigest = @ContentDigest, lastUpdate = @LastUpdate, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND ( title != @Title OR contentDigest != @ContentDigest)  ";
                mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                mDbTools.AddParam("@Title", note.Title);
                mDbTools.AddParam("@Content", note.Content);
                mDbTools.AddParam("@ContentDigest", note.ContentDigest);
                mDbTools.AddParam("@LastUpdate", note.LastUpdate.Ticks);
                // The row is marked pending with ESyncState.Update. The caller's note.State is not
                // changed by this method.
                mDbTools.AddParam("@SyncState", (int) ESyncState.Update);
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("修改笔记失败!", ex, "BaseInfo", "ImplementINote");
            }
        }

        /// <summary>
        /// Renames a note by local id. Unlike UpdateNote, it stamps lastUpdate from the local clock
        /// rather than from a caller's object.
        /// </summary>
        public void UpdateNoteTitle(long noteLocalId, string title)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // As in UpdateNote, comparing the title makes a rename to the same title a no-op,
                // leaving syncState and lastUpdate as they were.
                string _strSql =
                    " UPDATE Note SET title = @Title, lastUpdate = @LastUpdate, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND title != @Title ";
                mDbTools.AddParam("@NoteLocalId", noteLocalId);
                mDbTools.AddParam("@Title", title);
                mDbTools.AddParam("@LastUpdate", DateTime.Now.Ticks);
                mDbTools.AddParam("@SyncState", (int) ESyncState.Update);
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("修改笔记标题失败!", ex, "BaseInfo", "ImplementINote");
            }
        }

        /// <summary>
        /// Writes the three timestamps from the note and marks it pending, without checking for an
        /// actual change.
        /// </summary>
        public void UpdateCreateTime(TNDataNote note)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                string _strSql =
                    "UPDATE Note SET createTime = @CreateTime, lastAccess = @LastAccess, lastUpdate = @LastUpdate, syncState = @SyncState WHERE noteLocalId = @NoteLocalId ";
                mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                mDbTools.AddParam("@CreateTime", note.CreateTime.Ticks);
                mDbTools.AddParam("@LastAccess", note.LastAccess.Ticks);
                mDbTools.AddParam("@LastUpdate", note.LastUpdate.Ticks);
                mDbTools.AddParam("@SyncState", (int) ESyncState.Update);
                mDbTools.ExecSQL(_strSql);
                // The object's State is updated only after ExecSQL has returned, so a failed write
                // leaves the in-memory state as it was.
                note.State = ESyncState.Update;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("UpdateTime Error!", ex, "BaseInfo", "ImplementINote");
            }
        }

        /// <summary>
        /// Sets the share flag and password and marks the note pending.
        /// </summary>
        public void UpdateNoteShare(long noteLocalId, int share, string pwd)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // needDownloadContent = 0 limits the change to notes whose content is present locally.
            // For a note still waiting for content, or an isolated one, no row changes and the
            // method returns normally.
            string _strSql =
                "UPDATE Note SET share = @Share, sharePassword = @SharePassword, lastUpdate = @LastUpdate, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND needDownloadContent = 0 ";
            // Parameters are queued before the try block, so only a failure of ExecSQL itself is
            // wrapped in TNException.
            mDbTools.AddParam("@NoteLocalId", noteLocalId);
            mDbTools.AddParam("@Share", share);
            mDbTools.AddParam("@LastUpdate", DateTime.Now.Ticks);
            mDbTools.AddParam("@SyncState", (int) ESyncState.Update);
            mDbTools.AddParam("@SharePassword", pwd);
            try
            {
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("UpdateNoteShare Error!", ex, "Local", "TNINoteImp");

            }
        }

        /// <summary>
        /// 读取笔记的附件列表,并记录访问时间和访问次数
        /// </summary>
        /// <param name="note"></param>
        public void GetCompleteNote(TNDataNote note) {
            if (mDbTools == null) {
                mDbTools = new TNDbTools();
            }
            // Unlike the overload that takes an id, this one does not filter on trash and does not
            // reload the note row. It only refreshes the attachment list and writes back the
            // access counters already on the object.
            string strSql = "UPDATE Note SET lastAccess = @LastAccess, accessTimes = @AccessTimes WHERE noteLocalId = @NoteLocalId";
            try {
                // This overload passes an explicit parameter list to ExecSQL instead of queuing
                // values with AddParam.
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                param.Add(mDbTools.GetSqliteParameter("@NoteLocalId", DbType.Int32, note.NoteLocalId));

                // The attachment list is replaced only when the lookup returns non-null, so a note
                // keeps any list it already had when there are no attachments.
                List<TNDataAttachment> attList = new TNFactory().GetIAttachment().GetAttListByNoteLocalId(note.NoteLocalId);
                if (attList != null) {
                    note.NoteAttList = attList;
                }

                // The values are written exactly as they stand on the note. The caller must have
                // already advanced LastAccess and AccessTimes, because this method does not
                // increment them.
                param.Add(mDbTools.GetSqliteParameter("@LastAccess", DbType.Int64, note.LastAccess.Ticks));
                param.Add(mDbTools.GetSqliteParameter("@AccessTimes", DbType.Int32, note.AccessTimes));
                mDbTools.ExecSQL(strSql, param, null);

            } catch (SQLiteException ex) {
                // Both catch blocks wrap with the same message. A TNException thrown by the
                // attachment lookup becomes the inner exception of the new one.
                throw new TNException("读取笔记信息失败!", ex, "ImplementINote", "Local");
            } catch (TNException ex) {
                throw new TNException("读取笔记信息失败!", ex, "ImplementINote", "Local");
            }
        }

        /// <summary>
        /// Loads a note with its live tags, live attachments and visible comments, counting the
        /// read as an access. Everything runs inside one transaction.
        /// </summary>
        public TNDataNote GetCompleteNote(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // This object is what the caller receives when the note is missing or deleted: a
            // freshly constructed note with only NoteLocalId set.
            TNDataNote _note = new TNDataNote(true);
            _note.NoteLocalId = noteLocalId;

            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    #region 笔记主信息

                    // Marks the note as accessed. Zero affected rows means the note is missing or
                    // deleted (trash 1). In that case a bare note carrying only the id is returned
                    // and tags, attachments and comments are not loaded.
                    string _sql =
                        " UPDATE Note SET lastAccess = @LastAccess, accessTimes = accessTimes + 1 WHERE noteLocalId = @NoteLocalId AND trash != 1 ";

                    // @NoteLocalId is bound once and reused by all four queries of this
                    // transaction.
                    mDbTools.AddParam("@NoteLocalId", _note.NoteLocalId);
                    // LastAccess comes from the freshly constructed note, not from the stored row.
                    mDbTools.AddParam("@LastAccess", _note.LastAccess.Ticks);
                    // ExecSQL returns the number of rows the UPDATE touched, and the next check
                    // uses that count as the existence test. accessTimes is incremented in SQL
                    // here, unlike the other overload, which writes the value held on the object.
                    int _result = mDbTools.ExecSQL(_sql, _t, false);

                    if (_result == 0)
                    {
                        // Returning inside the using block skips Commit and leaves the transaction
                        // to Dispose. The UPDATE changed no rows, so there is nothing to keep.
                        return _note;
                    }

                    DataTable _dt = null;
                    _sql = " SELECT * FROM Note WHERE noteLocalId = @NoteLocalId AND trash != 1 ";
                    // This read follows the UPDATE in the same transaction, so the returned
                    // lastAccess and accessTimes already include this visit.
                    _dt = mDbTools.ExecSQLReturnTable(_sql, _t, false);

                    // If no row comes back here, loading continues with the bare note built above,
                    // and the lists below are still filled.
                    if (_dt != null && _dt.Rows.Count > 0)
                    {
                        // EncapNote creates a new object that replaces the one built above. The
                        // lists cleared and filled below belong to this new object.
                        _note = EncapNote(_dt.Rows[0]);
                    }

                    #endregion

                    #region 笔记标签

                    _sql =
                        " SELECT * FROM NoteTag, Tag WHERE NoteTag.tagLocalId = Tag.tagLocalId AND Tag.trash = 0 AND NoteTag.trash = 0 AND NoteTag.noteLocalId = @NoteLocalId ";
                    // The join drops links whose Tag row is missing, and the trash tests drop
                    // deleted tags and deleted links.
                    _dt = mDbTools.ExecSQLReturnTable(_sql, _t, false);
                    // Lists are rebuilt from scratch. Only links where both the tag and the link
                    // are live are included.
                    _note.NoteTagList.Clear();
                    if (_dt != null && _dt.Rows.Count > 0)
                    {
                        TNDataTag _tag;
                        foreach (DataRow _dr in _dt.Rows)
                        {
                            _tag = new TNDataTag();
                            // Each field is parsed from its text. A NULL column reads as an empty
                            // string, which long.Parse and int.Parse reject with a FormatException
                            // that the SQLiteException handler does not catch.
                            _tag.TagLocalId = long.Parse(_dr["tagLocalId"].ToString().Trim());
                            _tag.TagName = _dr["tagName"].ToString().Trim();
                            _tag.State = (ESyncState) int.Parse(_dr["syncState"].ToString().Trim());
                            _tag.UserLocalId = long.Parse(_dr["userLocalId"].ToString().Trim());
                            _tag.TagId = long.Parse(_dr["tagId"].ToString().Trim());
                            _tag.Trash = int.Parse(_dr["trash"].ToString().Trim());
                            _tag.Revision = long.Parse(_dr["revision"].ToString().Trim());

                            _note.NoteTagList.Add(_tag);
                        }
                    }
                    #endregion

                    #region 附件
                    _sql =
                        " SELECT * FROM Attachment WHERE noteLocalId = @NoteLocalId AND trash = 0 ";
                    // Only attachments with trash 0 are loaded, and EncapAttList converts every
                    // returned row.
                    _dt = mDbTools.ExecSQLReturnTable(_sql, _t, false);
                    _note.NoteAttList.Clear();
                    if (_dt != null && _dt.Rows.Count > 0)
                        _note.NoteAttList.AddRange(EncapAttList(_dt));
                    #endregion

                    #region 评论

                    // Only comments with status 0 are loaded, newest postTime first.
                    _sql =
                        " SELECT * FROM Comment WHERE noteLocalId = @NoteLocalId AND status = 0 ORDER BY postTime DESC ";
                    // This last query of the transaction is the only call here made without the
                    // false argument. @NoteLocalId is not needed after it.
                    _dt = mDbTools.ExecSQLReturnTable(_sql, _t);
                    // A new list replaces any existing one, because EncapCommon appends to
                    // NoteCommentList rather than clearing it.
                    _note.NoteCommentList = new List<TNDataComment>();
                    if (_dt != null && _dt.Rows.Count > 0)
                    {
                        EncapCommon(_note, _dt);
                    }

                    #endregion
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("GetCompleteNote Error!", ex, "ImplementINote", "Local");
                }
                _t.Commit();
            }
            // Reached after Commit, both for a fully loaded note and for one whose row did not
            // come back from the SELECT.
            return _note;
        }
        #endregion

        #region 查询属于某用户、某分类下的笔记(SQL语句抽取重用)

        /// <summary>
        /// Shared column list for queries that join Note with NoteTag, Category or UnreadNote.
        /// Columns that exist in several tables are qualified with Note., so EncapNote reads the
        /// note's own values. DISTINCT collapses repeats, such as a note with two live tag links in
        /// the tag listings. Callers append FROM and WHERE through string.Format. The list holds
        /// every column EncapNote reads.
        /// </summary>
        private const string SQL =
            " SELECT DISTINCT Note.noteLocalId, title, content, Note.userLocalId, Note.catLocalId, client, source, Note.createTime, Note.lastAccess, Note.lastUpdate, Note.syncState, Note.noteId, Note.contentDigest, Note.accessTimes, Note.trash, Note.revision, share, Note.projectLocalId, Note.readPriv, Note.writePriv, Note.deletePriv, Note.managePriv, Note.comCount, Note.comSyncRevision, Note.comLatestRevision, Note.allowComment, Note.needDownloadContent, Note.noteNickname, Note.createUserId, Note.lbsLongitude, Note.lbsLatitude, Note.lbsRadius, Note.lbsAddress, Note.sourceShowText, Note.sourceHyperLink, Note.sharePassword ";

        #endregion

        #region group讨论组未读笔记
        /// <summary>
        /// Returns the number of unread entries with status 0, where 0 means read.
        /// </summary>
        public int NoteIsUnRead(long noteId, long userLocalId)
        {
            if (mDbTools == null)
                mDbTools = new TNDbTools();

            // Parameters are queued before the try, so only the query itself is wrapped.
            string _strSql = " SELECT COUNT(*) FROM UnreadNote WHERE noteId = @NoteId AND userLocalId = @UserLocalId AND status = 0 ";
            mDbTools.AddParam("@NoteId", noteId);
            mDbTools.AddParam("@UserLocalId", userLocalId);
            try
            {
                int count = 0;
                object obj = mDbTools.ExecSQLReturnObject(_strSql);
                // A null result, or text that is not an integer, is reported as 0, the same as
                // when no entry matches.
                if (obj == null || !int.TryParse(obj.ToString().Trim(), out count))
                    return 0;
                return count;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("SetNoteReaded Error", ex, "TNINoteImp", "Local");
            }
        }

        /// <summary>
        /// Finds the user's live note by its server id, and returns null when none matches.
        /// </summary>
        public TNDataNote GetNoteByServerId(long noteId, long userLocalId)
        {
            if (mDbTools == null)
                mDbTools = new TNDbTools();
            try
            {
                // If several live rows of the user share this server id, only the first row
                // returned is used.
                string _strSql = " SELECT * FROM Note WHERE noteId = @NoteId AND userLocalId = @UserLocalId AND trash = 0 ";
                mDbTools.AddParam("@NoteId", noteId);
                mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                return EncapNote(_dt.Rows[0]);
            }
            catch (SQLiteException ex)
            {
                throw new TNException(ex.Message, ex, "TNINoteImp", "Db");
            }
        }

        /// <summary>
        /// Returns how much of the note is still waiting to be synced, as a sum over the note row
        /// and its pending parts.
        /// </summary>
        public int GetNoteSyncState(long noteLocalId)
        {
            if (mDbTools == null)
                mDbTools = new TNDbTools();
            try
            {
                string _sqlNote = " SELECT syncState FROM Note WHERE noteLocalId = @NoteLocalId ";
                // Each pending tag or attachment row adds its syncState (1) to the note's own
                // state, so 0 means nothing on the note is waiting to sync. Deleted rows count
                // only if they had reached the server (revision or attId > -1). A note id that
                // does not exist with no pending parts gives a null SUM and returns 0.
                string _sqlTag = " SELECT syncState FROM NoteTag WHERE noteLocalId = @NoteLocalId AND syncState = 1 AND (( trash = 0 ) OR ( trash = 1 AND revision > -1 )) ";
                string _sqlAtt = "  SELECT syncState FROM Attachment WHERE noteLocalId = @NoteLocalId AND syncState = 1 AND (( trash = 0 ) OR ( trash = 1 AND attId > -1 )) ";
                // UNION ALL keeps duplicates, so every pending part counts separately. For
                // example, a note with syncState 1, one pending tag link and two pending
                // attachments gives 1 + 1 + 2 = 4. A synced note with no pending parts gives 0.
                string _strSql = " SELECT SUM(syncState) FROM ( {0} UNION ALL {1} UNION ALL {2} ) ";
                mDbTools.AddParam("@NoteLocalId", noteLocalId);
                object _obj = mDbTools.ExecSQLReturnObject(string.Format(_strSql, _sqlNote, _sqlTag, _sqlAtt));
                if (_obj != null)
                {
                    int _result = 0;
                    // A value that does not parse leaves 0.
                    int.TryParse(_obj.ToString().Trim(), out _result);
                    return _result;
                }
            }
            catch (SQLiteException ex)
            {
                throw new TNException("GetNoteSyncState Error!", ex, "ImplementINote", "Local");
            }
            return 0;
        }
        #endregion

        #region 实现INote接口

        /// <summary>
        /// Group notes that have an unread entry for this project, with the unread time and the
        /// nickname from UnreadNote.
        /// </summary>
        public List<TNDataNote> GetNoteListByProjectLocalId(long projectLocalId, TNPageInfo pag)
        {
            if (mDbTools == null)
                mDbTools = new TNDbTools();
            // The join keeps a note only when an UnreadNote entry of this project carries its
            // server id. Binned and deleted notes (trash other than 0) are left out.
            string _sql = string.Format(
                " {0}, UnreadNote.unreadTime, UnreadNote.nickname FROM Note, UnreadNote WHERE Note.noteId = UnreadNote.noteId AND Note.projectLocalId = UnreadNote.projectLocalId AND UnreadNote.projectLocalId = @ProjectLocalId AND Note.trash = 0 ",
                SQL);

            mDbTools.AddParam("@ProjectLocalId", projectLocalId);
            // GetNoteListByPage4 applies only the ordering, and reads the unread time and nickname
            // that this SELECT adds to the column list.
            return GetNoteListByPage4(_sql, pag);
        }

        /// <summary>
        /// Lists the live notes of one live, readable category, paged in the database.
        /// </summary>
        public List<TNDataNote> GetNoteListByCatID(long catLocalId, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _sql =
                "SELECT * FROM Note, Category WHERE Note.catLocalId = Category.catLocalId AND Category.trash = 0 AND Category.readPriv = 1 AND Category.catLocalId = @CatLocalId AND Note.trash = 0 ";
            mDbTools.AddParam("@CatLocalId", catLocalId);
            // Always pages in the database through GetNoteListByPage3, so the total number of
            // matches is not counted here.
            return GetNoteListByPage3(_sql, pag);
        }

        /// <summary>
        /// Lists the user's shared personal notes.
        /// </summary>
        public List<TNDataNote> GetNoteListByOpen(long userLocalId, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // share = 1 selects shared notes, and projectLocalId 0 keeps group notes out.
            string _sql =
                " SELECT * FROM Note WHERE userLocalId = @UserLocalId AND projectLocalId = 0 AND share = 1 AND trash = 0 ";
            mDbTools.AddParam("@UserLocalId", userLocalId);
            // NeedCalculate loads every row to count the total and pages in memory. Otherwise only
            // the requested page is queried.
            if (pag.NeedCalculate)
            {
                return GetNoteListByPage1(_sql, pag);
            }
            return GetNoteListByPage3(_sql, pag);
        }

        /// <summary>
        /// Returns the user's nNotes most recently updated live personal notes, or null when there
        /// are none.
        /// </summary>
        public List<TNDataNote> GetNoteListByLastUpdate(int nNotes, long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _sql =
                "SELECT * FROM Note WHERE userLocalId = @UserLocalId  AND projectLocalId = 0 AND trash = 0 ORDER BY lastUpdate DESC LIMIT @Notes ";
            mDbTools.AddParam("@UserLocalId", userLocalId);
            // LIMIT takes the bound value. nNotes of 0 returns no rows, which GetNoteListByStrSql
            // reports as null. In SQLite a negative value removes the limit.
            mDbTools.AddParam("@Notes", nNotes);
            return GetNoteListByStrSql(_sql);
        }

        #region 取得属于某标签的笔记列表

        /// <summary>
        /// Lists the live personal notes that carry one tag through a live link.
        /// </summary>
        public List<TNDataNote> GetNoteListByTagID(long tagLocalId, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // The DISTINCT in the shared column list keeps a note from repeating if it has more
            // than one live link row for the same tag.
            string _sql =string.Format(
                " {0} FROM Note, NoteTag WHERE Note.noteLocalId = NoteTag.noteLocalId AND projectLocalId = 0 AND Note.trash = 0 AND tagLocalId = @TagLocalId AND NoteTag.trash = 0  ",
                SQL);

            mDbTools.AddParam("@TagLocalId", tagLocalId);
            return GetNoteListByPage3(_sql, pag);
        }

        #endregion

        #region 取得回收站里的笔记列表

        /// <summary>
        /// Lists the user's personal notes in the recycle bin.
        /// </summary>
        public List<TNDataNote> GetNoteListByRecycle(long userLocalId, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // SQLite matches column names regardless of case, so UserLocalId here is the
            // userLocalId column. Only trash 2 is listed, so deleted notes (trash 1) never show.
            string _sql =
                "SELECT * FROM Note WHERE UserLocalId = @UserLocalId AND projectLocalId = 0 AND trash = 2 ";
            mDbTools.AddParam("@UserLocalId", userLocalId);
            return GetNoteListByPage3(_sql, pag);
        }

        #endregion

        #region 浏览分类

        /// <summary>
        /// Lists every live personal note of the user, whatever its category.
        /// </summary>
        public List<TNDataNote> GetNoteListByAllCat(long userLocalId, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _sql =
                "SELECT * FROM Note WHERE userLocalId = @UserLocalId AND projectLocalId = 0 AND trash = 0 ";
            mDbTools.AddParam("@UserLocalId", userLocalId);
            return GetNoteListByPage3(_sql, pag);
        }

        #endregion


        #region 搜索关键字

        /// <summary>
        /// 根据关键字搜索笔记
        /// </summary>
        /// <param name="userLoaclId"></param>
        /// <param name="keyWords"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        public List<TNDataNote> GetNoteListByKeyWords(long userLoaclId, string keyWords, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // keyWords goes to LIKE unchanged, so the caller supplies any % wildcards. For
            // example, '%plan%' matches 'Plan B', because SQLite's LIKE ignores ASCII case by
            // default. 'plan' alone matches only a title or content equal to it.
            string _sql =
                "SELECT * FROM Note WHERE userLocalId = @UserLocalId AND projectLocalId = 0 AND trash = 0 AND (title like @KeyWords OR content like @KeyWords)";
            mDbTools.AddParam("@UserLocalId", userLoaclId);
            mDbTools.AddParam("@KeyWords", keyWords);
            if (pag.NeedCalculate)
            {
                return GetNoteListByPage1(_sql, pag);
            }
            return GetNoteListByPage3(_sql, pag);
        }

        /// <summary>
        /// Searches a group project's notes. The categories must be live and readable.
        /// </summary>
        public List<TNDataNote> GetNoteListByProKeyWords(long projectLocalId, string keyWords, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // Notes in a deleted or unreadable category are left out even when the note itself is
            // live.
            string _sql = string.Format(
                " {0} FROM Note, Category WHERE Note.catLocalId = Category.catLocalId AND Category.readPriv = 1 AND Category.trash = 0 AND Note.projectLocalId = @ProjectLocalId AND Note.trash = 0 AND ( title like @KeyWords OR content like @KeyWords ) ",
                SQL);

            mDbTools.AddParam("@ProjectLocalId", projectLocalId);
            mDbTools.AddParam("@KeyWords", keyWords);

            if (pag.NeedCalculate)
            {
                return GetNoteListByPage1(_sql, pag);
            }
            return GetNoteListByPage3(_sql, pag);
        }
        #endregion

        /// <summary>
        /// Covers the whole day starting at the given time. For example, midnight on day D matches
        /// createTime in [D 00:00, D+1 00:00).
        /// </summary>
        public List<TNDataNote> GetNoteListByTime(long userLoaclId, DateTime time, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _sql =
                "SELECT * FROM Note WHERE userLocalId = @UserLocalId AND createTime >= @BeginTime AND createTime < @EndTime AND projectLocalId = 0 AND trash = 0 ";
            mDbTools.AddParam("@UserLocalId", userLoaclId);
            // Both bounds are raw ticks compared against stored createTime ticks. The time
            // argument must therefore use the same clock, local or UTC, as the code that wrote
            // createTime.
            mDbTools.AddParam("@BeginTime", time.Ticks);
            mDbTools.AddParam("@EndTime", time.AddDays(1).Ticks);
            if (pag.NeedCalculate)
            {
                return GetNoteListByPage1(_sql, pag);
            }
            return GetNoteListByPage3(_sql, pag);
        }

        #region 按标签浏览

        /// <summary>
        /// Lists the user's live personal notes that have at least one live tag link.
        /// </summary>
        public List<TNDataNote> GetNoteListByAllTag(long userLocalId, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // Without DISTINCT, a note with several live links would appear once per link. The
            // shared column list starts with DISTINCT, so each note comes once.
            string _sql =
                string.Format(
                    " {0} FROM Note, NoteTag WHERE Note.noteLocalId = NoteTag.noteLocalId AND Note.userLocalId = @UserLocalId AND projectLocalId = 0 AND Note.trash = 0 AND NoteTag.trash = 0 ",
                    SQL);

            mDbTools.AddParam("@UserLocalId", userLocalId);

            if (pag.NeedCalculate)
            {
                return GetNoteListByPage1(_sql, pag);
            }
            return GetNoteListByPage3(_sql, pag);
        }

        #endregion

        #region 取得NoteID列表所对应的笔记详情 用于数据库端同笔记数据

        /// <summary>
        /// Returns null for an empty list. Ids are inlined as numbers. Notes with trash 1 are
        /// excluded.
        /// </summary>
        public List<TNDataNote> GetNoteListByNoteLocalIdList(List<long> noteLocalIdList)
        {
            if (noteLocalIdList == null || noteLocalIdList.Count == 0)
            {
                return null;
            }
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            StringBuilder _sb = new StringBuilder();
            // Only trash 1 is left out, so notes in the bin (trash 2) are returned too.
            _sb.Append(" SELECT * FROM Note WHERE trash != 1 AND noteLocalId IN ( ");
            foreach (long _id in noteLocalIdList)
            {
                // Each id is appended with a leading space and a trailing comma. Ids 5 and 7 build
                // 'IN (  5 , 7 ,', which becomes 'IN (  5 , 7  )' once the trailing comma is
                // removed and the bracket appended. The ids are longs, so the text is only digits
                // and an optional minus sign.
                _sb.AppendFormat(" {0} ,", _id);
            }
            // Removes the trailing comma. The list is non-empty here because of the check above.
            _sb.Remove(_sb.Length - 1, 1);
            _sb.Append(" )");
            // Ids with no matching row are simply missing from the result. Null means that none
            // matched.
            return GetNoteListByStrSql(_sb.ToString());
        }

        #endregion
        #endregion

        #region 操作

        /// <summary>
        /// Moves all notes in one statement and stamps the same time on the database rows and the
        /// objects.
        /// </summary>
        public void ChangeBelongCategory(List<TNDataNote> noteList, TNDataCategory newCat)
        {
            // Nothing happens for an empty list or a null category.
            if (noteList == null || noteList.Count == 0 || newCat == null) return;
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            StringBuilder _sb = new StringBuilder();
            foreach (TNDataNote _note in noteList)
            {
                // For notes 5 and 7 this builds '5 ,7 ,'. Removing the last character leaves '5 ,7
                // ' for the IN list.
                _sb.AppendFormat("{0} ,", _note.NoteLocalId.ToString());
            }
            // Removes the trailing comma. The list is non-empty because of the early return.
            _sb.Remove(_sb.Length - 1, 1);
            DateTime _date = DateTime.Now;
            // The objects get the new times before the UPDATE runs. If the UPDATE fails, the
            // objects keep the new times while the rows do not.
            foreach (TNDataNote _note in noteList)
            {
                _note.LastAccess = _date;
                _note.LastUpdate = _date;
            }

            // Only the rows get the new catLocalId and the pending state. BelongCat and State on
            // the objects are not changed here.
            string _sql =
                string.Format(
                    "UPDATE Note SET catLocalId = @CatLocalId, lastUpdate = @LastUpdate, lastAccess = @LastAccess, syncState = @SyncState WHERE noteLocalId IN ( {0} ) ",
                    _sb.ToString());
            mDbTools.AddParam("@SyncState", (int)ESyncState.Update);
            mDbTools.AddParam("@CatLocalId", newCat.CatLocalId);
            mDbTools.AddParam("@LastUpdate", _date.Ticks);
            mDbTools.AddParam("@LastAccess", _date.Ticks);
            try
            {
                // This is a single statement, so no TNTrans is used.
                mDbTools.ExecSQL(_sql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("ChangeCategory 失败!", ex, "BaseInfo", "ImplementINote");
            }
        }

        public void SetFalseNoteList(List<TNDataNote> noteList)
        {
            SetNoteListTrueOrFalse(noteList, 2, null);
        }

        public void SetTrueNoteList(List<TNDataNote> noteList, TNDataCategory defaultCat)
        {
            SetNoteListTrueOrFalse(noteList, 0, defaultCat);
        }

        /// <summary>
        /// Trash 2 puts notes in the recycle bin, and 0 restores them. A restored note without a
        /// category is filed under defaultCat, which must then not be null.
        /// </summary>
        private void SetNoteListTrueOrFalse(List<TNDataNote> noteList, int trash,
                                            TNDataCategory defaultCat)
        {
            if (noteList == null || noteList.Count == 0) return;
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // GetWhereIn gives ' noteLocalId IN ( 3 , 8 ) ' for notes 3 and 8, and that text is
            // the whole WHERE condition.
            string _strWhereIn = GetWhereIn(noteList);
            DateTime _date = DateTime.Now;
            using (TNTrans _trans = new TNTrans())
            {
                try
                {
                    string _strSql =
                        string.Format(
                            "UPDATE Note SET trash = @Trash, syncState = 1, lastUpdate = @LastUpdate, lastAccess = @LastAccess WHERE {0} ",
                            _strWhereIn);
                    // syncState is written as the literal 1 in the SQL, while the objects get
                    // ESyncState.Update below.
                    mDbTools.AddParam("@Trash", trash);
                    mDbTools.AddParam("@LastUpdate", _date.Ticks);
                    mDbTools.AddParam("@LastAccess", _date.Ticks);
                    mDbTools.ExecSQL(_strSql, _trans);
                    foreach (TNDataNote _note in noteList)
                    {
                        _note.LastAccess = _date;
                        _note.LastUpdate = _date;
                        _note.Trash = trash;
                        _note.State = ESyncState.Update;
                        // Only a restored note without a category gets this second UPDATE, one
                        // statement per note inside the same transaction. A binned note keeps its
                        // catLocalId as stored.
                        if (_note.BelongCat == null && trash == 0)
                        {
                            // The object's BelongCat stays null, and only the row receives
                            // defaultCat's id.
                            _strSql =
                                " UPDATE Note SET catLocalId = @CatLocalId, lastUpdate = @LastUpdate, lastAccess = @LastAccess WHERE noteLocalId = @NoteLocalId ";
                            // The four values are queued again for each such note, with the same
                            // timestamp as the bulk UPDATE.
                            mDbTools.AddParam("@NoteLocalId", _note.NoteLocalId);
                            mDbTools.AddParam("@CatLocalId", defaultCat.CatLocalId);
                            mDbTools.AddParam("@LastUpdate", _date.Ticks);
                            mDbTools.AddParam("@LastAccess", _date.Ticks);
                            mDbTools.ExecSQL(_strSql, _trans);
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    _trans.RollBack();
                    throw new TNException("SetNoteListTrueOrFalse() 失败 ", ex, "ImplementINote", "Local");
                }
                _trans.Commit();
            }
        }

        /// <summary>
        /// Marks notes, their tag links and attachments as deleted (trash 1) and pending, so the
        /// deletion is sent to the server. The list must not be empty.
        /// </summary>
        public void RemoveNoteList(List<TNDataNote> noteList)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // The one IN condition is reused for all three tables, each of which has a noteLocalId
            // column.
            string _strWhereID = GetWhereIn(noteList);
            DateTime _date = DateTime.Now;
            using (TNTrans _trans = new TNTrans())
            {
                try
                {
                    // The three statements run as one ExecSQL batch that shares these four values.
                    // @LastUpdate and @LastAccess appear only in the Note statement, so tag links
                    // and attachments keep their times.
                    mDbTools.AddParam("@Trash", 1);
                    mDbTools.AddParam("@SyncState", (int)ESyncState.Update);
                    mDbTools.AddParam("@LastUpdate", _date.Ticks);
                    mDbTools.AddParam("@LastAccess", _date.Ticks);
                    StringBuilder _sb = new StringBuilder();
                    // Unlike ClearRecycle, these statements select by id rather than by trash, so
                    // their order does not matter.
                    _sb.AppendFormat(
                        " UPDATE NoteTag SET trash = @Trash, syncState = @SyncState WHERE {0}; ",
                        _strWhereID);
                    _sb.AppendFormat(
                        " UPDATE Attachment SET trash = @Trash, syncState = @SyncState WHERE {0}; ",
                        _strWhereID);
                    _sb.AppendFormat(
                        " UPDATE Note SET trash = @Trash, syncState = @SyncState, lastUpdate = @LastUpdate, lastAccess = @LastAccess WHERE {0}; ",
                        _strWhereID);
                    // The objects in noteList are not updated, so their Trash and State still hold
                    // the old values.
                    mDbTools.ExecSQL(_sb.ToString(), _trans);
                }
                catch (SQLiteException ex)
                {
                    _trans.RollBack();
                    throw new TNException("RemoveNoteList 失败", ex, "ImplementINote", "Local");
                }
                _trans.Commit();
            }
        }

        #region 根据笔记列表取出一个形如 "noteLocalId IN (xx, xx, xx, xx)" 这样的字符串

        /// <summary>
        /// Builds " noteLocalId IN ( 1 , 2 ) " from the notes' local ids. It returns "" for a null
        /// or empty list.
        /// </summary>
        private string GetWhereIn(List<TNDataNote> noteList)
        {
            StringBuilder _strWhere = new StringBuilder();
            if (noteList != null && noteList.Count != 0)
            {
                _strWhere.Append(" noteLocalId IN ( ");
                // The first id goes in without a separator and each later one after ' , ', so no
                // trailing comma has to be removed.
                _strWhere.Append(noteList[0].NoteLocalId.ToString());
                for (int i = 1; i < noteList.Count; i++)
                {
                    _strWhere.Append(" , ");
                    _strWhere.Append(noteList[i].NoteLocalId);
                }
                _strWhere.Append(" ) ");
            }
            return _strWhere.ToString();
        }

        #endregion

        /// <summary>
        /// Only notes in the bin (trash 2) are affected. Attachments and tag links go first,
        /// because they select their notes by "trash = 2", which no longer matches once the notes
        /// are updated.
        /// </summary>
        public void ClearRecycle(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _trans = new TNTrans())
            {
                try
                {
                    // The four values serve all three statements. Only the Note statement uses
                    // @LastUpdate, so tag links and attachments keep their timestamps.
                    mDbTools.AddParam("@Trash", 1);
                    mDbTools.AddParam("@SyncState", (int)ESyncState.Update);
                    mDbTools.AddParam("@LastUpdate", DateTime.Now.Ticks);
                    mDbTools.AddParam("@UserLocalId", userLocalId);
                    // AND trash = 0 leaves attachments that were already deleted untouched, so
                    // their syncState is not raised again.
                    string _sql =
                        " UPDATE Attachment SET trash = @Trash, syncState = @SyncState WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE userLocalId = @UserLocalId AND trash = 2 ) AND trash = 0 ";
                    mDbTools.ExecSQL(_sql, _trans, false);

                    _sql =
                        " UPDATE NoteTag SET trash = @Trash, syncState = @SyncState WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE userLocalId = @UserLocalId AND trash = 2 ) AND trash = 0  ";
                    mDbTools.ExecSQL(_sql, _trans, false);

                    _sql =
                        " UPDATE Note SET trash = @Trash, syncState = @SyncState, lastUpdate = @LastUpdate WHERE userLocalId = @UserLocalId AND trash = 2 ";
                    // The last statement runs without the false argument, after the two earlier
                    // statements used the same queued values.
                    mDbTools.ExecSQL(_sql, _trans);
                }
                catch (SQLiteException ex)
                {
                    _trans.RollBack();
                    throw new TNException("ClearRecycle Error", ex, "ImplementINote", "Local");
                }
                _trans.Commit();
            }
        }

        #endregion

        #region ISyncNoteConflict

        /// <summary>
        /// Records a pair of local note ids as conflicting. Each call inserts a new row without
        /// looking for an existing pair.
        /// </summary>
        public void AddConflictInfo(TNNoteConflictInfo conflict)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                string _strSql =
                    " INSERT INTO NoteConflict(noteLocalIdA, noteLocalIdB ) VALUES (@NoteLocalIdA, @NoteLocalIdB )  ";
                mDbTools.AddParam("@NoteLocalIdA", conflict.NoteLocalIdA);
                mDbTools.AddParam("@NoteLocalIdB", conflict.NoteLocalIdB);
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("AddConflictInfo 失败", ex, "ImplementISyncNoteConflict", "Db");
            }
        }
        #endregion

        #region ISyncNote

        /// <summary>
        /// Makes the note look never uploaded. Note, tags and attachments lose their server ids and
        /// revisions (-1) and are marked for update, so everything is sent again as new. createTime
        /// is reset to now.
        /// </summary>
        public void Set_ResetNote(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    StringBuilder _sb = new StringBuilder();
                    // noteId -1 is the marker that GetAddNoteCmdData selects on, so after the
                    // reset the add-note step picks the note up again.
                    var _sql =
                        " UPDATE Note SET createTime = @CreateTime, syncState = @SyncState, noteId = @NoteNewId, revision = @Revision  WHERE noteLocalId = @NoteLocalId; ";
                    _sb.Append(_sql);
                    _sql =
                      " UPDATE NoteTag SET syncState = @SyncState, revision = @Revision WHERE noteLocalId = @NoteLocalId; ";
                    _sb.Append(_sql);
                    // attId -1 likewise makes the attachments count in GetAddNoteCmdData as new
                    // attachments of the note, as long as they are live and pending.
                    _sql =
                      " UPDATE Attachment SET attId = @AttId, serverUploadFlag = @ServerUploadFlag, uploadFlag = @UploadFlag, syncState = @SyncState, revision = @Revision WHERE noteLocalId = @NoteLocalId; ";
                    _sb.Append(_sql);
                    mDbTools.AddParam("@SyncState", (int)ESyncState.Update);
                    mDbTools.AddParam("@NoteNewId", -1);
                    mDbTools.AddParam("@Revision", -1);
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    mDbTools.AddParam("@UploadFlag", -1);
                    mDbTools.AddParam("@ServerUploadFlag", -1);
                    mDbTools.AddParam("@AttId", -1);
                    mDbTools.AddParam("@CreateTime", DateTime.Now.Ticks);
                    // All three statements run in one batch, so a failure rolls back every one of
                    // them.
                    mDbTools.ExecSQL(_sb.ToString(), _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("ResetNote 失败！", ex, "ImplementISyncNote", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// Finds one pending note that already exists on the server, selected by the command's
        /// field, for the update step.
        /// </summary>
        public TNDataNote Get_Update_Note_Prepare(long userLocalId, int type, ETNDataType dataType)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            string _field = GetField(type);
            if (string.IsNullOrEmpty(_field))
            {
                return null;
            }

            // Picks one pending note with a server id. GetField decides which Note column is
            // compared with the id parameter, despite the parameter's name.
            string _strSql =
                string.Format(
                    " SELECT noteLocalId, Note.revision, noteId, title, contentDigest, needDownloadContent FROM Note WHERE Note.{0} = @UserLocalId AND Note.syncState = @SyncState AND noteId > -1 AND Note.{1} limit 1 ",
                    _field, dataType == ETNDataType.AllCat ? "projectLocalId = 0 " : "projectLocalId > 0 ");

            // dataType AllCat selects personal notes (projectLocalId 0), and any other value
            // selects group notes.
            mDbTools.AddParam("@UserLocalId", userLocalId);
            mDbTools.AddParam("@SyncState", (int)ESyncState.Update);

            try
            {
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                TNDataNote _note = null;
                // The query already has LIMIT 1, and the break keeps only the first row in any
                // case.
                foreach (DataRow _dr in _dt.Rows)
                {
                    // Only the fields the update step reads are filled. The rest keep TNDataNote's
                    // defaults, so this object is not a full note.
                    _note = new TNDataNote();
                    _note.NoteId = long.Parse(_dr["noteId"].ToString().Trim());
                    _note.Revision = long.Parse(_dr["revision"].ToString().Trim());
                    _note.ContentDigest = _dr["contentDigest"].ToString().Trim();
                    _note.NoteLocalId = long.Parse(_dr["noteLocalId"].ToString().Trim());
                    _note.NeedDownloadContent = int.Parse(_dr["needDownloadContent"].ToString().Trim());
                    _note.Title = _dr["title"].ToString().Trim();
                    break;
                }
                return _note;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("Get_Update_Note_Prepare Error", ex, "ImplementISyncNote", "Db");
            }
        }

        /// <summary>
        /// Works like Get_Update_Note_Prepare, but for notes in trash state 3, without the project
        /// filter and without reading needDownloadContent.
        /// </summary>
        public TNDataNote Get_Update_Comments_Note_Prepare(long userLocalId, int type)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            string _field = GetField(type);
            if (string.IsNullOrEmpty(_field))
            {
                return null;
            }

            // Only notes in trash state 3 that have a server id and pending sync are returned.
            string _strSql =
                string.Format(
                    " SELECT noteLocalId, Note.revision, noteId, title, contentDigest FROM Note WHERE Note.{0} = @UserLocalId AND syncState = 1 AND trash = 3 AND  noteId > -1 limit 1",
                    _field);

            // In this query syncState is compared with the literal 1 rather than a bound
            // ESyncState value.
            mDbTools.AddParam("@UserLocalId", userLocalId);


            try
            {
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                TNDataNote _note = null;
                foreach (DataRow _dr in _dt.Rows)
                {
                    _note = new TNDataNote();
                    _note.NoteId = long.Parse(_dr["noteId"].ToString().Trim());
                    _note.Revision = long.Parse(_dr["revision"].ToString().Trim());
                    _note.ContentDigest = _dr["contentDigest"].ToString().Trim();
                    _note.NoteLocalId = long.Parse(_dr["noteLocalId"].ToString().Trim());
                    _note.Title = _dr["title"].ToString().Trim();
                    break;
                }
                return _note;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("同步-读取笔记信息失败", ex, "ImplementISyncNote", "Db");
            }
        }

        /// <summary>
        /// Maps a sync command to the Note column matched against the caller's id. Unlisted
        /// commands give "", and every caller then returns null.
        /// </summary>
        private static string GetField(int type)
        {
            string _field = "";
            // The field chosen decides what the caller's id means: a user, a category, a single
            // note or an attachment local id. For example, AddNote turns the query into
            // 'Note.noteLocalId = @UserLocalId', so only that one note can match.
            switch (type)
            {
                case (int) ETNSyncCmd.AddTags:
                    _field = "userLocalId";
                    break;
                case (int) ETNSyncCmd.SyncNoteByCat:
                    _field = "catLocalId";
                    break;
                case (int) ETNSyncCmd.AddNote:
                case (int) ETNSyncCmd.SyncNoteTag:
                case (int) ETNSyncCmd.SyncAllTagDelte:
                case (int) ETNSyncCmd.AddNoteCmt:
                    _field = "noteLocalId";
                    break;
                case (int) ETNSyncCmd.UploadNoteAtt:
                    _field = "attLocalId";
                    break;
            }
            return _field;
        }

        /// <summary>
        /// Loads a note for upload and checks, in one transaction, that its category exists on the
        /// server.
        /// </summary>
        public TNDataNote Get_Update_Note(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            TNDataNote _note = null;
            using (TNTrans _trans = new TNTrans())
            {
                try
                {
                    // There is no trash or syncState filter, so any row with this id is loaded.
                    string _sql = " SELECT * FROM Note WHERE noteLocalId = @NoteLocalId ";
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    DataTable dt = mDbTools.ExecSQLReturnTable(_sql, _trans, false);
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        // The early return leaves the transaction uncommitted, and nothing has
                        // been written.
                        return null;
                    }
                    _note = EncapNote(dt.Rows[0]);
                    // Notes with trash 3 skip the category lookup.
                    if (_note.Trash != 3)
                    {
                        // EncapNote always attaches a TNDataCategory, so BelongCat is not null
                        // here.
                        mDbTools.AddParam("@CatLocalId", _note.BelongCat.CatLocalId);
                        _sql = " SELECT catId FROM Category WHERE catLocalId = @CatLocalId ";
                        // When the category row is missing, CatId keeps the value TNDataCategory
                        // was created with, and the -1 check below depends on that value.
                        object _obj = mDbTools.ExecSQLReturnObject(_sql, _trans, false);
                        if (_obj != null)
                        {
                            // TryParse writes 0 on failure, so -1 is restored to mark "no server
                            // category".
                            if (!long.TryParse(_obj.ToString().Trim(), out _note.BelongCat.CatId))
                            {
                                _note.BelongCat.CatId = -1;
                            }
                        }
                        // A category without a server id cannot be referenced on the server. The
                        // note's pending flag is dropped so it is not sent.
                        if (_note.BelongCat.CatId == -1)
                        {
                            // The returned object still holds the syncState that was read from the
                            // row before this change.
                            _sql = "UPDATE Note SET syncState = 0 WHERE noteLocalId = @NoteLocalId ";
                            mDbTools.ExecSQL(_sql, _trans);
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    _trans.RollBack();
                    throw new TNException("GetUpdate_NoteData 失败！", ex, "ImplementISyncNote", "Db");
                }
                _trans.Commit();
                // The note is returned even when its pending flag was just dropped. CatId -1 on
                // BelongCat tells the caller that this happened.
                return _note;
            }
        }

        /// <summary>
        /// Marks an uploaded note as synced and stores the server's revision.
        /// </summary>
        public void Finish_Update_Note(long noteLocalId, long revision)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Notes without a server id (-1) are left pending, because only uploaded notes can
                // be marked finished.
                string _strSql =
                    " UPDATE Note SET revision = @Revision, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND noteId > -1 ";
                mDbTools.AddParam("@NoteLocalId", noteLocalId);
                mDbTools.AddParam("@Revision", revision);
                // Tag links and attachments are not touched here. Finish_Update_Note_Tag handles
                // the tag links.
                mDbTools.AddParam("@SyncState", (int) ESyncState.Normal);
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("FinishUpdate_Note_Att Error!", ex, "TNIAttachmentImp", "Db");
            }
        }

        /// <summary>
        /// Collects attachments that exist on the server and have pending changes, grouped under
        /// their notes.
        /// </summary>
        public List<TNDataNote> Get_Update_Note_Att(long userLocalId, int type, ETNDataType dataType)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _field = GetField(type);
            if (string.IsNullOrEmpty(_field))
            {
                return null;
            }
            // needDownloadContent != 2 keeps isolated notes out. Both the attachment and the note
            // must have server ids, because new attachments (attId -1) are counted by
            // GetAddNoteCmdData instead.
            string
                _strSql =
                    string.Format(
                        " SELECT Note.noteLocalId, Note.noteId, Attachment.attId, Attachment.attName, Attachment.type, Attachment.digest, Attachment.size, Attachment.createTime, Attachment.lastAccess, Attachment.accessTimes, Attachment.revision, Attachment.trash FROM  Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND Note.{0} = @UserLocalId AND Note.{1} AND Note.needDownloadContent != 2 AND Attachment.syncState = 1 AND attId > -1 AND noteId > -1  ",
                        _field,
                        dataType == ETNDataType.AllCat ? "projectLocalId = 0" : "projectLocalId > 0 ");
            mDbTools.AddParam("@UserLocalId", userLocalId);

            try
            {
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                // Joined rows repeat the note once per attachment. Grouping by noteLocalId gathers
                // them into one note each. The order of the returned list is not guaranteed.
                Dictionary<long, TNDataNote> _dic = new Dictionary<long, TNDataNote>();
                long _id = -1;
                long _localId = -1;
                TNDataAttachment _att;
                TNDataNote _note;
                foreach (DataRow _dr in _dt.Rows)
                {
                    _id = long.Parse(_dr["noteId"].ToString().Trim());
                    _localId = long.Parse(_dr["noteLocalId"].ToString().Trim());
                    _att = new TNDataAttachment();
                    _att.AttId = long.Parse(_dr["attId"].ToString().Trim());
                    _att.AttName = _dr["attName"].ToString().Trim();
                    _att.Type = (EAttExtension) int.Parse(_dr["type"].ToString().Trim());
                    _att.Size = int.Parse(_dr["size"].ToString().Trim());
                    // Times are rebuilt from the stored ticks in the same way EncapNote does it.
                    _att.CreateTime = new DateTime().AddTicks(long.Parse(_dr["createTime"].ToString().Trim()));
                    _att.LastAccess = new DateTime().AddTicks(long.Parse(_dr["lastAccess"].ToString().Trim()));
                    _att.AccessTimes = int.Parse(_dr["accessTimes"].ToString().Trim());
                    _att.Digest = _dr["digest"].ToString().Trim();
                    _att.Revision = long.Parse(_dr["revision"].ToString().Trim());
                    _att.Trash = int.Parse(_dr["trash"].ToString().Trim());

                    // For rows (note 7, A), (note 7, B) and (note 9, C), the result holds note 7
                    // with A and B, and note 9 with C.
                    if (_dic.ContainsKey(_localId))
                    {
                        _dic[_localId].NoteAttList.Add(_att);
                    }
                    else
                    {
                        _note = new TNDataNote();
                        _note.NoteId = _id;
                        _note.NoteLocalId = _localId;
                        _note.NoteAttList.Add(_att);
                        _dic.Add(_localId, _note);
                    }
                }
                List<TNDataNote> _list = new List<TNDataNote>();
                // The dictionary's values are copied into an array and then into the list.
                TNDataNote[] _notes = new TNDataNote[_dic.Values.Count];
                _dic.Values.CopyTo(_notes, 0);
                _list.AddRange(_notes);
                return _list;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("GetUpdate_Note_AttData失败！", ex, "ImplementISync", "Db");
            }
            catch (Exception ep)
            {
                // Any other exception, such as a FormatException from parsing a column, is wrapped
                // in the same way.
                throw new TNException("GetUpdate_Note_AttData失败！", ep, "ImplementISync", "Db");
            }
        }

        /// <summary>
        /// Collects pending tag links, deletions included, whose tag and note both exist on the
        /// server, grouped under their notes.
        /// </summary>
        public List<TNDataNote> Get_Update_Note_Tag(long userLocalId, int type)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _field = GetField(type);

            if (string.IsNullOrEmpty(_field))
            {
                return null;
            }
            // SyncState = 1  代表需要同步的状态
            string _strSql =
                string.Format(" SELECT Note.noteLocalId, noteId, tagId, NoteTag.revision, NoteTag.trash FROM Note, Tag, NoteTag " +
                              " WHERE Note.noteLocalId = NoteTag.noteLocalId AND NoteTag.tagLocalId = Tag.tagLocalId AND Note.{0} = @UserLocalId AND NoteTag.syncState = 1 AND tagId > -1 AND noteId > -1 ",
                              _field);

            mDbTools.AddParam("@UserLocalId", userLocalId);
            try
            {
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                // One result row per tag link. Rows are grouped into one note per noteLocalId.
                Dictionary<long, TNDataNote> _dic = new Dictionary<long, TNDataNote>();
                long _id = -1;
                long _localId = -1;
                TNDataTag _tag;
                TNDataNote _note;
                foreach (DataRow _dr in _dt.Rows)
                {
                    _id = long.Parse(_dr["noteId"].ToString().Trim());
                    _localId = long.Parse(_dr["noteLocalId"].ToString().Trim());
                    // Only TagId, Revision and Trash are filled. The revision and trash come from
                    // the link, not from the tag.
                    _tag = new TNDataTag();
                    _tag.TagId = long.Parse(_dr["tagId"].ToString().Trim());
                    _tag.Revision = long.Parse(_dr["revision"].ToString().Trim());
                    _tag.Trash = int.Parse(_dr["trash"].ToString().Trim());
                    if (_dic.ContainsKey(_localId))
                    {
                        _dic[_localId].NoteTagList.Add(_tag);
                    }
                    else
                    {
                        _note = new TNDataNote();
                        _note.NoteId = _id;
                        _note.NoteLocalId = _localId;
                        _note.NoteTagList.Add(_tag);
                        _dic.Add(_localId, _note);
                    }
                }
                List<TNDataNote> _list = new List<TNDataNote>();
                TNDataNote[] _notes = new TNDataNote[_dic.Values.Count];
                _dic.Values.CopyTo(_notes, 0);
                _list.AddRange(_notes);
                return _list;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("GetUpdate_Note_TagData失败!", ex, "ImplementISync", "Db");
            }
            catch (Exception ep)
            {
                throw new TNException("GetUpdate_Note_TagData失败！", ep, "ImplementISync", "Db");
            }
        }

        /// <summary>
        /// Marks a note's tag links as synced after upload, in one transaction. array holds server
        /// tag ids that are treated differently from the rest.
        /// </summary>
        public void Finish_Update_Note_Tag(long revision, long noteLocalId, System.Collections.ArrayList array)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    // All three values are shared by the one or two statements below.
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    mDbTools.AddParam("@Revision", revision);
                    mDbTools.AddParam("@SyncState", (int) ESyncState.Normal);
                    StringBuilder _sb = new StringBuilder();


                    // Tags listed in the array are only marked synced and keep their revision. All
                    // other tags with a server id on this note also get the new revision.
                    if (array != null && array.Count != 0)
                    {
                        // For array {11, 12}, this statement ends in 'tagId IN ( 11 ,12  ) )' once
                        // the trailing comma is removed and the two brackets are appended.
                        _sb.Append(
                            "UPDATE NoteTag SET syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND tagLocalId IN ( SELECT tagLocalId FROM Tag WHERE tagId IN ( ");
                        foreach (var i in array)
                        {
                            long _tagId;
                            // An entry that cannot be parsed becomes 0, which matches no tag,
                            // because tagId 0 is excluded by "tagId > 0" and no real id is 0 here.
                            long.TryParse(i.ToString(), out _tagId);
                            _sb.AppendFormat("{0} ,", _tagId);
                        }
                        // Drops the trailing comma left by the loop. The array is non-empty here,
                        // so there is always one to drop.
                        _sb.Remove(_sb.Length - 1, 1);
                        _sb.Append(" ) )");
                        mDbTools.ExecSQL(_sb.ToString(), _t, false);
                        // A fresh builder starts the second statement, so the first statement is
                        // not sent again.
                        _sb = new StringBuilder();
                    }

                    // With no array, every tag link of the note whose tag has a server id gets the
                    // new revision and the synced state.
                    _sb.Append(" UPDATE NoteTag SET revision = @Revision , syncState = @SyncState WHERE noteLocalId = @NoteLocalId  AND tagLocalId IN ( SELECT tagLocalId FROM Tag WHERE tagId > 0 ");

                    if (array != null && array.Count != 0)
                    {
                        // For {11, 12}, this adds ' AND tagId NOT IN ( 11 ,12  )' inside the
                        // subquery, which the following ' ) ' closes.
                        _sb.Append(" AND tagId NOT IN ( ");
                        foreach (var i in array)
                        {
                            long _tagId;
                            long.TryParse(i.ToString(), out _tagId);
                            _sb.AppendFormat("{0} ,", _tagId);
                        }
                        _sb.Remove(_sb.Length - 1, 1);
                        _sb.Append(" )");
                    }
                    _sb.Append(" ) ");
                    // This runs whether or not the array branch ran, and it is always the last
                    // statement of the transaction.
                    mDbTools.ExecSQL(_sb.ToString(), _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("FinishUpdate_Note_Tag失败!", ex, "TNIAttachmentImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// Stores the server id that was assigned to a newly uploaded note.
        /// </summary>
        public void FinishAddNoteCmd(long noteId, long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // syncState is not changed here. Get_Update_Note_Prepare selects pending notes
                // with noteId > -1, so a note that is still pending becomes a candidate for that
                // step.
                string _strSql = " UPDATE Note SET noteId = @NoteId WHERE noteLocalId = @NoteLocalId ";
                mDbTools.AddParam("@NoteId", noteId);
                mDbTools.AddParam("@NoteLocalId", noteLocalId);
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("设置Note的Id值失败", ex, "ImplementISyncNote", "Db");
            }
        }

        /// <summary>
        /// Returns null when the command type has no field or no note waits to be added. Otherwise
        /// it maps noteLocalId to {"noteId", "num"}.
        /// </summary>
        public Dictionary<long, Dictionary<string, long>> GetAddNoteCmdData(long userLocalId, int type,
                                                                            ETNDataType dataType)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            try
            {
                string _field = GetField(type);
                if (string.IsNullOrEmpty(_field))
                {
                    return null;
                }

                // syncState = 1 代表 需要同步
                string _strSql =
                    string.Format(
                        " SELECT noteLocalId, noteId FROM Note WHERE {0} = @UserLocalId AND noteId = -1 AND trash != 1 AND syncState = 1 AND Note.{1} ORDER BY noteLocalId ",
                        _field, dataType == ETNDataType.AllCat ? "projectLocalId = 0 " : "projectLocalId > 0 ");

                // The first query lists new (noteId -1), non-deleted, pending notes matched by the
                // command's field, in local id order.
                mDbTools.AddParam("@UserLocalId", userLocalId);
                // @UserLocalId is not bound again for the second query, which relies on it still
                // being queued after this call.
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql, null, false);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }

                // trash IN (0, 2, 3)
                // 只需判断数量 每个附件添加成发送一条命令
                // 必须要有附件的 不能为0
                _strSql =
                    string.Format(
                        " SELECT Note.noteLocalId AS id, COUNT(attId) AS num FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND Note.{0} = @UserLocalId AND noteId = -1 AND Note.trash IN(0, 2, 3) AND Note.syncState = 1 AND Attachment.attId = -1 AND Attachment.trash = 0 AND Attachment.syncState = 1 GROUP BY Note.noteLocalId ORDER BY Note.noteLocalId ",
                        _field);

                // The second query counts, for each new note, the attachments that are new (attId
                // -1), live and pending. A note without any such attachment has no row.
                DataTable _dtTemp = mDbTools.ExecSQLReturnTable(_strSql);
                Dictionary<long, Dictionary<string, long>> _dic =
                    new Dictionary<long, Dictionary<string, long>>();
                long _id = 0;
                long _noteId = 0;
                long _num = 0;

                Dictionary<string, long> _dicTemp = null;
                // Each entry starts with the key "noteId". "num" is added afterwards, so every
                // returned entry holds both keys.
                foreach (DataRow _dr in _dt.Rows)
                {
                    _id = long.Parse(_dr["noteLocalId"].ToString().Trim());
                    if (!_dic.ContainsKey(_id))
                    {
                        _dicTemp = new Dictionary<string, long>();
                        _noteId = long.Parse(_dr["noteId"].ToString().Trim());
                        _dicTemp.Add("noteId", _noteId);
                        _dic.Add(_id, _dicTemp);
                    }
                }
                // No pending attachments (an empty result or an empty aggregate) gives every note
                // a num of 0.
                if (_dtTemp == null || _dtTemp.Rows.Count == 0 || _dtTemp.Rows[0][0].ToString().Trim() == "")
                {
                    foreach (long i in _dic.Keys)
                    {
                        int _i = (int) i;
                        _dicTemp = _dic[_i];
                        _dicTemp.Add("num", 0);
                    }
                    return _dic;
                }
                foreach (DataRow _dr in _dtTemp.Rows)
                {
                    _id = long.Parse(_dr["id"].ToString().Trim());
                    // num is parsed as an int and stored as a long. For example, note 12 with two
                    // such attachments ends as {noteId: -1, num: 2}.
                    _num = int.Parse(_dr["num"].ToString().Trim());
                    // A count for a note that the first query did not list is dropped.
                    if (_dic.ContainsKey(_id))
                    {
                        _dic[_id].Add("num", _num);
                    }
                }
                foreach (long _i in _dic.Keys)
                {
                    // Count 1 means only "noteId" was added. The note had no pending attachments,
                    // so num is 0.
                    if (_dic[_i].Count == 1)
                    {
                        _dic[_i].Add("num", 0);
                    }
                }
                return _dic;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("读取ADD_NOTE数据失败!", ex, "ImplementISyncNote", "Db");
            }
        }

        /// <summary>
        /// Applies a server-side deletion to the local copy, which is found by its server id, in
        /// one transaction.
        /// </summary>
        public void SetNoteTrashByServerID(long userLocalId, long noteId, long revision)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            using (TNTrans _trans = new TNTrans())
            {
                try
                {
                    // Deleted-on-server notes get revision 1 and comSyncRevision 1 regardless of
                    // the revision argument. They are marked synced so they are never uploaded.
                    mDbTools.AddParam("@Revision", 1);
                    // @NoteId and @UserLocalId serve the lookup, and @Revision, queued above,
                    // serves the UPDATE batch.
                    mDbTools.AddParam("@NoteId", noteId);
                    mDbTools.AddParam("@UserLocalId", userLocalId);
                    string _sql =
                        " SELECT noteLocalId FROM Note WHERE userLocalId = @UserLocalId AND noteId = @NoteId ;";
                    object _obj = mDbTools.ExecSQLReturnObject(_sql, _trans, false);
                    long _noteLocalId = 0;
                    // An unknown server id, or a local id of 0, means there is nothing to delete.
                    // Queued parameters are cleared because the early return skips the statement
                    // that would use them.
                    if (_obj == null || !long.TryParse(_obj.ToString().Trim(), out _noteLocalId) || _noteLocalId == 0)
                    {
                        mDbTools.Clear();
                        return;
                    }
                    // @NoteLocalId can only be queued now, because its value comes from the
                    // lookup.
                    mDbTools.AddParam("@NoteLocalId", _noteLocalId);

                    StringBuilder _sb = new StringBuilder();

                    // trash = 1 为被删除状态 需设置 syncState = 0 设置成同步状态
                    _sql =
                        " UPDATE Note SET trash = 1, syncState = 0, revision = @Revision, comSyncRevision = @Revision WHERE noteLocalId = @NoteLocalId ; ";
                    // The note's tag links and attachments are also marked deleted and synced, so
                    // none of them is uploaded.
                    _sb.Append(_sql);
                    _sql = " UPDATE NoteTag SET trash = 1, syncState = 0 WHERE noteLocalId = @NoteLocalId ; ";
                    _sb.Append(_sql);
                    _sql =
                        " UPDATE Attachment SET trash = 1, syncState = 0 WHERE noteLocalId = @NoteLocalId ; ";
                    _sb.Append(_sql);
                    _sql =
                        " UPDATE Comment SET status = 0 WHERE noteLocalId = @NoteLocalId ; ";
                    _sb.Append(_sql);

                    // The four statements go as one batch, and the note's comments get status 0.
                    mDbTools.ExecSQL(_sb.ToString(), _trans);
                }
                catch (SQLiteException ex)
                {
                    _trans.RollBack();
                    throw new TNException("SetTrashByServerNoteID Error !", ex, "ImplementISyncNote", "Db");
                }
                _trans.Commit();
            }
        }

        /// <summary>
        /// Builds the request data for syncing one note by id, including the revision to start
        /// from, in one transaction.
        /// </summary>
        public TNDataNote GetSyncNoteByIdCmdData(long userLocalId, long noteId, int type)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            TNDataNote _note = null;
            using (TNTrans _trans = new TNTrans())
            {
                try
                {
                    // By default noteId is the server id, and the note must belong to the user.
                    string _typeField = "noteId";
                    string _andSql = " AND userLocalId = @UserLocalId ";

                    // With type 1 the noteId argument is matched against noteLocalId and not
                    // against the server id. Only notes that already have a server id (noteId > 0)
                    // qualify, for any user.
                    if (type == 1)
                    {
                        _typeField = "noteLocalId";
                        _andSql = "AND noteId > 0"; // 参数type 为 1 时 不再使用userlocalId 查询
                    }

                    string _sql =
                        string.Format(
                            " SELECT noteId, noteLocalId, revision, contentDigest, syncState, comSyncRevision, comLatestRevision,  needDownloadContent FROM Note WHERE {0} = @NoteId {1}",
                            _typeField, _andSql);
                    // @UserLocalId is queued for both types, although the SQL for type 1 does not
                    // refer to it.
                    mDbTools.AddParam("@NoteId", noteId);
                    mDbTools.AddParam("@UserLocalId", userLocalId);
                    DataTable _dt = mDbTools.ExecSQLReturnTable(_sql, _trans, false);
                    if (_dt == null || _dt.Rows.Count == 0)
                    {
                        return null;
                    }
                    // Only the first row is used.
                    foreach (DataRow _dr in _dt.Rows)
                    {
                        _note = new TNDataNote();
                        // NoteId is overwritten again from the row below. For type 1 the returned
                        // NoteId is the server id and not the argument.
                        _note.NoteId = noteId;
                        _note.Revision = long.Parse(_dr["revision"].ToString().Trim());
                        _note.ComSyncRevision = long.Parse(_dr["comSyncRevision"].ToString().Trim());
                        _note.ComLatestRevision = long.Parse(_dr["comLatestRevision"].ToString().Trim());
                        _note.ContentDigest = _dr["contentDigest"].ToString().Trim();
                        _note.NoteLocalId = long.Parse(_dr["noteLocalId"].ToString().Trim());
                        _note.NoteId = long.Parse(_dr["noteId"].ToString().Trim());
                        _note.State = (ESyncState)int.Parse(_dr["syncState"].ToString().Trim());
                        _note.NeedDownloadContent = int.Parse(_dr["needDownloadContent"].ToString().Trim());
                        break;
                    }

                    // 只返回一个 最小的 revision
                    // 这样可以确保所有的同一个笔记下的附件和标签都能取到
                    mDbTools.AddParam("NoteLocalId", _note.NoteLocalId);

                    // MIN over attachment and tag revisions lets the sync request start from the
                    // oldest revision still held by any part of the note. Nothing newer on the
                    // server is then skipped. For example, note 50, attachment 42 and tag 47 send
                    // 42.
                    _sql = " SELECT MIN(Attachment.revision) FROM Note, Attachment WHERE Note.noteLocalId = Attachment.noteLocalId AND Note.noteLocalId = @NoteLocalId AND Attachment.revision > 0 AND Attachment.attId > 0 AND Attachment.syncState = 0 ";
                    // Attachments count here only when they are synced (syncState 0) and have a
                    // server id and a positive revision. Pending attachments are left out.
                    DataTable _dtAttTemp = mDbTools.ExecSQLReturnTable(_sql, _trans, false);
                    // Tag links count under the same rule, except that there is no server id test.
                    _sql = " SELECT MIN(NoteTag.revision) FROM Note, NoteTag WHERE Note.noteLocalId = NoteTag.noteLocalId AND Note.noteLocalId = @NoteLocalId AND NoteTag.revision > 0  AND NoteTag.syncState = 0 ";
                    DataTable _dtTagTemp = mDbTools.ExecSQLReturnTable(_sql, _trans);

                    // The long.MaxValue start is replaced at once by the note's own revision, so
                    // the result never exceeds that revision.
                    long _maxRevision = long.MaxValue;

                    long _tempRevision = 0;

                    _maxRevision = _note.Revision;

                    // The comment revision only lowers the starting point when it is positive,
                    // lower than the current minimum, and not ahead of the latest comment
                    // revision. For example, revision 50, comSyncRevision 30 and comLatestRevision
                    // 40 give 30. comSyncRevision 0 leaves 50.
                    if (_note.ComSyncRevision > 0 && _note.ComSyncRevision < _maxRevision && _note.ComSyncRevision <= _note.ComLatestRevision)
                    {
                        _maxRevision = _note.ComSyncRevision;
                    }

                    if (_dtAttTemp != null && _dtAttTemp.Rows.Count > 0)
                    {
                        long.TryParse(_dtAttTemp.Rows[0][0].ToString(), out _tempRevision);
                        // A MIN over no rows yields an empty value. TryParse then gives 0, which
                        // the "> 0" test ignores.
                        if (_tempRevision > 0 && _tempRevision < _maxRevision)
                        {
                            _maxRevision = _tempRevision;
                        }
                    }
                    if (_dtTagTemp != null && _dtTagTemp.Rows.Count > 0)
                    {
                        long.TryParse(_dtTagTemp.Rows[0][0].ToString(), out _tempRevision);
                        if (_tempRevision > 0 && _tempRevision < _maxRevision)
                        {
                            _maxRevision = _tempRevision;
                        }
                    }
                    // The returned Revision is this minimum, not the stored note revision, while
                    // the other fields are the row's values.
                    _note.Revision = _maxRevision;
                }
                catch (SQLiteException ex)
                {
                    _trans.RollBack();
                    throw new TNException("获取SYNC_NOTE_BY_ID命令所需要的数据失败!", ex, "ImplementISyncNote", "Db");
                }
                _trans.Commit();
                // Returned after Commit. The transaction only read data.
                return _note;
            }
        }

        /// <summary>
        /// Applies the server's copy of a note, together with its comment counters, tag links and
        /// attachments, in one transaction, unless local edits are pending.
        /// </summary>
        public void FinishSyncNoteByIdCmd(TNDataNote note)
        {
            // Notes with trash 3 are never written back from this response.
            if (note == null || note.Trash == 3)
                return;
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _trans = new TNTrans())
            {
                try
                {

                    // Setting the state before the UPDATE makes the row be written with syncState
                    // Normal.
                    note.State = ESyncState.Normal;
                    // _strSql and _dt are passed by reference to the tag and attachment helpers.
                    // After those calls they hold the last SQL and table the helpers used.
                    string _strSql = "";
                    object _obj = "";
                    DataTable _dt = null;

                    int _syncState = 0;
                    _strSql = " SELECT syncState FROM Note WHERE noteLocalId = @NoteLocalId; ";
                    mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                    _obj = mDbTools.ExecSQLReturnObject(_strSql, _trans, false);
                    // A local syncState of 1 means unsent local edits. The server copy is then not
                    // applied, so it cannot overwrite them. A missing row also ends here without
                    // changes.
                    if (_obj == null ||
                        !int.TryParse(_obj.ToString().Trim(), out _syncState) || _syncState == 1)
                    {
                        // Returning here leaves the transaction uncommitted, although note.State
                        // was already set to Normal in memory. Only a SELECT has run.
                        return;
                    }

                    // A response that carries a category updates every note field below. A
                    // response without one updates at most the content.
                    if (note.BelongCat != null)
                    {
                        // 根据catId找到catLocalId
                        _strSql =
                            " SELECT catLocalId, trash, pCatLocalId FROM Category WHERE userLocalId = @UserLocalId AND catId = @CatId ";
                        mDbTools.AddParam("@CatId", note.BelongCat.CatId);
                        // The lookup uses TNDataUser.S.UserLocalId rather than a user id passed
                        // in.
                        mDbTools.AddParam("@UserLocalId", TNDataUser.S.UserLocalId);
                        _dt = mDbTools.ExecSQLReturnTable(_strSql, _trans, false);
                        long _catLocalId = -1;
                        long _catPCatLocalId = -1;
                        // Both ids start at -1 and stay there when no category has this server id
                        // or a value does not parse.
                        if (_dt != null && _dt.Rows.Count > 0)
                        {
                            if (!long.TryParse(_dt.Rows[0]["catLocalId"].ToString(), out _catLocalId))
                            {
                                _catLocalId = -1;
                            }
                            if (!long.TryParse(_dt.Rows[0]["pCatLocalId"].ToString(), out _catPCatLocalId))
                            {
                                _catPCatLocalId = -1;
                            }
                        }

                        // This runs even when the category was not found, in which case the parent
                        // id passed is -1.
                        TNFactory.ResetTrash(_catPCatLocalId, _trans, mDbTools);

                        // 若未找到 说明版本记录已无，即需要重新更新版本记录 corner case
                        if (_catLocalId == -1)
                        {
                            // ReSyncNoteById commits the transaction itself. That is why the
                            // caller returns immediately instead of reaching the Commit at the
                            // end.
                            ReSyncNoteById(_trans, _strSql, note.NoteLocalId);
                            return;
                        }
                        // 检查父分类是否已被删除 若已删除 应将该分类的trash重置 sync设为0
                        int _effortLines = 1;
                        // _effortLines starts at 1, so a category with no parent (pCatLocalId 0 or
                        // -1) passes the check below. With parent 15, it becomes the number of
                        // rows this UPDATE changed: 1 if row 15 exists and 0 if not.
                        if (_catPCatLocalId > 0)
                        {
                            _strSql =
                                " UPDATE Category SET trash = 0, syncState = 0 WHERE catLocalId = @PCatLocalId ";
                            mDbTools.AddParam("@PCatLocalId", _catPCatLocalId);
                            _effortLines = mDbTools.ExecSQL(_strSql, _trans, false);
                        }
                        // Zero affected rows means the parent category id is not in the local
                        // Category table. The note is then treated like a missing category.
                        if (_effortLines == 0)
                        {
                            // 更新分类的受影响行数为 0 意味该笔记已从服务端分类中移除
                            ReSyncNoteById(_trans, _strSql, note.NoteLocalId);
                            return;
                        }
                        // From here on, BelongCat holds the local category id that the note UPDATE
                        // binds.
                        note.BelongCat.CatLocalId = _catLocalId;
                        // 如果本地中 分类为删除状态 则取消删除 若不为删除状态 则不用恢复
                        if (_dt != null && _dt.Rows.Count > 0 && note.Trash != 1 &&
                            int.Parse(_dt.Rows[0]["trash"].ToString().Trim()) == 1)
                        {
                            // Uses the @CatId and @UserLocalId that were queued for the category
                            // lookup.
                            _strSql = " UPDATE Category SET trash = 0 WHERE userLocalId = @UserLocalId AND catId = @CatId ";
                            mDbTools.ExecSQL(_strSql, _trans);
                        }
                        else
                        {
                            // Clears the category parameters that are still queued when no restore
                            // ran.
                            mDbTools.Clear();
                        }

                        StringBuilder _sb = new StringBuilder();
                        // revision is not in this SET list. It is stamped at the end of the method
                        // unless the note is isolated.
                        _sb.Append(" UPDATE NOTE SET trash = @Trash, catLocalId = @CatLocalId, client = @Client, source = @Source , createTime = @CreateTime, lastAccess = @LastAccess, lastUpdate = @LastUpdate , accessTimes = @AccessTimes, syncState = @SyncState, share = @Share, allowComment = @AllowComment ");

                        // 笔记权限
                        _sb.Append(" , readPriv = @ReadPriv, writePriv = @WritePriv, deletePriv = @DeletePriv, managePriv = @ManagePriv, noteNickname = @NoteNickname ");

                        // 笔记地理位置
                        _sb.Append(" , createUserId = @CreateUserId, lbsLongitude = @LbsLongitude, lbsLatitude = @LbsLatitude, lbsRadius = @LbsRadius, lbsAddress = @LbsAddress ");

                        // 笔记信源信息
                        _sb.Append(" , sourceShowText = @ShowText, sourceHyperLink = @HyperLink, sharePassword = @SharePassword ");

                        // 标题 和 内容 需要传 null 做判断 也就是 只要返回的数据有更改才会更新该表 如果 笔记列表 取数据 取全部 那么可以全部更新 如果不成 所有字段都
                        // 需要考虑做判断
                        if (note.Title != null)
                        {
                            // A null Title keeps the stored title, while an empty string
                            // overwrites it.
                            _sb.Append(", title = @Title ");
                            mDbTools.AddParam("@Title", note.Title);
                        }

                        if (note.Content != null)
                        {
                            _sb.Append(
                                ", content = @Content, contentDigest = @ContentDigest, needDownloadContent = @NeedDownloadContent ");
                            mDbTools.AddParam("@Content", note.Content);
                            mDbTools.AddParam("@ContentDigest", note.ContentDigest);
                            // Receiving the content clears the needDownloadContent flag.
                            mDbTools.AddParam("@NeedDownloadContent", 0);
                        }
                        _sb.Append(" WHERE noteLocalId = @NoteLocalId ");

                        mDbTools.AddParam("@Trash", note.Trash);
                        mDbTools.AddParam("@CatLocalId", note.BelongCat.CatLocalId);
                        mDbTools.AddParam("@Client", note.Client);
                        mDbTools.AddParam("@Source", note.Source);
                        mDbTools.AddParam("@CreateTime", note.CreateTime.Ticks);

                        // 此处的 LastAcess 是服务端最后的更新信息 而不是本地的 
                        mDbTools.AddParam("@LastAccess", note.LastAccess.Ticks);
                        mDbTools.AddParam("@LastUpdate", note.LastUpdate.Ticks);
                        mDbTools.AddParam("@AccessTimes", note.AccessTimes);
                        mDbTools.AddParam("@SyncState", (int)note.State);
                        // @Revision, @ComCount and @ComLatestRevision are queued but not
                        // referenced by this statement. The comment helper and the final stamp
                        // queue their own values.
                        mDbTools.AddParam("@Revision", note.Revision);
                        mDbTools.AddParam("@Share", note.Share);
                        mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                        mDbTools.AddParam("@ComCount", note.ComCount);
                        mDbTools.AddParam("@ComLatestRevision", note.ComLatestRevision);
                        mDbTools.AddParam("@AllowComment", note.AllowComment);
                        mDbTools.AddParam("@ReadPriv", note.ReadPriv);
                        mDbTools.AddParam("@WritePriv", note.WritePriv);
                        mDbTools.AddParam("@DeletePriv", note.DeletePriv);
                        mDbTools.AddParam("@ManagePriv", note.ManagePriv);
                        mDbTools.AddParam("@NoteNickname", note.CreatorNickname);
                        mDbTools.AddParam("@CreateUserId", note.CreateUserId);
                        mDbTools.AddParam("@LbsLongitude", note.LbsLongitude);
                        mDbTools.AddParam("@LbsLatitude", note.LbsLatitude);
                        mDbTools.AddParam("@LbsRadius", note.LbsRadius);
                        mDbTools.AddParam("@LbsAddress", note.LbsAddress);
                        mDbTools.AddParam("@ShowText", note.SourceShowText);
                        mDbTools.AddParam("@HyperLink", note.SourceHyperLink);
                        mDbTools.AddParam("@SharePassword", note.SharePassword);
                        // The category restores above and this write are applied together or not
                        // at all.
                        mDbTools.ExecSQL(_sb.ToString(), _trans);
                    }
                    else if (note.Content != null)
                    {
                        // Without a category in the response, only the content is written, and
                        // only when it is present. The other note fields keep their stored values.
                        _strSql =
                            " UPDATE NOTE SET content = @Content, contentDigest = @ContentDigest, needDownloadContent = @NeedDownloadContent WHERE noteLocalId = @NoteLocalId ";
                        mDbTools.AddParam("@Content", note.Content);
                        mDbTools.AddParam("@ContentDigest", note.ContentDigest);
                        mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                        mDbTools.AddParam("@NeedDownloadContent", 0);
                        mDbTools.ExecSQL(_strSql, _trans);
                    }

                    // 评论
                    _strSql = Sync_note_by_id_Comment(note, _trans, _strSql);

                    // NoteTag && Attachment
                    Sync_note_by_id_NoteTag(note, _trans, ref _strSql, ref _dt);
                    // Attachments are applied last, after the comment counters and tag links. All
                    // three run in this transaction, so a failure in any of them also rolls back
                    // the note update.
                    Sync_note_by_id_Att(note, _trans, ref _strSql, ref _dt);
                
                    // needDownloadContent 2 marks an isolated note. The final revision stamp is
                    // skipped so the note is fetched again later. Only tag and attachment rows
                    // already in sync and carrying a revision follow the note's revision.
                    if (note.NeedDownloadContent != 2)
                    {
                        mDbTools.AddParam("@Revision", note.Revision);
                        mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                        _strSql =
                            "  UPDATE Note SET syncState = 0, revision = @Revision WHERE noteLocalId = @NoteLocalId" +
                            " ; UPDATE NoteTag SET revision = @Revision WHERE noteLocalId = @NoteLocalId AND syncState = 0 AND revision > -1 " +
                            " ; UPDATE Attachment SET revision = @Revision WHERE noteLocalId = @NoteLocalId AND syncState = 0 AND revision > -1;";
                        // The note and its synced parts now share the server's revision, which
                        // GetSyncNoteByIdCmdData uses as the starting point next time.
                        mDbTools.ExecSQL(_strSql, _trans);
                    }
                }
                catch (SQLiteException ex)
                {
                    _trans.RollBack();
                    throw new TNException("处理Sync_NOTE_BY_ID回发的数据 失败!", ex, "ImplementISyncNote", "Db");
                }
                _trans.Commit();
            }
        }

        /// <summary>
        /// Stores the server's comment count and latest comment revision on the note.
        /// </summary>
        private string Sync_note_by_id_Comment(TNDataNote note, TNTrans t, string strSql)
        {
            // ComCount -1 means the response carried no comment info, so the stored counters are
            // kept.
            if (note.ComCount > -1)
            {
                // Only the counters are stored here. The comment rows themselves come from
                // Finish_Sync_Comment.
                strSql = " UPDATE NOTE SET comCount = @ComCount, comLatestRevision = @ComLatestRevision WHERE noteLocalId = @NoteLocalId ";
                mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                mDbTools.AddParam("@ComCount", note.ComCount);
                mDbTools.AddParam("@ComLatestRevision", note.ComLatestRevision);
                mDbTools.ExecSQL(strSql, t);
            }
            // Returns the last SQL text, or the caller's text unchanged when nothing ran.
            return strSql;
        }

        /// <summary>
        /// Adds or updates a NoteTag row for each tag the server sent, mapping server tag ids to
        /// local ones.
        /// </summary>
        private void Sync_note_by_id_NoteTag(TNDataNote note, TNTrans t, ref string strSql, ref DataTable dtTemp)
        {
            if (note.NoteTagList != null && note.NoteTagList.Count != 0)
            {
                TNDataNoteTag _noteTag = null;
                long _noteLocalId = note.NoteLocalId;
                long _tagLocalId = -1;
                int _trash = 0;
                foreach (TNDataTag tag in note.NoteTagList)
                {
                    // 根据 ServerTagId 将Id赋值给 LocalTagId
                    mDbTools.AddParam("@NoteId", note.NoteId);
                    // @NoteId is queued on every pass, although the tag lookup does not use it.
                    // Tags are matched by server id only, without a user filter.
                    mDbTools.AddParam("@TagId", tag.TagId);
                    strSql = " SELECT tagLocalId, trash FROM Tag WHERE tagId = @TagId  ";
                    dtTemp = mDbTools.ExecSQLReturnTable(strSql, t, false);

                    // The server tag is unknown locally. A live link to it cannot be stored, so
                    // the whole note is isolated with needDownloadContent 2 and syncState 0. A
                    // deleted link to an unknown tag is simply ignored.
                    if (dtTemp == null || dtTemp.Rows.Count == 0)
                    {
                        if (tag.Trash != 1)
                        {
                            // Sync_State = 0 ; 说明这里是因为Other端标签删除了 造成此次操作  所以设置隔离状态
                            new TNUtils().WriteLog("SYNC_NOTE_BY_ID Tag 丢失 已set needDownloadContent ", ELogType.BugReport);
                            strSql =
                                " UPDATE Note SET needDownloadContent = 2, syncState = 0 WHERE noteLocalId = @NoteLocalId; ";
                            mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                            // The loop goes on after isolating the note, so the note's other tags
                            // are still stored.
                            mDbTools.ExecSQL(strSql, t, false);
                        }
                    }
                    else
                    {
                        // TryParse gives 0 when a value does not parse.
                        long.TryParse(dtTemp.Rows[0]["tagLocalId"].ToString(), out _tagLocalId);
                        int.TryParse(dtTemp.Rows[0]["trash"].ToString(), out _trash);

                        // 将本地不存在的 添加 已存在的 更改 对于每次取回来的数据  都可当作需要添加的数据进行操作

                        strSql =
                            " SELECT NoteTag.noteLocalId, NoteTag.tagLocalId FROM NoteTag WHERE noteLocalId = @NoteLocalId AND tagLocalId = @TagLocalId  ";
                        // @TagLocalId and @NoteLocalId serve the existence check. Before that
                        // check, the optional Tag restore also uses @TagLocalId.
                        mDbTools.AddParam("@TagLocalId", _tagLocalId);
                        mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);

                        // 当笔记标签Trash 回退为 0 时 取出的笔记是 1 时 需要 将 笔记的标签恢复
                        if (tag.Trash == 0 && _trash == 1)
                        {
                            string _restoreSql = " UPDATE Tag set trash = 0 WHERE tagLocalId = @TagLocalId ";
                            // Only the tag's trash changes, and its syncState stays as stored.
                            mDbTools.ExecSQL(_restoreSql, t, false);
                        }

                        // The existence check runs after the restore. Its result decides between
                        // INSERT and UPDATE, so each server tag leaves exactly one NoteTag row per
                        // note.
                        dtTemp = mDbTools.ExecSQLReturnTable(strSql, t);
                        // The link takes its trash, revision and syncState from the server's tag
                        // object.
                        _noteTag = new TNDataNoteTag();
                        _noteTag.NoteLocalId = _noteLocalId;
                        _noteTag.TagLocalId = _tagLocalId;
                        _noteTag.Trash = tag.Trash;
                        _noteTag.Revision = tag.Revision;
                        _noteTag.SyncState = tag.State;

                        // The tag fields are bound after the SELECT above, so the INSERT or UPDATE
                        // chosen below uses them.
                        GetNoteTagParam(_noteTag);

                        // An empty result means there is no link row yet, so one is inserted.
                        if (dtTemp == null || dtTemp.Rows.Count == 0)
                        {
                            strSql = " INSERT INTO NoteTag ( noteLocalId, tagLocalId, trash, syncState, revision ) VALUES (@NoteLocalId, @TagLocalId, @Trash, @SyncState, @Revision ) ";
                        }
                        else
                        {
                            strSql =
                                " UPDATE NoteTag SET trash = @Trash, revision = @Revision, syncState = @SyncState WHERE noteLocalId = @NoteLocalId AND tagLocalId = @TagLocalId  ";
                        }
                        mDbTools.ExecSQL(strSql, t);
                    }
                }
            }
        }

        /// <summary>
        /// Adds or updates an Attachment row for each attachment the server sent, keyed by note and
        /// server attId.
        /// </summary>
        private void Sync_note_by_id_Att(TNDataNote note, TNTrans t, ref string strSql, ref DataTable dtTemp)
        {
            if (note.NoteAttList != null && note.NoteAttList.Count != 0)
            {
                foreach (TNDataAttachment att in note.NoteAttList)
                {
                    //  将本地中该Att的 Digest取出进行比对 如果修改则同步下来的数据必须是 trash = 1 的附件
                    strSql =
                        " SELECT path, downloadSize, uploadFlag, digest FROM Attachment WHERE noteLocalId = @NoteLocalId AND attId = @AttId ";
                    // The lookup matches this note and attId together. A row with the same attId
                    // under another note is therefore not found, and a new row is inserted here.
                    mDbTools.AddParam("@AttId", att.AttId);
                    mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
                    dtTemp = mDbTools.ExecSQLReturnTable(strSql, t, false);
                    // -2 stays as the upload flag only when the row exists, its digest matches and
                    // uploadFlag could not be parsed. Every other path overwrites it.
                    int _uploadFlag = -2;
                    string _digest = null;
                    long _downloadSize = 0;
                    if (dtTemp != null && dtTemp.Rows.Count != 0)
                    {
                        string _path = dtTemp.Rows[0]["path"].ToString().Trim();
                        _digest = dtTemp.Rows[0]["digest"].ToString().Trim();
                        int.TryParse(dtTemp.Rows[0]["uploadFlag"].ToString().Trim(), out _uploadFlag);
                        long.TryParse(dtTemp.Rows[0]["downloadSize"].ToString().Trim(), out _downloadSize);
                    }
                    // A null digest means no local row has this attId, so the attachment is
                    // inserted rather than updated. A stored empty digest still counts as
                    // "exists", because the column value becomes "" and not null.
                    if (_digest != null)
                    {
                        // A changed digest means the file content differs from the local copy.
                        // Upload flag Update and a download size of 0 make the file be fetched
                        // again from the start. An unchanged digest keeps the bytes already
                        // downloaded.
                        if (_digest != att.Digest)
                        {
                            _uploadFlag = (int) EFlag.Update;

                            // 同步到数据库端 附件被修改
                            att.DownloadSize = 0;
                        }
                        else
                        {
                            att.DownloadSize = _downloadSize;
                        }
                        // The UPDATE writes every field sent by the server except path. syncState
                        // appears twice in the SET list, bound to the same value.
                        strSql =
                            " UPDATE Attachment SET serverUploadFlag = @ServerUploadFlag, uploadFlag = @UploadFlag, netdiskUploadFlag = @NetdiskUploadFlag, attName = @AttName, type = @Type, trash = @Trash, syncState = @SyncState, revision = @Revision, size = @Size, createTime = @CreateTime, lastAccess = @LastAccess, digest = @Digest, accessTimes = @AccessTimes, syncState = @SyncState, downloadSize = @DownloadSize, netdiskUrl = @NetdiskUrl WHERE noteLocalId = @NoteLocalId AND attId = @AttId  ";
                    }
                    else
                    {
                        // With no local row, the attachment starts with upload flag Update and
                        // nothing downloaded, as with a changed digest.
                        _uploadFlag = (int) EFlag.Update;
                        att.DownloadSize = 0;
                        // 此处的Path 不使用 为无效信息
                        strSql =
                            " INSERT INTO Attachment(noteLocalId, attName, type, trash, path, revision, syncState, size, createTime, lastAccess, digest, accessTimes, attId, uploadFlag, serverUploadFlag, netdiskUploadFlag, downloadSize, netdiskUrl ) VALUES (@NoteLocalId, @AttName, @Type, @Trash, @Path, @Revision, @SyncState, @Size, @CreateTime, @LastAccess, @Digest, @AccessTimes, @AttId, @UploadFlag, @ServerUploadFlag, @NetdiskUploadFlag, @DownloadSize, @NetdiskUrl ) ";
                    }

                    // For an update, @Path is bound but never referenced, so the stored path is
                    // left alone. For an insert, the empty path is a placeholder that the
                    // follow-up UPDATE replaces.
                    mDbTools.AddParam("@Path", "");
                    // All values are queued after the SQL is chosen. The INSERT and the UPDATE use
                    // the same names apart from @Path, which only the INSERT uses.
                    mDbTools.AddParam("@AttName", att.AttName);
                    mDbTools.AddParam("@Type", (int) att.Type);
                    mDbTools.AddParam("@Trash", att.Trash);
                    mDbTools.AddParam("@Revision", att.Revision);
                    mDbTools.AddParam("@SyncState", (int) att.State);
                    mDbTools.AddParam("@Size", att.Size);
                    mDbTools.AddParam("@CreateTime", att.CreateTime.Ticks);
                    mDbTools.AddParam("@LastAccess", att.LastAccess.Ticks);
                    mDbTools.AddParam("@Digest", att.Digest);
                    mDbTools.AddParam("@AccessTimes", att.AccessTimes);
                    mDbTools.AddParam("@UploadFlag", _uploadFlag);
                    mDbTools.AddParam("@ServerUploadFlag", att.ServerUploadFlag); 
                    mDbTools.AddParam("@DownloadSize", att.DownloadSize);
                    // 网盘
                    mDbTools.AddParam("@NetdiskUploadFlag", att.NetdiskUploadFlag);
                    mDbTools.AddParam("@NetdiskUrl", att.NetdiskUrl);

                     
                    // Updates go through ExecSQL. Inserts need the new row id, so they use
                    // ExecSQLReturnLastInserId below.
                    if (_digest != null)
                    {
                        mDbTools.ExecSQL(strSql, t);
                    }
                    if (_digest == null)
                    {
                        // The local id only exists after the insert, so the path is written in a
                        // second UPDATE inside the same transaction.
                        long attLocalId = mDbTools.ExecSQLReturnLastInserId(strSql, t);
                        // AttLocalId on the object is set only for inserted attachments.
                        att.AttLocalId = attLocalId;
                        strSql =
                            " UPDATE Attachment SET path = @Path WHERE attLocalId = @AttLocalId  ";
                        mDbTools.AddParam("@AttLocalId", attLocalId);
                        // The relative path buckets attachments into folders of 1000 by local id.
                        // For example, attLocalId 12345 gives "12\12345" and attLocalId 999 gives
                        // "0\999".
                        mDbTools.AddParam("@Path", string.Format("{0}\\{1}", attLocalId / 1000, attLocalId));
                        mDbTools.ExecSQL(strSql, t);
                    }
                    
                }
            }
        }

        /// <summary>
        /// This commits the caller's transaction. After calling it, no more statements may run on
        /// the transaction.
        /// </summary>
        private void ReSyncNoteById(TNTrans t, string strSql, long noteLocalId)
        {
            // Needs an open transaction. The note stays at needDownloadContent 2 with syncState 0
            // until it is downloaded again.
            new TNUtils().WriteLog("SYNC_NOTE_BY_ID Category 异常 已设置 needDownloadContent ", ELogType.BugReport);
            // The strSql argument is overwritten here, so the text the caller passes is not used.
            strSql =
                " UPDATE Note SET needDownloadContent = 2, syncState = 0 WHERE noteLocalId = @NoteLocalId; ";
            mDbTools.AddParam("@NoteLocalId", noteLocalId);
            mDbTools.ExecSQL(strSql, t);
            t.Commit();
        }

        /// <summary>
        /// Stamps one revision on a note and on all its tag links and attachments, in one
        /// transaction.
        /// </summary>
        public void Set_RepairRevision(long noteLocalId, long revision)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    // Both values are shared by the three statements of one batch.
                    mDbTools.AddParam("@Revision", revision);
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    StringBuilder _sb = new StringBuilder();
                    // Note, tags and attachments of the note share one revision after this.
                    _sb.Append(" UPDATE Note SET revision = @Revision WHERE noteLocalId = @NoteLocalId ; ");
                    _sb.Append(" UPDATE NoteTag SET revision = @Revision WHERE noteLocalId = @NoteLocalId ; ");
                    _sb.Append(" UPDATE Attachment SET revision = @Revision WHERE noteLocalId = @NoteLocalId ; ");
                    mDbTools.ExecSQL(_sb.ToString(), _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("RepairRevision Error", ex, "Db", "TNISyncNoteImp");
                }
                _t.Commit();
            }
        }

        #endregion

        #region ISyncIUnreadNote && ISyncNoreadPrivNote

        /// <summary>
        /// Categories flagged for note download, both readable and live, in readable projects.
        /// ExpandOject carries the category's local id.
        /// </summary>
        public List<TNDataCategory> Get_Sync_Note_ForNoreadPriv(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // SQLite accepts '==' as equality, so it works like the '=' used elsewhere.
                string _strSql =
                    " SELECT Category.catId, Category.catLocalId, Project.projectLocalId, Project.projectId FROM Category, Project WHERE Category.projectLocalId = Project.projectLocalId AND Category.userLocalId = @UserLocalId AND Category.needDownloadNote = 1 AND Project.readPriv == 1 AND Category.readPriv = 1 AND Category.trash = 0 ";
                mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                List<TNDataCategory> _list = new List<TNDataCategory>();
                // Each row becomes a category that carries its server and local ids and its
                // project's ids.
                foreach (DataRow _dr in _dt.Rows)
                {
                    TNDataCategory _cat = new TNDataCategory();
                    _cat.CatId = long.Parse(_dr["catId"].ToString().Trim());
                    _cat.CatLocalId = long.Parse(_dr["catLocalId"].ToString().Trim());
                    _cat.Project.ProjectLocalId = long.Parse(_dr["projectLocalId"].ToString().Trim());
                    _cat.Project.ProjectId = long.Parse(_dr["projectId"].ToString().Trim());
                    _cat.Project.ExpandOject = _cat.CatLocalId.ToString();
                    _list.Add(_cat);
                }
                return _list;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("Get_Sync_Note_ForNoreadPriv Error!", ex, "TNISyncNoteImp", "Db");
            }
        }

        /// <summary>
        /// Clears the content-download flag on one note.
        /// </summary>
        public void Reset_NeedDownloadContentFlag(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Sets the flag to 0 whatever it was, including the isolated values 2 and 3.
                // syncState is not touched.
                string _strSql =
                    " UPDATE Note SET needDownloadContent = 0 WHERE noteLocalId = @NoteLocalId  ";
                mDbTools.AddParam("@NoteLocalId", noteLocalId);
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("Reset_NeedDownloadContentFlag Error!", ex, "TNISyncNoteImp", "Db");
            }
        }

        /// <summary>
        /// Reads the fields used to compare a note that is in conflict.
        /// </summary>
        public TNDataNote Get_ConflictNote(long noteLocalId)
        {
            // Creates mDbTools on first use, like the other methods.
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _strSql =
                " SELECT  title, contentDigest, content, projectLocalId  FROM Note WHERE noteLocalId = @NoteLocalId ";
            mDbTools.AddParam("@NoteLocalId", noteLocalId);
            try
            {
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                // Content is trimmed as in EncapNote, so surrounding whitespace is lost in this
                // comparison copy.
                return new TNDataNote
                           {
                               Title = _dt.Rows[0]["title"].ToString().Trim(),
                               Content = _dt.Rows[0]["content"].ToString().Trim(),
                               ContentDigest = _dt.Rows[0]["contentDigest"].ToString().Trim(),
                               ProjectLocalId = long.Parse(_dt.Rows[0]["projectLocalId"].ToString().Trim())
                           };
            }
            catch (SQLiteException ex)
            {
                throw new TNException("GetConflictNote 失败!", ex, "ImplementISyncNote", "Db");
            }
        }

        /// <summary>
        /// Drops a note from sync when the user has lost write permission.
        /// </summary>
        public void Update_Note_NoWritePriv(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    // No write permission means local edits are dropped from sync, and the note is
                    // isolated (needDownloadContent 2).
                    string _strSql =
                        " UPDATE Note SET syncState = 0, needDownloadContent = 2 WHERE noteLocalId = @NoteLocalId; ";
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    mDbTools.ExecSQL(_strSql, _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("Update_Note_NoWritePriv Error", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// Handles a refused category move by putting the note back in its old category or deleting
        /// the local note.
        /// </summary>
        public void Update_Note_MoveCatNoWritePriv(long noteLocalId, long userLocalId, long catId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    string _strSql =
                        " SELECT catLocalId FROM Category WHERE catId = @CatId AND userLocalId = @UserLocalId ";
                    mDbTools.AddParam("@UserLocalId", userLocalId);
                    mDbTools.AddParam("@CatId", catId);
                    // @NoteLocalId is queued before the lookup so that either branch can use it.
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    object _obj = mDbTools.ExecSQLReturnObject(_strSql, _t, false);
                    long _oldCatLocalId = -1;
                    // A missing, non-numeric or non-positive catLocalId takes the delete branch.
                    if (_obj != null && long.TryParse(_obj.ToString().Trim(), out _oldCatLocalId) && _oldCatLocalId > 0)
                    {
                        // The note goes back to its previous category when that still exists
                        // locally. Otherwise the local copy is deleted.
                        _strSql = " UPDATE Note SET catLocalId = @CatLocalId WHERE noteLocalId = @NoteLocalId; ";
                        mDbTools.AddParam("@CatLocalId", _oldCatLocalId);
                        mDbTools.ExecSQL(_strSql, _t, false);
                    }
                    else
                    {
                        _strSql =
                            " DELETE FROM Note WHERE noteLocalId = @NoteLocalId; ";
                        // Only the Note row is deleted. Its tag links, attachments and comments
                        // are not removed here.
                        mDbTools.ExecSQL(_strSql, _t, false);
                    }
                    // Both branches call ExecSQL with false, and Clear empties the queue
                    // afterwards.
                    mDbTools.Clear();
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("Update_Note_NoWritePriv Error", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// Removes a note's never-uploaded attachments after an add was refused. The note row
        /// itself is not changed.
        /// </summary>
        public void Add_Note_NoWritePriv(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    StringBuilder _sb = new StringBuilder();
                    // Only attachments that were never uploaded (attId -1) are removed.
                    _sb.Append(" DELETE FROM Attachment WHERE noteLocalId = @NoteLocalId AND attId = -1 ; ");
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    mDbTools.ExecSQL(_sb.ToString(), _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("Add_Note_NoWritePriv Error", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// type 1 isolates the note (needDownloadContent 3). type 2 does the same for the note
        /// owning the attachment whose local id is passed. type 3 deletes the note. type 4 isolates
        /// it, and when a server id is given, also marks the unread entry and deletes copies with
        /// catLocalId -1. Other types run an empty statement.
        /// </summary>
        public void NoteNoReadPriv(long noteLocalId, int type, long noteId, long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    StringBuilder _sb = new StringBuilder();
                    if (type == 1)
                    {
                        _sb.Append(
                            " UPDATE Note SET syncState = 0, needDownloadContent = 3 WHERE noteLocalId = @NoteLocalId ; ");
                    }
                    else if (type == 2)
                    {
                        _sb.Append(
                            " UPDATE Note SET syncState = 0, needDownloadContent = 3 WHERE noteLocalId IN ( SELECT noteLocalId FROM Attachment WHERE attLocalId = @NoteLocalId );");
                    }
                    else if (type == 3)
                    {
                        _sb.Append(
                            " DELETE FROM Note WHERE noteLocalId = @NoteLocalId ; ");
                    }
                    else if (type == 4)
                    {
                        _sb.Append(
                            " UPDATE Note SET syncState = 0, needDownloadContent = 3 WHERE noteLocalId = @NoteLocalId ; ");
                        if (noteId > 0)
                        {
                            _sb.Append(
                                "  UPDATE UnreadNote SET status = 1 WHERE noteId = @NoteId AND userLocalId = @UserLocalId ;  ");
                            _sb.Append(
                                "  DELETE FROM Note WHERE noteId = @NoteId AND userLocalId = @UserLocalId AND catLocalId = -1 ;  ");
                            mDbTools.AddParam("@NoteId", noteId);
                            mDbTools.AddParam("@UserLocalId", userLocalId);
                        }
                    }
                    // @NoteLocalId is queued for every type, including type 2, where it holds an
                    // attachment local id.
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    mDbTools.ExecSQL(_sb.ToString(), _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("Update_Note_NoWritePriv Error", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// type 0 removes the project with its notes, attachments, comments and categories. For
        /// type 1 the projectLocalId argument is matched against Category.catId, and that category,
        /// its child categories and all their notes are removed. Other types do nothing.
        /// </summary>
        public void Sync_Note_NoReadPriv(long projectLocalId, int type, long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    StringBuilder _sb = new StringBuilder();
                    // type == 0 删除项目
                    if (type == 0)
                    {
                        // Attachments and comments go before the notes, because their subqueries
                        // find notes by projectLocalId and would find none once the notes are
                        // deleted. Tag links of these notes are not deleted here.
                        _sb.Append(
                            " DELETE FROM Attachment WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE projectLocalId = @ProjectLocalId ); ");
                        _sb.Append(
                            " DELETE FROM Comment WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE projectLocalId = @ProjectLocalId ); ");
                        _sb.Append(" DELETE FROM Note WHERE projectLocalId = @ProjectLocalId ; ");
                        _sb.Append(" DELETE FROM Category WHERE projectLocalId = @ProjectLocalId ; ");
                        _sb.Append(" DELETE FROM Project WHERE projectLocalId = @ProjectLocalId ; ");
                        mDbTools.AddParam("@ProjectLocalId", projectLocalId);
                        mDbTools.ExecSQL(_sb.ToString(), _t);
                    }
                    else if (type == 1)
                    {
                        string _s =
                            " SELECT catLocalId FROM Category WHERE catId = @CatId AND userLocalId = @UserLocalId  ";
                        mDbTools.AddParam("@CatId", projectLocalId);
                        mDbTools.AddParam("@UserLocalId", userLocalId);
                        object _obj = mDbTools.ExecSQLReturnObject(_s, _t, false);
                        long _catLocalId = 0;
                        if (_obj == null)
                        {
                            // The category is unknown locally, so there is nothing to remove. The
                            // using block still disposes the transaction.
                            return;
                        }
                        // TryParse gives 0 for a non-numeric value.
                        long.TryParse(_obj.ToString().Trim(), out _catLocalId);
                        // Notes of child categories go first, because the subquery reads Category
                        // rows that the last statement deletes. Only direct children are covered,
                        // not deeper levels.
                        _sb.Append(
                            " DELETE FROM Note WHERE catLocalId IN ( SELECT catLocalId FROM Category WHERE pCatLocalId = @CatLocalId ) ; ");
                        _sb.Append(" DELETE FROM Note WHERE catLocalId = @CatLocalId; ");
                        _sb.Append(
                            " DELETE FROM Category WHERE catLocalId = @CatLocalId OR pCatLocalId = @CatLocalId ; ");
                        mDbTools.AddParam("@CatLocalId", _catLocalId);
                        mDbTools.ExecSQL(_sb.ToString(), _t);
                    }
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("Sync_Note_NoReadPriv Error", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// Revokes read and write on the note's category and sets every note in that category to
        /// live and synced, in one batch without a transaction.
        /// </summary>
        public void Share_Email_NoReadPriv(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                StringBuilder _sb = new StringBuilder();
                // Both statements find the category through the note's own row, which neither
                // statement removes, so both act on the same category.
                _sb.Append(
                    " UPDATE Category SET readPriv = 0, writePriv = 0 WHERE catLocalId IN ( SELECT catLocalId FROM Note WHERE noteLocalId = @NoteLocalId ); ");
                _sb.Append(
                    " UPDATE Note SET trash = 0, syncState = 0 WHERE catLocalId IN ( SELECT catLocalId FROM Note WHERE noteLocalId = @NoteLocalId ); ");
                mDbTools.AddParam("@NoteLocalId", noteLocalId);
                mDbTools.ExecSQL(_sb.ToString());
            }
            catch (SQLiteException ex)
            {
                throw new TNException("Share_Email_NoReadPriv Error", ex, "TNISyncNoteImp", "Db");
            }
        }

        #endregion

        #region ISyncServerNote && ISyncNetdisk

        /// <summary>
        /// Isolated notes (needDownloadContent 2) that have a server id. type 0 selects personal
        /// notes and any other value selects group notes.
        /// </summary>
        public List<TNDataNote> GetRevertNote(long userLocalId, int type)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _strSql =
                string.Format(
                    " SELECT Note.noteLocalId, Note.noteId, Note.contentDigest FROM Note WHERE Note.userLocalId = @UserLocalId AND Note.syncState = 0 AND needDownloadContent = 2 AND Note.noteId > -1 AND {0} ",
                    type == 0 ? " projectLocalId = 0 " : " projectLocalId > 0 ");
            mDbTools.AddParam("@UserLocalId", userLocalId);
            try
            {
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                List<TNDataNote> _list = new List<TNDataNote>();
                TNDataNote _note = null;

                foreach (DataRow _dr in _dt.Rows)
                {
                    // Only the local id, server id and digest are filled on each returned note.
                    _note = new TNDataNote();
                    _note.NoteLocalId = long.Parse(_dr["noteLocalId"].ToString().Trim());
                    _note.NoteId = long.Parse(_dr["noteId"].ToString().Trim());
                    _note.ContentDigest = _dr["contentDigest"].ToString().Trim();
                    _list.Add(_note);
                }
                return _list;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("GetRevertNote Error", ex, "ImplementISyncNote", "Db");
            }
        }

        /// <summary>
        /// Finds the first note, for the user or selection, that has a server id and still needs
        /// its content.
        /// </summary>
        public TNDataNote GetNoteForOnlyContent(long userLocalId, ETNDataType dataType, int type)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _field = GetField(type);
            if (string.IsNullOrEmpty(_field))
            {
                return null;
            }
            // Returns the first note that has a server id and still needs its content.
            string _strSql =
                string.Format(
                    " SELECT * FROM Category, Note WHERE  Category.catLocalId = Note.catLocalId AND Note.needDownloadContent = 1 AND Note.noteId > 0 AND Note.trash != 1 AND Category.readPriv = 1 AND Note.{1} = @UserLocalId AND Note.{0} ",
                    dataType == ETNDataType.AllCat ? "projectLocalId = 0 " : "projectLocalId > 0 ", _field);
            // The format arguments are in reverse order: {1} is the GetField column and {0} is the
            // project condition.
            mDbTools.AddParam("@UserLocalId", userLocalId);
            DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
            if (_dt == null || _dt.Rows.Count == 0)
            {
                return null;
            }
            // Only the first matching row is returned.
            return EncapNote(_dt.Rows[0]);
        }

        /// <summary>
        /// Notes whose content is unavailable are marked deleted (trash 1) and isolated
        /// (needDownloadContent 3).
        /// </summary>
        public void NoteNoContent(long noteLocalId, long noteId, long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // 将trash设置为 1 意味为 删除状态
                string _strSql =
                    " UPDATE Note SET needDownloadContent = 3, syncState = 0, trash = 1 WHERE noteLocalId = @NoteLocalId; ";
                // The unread entry is marked only for a positive server id. Both statements run in
                // one ExecSQL call without a transaction.
                if (noteId > 0)
                {
                    _strSql +=
                        " UPDATE UnreadNote SET status = 1 WHERE noteId = @NoteId AND userLocalId = @UserLocalId ; ";
                    mDbTools.AddParam("@NoteId", noteId);
                    mDbTools.AddParam("@UserLocalId", userLocalId);
                }
                mDbTools.AddParam("@NoteLocalId", noteLocalId);
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("NoteNoContent Error!", ex, "TNISyncNoteImp", "Db");
            }
        }

        /// <summary>
        /// Replaces the project's unread list wholesale. The project's unread count is then
        /// recomputed from notes that are not deleted.
        /// </summary>
        public void FinishGet_Unread_List(List<TNDataNote> lsNote, long projectLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    StringBuilder _sb = new StringBuilder();
                    // 删除项目下的所有未读笔记
                    string _strSql =
                        " DELETE FROM UnreadNote WHERE projectLocalId = @ProjectLocalId; ";
                    // @ProjectLocalId stays queued for every later statement of this method.
                    mDbTools.AddParam("@ProjectLocalId", projectLocalId);
                    mDbTools.ExecSQL(_strSql, _t, false);

                    _strSql =
                        " INSERT INTO UnreadNote (projectLocalId, userLocalId, noteId, nickname, unreadTime) VALUES (@ProjectLocalId, @UserLocalId, @NoteId, @Nickname, @UnreadTime) ";
                    // lsNote must not be null. An empty list leaves the project with no unread
                    // entries and an unreadCount of 0.
                    foreach (TNDataNote note in lsNote)
                    {
                        // Each pass queues its four values again, and @ProjectLocalId stays from
                        // above.
                        mDbTools.AddParam("@UserLocalId", note.UserLocalId);
                        mDbTools.AddParam("@NoteId", note.NoteId);
                        mDbTools.AddParam("@Nickname", note.UpdateNickname);
                        mDbTools.AddParam("@UnreadTime", note.UnreadTime.Ticks);
                        mDbTools.ExecSQL(_strSql, _t, false);
                    }
                    // 设置项目的未读笔记数量
                    _strSql =
                        " UPDATE Project SET unreadCount = ( SELECT COUNT(*) FROM Note, UnreadNote WHERE Note.noteId = UnreadNote.noteId AND Note.projectLocalId = UnreadNote.projectLocalId AND UnreadNote.projectLocalId = @ProjectLocalId AND status = 0 AND Note.trash != 1 ) WHERE projectLocalId = @ProjectLocalId  ";
                    // The count joins entries to local notes, so entries without a local note do
                    // not count. For example, five entries with status 0, where two have no local
                    // note and one note has trash 1, give 2.
                    mDbTools.ExecSQL(_strSql, _t, false);

                    // 判断是否有未读笔记下载 笔记
                    _strSql =
                        " SELECT userLocalId, noteId FROM UnreadNote WHERE noteId NOT IN ( SELECT UnreadNote.noteId FROM Note, UnreadNote WHERE Note.noteId = UnreadNote.noteId AND Note.projectLocalId = UnreadNote.projectLocalId AND UnreadNote.projectLocalId = @ProjectLocalId ) AND projectLocalId = @ProjectLocalId ";
                    // Finds the entries of this project whose note is not stored locally.
                    DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql, _t, false);
                    if (_dt != null && _dt.Rows.Count > 0)
                    {
                        _strSql =
                            " INSERT INTO Note(title, userLocalId, catLocalId, content, contentDigest, client, source, createTime, lastAccess, lastUpdate, syncState, noteId, trash, accessTimes, revision , share, projectLocalId, readPriv, writePriv, deletePriv, managePriv, comCount, comSyncRevision, comLatestRevision, allowComment, needDownloadContent, noteNickname, createUserId, sourceShowText ) VALUES ( @Title, @UserLocalId, @CatLocalId, @Content, @ContentDigest, @Client, @Source, @CreateTime, @LastAccess, @LastUpdate, @SyncState, @NoteId, @Trash, @AccessTimes, @Revision , @Share, @ProjectLocalId, @ReadPriv, @WritePriv, @DeletePriv, @ManagePriv, @ComCount, @ComSyncRevision, @ComLatestRevision, @AllowComment, @NeedDownloadContent, @NoteNickname, @CreateUserId, @SourceShowText ) ";
                        TNDataNote _note = null;
                        foreach (DataRow _dr in _dt.Rows)
                        {
                            // The constructor with true is assumed to give BelongCat, which
                            // GetNoteParam reads.
                            _note = new TNDataNote(true);
                            // Each missing note becomes a placeholder row that is deleted (trash
                            // 1), synced and isolated (needDownloadContent 2), and knows only its
                            // project, user and server id.
                            _note.ProjectLocalId = projectLocalId;
                            _note.Trash = 1;
                            _note.State = 0;
                            _note.NeedDownloadContent = 2;
                            long.TryParse(_dr["userLocalId"].ToString().Trim(), out _note.UserLocalId);
                            long.TryParse(_dr["noteId"].ToString().Trim(), out _note.NoteId);
                            // GetNoteParam queues every note value again for this INSERT,
                            // including @ProjectLocalId.
                            GetNoteParam(_note);
                            mDbTools.ExecSQL(_strSql, _t, false);
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("FinishGetUnread_List Error", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// Lists the unread entries to report as read, either for one note or for all entries with
        /// status 1.
        /// </summary>
        public List<TNDataNote> Get_SET_NOTE_READED(long userLocalId, long noteId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                string _strSql = "";
                // noteId <= 0 selects all the user's entries with status 1 instead of a single
                // note.
                if (noteId <= 0)
                {
                    //=0意味着设置全部未读为已读
                    _strSql =
                        " SELECT projectLocalId, noteId FROM UnreadNote WHERE userLocalId = @UserLocalId AND status = 1 ";
                }
                else
                {
                    _strSql =
                        " SELECT projectLocalId, noteId FROM UnreadNote WHERE noteId = @NoteId AND userLocalId = @UserLocalId ";
                    mDbTools.AddParam("@NoteId", noteId);
                }
                // @UserLocalId is queued for both queries.
                mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                List<TNDataNote> _list = new List<TNDataNote>();
                TNDataNote _note = null;
                foreach (DataRow _dr in _dt.Rows)
                {
                    // Each entry becomes a note that carries only the user, the server id and the
                    // project.
                    _note = new TNDataNote();
                    _note.UserLocalId = userLocalId;
                    long.TryParse(_dr["noteId"].ToString().Trim(), out _note.NoteId);
                    long.TryParse(_dr["projectLocalId"].ToString().Trim(), out _note.ProjectLocalId);
                    _list.Add(_note);
                }
                return _list;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("Get_SET_NOTE_READED Error", ex, "TNISyncNoteImp", "Db");
            }
        }

        /// <summary>
        /// Removes unread entries after the server has accepted the read mark.
        /// </summary>
        public void Finish_Set_Note_Readed(long noteId, long userLocalId, int type)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            string _strSql = "";
            // type 0 removes one note's unread entry. type 1 treats noteId as a project server id
            // and clears that project's entries. Any other type leaves the SQL empty.
            if (type == 0)
            {
                _strSql =
                    " DELETE FROM UnreadNote WHERE noteId = @NoteId AND userLocalId = @UserLocalId ";
            }
            else if (type == 1)
            {
                // 设置 在该项目下的 未读笔记为 已读
                _strSql =
                    " DELETE FROM UnreadNote WHERE projectLocalId IN ( SELECT projectLocalId FROM Project WHERE projectId = @NoteId AND userLocalId = @UserLocalId ) ";
            }
            // Both values are queued for either statement. The project variant matches the server
            // id against Project.projectId.
            mDbTools.AddParam("@NoteId", noteId);
            mDbTools.AddParam("@UserLocalId", userLocalId);
            try
            {
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("Finish_Set_Note_Readed Error!", ex, "TNISyncNoteImp", "Db");
            }
        }

        #endregion

        #region ISyncIUpdateComment

        /// <summary>
        /// Finds one comment still to be uploaded, together with the note it belongs to.
        /// </summary>
        public TNDataComment Get_Add_CommentData(long userLocalId, ETNDataType dataType)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Picks one comment not yet uploaded (commentId -1), on a note that exists on the
                // server and accepts comments. The server note id is carried in ExpandObject.
                string _strSql =
                    string.Format(
                        " SELECT commentLocalId, userId, username, Note.noteId, Note.noteLocalId, Note.content FROM Note, Comment WHERE Comment.noteLocalId = Note.noteLocalId AND Note.userLocalId = @UserLocalId AND Note.{0} AND Note.noteId > -1 AND Note.readPriv = 1 AND Note.allowComment = 1 AND Note.trash != 1 AND Comment.commentId = -1 AND Comment.status = 0 LIMIT 1 ",
                        dataType == ETNDataType.AllCat ? "projectLocalId = 0 " : "projectLocalId > 0 ");

                // dataType AllCat selects personal notes (projectLocalId 0), and any other value
                // selects group notes.
                mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                return new TNDataComment
                           {
                               CommentLocalId = long.Parse(_dt.Rows[0]["commentLocalId"].ToString().Trim()),
                               UserId = long.Parse(_dt.Rows[0]["userId"].ToString().Trim()),
                               Username = _dt.Rows[0]["username"].ToString().Trim(),
                               NoteLocalId = long.Parse(_dt.Rows[0]["noteLocalId"].ToString().Trim()),
                               Content = _dt.Rows[0]["Content"].ToString().Trim(),
                               ExpandObject = _dt.Rows[0]["noteId"].ToString().Trim()
                           };
            }
            catch (SQLiteException ex)
            {
                throw new TNException("Get_Add_CommentData Error!", ex, "TNISyncNoteImp", "Db");
            }
        }

        /// <summary>
        /// Stores a comment the server accepted and updates the note's counters, in one
        /// transaction.
        /// </summary>
        public void Finish_Add_Comment(TNDataComment comment, long r)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    // The comment is written as a new row with its server id and status 0.
                    string _strSql =
                        " INSERT INTO Comment( noteLocalId, content, postTime, status, userId, username, commentId ) VALUES( @NoteLocalId, @Content, @PostTime, 0, @UserId, @Username, @CommentId ) ; ";
                    mDbTools.AddParam("@CommentId", comment.CommentId);
                    mDbTools.AddParam("@PostTime", comment.PostTime.Ticks);
                    mDbTools.AddParam("@Content", comment.Content);
                    mDbTools.AddParam("@NoteLocalId", comment.NoteLocalId);
                    mDbTools.AddParam("@UserId", comment.UserId);
                    mDbTools.AddParam("@Username", comment.Username);
                    mDbTools.ExecSQL(_strSql, _t, false);

                    // 更新 评论版本号 和 评论数
                    _strSql =
                        " UPDATE Note SET comLatestRevision = @Revision, comCount = ( comCount + 1 ) WHERE noteLocalId = @NoteLocalId ";
                    // comCount is incremented in SQL, and comSyncRevision is not changed.
                    mDbTools.AddParam("@Revision", r);
                    mDbTools.ExecSQL(_strSql, _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("Finish_Add_Comment Error!", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// Lists notes whose comments are behind the server, for a comment sync.
        /// </summary>
        public List<TNDataNote> Get_Sync_CommentData(long userLocalId, ETNDataType dataType, int type)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                string _field = GetField(type);
                if (string.IsNullOrEmpty(_field))
                {
                    return null;
                }
                // comSyncRevision < comLatestRevision selects lagging notes: 30 and 40 is
                // selected, while 40 and 40 is not. needDownloadContent < 2 leaves isolated notes
                // out.
                string
                    _strSql =
                        string.Format(
                            " SELECT noteLocalId, noteId, comSyncRevision FROM Note, Category WHERE Note.catLocalId = Category.catLocalId AND Note.{0} = @UserLocalId AND Note.noteId > -1 AND Note.{1} AND comSyncRevision < comLatestRevision AND Note.trash != 1 AND Category.readPriv = 1 AND Note.needDownloadContent < 2 ",
                            _field,
                            dataType == ETNDataType.AllCat ? "projectLocalId = 0 " : "projectLocalId > 0 ");

                mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable _dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (_dt == null || _dt.Rows.Count == 0)
                {
                    return null;
                }
                List<TNDataNote> _list = new List<TNDataNote>();
                TNDataNote _note;
                foreach (DataRow _dr in _dt.Rows)
                {
                    _note = new TNDataNote();
                    _note.NoteLocalId = long.Parse(_dr["noteLocalId"].ToString().Trim());
                    _note.NoteId = long.Parse(_dr["noteId"].ToString().Trim());
                    // Only the ids and comSyncRevision are filled.
                    _note.ComSyncRevision = long.Parse(_dr["comSyncRevision"].ToString().Trim());
                    _list.Add(_note);
                }
                return _list;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("Get_Sync_CommentData Error!", ex, "TNISyncNoteImp", "Db");
            }
        }

        /// <summary>
        /// Applies comments received from the server and advances the note's comment revision, in
        /// one transaction.
        /// </summary>
        public void Finish_Sync_Comment(List<TNDataComment> lsComment, long revision)
        {
            if (lsComment == null || lsComment.Count == 0)
            {
                return;
            }
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    string _strSql = "";
                    foreach (TNDataComment _comment in lsComment)
                    {
                        // The SQL text is set again on each pass, because the INSERT branch
                        // replaces it.
                        _strSql =
                            " UPDATE Comment SET content = @Content, postTime = @PostTime, status = @Status, userId = @UserId, username = @Username WHERE noteLocalId = @NoteLocalId AND commentId = @CommentId ";
                        mDbTools.AddParam("@Content", _comment.Content);
                        mDbTools.AddParam("@PostTime", _comment.PostTime.Ticks);
                        mDbTools.AddParam("@Status", _comment.Status);
                        mDbTools.AddParam("@UserId", _comment.UserId);
                        mDbTools.AddParam("@Username", _comment.Username);
                        mDbTools.AddParam("@NoteLocalId", _comment.NoteLocalId);
                        mDbTools.AddParam("@CommentId", _comment.CommentId);
                        // Upsert: updates the comment by server id, and when no row matched,
                        // inserts it with the same bound values.
                        if (mDbTools.ExecSQL(_strSql, _t, false) == 0)
                        {
                            _strSql =
                                " INSERT INTO Comment ( content, postTime, status, userId, username, noteLocalId, commentId )  VALUES ( @Content, @PostTime, @Status, @UserId, @Username, @NoteLocalId, @CommentId ) ";
                            mDbTools.ExecSQL(_strSql, _t);
                        }
                        else
                        {
                            // Clear runs only after an UPDATE that matched, so the INSERT branch
                            // still finds its values queued.
                            mDbTools.Clear();
                        }
                    }

                    _strSql =
                        " UPDATE Note SET comSyncRevision = @ComSyncRevision WHERE noteLocalId = @NoteLocalId ";
                    // All comments are assumed to belong to one note. The first comment's note
                    // receives the new comment revision.
                    mDbTools.AddParam("@NoteLocalId", lsComment[0].NoteLocalId);
                    mDbTools.AddParam("@ComSyncRevision", revision);
                    // The revision is written even when every comment was only updated.
                    mDbTools.ExecSQL(_strSql, _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("Finish_Sync_Comment Error!", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        /// <summary>
        /// Comments are no longer allowed, so the note's unsent comments (commentId -1) get status
        /// 1.
        /// </summary>
        public void Add_Comment_NoAllowComment(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            using (TNTrans _t = new TNTrans())
            {
                try
                {
                    // Both statements run as one batch. Comments already on the server keep their
                    // status.
                    string _strSql =
                        " UPDATE NOTE SET allowComment = 0 WHERE noteLocalId = @NoteLocalId; UPDATE Comment SET status = 1 WHERE noteLocalId = @NoteLocalId AND commentId = -1 ; ";
                    mDbTools.AddParam("@NoteLocalId", noteLocalId);
                    mDbTools.ExecSQL(_strSql, _t);
                }
                catch (SQLiteException ex)
                {
                    _t.RollBack();
                    throw new TNException("Add_Comment_NoAllowComment Error!", ex, "TNISyncNoteImp", "Db");
                }
                _t.Commit();
            }
        }

        public void RepairRevision_Sync_Comment(long noteLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Marks all comments as synced by jumping to the latest revision.
                string _strSql =
                    " UPDATE Note SET comSyncRevision = comLatestRevision WHERE noteLocalId = @NoteLocalId ; ";
                mDbTools.AddParam("@NoteLocalId", noteLocalId);
                mDbTools.ExecSQL(_strSql);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("RepairRevision_Sync_Comment Error!", ex, "TNISyncNoteImp", "Db");
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 绑定参数
        /// </summary>
        /// <param name="noteTag"></param>
        private void GetNoteTagParam(TNDataNoteTag noteTag)
        {
            // Binds the five NoteTag columns used by both the INSERT and the UPDATE in tag sync.
            mDbTools.AddParam("@NoteLocalId", noteTag.NoteLocalId);
            mDbTools.AddParam("@Revision", noteTag.Revision);
            mDbTools.AddParam("@SyncState", (int)noteTag.SyncState);
            mDbTools.AddParam("@TagLocalId", noteTag.TagLocalId);
            mDbTools.AddParam("@Trash", noteTag.Trash);
        }

        /// <summary>
        /// Binds every Note column used by the INSERT statements. A statement that does not mention
        /// a parameter ignores it. BelongCat must not be null.
        /// </summary>
        private void GetNoteParam(TNDataNote note)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }

            mDbTools.AddParam("@NoteLocalId", note.NoteLocalId);
            mDbTools.AddParam("@Title", note.Title);
            mDbTools.AddParam("@UserLocalId", note.UserLocalId);
            // A null BelongCat throws here, which is why AddNote checks for it before calling.
            mDbTools.AddParam("@CatLocalId", note.BelongCat.CatLocalId);
            mDbTools.AddParam("@Content", note.Content);
            mDbTools.AddParam("@ContentDigest", note.ContentDigest);
            mDbTools.AddParam("@Client", note.Client);
            mDbTools.AddParam("@Source", note.Source);
            mDbTools.AddParam("@CreateTime", note.CreateTime.Ticks);
            mDbTools.AddParam("@LastAccess", note.LastAccess.Ticks);
            mDbTools.AddParam("@LastUpdate", note.LastUpdate.Ticks);
            mDbTools.AddParam("@SyncState", (int)note.State);
            mDbTools.AddParam("@NoteId", note.NoteId);
            mDbTools.AddParam("@AccessTimes", note.AccessTimes);
            mDbTools.AddParam("@Trash", note.Trash);
            mDbTools.AddParam("@Revision", note.Revision);
            mDbTools.AddParam("@Share", note.Share);
            mDbTools.AddParam("@ProjectLocalId", note.ProjectLocalId);
            mDbTools.AddParam("@ReadPriv", note.ReadPriv);
            mDbTools.AddParam("@WritePriv", note.WritePriv);
            mDbTools.AddParam("@DeletePriv", note.DeletePriv);
            mDbTools.AddParam("@ManagePriv", note.ManagePriv);
            mDbTools.AddParam("@ComCount", note.ComCount);
            mDbTools.AddParam("@ComSyncRevision", note.ComSyncRevision);
            mDbTools.AddParam("@ComLatestRevision", note.ComLatestRevision);
            mDbTools.AddParam("@AllowComment", note.AllowComment);
            mDbTools.AddParam("@NeedDownloadContent", note.NeedDownloadContent);
            mDbTools.AddParam("@NoteNickname", note.CreatorNickname);
            mDbTools.AddParam("@CreateUserId", note.CreateUserId);
            mDbTools.AddParam("@LbsLongitude", note.LbsLongitude);
            mDbTools.AddParam("@LbsLatitude", note.LbsLatitude);
            mDbTools.AddParam("@LbsRadius", note.LbsRadius);
            mDbTools.AddParam("@LbsAddress", note.LbsAddress);
            mDbTools.AddParam("@SourceShowText", note.SourceShowText);
            mDbTools.AddParam("@SourceHyperLink", note.SourceHyperLink);
            mDbTools.AddParam("@SharePassword", note.SharePassword);
        }

        /// <summary>
        /// 将记录封装到Note对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private TNDataNote EncapNote(DataRow dr)
        {
            TNDataNote _note = new TNDataNote();

            // Each column is parsed from its text. A NULL column reads as an empty string, which
            // Parse rejects with a FormatException.
            _note.NoteLocalId = long.Parse(dr["noteLocalId"].ToString().Trim());
            _note.Title = dr["title"].ToString().Trim();
            _note.UserLocalId = long.Parse(dr["userLocalId"].ToString().Trim());
            // Only CatLocalId is set on the new category. The other category fields keep their
            // defaults.
            TNDataCategory _cat = new TNDataCategory();
            _cat.CatLocalId = long.Parse(dr["catLocalId"].ToString().Trim());
            _note.BelongCat = _cat;
            _note.Client = dr["client"].ToString().Trim();
            _note.Source = dr["source"].ToString().Trim();
            // Ticks are counted from DateTime's zero value, matching the .Ticks values stored on
            // write.
            _note.CreateTime = new DateTime().AddTicks(long.Parse(dr["createTime"].ToString().Trim()));
            _note.LastAccess = new DateTime().AddTicks(long.Parse(dr["lastAccess"].ToString().Trim()));
            _note.LastUpdate = new DateTime().AddTicks(long.Parse(dr["lastUpdate"].ToString().Trim()));
            _note.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            _note.NoteId = long.Parse(dr["noteId"].ToString().Trim());
            _note.ContentDigest = dr["contentDigest"].ToString().Trim();
            // Title and content are trimmed, so whitespace stored around them does not come back.
            _note.Content = dr["content"].ToString().Trim();
            _note.AccessTimes = int.Parse(dr["accessTimes"].ToString().Trim());
            _note.Revision = long.Parse(dr["revision"].ToString().Trim());
            _note.Trash = int.Parse(dr["trash"].ToString().Trim());
            _note.Share = int.Parse(dr["share"].ToString().Trim());
            _note.ProjectLocalId = long.Parse(dr["projectLocalId"].ToString().Trim());
            _note.ReadPriv = int.Parse(dr["readPriv"].ToString().Trim());
            _note.WritePriv = int.Parse(dr["writePriv"].ToString().Trim());
            _note.DeletePriv = int.Parse(dr["deletePriv"].ToString().Trim());
            _note.ManagePriv = int.Parse(dr["managePriv"].ToString().Trim());
            _note.ComCount = int.Parse(dr["comCount"].ToString().Trim());
            _note.ComSyncRevision = int.Parse(dr["comSyncRevision"].ToString().Trim());
            _note.ComLatestRevision = int.Parse(dr["comLatestRevision"].ToString().Trim());
            _note.AllowComment = int.Parse(dr["allowComment"].ToString().Trim());
            _note.NeedDownloadContent = int.Parse(dr["needDownloadContent"].ToString().Trim());
            _note.CreatorNickname = dr["noteNickname"].ToString().Trim();
            _note.CreateUserId = long.Parse(dr["createUserId"].ToString().Trim());
            _note.LbsLongitude = int.Parse(dr["lbsLongitude"].ToString().Trim());
            _note.LbsLatitude = int.Parse(dr["lbsLatitude"].ToString().Trim());
            _note.LbsRadius = int.Parse(dr["lbsRadius"].ToString().Trim());
            _note.LbsAddress = dr["lbsAddress"].ToString().Trim();
            _note.SourceShowText = dr["sourceShowText"].ToString().Trim();
            _note.SourceHyperLink = dr["sourceHyperLink"].ToString().Trim();
            _note.SharePassword = dr["sharePassword"].ToString().Trim();
            return _note;
        }

        private void EncapCommon(TNDataNote note, DataTable dtTemp)
        {
            // Appends to the note's existing comment list, which must not be null. GetCompleteNote
            // creates it just before calling this.
            foreach (DataRow _comDr in dtTemp.Rows)
            {
                List<TNDataComment> _conCltList = note.NoteCommentList;
                TNDataComment _comment = new TNDataComment();
                _comment.CommentId = long.Parse(_comDr["commentId"].ToString().Trim());
                _comment.CommentLocalId = long.Parse(_comDr["commentLocalId"].ToString().Trim());
                // Line endings are normalised to CRLF. Collapsing CRLF to LF first avoids
                // "\r\r\n". For example, "a\r\nb\nc" becomes "a\r\nb\r\nc".
                _comment.Content =
                    _comDr["content"].ToString().Replace("\r\n", "\n").Replace("\n", "\r\n").Trim();
                _comment.PostTime = new DateTime().AddTicks(long.Parse(_comDr["postTime"].ToString().Trim()));
                _comment.Status = int.Parse(_comDr["status"].ToString().Trim());
                _comment.UserId = long.Parse(_comDr["userId"].ToString().Trim());
                _comment.Username = _comDr["username"].ToString().Trim();
                _comment.NoteLocalId = long.Parse(_comDr["noteLocalId"].ToString().Trim());
                _conCltList.Add(_comment);
            }
        }

        /// <summary>
        /// 将Attachment的DataTable封装到List
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<TNDataAttachment> EncapAttList(DataTable dt)
        {
            List<TNDataAttachment> list = new List<TNDataAttachment>();
            TNDataAttachment _att;
            foreach (DataRow dr in dt.Rows)
            {
                _att = new TNDataAttachment();
                _att.AttId = long.Parse(dr["attId"].ToString().Trim());
                _att.AttLocalId = long.Parse(dr["attLocalId"].ToString().Trim());
                _att.AttName = dr["attName"].ToString().Trim();
                _att.CreateTime = new DateTime().AddTicks(long.Parse(dr["createTime"].ToString().Trim()));
                _att.LastAccess = new DateTime().AddTicks(long.Parse(dr["lastAccess"].ToString().Trim()));
                _att.NoteLocalId = long.Parse(dr["noteLocalId"].ToString().Trim());
                _att.Path = dr["path"].ToString().Trim();
                _att.Size = int.Parse(dr["size"].ToString().Trim());
                _att.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
                _att.Type = (EAttExtension)int.Parse(dr["type"].ToString().Trim());
                _att.AccessTimes = int.Parse(dr["accessTimes"].ToString().Trim());
                _att.Revision = long.Parse(dr["revision"].ToString().Trim());
                _att.Trash = int.Parse(dr["trash"].ToString().Trim());
                _att.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
                _att.UploadFlag = int.Parse(dr["uploadFlag"].ToString().Trim());
                _att.ServerUploadFlag = int.Parse(dr["serverUploadFlag"].ToString().Trim());
                _att.NetdiskUploadFlag = int.Parse(dr["netdiskUploadFlag"].ToString().Trim());
                _att.Digest = dr["digest"].ToString().Trim();
                // downloadSize is the only column read with TryParse, so a NULL or non-numeric
                // value gives 0 instead of throwing.
                long.TryParse(dr["downloadSize"].ToString().Trim(), out _att.DownloadSize);
                list.Add(_att);
            }
            return list;
        }

        /// <summary>
        /// 通过语句获取笔记数据列表
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        private List<TNDataNote> GetNoteListByStrSql(string strSql)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Returns null, not an empty list, when nothing matches.
                DataTable dt = mDbTools.ExecSQLReturnTable(strSql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }
                List<TNDataNote> list = new List<TNDataNote>();
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(EncapNote(dr));
                }
                return list;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("查询笔记列表失败", ex, "ImplementINote", "Local");
            }
        }

        /// <summary>
        /// 通过语句、PageInfo获取笔记数据列表
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        private List<TNDataNote> GetNoteListByPage3(string strSql, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            List<TNDataNote> list = new List<TNDataNote>();
            try
            {
                // Ordering and LIMIT come from the page info and are appended to the caller's
                // WHERE clause. The caller's SQL must therefore end in a condition, not in ORDER
                // BY or LIMIT. The total is never computed here.
                string sqlLimt = string.Format(" {0} {1} {2} ", strSql, pag.GetOrderBySql(), pag.GetLimitSql());
                DataTable dt = mDbTools.ExecSQLReturnTable(sqlLimt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // An empty page reports 0 records and returns null, not an empty list.
                    if (pag.NeedCalculate)
                        pag.SetTotalRecords(0);
                    return null;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(EncapNote(dr));
                }
            }
            catch (SQLiteException ex)
            {
                throw new TNException("查询笔记列表失败", ex, "ImplementINote", "Local");
            }
            return list;
        }

        /// <summary>
        /// 通过语句获取带未读信息的笔记列表
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        private List<TNDataNote> GetNoteListByPage4(string strSql, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            List<TNDataNote> list = new List<TNDataNote>();
            // No LIMIT is applied, so every unread note of the group is returned regardless of
            // paging.
            string _strSql = string.Format(" {0} {1} ", strSql, pag.GetOrderBySql());
            try
            {
                DataTable dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    if (pag.NeedCalculate)
                        pag.SetTotalRecords(0);
                    return null;
                }
                TNDataNote _note = null;
                foreach (DataRow dr in dt.Rows)
                {
                    _note = EncapNote(dr);
                    // The SQL must select UnreadNote.nickname and unreadTime in addition to the
                    // Note columns, or these lookups fail.
                    _note.UpdateNickname = dr["nickname"].ToString().Trim();
                    _note.UnreadTime = new DateTime().AddTicks(long.Parse(dr["unreadTime"].ToString().Trim()));
                    list.Add(_note);
                }
            }
            catch (SQLiteException ex)
            {
                throw new TNException("查询笔记列表失败", ex, "ImplementINote", "Local");
            }
            return list;
        }

        private List<TNDataNote> GetNoteListByPage1(string strSql, TNPageInfo pag)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            List<TNDataNote> list = new List<TNDataNote>();
            string _strSql =
                string.Format(
                    " {0} {1} ", strSql, pag.GetOrderBySql());
            try
            {
                // The whole result set is loaded even when only one page is kept.
                DataTable dt = mDbTools.ExecSQLReturnTable(_strSql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    if (pag.NeedCalculate)
                        pag.SetTotalRecords(0);
                    return null;
                }
                int begin;
                int end;
                // Without UsePage every row is returned, and the total is still set.
                if (pag.UsePage)
                {
                    // PageIndex is 1-based, and paging is done in memory over the full result. For
                    // example, page 3 with 20 per page takes rows 40 to 59. A page past the end
                    // yields an empty list, while the total is still set.
                    begin = (pag.PageIndex - 1) * pag.PageMaxRecords;
                    end = Math.Min(begin + pag.PageMaxRecords, dt.Rows.Count);
                    for (int i = begin; i < end; i++)
                    {
                        list.Add(EncapNote(dt.Rows[i]));
                    }
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        list.Add(EncapNote(dr));
                    }
                }
                // The total is the full row count, not the page size, so callers can compute the
                // number of pages.
                pag.SetTotalRecords(dt.Rows.Count);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("查询笔记列表失败", ex, "ImplementINote", "Local");
            }
            return list;
        }

        #endregion

        #region 全局变量

        /// <summary>
        /// The single TNDbTools instance of this object. Its AddParam queue is shared by every
        /// method called on the same instance.
        /// </summary>
        private TNDbTools mDbTools;

        #endregion
    }
}
