/*
 * Puts one category, tag or user row back to revision 0 and syncState 0, found by its local id.
 * Each method runs on the caller's TNDbTools and TNTrans, so the reset commits or rolls back with
 * the caller's other statements. No exception is caught here; any failure reaches the caller,
 * which owns the rollback.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.DbBase;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Sync
{
    public class TNWaitSync
    {
        /**
         * 等待同步
         */
        public void WaitSyncCat(TNDbTools sqliteHelper, TNDataCategory cat, TNTrans t)
        {
            // A catLocalId with no row leaves the table unchanged, and the statement itself raises
            // no SQL error.
            string sql = " UPDATE Category SET revision = 0, syncState = 0 WHERE catLocalId = @CatLocalId";
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@CatLocalId", DbType.Int64, cat.CatLocalId));
            sqliteHelper.ExecSQL(sql, param, t);
        }

        /**
         * 等待同步
         */
        public void WaitSyncTag(TNDbTools sqliteHelper, TNDataTag tag, TNTrans t)
        {
            string sql = " UPDATE Tag SET revision = 0, syncState = 0 WHERE tagLocalId = @TagLocalId";
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@TagLocalId", DbType.Int64, tag.TagLocalId));
            // Runs inside the transaction t passed in, so the reset becomes permanent only when
            // the caller commits.
            sqliteHelper.ExecSQL(sql, param, t);
        }

        /**
         * 等待同步
         */
        public void WaitSyncUser(TNDbTools sqliteHelper, TNDataUser user, TNTrans t)
        {
            string sql = " UPDATE User SET revision = 0, syncState = 0 WHERE userLocalId = @UserLocalId";
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            param.Add(sqliteHelper.GetSqliteParameter("@UserLocalId", DbType.Int64, user.UserLocalId));
            // Only the one row with this userLocalId is reset; other rows keep their revision and
            // syncState.
            sqliteHelper.ExecSQL(sql, param, t);
        }
    }
}
