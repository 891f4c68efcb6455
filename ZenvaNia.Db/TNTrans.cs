/*
 * Holds one SQLite connection, opened with a transaction already begun, that TNSqliteDb's
 * transaction overloads run commands on. Commit or RollBack ends the transaction and then closes
 * the connection; Dispose only closes it.
 */
using System;
using System.Data.SQLite;
using System.Data;
using ZenvaNia.Base.Entity;

namespace ZenvaNia.DB
{
    /// <summary>
    /// 数据库操作事务
    /// </summary>
    public class TNTrans : IDisposable
    {
        private SQLiteConnection conn;
        private SQLiteTransaction dbTrans;

        /// <summary>
        /// 得到事务的数据库连接
        /// </summary>
        public SQLiteConnection DbConnection
        {
            get
            {
                return conn;
            }
        }

		/// <summary>
		/// 得到事务本身
		/// </summary>
		public SQLiteTransaction DbTrans
		{
			get
			{
				return dbTrans;
			}
		}

        /// <summary>
        /// 构造函数
        /// </summary>
        public TNTrans()
        {
			// The password is set before Open because the connection string carries none. The
			// transaction begins right away, so every command run with this object joins it.
			conn = TNSqliteDb.CreateConnection();
            conn.SetPassword(TNAppParam.DbPwd);
            conn.Open();
			dbTrans = conn.BeginTransaction();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TNTrans(string connectionString)
        {
			conn = TNSqliteDb.CreateConnection(connectionString);
            conn.SetPassword(TNAppParam.DbPwd);
            conn.Open();
			dbTrans = conn.BeginTransaction();
        }

        /// <summary>
        /// 提交更改
        /// </summary>
        public void Commit()
        {
			dbTrans.Commit();
			Colse();
        }

        /// <summary>
        /// 回滚所有更改
        /// </summary>
        public void RollBack()
        {
			dbTrans.Rollback();
			Colse();
        }

        public void Dispose()
        {
            Colse();
        }

		public void Colse()
		{
			// Checking State lets Dispose follow Commit or RollBack without closing the connection
			// twice.
			if(conn.State == ConnectionState.Open)
			{
				conn.Close();
			}
		}
    }
}
