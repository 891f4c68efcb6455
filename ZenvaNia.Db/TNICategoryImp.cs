/*
 * Stores and maintains note folders (rows of the Category table) in the local SQLite master
 * database. It handles user actions such as create, rename, move and delete, and it also applies
 * folder data returned by server synchronization. Every public method first creates the shared
 * mDbTools helper if needed, registers named parameters on it and runs SQL, often inside a TNTrans
 * transaction. That transaction is rolled back and rethrown as TNException when SQLite fails and
 * is committed otherwise. Private helpers assume mDbTools already exists and often read parameters
 * their caller registered. Sync handling also changes shared in-memory state in TNDataUser.S and
 * TNDataSync.S, such as revision counters and redo flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Entity;
using ZenvaNia.DbBase;

namespace ZenvaNia.Db
{
    /// <summary>
    /// Implements ICategory over the Category, Note, User and Project tables. Trash is compared
    /// with 0, 1 and 2 in the SQL below: folders are set to 0 or 1, while notes can also carry 2.
    /// </summary>
    public class TNICategoryImp : ICategory
    {
        #region 成员变量
        /// <summary>
        /// 数据库帮助对象
        /// </summary>
        private TNDbTools mDbTools;
        #endregion

        #region 成员函数

        #region 对外函数(Interface)

        /// <summary>
        /// create a new category
        /// </summary>
        /// <param name="category"></param>
        public void AddCategory(TNDataCategory category)
        {
            // Every public method repeats this lazy creation, so any of them may be the first call
            // on a new instance.
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            // The transaction is opened on the same database file and password as mDbTools and is
            // passed into every call that must share it.
            using (TNTrans t = new TNTrans(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS))
            {
                try
                {
                    //添加参数
                    AddCatDbParam(category);
                    string strSql;
                    // A positive parent id means a nested folder and must be checked. A parent id
                    // of zero or below creates a top-level folder and skips the check.
                    if (category.PCatLocalId > 0)
                    {
                        strSql = " SELECT trash, isLeaf FROM Category WHERE catLocalId = @PCatLocalId ";
                        // The query binds @PCatLocalId, which AddCatDbParam has just registered.
                        // It passes false, and the INSERT below relies on all of AddCatDbParam's
                        // parameters still being registered, because none are added again.
                        DataTable DtPCat = mDbTools.ExecSQLReturnTable(strSql, t, false);
                        if (DtPCat == null || DtPCat.Rows.Count == 0)
                        {
                            // TNException is not an SQLiteException, so this leaves the using
                            // block without reaching RollBack or Commit. Only a SELECT has run at
                            // this point, so nothing has been written yet.
                            throw new TNException("新建文件夹失败:文件夹所属的文件夹不存在!", null, "ImplementICategory", "BaseInfo");
                        }
                        int intTrash = -1;
                        // An unparsable trash value is treated like a deleted parent. Only a
                        // parsed value other than 1 lets the insert go ahead; for example, trash 0
                        // continues and trash 1 throws.
                        if (!int.TryParse(DtPCat.Rows[0]["trash"].ToString().Trim(), out intTrash) || intTrash == 1)
                        {
                            throw new TNException("新建文件夹失败:文件夹所属的文件夹已被删除!", null, "ImplementICategory", "BaseInfo");
                        }
                    }
                    // catLocalId is not in the column list, so the database assigns it.
                    strSql = " INSERT INTO Category(catName, userLocalId, syncState, catId, trash, revision, deep, isLeaf, pCatLocalId, projectLocalId, readPriv, writePriv, createPriv, deletePriv, managePriv, createTime, lastUpdate "
                        + " ) VALUES ( @CatName, @UserLocalId, @SyncState, @CatId, @Trash, @Revision, @Deep, @IsLeaf, @PCatLocalId, @ProjectLocalId, @ReadPriv, @WritePriv, @CreatePriv, @DeletePriv, @ManagePriv, @CreateTime, @LastUpdate ) ";
                    // The id assigned by the database is written back onto the passed category so
                    // that callers can use it straight away.
                    category.CatLocalId = mDbTools.ExecSQLReturnLastInserId(strSql, t, true);
                }
                catch(SQLiteException e)
                {
                    t.RollBack();
                    throw new TNException("AddCategory 失败!", e, "ImplementICategory", "BaseInfo");
                }
                // Reached only when the try block finished without an exception.
                t.Commit();
            }
            
        }

        /// <summary>
        /// 添加文件夹的数据库参数
        /// </summary>
        /// <param name="category"></param>
        private void AddCatDbParam(TNDataCategory category)
        {
            // Registers one parameter for each INSERT column. Both the parent SELECT and the
            // INSERT in AddCategory read from this set.
            mDbTools.AddParam("@CatName", category.CatName);
            mDbTools.AddParam("@UserLocalId", category.UserLocalId);
            // The enum is stored as its int value; EncapCategory casts it back when reading.
            mDbTools.AddParam("@SyncState", (int)category.State);
            mDbTools.AddParam("@CatId", category.CatId);
            mDbTools.AddParam("@Trash", category.Trash);
            mDbTools.AddParam("@Revision", category.Revision);
            mDbTools.AddParam("@PCatLocalId", category.PCatLocalId);
            mDbTools.AddParam("@Deep", category.Deep);
            mDbTools.AddParam("@IsLeaf", category.IsLeaf);
            // category.Project is dereferenced here, so it must not be null.
            mDbTools.AddParam("@ProjectLocalId", category.Project.ProjectLocalId);
            mDbTools.AddParam("@ReadPriv", category.ReadPriv);
            mDbTools.AddParam("@WritePriv", category.WritePriv);
            mDbTools.AddParam("@DeletePriv", category.DeletePriv);
            mDbTools.AddParam("@CreatePriv", category.CreatePriv);
            mDbTools.AddParam("@ManagePriv", category.ManagePriv);
            // Times are stored as DateTime.Ticks, and EncapCategory rebuilds DateTime values from
            // them.
            mDbTools.AddParam("@CreateTime", category.CreateTime.Ticks);
            mDbTools.AddParam("@LastUpdate", category.LastUpdate.Ticks);
        }

        /// <summary>
        /// rename category
        /// </summary>
        /// <param name="category"></param>
        public void RenameCategory(TNDataCategory category)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                // Only the name, sync state and timestamp change; parent, depth, trash and
                // privileges are left as stored.
                string strSql = " UPDATE Category SET catName = @CatName, syncState = @SyncState, lastUpdate = @LastUpdate WHERE catLocalId = @CatLocalId ";
                // The object is stamped before the parameter is added, so the in-memory value and
                // the stored ticks are the same.
                category.LastUpdate = DateTime.Now;
                mDbTools.AddParam("@CatName", category.CatName);
                // The row is marked as waiting for sync whatever its previous state was.
                mDbTools.AddParam("@SyncState", (int)ESyncState.SS_WAIT_SYNC);
                mDbTools.AddParam("@CatLocalId", category.CatLocalId);
                mDbTools.AddParam("@LastUpdate", category.LastUpdate.Ticks);
                // A null transaction argument means the statement runs on its own, outside any
                // TNTrans.
                mDbTools.ExecSQL(strSql, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("RenameCategory 失败!", e, "ImplementICategory", "Local");
            }
        }

        /// <summary>
        /// 删除指定文件夹
        /// </summary>
        /// <param name="delCat"></param>
        /// <param name="defaultCat">如果需要均存至其他文件夹中，那么将此文件夹做为那个文件夹，如果传入为null，那么均至于回收站中</param>
        public void DelCategory(TNDataCategory delCat, TNDataCategory defaultCat)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            using (TNTrans t = new TNTrans(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS))
            {
                try
                {
                    // These three parameters are shared by every statement below. The count query
                    // passes false, so they are still registered for the later UPDATEs.
                    mDbTools.AddParam("@CatLocalId", delCat.CatLocalId);
                    mDbTools.AddParam("@Trash", 1);
                    mDbTools.AddParam("@SyncState", 1);
                    string strSql = "";
                    // Only child folders that are not trashed block deletion. For example, a
                    // folder with two live children and one trashed child gives len 2 and throws,
                    // while a folder with only trashed children continues.
                    strSql = " SELECT COUNT(catLocalId) FROM Category WHERE pCatLocalId = @CatLocalId AND trash = 0 ";
                    object objCountCat = mDbTools.ExecSQLReturnObject(strSql, t, false);
                    if (objCountCat != null)
                    {
                        int len = -1;
                        // If the count cannot be parsed, len becomes 0 and deletion continues.
                        int.TryParse(objCountCat.ToString(), out len);
                        if (len > 0)
                        {
                            // Thrown before any UPDATE has run, so the database is unchanged.
                            throw new TNException("$此文件夹下还有子文件夹，不允许删除!", null, "ImplementICategory", "ZenvaNia.BaseInfo");
                        }
                    }
                    if (defaultCat != null)
                    {
                        // With a target folder, every note of the deleted folder moves there,
                        // whatever its trash value, and is given syncState 1.
                        strSql = " UPDATE Note SET catLocalId = @NewCatLocalId, syncState = @SyncState WHERE catLocalId = @OldCatLocalId ";
                        mDbTools.AddParam("@OldCatLocalId", delCat.CatLocalId);
                        mDbTools.AddParam("@NewCatLocalId", defaultCat.CatLocalId);
                        mDbTools.ExecSQL(strSql, t, false);
                    }
                    else
                    {
                        // Without a target folder, only notes whose trash is 2 become trash 1.
                        // Notes with trash 0 stay in the folder unchanged.
                        strSql = " UPDATE Note SET trash = @Trash, syncState = @SyncState WHERE catLocalId = @OldCatLocalId AND trash = 2 ";
                        mDbTools.AddParam("@OldCatLocalId", delCat.CatLocalId);
                        mDbTools.ExecSQL(strSql, t, false);
                    }
                    // The folder itself is marked trash 1 and syncState 1, and it gets a new
                    // lastUpdate in ticks.
                    strSql = " UPDATE Category SET trash = @Trash, syncState = @SyncState, lastUpdate = @LastUpdate "
                        + "  WHERE catLocalId = @CatLocalId ";
                    delCat.LastUpdate = DateTime.Now;
                    mDbTools.AddParam("@LastUpdate", delCat.LastUpdate.Ticks);
                    mDbTools.ExecSQL(strSql, t);
                    // Set only after the UPDATE succeeded, so after an SQLite error the object
                    // keeps its old trash value.
                    delCat.Trash = 1;
                }
                catch (SQLiteException e)
                {
                    t.RollBack();
                    throw new TNException("删除文件夹失败", e, "ImplementICategory", "ZenvaNia.BaseInfo");
                }
                t.Commit();
            }
        }

        /// <summary>
        /// 获取指定用户下的所有文件夹
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <returns></returns>
        public List<TNDataCategory> GetCategoryListByUserLocalId(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            List<TNDataCategory> catList = new List<TNDataCategory>();
            try
            {
                // Returns only readable folders (readPriv 1) that are not in the trash. There is
                // no projectLocalId filter, so both personal and project folders of the user are
                // included.
                string strSql = " SELECT * FROM Category WHERE userLocalId = @UserLocalId AND readPriv = 1 AND trash = 0 ";
                mDbTools.AddParam("@UserLocalId", userLocalId);
                // This overload takes no transaction.
                DataTable DtGetCatByUserId = mDbTools.ExecSQLReturnTable(strSql);
                // Returns an empty list, never null, when nothing matches. GetUpdateCatCmdData
                // returns null in the same case.
                if (DtGetCatByUserId == null || DtGetCatByUserId.Rows.Count == 0)
                {
                    return catList;
                }
                foreach (DataRow dr in DtGetCatByUserId.Rows)
                {
                    catList.Add(EncapCategory(dr));
                }
            }
            catch (SQLiteException e)
            {
                throw new TNException("读取文件夹列表失败!", e, "ImplementCategory", "Local");
            }
            return catList;
        }

        /// <summary>
        /// 将newCategory文件夹设置为默认文件夹
        /// </summary>
        /// <param name="newCategory"></param>
        public void SetDefaultCategory(TNDataCategory newCategory)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                // The default folder is stored on the owning user's row as defaultCatLocalId; the
                // Category row is not changed.
                string strSql = "UPDATE User SET defaultCatLocalId = @DefaultCatLocalId, syncState = @SyncState WHERE userLocalId = @UserLocalId ";
                // This changes LastUpdate only on the object; the statement writes no timestamp.
                newCategory.LastUpdate = DateTime.Now;

                mDbTools.AddParam("@DefaultCatLocalId", newCategory.CatLocalId);
                mDbTools.AddParam("@UserLocalId", newCategory.UserLocalId);
                mDbTools.AddParam("@SyncState", (int)ESyncState.SS_WAIT_SYNC);
                mDbTools.ExecSQL(strSql, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("SetDefaultCategory 失败", e, "ImplementCategory", "Local");
            }
        }

        /// <summary>
        /// 移动文件夹
        /// </summary>
        /// <param name="category"></param>
        /// <param name="pCatLocalId"></param>     
        public void MoveParentID(TNDataCategory category, int deep, long pCatLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                // deep is taken from the caller and is not computed from the new parent.
                // Descendants keep their old deep values; ResetDeep can recompute the depths for
                // all of a user's folders.
                string strSql = " UPDATE Category SET deep = @Deep, pCatLocalId = @PCatLocalId, syncState = @SyncState, lastUpdate = @LastUpdate "
                                + "WHERE catLocalId = @CatLocalId  ";
                category.LastUpdate = DateTime.Now;
                mDbTools.AddParam("@Deep", deep);
                mDbTools.AddParam("@PCatLocalId", pCatLocalId);
                mDbTools.AddParam("@CatLocalId", category.CatLocalId);
                mDbTools.AddParam("@SyncState", (int)ESyncState.SS_WAIT_SYNC);
                mDbTools.AddParam("@LastUpdate", category.LastUpdate.Ticks);
                mDbTools.ExecSQL(strSql, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("移动文件夹失败!", e, "ImplementCategory", "Local");
            }
        }

        /// <summary>
        /// Recomputes deep for all folders of a user, level by level, inside one transaction. The
        /// root level gets 0 and each child gets its parent's depth plus one.
        /// </summary>
        public void ResetDeep(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            // Registered once before the loop. Every pass passes false, so @UserLocalId stays
            // available to each later statement.
            mDbTools.AddParam("@UserLocalId", userLocalId);
            using (TNTrans t = new TNTrans(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS))
            {
                try
                {
                    int len = 0;
                    int loop = -1;
                    // Folders whose pCatLocalId is below 1 are roots and get deep 0.
                    string strSql = " UPDATE Category SET deep = 0 WHERE pCatLocalId < 1 AND userLocalId = @UserLocalId ";
                    // {0} and {1} are integers produced by this method. Pass n sets deep n+1 on
                    // every folder whose parent has deep n.
                    string strLoop = "  UPDATE Category SET deep = {0} WHERE userLocalId = @UserLocalId AND pCatLocalId IN ( SELECT catLocalId FROM Category WHERE deep = {1} AND userLocalId = @UserLocalId )  ";
                    // Trace for a chain A, B, C: pass -1 sets A to 0 (1 row), pass 0 sets B to 1
                    // (1 row), pass 1 sets C to 2 (1 row), and pass 2 finds no folder whose parent
                    // has deep 2, so len is 0.
                    do
                    {
                        if (loop == -1)
                        {
                            len = mDbTools.ExecSQL(strSql, t, false);                            
                        }
                        else
                        {
                            len = mDbTools.ExecSQL(string.Format(strLoop, loop + 1, loop), t, false);
                        }
                        loop++;
                    } while (len > 0);
                }
                catch (SQLiteException e)
                {
                    t.RollBack();
                    throw new TNException("SetDeep", e, "TNICategoryImp", "Local");
                }
                t.Commit();
            }
            
        }

        /// <summary>
        /// 删除文件夹，放入默认文件夹
        /// </summary>
        /// <param name="category"></param>
        /// <param name="catDefault"></param>
        public void DelMoreCategory(TNDataCategory category, TNDataCategory catDefault)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            using (TNTrans t = new TNTrans(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS))
            {
                try
                {                    
                    // Moves the folder's notes into catDefault and trashes the folder and its live
                    // descendants recursively. All of this runs within t, so an SQLite failure
                    // rolls back every level.
                    RemovePersonal(category.CatLocalId, catDefault.CatLocalId, t, mDbTools);
                }
                catch (SQLiteException e)
                {
                    t.RollBack();
                    throw new TNException("RemoveMoreCategory Db Error", e, "TNICategoryImp", "Db");
                }
                t.Commit();
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public void DelMoreProjectCategory(TNDataCategory category)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            using (TNTrans t = new TNTrans(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS))
            {
                try
                {
                    // Unlike DelMoreCategory there is no target folder: notes stay in their
                    // folders and are only marked trash 2.
                    RemoveEnterprise(category.CatLocalId,t, mDbTools);
                }
                catch (SQLiteException e)
                {
                    t.RollBack();
                    throw new TNException("RemoveMoreProjectCategory Db Error", e, "TNICategoryImp", "Db");
                }
                t.Commit();
            }
        }

        /// <summary>
        /// 删除项目文件夹
        /// </summary>
        /// <param name="catLocalId"></param>
        /// <param name="t"></param>
        /// <param name="dbTools"></param>
        private void RemoveEnterprise(long catLocalId, TNTrans t, TNDbTools dbTools)
        {
            // Children are read before this folder is changed. The query has no trash filter, so
            // children that are already trashed are visited and updated again.
            string strSql = " SELECT catLocalId FROM Category WHERE pCatLocalId = @CatLocalId; ";
            dbTools.AddParam("@CatLocalId", catLocalId);
            DataTable DtChildCat = dbTools.ExecSQLReturnTable(strSql, t, false);
            // Live notes (trash 0) get trash 2 and syncState 1. The folder itself gets trash 1,
            // syncState 1 and a new lastUpdate in ticks.
            strSql += " UPDATE Note SET trash = 2, syncState = 1 WHERE catLocalId = @CatLocalId AND trash = 0 ; ";
            strSql += " UPDATE Category SET trash = 1, syncState = 1, lastUpdate = @LastUpdate WHERE catLocalId = @CatLocalId ; ";
            mDbTools.AddParam("@LastUpdate", DateTime.Now.Ticks);
            mDbTools.ExecSQL(strSql, t, false);
            if (DtChildCat != null && DtChildCat.Rows.Count > 0)
            {
                long catId = 0;
                foreach (DataRow dr in DtChildCat.Rows)
                {
                    long.TryParse(dr["catLocalId"].ToString().Trim(), out catId);
                    // The recursion is depth-first: each child runs after its parent's statements,
                    // and every call shares t.
                    RemoveEnterprise(catId, t, dbTools);
                }
            }
        }

        /// <summary>
        /// 删除个人或组织文件夹(默认文件夹除外)
        /// </summary>
        /// <param name="catLocalId"></param>
        /// <param name="defaultLocalId"></param>
        /// <param name="dbTools"></param>
        private void RemovePersonal(long catLocalId, long defaultLocalId, TNTrans t, TNDbTools dbTools)
        {
            // This is checked at every level of the recursion. The default folder anywhere in the
            // subtree ends the whole call with this exception, which is not an SQLiteException.
            if (catLocalId == defaultLocalId)
            {
                throw new TNException("$默认文件夹不允许被删除", null, "TNICategoryImp", "Db");
            }
            // Only live children are collected, so subfolders that are already trashed are neither
            // recursed into nor updated.
            string strSql = " SELECT catLocalId FROM Category WHERE pCatLocalId = @CatLocalId AND trash = 0 ; ";
            dbTools.AddParam("@CatLocalId", catLocalId);
            DataTable DtChildCat = dbTools.ExecSQLReturnTable(strSql, t, false);            
            // Notes already at trash 2 only move to the default folder. Live notes move there and
            // also get trash 2. For example, a folder with 3 live notes and 1 trash-2 note ends
            // with all 4 notes in the default folder at trash 2.
            strSql = " UPDATE Note SET catLocalId = @NewCatLocalId, syncState = 1 WHERE catLocalId = @CatLocalId AND trash = 2 ; ";
            strSql += " UPDATE Note SET catLocalId = @NewCatLocalId, trash = 2, syncState = 1 WHERE catLocalId = @CatLocalId AND trash = 0 ; ";
            // Added after the SQL text is built but before ExecSQL, which is the point where it is
            // bound.
            dbTools.AddParam("@NewCatLocalId", defaultLocalId);
            // The folder is marked trash 1 with syncState 1 and the current time as lastUpdate.
            strSql += " UPDATE Category SET trash = 1, syncState = 1, lastUpdate = @LastUpdate WHERE catLocalId = @CatLocalId ; ";
            mDbTools.AddParam("@LastUpdate", DateTime.Now.Ticks);
            mDbTools.ExecSQL(strSql, t, false);
            if (DtChildCat != null && DtChildCat.Rows.Count > 0)
            {
                long catId = 0;
                foreach (DataRow dr in DtChildCat.Rows)
                {
                    long.TryParse(dr["catLocalId"].ToString().Trim(), out catId);
                    RemovePersonal(catId, defaultLocalId, t, dbTools);
                }
            }
        }
        #endregion

        #region 数据同步函数
        public void FinishFirstSyncProNote(long projectLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                // Clears needDownloadNote on every folder of the project that is still flagged.
                // Sync_AddCategory sets this flag to 1 on folders created from server data.
                string strSql = " UPDATE Category SET needDownloadNote = 0 WHERE projectLocalId = @ProjectLocalId AND needDownloadNote = 1 ";
                mDbTools.AddParam("@ProjectLocalId", projectLocalId);
                mDbTools.ExecSQL(strSql);
            }
            catch (SQLiteException e)
            {
                throw new TNException("FinishFirstSyncProNote Error", e, "TNICategoryImp", "Db");
            }
        }

        /// <summary>
        /// 完成增加命令
        /// </summary>
        /// <param name="cat"></param>
        /// <param name="task"></param>
        public void FinishAddCatCmd(TNDataCategory cat, TNTaskInfo task)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            using (TNTrans t = new TNTrans(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS))
            {
                try
                {
                    // Looks for another local row of the current user that already carries the
                    // server id just given to cat. If one exists, cat's own row is a duplicate and
                    // is merged into it.
                    string strSql = " SELECT catLocalId FROM Category WHERE userLocalId = @UserLocalId AND catId = @CatId AND catLocalId != @CatLocalId ";
                    // Parameters for both branches are registered up front and reused.
                    // @UserLocalId comes from the logged-in user in TNDataUser.S, not from cat.
                    mDbTools.AddParam("@CatLocalId", cat.CatLocalId);
                    mDbTools.AddParam("@CatId", cat.CatId);
                    mDbTools.AddParam("@Revision", cat.Revision);
                    mDbTools.AddParam("@SyncState", (int)cat.State);
                    mDbTools.AddParam("@Deep", cat.Deep);
                    mDbTools.AddParam("@PCatLocalId", cat.PCatLocalId);
                    mDbTools.AddParam("@UserLocalId", TNDataUser.S.UserLocalId);
                    object objRepCat = mDbTools.ExecSQLReturnObject(strSql, t, false);
                    // Stays -1 when the query returns nothing and becomes 0 if the value cannot be
                    // parsed. Both cases take the non-merge branch.
                    long longRepCatId = -1;
                    if (objRepCat != null)
                    {
                        long.TryParse(objRepCat.ToString().Trim(), out longRepCatId);
                    }
                    if (longRepCatId > 0)
                    {
                        // Folders without a project on the task reset the user's catSyncRevision,
                        // both in memory and in the User row. Project folders reset the
                        // catSyncRevision of the project that owns cat's row. This is the same
                        // reset to 0 that CheckPCat performs.
                        if (task.Cat == null || task.Cat.Project == null || task.Cat.Project.ProjectLocalId < 1)
                        {
                            TNDataUser.S.CatSyncRevision = 0;
                            strSql = " UPDATE User SET catSyncRevision = 0 WHERE userLocalId = @UserLocalId ";
                        }
                        else
                        {
                            // The subquery reads cat's own row, so it must run before the DELETE
                            // below removes that row.
                            strSql = " UPDATE Project SET catSyncRevision = 0 WHERE projectLocalId IN ( SELECT projectLocalId FROM Category WHERE catLocalId = @CatLocalId ) ";
                        }
                        mDbTools.ExecSQL(strSql, t, false);
                        // Notes and child folders are moved to the surviving row before the
                        // duplicate is deleted, so no row still points at the removed catLocalId.
                        strSql = " UPDATE Note SET catLocalId = @NewCatLocalId WHERE catLocalId = @CatLocalId ";
                        mDbTools.AddParam("@NewCatLocalId", longRepCatId);
                        mDbTools.ExecSQL(strSql, t, false);
                        strSql = " UPDATE Category SET pCatLocalId = @NewCatLocalId WHERE pCatLocalId = @CatLocalId ";
                        mDbTools.ExecSQL(strSql, t, false);

                        // The surviving row takes cat's depth, parent and revision, is taken out
                        // of the trash and gets syncState 0.
                        strSql = " UPDATE Category SET deep = @Deep, pCatLocalId = @PCatLocalId, trash = 0, syncState = 0, revision = @Revision WHERE catLocalId = @NewCatLocalId ";
                        mDbTools.ExecSQL(strSql, t, false);

                        strSql = " DELETE FROM Category WHERE catLocalId = @CatLocalId ";
                        mDbTools.ExecSQL(strSql, t, false);
                        // If the duplicate was the user's default folder, the default moves to the
                        // surviving row, both in the User table and in TNDataUser.S.
                        if (cat.CatLocalId == TNDataUser.S.DefaultCatLocalId)
                        {
                            strSql = " UPDATE User SET defaultCatLocalId = @NewCatLocalId, syncState = 1 WHERE userLocalId = @UserLocalId ";
                            mDbTools.AddParam("@UserLocalId", TNDataUser.S.UserLocalId);
                            mDbTools.ExecSQL(strSql, t);
                            TNDataUser.S.DefaultCatLocalId = longRepCatId;
                        }
                        else
                        {
                            mDbTools.Clear();
                        }
                    }
                    else
                    {
                        // In the non-duplicate case, cat's own row receives the server id,
                        // revision, depth, parent and sync state.
                        strSql = " UPDATE Category SET deep = @Deep, pCatLocalId = @PCatLocalId, catId = @CatId, revision = @Revision, syncState = @SyncState WHERE catLocalId = @CatLocalId  ";
                        mDbTools.ExecSQL(strSql, t);
                    }

                    TNDataCategory catDm = null;
                    // The task decides which cached list in TNDataUser.S is searched. A matching
                    // entry gets the new server id and revision and is marked SS_NOT_SYNC. If no
                    // entry matches, only the database is changed.
                    if (task.Cat == null || task.Cat.Project == null || task.Cat.Project.ProjectLocalId < 1)
                    {
                        catDm = TNDataUser.S.UserCatList.Find(delegate(TNDataCategory catTemp) { return catTemp.CatLocalId == cat.CatLocalId; });
                    }
                    else
                    {
                        catDm = TNDataUser.S.ProCatList.Find(delegate(TNDataCategory catTemp) { return catTemp.CatLocalId == cat.CatLocalId; });
                    }
                    if (catDm != null)
                    {
                        catDm.CatId = cat.CatId;
                        catDm.Revision = cat.Revision;
                        catDm.State = ESyncState.SS_NOT_SYNC;
                    }
                }
                catch (SQLiteException e)
                {
                    t.RollBack();
                    throw new TNException("数据同步-设置服务器端ID值失败!", e, "ImplementISyncCategory", "Db");
                }
                t.Commit();
            }            
        }

        /// <summary>
        /// 获取文件夹需同步的命令
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <returns></returns>
        public List<TNDataCategory> GetUpdateCatCmdData(long userLocalId, ETNDataType dataType)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            // DT_MSG selects folders with projectLocalId 0, and any other data type selects
            // folders with projectLocalId above 0. Only rows with syncState 1 and a catId above -1
            // qualify, and the deepest folders come first.
            string strSql = string.Format(" SELECT * FROM Category WHERE syncState = @SyncState AND catId > -1 AND userLocalId = @UserLocalId AND Category.{0} ORDER BY deep DESC ", dataType == ETNDataType.DT_MSG ? "projectLocalId = 0 " : "projectLocalId > 0 ");
            mDbTools.AddParam("@UserLocalId", userLocalId);
            mDbTools.AddParam("@SyncState", 1);
            try
            {
                DataTable DtCatList = mDbTools.ExecSQLReturnTable(strSql);
                if (DtCatList == null || DtCatList.Rows.Count == 0)
                {
                    // Returns null, not an empty list, when nothing needs to be sent.
                    return null;
                }
                List<TNDataCategory> catList = new List<TNDataCategory>();
                foreach (DataRow dr in DtCatList.Rows)
                {
                    catList.Add(EncapCategory(dr));
                }
                return catList;
            }
            catch (SQLiteException innerE)
            {
                throw new TNException("获取需要同步的Category列表失败", innerE, "ImplementISyncCategory", "Db");
            }
        }

        /// <summary>
        /// 通过文件夹的ServerID,读取本地ID
        /// </summary>
        /// <param name="catId"></param>
        /// <returns></returns>
        public long GetCatLocalIdByCatId(long userLocalId, long catId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                string strSql = " SELECT catLocalId FROM Category WHERE userLocalId = @UserLocalId AND catId = @CatId ";
                mDbTools.AddParam("@CatId", catId);
                mDbTools.AddParam("@UserLocalId", userLocalId);
                object objCat = mDbTools.ExecSQLReturnObject(strSql, null);
                long longCatLocalId = -1;
                // The result is -1 when nothing matches: it stays -1 when the query returns null
                // and is reset to -1 after a failed parse, because TryParse leaves 0. For example,
                // a catId found with local id 37 returns 37.
                if (objCat != null && !long.TryParse(objCat.ToString(), out longCatLocalId))
                {
                    longCatLocalId = -1;
                }
                return longCatLocalId;
            }
            catch (SQLiteException innerE)
            {
                throw new TNException("GetParentCatId", innerE, "ImplementISyncCategory", "Db");
            }
        }

        /// <summary>
        /// 获取文件夹的CatId
        /// </summary>
        /// <param name="catLocalId"></param>
        /// <returns></returns>
        public long GetCatIdByCatLocalId(long catLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                string strSql = " SELECT catId FROM Category WHERE catLocalId = @CatLocalId  ";
                mDbTools.AddParam("@CatLocalId", catLocalId);
                object objCat = mDbTools.ExecSQLReturnObject(strSql, null);
                // Same convention as GetCatLocalIdByCatId: -1 for a missing row or an unparsable
                // value.
                long longCatId = -1;
                if (objCat != null && !long.TryParse(objCat.ToString(), out longCatId))
                {
                    longCatId = -1;
                }
                return longCatId;
            }
            catch (SQLiteException innerE)
            {
                throw new TNException("GetParentCatId", innerE, "ImplementISyncCategory", "Db");
            }
        }

        /// <summary>
        /// 更新同步状态
        /// </summary>
        /// <param name="cat"></param>
        /// <returns></returns>
        public void FinishUpdateCatCmd(TNDataCategory cat)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                // Writes back only the sync state and revision held in cat. Name, parent, trash
                // and privileges are not touched.
                string strSql = " UPDATE Category SET syncState = @SyncState, revision = @Revision WHERE catLocalId = @CatLocalId  ";
                mDbTools.AddParam("@CatLocalId", cat.CatLocalId);
                mDbTools.AddParam("@SyncState", (int)cat.State);
                mDbTools.AddParam("@Revision", cat.Revision);
                mDbTools.ExecSQL(strSql, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("更新同步状态失败", e, "ImplementISyncCategory", "Db");
            }
        }

        /// <summary>
        /// 完成整个SyncCategory命令的执行
        /// </summary>
        /// <param name="catList"></param>
        /// <param name="task"></param>
        public void FinishSyncCatCmd(List<TNDataCategory> catList, TNTaskInfo task)
        {
            // A null or empty list returns before mDbTools or a transaction is created.
            if (catList == null || catList.Count == 0)
            {
                return;
            }
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            // One transaction covers every folder in the list, so an SQLite failure on any folder
            // rolls back all of them.
            using (TNTrans t = new TNTrans(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS))
            {
                try
                {
                    string strSql = "";
                    object objCatId = "";
                    foreach (TNDataCategory catTemp in catList)
                    {
                        // Each server folder is matched to a local row by its server catId and the
                        // logged-in user.
                        strSql = " SELECT catLocalId FROM Category WHERE userLocalId = @UserLocalId AND catId = @CatId ";
                        mDbTools.AddParam("@CatId", catTemp.CatId);
                        mDbTools.AddParam("@UserLocalId", TNDataUser.S.UserLocalId);
                        long catLocalId = 0;
                        objCatId = mDbTools.ExecSQLReturnObject(strSql, t);
                        if (objCatId != null)
                        {
                            if (!long.TryParse(objCatId.ToString().Trim(), out catLocalId))
                            {
                                // A local id that cannot be parsed clears IsReCalculate and
                                // otherwise skips the folder.
                                TNDataSync.S.IsReCalculate = false;
                            }
                            else //找到了
                            {
                                // From here catTemp carries the local id. @CatLocalId is
                                // registered for CheckCanDelCat and CheckTrashPersonalCat, which
                                // read it without adding it themselves.
                                catTemp.CatLocalId = catLocalId;
                                int len = 0;
                                mDbTools.AddParam("@CatLocalId", catLocalId);
                                // Lost read access, or a project folder in the trash: the local
                                // copy is deleted with del set to true unless something blocks it.
                                // len above 0 means it was blocked, and the sync is flagged for
                                // redo. In either case no update is written.
                                if (catTemp.ReadPriv == 0 || (task.DataType == ETNDataType.DT_PRO && catTemp.Trash == 1))
                                {
                                    CheckCanDelCat(task, t, catTemp, ref len, true);
                                    if (len > 0)
                                    {
                                        TNDataSync.S.RedoInfo.IsRedo = true;
                                        TNDataSync.S.IsReCalculate = false;
                                    }
                                    continue;
                                }

                                // Only non-project tasks reach here with Trash 1, because project
                                // folders in the trash were handled above.
                                if (catTemp.Trash == 1)
                                {
                                    // When len comes back 0 the folder falls through to
                                    // Sync_UpdateCategory and is stored as trashed.
                                    CheckTrashPersonalCat(task, t, ref strSql, catTemp, catLocalId, ref len);
                                    if (len > 0)
                                    {
                                        TNDataSync.S.RedoInfo.IsRedo = true;
                                        TNDataSync.S.IsReCalculate = false;
                                        continue;
                                    }
                                }
                                if (catTemp.Trash == 0 && catTemp.PCatLocalId > 0)//将父亲设置为非回收站
                                {
                                    // The parent is passed to ResetTrash, and CheckPCat then sets
                                    // the parent row's trash and syncState to 0. A result of 0
                                    // means no local parent row exists, so this folder is skipped
                                    // and a full folder resync has been requested.
                                    TNFactory.ResetTrash(catTemp.PCatLocalId, t, mDbTools);
                                    int fatherCat = CheckPCat(task, t, catTemp);
                                    if (fatherCat == 0)
                                    {
                                        continue;
                                    }
                                }

                                // Reached when no check skipped the folder. It overwrites the
                                // local row with the server values, including trash.
                                Sync_UpdateCategory(catTemp, t);
                            }
                        }
                        else
                        {
                            // A folder unknown locally is inserted, except for a project task
                            // where the folder is unreadable or trashed.
                            if (task.DataType != ETNDataType.DT_PRO || (catTemp.ReadPriv != 0 && catTemp.Trash != 1))
                            {
                                Sync_AddCategory(catTemp,t);
                                // After the insert, the folder's parent goes through ResetTrash,
                                // the same call used for updated folders.
                                TNFactory.ResetTrash(catTemp.PCatLocalId, t, mDbTools);
                            }
                        }
                    }
                }
                catch (SQLiteException e)
                {
                    t.RollBack();
                    throw new TNException("Finish_Sync_CatList Error!", e, "ImplementISyncCategory", "Db");
                }
                t.Commit();
            }
        }

        /// <summary>
        /// 检查被删除的文件夹能否被删除
        /// </summary>
        /// <param name="cat"></param>
        /// <param name="longCatLocalId"></param>
        private void CheckTrashPersonalCat(TNTaskInfo task, TNTrans t, ref string strSql, TNDataCategory cat, long longCatLocalId, ref int len)
        {
            // len reports back to FinishSyncCatCmd. A value of 0 lets the folder be updated as
            // trashed; a value above 0 makes the caller flag a redo and skip the folder.
            len = 0;
            if (longCatLocalId == TNDataUser.S.DefaultCatLocalId)//恢复了默认文件夹
            {
                // The default folder is not trashed locally. Instead, the user's Revision and
                // CatSyncRevision are set to -1 and TNFactory.WaitSyncUser is called for the user
                // within t, and len 1 blocks the update.
                TNDataUser.S.Revision = -1;
                TNDataUser.S.CatSyncRevision = -1;
                TNFactory.WaitSyncUser(mDbTools, TNDataUser.S, t);
                len = 1;
                return;
            }
            // Registers the same value that the caller has already added.
            mDbTools.AddParam("@CatLocalId", longCatLocalId);
            //判断此文件夹能否被删除(没有同步过的有文件夹，在本地有文件存在那么，此文件夹不能被删除)
            CheckCanDelCat(task, t, cat, ref len, false);
            if (len > 0)
            {
                return;
            }

            // Moves notes with trash 2, or with trash 1 and still syncState 1, into the user's
            // default folder and marks them syncState 1. The ref parameter leaves this SQL text in
            // the caller's variable.
            strSql = " UPDATE Note SET catLocalId = @NewCatLocalId, syncState = 1 WHERE catLocalId = @CatLocalId AND ((trash = 1 AND syncState = 1) or trash = 2) ";
            mDbTools.AddParam("@NewCatLocalId", TNDataUser.S.DefaultCatLocalId);
            // ExecSQL returns the affected-row count, and moving any note sets IsRedo.
            int count = mDbTools.ExecSQL(strSql, t);
            if (count > 0)//默认文件夹中有需要处理的文件
            {
                TNDataSync.S.RedoInfo.IsRedo = true;
            }
        }
        
        /// <summary>
        /// 检查能否可以删除指定的文件夹
        /// </summary>
        /// <param name="task"></param>
        /// <param name="t"></param>
        /// <param name="cat"></param>
        /// <param name="len">&lt;1代表可以删除</param>
        /// <param name="del">能删除的时候是否需要删除相关文件夹下的笔记</param>
        private void CheckCanDelCat(TNTaskInfo task, TNTrans t, TNDataCategory cat, ref int len, bool del)
        {
            // Runs two checks and leaves each count in len; the first positive count returns at
            // once. Both queries read @CatLocalId, which the caller must have registered.
            string strSql = "";
            object count = null;
            len = 0;
            // By default, notes with syncState 1 count only when their noteId is above -1. For a
            // folder that is readable, writable and trashed, every note with syncState 1 counts.
            // Notes with needDownloadContent 2 always count.
            string newCondition = " AND noteId > -1 ";
            if (cat != null && cat.ReadPriv == 1 && cat.WritePriv == 1 && cat.Trash == 1)
            {
                newCondition = "";
            }
            // For example, a folder holding one note with syncState 1 and noteId -1 gives len 0
            // normally, but len 1 for a readable, writable, trashed folder.
            strSql = string.Format(" SELECT COUNT(*) FROM Note WHERE catLocalId = @CatLocalId AND ( needDownloadContent = 2 OR ( syncState = 1 {0})) ", newCondition);
            count = mDbTools.ExecSQLReturnObject(strSql, t, false);
            // A null result or a failed parse leaves len at 0, and the next check runs.
            if (count != null && int.TryParse(count.ToString().Trim(), out len) && len > 0)
            {
                return;
            }
            // Live, readable child folders also block deletion. len is their count.
            strSql = " SELECT COUNT(*) FROM Category WHERE pCatLocalId = @CatLocalId AND ( readPriv == 1 AND Trash == 0) ";
            count = mDbTools.ExecSQLReturnObject(strSql, t, false);
            if (count != null && int.TryParse(count.ToString().Trim(), out len) && len > 0)
            {
                return;
            }

            // Only when del is true and both counts were 0. It removes notes of direct children,
            // the folder's own notes, and the folder together with its direct children; deeper
            // levels are not touched.
            if (del)
            {
                StringBuilder sbDel = new StringBuilder();
                sbDel.Append(" DELETE FROM Note WHERE catLocalId IN ( SELECT catLocalId FROM Category WHERE pCatLocalId = @CatLocalId ) ;");
                sbDel.Append(" DELETE FROM Note WHERE catLocalId = @CatLocalId; ");
                sbDel.Append(" DELETE FROM Category WHERE catLocalId = @CatLocalId OR pCatLocalId = @CatLocalId ;");
                mDbTools.ExecSQL(sbDel.ToString(), t);
            }
        }

        /// <summary>
        /// 检查父文件夹能否设置为非回收状态
        /// </summary>
        /// <param name="task"></param>
        /// <param name="t"></param>
        /// <param name="cat"></param>
        /// <returns>0:代表不满足条件</returns>
        private int CheckPCat(TNTaskInfo task, TNTrans t, TNDataCategory cat)
        {
            // Puts the parent back into the live state. The returned value is the number of rows
            // changed, so 0 means the parent id has no local row.
            mDbTools.AddParam("@PCatLocalId", cat.PCatLocalId);
            string strSql = " UPDATE Category SET trash = 0, syncState = 0 WHERE catLocalId = @PCatLocalId ";
            int count = mDbTools.ExecSQL(strSql, t, false);
            if (count == 0)
            {
                //强制下载全部文件夹
                if (task.DataType == ETNDataType.DT_MSG)
                {
                    // DT_MSG resets the user's catSyncRevision in memory and in the User row.
                    // Other data types reset the project counter, which needs cat.Project to be
                    // non-null.
                    TNDataUser.S.CatSyncRevision = 0;
                    strSql = " UPDATE User SET catSyncRevision = @CatSyncRevision WHERE userLocalId = @UserLocalId ";
                    mDbTools.AddParam("@UserLocalId", TNDataUser.S.UserLocalId);
                    mDbTools.AddParam("@CatSyncRevision", 0);
                    mDbTools.ExecSQL(strSql, t);
                }
                else
                {
                    strSql = " UPDATE Project SET catSyncRevision = @CatSyncRevision WHERE projectLocalId = @ProjectLocalId ";
                    mDbTools.AddParam("@ProjectLocalId", cat.Project.ProjectLocalId);
                    mDbTools.AddParam("@CatSyncRevision", 0);
                    mDbTools.ExecSQL(strSql, t);
                }
                // Both flags are set only when the parent was missing locally.
                TNDataSync.S.RedoInfo.IsRedo = true;
                TNDataSync.S.IsReCalculate = false;
            }
            return count;
        }

        /// <summary>
        /// 重置下载笔记标志
        /// </summary>
        /// <param name="catLocalId"></param>
        public void ResetDownloadNoteFlag(long catLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                // Clears the flag for a single folder. FinishFirstSyncProNote clears it for a
                // whole project.
                string strSql = " UPDATE Category SET needDownloadNote = 0 WHERE catLocalId = @CatLocalId ";
                mDbTools.AddParam("@CatLocalId", catLocalId);
                mDbTools.ExecSQL(strSql, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("ResetDownloadNoteFlag Error!", e, "TNISyncCategoryImp", "Db");
            }
        }

        /// <summary>
        /// 更新文件夹没有创建权限
        /// </summary>
        /// <param name="proId"></param>
        /// <param name="catId"></param>
        /// <param name="catLocalId"></param>
        /// <param name="userLocalId"></param>
        public void AddCatCmdNoCreatePriv(long proId, long catId, long catLocalId, long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                StringBuilder sb = new StringBuilder();
                // proId and catId are matched against projectId and catId. A value of zero or
                // below leaves that write-privilege update out of the batch.
                if (proId > 0)
                {
                    sb.Append(" UPDATE Project SET writePriv = 0 WHERE userLocalId = @UserLocalId AND projectId = @ProjectId; ");
                }
                if (catId > 0)
                {
                    sb.Append(" UPDATE Category SET writePriv = 0 WHERE userLocalId = @UserLocalId AND catId = @CatId; ");
                }
                // Always runs. Notes of the folder and of its direct children get trash 1, and the
                // folder and its direct children lose read access and get trash 1. Grandchildren
                // are not included.
                sb.Append(" UPDATE Note SET trash = 1 WHERE catLocalId IN ( SELECT catLocalId FROM Category WHERE pCatLocalId = @CatLocalId ) ; ");
                sb.Append(" UPDATE Note SET trash = 1 WHERE catLocalId = @CatLocalId; ");
                sb.Append(" UPDATE Category SET readPriv = 0, trash = 1 WHERE catLocalId = @CatLocalId OR pCatLocalId = @CatLocalId ; ");
                // All four parameters are added even when their statement was left out of the
                // batch.
                mDbTools.AddParam("@ProjectId", proId);
                mDbTools.AddParam("@CatId", catId);
                mDbTools.AddParam("@CatLocalId", catLocalId);
                mDbTools.AddParam("@UserLocalId", userLocalId);
                // The whole batch runs outside any transaction.
                mDbTools.ExecSQL(sb.ToString(), null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("Add_Cat_NoWritePriv Error", e, "Db", "TNISyncCategoryImp");
            }
        }
        
        /// <summary>
        /// 没有修改权限
        /// </summary>
        /// <param name="catLocalId"></param>
        public void UpdateCatCmdNoWritePriv(long catLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(ETNDbFileName.C_N_DB_MASTERDBNAME, ETNDbFilePassword.C_N_DB_MASTERDBPASS);
            }
            try
            {
                // Resets catSyncRevision to 0 on the project that owns the folder. No row changes
                // when the folder's projectLocalId matches no Project row.
                string strSql = " UPDATE Project SET catSyncRevision = 0 WHERE projectLocalId IN ( SELECT projectLocalId FROM Category WHERE catLocalId = @CatLocalId ) ";
                mDbTools.AddParam("@CatLocalId", catLocalId);
                mDbTools.ExecSQL(strSql);
            }
            catch (SQLiteException e)
            {
                throw new TNException("Update_Cat_NoWritePriv Error!", e, "TNISyncCategoryImp", "Db");
            }
        }

        /// <summary>
        /// 从服务器获取，且本地存在，进行更新
        /// </summary>
        /// <param name="cat"></param>
        /// <param name="t"></param>
        private void Sync_UpdateCategory(TNDataCategory cat, TNTrans t)
        {
            // Overwrites the server-provided fields of an existing row, keyed by the local id set
            // in FinishSyncCatCmd. userLocalId, catId, isLeaf, projectLocalId and createTime keep
            // their stored values.
            string strSql = " UPDATE Category SET readPriv = @ReadPriv, writePriv = @WritePriv, createPriv = @CreatePriv, deletePriv = @DeletePriv, managePriv = @ManagePriv, deep = @Deep, pCatLocalId = @PCatLocalId, catName = @CatName, trash = @Trash, revision = @Revision, syncState = @State, lastUpdate = @LastUpdate WHERE catLocalId = @CatLocalId ";
            mDbTools.AddParam("@CatLocalId", cat.CatLocalId);
            mDbTools.AddParam("@CatName", cat.CatName);
            mDbTools.AddParam("@Trash", cat.Trash);
            mDbTools.AddParam("@Revision", cat.Revision);
            mDbTools.AddParam("@Deep", cat.Deep);
            mDbTools.AddParam("@PCatLocalId", cat.PCatLocalId);
            mDbTools.AddParam("@WritePriv", cat.WritePriv);
            mDbTools.AddParam("@ReadPriv", cat.ReadPriv);
            mDbTools.AddParam("@DeletePriv", cat.DeletePriv);
            mDbTools.AddParam("@CreatePriv", cat.CreatePriv);
            mDbTools.AddParam("@ManagePriv", cat.ManagePriv);
            mDbTools.AddParam("@LastUpdate", cat.LastUpdate.Ticks);
            mDbTools.AddParam("@State", (int)cat.State);
            // Runs in the sync transaction t, so it is rolled back with the rest of the list on an
            // SQLite error.
            mDbTools.ExecSQL(strSql, t);
        }

        /// <summary>
        /// 添加笔记文件夹
        /// </summary>
        /// <param name="category"></param>
        private void Sync_AddCategory(TNDataCategory category, TNTrans t)
        {
            // Unlike AddCategory's INSERT, this one also writes needDownloadNote and does not
            // check the parent.
            string strSql = " INSERT INTO Category(catName, userLocalId, syncState, catId, trash, revision, deep, pCatLocalId, isLeaf, readPriv, writePriv, createPriv, deletePriv, managePriv, projectLocalId, needDownloadNote, lastUpdate, createTime "
                + " ) VALUES (@CatName, @UserLocalId, @SyncState, @CatId, @Trash, @Revision, @Deep, @PCatLocalId, @IsLeaf, @ReadPriv, @WritePriv, @CreatePriv, @DeletePriv, @ManagePriv, @ProjectLocalId, @NeedDownloadNote, @LastUpdate, @CreateTime ) ";
            mDbTools.AddParam("@CatName", category.CatName);
            mDbTools.AddParam("@UserLocalId", category.UserLocalId);
            mDbTools.AddParam("@SyncState", (int)category.State);
            mDbTools.AddParam("@CatId", category.CatId);
            mDbTools.AddParam("@Trash", category.Trash);
            mDbTools.AddParam("@Revision", category.Revision);
            mDbTools.AddParam("@Deep", category.Deep);
            mDbTools.AddParam("@IsLeaf", category.IsLeaf);
            mDbTools.AddParam("@PCatLocalId", category.PCatLocalId);
            mDbTools.AddParam("@ReadPriv", category.ReadPriv);
            mDbTools.AddParam("@WritePriv", category.WritePriv);
            mDbTools.AddParam("@DeletePriv", category.DeletePriv);
            mDbTools.AddParam("@CreatePriv", category.CreatePriv);
            mDbTools.AddParam("@ManagePriv", category.ManagePriv);
            mDbTools.AddParam("@ProjectLocalId", category.Project.ProjectLocalId);
            // New folders from the server start with needDownloadNote 1. FinishFirstSyncProNote
            // and ResetDownloadNoteFlag set it back to 0.
            mDbTools.AddParam("@NeedDownloadNote", 1);
            mDbTools.AddParam("@LastUpdate", category.LastUpdate.Ticks);
            mDbTools.AddParam("@CreateTime", category.CreateTime.Ticks);
            // The new local id is written back onto category.
            category.CatLocalId = mDbTools.ExecSQLReturnLastInserId(strSql, t, true);
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// 将DataRow封装成TNDataCategory
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private TNDataCategory EncapCategory(DataRow dr)
        {
            TNDataCategory cat = new TNDataCategory();
            // Columns read with Parse must hold valid numbers. A bad value raises FormatException,
            // which the callers' SQLiteException handlers do not catch.
            cat.CatLocalId = long.Parse(dr["catLocalId"].ToString().Trim());
            cat.CatName = dr["catName"].ToString().Trim();
            cat.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            cat.UserLocalId = long.Parse(dr["userLocalId"].ToString().Trim());
            cat.CatId = long.Parse(dr["catId"].ToString().Trim());
            cat.Trash = int.Parse(dr["trash"].ToString().Trim());
            cat.Revision = long.Parse(dr["revision"].ToString().Trim());
            // The remaining numeric columns use TryParse, so an empty or invalid value becomes 0.
            long.TryParse(dr["pCatLocalId"].ToString().Trim(), out cat.PCatLocalId);
            int.TryParse(dr["deep"].ToString().Trim(), out cat.Deep);
            int.TryParse(dr["isLeaf"].ToString().Trim(), out cat.IsLeaf);
            int.TryParse(dr["readPriv"].ToString().Trim(), out cat.ReadPriv);
            int.TryParse(dr["writePriv"].ToString().Trim(), out cat.WritePriv);
            int.TryParse(dr["deletePriv"].ToString().Trim(), out cat.DeletePriv);
            int.TryParse(dr["createPriv"].ToString().Trim(), out cat.CreatePriv);
            int.TryParse(dr["managePriv"].ToString().Trim(), out cat.ManagePriv);
            // cat.Project must already exist on a new TNDataCategory for this out argument to
            // work.
            long.TryParse(dr["projectLocalId"].ToString().Trim(), out cat.Project.ProjectLocalId);
            long ticks = 0;
            long.TryParse(dr["createTime"].ToString().Trim(), out ticks);
            // Ticks were saved from DateTime.Ticks, so adding them to a default DateTime rebuilds
            // the saved moment, with Kind left unspecified. A stored 0 or an unparsable value
            // gives the current time instead.
            if (ticks > 0)
            {
                cat.CreateTime = new DateTime().AddTicks(ticks);
            }
            else
            {
                cat.CreateTime = DateTime.Now;
            }
            // The same ticks variable is reused. A failed parse sets it to 0, so the earlier value
            // cannot leak into LastUpdate.
            long.TryParse(dr["lastUpdate"].ToString().Trim(), out ticks);
            if (ticks > 0)
            {
                cat.LastUpdate = new DateTime().AddTicks(ticks);
            }
            else
            {
                cat.LastUpdate = DateTime.Now;
            }
            return cat;
        } 
        #endregion

        #endregion
    }
}
