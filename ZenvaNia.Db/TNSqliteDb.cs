/*
 * Builds SQLite connections and commands from a provider factory and runs them either on the
 * instance's own connection or inside a TNTrans. The connection string holds only the data source.
 * Every method that opens the instance connection therefore sets TNAppParam.DbPwd on it first,
 * runs the command and closes it again, so the connection is closed between calls. Overloads that
 * take a TNTrans move the command onto the transaction's already open connection and leave opening
 * and closing to TNTrans. Paged overloads fill a DataSet under a fixed table name and fall back to
 * an empty DataTable.
 */
using System;
using System.Linq;
using System.Data.SQLite;
using System.Data.Common;
using System.Data;
using ZenvaNia.Base.Entity;


namespace ZenvaNia.DB
{
    /// <summary>
    /// sqlite - Database  ，操作数据库的类
    /// </summary>
    public class TNSqliteDb
    {
        public static string DbProviderName  = "System.Data.SQLite";
        /// <summary>
        /// Evaluated once when the type is first used, after DbProviderName, so a later change to
        /// TNAppParam.DbFile does not reach connections made from this string.
        /// </summary>
        public static string DbConnectionString = GetConnectionString();

        /// <summary>
        /// Shared by every command made with GetStoredProcCommond or GetSqlStringCommond. While a
        /// reader from ExecuteReader is still open, this connection is still open too, so another
        /// Execute call on the same instance tries to open an open connection and fails.
        /// </summary>
        private SQLiteConnection connection;

        /// <summary>
        /// 这个构造函数，创建默认的connection
        /// </summary>
        public TNSqliteDb()
        {
            connection = CreateConnection(DbConnectionString);
        }

        /// <summary>
        ///指定超时时长
        /// </summary>
        public TNSqliteDb(int timeOut)
        {
            connection = CreateConnection(DbConnectionString);
            // DefaultTimeout is in seconds and applies to commands created from this connection
            // afterwards.
            connection.DefaultTimeout = timeOut;
        }

        /// <summary>
        /// database的构造函数，可以指定数据库的连接
        /// </summary>
        /// <param name="connectionString">数据库的连接字符串</param>
        public TNSqliteDb(string connectionString)
        {
            connection = CreateConnection(connectionString);
        }

        /// <summary>
        /// 得到数据库的链接字符串
        /// </summary>
        public static string GetConnectionString()
        {
			// Only the file path goes into the string; the password is applied separately through
			// SetPassword before each Open.
			SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
			builder.DataSource = TNAppParam.DbFile;
            return builder.ToString();
        }

        /// <summary>
        /// Same as CreateConnection(string) called with DbConnectionString; the returned connection
        /// is closed and has no password set.
        /// </summary>
        public static SQLiteConnection CreateConnection()
        {
            // GetFactory succeeds only if a provider is registered under DbProviderName; the cast
            // holds because that factory produces SQLiteConnection objects.
            DbProviderFactory factory = DbProviderFactories.GetFactory(DbProviderName);

            SQLiteConnection conn = (SQLiteConnection)factory.CreateConnection();

            conn.ConnectionString = DbConnectionString;
            return conn;
        }

        /// <summary>
        /// 根据连接字符串，创建连接
        /// </summary>
        public static SQLiteConnection CreateConnection(string connectionString)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(DbProviderName);

            SQLiteConnection conn = (SQLiteConnection)factory.CreateConnection();
            conn.ConnectionString = connectionString;

            return conn;
        }

