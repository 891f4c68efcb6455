/*
 * Keeps the local SQLite Category table and the in-memory user's category list in step with the
 * server during sync. Every public method creates the shared TNDbTools helper on first use. The
 * private helpers rely on Sync_CategoryList having done so. Uploaded local categories are
 * confirmed by SetCatId, AddNewCat or FinishUpdate_Cat, and pending edits are read by
 * GetUpdate_CatSyncList. A downloaded server list is merged by Sync_CategoryList, which ends by
 * stamping synced rows with the new revision. Multi-step writes share one TNTrans, which is rolled
 * back and rethrown as TNException on SQLiteException and committed otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.Common.Entity;
using ZenvaNia.Db;
using ZenvaNia.DbBase;

namespace ZenvaNia.Sync {
    public class TNISyncCategoryImp : ISyncCategory {
        /// <summary>
        /// Created lazily by whichever public method runs first, then reused by every later call on
        /// this instance.
        /// </summary>
        private TNDbTools sqliteHelper;

        public void SetCatId(long catLocalId, long catId) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }

            // Runs outside any transaction; a catLocalId that matches no row updates nothing and
            // raises no error.
            string execString = " UPDATE Category SET catId = @CatId WHERE catLocalId = @CatLocalId  ";

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, catLocalId));
            parameters.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int64, catId));
            try {
                sqliteHelper.ExecSQL(execString, parameters, null);
            }
            catch (SQLiteException e) {
                throw new TNException("数据同步-设置服务器端ID值失败!", e, "ImplementISyncCategory", "Sync");
            }
        }

        public void AddNewCat(TNDataCategory cat, TNDataUser user) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }

            using (TNTrans t = new TNTrans()) {
                try {
                    // Looks for another local row that already carries the server id this category
                    // was just given; a hit means the same category now exists twice locally.
                    string execString = " SELECT catLocalId FROM Category WHERE catId = @CatId AND catLocalId != @CatLocalId ";
                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                    parameters.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, cat.CatLocalId));
                    parameters.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int64, cat.CatId));
                    // Revision and SyncState are not used by the lookup but are added now because
                    // this one parameter list is reused by every later statement in the method.
                    parameters.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, cat.Revision));
                    parameters.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)cat.State));

                    object duplicateCatLocalIdObj = sqliteHelper.ExecSQLReturnObject(execString, parameters, t);
                    // Stays -1 when no row is found; a failed TryParse sets it to 0, so either way
                    // the duplicate branch is skipped.
                    long duplicateCatLocalId = -1;
                    if (duplicateCatLocalIdObj != null) {
                        long.TryParse(duplicateCatLocalIdObj.ToString().Trim(), out duplicateCatLocalId);
                    }

                    // Example: cat has local id 7 and server id 42 while row 3 also has catId 42,
                    // so the notes of 7 move to 3 and are marked changed. Row 3 is then restored
                    // with the new revision and synced state, and row 7 is trashed.
                    if (duplicateCatLocalId > 0) {
                        execString = " UPDATE Note SET catLocalId = @NewCatLocalId, syncState = 1 WHERE catLocalId = @CatLocalId ";
                        parameters.Add(sqliteHelper.GetSqliteParameter("@NewCatLocalId", DbType.Int64, duplicateCatLocalId));
                        sqliteHelper.ExecSQL(execString, parameters, t);

                        execString = " UPDATE Category SET trash = 0, syncState = 0, revision = @Revision WHERE catLocalId = @NewCatLocalId ";
                        sqliteHelper.ExecSQL(execString, parameters, t);

                        execString = " UPDATE Category SET trash = 1, syncState = 0 WHERE catLocalId = @CatLocalId ";
                        sqliteHelper.ExecSQL(execString, parameters, t);

                        // If the category being merged away was the user's default, the default
                        // moves to the surviving row in both the User table and the in-memory
                        // user, and the user is marked for sync.
                        if (cat.CatLocalId == user.DefaultCatLocalId) {
                            execString = " UPDATE User SET defaultCatLocalId = @NewCatLocalId, syncState = 1 WHERE userLocalId = @UserLocalId ";
                            parameters.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, user.UserLocalId));
                            sqliteHelper.ExecSQL(execString, parameters, t);

                            user.DefaultCatLocalId = duplicateCatLocalId;
                        }
                        // The merged-away category leaves the in-memory list; the surviving row's
                        // in-memory entry is not touched here.
                        TNDataCategory tempCat = user.UserCatList.Find(e => e.CatLocalId == cat.CatLocalId);
                        if (tempCat != null) {
                            user.UserCatList.Remove(tempCat);
                        }
                    }
                    else {
                        // With no duplicate, the row keeps its local id and records the server id,
                        // revision and the state supplied in cat.
                        execString = " UPDATE Category SET catId = @CatId, revision = @Revision, syncState = @SyncState WHERE catLocalId = @CatLocalId  ";
                        sqliteHelper.ExecSQL(execString, parameters, t);

                        TNDataCategory tempCat = user.UserCatList.Find(e => e.CatLocalId == cat.CatLocalId);
                        if (tempCat != null) {
                            tempCat.CatId = cat.CatId;
                            tempCat.Revision = cat.Revision;
                            // The in-memory copy is set to Idle whatever cat.State holds.
                            tempCat.State = ESyncState.Idle;
                        }

                    }
                }
                catch (SQLiteException e) {
                    // Only SQLiteException is rolled back and wrapped; any other exception leaves
                    // the using block with neither RollBack nor Commit called.
                    t.RollBack();
                    throw new TNException("数据同步-设置服务器端ID值失败!", e, "ImplementISyncCategory", "Sync");
                }
                // Reached only when the try block finished without an exception.
                t.Commit();
            }
        }

        public List<TNDataCategory> GetUpdate_CatSyncList(long userLocalId) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }

            // Selects the user's categories flagged as locally changed (syncState 1) that already
            // have a server id, meaning catId 0 or above.
            string execString = " SELECT * FROM Category WHERE syncState = @SyncState AND catId > -1 AND userLocalId = @UserLocalId ";

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            parameters.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 1));
            try {
                DataTable resultTable = sqliteHelper.ExecSQLReturnTable(execString, parameters, null);
                // Returns null rather than an empty list when nothing is pending, so callers must
                // check for null.
                if (resultTable == null || resultTable.Rows.Count == 0) {
                    return null;
                }
                List<TNDataCategory> catList = new List<TNDataCategory>();
                foreach (DataRow dr in resultTable.Rows) {
                    // EncapUpdate_CatSync throws FormatException on an empty or non-numeric
                    // column, and that exception passes through the catch below without being
                    // wrapped.
                    catList.Add(EncapUpdate_CatSync(dr));
                }
                return catList;
            }
            catch (SQLiteException e) {
                throw new TNException("获取需要同步的Category列表失败", e, "ImplementISyncCategory", "Sync");
            }
        }

        public void FinishUpdate_Cat(TNDataCategory cat, TNSyncShareData shareParam) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }

            using (TNTrans t = new TNTrans()) {
                try {
                    int phase = 0;
                    // PhaseTempData must not be null because ToString is called on it; a
                    // non-numeric value parses to 0 and takes the normal branch.
                    int.TryParse(shareParam.PhaseTempData.ToString(), out phase);
                    // In every phase except 3 the row simply takes the state and revision carried
                    // by cat.
                    if (phase != 3) {
                        string execString = " UPDATE Category SET syncState = @SyncState, revision = @Revision WHERE catLocalId = @CatLocalId  ";

                        List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                        parameters.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, cat.CatLocalId));
                        parameters.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)cat.State));
                        parameters.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, cat.Revision));

                        sqliteHelper.ExecSQL(execString, parameters, t);
                    }
                    else {
                        // In phase 3 the current user and the category are instead handed to
                        // TNWaitSync inside the same transaction.
                        TNWaitSync waitSyncObj = new TNWaitSync();
                        waitSyncObj.WaitSyncUser(sqliteHelper, shareParam.UserCurrent, t);
                        waitSyncObj.WaitSyncCat(sqliteHelper, cat, t);
                    }
                }
                catch (SQLiteException e) {
                    t.RollBack();
                    throw new TNException("更新同步状态失败", e, "ImplementISyncCategory", "Sync");
                }

                t.Commit();
            }
        }

        public long GetMinRevision(long userLocalId) {
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }

            // Considers only synced rows (syncState 0) with a positive revision; MIN yields NULL
            // when there are none.
            string execString = " SELECT MIN(revision) FROM Category WHERE userLocalId = @UserLocalId AND syncState = 0  AND revision > 0";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            try {
                // Returns -1 only when the call yields null. A non-null result that does not
                // parse, such as DBNull whose ToString is empty, makes TryParse set revision to 0.
                long revision = -1;
                object resultObj = sqliteHelper.ExecSQLReturnObject(execString, parameters, null);
                if (resultObj != null) {
                    long.TryParse(resultObj.ToString(), out revision);
                }
                return revision;
            }
            catch (SQLiteException e) {
                throw new TNException("获取Revision失败", e, "ImplementISyncCategory", "Sync");
            }
        }

        public void Sync_CategoryList(List<TNDataCategory> catList, TNSyncShareData shareParam) {
            // Null or empty input returns before any transaction opens, so no revision is stamped.
            if (catList == null || catList.Count == 0) {
                return;
            }
            if (sqliteHelper == null) {
                sqliteHelper = new TNDbTools();
            }

            using (TNTrans t = new TNTrans()) {
                try {
                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                    string execString = "";
                    object resultObj = "";
                    long catLocalId = 0;
                    int affectRows = 0;

                    foreach (TNDataCategory cat in catList) {
                        // Server categories are matched to local rows by server id; a miss means
                        // the category is new locally.
                        execString = " SELECT catLocalId FROM Category WHERE catId = @CatId ";
                        parameters.Clear();
                        parameters.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int64, cat.CatId));
                        catLocalId = 0;
                        resultObj = sqliteHelper.ExecSQLReturnObject(execString, parameters, t);
                        if (resultObj != null) {
                            long.TryParse(resultObj.ToString().Trim(), out catLocalId);
                            //如果是已经发布的那个默认目录被删除了，则将默认目录添加到发布目录列表
                            if (cat.Trash == 1) {
                                // A server-side delete of the user's default category is refused
                                // locally. The category is revived with revision 1, the user gets
                                // revision 0 and is queued through TNWaitSync, and IsRedo asks for
                                // another sync pass.
                                if (catLocalId == shareParam.UserCurrent.DefaultCatLocalId) {
                                    shareParam.RedoInfo.IsRedo = true;
                                    parameters.Clear();
                                    new TNWaitSync().WaitSyncUser(sqliteHelper, shareParam.UserCurrent, t);
                                    shareParam.UserCurrent.Revision = 0;
                                    cat.Revision = 1;
                                    cat.Trash = 0;
                                    cat.State = ESyncState.Idle;
                                }
                                else {
                                    // Counts the live notes in the deleted category; the
                                    // catLocalId variable is reused to hold that count, while the
                                    // @CatLocalId parameter already holds the category's local id.
                                    execString = " SELECT COUNT(*) FROM Note WHERE trash = 0 AND catLocalId = @CatLocalId ";
                                    parameters.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, catLocalId));
                                    resultObj = sqliteHelper.ExecSQLReturnObject(execString, parameters, t);
                                    catLocalId = 0;
                                    if (resultObj != null) {
                                        long.TryParse(resultObj.ToString().Trim(), out catLocalId);

                                        // A deleted category that still has live notes is revived
                                        // the same way, and another pass is requested.
                                        if (catLocalId > 0) {
                                            shareParam.RedoInfo.IsRedo = true;
                                            cat.Revision = 1;
                                            cat.Trash = 0;
                                            cat.State = ESyncState.Idle;
                                        }
                                    }


                                    //如果被删除服务端要求删除的已发布的目录，而本地为解决冲突迁移笔记时发向服务器同步的修改笔记，则应该将这些笔记迁移到默认目录
                                    execString = " UPDATE Note SET catLocalId = @NewCatLocalId, syncState = 1 WHERE catLocalId = @CatLocalId AND ((trash = 1 AND syncState = 1) or trash = 2) ";
                                    parameters.Add(sqliteHelper.GetSqliteParameter("@NewCatLocalId", DbType.Int64, shareParam.UserCurrent.DefaultCatLocalId));
                                    // Any note moved to the default category sets IsRedo, so the
                                    // moves are sent in another pass.
                                    affectRows = sqliteHelper.ExecSQL(execString, parameters, t);
                                    if (affectRows > 0) {
                                        shareParam.RedoInfo.IsRedo = true;
                                    }
                                }
                            }
                            // Writes the server's name, trash flag and revision to the local row,
                            // using the revived values when a branch above changed them.
                            Sync_UpdateCategory(cat, t);
                        }
                        else {
                            // Sync_AddCategory fills cat.CatLocalId with the new row id before cat
                            // joins the in-memory list.
                            Sync_AddCategory(cat, t);
                            shareParam.UserCurrent.UserCatList.Add(cat);
                        }

                        // For a newly added category this finds cat itself; IsTriggerEvent is
                        // cleared only while the name is copied.
                        TNDataCategory tempCat = shareParam.UserCurrent.UserCatList.Find(e => e.CatId == cat.CatId);
                        if (tempCat != null) {
                            tempCat.IsTriggerEvent = false;
                            tempCat.CatName = cat.CatName;
                            tempCat.IsTriggerEvent = true;
                        }
                    }
                    // Takes the revision and user from the first item only; that revision is then
                    // stamped on all of the user's synced rows.
                    FinishSync_Cat(catList[0].Revision, catList[0].UserLocalId, t);
                }
                catch (SQLiteException e) {
                    t.RollBack();
                    throw new TNException("Sync_CategoryList 失败", e, "ImplementISyncCategory", "Sync");
                }
                t.Commit();
            }
        }
        /// <summary>
        /// Matches by server id, so every local row with this catId is updated; the sync state is
        /// left as it was.
        /// </summary>
        private void Sync_UpdateCategory(TNDataCategory cat, TNTrans t) {
            string execString = " UPDATE Category SET catName = @CatName, trash = @Trash, revision = @Revision WHERE catId = @CatId ";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int64, cat.CatId));
            parameters.Add(sqliteHelper.GetSqliteParameter("@CatName", DbType.String, cat.CatName));
            parameters.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, cat.Trash));
            parameters.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, cat.Revision));
            sqliteHelper.ExecSQL(execString, parameters, t);
        }
        /// <summary>
        /// Inserts a server category as a new local row, storing its State, and writes the
        /// generated local id back into category.
        /// </summary>
        private void Sync_AddCategory(TNDataCategory category, TNTrans t) {

            string execString = " INSERT INTO Category(catName, userLocalId, syncState, catId, trash, revision) VALUES (@CatName, @UserLocalId, @SyncState, @CatId, @Trash, @Revision) ";

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(sqliteHelper.GetSqliteParameter("@CatName", DbType.String, category.CatName));
            parameters.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.String, category.UserLocalId));
            parameters.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)category.State));
            parameters.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int32, category.CatId));
            parameters.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, category.Trash));
            parameters.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, category.Revision));
            category.CatLocalId = sqliteHelper.ExecSQLReturnLastInserId(execString, parameters, t);
        }

        /// <summary>
        /// Example: after a pull at revision 120, every synced row of the user with a revision
        /// above 0 gets 120, while rows with revision 0 or with pending changes keep theirs.
        /// </summary>
        private void FinishSync_Cat(long revision, long userLocalId, TNTrans t) {
            string execString = "UPDATE Category SET revision = @Revision WHERE userLocalId = @userLocalId AND syncState = 0 AND revision > 0 ";

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, revision));
            parameters.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            sqliteHelper.ExecSQL(execString, parameters, t);
        }

        /// <summary>
        /// Maps only the five listed columns, so State and UserLocalId keep their defaults; an
        /// empty or non-numeric numeric column throws FormatException.
        /// </summary>
        private TNDataCategory EncapUpdate_CatSync(DataRow dr) {
            return new TNDataCategory {
                CatLocalId = long.Parse(dr["catLocalId"].ToString().Trim()),
                CatId = long.Parse(dr["catId"].ToString().Trim()),
                Trash = int.Parse(dr["trash"].ToString().Trim()),
                Revision = long.Parse(dr["revision"].ToString().Trim()),
                CatName = dr["catName"].ToString().Trim()
            };
        }
    }
}
