/*
 * Writes user account data to the local SQLite User table, and for a new account its default
 * Category row, during registration and sync. AddUser creates the user and its default category in
 * one transaction and links them. FinishRegUser, FinishUpdate_User and FinishSync_User write back
 * what the server returned, the first two keyed by userLocalId and the last by the server userId.
 * SetPassword and SetEmail pick the key column from the shape of the supplied name, and
 * ChangeMinRevision stores syncRevision. SQLite errors are rethrown wrapped in TNException.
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
    /// 实现用户数据同步的接口
    /// </summary>
    public class TNISyncUserImp : ISyncUser
    {
        #region private
        /// <summary>
        /// Created lazily by whichever public method runs first and reused afterward.
        /// </summary>
        private TNDbTools sqliteHelper;
        #endregion

        #region 完成同步用户修改，注册用户的方法
        /// <summary>
        /// 完成注册用户的方法
        /// </summary>
        /// <param name="user">用户的数据实体</param>
        public void FinishRegUser(TNDataUser user)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                // Records the server-assigned userId and revision against the local row and marks
                // it Synced; runs without a transaction.
                string sql = " UPDATE User SET userId = @UserId, revision = @Revision, syncState = @SyncState WHERE userLocalId = @UserLocalId ";
                List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
                sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserId", DbType.Int64, user.UserId));
                sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, user.Revision));
                sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, user.UserLocalId));
                sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)ESyncState.Synced));
                sqliteHelper.ExecSQL(sql, sqlPara, null);
            }
            catch (SQLiteException err)
            {
                throw new TNException("同步-注册用户失败", err, "ImplementIUser", "Sync");
            }
        }
        #endregion

        #region 添加用户的方法

        /// <summary>
        /// 添加用户的方法
        /// </summary>
        /// <param name="user">用户的数据实体</param>
        /// <param name="cat">用户默认文件夹的数据实体</param>
        public void AddUser(TNDataUser user, TNDataCategory cat)
        {
            // The user insert, the category insert and the link between them commit together, so a
            // SQLite failure leaves neither row behind.
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    if (sqliteHelper == null)
                    {
                        sqliteHelper = new TNDbTools();
                    }
                    // The user row is written first with whatever DefaultCatLocalId the caller
                    // set; the real category key only exists after the category insert below.
                    string sql = "INSERT INTO User(username, password, userEmail, nickname, defaultCatLocalId, userId, syncState, revision, syncRevision, status, emailVerify )VALUES ( @Username, @Password, @UserEmail, @Nickname, @DefaultCatLocalId, @UserId, @SyncState, @Revision, @SyncRevision, @Status, @EmailVerify ) ";
                    List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
                    // Username, email, password and nickname are trimmed before storage; the
                    // category name is stored as given.
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Username", DbType.String, user.Username.Trim()));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserEmail", DbType.String, user.UserEmail.Trim()));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Password", DbType.String, user.Password.Trim()));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Nickname", DbType.String, user.Nickname.Trim()));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@DefaultCatLocalId", DbType.Int64, user.DefaultCatLocalId));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, user.UserLocalId));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserId", DbType.Int64, user.UserId));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)(user.State)));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, user.Revision));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncRevision", DbType.Int64, user.SyncRevision));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Status", DbType.Int32, user.Status));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@EmailVerify", DbType.Int32, user.EmailVerify));
                    // The new row key is written back to user so the category insert can reference
                    // it.
                    user.UserLocalId = sqliteHelper.ExecSQLReturnLastInserId(sql, sqlPara, trans);
                    sql = " INSERT INTO Category(catName, userLocalId, syncState, catId, trash, revision) VALUES (@CatName, @UserLocalId, @SyncState, @CatId, @Trash, @Revision) ";
                    // Cleared so the category insert gets only its own parameters.
                    sqlPara.Clear();
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@CatName", DbType.String, cat.CatName));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, user.UserLocalId));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)(cat.State)));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int64, cat.CatId));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, cat.Trash));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, cat.Revision));
                    long id = sqliteHelper.ExecSQLReturnLastInserId(sql, sqlPara, trans);
                    // The caller's cat object receives its local key.
                    cat.CatLocalId = id;
                    // Closes the loop: e.g. if the user row got key 5 and the category key 12,
                    // user 5's defaultCatLocalId becomes 12.
                    sql = "UPDATE User SET defaultCatLocalId = @DefaultCatLocalId WHERE userLocalId = @UserLocalId  ";
                    sqlPara.Clear();
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@DefaultCatLocalId", DbType.Int32, id));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int32, user.UserLocalId));
                    sqliteHelper.ExecSQL(sql, sqlPara, trans);
                }
                catch (SQLiteException err)
                {
                    trans.RollBack();
                    throw new TNException("添加用户失败", err, "ImplementIUser", "BaseInfo");
                }
                trans.Commit();
            }
        }
        #endregion

        #region 完成修改用户信息的方法
        /// <summary>
        /// 完成修改用户信息的方法
        /// </summary>
        /// <param name="user">用户的数据实体</param>
        public void FinishUpdate_User(TNDataUser user)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Writes the caller's state and revision for the row with this userLocalId; all other
            // columns are left alone.
            string sql = " UPDATE User SET syncState = @SyncState, revision = @Revision WHERE userLocalId = @UserLocalId  ";
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, user.UserLocalId));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)(user.State)));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, user.Revision));
            try
            {
                sqliteHelper.ExecSQL(sql, sqlPara, null);
            }
            catch (SQLiteException err)
            {
                throw new TNException("更新同步状态失败", err, "ImplementISyncCategory", "Sync");
            }
        }
        #endregion

        #region 同步过来的用户
        /// <summary>
        /// 同步过来的用户
        /// </summary>
        /// <param name="user">用户数据实体</param>
        public void FinishSync_User(TNDataUser user)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    // user.ExpandObject carries the server catId of the default category, parsed
                    // with long.Parse before the query runs.
                    string sql = " SELECT catLocalId, trash FROM Category WHERE catId = @CatId ";
                    List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@CatId", DbType.Int64, long.Parse(user.ExpandObject.ToString().Trim())));
                    DataTable dt = sqliteHelper.ExecSQLReturnTable(sql, sqlPara, trans);
                    // No local category with that catId means the user cannot be linked to a
                    // default folder, so sync stops with TNException.
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        throw new TNException("默认文件夹丢失", null, "ImplementISyncUser", "Sync");
                    }
                    int trash = 0;
                    int.TryParse(dt.Rows[0]["trash"].ToString().Trim(), out trash);
                    // A trashed default category is restored with trash 0 and syncState 1, reusing
                    // the @CatId parameter already in the list.
                    if (trash == 1)
                    {
                        sql = " UPDATE Category SET trash = @Trash, syncState = @SyncState WHERE catId = @CatId ";
                        sqlPara.Add(sqliteHelper.GetSqliteParameter("@Trash", DbType.Int32, 0));
                        sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, 1));
                        sqliteHelper.ExecSQL(sql, sqlPara, trans);
                        // Cleared only in this branch; otherwise @CatId stays in the list during
                        // the user update.
                        sqlPara.Clear();
                    }
                    long catLocalId = -1;
                    long.TryParse(dt.Rows[0]["catLocalId"].ToString().Trim(), out catLocalId);
                    // A stored catLocalId of -1 is also treated as a missing default folder.
                    if (catLocalId == -1)
                    {
                        throw new TNException("默认文件夹丢失", null, "ImplementISyncUser", "Sync");
                    }
                    // Matches on the server userId, not userLocalId, and overwrites profile
                    // fields, state, revision and the default category link with the server's
                    // values.
                    sql = " UPDATE User SET nickname = @Nickname, userEmail = @UserEmail, syncState = @SyncState, revision = @Revision, defaultCatLocalId = @DefaultCatLocalId, status = @Status, emailVerify = @EmailVerify  WHERE userId = @UserId ";
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserId", DbType.Int64, user.UserId));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Nickname", DbType.String, user.Nickname));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserEmail", DbType.String, user.UserEmail));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncState", DbType.Int32, (int)user.State));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Revision", DbType.Int64, user.Revision));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@Status", DbType.Int32, user.Status));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@EmailVerify", DbType.Int32, user.EmailVerify));
                    sqlPara.Add(sqliteHelper.GetSqliteParameter("@DefaultCatLocalId", DbType.Int32, catLocalId));
                    // The in-memory user gets the local key before the UPDATE runs.
                    user.DefaultCatLocalId = catLocalId;
                    sqliteHelper.ExecSQL(sql, sqlPara, trans);
                }
                catch (SQLiteException err)
                {
                    trans.RollBack();
                    throw new TNException("Sync_User失败!", err, "ImplementISyncUser", "Sync");
                }
                trans.Commit();
            }
        }
        #endregion

        #region 设置新的密码
        /// <summary>
        /// 设置新密码
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">用户密码</param>
        public void SetPassword(string username, string password)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string sql = string.Format(" UPDATE User SET password = @Password WHERE {0} = @Username ", username.IndexOf('@') > 0 ? "userEmail" : "username");
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@Username", DbType.String, username));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@Password", DbType.String, password));
            try
            {
                sqliteHelper.ExecSQL(sql, sqlPara, null);
            }
            catch (SQLiteException err)
            {
                throw new TNException("SetPassword失败！", err, "ImplementISyncUser", "Sync");
            }
        }
        #endregion

        #region 更新syncRevision
        /// <summary>
        /// 更新同步的Revision
        /// </summary>
        /// <param name="userLocalId">用户的localId</param>
        /// <param name="syncRevision">同步Revision</param>
        public void ChangeMinRevision(long userLocalId, long syncRevision)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // Stores syncRevision on the user row, leaving revision and syncState unchanged.
            string sql = " UPDATE User SET syncRevision = @SyncRevision WHERE userLocalId = @UserLocalId ";
            List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
            sqlPara.Add(sqliteHelper.GetSqliteParameter("@SyncRevision", DbType.Int64, syncRevision));
            try
            {
                sqliteHelper.ExecSQL(sql, sqlPara, null);
            }
            catch (SQLiteException err)
            {
                throw new TNException("ChangeMinRevision 失败!", err, "ImplementISyncUser", "Sync");
            }
        }
        #endregion

        #region 设置新的邮箱
        /// <summary>
        /// 设置新邮箱
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="email">邮箱</param>
        public void SetEmail(string username, string email)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                // Same column choice as SetPassword; when the user is addressed by an email, that
                // email is the one replaced.
                string sql = string.Format(" UPDATE User SET userEmail = @UserEmail WHERE {0} = @Username ", username.IndexOf('@') > 0 ? "userEmail" : "username");
                List<SQLiteParameter> sqlPara = new List<SQLiteParameter>();
                sqlPara.Add(sqliteHelper.GetSqliteParameter("@Username", DbType.String, username));
                sqlPara.Add(sqliteHelper.GetSqliteParameter("@UserEmail", DbType.String, email));
                sqliteHelper.ExecSQL(sql, sqlPara, null);
            }
            catch (SQLiteException err)
            {
                throw new TNException("SetEmail失败！", err, "ImplementISyncUser", "Sync");
            }
        }
        #endregion
    }
}