        /// <summary>
        /// 得到一个用存储过程的命令
        /// </summary>
        public SQLiteCommand GetStoredProcCommond(string storedProcedure)
        {
            // The command is bound to this instance's connection, which the non-transaction
            // Execute methods open and close.
            SQLiteCommand cmd = connection.CreateCommand();
            cmd.CommandText = storedProcedure;
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        /// <summary>
        /// 得到一个用sql语句的命令
        /// </summary>
        public SQLiteCommand GetSqlStringCommond(string sqlQuery)
        {
            SQLiteCommand cmd = connection.CreateCommand();
            cmd.CommandText = sqlQuery;
            cmd.CommandType = CommandType.Text;
            return cmd;
        }

        /// <summary>
        /// 向一个命令中，添加一个参数集
        /// </summary>
        public void AddParameterCollection(DbCommand cmd, DbParameterCollection dbParameterCollection)
        {
            // The parameter objects themselves are added to cmd; a null collection throws from the
            // foreach.
            foreach (DbParameter item in dbParameterCollection)
            {
                cmd.Parameters.Add(item);
            }
        }

        /// <summary>
        /// 向一个命令中添加一个输入参数集
        /// </summary>
        public void AddParameterCollection(DbCommand cmd, DbParameter[] dbParameterCollection)
        {
            foreach (DbParameter item in dbParameterCollection)
            {
                cmd.Parameters.Add(item);
            }
        }

        /// <summary>
        /// 向一个命令中，添加一个输出参数
        /// </summary>
        public void AddOutParameter(DbCommand cmd, string parameterName, DbType dbType, int size)
        {
            DbParameter dbParameter = cmd.CreateParameter();
            dbParameter.DbType = dbType;
            dbParameter.ParameterName = parameterName;
            dbParameter.Size = size;
            dbParameter.Direction = ParameterDirection.Output;

            cmd.Parameters.Add(dbParameter);
        }

        /// <summary>
        /// 向一个命令中，添加一个输入参数
        /// </summary>
        public void AddInParameter(DbCommand cmd, string parameterName, DbType dbType, object value)
        {
            DbParameter dbParameter = cmd.CreateParameter();
            dbParameter.DbType = dbType;
            dbParameter.ParameterName = parameterName;
            dbParameter.Value = value;
            dbParameter.Direction = ParameterDirection.Input;

            cmd.Parameters.Add(dbParameter);
        }

        /// <summary>
        /// 向一个命令中，添加一个存储过程的返回参数
        /// </summary>
        public void AddReturnParameter(DbCommand cmd, string parameterName, DbType dbType)
        {
            DbParameter dbParameter = cmd.CreateParameter();
            dbParameter.DbType = dbType;
            dbParameter.ParameterName = parameterName;
            dbParameter.Direction = ParameterDirection.ReturnValue;

            cmd.Parameters.Add(dbParameter);
        }

        /// <summary>
        /// 得到一个命令参数
        /// </summary>
        public DbParameter GetParameter(DbCommand cmd, string parameterName)
        {
            // Looks a parameter up by name in the command's collection, for example to read an
            // output value after execution.
            return cmd.Parameters[parameterName];
        }

        /// <summary>
        /// 执行一个sql语句，返回相关的DataSet
        /// </summary>
        public DataSet ExecuteDataSet(SQLiteCommand cmd)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(DbProviderName);
            SQLiteDataAdapter adapter = (SQLiteDataAdapter)factory.CreateDataAdapter();
            adapter.SelectCommand = cmd;
            DataSet ds = new DataSet();
            // Fill would open a closed connection by itself, but without the password. So the
            // password is set and the connection opened here, and the finally block closes it
            // because Fill leaves an already open connection open.
            cmd.Connection.SetPassword(TNAppParam.DbPwd);
            cmd.Connection.Open();
            // The connection is closed whether or not Fill succeeds, so the next Open on the
            // shared connection finds it closed.
            try
            {
                adapter.Fill(ds);
            }
            finally
            {
                cmd.Connection.Close();
            }
            return ds;
        }

        /// <summary>
        /// 执行一个sql语句，返回相关的DataTable
        /// </summary>
        public DataTable ExecuteDataTable(SQLiteCommand cmd)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(DbProviderName);

            SQLiteDataAdapter adapter = (SQLiteDataAdapter)factory.CreateDataAdapter();
            adapter.SelectCommand = cmd;
            DataTable dt = new DataTable();

            cmd.Connection.SetPassword(TNAppParam.DbPwd);
            cmd.Connection.Open();
            try
            {
                adapter.Fill(dt);
            }
            finally
            {
                cmd.Connection.Close();
            }

