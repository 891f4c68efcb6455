/*
 * Saves account bindings to the local SQLite Binding table and reads them back as TNDataBinding
 * objects. AddBinding binds values through GetParam and keeps the returned key on the object,
 * GetBindingList turns rows into objects through Encap, and DelBinding removes a row by that key.
 * SQLite errors are rethrown as TNException tagged with method, class and "Local".
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using System.Data;
using ZenvaNia.DB;
using System.Data.SQLite;

namespace ZenvaNia.Local
{
    public class TNIBindingImp : IBinding
    {
        private TNDbTools dbTools = new TNDbTools();

        public void AddBinding(TNDataBinding binding)
        {
            // A null binding is ignored silently, so the caller gets no key and no error.
            if (binding == null)
            {
                return;
            }

            // bindingLocalId is not in the column list; its value comes back from the insert call
            // below.
            string sql = " INSERT INTO Binding ( bindingId, userLocalId, bType, bId, bVerify, accessToken, showName, authType, revision ) " +
                " VALUES ( @BindingId, @UserLocalId, @BType, @BId, @BVerify, @AccessToken, @ShowName, @AuthType, @Revision ) ";
            try
            {
                // Writes the returned key into the caller's object, so that same instance can
                // later be passed to DelBinding.
                binding.BindingLocalId = dbTools.ExecSQLReturnLastInserId(sql, GetParam(binding), null);
            }
            catch (SQLiteException ex)
            {
                // Only SQLite errors are wrapped; any other exception escapes unchanged.
                throw new TNException("AddBinding", ex, "TNIBindingImp", "Local");
            }
        }

        public List<TNDataBinding> GetBindingList(long userLocalId)
        {
            // Rows with authType 0 are excluded: a user with rows of authType 0, 1 and 2 gets two
            // bindings back.
            string sql = " SELECT * FROM Binding WHERE userLocalId = @UserLocalId AND authType != @AuthType  ";

            try
            {
                List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                paramList.Add(dbTools.GetSqliteParameter("@UserLocalId", DbType.Int64, userLocalId));
                paramList.Add(dbTools.GetSqliteParameter("@AuthType", DbType.Int32, 0));
                DataTable dt = dbTools.ExecSQLReturnTable(sql, paramList, null);

                List<TNDataBinding> result = new List<TNDataBinding>();
                // A missing or empty table yields an empty list, not null.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return result;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    result.Add(Encap(dr));
                }
                return result;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("GetBindingList", ex, "TNIBindingImp", "Local");
            }
        }

        public void DelBinding(TNDataBinding binding)
        {
            // Matches on the local key alone, so the binding must carry the BindingLocalId set by
            // AddBinding or read by GetBindingList.
            string sql = " DELETE FROM Binding WHERE bindingLocalId = @BindingLocalId ";
            try
            {
                List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                paramList.Add(dbTools.GetSqliteParameter("@BindingLocalId", DbType.Int64, binding.BindingLocalId));
                paramList.Add(dbTools.GetSqliteParameter("@AuthType", DbType.Int32, 0));
                dbTools.ExecSQL(sql, paramList, null);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("DelBinding", ex, "TNIBindingImp", "Local");
            }
        }
        #region hepler
        /// <summary>
        /// Maps one Binding row to an object; text columns are trimmed, and a database null becomes
        /// an empty string through DBNull.ToString.
        /// </summary>
        private TNDataBinding Encap(DataRow dr)
        {
            TNDataBinding dataBinding = new TNDataBinding();
            dataBinding.AccessToken = dr["accessToken"].ToString().Trim();
            int intResult = 0;
            // A value that fails to parse leaves intResult at 0, so an unreadable authType becomes
            // (EAuthType)0 rather than an error.
            int.TryParse(dr["authType"].ToString().Trim(), out intResult);
            dataBinding.AuthType = (EAuthType)intResult;
            dataBinding.BId = dr["bId"].ToString().Trim();
            // long.TryParse sets its out field to 0 on failure, so bad or empty numeric columns
            // read as 0.
            long.TryParse(dr["bindingId"].ToString().Trim(), out dataBinding.BindingId);
            long.TryParse(dr["bindingLocalId"].ToString().Trim(), out dataBinding.BindingLocalId);
            int.TryParse(dr["bType"].ToString().Trim(), out intResult);
            dataBinding.BType = (EBType)intResult;
            dataBinding.BVerify = dr["bVerify"].ToString().Trim();
            long.TryParse(dr["revision"].ToString().Trim(), out dataBinding.Revision);
            dataBinding.ShowName = dr["showName"].ToString().Trim();
            long.TryParse(dr["userLocalId"].ToString().Trim(), out dataBinding.UserLocalId);
            return dataBinding;
        }

        /// <summary>
        /// Parameters are bound by name, so their order here need not match the INSERT's column
        /// order; enums are stored as their int values.
        /// </summary>
        private List<SQLiteParameter> GetParam(TNDataBinding binding)
        {
            return new List<SQLiteParameter>()
            {
                dbTools.GetSqliteParameter("@AccessToken", DbType.String, binding.AccessToken),
                dbTools.GetSqliteParameter("@AuthType", DbType.Int32, (int)binding.AuthType),
                dbTools.GetSqliteParameter("@BId", DbType.String, binding.BId),
                dbTools.GetSqliteParameter("@BindingId", DbType.Int64, binding.BindingId),
                dbTools.GetSqliteParameter("@BType", DbType.Int32, (int)binding.BType),
                dbTools.GetSqliteParameter("@BVerify", DbType.String, binding.BVerify),
                dbTools.GetSqliteParameter("@Revision", DbType.Int64, binding.Revision),
                dbTools.GetSqliteParameter("@ShowName", DbType.String, binding.ShowName),
                dbTools.GetSqliteParameter("@UserLocalId", DbType.Int64, binding.UserLocalId)
            };
        }
        #endregion
    }
}
