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
        /// Every non-transactional call builds its command on this one connection, which is opened
        /// and closed again around each statement.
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
            // Opening with the stored password succeeds even when it is wrong, so only reading the
            // schema table shows whether the password fits; a mismatch surfaces as a
            // SQLiteException.
            try
            {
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
                // No password is set before opening, so this only works on a database that
                // currently has none; the open connection is then encrypted with the stored
                // password.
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
                // The current password must be supplied before Open, otherwise the encrypted file
                // cannot be read; changing to an empty string then removes encryption.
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
        /// 执行sql，返回影响的行数
        /// </summary>
        public int ExecSQL(string strSql, List<SQLiteParameter> param, TNTrans t)
        {
            // A null transaction runs the command on its own short-lived connection; otherwise it
            // joins the transaction's open connection and leaves it open.
            SQLiteCommand cmd = GetDbCommand(strSql, param);
            if (t != null)
            {
                return mDbTools.ExecuteNonQuery(cmd, t);
            }
            else
            {
                return mDbTools.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// 执行sql，返回datatable
        /// </summary>
        public DataTable ExecSQLReturnTable(string strSql, List<SQLiteParameter> param, TNTrans t)
        {
            SQLiteCommand cmd = GetDbCommand(strSql, param);
            if (t != null)
            {
                return mDbTools.ExecuteDataTable(cmd, t);
            }
            else
            {
                return mDbTools.ExecuteDataTable(cmd);
            }
        }

        /// <summary>
        /// 执行sql，返回datatable
        /// </summary>
        public DataTable ExecSQLReturnTable(string strSql, List<SQLiteParameter> param, int startRecord, int maxrecords, TNTrans t)
        {
            // startRecord is zero-based and maxrecords caps the rows kept, e.g. 20 and 10 return
            // rows 21 to 30 of the full result.
            SQLiteCommand cmd = GetDbCommand(strSql, param);
            if (t != null)
            {
                return mDbTools.ExecuteDataTable(cmd, startRecord, maxrecords, t);
            }
            else
            {
                return mDbTools.ExecuteDataTable(cmd, startRecord, maxrecords);
            }
        }

        /// <summary>
        /// 执行sql，返回首行首列对象
        /// </summary>
        public object ExecSQLReturnObject(string strSql, List<SQLiteParameter> param, TNTrans t)
        {
            SQLiteCommand cmd = GetDbCommand(strSql, param);
            if (t != null)
            {
                return mDbTools.ExecuteScalar(cmd, t);
            }
            else
            {
                return mDbTools.ExecuteScalar(cmd);
            }
        }

        /// <summary>
        /// 生成SqliteCommand参数
        /// </summary>
        /// <param name="paramName">该参数在sql中的名称</param>
        /// <param name="dbType">sqlitedb类型</param>
        /// <param name="value">该参数的实际值</param>
        public SQLiteParameter GetSqliteParameter(string paramName, DbType dbType, Object value)
        {
            SQLiteParameter param = new SQLiteParameter(paramName, dbType);
            param.Value = value;
            return param;
        }

        /// <summary>
        /// 执行sql，并返回最后插入行的id
        /// </summary>
        public int ExecSQLReturnLastInserId(string strSql, List<SQLiteParameter> param, TNTrans t)
        {
            // Both statements run in one command on the same connection, so last_insert_rowid sees
            // the row just inserted. The SQL passed in must not end in a comment, which would
            // swallow the appended select.
            SQLiteCommand cmd = GetDbCommand(strSql + ";  SELECT last_insert_rowid() ", param);

            int id = -1;
            if (t == null)
            {
                // A null scalar throws here, and int.Parse throws once the row id exceeds Int32
                // range, so -1 is never actually returned.
                string temp = mDbTools.ExecuteScalar(cmd).ToString();
                id = int.Parse(temp);
            }
            else
            {
                string temp = mDbTools.ExecuteScalar(cmd, t).ToString();
                id = int.Parse(temp);
            }

            return id;
        }

        /// <summary>
        /// 得到一个未执行任何数据库操作的Command
        /// </summary>
        private SQLiteCommand GetDbCommand(string strSql, List<SQLiteParameter> param)
        {
            SQLiteCommand cmd = mDbTools.GetSqlStringCommond(strSql);
            // A null or empty list leaves the command without parameters; the same parameter
            // objects are attached, not copied, so one list should not be shared by two live
            // commands.
            if (param != null && param.Count > 0)
            {
                cmd.Parameters.AddRange(param.ToArray());
            }
            return cmd;
        }

    }
}
