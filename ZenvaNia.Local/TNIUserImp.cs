/*
 * Reads user records from the local SQLite User table through one TNDbTools helper, which is
 * created on first use and kept for the instance's lifetime. Each lookup binds its values as
 * parameters and uses only the first returned row. GetUser builds a new TNDataUser with EncapUser,
 * while CheckExist fills in the caller's object. A login name whose '@' comes after its first
 * character is matched against userEmail, and any other name against username. No match gives null
 * or false, and SQLite errors are rethrown wrapped in TNException.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;
using System.Data.SQLite;
using System.Data;

namespace ZenvaNia.Local
{
    public class TNIUserImp : IUser
    {
        private TNDbTools sqliteHelper;

        public TNDataUser GetUser(long userLocalId)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // This empty user is replaced by EncapUser's result, and when no row matches, null is
            // returned instead.
            TNDataUser user = new TNDataUser();
            try
            {
                string strSQL = "SELECT * FROM User WHERE userLocalId = @UserLocalId";
                List<SQLiteParameter> lsPara = new List<SQLiteParameter>();
                lsPara.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSQL, lsPara);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }
                user = EncapUser(dt.Rows[0]);
            }
            catch (SQLiteException sqlE)
            {
                throw new TNException("读取用户信息失败", sqlE, "ImplementIUser", "BaseInfo");
            }
            catch (FormatException e)
            {
                throw new TNException("读取用户信息失败", e, "ImplementIUser", "BaseInfo");
            }
            return user;
        }

        public bool CheckExist(TNDataUser user)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            string strSQL = string.Format(" SELECT userLocalId, username, userEmail, userId, revision, status, emailVerify FROM User WHERE {0} = @Username ", 
                user.Username.IndexOf('@') > 0 ? "userEmail" : "username");
            List<SQLiteParameter> lsPara = new List<SQLiteParameter>();
            lsPara.Add(sqliteHelper.GetSqliteParameter("@Username", DbType.String, user.Username));
            try
            {
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSQL, lsPara);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return false;
                }
                // A match overwrites the caller's user with the stored values, so callers read the
                // result from that object as well as from the return value.
                user.UserLocalId = int.Parse(dt.Rows[0]["userLocalId"].ToString().Trim());
                user.Username = dt.Rows[0]["username"].ToString().Trim();
                user.UserId = int.Parse(dt.Rows[0]["userId"].ToString().Trim());
                user.Revision = long.Parse(dt.Rows[0]["revision"].ToString().Trim());
                user.UserEmail = dt.Rows[0]["userEmail"].ToString().Trim();
                // TryParse leaves 0 when the column is empty or not a number, instead of throwing
                // like the Parse calls above.
                int.TryParse(dt.Rows[0]["status"].ToString().Trim(), out user.Status);
                int.TryParse(dt.Rows[0]["emailVerify"].ToString().Trim(), out user.EmailVerify);
                return true;
            }
            catch (SQLiteException es)
            {
                throw new TNException("CheckUsername 失败!", es, "ImplementISyncUser", "Sync");
            }
        }

        public TNDataUser GetUser(string username, string password)
        {
            TNDataUser user = new TNDataUser();
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            try
            {
                string strSQL = string.Format(" SELECT * FROM User WHERE {0} = @Username AND password = @Password ", 
                    username.IndexOf('@') > 0 ? "userEmail" : "username");
                List<SQLiteParameter> lsPara = new List<SQLiteParameter>();
                lsPara.Add(sqliteHelper.GetSqliteParameter("@Username", DbType.String, username));
                // Only the password is trimmed before binding; the username is matched exactly as
                // given.
                lsPara.Add(sqliteHelper.GetSqliteParameter("@Password", DbType.String, password.Trim()));
                DataTable dt = sqliteHelper.ExecSQLReturnTable(strSQL, lsPara);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // A wrong name and a wrong password both end here, so the caller cannot tell
                    // them apart.
                    return null;
                }
                else
                {
                    // Unlike the id lookup, a FormatException from EncapUser is not caught here
                    // and reaches the caller unwrapped.
                    return EncapUser(dt.Rows[0]);
                }
            }
            catch (SQLiteException e)
            {
                throw new TNException("用户登录失败!", e, "ImplementILogin", "Local");
            }
        }

        /// <summary>
        /// This expects a full SELECT * row, because it reads the password, nickname and sync
        /// columns that CheckExist's narrower column list does not return.
        /// </summary>
        private TNDataUser EncapUser(DataRow dr)
        {
            TNDataUser user = new TNDataUser();
            user.UserLocalId = long.Parse(dr["UserLocalId"].ToString().Trim());
            user.Username = dr["username"].ToString().Trim();
            user.Password = dr["password"].ToString().Trim();
            user.UserEmail = dr["userEmail"].ToString().Trim();
            user.Nickname = dr["nickname"].ToString().Trim();
            user.UserId = long.Parse(dr["userId"].ToString().Trim());
            user.DefaultCatLocalId = long.Parse(dr["defaultCatLocalId"].ToString().Trim());
            // The stored integer is cast without a range check, so a value with no matching
            // ESyncState member still converts.
            user.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            user.Revision = long.Parse(dr["revision"].ToString().Trim());
            user.SyncRevision = long.Parse(dr["syncRevision"].ToString().Trim());
            int.TryParse(dr["status"].ToString().Trim(), out user.Status);
            int.TryParse(dr["emailVerify"].ToString().Trim(), out user.EmailVerify);
            return user;
        }
    }
}