            return dt;
        }

        /// <summary>
        /// 执行sql语句，然后填充到DataTable中
        /// </summary>
        public DataTable ExecuteDataTable(SQLiteCommand cmd, int startRecord, int maxRecords)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(DbProviderName);
            SQLiteDataAdapter adapter = (SQLiteDataAdapter)factory.CreateDataAdapter();
            adapter.SelectCommand = cmd;

            DataSet ds = new DataSet();
            // Fixed name under which Fill stores the page, used below to find it again.
            string targetTable = "newtable";
            cmd.Connection.SetPassword(TNAppParam.DbPwd);
            cmd.Connection.Open();
            try
            {
                // Fill skips startRecord rows of the result and keeps at most maxRecords of the
                // rest, reading the skipped rows anyway. For example, startRecord 0 and maxRecords
                // 50 keep the first 50 rows, and maxRecords 0 keeps every row after startRecord.
                adapter.Fill(ds, startRecord, maxRecords, targetTable);
            }
            finally
            {
                cmd.Connection.Close();
            }

            // The table exists only if the command produced a result set; otherwise the DataSet
            // stays empty and a new empty DataTable is returned instead of null.
            if (ds.Tables.Contains(targetTable))
            {
                return ds.Tables[targetTable];
            }
            else
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// 执行sql语句，返回SqliteDataReader
        /// </summary>
        public SQLiteDataReader ExecuteReader(SQLiteCommand cmd)
        {
            cmd.Connection.SetPassword(TNAppParam.DbPwd);
            cmd.Connection.Open();
            SQLiteDataReader exeReader;
            try
            {
                // CloseConnection ties the shared connection to the reader, so it stays open until
                // the caller closes the reader.
                exeReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // The connection is closed here only on failure, since on success the reader owns
                // it.
                cmd.Connection.Close();
                throw;
            }
            return exeReader;
        }

        /// <summary>
        /// 执行一个不返回结果集的sql
        /// </summary>
        public int ExecuteNonQuery(SQLiteCommand cmd)
        {
            cmd.Connection.SetPassword(TNAppParam.DbPwd);
            cmd.Connection.Open();
            int result;
            try
            {
                // The count is kept in a local so it can be returned after finally has closed the
                // connection.
                result = cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Connection.Close();
            }
            return result;
        }

        /// <summary>
        /// 得到结果集中的第一行的第一列
        /// </summary>
        public object ExecuteScalar(SQLiteCommand cmd)
        {
            cmd.Connection.SetPassword(TNAppParam.DbPwd);
            cmd.Connection.Open();
            object result;
            try
            {
                // Null when the query returns no rows.
                result = cmd.ExecuteScalar();
            }
            finally
            {
                cmd.Connection.Close();
            }
            return result;
        }

        /// <summary>
        /// 执行一个sql语句，返回相关的DataSet
        /// </summary>
        public DataSet ExecuteDataSet(SQLiteCommand cmd, TNTrans t)
        {
            // The transaction's connection was opened with the password by TNTrans, so no
            // SetPassword or Open is needed here.
            cmd.Connection = t.DbConnection;
            cmd.Transaction = t.DbTrans;

            DbProviderFactory factory = DbProviderFactories.GetFactory(DbProviderName);
            SQLiteDataAdapter adapter = (SQLiteDataAdapter)factory.CreateDataAdapter();
            adapter.SelectCommand = cmd;
            DataSet ds = new DataSet();
            // Fill leaves an open connection open, so the transaction keeps its connection for
            // later commands.
            adapter.Fill(ds);

            return ds;
        }

        /// <summary>
        /// 执行一个sql语句，返回相关的DataTable
        /// </summary>
        public DataTable ExecuteDataTable(SQLiteCommand cmd, TNTrans t)
        {
            cmd.Connection = t.DbConnection;
            cmd.Transaction = t.DbTrans;

            DbProviderFactory factory = DbProviderFactories.GetFactory(DbProviderName);
            SQLiteDataAdapter adapter = (SQLiteDataAdapter)factory.CreateDataAdapter();
            adapter.SelectCommand = cmd;
            DataTable dt = new DataTable();
            adapter.Fill(dt);

            return dt;
        }

        /// <summary>
        /// 执行sql语句，然后填充到DataTable中
        /// </summary>
        public DataTable ExecuteDataTable(SQLiteCommand cmd, int startRecord, int maxRecords, TNTrans t)
        {
            cmd.Connection = t.DbConnection;
            cmd.Transaction = t.DbTrans;

            DbProviderFactory factory = DbProviderFactories.GetFactory(DbProviderName);
            SQLiteDataAdapter adapter = (SQLiteDataAdapter)factory.CreateDataAdapter();
            adapter.SelectCommand = cmd;

            DataSet ds = new DataSet();
            string targetTable = "newtable";
            // Same paging and empty-table fallback as the non-transaction overload, but on the
            // transaction's connection.
            adapter.Fill(ds, startRecord, maxRecords, targetTable);

            if (ds.Tables.Contains(targetTable))
            {
                return ds.Tables[targetTable];
            }
            else
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// 执行sql语句，返回SqliteDataReader
        /// </summary>
        public SQLiteDataReader ExecuteReader(SQLiteCommand cmd, TNTrans t)
        {
            // Closes the connection the command was created with before moving it to the
            // transaction; this throws if the command has no connection.
            cmd.Connection.Close();

            cmd.Connection = t.DbConnection;
            cmd.Transaction = t.DbTrans;

            // Without CloseConnection, closing this reader leaves the transaction's connection
            // open.
            SQLiteDataReader exeReader = cmd.ExecuteReader();

            return exeReader;
        }

        /// <summary>
        /// 执行一个不返回结果集的sql
        /// </summary>
        public int ExecuteNonQuery(SQLiteCommand cmd, TNTrans t)
        {
            cmd.Connection.Close();
            cmd.Connection = t.DbConnection;
            cmd.Transaction = t.DbTrans;
            // The change stays pending inside the transaction until TNTrans commits or rolls back;
            // the result is the affected row count.
            int result = cmd.ExecuteNonQuery();

            return result;
        }

        /// <summary>
        /// 得到结果集中的第一行的第一列
        /// </summary>
        public object ExecuteScalar(SQLiteCommand cmd, TNTrans t)
        {
            cmd.Connection.Close();
            cmd.Connection = t.DbConnection;
            cmd.Transaction = t.DbTrans;
            object result = cmd.ExecuteScalar();

            return result;
        }
    }
}
