/*
 * Checks, creates and upgrades the local SQLite database schema. GetDbFormat fills a TNSetting
 * with the dbVersion and protocolVersion stored in the Setting table. It leaves them at -1 when
 * they cannot be read and sets both to -2 when the password checks fail. RepairDb compares those
 * values with TNAppParam, then in one transaction rewrites Setting and, for one stored version
 * pair, upgrades the User table. CreateDb makes a new database file and builds all tables plus the
 * first Setting row in a single batch. Each method creates its TNDbTools helper on first use.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Collections.Generic;
using System.Text;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    public class TNIDbImp : IDb
    {
        private TNDbTools sqliteHelper;
        /// <summary>
        /// 读取数据库版本
        /// </summary>
        public void GetDbFormat(TNSetting setting)
        {
            // Both values start at -1, so every early return below reports -1 unless the -2 path
            // or parsing overrides them.
            setting.DbVersion = -1;
            setting.ProtocolVersion = -1;
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // 确认是否能正常读写
            if (!sqliteHelper.CheckPwd())
            {
                // Reached when CheckPwd returns false; SetPwd gets one attempt, and only if it
                // also returns false are both values set to -2, the pair RepairDb treats as
                // failure.
                if (!sqliteHelper.SetPwd())
                {
                    // 不能正常读写，设置结果为-2
                    setting.DbVersion = -2;
                    setting.ProtocolVersion = -2;
                    return;
                }
            }
            // 可以正常读写，设置结果为-1
            try
            {
                // Looks Setting up in sqlite_master first, so a database without that table
                // returns with both values at -1 instead of failing on the SELECT.
                string strSQL = "Select * From MAIN.[sqlite_master] WHERE name = 'Setting' AND type = 'table' ";
                DataTable dtr = sqliteHelper.ExecSQLReturnTable(strSQL, null, null);
                if (dtr == null || dtr.Rows.Count == 0)
                {
                    // setting配置表都不存在，直接返回
                    return;
                }
                strSQL = " SELECT * FROM Setting ";
                dtr = sqliteHelper.ExecSQLReturnTable(strSQL, null, null);
                if (dtr == null || dtr.Rows.Count == 0)
                {
                    // 数据表结果有问题
                    return;
                }
                // Only the first row is read. A missing column leaves its value at -1, while a
                // value that does not parse makes TryParse write 0 into the field.
                if (dtr.Columns.Contains("dbVersion"))
                {
                    int.TryParse(dtr.Rows[0]["dbVersion"].ToString().Trim(), out setting.DbVersion);
                }
                if (dtr.Columns.Contains("protocolVersion"))
                {
                    int.TryParse(dtr.Rows[0]["protocolVersion"].ToString().Trim(), out setting.ProtocolVersion);
                }
            }
            catch (SQLiteException sex)
            {
                // The error is printed and swallowed; the caller sees whatever values were set
                // before it, which are -1 unless a field was already parsed.
                Console.WriteLine(sex.Message);
                return;
            }
        }

        /// <summary>
        /// 创建一个新的本地数据库
        /// </summary>
        public void CreateDb(string str)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // 检查路径是否存在
            try
            {
                // str must contain a backslash. For C:\data\tn.db the folder part is C:\data,
                // created if absent; with no backslash LastIndexOf returns -1 and Substring throws
                // ArgumentOutOfRangeException, which this catch does not handle.
                string newRoutin = str.Substring(0, str.LastIndexOf("\\"));
                if (!Directory.Exists(newRoutin))
                {
                    Directory.CreateDirectory(newRoutin);
                }
                // Creates the database file at str, then calls SetPwd through sqliteHelper; a
                // false result is thrown as TNException, which is not a SQLiteException and so
                // passes the catch below.
                SQLiteConnection.CreateFile(str);
                if (!sqliteHelper.SetPwd())
                {
                    throw new TNException("创建新数据库时设置密码失败!", null, "ImplementICheck", "Local");
                }
            }
            catch (SQLiteException sqlex)
            {
                throw new TNException("创建新数据库失败!", sqlex, "ImplementICheck", "Local");
            }
            // Tables are created only after the file exists and SetPwd succeeded; a SQLite failure
            // rolls back the whole schema, while the file made by CreateFile stays on disk.
            using (TNTrans tran = new TNTrans())
            {
                try
                {
                    // 创建数据库
                    List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                    // All statements go into one batch for a single ExecSQL call; each starts with
                    // spaces and ends with a semicolon so adjacent statements stay apart.
                    StringBuilder sbr = new StringBuilder();
                    // 用户
                    sbr.Append("  CREATE TABLE [User]" +
                               "([userLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL" +
                               ",[username] char(50) NOT NULL" +
                               ",[password] char(32) NOT NULL" +
                               ",[userEmail] char(100) NOT NULL" +
                               ",[nickname] char(50) NOT NULL" +
                               ",[defaultCatLocalId] INTEGER NOT NULL DEFAULT -1" +
                               ",[userId] INTEGER NOT NULL DEFAULT -1" +
                               ",[syncState] INTEGER NOT NULL DEFAULT 1" +
                               ",[revision] INTEGER NOT NULL DEFAULT -1" +
                               ",[syncRevision] INTEGER NOT NULL DEFAULT -1" +
                               ",[status] INTEGER NOT NULL DEFAULT -1" +
                               ",[emailVerify] INTEGER NOT NULL DEFAULT -1 );");

                    // 文件夹
                    sbr.Append("  CREATE TABLE [Category]" +
                               "([catLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL" +
                               ",[catName] char(100) NOT NULL" +
                               ",[userLocalId] INTEGER NOT NULL" +
                               ",[syncState] INTEGER NOT NULL DEFAULT 1" +
                               ",[catId] INTEGER NOT NULL DEFAULT -1" +
                               ",[trash] INTEGER NOT NULL DEFAULT 0" +
                               ",[revision] INTEGER NOT NULL DEFAULT -1   );");

                    // 标签表
                    sbr.Append("  CREATE TABLE [Tag]" +
                               "([tagLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL" +
                               ",[tagName] char(50) NOT NULL" +
                               ",[userLocalId] INTEGER NOT NULL" +
                               ",[syncState] INTEGER NOT NULL DEFAULT 1" +
                               ",[tagId] INTEGER NOT NULL DEFAULT -1" +
                               ",[trash] INTEGER NOT NULL DEFAULT 0" +
                               ",[revision] INTEGER NOT NULL DEFAULT -1   );");

                    // 笔记表
                    sbr.Append("  CREATE TABLE [Note]" +
                               "([noteLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL" +
                               ",[title] char(100) NOT NULL" +
                               ",[userLocalId] INTEGER NOT NULL" +
                               ",[catLocalId] INTEGER NOT NULL" +
                               ",[content] text NOT NULL" +
                               ",[contentDigest] char(32) NOT NULL" +
                               ",[client] char(100) NOT NULL" +
                               ",[source] char(1000) NOT NULL" +
                               ",[createTime] INTEGER NOT NULL" +
                               ",[lastAccess] INTEGER NOT NULL" +
                               ",[lastUpdate] INTEGER NOT NULL" +
                               ",[syncState] INTEGER NOT NULL DEFAULT 1" +
                               ",[noteId] INTEGER NOT NULL DEFAULT -1" +
                               ",[trash] INTEGER NOT NULL DEFAULT 0" +
                               ",[accessTimes] INTEGER NOT NULL DEFAULT 0" +
                               ",[revision] INTEGER NOT NULL DEFAULT -1   );");

                    // 笔记标签关系表
                    sbr.Append("  CREATE TABLE [NoteTag]" +
                               "([noteTagId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL" +
                               ",[noteLocalId] INTEGER NOT NULL" +
                               ",[tagLocalId] INTEGER NOT NULL" +
                               ",[trash] INTEGER NOT NULL DEFAULT 0" +
                               ",[syncState] INTEGER NOT NULL DEFAULT 1" +
                               ",[revision] INTEGER NOT NULL DEFAULT -1   );");

                    // 附件表
                    sbr.Append("  CREATE TABLE [Attachment]" +
                               "([attLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL" +
                               ",[attName] char(50) NOT NULL" +
                               ",[type] INTEGER NOT NULL" +
                               ",[path] char(200) NOT NULL" +
                               ",[noteLocalId] INTEGER NOT NULL" +
                               ",[size] INTEGER NOT NULL" +
                               ",[syncState] INTEGER NOT NULL DEFAULT 1" +
                               ",[createTime] INTEGER NOT NULL" +
                               ",[lastAccess] INTEGER NOT NULL" +
                               ",[attId] INTEGER NOT NULL DEFAULT -1" +
                               ",[trash] INTEGER NOT NULL DEFAULT 0" +
                               ",[digest] char(32) NOT NULL" +
                               ",[accessTimes] INTEGER NOT NULL DEFAULT 0" +
                               ",[revision] INTEGER NOT NULL DEFAULT -1" +
                               ",[uploadFlag] INTEGER NOT NULL DEFAULT -1" +
                               ",[serverUploadFlag] INTERGER NOT NULL DEFAULT -1" +
                               ",[downloadSize] INTEGER NOT NULL DEFAULT 0 );");

                    // 冲突文件表
                    sbr.Append("  CREATE TABLE [NoteConflict]" +
                               "([conflictId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL" +
                               ", [noteLocalIdA] INTEGER NOT NULL" +
                               ", [noteLocalIdB] INTEGER NOT NULL ); ");

                    // 保存程序的状态版本号
                    sbr.Append("  CREATE TABLE [Setting]" +
                               "([settingId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL " +
                               ",[dbVersion] INTEGER NOT NULL " +
                               ",[protocolVersion] INTEGER NOT NULL ); ");

                    // The only parameterized statement in the batch, so the new Setting row
                    // records the current TNAppParam versions; if the password check later passes,
                    // GetDbFormat reads matching values and RepairDb returns true without changes.
                    sbr.Append(" INSERT INTO Setting (dbVersion, protocolVersion ) VALUES (@DbVersion, @ProtocolVersion );");

                    parameterList.Add(sqliteHelper.GetSqliteParameter("@DbVersion", DbType.Int32, TNAppParam.DbVersion));
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@ProtocolVersion", DbType.Int32, TNAppParam.ProtocolVersion));

                    sqliteHelper.ExecSQL(sbr.ToString(), parameterList, tran);
                }
                catch (SQLiteException sex)
                {
                    tran.RollBack();
                    throw new TNException("创建新数据库失败!", sex, "ImplementICheck", "Local");
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 升级本地数据库到指定版本
        /// </summary>
        public bool RepairDb(TNSetting setting)
        {
            if (sqliteHelper == null)
            {
                sqliteHelper = new TNDbTools();
            }
            // -2 in both fields is what GetDbFormat writes when both password checks fail; nothing
            // is attempted.
            if (setting.DbVersion == -2 && setting.ProtocolVersion == -2)
            {
                //写事失败，返回
                return false;
            }
            // Matching versions need no change, so no transaction is opened.
            if (setting.DbVersion == TNAppParam.DbVersion && setting.ProtocolVersion == TNAppParam.ProtocolVersion)
            {
                // 程序和数据库一致返回
                return true;
            }
            // strSQL collects statements across both blocks below and is never reset. The first
            // block runs on every call that gets this far, because the two returns above leave
            // only mismatched versions.
            string strSQL = "";
            using (TNTrans tran = new TNTrans())
            {// 开始事务
                try
                {
                    List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@DbVersion", DbType.Int32, TNAppParam.DbVersion));
                    parameterList.Add(sqliteHelper.GetSqliteParameter("@ProtocolVersion", DbType.Int32, TNAppParam.ProtocolVersion));

                    // 保存程序的状态版本号的表
                    if (setting.DbVersion != TNAppParam.DbVersion || setting.ProtocolVersion != TNAppParam.ProtocolVersion)
                    {
                        // -1 in both fields means the Setting table may be missing, so it is
                        // dropped only if it exists. Any other mismatch drops the table and
                        // recreates it with the app's current versions.
                        if (setting.DbVersion != -1 || setting.ProtocolVersion != -1)
                        {
                            strSQL += "  DROP TABLE Setting; ";
                        }
                        else
                        {
                            strSQL += "  DROP TABLE IF EXISTS Setting; ";
                        }
                        strSQL += "  CREATE TABLE [Setting]([settingId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL " +
                                  ",[dbVersion] INTEGER NOT NULL " +
                                  ",[protocolVersion] INTEGER NOT NULL ); ";
                        strSQL += " INSERT INTO Setting (dbVersion, protocolVersion ) VALUES (@DbVersion, @ProtocolVersion );";
                        // After this, Setting holds one row with the app's current versions.
                        sqliteHelper.ExecSQL(strSQL, parameterList, tran);
                    }
                    // 升级用user
                    if (setting.DbVersion == 2 && setting.ProtocolVersion == 1)
                    {
                        // Example: stored dbVersion 2 and protocolVersion 1. The first block has
                        // already run DROP TABLE, CREATE and INSERT, and strSQL still holds them,
                        // so this call runs them again. That drops the just-created Setting and
                        // recreates it with one row. The call then adds emailVerify to User and
                        // sets every user's revision to 0.
                        strSQL += " ALTER TABLE User ADD COLUMN emailVerify INTEGER NOT NULL DEFAULT -1 ; ";
                        strSQL += " UPDATE User SET revision = 0 ;";
                        sqliteHelper.ExecSQL(strSQL, parameterList, tran);
                    }
                }
                catch (SQLiteException sex)
                {
                    // Rollback undoes the Setting rewrite and any User change together; the error
                    // is printed and reported to the caller only as false.
                    tran.RollBack();// 回滚该事务,相当于撤销所有查询
                    Console.WriteLine(sex.Message);
                    return false;
                }
                // Reached only when neither ExecSQL call threw.
                tran.Commit();
            }// 提交事务,将该事务期间的所有执行的SQL写入数据库
            return true;
        }
    }
}
