/*
 * Wraps a TNSqliteDb to check, set and clear the database password and to run paged queries. The
 * password methods build their own connections with TNSqliteDb.CreateConnection, while queries go
 * through the TNSqliteDb held in mDbTools. Each password method writes any SQLiteException message
 * to the console and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using ZenvaNia.Base.Entity;

namespace ZenvaNia.DB
{
    /// <summary>
    /// 本地数据库sqlite，数据工具类
    /// </summary>
    public class TNDbTools
    {
        /// <summary>
        /// Created once per TNDbTools and reused by every query it runs.
        /// </summary>
        private TNSqliteDb mDbTools;

        public TNDbTools()
        {
            mDbTools = new TNSqliteDb();
        }

        /// <summary>
        /// 验证密码
        /// </summary>
        public bool CheckPwd()
        {
            try
            {
                // Any SQLiteException from this schema query is taken to mean the database cannot
                // be read with the current password, so the check returns false.
                string sql = "Select * From MAIN.[sqlite_master]";
                ExecSQL(sql, null, null);
            }
            catch (SQLiteException se)
            {
                Console.WriteLine(se.Message);
                return false;
            }
            return true;

        }

        /// <summary>
        /// 设置数据库密码
        /// </summary>
        public bool SetPwd()
        {
            try
            {
                // Opened with no password set and then given TNAppParam.DbPwd, so this expects a
                // database that has no password yet.
                SQLiteConnection conn = TNSqliteDb.CreateConnection();
                conn.Open();
                conn.ChangePassword(TNAppParam.DbPwd);
                conn.Close();
            }
            catch (SQLiteException se)
            {
                Console.WriteLine(se.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 清除数据库密码
        /// </summary>
        public bool ClearPwd()
        {
            try
            {
                SQLiteConnection conn = TNSqliteDb.CreateConnection();
                // The current password must be set before Open so the protected file can be read;
                // ChangePassword then replaces it with the empty password.
                conn.SetPassword(TNAppParam.DbPwd);
                conn.Open();
                conn.ChangePassword("");
                conn.Close();
            }
            catch (SQLiteException se)
            {
                Console.WriteLine(se.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 执行sql，返回datatable
        /// </summary>
        public DataTable ExecSQLReturnTable(string strSql, List<SQLiteParameter> param, int startRecord, int maxrecords, TNTrans t)
        {
            SQLiteCommand cmd = GetDbCommand(strSql, param);
            // A non-null transaction sends the query through that transaction's open connection;
            // otherwise mDbTools opens and closes its own. For example, startRecord 20 and
            // maxrecords 10 return at most rows 21 to 30.
            if (t != null)
            {
                return mDbTools.ExecuteDataTable(cmd, startRecord, maxrecords, t);
            }
            else
            {
                return mDbTools.ExecuteDataTable(cmd, startRecord, maxrecords);
            }
        }
    }
}
