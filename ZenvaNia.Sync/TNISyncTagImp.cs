/*
 * Keeps the local SQLite Tag and NoteTag tables, and the in-memory tag list of a user, in step
 * with a server during sync. Outgoing work is read with GetUpdate_TagSyncList and
 * GetAdd_NoteTagIdList and closed out with AddNewTag or FinishUpdate_Tag. Incoming server tags go
 * through Sync_TagList, which updates or inserts each row and then stamps one revision on all
 * synced rows of the user. Rows are matched either by tagLocalId, the local row key, or by tagId,
 * the server id. The writing methods run their statements in one TNTrans, which is rolled back and
 * rewrapped as TNException when SQLite fails.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using System.Data.SQLite;
using System.Data;
using ZenvaNia.DbBase;

namespace ZenvaNia.Sync
{
    /// <summary>
    /// 实现同步Tag的接口
    /// </summary>
    public class TNISyncTagImp : ISyncTag
    {
        #region private
        /// <summary>
        /// Created lazily by each public method; the private helpers below use it without a null
        /// check, so they rely on a public method having set it first.
        /// </summary>
        private TNDbTools sqliteHelper;
        #endregion

        #region 添加新标签
        /// <summary>
        /// 添加新标签
        /// </summary>
        /// <param name="tag">标签对象</param>
        public void AddNewTag(TNDataTag tag, TNDataUser user)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // All statements share one transaction, so relinking notes, reviving the existing tag
            // and trashing the duplicate either all land or none do.
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    // Looks for another local row that already holds the server id just given to
                    // this tag; the tagLocalId != condition excludes the tag's own row.
                    string sql = " SELECT tagLocalId FROM Tag WHERE tagId = @TagId AND tagLocalId != @TagLocalId ";
                    // One parameter list serves every statement below, so @Revision and @SyncState
                    // are added now even though this SELECT does not use them.
                    List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagId", DbType.Int64, tag.TagId));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int64, tag.TagLocalId));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, tag.Revision));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)tag.State));
                    object obj = sqliteHelper.ExecSQLReturnObject(sql, sqlPara, trans);
                    // Stays -1 when no row matches; long.TryParse resets it to 0 on unparsable
                    // text, and both cases fall through to the else branch.
                    long localId = -1;
                    if (obj != null)
                    {
                        long.TryParse(obj.ToString().Trim(), out localId);
                    }
                    // Duplicate case, e.g. local tag 7 is assigned tagId 42 but row 3 already has
                    // tagId 42: NoteTag rows pointing at 7 move to 3 and get syncState 1, row 3 is
                    // un-trashed with the new revision, row 7 is trashed, and tag 7 leaves the
                    // user's in-memory list.
                    if (localId > 0)
                    {
                        sql = " UPDATE NoteTag SET tagLocalId = @NewTagLocalId, syncState = 1 WHERE tagLocalId = @TagLocalId ";
                        // Added after the SELECT has run, so the next statements can address the
                        // surviving row while @TagLocalId still names the duplicate.
                        sqlPara.Add(sqliteHelper.GetSqliteParameter("@NewTagLocalId", DbType.Int64, localId));
                        sqliteHelper.ExecSQL(sql, sqlPara, trans);
                        sql = "UPDATE Tag SET trash = 0, syncState = 0, revision = @Revision WHERE tagLocalId = @NewTagLocalId ";
                        sqliteHelper.ExecSQL(sql, sqlPara, trans);
                        sql = " UPDATE Tag SET trash = 1, syncState = 0 WHERE tagLocalId = @TagLocalId ";
                        sqliteHelper.ExecSQL(sql, sqlPara, trans);
                        // Drops the duplicate from the in-memory list so it matches the trashed
                        // row; nothing happens if it is not listed.
                        TNDataTag dt = user.UserTagList.Find(e => { return e.TagLocalId == tag.TagLocalId; });
                        if (dt != null)
                        {
                            user.UserTagList.Remove(dt);
                        }
                    }
                    else
                    {
                        // No other row has this tagId, so this row simply takes on the server id,
                        // revision and state supplied by the caller.
                        sql = " UPDATE Tag SET tagId = @TagId, revision = @Revision, syncState = @SyncState WHERE tagLocalId = @TagLocalId ";
                        sqliteHelper.ExecSQL(sql, sqlPara, trans);
                        // The in-memory tag is marked Synced whatever tag.State was written to the
                        // database.
                        TNDataTag dt = user.UserTagList.Find(e => { return e.TagLocalId == tag.TagLocalId; });
                        if (dt != null)
                        {
                            dt.TagId = tag.TagId;
                            dt.Revision = tag.Revision;
                            dt.State = ESyncState.Synced;
                        }
                    }
                }
                catch (SQLiteException err)
                {
                    // Only SQLiteException leads to the rollback; Commit below runs only when the
                    // try block completes.
                    trans.RollBack();
                    throw new TNException("同步-添加标签失败", err, "ImplementISyncTag", "Sync");
                }
                trans.Commit();
            }
        }
        #endregion

        #region 得到需要添加的Tag
        /// <summary>
        /// 得到需要添加的Tag
        /// </summary>
        /// <param name="noteLocalId">笔记的LocalId</param>
        /// <returns></returns>
        public List<int> GetAdd_NoteTagIdList(long noteLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Joins NoteTag to Tag to turn the note's local tag links into server tagIds; it runs
            // outside any transaction.
            string sql = " SELECT Tag.tagId FROM Tag, NoteTag WHERE Tag.tagLocalId = NoteTag.tagLocalId AND NoteTag.noteLocalId = @NoteLocalId  ";
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@NoteLocalId", DbType.Int64, noteLocalId));
            try
            {
                DataTable dt = sqliteHelper.ExecSQLReturnTable(sql, sqlPara, null);
                // Returns null rather than an empty list when the note has no tags, so callers
                // must check for null.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }
                List<int> tagIdList = new List<int>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Each tagId is parsed as int; only SQLiteException is wrapped, so parse
                    // errors surface as they are.
                    tagIdList.Add(int.Parse(dr["tagId"].ToString().Trim()));
                }
                return tagIdList;
            }
            catch (SQLiteException err)
            {
                throw new TNException("同步-读取笔记信息失败!", err, "ImplementISyncTag", "Sync");
            }
        }
        #endregion

        #region 得到需要更新的Tag
        /// <summary>
        /// 得到需要更新的Tag
        /// </summary>
        /// <param name="userLocalId">用户的localId</param>
        /// <returns></returns>
        public List<TNDataTag> GetUpdate_TagSyncList(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Selects the user's tags flagged NeedUpdate whose tagId is above -1; tags still
            // holding -1 are left out.
            string sql = " SELECT * FROM Tag WHERE syncState = @SyncState AND tagId > -1 AND userLocalId = @UserLocalId ";
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.NeedUpdate));
            try
            {
                DataTable dt = sqliteHelper.ExecSQLReturnTable(sql, sqlPara, null);
                // Null, not an empty list, means there is nothing to push.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }
                List<TNDataTag> catList = new List<TNDataTag>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row becomes a TNDataTag through EnpcaUpdate_TagSync.
                    catList.Add(EnpcaUpdate_TagSync(dr));
                }
                return catList;
            }
            catch (SQLiteException err)
            {
                throw new TNException("获取需要同步的Category列表失败", err, "ImplementISyncCategory", "Sync");
            }
        }
        #endregion

        #region 完成更新Tag的方法
        /// <summary>
        /// 完成更新Tag的方法
        /// </summary>
        /// <param name="tag">Tag的实体</param>
        /// <param name="shareParam">同步的临时数据</param>
        public void FinishUpdate_Tag(TNDataTag tag, TNSyncShareData shareParam)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    // PhaseTempData is read as an int phase marker; text that does not parse sets
                    // temp to 0 and takes the normal update path.
                    int temp = 0;
                    int.TryParse(shareParam.PhaseTempData.ToString(), out temp);
                    // Any phase other than 3 writes the state and revision the caller set on tag
                    // back to its row.
                    if (temp != 3)
                    {
                        string sql = " UPDATE Tag SET syncState = @SyncState, revision = @Revision WHERE tagLocalId = @TagLocalId  ";
                        List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
                        sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int32, tag.TagLocalId));
                        sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)tag.State));
                        sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, tag.Revision));
                        sqliteHelper.ExecSQL(sql, sqlPara, trans);
                    }
                    else
                    {
                        // Phase 3 hands the tag, helper and open transaction to
                        // TNWaitSync.WaitSyncTag, so its work commits or rolls back together with
                        // this method.
                        TNWaitSync waitSync = new TNWaitSync();
                        waitSync.WaitSyncTag(sqliteHelper, tag, trans);
                    }
                }
                catch (SQLiteException err)
                {
                    trans.RollBack();
                    throw new TNException("更新同步状态失败", err, "ImplementISyncCategory", "Sync");
                }
                trans.Commit();
            }
        }
        #endregion

        #region 得到本地的最小的Revision
        /// <summary>
        /// 得到本地的最小修改版本号
        /// </summary>
        /// <param name="userLocalId">用户的localId</param>
        /// <returns>本地的最小的Revision</returns>
        public long GetMinRevision(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Smallest positive revision among the user's tags in syncState 0.
            string sql = " SELECT MIN(revision) FROM Tag WHERE userLocalId = @UserLocalId " +
                            " AND syncState = 0 AND revision > 0 ";
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            try
            {
                // The result is turned into trimmed text here, before the null check below.
                object obj = sqliteHelper.ExecSQLReturnObject(sql, sqlPara, null).ToString().Trim();
                if (obj == null)
                {
                    return -1;
                }
                long r = -1;
                // If the text does not parse, long.TryParse sets r to 0, so in that case 0 is
                // returned, not the -1 start value.
                long.TryParse(obj.ToString().Trim(), out r);
                return r;
            }
            catch (SQLiteException err)
            {
                throw new TNException("获取Revision失败", err, "ImplementISyncCategory", "Sync");
            }
        }
        #endregion

        #region 同步过来的TagList的方法
        /// <summary>
        /// 同步过来的TagList的方法
        /// </summary>
        /// <param name="tagList">TagList实体</param>
        /// <param name="shareParam">同步的临时数据</param>
        public void Sync_TagList(List<TNDataTag> tagList, TNSyncShareData shareParam)
        {
            // A null or empty list returns before any database work; this also guarantees that
            // tagList[0] exists for FinishSync_Tag.
            if (tagList == null || tagList.Count == 0)
            {
                return;
            }
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    // Declared once and reused; the parameter list is cleared at the top of each
                    // iteration.
                    List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
                    string sql = "";
                    object obj = "";
                    long tagLocalId = -1;
                    foreach (TNDataTag tag in tagList)
                    {
                        sqlPara.Clear();
                        // Server tags are matched to local rows by tagId.
                        sql = " SELECT tagLocalId FROM Tag WHERE tagId = @TagId ";
                        sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagId", DbType.Int64, tag.TagId));
                        obj = sqliteHelper.ExecSQLReturnObject(sql, sqlPara, trans);
                        if (obj != null)
                        {
                            long.TryParse(obj.ToString(), out tagLocalId);
                            tag.TagLocalId = tagLocalId;
                            // A server-side delete is refused while local notes still link to the
                            // tag: e.g. if two non-trashed NoteTag rows reference it, the tag
                            // keeps trash 0 with revision 1 and state Synced, and RedoInfo.IsRedo
                            // asks for another round.
                            if (tag.Trash == 1)
                            {
                                sql = " SELECT COUNT(*) FROM NoteTag WHERE trash = 0 AND tagLocalId = @TagLocalId ";
                                // Appended after @TagId, which is still in the list and unused by
                                // this COUNT query.
                                sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int64, tagLocalId));
                                obj = sqliteHelper.ExecSQLReturnObject(sql, sqlPara, trans);
                                int count = 0;
                                if (obj != null)
                                {
                                    int.TryParse(obj.ToString().Trim(), out count);
                                    if (count > 0)
                                    {
                                        shareParam.RedoInfo.IsRedo = true;
                                        tag.Revision = 1;
                                        tag.State = ESyncState.Synced;
                                        tag.Trash = 0;
                                    }
                                }
                            }
                            // Writes name, trash and revision over the row with this tagId and
                            // sets syncState 0.
                            Sync_UpdateTag(tag, trans);
                        }
                        else
                        {
                            // Unknown tagId: inserted as a new row, and the new local key is
                            // stored on tag.
                            Sync_AddTag(tag, trans);
                        }
                        // Only tags already in the user's in-memory list get the new name; newly
                        // inserted tags are not added to it here.
                        TNDataTag ndt = shareParam.UserCurrent.UserTagList.Find(
                            e =>
                            {
                                return e.TagId == tag.TagId;
                            }
                        );
                        if (ndt != null)
                        {
                            // IsTriggerEvent is false while the name is assigned and true again
                            // afterward.
                            ndt.IsTriggerEvent = false;
                            ndt.TagName = tag.TagName;
                            ndt.IsTriggerEvent = true;
                        }
                    }
                    // Uses the first tag's revision and user for the whole batch, after all rows
                    // are written in the same transaction.
                    FinishSync_Tag(tagList[0].Revision, tagList[0].UserLocalId, trans);
                }
                catch (SQLiteException err)
                {
                    trans.RollBack();
                    throw new TNException("Sync_TagList 失败", err, "ImplementISyncTag", "Sync");
                }
                trans.Commit();
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Updates by tagId rather than tagLocalId and always writes syncState 0, whatever
        /// tag.State holds.
        /// </summary>
        private void Sync_UpdateTag(TNDataTag tag, TNTrans t)
        {
            string sql = " UPDATE Tag SET tagName = @TagName, trash = @Trash, revision = @Revision, syncState = 0 WHERE tagId = @TagId ";
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagId", DbType.Int64, tag.TagId));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagName", DbType.String, tag.TagName));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, tag.Trash));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, tag.Revision));
            sqliteHelper.ExecSQL(sql, sqlPara, t);
        }

        /// <summary>
        /// Inserts the tag as Synced for tag.UserLocalId and stores the id returned by
        /// ExecSQLReturnLastInserId in tag.TagLocalId.
        /// </summary>
        private void Sync_AddTag(TNDataTag tag, TNTrans t)
        {
            string sql = "INSERT INTO Tag(tagName, userLocalId, syncState, tagId, trash, revision ) VALUES ( @TagName, @UserLocalId, @SyncState, @TagId, @Trash, @Revision )";
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagName", DbType.String, tag.TagName));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, tag.UserLocalId));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)(ESyncState.Synced)));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@TagId", DbType.Int64, tag.TagId));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, tag.Trash));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, tag.Revision));
            tag.TagLocalId = sqliteHelper.ExecSQLReturnLastInserId(sql, sqlPara, t);
        }

        /// <summary>
        /// Sets one revision on every tag row of the user in syncState 0 with a positive revision;
        /// when that revision is positive, GetMinRevision then reports it for those rows.
        /// </summary>
        private void FinishSync_Tag(long revision, long userLocalId, TNTrans t)
        {
            string sql = "UPDATE Tag SET revision = @Revision WHERE userLocalId = @UserLocalId " +
                            " AND syncState = 0 AND revision > 0 ";
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, revision));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            sqliteHelper.ExecSQL(sql, sqlPara, t);
        }

        /// <summary>
        /// Builds a tag from five columns only; UserLocalId and State keep whatever a new TNDataTag
        /// holds, and long.Parse or int.Parse throw on empty or non-numeric cells.
        /// </summary>
        private TNDataTag EnpcaUpdate_TagSync(DataRow dr)
        {
            TNDataTag tag = new TNDataTag();
            tag.TagLocalId = long.Parse(dr["tagLocalId"].ToString().Trim());
            tag.TagId = long.Parse(dr["tagId"].ToString().Trim());
            tag.Trash = int.Parse(dr["trash"].ToString().Trim());
            tag.Revision = long.Parse(dr["revision"].ToString().Trim());
            tag.TagName = dr["tagName"].ToString().Trim();
            return tag;
        }
        #endregion
    }
}
