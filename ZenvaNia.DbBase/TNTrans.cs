/*
 * Holds one open SQLite connection and a transaction begun on it for the object's whole life;
 * TNDbTools commands join that transaction when given this object. The constructor opens the
 * connection and begins at once, and Commit or RollBack ends the transaction and closes the
 * connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.DbBase;

public class TNTrans : IDisposable
{
    private const string DbProviderName = "System.Data.SQLite";

    private SQLiteConnection mConn;

    private SQLiteTransaction mDbTrans;

    public SQLiteConnection DbConnection => mConn;

    public SQLiteTransaction DbTrans => mDbTrans;

    public TNTrans(string? dbPath = "", string strPwd = "")
    {
        if (string.IsNullOrEmpty(dbPath)) dbPath = TNAppParam.DbFile;
        // An empty password falls back to the same fixed string TNDbTools uses, so both reach the
        // same key by default.
        if (string.IsNullOrEmpty(strPwd)) strPwd = "D41D8CD98F00B204E9800998ECF8427E";
        var sb = new SQLiteConnectionStringBuilder();
        sb.DataSource = dbPath;
        var fact = DbProviderFactories.GetFactory("System.Data.SQLite");
        mConn = (SQLiteConnection)fact.CreateConnection();
        ((DbConnection)mConn).ConnectionString = sb.ToString();
        if (!string.IsNullOrEmpty(strPwd)) mConn.SetPassword(strPwd);
        ((DbConnection)mConn).Open();
        mDbTrans = mConn.BeginTransaction();
    }

    public void Commit()
    {
        mDbTrans.Commit();
        // After this the connection is closed, so the object cannot run further commands.
        Colse();
    }

    public void RollBack()
    {
        mDbTrans.Rollback();
        Colse();
    }

    /// <summary>
    /// Disposing without Commit rolls the pending transaction back, then closes the connection
    /// (closing alone would leave its lock held while commands are not yet finalized).
    /// </summary>
    public void Dispose()
    {
        mDbTrans.Dispose();
        Colse();
    }

    public void Colse()
    {
        if (((DbConnection)mConn).State == ConnectionState.Open) ((DbConnection)mConn).Close();
    }
}
