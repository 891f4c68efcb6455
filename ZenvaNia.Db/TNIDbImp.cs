/*
 * Manages a local SQLite database through three public operations: reading the stored schema and
 * protocol versions, creating a new file with the full current schema, and upgrading an older file
 * one version at a time. GetDbSettings fills a TNSetting with -2 when the password steps fail, -1
 * when no usable Setting data is found, or the numbers from the first Setting row. UpdateDb takes
 * that TNSetting to decide whether to upgrade and how. All three methods share one TNDbTools held
 * in mDbTools, created on first use, and run their schema work inside a TNTrans that is rolled
 * back on SQLiteException. The private static UpdateN helpers only append SQL to a shared
 * StringBuilder, and UpdateDb runs the collected batch once after chaining them.
 */
using System;
using System.Linq;
using System.Text;
using ZenvaNia.Common.Entity;
using System.IO;
using ZenvaNia.DbBase;
using System.Data;
using System.Data.SQLite;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Db
{
    /// <summary>
    /// IDb implementation whose only state is mDbTools. Whichever public method runs first creates
    /// it with empty arguments, and every later call on the same instance reuses it.
    /// </summary>
    public class TNIDbImp : IDb
    {

        /// <summary>
        /// 查看数据库版本
        /// 
        /// 版本说明：
        /// 连接数据库出错时：-2
        /// 数据库文件不存在时：-1
        /// 
        /// </summary>
        TNDbTools mDbTools;
        /// <summary>
        /// Works in two phases. It first makes sure the file can be used under a password, then
        /// reads the Setting table inside a transaction. Results go into setting rather than a
        /// return value. -2 means the password steps failed. -1 means no Setting table, no row, a
        /// missing column, or a SQLiteException before the values were parsed. Exceptions other
        /// than SQLiteException are not caught in the read phase.
        /// </summary>
        public void GetDbSettings(TNSetting setting)
        {
            // The logger is created on every call and used only to record failures.
            TNUtils util = new TNUtils();

            // Both values start at -1, so every early return below reports "no usable Setting
            // data" unless later code overwrites them. UpdateDb answers -1/-1 by recreating
            // Setting with DROP TABLE IF EXISTS.
            setting.DbVersion = -1;
            setting.ProtocolVersion = -1;

            // Created with empty arguments on first use and kept, so CreateDb and UpdateDb reuse
            // this same instance afterwards.
            if (mDbTools == null)
            { 
                mDbTools = new TNDbTools(string.Empty, string.Empty);
            }
            
            // When this check returns false the method does not stop yet. It calls ChanagePwd with
            // TNAppParam.DbPwd and the same literal that CreateDb passes to SetPwd, and gives up
            // only if that call also returns false.
            if (!mDbTools.CheckPwd())
            {
                util.WriteLog("密码[空字符串密码]校验失败!", ELogType.ERROR);

                if (!mDbTools.ChanagePwd(TNAppParam.DbPwd, "D41D8CD98F00B204E9800998ECF8427E"))
                {
                    util.WriteLog("密码[Win用户名]校验失败!", ELogType.ERROR);
                    // -2 in both fields is the marker that UpdateDb tests first. For it, UpdateDb
                    // returns -1 without touching the file.
                    setting.DbVersion = -2;
                    setting.ProtocolVersion = -2;
                    return;
                }
            }

            // Both reads share one transaction. The early returns below leave the using block
            // without calling Commit, so in those cases the transaction is only disposed.
            using (TNTrans trans = new TNTrans(string.Empty, string.Empty))
            {
                try
                {
                    string sql = "";
                    DataTable dt;


                    // Probing sqlite_master first avoids selecting from a table that does not
                    // exist, which SQLite would report as an error. A file without Setting
                    // therefore reports -1/-1 instead of raising an exception.
                    sql = "Select * From MAIN.[sqlite_master] WHERE name = 'Setting' AND type = 'table' ";
                    dt = mDbTools.ExecSQLReturnTable(sql, trans, true);
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        return;
                    }

                    // Only Rows[0] is read below, so any extra rows are ignored. UpdateDb rebuilds
                    // the table with exactly one row.
                    sql = " SELECT * FROM Setting ";
                    dt = mDbTools.ExecSQLReturnTable(sql, trans, true);
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        return;
                    }

                    // Each column is checked on its own. A table that lacks protocolVersion still
                    // yields a real DbVersion, with ProtocolVersion left at -1.
                    if (dt.Columns.Contains("dbVersion"))
                    {
                        // int.TryParse writes 0 to its out argument when parsing fails. A stored
                        // value of "abc" therefore gives DbVersion 0, not -1. A DBNull cell turns
                        // into "" through ToString and also gives 0.
                        int.TryParse(dt.Rows[0]["dbVersion"].ToString().Trim(), out setting.DbVersion);
                    }

                    if (dt.Columns.Contains("protocolVersion"))
                    {
                        int.TryParse(dt.Rows[0]["protocolVersion"].ToString().Trim(), out setting.ProtocolVersion);
                    }

                }
                catch (SQLiteException sqlEx)
                {
                    // A SQL error is logged at DEBUG level and the method then returns normally.
                    // The caller sees whatever values were set before the failure, usually still
                    // -1/-1.
                    trans.RollBack();
                    util.WriteLog(sqlEx, ELogType.DEBUG, "SQLiteException");
                    return;
                }

                // Reached only when both reads completed; the transaction did nothing but read.
                trans.Commit();
            }
        }

        /// <summary>
        /// Creates the file at str, sets its password, then builds the full current schema in one
        /// transaction and stamps Setting with TNAppParam.DbVersion and TNAppParam.ProtocolVersion.
        /// Because a new file already carries the current version, UpdateDb returns 0 for it and no
        /// UpdateN step runs. A column added in a new upgrade step must therefore also be added to
        /// the CREATE statements here. Failures are reported by throwing TNException, unlike
        /// GetDbSettings and UpdateDb.
        /// </summary>
        public void CreateDb(string str)
        {
            // Same on-demand creation as in GetDbSettings. The helper is built with empty
            // arguments, not with str.
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(string.Empty, string.Empty);
            }

            try
            {
                // For "C:\\data\\a.db" this yields "C:\\data".
                string strPath = Path.GetDirectoryName(str);
                // str must contain a directory part. For a bare name such as "a.db",
                // GetDirectoryName returns "", Directory.Exists("") is false, and
                // CreateDirectory("") throws ArgumentException. That exception, like any other IO
                // error, is not a SQLiteException, so it leaves this method unwrapped.
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }

                // Writes an empty database file at str before any table exists; the password is
                // applied in the next step.
                SQLiteConnection.CreateFile(str);

                // Uses the same literal that GetDbSettings passes to ChanagePwd. A false result
                // becomes a TNException with no inner exception. That TNException is not a
                // SQLiteException, so the catch below does not intercept it.
                if (!mDbTools.SetPwd("D41D8CD98F00B204E9800998ECF8427E"))
                {
                    throw new TNException("创建新数据库时设置密码失败!", null, GetType().Name, "Local");
                }
            }
            catch (SQLiteException sqlEx)
            {
                // Only SQLite errors from creating the file or setting the password are wrapped
                // here, tagged "Local". The schema stage below tags its errors "Db".
                throw new TNException("创建新数据库失败!", sqlEx, GetType().Name, "Local");
            }

            // Every CREATE TABLE, the Setting insert and every index run in this single
            // transaction. If any statement fails, RollBack leaves no partial schema behind.
            using (TNTrans trans = new TNTrans(string.Empty, string.Empty))
            {
                try
                {
                    // The statements are concatenated into one multi-statement string, each ending
                    // in ';'. Tables come before the indexes that use them, and Setting is created
                    // before the INSERT into it. SQLite does not enforce the lengths in types such
                    // as char(50); they only give the columns text affinity.
                    StringBuilder sb = new StringBuilder();
                    
                    //============== User =============
                    sb.Append(" CREATE TABLE [User]("
                                    + "[userLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,"
                                    + "[username] char(50) NOT NULL,"
                                    + "[password] char(32) NOT NULL,"
                                    + "[userEmail] char(100) NOT NULL,"
                                    + "[nickname] char(50) NOT NULL,"
                                    + "[defaultCatLocalId] INTEGER NOT NULL DEFAULT -1,"
                                    + "[userId] INTEGER NOT NULL DEFAULT -1,"
                                    + "[syncState] INTEGER NOT NULL DEFAULT 1,"
                                    + "[revision] INTEGER NOT NULL DEFAULT -1,"
                                    + "[syncRevision] INTEGER NOT NULL DEFAULT -1,"
                                    + "[status] INTEGER NOT NULL DEFAULT -1,"
                                + "[emailVerify] INTEGER NOT NULL DEFAULT -1, "//邮箱用户是否已验证 
                                + "[totalSpace] INTEGER NOT NULL DEFAULT 0,"//总大小
                                + "[usedSpace] INTEGER NOT NULL DEFAULT 0,"//已用大小
                                + "[contribution] INTEGER NOT NULL DEFAULT 0, "//贡献度
                                + "[conRank] INTEGER NOT NULL DEFAULT 0, "//贡献度排名
                                + "[catSyncRevision] INTEGER NOT NULL DEFAULT 0, "
                                + "[tagSyncRevision] INTEGER NOT NULL DEFAULT 0, "
                                    + "[proSyncRevision] INTEGER NOT NULL DEFAULT 0, "
                                    + "[newDataPathFlag] INTEGER NOT NULL DEFAULT 0, "

                                    + "[preCode] char(50) NOT NULL DEFAULT '' " //预付代码 
                                + " );");

                    //============== Category =============
                    sb.Append(" CREATE TABLE [Category]("
                                + "[catLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,"
                                + "[catName] char(100) NOT NULL,"
                                + "[userLocalId] INTEGER NOT NULL,"
                                + "[syncState] INTEGER NOT NULL DEFAULT 1,"
                                + "[catId] INTEGER NOT NULL DEFAULT -1,"
                                + "[trash] INTEGER NOT NULL DEFAULT 0,"
                                + "[revision] INTEGER NOT NULL DEFAULT -1, "
                                + "[deep] INTEGER NOT NULL DEFAULT 0, "  //所在分类的层级，0为最顶层
                                + "[pCatLocalId] INTEGER NOT NULL DEFAULT 0, "  //父类 
                                + "[isLeaf] INTEGER NOT NULL DEFAULT 1, "  //是否叶子分类 
                                + "[createPriv] INTEGER NOT NULL DEFAULT 1, "  //创建新项目
                                + "[readPriv] INTEGER NOT NULL DEFAULT 1, "  //项目是否公开
                                + "[writePriv] INTEGER NOT NULL DEFAULT 1, "  //项目是否开放写入
                                + "[deletePriv] INTEGER NOT NULL DEFAULT 1, "  //删除目录和项目笔记的权限
                                + "[managePriv] INTEGER NOT NULL DEFAULT 1, "  //管理项目的权限
                                + "[projectLocalId] INTEGER NOT NULL DEFAULT 0, "  //所在项目 
                                + "[needDownloadNote] INTEGER NOT NULL DEFAULT 0, " //分类下是否有需要下载笔记列表的笔记
                                + "[createTime] INTEGER NULL DEFAULT 0, "  //目录创建时间
                                + "[lastUpdate] INTEGER NULL DEFAULT 0"  //目录最后修改时间
                                + " ); ");

                    //============== Project =============
                    sb.Append(" CREATE TABLE [Project]("
                                + "[projectLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,"
                                + "[projectName] char(100) NOT NULL,"
                                + "[intro] TEXT NOT NULL DEFAULT '',"
                                + "[userLocalId] INTEGER NOT NULL,"
                                + "[createPriv] INTEGER NOT NULL DEFAULT 1, "  //添加目录
                                + "[readPriv] INTEGER NOT NULL DEFAULT 1, "  //项目是否公开
                                + "[writePriv] INTEGER NOT NULL DEFAULT 1, "  //项目是否开放写入
                                + "[deletePriv] INTEGER NOT NULL DEFAULT 1, "  //删除目录和项目笔记的权限
                                + "[managePriv] INTEGER NOT NULL DEFAULT 1, "  //管理项目的权限
                                + "[projectId] INTEGER NOT NULL DEFAULT -1,"
                                + "[catSyncRevision] INTEGER NOT NULL DEFAULT 0,"
                                + "[syncRevision] INTEGER NOT NULL DEFAULT 0,"
                                + "[syncFlag] INTEGER NOT NULL DEFAULT 0,"    //项目是否有未读的笔记列表
                                + "[unreadCount] INTEGER NOT NULL DEFAULT 0,"   //项目未读笔记数
                                + "[projectNickname] char(50) NOT NULL DEFAULT ''"
                                + "); ");

                    //============== Tag =============
                    sb.Append(" CREATE TABLE [Tag]("
                                + "[tagLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,"
                                + "[tagName] char(50) NOT NULL,"
                                + "[userLocalId] INTEGER NOT NULL,"
                                + "[syncState] INTEGER NOT NULL DEFAULT 1,"
                                + "[tagId] INTEGER NOT NULL DEFAULT -1,"
                                + "[trash] INTEGER NOT NULL DEFAULT 0,"
                                + "[revision] INTEGER NOT NULL DEFAULT -1 "
                                + " );");


                    //============== Note =============
                    sb.Append(" CREATE TABLE [Note]("
                                + "[noteLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,"
                                + "[title] char(100) NOT NULL,"
                                + "[userLocalId] INTEGER NOT NULL,"
                                + "[catLocalId] INTEGER NOT NULL,"
                                + "[content] TEXT NOT NULL,"
                                + "[contentDigest] char(32) NOT NULL,"
                                + "[client] char(100) NOT NULL,"
                                + "[source] char(1000) NOT NULL,"
                                + "[createTime] INTEGER NOT NULL,"
                                + "[lastAccess] INTEGER NOT NULL,"
                                + "[lastUpdate] INTEGER NOT NULL,"
                                + "[syncState] INTEGER NOT NULL DEFAULT 1,"
                                + "[noteId] INTEGER NOT NULL DEFAULT -1,"
                                + "[trash] INTEGER NOT NULL DEFAULT 0,"
                                + "[accessTimes] INTEGER NOT NULL DEFAULT 0,"
                                + "[revision] INTEGER NOT NULL DEFAULT -1 ,"
                                + "[share] INTEGER NOT NULL DEFAULT 0,"
                                + "[projectLocalId] INTEGER NOT NULL DEFAULT 0,"
                                + "[readPriv] INTEGER NOT NULL DEFAULT 1,"
                                + "[writePriv] INTEGER NOT NULL DEFAULT 1,"
                                + "[deletePriv] INTEGER NOT NULL DEFAULT 1,"
                                + "[managePriv] INTEGER NOT NULL DEFAULT 1, "
                                + "[comCount] INTEGER NOT NULL DEFAULT 0," //评论数
                                + "[comSyncRevision] INTEGER NOT NULL DEFAULT 0, "//该笔记评论同步最近一次的版本号
                                + "[comLatestRevision] INTEGER NOT NULL DEFAULT 0, "//该笔记评论最近一次修改的版本号
                                + "[allowComment] INTEGER NOT NULL DEFAULT 0,"
                                + "[needDownloadContent] INTEGER NOT NULL DEFAULT 0,"
                                + "[noteNickname] char(50) NOT NULL DEFAULT '', "
                                + "[createUserId] INTEGER NOT NULL DEFAULT -1, "

                                + "[lbsLongitude] INTEGER NOT NULL DEFAULT 0, "
                                + "[lbsLatitude] INTEGER NOT NULL DEFAULT 0, "
                                + "[lbsRadius] INTEGER NOT NULL DEFAULT 0, "
                                + "[lbsAddress] char(100) NOT NULL DEFAULT '', "
                                + "[sourceShowText] char(100) NOT NULL DEFAULT '', "
                                + "[sourceHyperLink] char(1000) NOT NULL DEFAULT '', "

                                + "[sharePassword] char(32) NOT NULL DEFAULT '' "
                                + " ) ;");


                    //============== UnreadNote =============
                    sb.Append(" CREATE TABLE [UnreadNote]("
                                + "[unreadNoteLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,"
                                + "[projectLocalId] INTEGER NOT NULL DEFAULT -1, " 
                                + "[userLocalId] INTEGER NOT NULL DEFAULT -1,"
                                + "[noteId] INTEGER NOT NULL DEFAULT -1,"
                                + "[nickname] char(50) NOT NULL,"
                                + "[unreadTime] INTEGER NOT NULL DEFAULT 0,"
                                + "[status] INTEGER NOT NULL DEFAULT 0"
                                + " ); ");

                    //============== NoteTag =============
                    sb.Append(" CREATE TABLE [NoteTag]("
                                + "[noteTagId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,"
                                + "[noteLocalId] INTEGER NOT NULL,"
                                + "[tagLocalId] INTEGER NOT NULL,"
                                + "[trash] INTEGER NOT NULL DEFAULT 0,"
                                + "[syncState] INTEGER NOT NULL DEFAULT 1,"
                                + "[revision] INTEGER NOT NULL DEFAULT -1 "
                                + "  );");



                    //============== Attachment =============
                    sb.Append(" CREATE TABLE [Attachment]("
                                + "[attLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,"
                                + "[attName] char(50) NOT NULL,"
                                + "[type] INTEGER NOT NULL,"
                                + "[path] char(200) NOT NULL,"
                                + "[noteLocalId] INTEGER NOT NULL,"
                                + "[size] INTEGER NOT NULL,"
                                + "[syncState] INTEGER NOT NULL DEFAULT 1,"
                                + "[createTime] INTEGER NOT NULL,"
                                + "[lastAccess] INTEGER NOT NULL,"
                                + "[attId] INTEGER NOT NULL DEFAULT -1,"
                                + "[trash] INTEGER NOT NULL DEFAULT 0,"
                                + "[digest] char(32) NOT NULL,"
                                + "[accessTimes] INTEGER NOT NULL DEFAULT 0,"
                                + "[revision] INTEGER NOT NULL DEFAULT -1,"
                                + "[uploadFlag] INTEGER NOT NULL DEFAULT -1,"
                                + "[serverUploadFlag] INTERGER NOT NULL DEFAULT -1,"
                                + "[downloadSize] INTEGER NOT NULL DEFAULT 0,"
                                + "[attCloneId] INTEGER NOT NULL DEFAULT -1,"

                                + "[netdiskUploadFlag] INTEGER NULL DEFAULT 0,"
                                + "[netdiskUrl] char(1000) NOT NULL DEFAULT ''"

                                + ");");

                    //============== NoteConflit =============
                    sb.Append(" CREATE TABLE [NoteConflict]("
                                + "[conflictId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, "
                                    + "[noteLocalIdA] INTEGER NOT NULL, "
                                    + "[noteLocalIdB] INTEGER NOT NULL "
                                + "); ");


                    //============== Binding =============
                    sb.Append(" CREATE TABLE [Binding]("
                                    + "[bindingLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL ,"
                                    + "[bindingId] INTEGER NOT NULL DEFAULT -1 ,"
                                    + "[userLocalId] INTEGER NOT NULL DEFAULT -1 ,"
                                    + "[bType] INTEGER NOT NULL DEFAULT 0 ,"
                                    + "[bId] VCHAR(50) NOT NULL ,"
                                    + "[bVerify] VCHAR(32) NOT NULL ,"
                                    + "[accessToken] VCHAR(200) NOT NULL ,"
                                    + "[showName] VCHAR(50) NOT NULL ,"
                                    + "[authType] INTEGER NOT NULL DEFAULT 0 ,"
                                    + "[revision] INTEGER NOT NULL DEFAULT -1 "
                                + ") ;");


                    ////============== Comment =============
                    sb.Append(" CREATE TABLE [Comment]("
                                + "[commentLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " 
                                    + "[commentId] INTEGER NOT NULL DEFAULT -1,  "  
                                    + "[userId] INTEGER NOT NULL DEFAULT -1, "   //对应Account的userId
                                    + "[username] char(50) NOT NULL, "      //对应Account的username
                                    + "[noteLocalId] INTEGER NOT NULL DEFAULT -1, "
                                    + "[content] char(500) NOT NULL, "
                                    + "[postTime] INTEGER NOT NULL DEFAULT 0, "
                                    + "[status] INTEGER NOT NULL DEFAULT 0, "  //0正常、1已删除、2草稿
                                    + "[revision] INTEGER NOT NULL DEFAULT 0, " //该记录的修改版本号
                                    + "[email] char(100) NULL DEFAULT ''  "
                                + "); ");


                    ////============== Moving =============
                    sb.Append(" CREATE TABLE [Moving]("
                                + "[movingId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, "
                                + "[tag] Char(1000) NOT NULL DEFAULT '', "  //被移动的标签或者笔记
                                + "[text] char(200) NOT NULL DEFAULT '', "  //被移动目录的内容
                                + "[id] INTEGER NOT NULL DEFAULT 0, "  //被移动目录的自动ID
                                + "[isLink] INTEGER NOT NULL DEFAULT 1 "  //是否为快捷链接，还是剪贴于是为正常链接
                                + ");");


                    ////============== NoteShare =============
                    //创建分享数据表 NoteShare
                    sb.Append(" CREATE TABLE [NoteShare]("
                                    + "[shareId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, "
                                    + "[noteId] INTEGER NOT NULL, "
                                    + "[star] INTEGER NOT NULL DEFAULT 0, "
                                    + "[shareTime] INTEGER NOT NULL DEFAULT 0 "
                                    + ");");

                    //============== Setting =============
                    sb.Append(" CREATE TABLE [Setting]("
                                    + "[settingId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL ,"
                                    + "[dbVersion] INTEGER NOT NULL ,"
                                    + "[protocolVersion] INTEGER NOT NULL "
                                + "); ");

                    //保存新数据
                    sb.Append(" INSERT INTO Setting (" 
                                + "dbVersion, "
                                + "protocolVersion "
                                + ") VALUES ("
                                + "@DbVersion, "
                                + "@ProtocolVersion "
                                + ");");

                    // Registered on mDbTools before ExecSQL, so the @DbVersion and
                    // @ProtocolVersion placeholders in the batch are bound when it runs. The
                    // values are passed as parameters, not formatted into the text.
                    mDbTools.AddParam("@DbVersion", TNAppParam.DbVersion);
                    mDbTools.AddParam("@ProtocolVersion", TNAppParam.ProtocolVersion);

                    // These nine index names are the same ones Update17 and Update18 add to
                    // upgraded files. New and upgraded files end with the same index set only
                    // while the two lists match.
                    sb.Append(" CREATE INDEX idxNoteUserNoteId ON Note( userLocalId, noteId );");
                    sb.Append(" CREATE INDEX idxNoteCatLId ON Note(catLocalId );");
                    sb.Append(" CREATE INDEX idxAttNoteLId ON Attachment( noteLocalId );");
                    sb.Append(" CREATE INDEX idxNoteTagNoteLId ON NoteTag( noteLocalId );");
                    sb.Append(" CREATE INDEX idxUNoteNoteIdProLId ON UnreadNote( noteId, projectLocalId );");
                    sb.Append(" CREATE INDEX idxCommentNoteLId ON Comment( noteLocalId );");
                    sb.Append(" CREATE INDEX idxNotect ON Note( createTime );");
                    sb.Append(" CREATE INDEX idxNotela ON Note( lastAccess );");
                    sb.Append(" CREATE INDEX idxNotelu ON Note( lastUpdate );");

                    // One call executes the whole batch inside trans; nothing appended above has
                    // run before this line.
                    mDbTools.ExecSQL(sb.ToString(), trans, true);

                }
                catch (SQLiteException sqlEx)
                {
                    // The transaction is rolled back before the TNException is thrown. The file
                    // created earlier is not deleted here.
                    trans.RollBack();
                    throw new TNException("创建新数据库失败!", sqlEx, GetType().Name, "Db");
                }

                // Reached only if ExecSQL did not throw.
                trans.Commit();
            }
        }

        /// <summary>
        /// 更新数据库
        /// 
        /// 返回码：
        /// -1：连接数据库或更新数据库出现问题
        /// 0：无需更新
        /// 1：客户端或本地库版本太低
        /// 
        /// </summary>
        public int UpdateDb(TNSetting setting)
        {
            // Returns -1 for a password failure or a failed upgrade, 0 when the upgrade finished
            // or nothing was needed, and 1 when the file is newer than a client whose
            // TNAppParam.DbVersion is below 10. setting.DbVersion is advanced in place, so
            // afterwards it holds the last version reached, even if the transaction was rolled
            // back. Any start from 2 to 21 ends at 22. The helper is created on demand as in the
            // other methods.
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools(string.Empty, string.Empty);
            }

            //数据库文件创建失败
            if (setting.DbVersion == -2 && setting.ProtocolVersion == -2)
            {
                // GetDbSettings produces -2/-2 only when both password steps fail; nothing is
                // attempted on such a file.
                return -1;
            }

            //不升级数据库
            if (setting.DbVersion == TNAppParam.DbVersion)
            {
                // Equal schema versions mean no work at all. A ProtocolVersion difference on its
                // own is not acted on here.
                return 0;
            }

            //客户端版本太低
            if (setting.DbVersion > TNAppParam.DbVersion)
            {
                // The file is newer than this client. A file at 12 with a client at 9 returns 1. A
                // file at 25 with a client at 22 returns 0, and the file is then used unchanged.
                if (TNAppParam.DbVersion < 10)
                {
                    return 1;
                }
               
                return 0;
            }

            // Every file version from -1 to 21 that reaches this point gets synchronous = FULL
            // before the upgrade. It runs with a null transaction, and a failure here throws
            // TNException instead of returning -1 like the steps below.
            if (setting.DbVersion <= 21)
            {
                try
                {
                    mDbTools.ExecSQL(" PRAGMA synchronous = FULL; ", null, true);
                }
                catch (SQLiteException sqlEx)
                {
                    throw new TNException("升级数据库失败!", sqlEx, "ImplementICheck", "Local");
                }
            }

            // The Setting rewrite and every upgrade step share this transaction. A failure in any
            // step also undoes the Setting rewrite, so the file keeps its old version number.
            using (TNTrans trans = new TNTrans(string.Empty, string.Empty))
            {
                try
                {
                    StringBuilder sb = new StringBuilder();

                    // Registered before the first ExecSQL below, so the INSERT into Setting binds
                    // them.
                    mDbTools.AddParam("@DbVersion", TNAppParam.DbVersion);
                    mDbTools.AddParam("@ProtocolVersion", TNAppParam.ProtocolVersion);

                    //更新数据库版本号
                    if (setting.DbVersion != TNAppParam.DbVersion || setting.ProtocolVersion != TNAppParam.ProtocolVersion)
                    {
                        // -1/-1 means GetDbSettings found no Setting table or no row. In that case
                        // Setting is dropped only if it exists, then created. Otherwise the existing table is dropped and
                        // rebuilt, so it always ends up with exactly one row holding the current
                        // versions.
                        if (setting.DbVersion != -1 || setting.ProtocolVersion != -1)
                        {
                            //仅在Setting表存在却数据不对时执行，本地库创建时后面的语句创建setting表
                            sb.Append("  DROP TABLE Setting; ");
                        }
                        else
                        {
                            sb.Append("  DROP TABLE IF EXISTS Setting; ");
                        }

                        // Same definition as the Setting table in CreateDb, so upgraded and new
                        // files store their versions in the same shape.
                        sb.Append(" CREATE TABLE [Setting]("
                                    + "[settingId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL ,"
                                    + "[dbVersion] INTEGER NOT NULL ,"
                                    + "[protocolVersion] INTEGER NOT NULL "
                                    + "); ");

                        // The file is stamped with the client's versions before any step runs. For
                        // a file at 5 and a client at 22, Setting already says 22 while Update4
                        // through Update19 are still waiting in sb. Only the shared transaction
                        // keeps the stamp and the steps consistent.
                        sb.Append(" INSERT INTO Setting (" 
                                + " dbVersion,"
                                    + " protocolVersion"
                                + " ) VALUES ("
                                + "@DbVersion, "
                                + "@ProtocolVersion "
                                + ");");

                        // The equal-version case returned earlier, so setting.DbVersion always
                        // differs from TNAppParam.DbVersion here and this block always runs,
                        // executing the Setting batch on its own.
                        mDbTools.ExecSQL(sb.ToString(), trans, true);
                        // A fresh builder discards the statements just executed, so the final
                        // ExecSQL does not run them a second time.
                        sb = new StringBuilder();
                    }

                    // These are separate ifs, not else-ifs. Each step moves DbVersion up by one so
                    // the next if matches. A file at 5 runs Update4, Update5 and so on through
                    // Update19 in order, and ends at 22. Versions -1, 0 and 1 match no step, so
                    // for them only Setting is rewritten. Up to version 13 the helper number is
                    // one less than the version it starts from.
                    if (setting.DbVersion == 2)
                    {
                        Update1(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 3)
                    {
                        Update2(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 4)
                    {
                        Update3(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 5)
                    {
                        Update4(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 6)
                    {
                        Update5(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 7)
                    {
                        Update6(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 8)
                    {
                        Update7(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 9)
                    {
                        Update8(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 10)
                    {
                        Update9(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 11)
                    {
                        Update10(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 12)
                    {
                        Update11(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 13)
                    {
                        Update12(sb);
                        setting.DbVersion++;
                    }

                    // Files at 14 and at 15 take the same step and are set directly to 16. No
                    // Update13 exists.
                    if (setting.DbVersion == 14 || setting.DbVersion == 15)
                    {
                        Update14(sb);
                        setting.DbVersion = 16;
                    }

                    if (setting.DbVersion == 16)
                    {
                        Update15(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 17)
                    {
                        Update16(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 18)
                    {
                        Update17(sb);
                        setting.DbVersion++;
                    }

                    if (setting.DbVersion == 19)
                    {
                        Update18(sb);
                        setting.DbVersion++;
                    }

                    // Version 20 needs no SQL, but the counter still moves so that the version-21
                    // step runs.
                    if (setting.DbVersion == 20)
                    {
                        //第20版不影响本地库存储
                        setting.DbVersion++;
                    }

                    // Update19 is the last step, and a file at 21 ends at 22. Files from 22 up to
                    // the client version minus one run no step but still get the Setting rewrite
                    // above.
                    if (setting.DbVersion == 21)
                    {
                        Update19(sb);
                        setting.DbVersion++;
                    }

                    // Runs all SQL appended by the chain in one call; none of the helpers executes
                    // anything itself.
                    mDbTools.ExecSQL(sb.ToString(), trans, true);
                }
                catch (SQLiteException sqlEx)
                {
                    // Any SQLite error in the Setting rewrite or the steps rolls back both and is
                    // logged at DEBUG. Exceptions of other types are not caught here.
                    trans.RollBack();
                    new TNUtils().WriteLog(sqlEx, ELogType.DEBUG, "SQLiteException");

                    // On this path setting.DbVersion has still been advanced by the chain above,
                    // even though the file was not changed.
                    return -1;
                }

                trans.Commit();
            }

            // Also returned for versions that matched no step, once Setting has been rewritten.
            return 0;
        }

        /// <summary>
        /// Runs for version 21. SQLite requires a non-null default when ALTER TABLE ADD COLUMN
        /// declares NOT NULL, hence DEFAULT ''. Existing notes get the empty string.
        /// </summary>
        private static void Update19(StringBuilder sb)
        {
            //新增发布文章时可以设置一个访问密码
            sb.Append(" ALTER TABLE Note ADD COLUMN sharePassword char(32) NOT NULL DEFAULT ''; ");
        }

        /// <summary>
        /// Runs for version 19. It adds netdiskUrl to Attachment, then the three Note time indexes.
        /// </summary>
        private static void Update18(StringBuilder sb)
        {
            //新增第三方网盘Url字段
            sb.Append(" ALTER TABLE Attachment ADD COLUMN netdiskUrl char(1000) NOT NULL DEFAULT ''; ");

            //添加必要index
            sb.Append(" CREATE INDEX idxNotect ON Note( createTime );");
            // CREATE INDEX without IF NOT EXISTS fails if the name already exists. That failure
            // would roll back the whole upgrade and make UpdateDb return -1.
            sb.Append(" CREATE INDEX idxNotela ON Note( lastAccess );");
            sb.Append(" CREATE INDEX idxNotelu ON Note( lastUpdate );");
        }

        /// <summary>
        /// Runs for version 18. Each index needs its table to exist already: UnreadNote comes from
        /// Update9 and Comment from Update6, both earlier in the chain.
        /// </summary>
        private static void Update17(StringBuilder sb)
        {
            //数据索引 索引会降低写入速度 但是会大大提升读取速度
            //Index
            sb.Append(" CREATE INDEX idxNoteUserNoteId ON Note( userLocalId, noteId );");
            sb.Append(" CREATE INDEX idxNoteCatLId ON Note(catLocalId );");
            sb.Append(" CREATE INDEX idxAttNoteLId ON Attachment( noteLocalId );");
            sb.Append(" CREATE INDEX idxNoteTagNoteLId ON NoteTag( noteLocalId );");
            sb.Append(" CREATE INDEX idxUNoteNoteIdProLId ON UnreadNote( noteId, projectLocalId );");
            sb.Append(" CREATE INDEX idxCommentNoteLId ON Comment( noteLocalId );");
        }

        /// <summary>
        /// Runs for version 17. It adds preCode to User.
        /// </summary>
        private static void Update16(StringBuilder sb)
        {
            // Existing User rows receive the default ''.
            sb.Append(" ALTER TABLE User ADD COLUMN preCode char(50) NULL DEFAULT '' ;");

        }

        /// <summary>
        /// 版本16
        /// </summary>
        /// <param name="sb"></param>
        private static void Update15(StringBuilder sb)
        {
            //Note
            sb.Append("  ALTER TABLE Note ADD COLUMN lbsLongitude INTEGER NULL DEFAULT 0 ; ");
            // Update15 runs for version 16. These Note columns allow NULL, and rows present at
            // upgrade time get 0 or ''. The Comment change below needs the table that Update6
            // created.
            sb.Append("  ALTER TABLE Note ADD COLUMN lbsLatitude INTEGER NULL DEFAULT 0 ; ");
            sb.Append("  ALTER TABLE Note ADD COLUMN lbsRadius INTEGER NULL DEFAULT 0 ; ");
            sb.Append("  ALTER TABLE Note ADD COLUMN lbsAddress char(100) NULL DEFAULT '' ; ");
            sb.Append("  ALTER TABLE Note ADD COLUMN sourceShowText char(100) NULL DEFAULT '' ; ");
            sb.Append("  ALTER TABLE Note ADD COLUMN sourceHyperLink char(1000) NULL DEFAULT '' ; ");

            //Comment
            sb.Append(" ALTER TABLE Comment ADD COLUMN email char(100) NULL DEFAULT '' ;");

            //创建分享数据表 NoteShare
            sb.Append(" CREATE TABLE [NoteShare]("
                                    + "[shareId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, "
                                    + "[noteId] INTEGER NOT NULL, "
                                    + "[star] INTEGER NOT NULL DEFAULT 0, "
                                    + "[shareTime] INTEGER NOT NULL DEFAULT 0 "
                                    + ");");
        }

        /// <summary>
        /// 版本14 15
        /// </summary>
        /// <param name="sb"></param>
        private static void Update14(StringBuilder sb)
        {
            // Update14 runs for versions 14 and 15. The Moving definition matches the one in
            // CreateDb.
            sb.Append("  CREATE TABLE [Moving]("
                                + "[movingId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, "
                                + "[tag] char(1000) NOT NULL DEFAULT '', "
                                + "[text] char(200) NOT NULL DEFAULT '', "
                                + "[id] INTEGER NOT NULL DEFAULT 0, "
                                + "[isLink] INTEGER NOT NULL DEFAULT 1 "
                                + ");");


            // DateTime.Now.Ticks is a long counting 100-nanosecond intervals. It is formatted
            // straight into the SQL text, so every category gets the same createTime and
            // lastUpdate, replacing the 0 defaults that Update11 gave them, and syncState becomes
            // 1.
            sb.AppendFormat(" UPDATE Category SET createTime = {0}, lastUpdate = {0}, syncState = 1 ;", DateTime.Now.Ticks);
            // These are the same resets as in Update12. A file at 13 runs both steps, which leaves
            // the same zeros.
            sb.Append(" UPDATE User SET catSyncRevision = 0, proSyncRevision = 0 ;");
            sb.Append(" UPDATE Project SET catSyncRevision = 0 ;");
        }

        /// <summary>
        /// 版本13
        /// </summary>
        /// <param name="sb"></param>
        private static void Update12(StringBuilder sb)
        {
            // Update12 runs for version 13. It sets catSyncRevision and proSyncRevision to 0 on
            // every User row, and catSyncRevision to 0 on every Project row. Those columns come
            // from Update4 and Update5.
            sb.Append(" UPDATE User SET catSyncRevision = 0, proSyncRevision = 0 ;");
            sb.Append(" UPDATE Project SET catSyncRevision = 0 ;");
        }

        /// <summary>
        /// Runs for version 12.
        /// </summary>
        private static void Update11(StringBuilder sb)
        {
            // The NOT NULL columns carry DEFAULT 0 so SQLite accepts the ALTER. Existing
            // categories keep 0 until Update14 writes the current ticks.
            sb.Append("  ALTER TABLE Category ADD COLUMN createTime INTEGER NOT NULL DEFAULT 0; ");
            sb.Append("  ALTER TABLE Category ADD COLUMN lastUpdate INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append("  ALTER TABLE Attachment ADD COLUMN netdiskUploadFlag INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append("  ALTER TABLE Note ADD COLUMN createUserId INTEGER NOT NULL DEFAULT -1 ; ");
        }

        /// <summary>
        /// Runs for version 11. It alters the Project table that Update5 created.
        /// </summary>
        private static void Update10(StringBuilder sb)
        {
            sb.Append("  ALTER TABLE Project ADD COLUMN projectNickname char(50) NOT NULL DEFAULT '';  ");
            sb.Append("  ALTER TABLE Note ADD COLUMN noteNickname char(50) NOT NULL DEFAULT '';  ");
            sb.Append("  ALTER TABLE Attachment ADD COLUMN attCloneId INTEGER NOT NULL DEFAULT -1 ;  ");
        }
        /// <summary>
        /// Runs for version 10.
        /// </summary>
        private static void Update9(StringBuilder sb)
        {
            sb.Append("  ALTER TABLE Project ADD COLUMN unreadCount INTEGER NOT NULL DEFAULT 0 ;  ");
            // Same UnreadNote definition as in CreateDb.
            sb.Append("  CREATE TABLE [UnreadNote]("
                                + "[unreadNoteLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, "
                                + "[projectLocalId] INTEGER NOT NULL DEFAULT -1, " 
                                + "[userLocalId] INTEGER NOT NULL DEFAULT -1,"
                                + "[noteId] INTEGER NOT NULL DEFAULT -1,"
                                + "[nickname] char(50) NOT NULL,"
                                + "[unreadTime] INTEGER NOT NULL DEFAULT 0,"
                                + "[status] INTEGER NOT NULL DEFAULT 0"
                                + " ); ");
        }
        /// <summary>
        /// Runs for version 9. Existing users get newDataPathFlag 0.
        /// </summary>
        private static void Update8(StringBuilder sb)
        {
            sb.Append("  ALTER TABLE User ADD COLUMN newDataPathFlag INTEGER NOT NULL DEFAULT 0 ;  ");

        }
        /// <summary>
        /// Runs for version 8. Existing categories and notes get 0 in the new flags.
        /// </summary>
        private static void Update7(StringBuilder sb)
        {
            sb.Append("  ALTER TABLE Category ADD COLUMN needDownloadNote INTEGER NOT NULL DEFAULT 0 ;  ");
            sb.Append("  ALTER TABLE Note ADD COLUMN needDownloadContent INTEGER NOT NULL DEFAULT 0 ;  ");
        }

        /// <summary>
        /// 版本7
        /// </summary>
        /// <param name="sb"></param>
        private static void Update6(StringBuilder sb)
        {
            //Comment
            sb.Append(" CREATE TABLE [Comment]("
                                + "[commentLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, "
                                    + "[commentId] INTEGER NOT NULL DEFAULT -1,  "
                                    + "[userId] INTEGER NOT NULL DEFAULT -1, "   //对应Account的userId
                                    + "[username] char(50) NOT NULL, "      //对应Account的username
                                    + "[noteLocalId] INTEGER NOT NULL DEFAULT -1, "
                                    + "[content] char(500) NOT NULL, "
                                    + "[postTime] INTEGER NOT NULL DEFAULT 0, "
                                    + "[status] INTEGER NOT NULL DEFAULT 0, "  //0正常、1已删除、2草稿
                                    + "[revision] INTEGER NOT NULL DEFAULT 0 "
                                + "); ");

            //Note
            sb.Append(" ALTER TABLE Note ADD COLUMN readPriv INTEGER NOT NULL DEFAULT 1 ; ");
            // Update6 runs for version 7. Its Comment table has no email column; Update15 adds
            // that column later.
            sb.Append(" ALTER TABLE Note ADD COLUMN writePriv INTEGER NOT NULL DEFAULT 1 ; ");
            sb.Append(" ALTER TABLE Note ADD COLUMN deletePriv INTEGER NOT NULL DEFAULT 1 ; ");
            sb.Append(" ALTER TABLE Note ADD COLUMN managePriv INTEGER NOT NULL DEFAULT 1 ; ");
            sb.Append(" ALTER TABLE Note ADD COLUMN comCount INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append(" ALTER TABLE Note ADD COLUMN comSyncRevision INTEGER NOT NULL DEFAULT 0 ; ");//该笔记评论同步最近一次的版本号
            sb.Append(" ALTER TABLE Note ADD COLUMN comLatestRevision INTEGER NOT NULL DEFAULT 0 ; ");//该笔记评论最近一次修改的版本号
            sb.Append(" ALTER TABLE Note ADD COLUMN allowComment INTEGER NOT NULL DEFAULT 0 ; ");


            //Category准备增加的字段
            sb.Append(" ALTER TABLE Category ADD COLUMN createPriv INTEGER NOT NULL DEFAULT 1 ; ");  //添加目录
            // Category gains these three columns here; readPriv and writePriv came from Update5.
            sb.Append(" ALTER TABLE Category ADD COLUMN deletePriv INTEGER NOT NULL DEFAULT 1 ; ");//删除目录和项目笔记的权限
            sb.Append(" ALTER TABLE Category ADD COLUMN managePriv INTEGER NOT NULL DEFAULT 1 ; ");//管理项目的权限

            //Project
            sb.Append(" ALTER TABLE Project ADD COLUMN createPriv INTEGER NOT NULL DEFAULT 1 ; ");  //创建新项目
            // This alters the Project table that Update5 created one step earlier, so the two
            // steps must stay in this order.
            sb.Append(" ALTER TABLE Project ADD COLUMN deletePriv INTEGER NOT NULL DEFAULT 1 ; ");//删除目录和项目笔记的权限
            sb.Append(" ALTER TABLE Project ADD COLUMN managePriv INTEGER NOT NULL DEFAULT 1 ; ");//管理项目的权限
        }

        /// <summary>
        /// 版本6
        /// </summary>
        /// <param name="sb"></param>
        private static void Update5(StringBuilder sb)
        {
            // Update5 runs for version 6. This Project table still lacks createPriv, deletePriv
            // and managePriv (added by Update6), unreadCount (Update9) and projectNickname
            // (Update10).
            sb.Append("  CREATE TABLE [Project]("
                                + "[projectLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, "
                                + "[projectName] char(100) NOT NULL, "
                                + "[intro] TEXT NOT NULL DEFAULT '', "
                                + "[userLocalId] INTEGER NOT NULL, "
                                + "[readPriv] INTEGER NOT NULL DEFAULT 1, "  //项目是否公开
                                + "[writePriv] INTEGER NOT NULL DEFAULT 1, "  //项目是否开放写入
                                + "[projectId] INTEGER NOT NULL DEFAULT -1, "
                                + "[catSyncRevision] INTEGER NOT NULL DEFAULT 0, "
                                + "[syncRevision] INTEGER NOT NULL DEFAULT 0, "
                                + "[syncFlag] INTEGER NOT NULL DEFAULT 0 "  //项目是否有未读的笔记列表
                                + "); ");

            // Existing notes get projectLocalId 0.
            sb.Append(" ALTER TABLE Note ADD COLUMN projectLocalId INTEGER NOT NULL DEFAULT 0 ; ");

            sb.Append(" ALTER TABLE Category ADD COLUMN readPriv INTEGER NOT NULL DEFAULT 1 ; ");  //项目是否公开
            sb.Append(" ALTER TABLE Category ADD COLUMN writePriv INTEGER NOT NULL DEFAULT 1 ; ");  //项目是否开放写入
            sb.Append(" ALTER TABLE Category ADD COLUMN projectLocalId INTEGER NOT NULL DEFAULT 0 ; ");  //所在项目 

            // proSyncRevision is later reset to 0 by Update12 and Update14.
            sb.Append(" ALTER TABLE User ADD COLUMN proSyncRevision INTEGER NOT NULL DEFAULT 0 ; ");

        }

        /// <summary>
        /// 版本5
        /// </summary>
        /// <param name="sb"></param>
        private static void Update4(StringBuilder sb)
        {
            // Update4 runs for version 5. Existing categories get deep 0, pCatLocalId 0 and isLeaf
            // 1.
            sb.Append(" ALTER TABLE User ADD COLUMN catSyncRevision INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append(" ALTER TABLE User ADD COLUMN tagSyncRevision INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append(" ALTER TABLE Category ADD COLUMN deep INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append(" ALTER TABLE Category ADD COLUMN pCatLocalId INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append(" ALTER TABLE Category ADD COLUMN isLeaf INTEGER NOT NULL DEFAULT 1 ; ");
        }
        
        /// <summary>
        /// 版本4
        /// </summary>
        /// <param name="sb"></param>
        private static void Update3(StringBuilder sb)
        {
            // Update3 runs for version 4. Existing notes get share 0.
            sb.Append(" ALTER TABLE Note ADD COLUMN share INTEGER NOT NULL DEFAULT 0 ; ");
            // VCHAR is not a built-in SQLite type. SQLite accepts any type name, and a name
            // containing "CHAR" gets TEXT affinity. The definition matches the Binding table in
            // CreateDb.
            sb.Append(" CREATE TABLE [Binding]("
                                    + "[bindingLocalId] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL ,"
                                    + "[bindingId] INTEGER NOT NULL DEFAULT -1 ,"
                                    + "[userLocalId] INTEGER NOT NULL DEFAULT -1 ,"
                                    + "[bType] INTEGER NOT NULL DEFAULT 0 ,"
                                    + "[bId] VCHAR(50) NOT NULL ,"
                                    + "[bVerify] VCHAR(32) NOT NULL ,"
                                    + "[accessToken] VCHAR(200) NOT NULL ,"
                                    + "[showName] VCHAR(50) NOT NULL ,"
                                    + "[authType] INTEGER NOT NULL DEFAULT 0 ,"
                                    + "[revision] INTEGER NOT NULL DEFAULT -1 "
                                + ") ;");
        }

        /// <summary>
        /// 版本3
        /// </summary>
        /// <param name="sb"></param>
        private static void Update2(StringBuilder sb)
        {
            // Update2 runs for version 3. All four columns default to 0 for existing users.
            sb.Append(" ALTER TABLE User ADD COLUMN totalSpace INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append(" ALTER TABLE User ADD COLUMN usedSpace INTEGER NOT NULL DEFAULT 0 ; ");
            sb.Append(" ALTER TABLE User ADD COLUMN contribution INTEGER NOT NULL DEFAULT 0 ; ");//贡献度
            sb.Append(" ALTER TABLE User ADD COLUMN conRank INTEGER NOT NULL DEFAULT 0 ; ");//贡献度排名

            // Every User row gets revision 0, replacing the -1 that the column's default would
            // otherwise leave.
            sb.Append(" UPDATE User SET revision = 0 ;");
        }

        /// <summary>
        /// 版本2
        /// </summary>
        /// <param name="sb"></param>
        private static void Update1(StringBuilder sb)
        {
            // Update1 runs for version 2, the lowest version any step handles. Existing users get
            // emailVerify -1.
            sb.Append(" ALTER TABLE User ADD COLUMN emailVerify INTEGER NOT NULL DEFAULT -1 ; ");

        }
    }
}
