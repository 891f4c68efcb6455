/*
 * Stores and reads folder rows in the local SQLite Category table, and moves notes out of a folder
 * when it is removed. Each method creates its TNDbTools helper on first use and keeps it in
 * sqliteHelper, builds a parameter list and runs one statement. RemoveCategory instead runs
 * several statements inside one TNTrans transaction, which it commits only when every step
 * finishes. SQLite errors are rethrown as TNException with the original as the inner exception.
 * Updates to existing rows write syncState 1, and rows read back become TNDataCategory objects
 * through EncapCategory.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    /// <summary>
    /// ICategory的实现类
    /// </summary>
    public class TNICategoryImp : ICategory
    {
        /// <summary>
        /// Created by whichever method runs first and reused by every later call on this instance.
        /// </summary>
        private TNDbTools sqliteHelper;
        /// <summary>
        /// 新建文件夹
        /// </summary>
        public void AddCategory(TNDataCategory category)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string strSQL = " INSERT INTO Category" +
                            "(catName, userLocalId, syncState, catId, trash, revision) " +
                            "VALUES (@CatName, @UserLocalId, @SyncState, @CatId, @Trash, @Revision) ";
            try
            {
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                parameterList.Add(sqliteHelper.GetSqliteParameter("@CatName", DbType.String, category.CatName));
                parameterList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.String, category.UserLocalId));
                parameterList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)category.State));
                parameterList.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int32, category.CatId));
                parameterList.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, category.Trash));
                parameterList.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, category.Revision));
                // The new row's autoincrement id is written back into category.CatLocalId, so the
                // caller's object carries its local key after the insert; catLocalId itself is not
                // in the column list.
                category.CatLocalId = sqliteHelper.ExecSQLReturnLastInserId(strSQL, parameterList, null);
            }
            catch (SQLiteException sex)
            {
                throw new TNException("增加一个文件夹失败!", sex, "ImplementICategory", "BaseInfo");
            }
        }

        /// <summary>
        /// 修改文件夹
        /// </summary>
        public void RenameCategory(TNDataCategory category)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                // Only the name and syncState change, and syncState is set to 1 whatever
                // category.State holds.
                string strSQL = " UPDATE Category SET catName = @CatName, syncState = @SyncState WHERE catLocalId = @CatLocalId ";
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                parameterList.Add(sqliteHelper.GetSqliteParameter("@CatName", DbType.String, category.CatName));
                parameterList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 1));
                parameterList.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int32, category.CatLocalId));
                sqliteHelper.ExecSQL(strSQL, parameterList, null);
            }
            catch (SQLiteException sex)
            {
                throw new TNException("RenameCategory 失败!", sex, "ImplementICategory", "Local");
            }
        }

        /// <summary>
        /// 删除一个文件夹
        /// </summary>
        public void RemoveCategory(TNDataCategory delCat, TNDataCategory defaultCat)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // The note check and both updates share this transaction, so a SQLite failure part way
            // rolls back the folder and note changes together; Commit is reached only when the try
            // block ends normally.
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    // 1、判断如果有笔记，不允许删除
                    string strSQL = " SELECT COUNT(noteLocalId) FROM Note WHERE catLocalId = @CatLocalId AND trash = 0 ";
                    List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, delCat.CatLocalId));
                    // @Trash and @SyncState are not used by the COUNT query, but they are bound
                    // here because the same list is reused unchanged for the Category update in
                    // step 2.
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, 1));
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 1));
                    // Only notes with trash = 0 block removal. Step 3 moves those in the recycle
                    // bin (trash = 2) and the deleted ones not yet synced.
                    object obj = sqliteHelper.ExecSQLReturnObject(strSQL, parameterList, tran);
                    if (obj != null)
                    {
                        int count = -1;
                        // If the result does not parse, TryParse sets count to 0, so the folder
                        // counts as empty and removal goes on.
                        int.TryParse(obj.ToString(), out count);
                        if (count > 0)
                        {
                            // TNException is not a SQLiteException, so it passes the catch below:
                            // neither RollBack nor Commit runs, and the using block disposes the
                            // transaction before anything has been written.
                            throw new TNException("$该文件夹中还有笔记，不允许删除!", null, "ImplementICategory", "ZenvaNia.BaseInfo");
                        }
                    }
                    // 2、这里出来的情况一定只有回收站的笔记，设置文件夹状态到回收站
                    strSQL = " UPDATE Category SET trash = @Trash, syncState = @SyncState WHERE catLocalId = @CatLocalId ";
                    // Sets trash to 1 and syncState to 1 on the folder row; the row stays in the
                    // table, which is why GetTrueCategoryList filters on trash = 0.
                    sqliteHelper.ExecSQL(strSQL, parameterList, tran);
                    // 3、将移动到回收站的笔记的文件夹设置到默认文件夹下
                    strSQL = " UPDATE Note SET catLocalId = @NewCatLocalId, syncState = @SyncState WHERE catLocalId = @OldCatLocalId AND ((trash = 1 AND syncState = 1) OR trash = 2)";
                    // Cleared because this statement uses different parameter names; the removed
                    // folder's id is bound again as @OldCatLocalId.
                    parameterList.Clear();
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@OldCatLocalId", DbType.Int64, delCat.CatLocalId));
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@NewCatLocalId", DbType.Int64, defaultCat.CatLocalId));
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 1));
                    sqliteHelper.ExecSQL(strSQL, parameterList, tran);

                    // Mirrors the folder's new trash value on the caller's object before the
                    // commit below.
                    delCat.Trash = 1;
                }
                catch (SQLiteException sqlex)
                {
                    tran.RollBack();
                    throw new TNException("彻底删除文件夹失败", sqlex, "ImplementICategory", "ZenvaNia.BaseInfo");
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 读取一个用户的文件夹列表
        /// </summary>
        public List<TNDataCategory> GetTrueCategoryList(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Returned empty, not null, when the query yields no table or no rows.
            List<TNDataCategory> categoryList = new List<TNDataCategory>();
            try
            {
                // Only folders with trash = 0 are listed, so folders that RemoveCategory marked
                // with trash = 1 are left out.
                string strSQL = " SELECT * FROM Category WHERE userLocalId = @UserLocalId AND trash = 0 ";
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                parameterList.Add(sqliteHelper.GetSqliteParameter("@userLocalId", DbType.Int64, userLocalId));
                DataTable dtr = sqliteHelper.ExecSQLReturnTable(strSQL, parameterList, null);
                // 检查数据表是否有问题
                if (dtr == null || dtr.Rows.Count == 0)
                {
                    return categoryList;
                }
                foreach (DataRow dr in dtr.Rows)
                {
                    categoryList.Add(EncapCategory(dr));
                }
            }
            catch (SQLiteException sex)
            {
                throw new TNException("读取文件夹列表失败!", sex, "ImplementCategory", "Local");
            }
            return categoryList;
        }

        /// <summary>
        /// 将指定文件夹设置为用户默认文件夹文件夹
        /// </summary>
        public void SetDefaultCategory(TNDataCategory newCategory)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                // Stores the folder's local id as the user's default and marks the User row with
                // syncState 1; the Category row itself is not touched.
                string strSQL = "UPDATE User SET defaultCatLocalId = @DefaultCatLocalId, " +
                    "syncState = @SyncState WHERE userLocalId = @UserLocalId ";
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                parameterList.Add(sqliteHelper.GetSqliteParameter("@DefaultCatLocalId", DbType.Int32, newCategory.CatLocalId));
                // The user key is taken from the folder, so newCategory.UserLocalId decides which
                // User row changes.
                parameterList.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int32, newCategory.UserLocalId));
                parameterList.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 1));
                sqliteHelper.ExecSQL(strSQL, parameterList, null);
            }
            catch (SQLiteException sex)
            {
                throw new TNException("设置默认文件夹失败", sex, "ImplementCategory", "Local");
            }
        }

        #region 实体化的方法
        /// <summary>
        /// 转换为Category实体
        /// </summary>
        private TNDataCategory EncapCategory(DataRow dr)
        {
            TNDataCategory category = new TNDataCategory();
            // Each column is read as text and parsed. A value that fails to parse throws
            // FormatException, which the SQLiteException catch in GetTrueCategoryList does not
            // handle.
            category.CatLocalId = int.Parse(dr["catLocalId"].ToString().Trim());
            category.CatName = dr["catName"].ToString().Trim();
            // The stored integer is cast to ESyncState as it is, without a range check.
            category.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            category.UserLocalId = int.Parse(dr["userLocalId"].ToString().Trim());
            category.CatId = int.Parse(dr["catId"].ToString().Trim());
            category.Trash = int.Parse(dr["trash"].ToString().Trim());
            category.Revision = long.Parse(dr["revision"].ToString().Trim());
            return category;
        }
        #endregion

        public void ChangeParentCategoryID(TNDataCategory category, string NewParentCategoryID)
        {
            
        }
    }
}
