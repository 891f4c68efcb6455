/*
 * Stores and reads account bindings in a local SQLite Binding table through one shared TNDbTools
 * instance. Each operation adds its named parameters to that instance and then runs one statement.
 * AddBinding gets its parameters from GetParam and writes the generated key back into the object.
 * GetBindingList turns each returned row into an object through Encap. SQLite errors are rewrapped
 * as TNException.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using System.Data;
using ZenvaNia.DbBase;
using System.Data.SQLite;

namespace ZenvaNia.Db
{
    public class TNIBindingImp:IBinding
    {
        /// <summary>
        /// Created once with two empty strings and shared by every method, so the parameters for a
        /// statement are added to it just before that statement runs.
        /// </summary>
        private TNDbTools dbTools = new TNDbTools( "", "");
        public void AddBinding(TNDataBinding binding)
        {
            // A null binding is ignored: nothing is inserted and no exception is raised.
            if (binding == null)
            {
                return;
            }
            string sql = @" INSERT INTO Binding ( bindingId, userLocalId, bType, bId, bVerify, accessToken, showName, authType, revision ) VALUES ( @BindingId, @UserLocalId, @BType, @BId, @BVerify, @AccessToken, @ShowName, @AuthType, @Revision ) ";
            try
            {
                GetParam(binding);
                // bindingLocalId is not among the inserted columns; the database generates it, and
                // the returned id is stored on the object so DelBinding can later find the row.
                binding.BindingLocalId = dbTools.ExecSQLReturnLastInserId(sql, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("AddBinding 失败!", e, "TNIBindingImp", "Local");
            }
        }

        public List<TNDataBinding> GetBindingList(long userLocalId)
        {
            string sql = @" SELECT * FROM Binding WHERE userLocalId = @UserLocalId AND authType != @AuthType  ";
            try
            {
                dbTools.AddParam("@UserLocalId", userLocalId);
                // Rows whose authType is 0 are left out. An empty result yields an empty list,
                // never null.
                dbTools.AddParam("@AuthType", 0);
                var dt = dbTools.ExecSQLReturnTable(sql, null);
                List<TNDataBinding> retList = new List<TNDataBinding>();
                if (dt == null || dt.Rows.Count == 0)
                {
                    return retList;
                }
                else
                {
                    foreach (DataRow tr in dt.Rows)
                    {
                        retList.Add(Encap(tr));
                    }
                }
                return retList;
            }
            catch (SQLiteException e)
            {
                throw new TNException("GetBindingList", e, "TNIBindingImp", "Local");
            }
        }

        public void DelBinding(TNDataBinding binding)
        {
            string sql = @" DELETE FROM Binding WHERE bindingLocalId = @BindingLocalId ";
            try
            {
                // Unlike AddBinding, there is no null check here, so binding must not be null;
                // only its local id decides which row is deleted.
                dbTools.AddParam("@BindingLocalId",binding.BindingLocalId);
                dbTools.AddParam("@AuthType", 0);
                dbTools.ExecSQL(sql, null);
            }
            catch (SQLiteException e)
            {
                throw new TNException("DelBinding", e, "TNIBindingImp", "Local");
            }
        }

        private TNDataBinding Encap(DataRow dr)
        {
            TNDataBinding retobj = new TNDataBinding();
            retobj.AccessToken = dr["accessToken"].ToString().Trim();
            int temp = 0;
            // TryParse writes 0 into temp when the text does not parse, so a bad authType or bType
            // becomes enum value 0, and the same temp can safely be reused for both.
            int.TryParse(dr["authType"].ToString().Trim(), out temp);
            retobj.AuthType = (EAuthType)temp;
            retobj.BId = dr["bId"].ToString().Trim();
            // The long targets are passed by out, so they also receive 0 when parsing fails.
            long.TryParse(dr["bindingId"].ToString().Trim(), out retobj.BindingId);
            long.TryParse(dr["bindingLocalId"].ToString().Trim(), out retobj.BindingLocalId);
            int.TryParse(dr["bType"].ToString().Trim(), out temp);
            retobj.BType = (EBType)temp;
            retobj.BVerify = dr["bVerify"].ToString().Trim();
            long.TryParse(dr["revision"].ToString().Trim(), out retobj.Revision);
            retobj.ShowName = dr["showName"].ToString().Trim();
            long.TryParse(dr["userLocalId"].ToString().Trim(), out retobj.UserLocalId);

            return retobj;

        }

        /// <summary>
        /// Adds one parameter per inserted column. Enums are stored as their int values, matching
        /// the int casts Encap uses to read them back.
        /// </summary>
        private void GetParam(TNDataBinding binding)
        {
            dbTools.AddParam("@AccessToken", binding.AccessToken);
            dbTools.AddParam("@AuthType", (int)binding.AuthType);
            dbTools.AddParam("@BId", binding.BId);
            dbTools.AddParam("@BindingId", binding.BindingId);
            dbTools.AddParam("@BType", (int)binding.BType);
            dbTools.AddParam("@BVerify", binding.BVerify);
            dbTools.AddParam("@Revision", binding.Revision);
            dbTools.AddParam("@ShowName", binding.ShowName);
            dbTools.AddParam("@UserLocalId", binding.UserLocalId);
        }
    }
}
