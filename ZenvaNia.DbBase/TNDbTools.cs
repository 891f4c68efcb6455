/*
 * Runs SQL against a SQLite database file, either on its own connection or inside a TNTrans
 * transaction. Callers either queue named parameters with AddParam, which stay in a shared
 * dictionary until an Exec call clears them, or pass a parameter list to the list overloads. Every
 * Exec call builds a command on a fresh connection through GetDbCommand. Without a TNTrans, the
 * private Execute helpers set the stored password, open that connection, run the command and close
 * it; with one, they swap in the transaction's already open connection. The password methods open
 * their own connections to set, change or remove the database key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.DbBase;

public class TNDbTools
{
    private const string DbProviderName = "System.Data.SQLite";

    /// <summary>
    /// Built once in the constructor from the data source only; the password is kept apart in
    /// mDbPwd and applied to each connection with SetPassword before Open.
    /// </summary>
    private string DbConnectionString;

    /// <summary>
    /// Never empty after construction, because an empty argument is replaced by a fixed built-in
    /// string. TNTrans falls back to the same string, so by default both open the same key.
    /// </summary>
    private string mDbPwd;

    /// <summary>
    /// Pending named parameters keyed by name. GetDbCommand attaches every entry to every command
    /// it builds, so parameters queued for one statement reach the next one unless cleared.
    /// </summary>
    private Dictionary<string, SQLiteParameter> mDic = new Dictionary<string, SQLiteParameter>();

    public TNDbTools(string strDbPath = "", string pwd = "")
    {
        var sb = new SQLiteConnectionStringBuilder();
        // An empty path falls back to the application's configured database file, which TNTrans
        // also uses by default.
        if (string.IsNullOrEmpty(strDbPath)) strDbPath = TNAppParam.DbFile;

        sb.DataSource = strDbPath;
        DbConnectionString = sb.ToString();
        if (string.IsNullOrEmpty(pwd)) pwd = "D41D8CD98F00B204E9800998ECF8427E";

        mDbPwd = pwd;
    }

    public SQLiteConnection CreateConnection()
    {
        // GetFactory throws ArgumentException when no provider is registered under this invariant
        // name, so registration must happen before the first connection is made.
        var fact = DbProviderFactories.GetFactory("System.Data.SQLite");
        var connection = (SQLiteConnection)fact.CreateConnection();
        ((DbConnection)connection).ConnectionString = DbConnectionString;
        // The connection is returned closed and without a password; callers apply SetPassword
        // before Open.
        return connection;
    }

    public void Clear()
    {
        // Each Exec call clears by default; callers passing clearParam false must call this
        // themselves to stop parameters carrying over to later statements.
        if (mDic.Count > 0) mDic.Clear();
    }

    public bool CheckPwd()
    {
        try
        {
            // Any readable query works here: if mDbPwd does not match the file's key, opening or
            // running the query raises SQLiteException and the method reports false.
            var sql = "Select * From MAIN.[sqlite_master]";
            // ExecSQL clears parameters by default, so a password check also drops any values
            // queued with AddParam.
            ExecSQL(sql);
            return true;
        }
        catch (SQLiteException ex)
        {
            Console.WriteLine(ex.Message);
            return false;
        }
    }

    public bool SetPwd(string strPwd)
    {
        try
        {
            // The connection is opened without SetPassword, so this succeeds only on a database
            // that opens with no key; ChangePassword then applies strPwd as the new key.
            var connection = CreateConnection();
            ((DbConnection)connection).Open();
            connection.ChangePassword(strPwd);
            ((DbConnection)connection).Close();
        }
        catch (SQLiteException ex)
        {
            Console.WriteLine(ex.Message);
            return false;
        }

        return true;
    }

    public bool ChanagePwd(string strOld, string strNew)
    {
        try
        {
            var connection = CreateConnection();
            // The old key must be supplied before Open, and a wrong strOld raises SQLiteException,
            // which returns false. mDbPwd is not updated, so later Exec calls on this instance
            // still use the stored key.
            connection.SetPassword(strOld);
            ((DbConnection)connection).Open();
            connection.ChangePassword(strNew);
            ((DbConnection)connection).Close();
        }
        catch (SQLiteException ex)
        {
            Console.WriteLine(ex.Message);
            return false;
        }

        return true;
    }

    public bool ClearPwd()
    {
        try
        {
            var connection = CreateConnection();
            // Unlocks with the stored password; ChangePassword with an empty string then removes
            // the key.
            connection.SetPassword(mDbPwd);
            ((DbConnection)connection).Open();
            connection.ChangePassword("");
            ((DbConnection)connection).Close();
        }
        catch (SQLiteException ex)
        {
            Console.WriteLine(ex.Message);
            return false;
        }

        return true;
    }

    public int ExecSQL(string strSql, TNTrans? t = null, bool clearParam = true)
    {
        // The command already carries every queued parameter. With t, the statement runs on the
        // transaction's connection and lasts only if t.Commit is called; without t, it runs on its
        // own connection.
        var cmd = GetDbCommand(strSql);
        var iRs = 0;
        if (t != null)
            iRs = ExecuteNonQuery(cmd, t);
        else
            iRs = ExecuteNonQuery(cmd);
        // Skipped if execution throws, so a failed call leaves its parameters queued for the next
        // one.
        if (clearParam) Clear();
        return iRs;
    }

    public DataTable ExecSQLReturnTable(string strSql, TNTrans? t = null, bool clearParam = true)
    {
        var cmd = GetDbCommand(strSql);
        DataTable? dt = null;
        if (t != null)
            dt = ExecuteDataTable(cmd, t);
        else
            dt = ExecuteDataTable(cmd);
        if (clearParam) Clear();
        return dt;
    }

    public DataTable ExecSQLReturnTable(string strSql, int startRecord, int maxrecords, TNTrans? t = null,
        bool clearParam = true)
    {
        // startRecord is the zero-based count of rows to skip and maxrecords the most rows to
        // keep. For example, startRecord 20 with maxrecords 10 yields rows 21 to 30, and
        // maxrecords 0 yields every row from startRecord on.
        var cmd = GetDbCommand(strSql);
        DataTable? dt = null;
        if (t != null)
            dt = ExecuteDataTable(cmd, startRecord, maxrecords, t);
        else
            dt = ExecuteDataTable(cmd, startRecord, maxrecords);
        if (clearParam) Clear();
        return dt;
    }

    public object ExecSQLReturnObject(string strSql, TNTrans? t = null, bool clearParam = true)
    {
        var cmd = GetDbCommand(strSql);
        // Holds the first column of the first row, or null when the query yields no rows; a SQL
        // NULL comes back as DBNull.Value.
        object obj = null;
        if (t != null)
            obj = ExecuteScalar(cmd, t);
        else
            obj = ExecuteScalar(cmd);
        if (clearParam) Clear();
        return obj;
    }

    public void AddParam(string paramName, int value)
    {
        // Reusing a name updates the existing parameter in place, so its type can switch between
        // overloads, for example from Int64 to Int32.
        if (mDic.ContainsKey(paramName))
        {
            mDic[paramName].DbType = DbType.Int32;
            mDic[paramName].Value = value;
        }
        else
        {
            var para = new SQLiteParameter(paramName, DbType.Int32);
            para.Value = value;
            mDic.Add(paramName, para);
        }
    }

    public void AddParam(string paramName, long value)
    {
        if (mDic.ContainsKey(paramName))
        {
            mDic[paramName].DbType = DbType.Int64;
            mDic[paramName].Value = value;
        }
        else
        {
            var para = new SQLiteParameter(paramName, DbType.Int64);
            para.Value = value;
            mDic.Add(paramName, para);
        }
    }

    public void AddParam(string paramName, string? value)
    {
        if (mDic.ContainsKey(paramName))
        {
            mDic[paramName].DbType = DbType.String;
            mDic[paramName].Value = value;
        }
        else
        {
            var para = new SQLiteParameter(paramName, DbType.String);
            para.Value = value;
            mDic.Add(paramName, para);
        }
    }

    public int ExecSQLReturnLastInserId(string strSql, TNTrans? t = null, bool clearParam = true)
    {
        // The INSERT yields no rows, so the scalar read returns the value of the appended
        // last_insert_rowid() query, evaluated on the same connection.
        var cmd = GetDbCommand(strSql + ";  SELECT last_insert_rowid() ");
        var iRs = -1;
        if (t == null)
            iRs = int.Parse(ExecuteScalar(cmd).ToString());
        else
            iRs = int.Parse(ExecuteScalar(cmd, t).ToString());
        if (clearParam) Clear();
        return iRs;
    }

    /// <summary>
    /// 执行sql，返回影响的行数
    /// </summary>
    public int ExecSQL(string strSql, List<SQLiteParameter> param, TNTrans t)
    {
        // GetDbCommand(strSql) first attaches every parameter queued with AddParam, then the list
        // is appended. These list overloads never call Clear, so queued parameters stay for later
        // calls.
        SQLiteCommand cmd = GetDbCommand(strSql, param);
        // A null t is accepted here and runs the statement on the command's own connection.
        if (t != null)
        {
            return ExecuteNonQuery(cmd, t);
        }
        else
        {
            return ExecuteNonQuery(cmd);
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
            return ExecuteDataTable(cmd, t);
        }
        else
        {
            return ExecuteDataTable(cmd);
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
            return ExecuteScalar(cmd, t);
        }
        else
        {
            return ExecuteScalar(cmd);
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
        // Builds a parameter for the list overloads without storing it in mDic.
        SQLiteParameter param = new SQLiteParameter(paramName, dbType);
        param.Value = value;
        return param;
    }

    /// <summary>
    /// 执行sql，并返回最后插入行的id
    /// </summary>
    public int ExecSQLReturnLastInserId(string strSql, List<SQLiteParameter> param, TNTrans t)
    {
        // Same rowid lookup and int.Parse range as the overload that uses queued parameters.
        SQLiteCommand cmd = GetDbCommand(strSql + ";  SELECT last_insert_rowid() ", param);

        int id = -1;
        if (t == null)
        {
            string temp = ExecuteScalar(cmd).ToString();
            id = int.Parse(temp);
        }
        else
        {
            string temp = ExecuteScalar(cmd, t).ToString();
            id = int.Parse(temp);
        }

        return id;
    }

    /// <summary>
    /// 得到一个未执行任何数据库操作的Command
    /// </summary>
    private SQLiteCommand GetDbCommand(string strSql, List<SQLiteParameter> param)
    {
        SQLiteCommand cmd = GetDbCommand(strSql);
        // A null or empty list leaves the command with only the queued AddParam parameters.
        if (param != null && param.Count > 0)
        {
            cmd.Parameters.AddRange(param.ToArray());
        }
        return cmd;
    }

    private DataSet ExecuteDataSet(SQLiteCommand cmd)
    {
        var fact = DbProviderFactories.GetFactory("System.Data.SQLite");
        var sda = (SQLiteDataAdapter)fact.CreateDataAdapter();
        sda.SelectCommand = cmd;
        var ds = new DataSet();
        try
        {
            // The password has to be set while the connection is still closed. The finally block
            // closes the connection whether Fill succeeds or throws.
            if (!string.IsNullOrEmpty(mDbPwd)) cmd.Connection.SetPassword(mDbPwd);
            ((DbConnection)cmd.Connection).Open();
            ((DataAdapter)sda).Fill(ds);
        }
        catch (SQLiteException ex)
        {
            throw ex;
        }
        catch (Exception ex2)
        {
            throw ex2;
        }
        finally
        {
            if (((DbConnection)cmd.Connection).State == ConnectionState.Open) ((DbConnection)cmd.Connection).Close();
        }

        return ds;
    }

    private DataTable ExecuteDataTable(SQLiteCommand cmd)
    {
        var fact = DbProviderFactories.GetFactory("System.Data.SQLite");
        var sda = (SQLiteDataAdapter)fact.CreateDataAdapter();
        sda.SelectCommand = cmd;
        var dt = new DataTable();
        try
        {
            // Same order as ExecuteDataSet: password, Open, Fill, then close in finally.
            if (!string.IsNullOrEmpty(mDbPwd)) cmd.Connection.SetPassword(mDbPwd);
            ((DbConnection)cmd.Connection).Open();
            ((DbDataAdapter)sda).Fill(dt);
        }
        catch (SQLiteException ex)
        {
            throw ex;
        }
        catch (Exception ex2)
        {
            throw ex2;
        }
        finally
        {
            if (((DbConnection)cmd.Connection).State == ConnectionState.Open) ((DbConnection)cmd.Connection).Close();
        }

        return dt;
    }

    private DataTable ExecuteDataTable(SQLiteCommand cmd, int startRecord, int maxRecords)
    {
        var fact = DbProviderFactories.GetFactory("System.Data.SQLite");
        var sda = (SQLiteDataAdapter)fact.CreateDataAdapter();
        sda.SelectCommand = cmd;
        var ds = new DataSet();
        var tableName = "newtable";
        try
        {
            if (!string.IsNullOrEmpty(mDbPwd)) cmd.Connection.SetPassword(mDbPwd);
            ((DbConnection)cmd.Connection).Open();
            ((DbDataAdapter)sda).Fill(ds, startRecord, maxRecords, tableName);
        }
        catch (SQLiteException ex)
        {
            throw ex;
        }
        catch (Exception ex2)
        {
            throw ex2;
        }
        finally
        {
            if (((DbConnection)cmd.Connection).State == ConnectionState.Open) ((DbConnection)cmd.Connection).Close();
        }

        // Fill creates the named table only when the query returns a result set; otherwise an
        // empty table is returned rather than null.
        if (ds.Tables.Contains(tableName)) return ds.Tables[tableName];
        return new DataTable();
    }

    private SQLiteDataReader ExecuteReader(SQLiteCommand cmd)
    {
        if (!string.IsNullOrEmpty(mDbPwd)) cmd.Connection.SetPassword(mDbPwd);
        ((DbConnection)cmd.Connection).Open();
        // CommandBehavior.CloseConnection closes the connection when the reader is closed, so
        // closing the connection is left to whoever closes the reader.
        var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
        return reader;
    }

    private int ExecuteNonQuery(SQLiteCommand cmd)
    {
        var iRs = 0;
        try
        {
            // Each call opens and closes its own connection, so every statement run this way
            // stands on its own.
            if (!string.IsNullOrEmpty(mDbPwd)) cmd.Connection.SetPassword(mDbPwd);
            ((DbConnection)cmd.Connection).Open();
            iRs = ((DbCommand)cmd).ExecuteNonQuery();
        }
        catch (SQLiteException ex)
        {
            throw ex;
        }
        catch (Exception ex2)
        {
            throw ex2;
        }
        finally
        {
            if (((DbConnection)cmd.Connection).State == ConnectionState.Open) ((DbConnection)cmd.Connection).Close();
        }

        return iRs;
    }

    private object ExecuteScalar(SQLiteCommand cmd)
    {
        object obj = null;
        try
        {
            if (!string.IsNullOrEmpty(mDbPwd)) cmd.Connection.SetPassword(mDbPwd);
            ((DbConnection)cmd.Connection).Open();
            obj = ((DbCommand)cmd).ExecuteScalar();
        }
        catch (SQLiteException ex)
        {
            throw ex;
        }
        catch (Exception ex2)
        {
            throw ex2;
        }
        finally
        {
            if (((DbConnection)cmd.Connection).State == ConnectionState.Open) ((DbConnection)cmd.Connection).Close();
        }

        return obj;
    }


    private DataSet ExecuteDataSet(SQLiteCommand cmd, TNTrans t)
    {
        // Joins the connection that TNTrans already opened with its own password, so nothing here
        // sets a password, opens or closes the connection.
        cmd.Connection = t.DbConnection;
        cmd.Transaction = t.DbTrans;
        var fact = DbProviderFactories.GetFactory("System.Data.SQLite");
        var sda = (SQLiteDataAdapter)fact.CreateDataAdapter();
        sda.SelectCommand = cmd;
        var ds = new DataSet();
        ((DbDataAdapter)sda).Fill(ds);
        return ds;
    }

    private DataTable ExecuteDataTable(SQLiteCommand cmd, TNTrans t)
    {
        cmd.Connection = t.DbConnection;
        cmd.Transaction = t.DbTrans;
        var fact = DbProviderFactories.GetFactory("System.Data.SQLite");
        var sda = (SQLiteDataAdapter)fact.CreateDataAdapter();
        sda.SelectCommand = cmd;
        var dt = new DataTable();
        ((DbDataAdapter)sda).Fill(dt);
        return dt;
    }

    private DataTable ExecuteDataTable(SQLiteCommand cmd, int startRecord, int maxRecords, TNTrans t)
    {
        cmd.Connection = t.DbConnection;
        cmd.Transaction = t.DbTrans;
        var fact = DbProviderFactories.GetFactory("System.Data.SQLite");
        var sda = (SQLiteDataAdapter)fact.CreateDataAdapter();
        sda.SelectCommand = cmd;
        var ds = new DataSet();
        var tableName = "newtable";
        ((DbDataAdapter)sda).Fill(ds, startRecord, maxRecords, tableName);
        if (ds.Tables.Contains(tableName)) return ds.Tables[tableName];
        return new DataTable();
    }

    private SQLiteDataReader ExecuteReader(SQLiteCommand cmd, TNTrans t)
    {
        ((DbConnection)cmd.Connection).Close();
        cmd.Connection = t.DbConnection;
        cmd.Transaction = t.DbTrans;
        // Without CloseConnection, closing this reader leaves t's connection open for the rest of
        // the transaction.
        var reader = cmd.ExecuteReader();
        return reader;
    }

    private int ExecuteNonQuery(SQLiteCommand cmd, TNTrans t)
    {
        ((DbConnection)cmd.Connection).Close();
        cmd.Connection = t.DbConnection;
        cmd.Transaction = t.DbTrans;
        // Changes stay pending until t.Commit, or are discarded by t.RollBack.
        var iRs = ((DbCommand)cmd).ExecuteNonQuery();
        return iRs;
    }

    private object ExecuteScalar(SQLiteCommand cmd, TNTrans t)
    {
        ((DbConnection)cmd.Connection).Close();
        cmd.Connection = t.DbConnection;
        cmd.Transaction = t.DbTrans;
        var obj = ((DbCommand)cmd).ExecuteScalar();
        return obj;
    }

    private SQLiteCommand GetDbCommand(string str, CommandType type = CommandType.Text)
    {
        // Each command gets its own new connection, so two calls made without a transaction never
        // share one.
        var cmd = CreateConnection().CreateCommand();
        ((DbCommand)cmd).CommandText = str;
        ((DbCommand)cmd).CommandType = type;
        if (mDic.Count > 0)
        {
            // Every queued parameter is attached, whether or not the SQL text refers to it.
            var item = mDic.Values.GetEnumerator();
            while (item.MoveNext())
            {
                cmd.Parameters.Add(item.Current);
            }
        }

        return cmd;
    }
}
