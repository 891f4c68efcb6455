/*
 * Reads and writes rows of the local SQLite User table, and during registration and sync also the
 * matching Category row, mapping each User row to a TNDataUser through EncapUser. Each public
 * method first creates the shared TNDbTools helper when it is null. Named parameters are then
 * registered with AddParam before the SQL call that uses them, so pending parameters sit on that
 * one helper between the two steps. Multi-statement operations run inside a TNTrans, roll back and
 * rethrow as TNException when SQLite fails, and commit otherwise; single statements pass null for
 * the transaction.
 */
using System;
using System.Data;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.DbBase;

namespace ZenvaNia.Db
{
    public class TNIUserImp : IUser
    {
        /// <summary>
        /// Created lazily from TNGobalDb.DbPath and DbPassword by the first method called, then
        /// reused by every later call on this instance. Parameters added with AddParam wait on it
        /// until an Exec call runs, so the parameter list is state shared by all methods of the
        /// object.
        /// </summary>
        private TNDbTools mDbTools;

        /// <summary>
        /// 获取本地用户
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <returns></returns>
        public TNDataUser GetUser(long userLocalId)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            // This instance is only a placeholder: it is replaced by EncapUser's result, or the
            // method returns null when no row matches.
            TNDataUser user = new TNDataUser();
            try
            {
                // userLocalId identifies one row, so only the first row of the result is mapped.
                string sql = "SELECT * FROM User WHERE userLocalId = @UserLocalId";
                this.mDbTools.AddParam("@UserLocalId", userLocalId);

                DataTable dt = this.mDbTools.ExecSQLReturnTable(sql, null, true);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }
                user = this.EncapUser(dt.Rows[0]);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("读取用户信息失败", se, "ImplementIUser", "BaseInfo");
            }
            return user;
        }

        /// <summary>
        /// 检查用户信息是否已经在本地库存在
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public bool CheckExist(TNDataUser user)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            // A row matches when either the lower-cased username or the server userId is equal, so
            // a local record is found even if only one of the two is known.
            string sql = " SELECT * FROM User WHERE username = @Username OR userId = @UserId ";
            this.mDbTools.AddParam("@Username", user.Username.ToLower());
            this.mDbTools.AddParam("@UserId", user.UserId);
            try
            {
                DataTable dt = this.mDbTools.ExecSQLReturnTable(sql, null, true);
                // No match leaves the passed user untouched and reports that the user is not
                // stored yet.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return false;
                }

                // When the name matches one row and the id matches another, the query has no ORDER
                // BY, so which row comes first is not fixed by this SQL.
                TNDataUser ret = this.EncapUser(dt.Rows[0]);
                // The stored values overwrite the caller's object field by field, including
                // UserId, UserLocalId and Username, so the caller continues with the stored
                // identity. Password is not copied and keeps the caller's value.
                user.ConRank = ret.ConRank;
                user.Contribution = ret.Contribution;
                user.DefaultCatLocalId = ret.DefaultCatLocalId;
                user.EmailVerify = ret.EmailVerify;
                user.Nickname = ret.Nickname;
                user.Revision = ret.Revision;
                user.State = ret.State;
                user.Status = ret.Status;
                user.SyncRevision = ret.SyncRevision;
                user.TotalSpace = ret.TotalSpace;
                user.UsedSpace = ret.UsedSpace;
                user.UserEmail = ret.UserEmail;
                user.UserId = ret.UserId;
                user.UserLocalId = ret.UserLocalId;
                user.Username = ret.Username;
                user.CatSyncRevision = ret.CatSyncRevision;
                user.TagSyncRevision = ret.TagSyncRevision;
                user.ProSyncRevision = ret.ProSyncRevision;
                user.NewDataPathFlag = ret.NewDataPathFlag;
                user.PreCode = ret.PreCode;

                return true;
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("CheckExist Error!", se, "ImplementISyncUser", "Db");
            }
        }

        /// <summary>
        /// 重置用户名和email
        /// </summary>
        /// <param name="user"></param>
        public void ResetUsernameAndEmail(TNDataUser user)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            try
            {
                // Rows are located by the server userId, and both new values are stored
                // lower-cased to match the lower-cased lookups in the login and existence checks.
                string sql = " UPDATE User SET username = @Username, userEmail = @UserEmail WHERE userId = @UserId ";
                this.mDbTools.AddParam("@Username", user.Username.ToLower());
                this.mDbTools.AddParam("@UserEmail", user.UserEmail.ToLower());
                this.mDbTools.AddParam("@UserId", user.UserId);

                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                // The SQLite error is wrapped in a TNException that carries the login failure
                // message and the ImplementILogin and Local arguments.
                throw new TNException("用户登录失败!", se, "ImplementILogin", "Local");
            }
        }

        /// <summary>
        /// 登录验证
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public TNDataUser GetUser(string username, string password)
        {
            TNDataUser user = new TNDataUser();

            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            try
            {
                string sql = string.Format(" SELECT * FROM User WHERE ( {0} = @Username OR {1} = @Username ) AND password = @Password ", "userEmail", "username");

                this.mDbTools.AddParam("@Username", username.ToLower());
                // The password is only trimmed, not lower-cased, so it must equal the stored
                // string exactly apart from surrounding spaces.
                this.mDbTools.AddParam("@Password", password.Trim());

                DataTable dt = this.mDbTools.ExecSQLReturnTable(sql, null, true);
                // A null result means no account with that name and password exists locally.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return null;
                }
                user = this.EncapUser(dt.Rows[0]);

                return user;
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("用户登录失败!", se, "ImplementILogin", "Local");
            }
        }

        /// <summary>
        /// 切换为新的数据目录
        /// </summary>
        public void SetNewDataPathFlag()
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            // The statement has no WHERE clause, so the flag is set to 1 on every User row in the
            // database.
            string sql = " UPDATE User SET newDataPathFlag = 1 ";
            try
            {
                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                Console.WriteLine(se.Message);
            }
        }

        /// <summary>
        /// 重置切换新的数据目录标识
        /// </summary>
        /// <param name="userLocalId"></param>
        public void ResetNewDataPathFlag(long userLocalId)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            // Unlike SetNewDataPathFlag, this clears the flag for the single user given by
            // userLocalId.
            string sql = " UPDATE User SET newDataPathFlag = 0 WHERE userLocalId = @UserLocalId ";
            try
            {
                this.mDbTools.AddParam("@UserLocalId", userLocalId);
                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                Console.WriteLine(se.Message);
            }
        }

        /// <summary>
        /// 完成临时转正式(包含同步注册)
        /// </summary>
        /// <param name="user"></param>
        /// <param name="cat"></param>
        public void Finish_UpdateReg_User(TNDataUser user, TNDataCategory cat)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }
            // TNTrans opens its own handle on the same database; the statements below join it by
            // passing trans to ExecSQL.
            using (TNTrans trans = new TNTrans(TNGobalDb.DbPath, TNGobalDb.DbPassword))
            {
                try
                {
                    // The local row, found by userLocalId, takes the server userId and revision,
                    // is marked NoChange and has newDataPathFlag cleared in one statement.
                    string sql = " UPDATE User SET username = @Username, password = @Password, userEmail = @UserEmail, nickname = @Nickname, userId = @UserId, revision = @Revision, syncState = @SyncState, newDataPathFlag = 0 WHERE userLocalId = @UserLocalId ";
                    this.mDbTools.AddParam("@UserId", user.UserId);
                    this.mDbTools.AddParam("@Revision", user.Revision);
                    this.mDbTools.AddParam("@UserLocalId", user.UserLocalId);
                    this.mDbTools.AddParam("@SyncState", (int)ESyncState.NoChange);

                    //用户信息
                    this.mDbTools.AddParam("@Username", user.Username.Trim().ToLower());
                    this.mDbTools.AddParam("@Password", user.Password);
                    this.mDbTools.AddParam("@UserEmail", user.UserEmail.Trim().ToLower());
                    this.mDbTools.AddParam("@Nickname", user.Nickname);

                    // Passing false keeps the registered parameters after this statement runs. The
                    // Category update below adds no @Revision or @SyncState of its own, so it
                    // reuses these values. For example, a user with Revision 12 leaves the
                    // category with revision 12 and syncState NoChange.
                    this.mDbTools.ExecSQL(sql, trans, false);

                    sql = " UPDATE Category SET catId = @CatId, revision = @Revision, syncState = @SyncState WHERE catLocalId = @CatLocalId ";
                    this.mDbTools.AddParam("@CatId", cat.CatId);
                    this.mDbTools.AddParam("@CatLocalId", cat.CatLocalId);
                    // This last statement passes true, ending the shared parameter list after the
                    // category gets its server catId.
                    this.mDbTools.ExecSQL(sql, trans, true);
                }
                catch (System.Data.SQLite.SQLiteException se)
                {
                    // Both updates are undone together, so the user and its category never
                    // disagree about registration.
                    trans.RollBack();
                    throw new TNException("同步-注册用户失败", se, "ImplementIUser", "Db");
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 完成注册同步
        /// 用户插入成功之后，修改其下分类的userLocalId属性
        /// 默认分类插入成功之后，修改用户的默认分类caLocalId属性
        /// </summary>
        /// <param name="user"></param>
        /// <param name="cat"></param>
        public void Finish_Reg_User(TNDataUser user, TNDataCategory cat)
        {
            // The transaction is opened before the helper is created, and all three statements
            // join it.
            using (TNTrans trans = new TNTrans(TNGobalDb.DbPath, TNGobalDb.DbPassword))
            { 
                try
                {
                    if (this.mDbTools == null)
                    {
                        this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
                    }
                    // defaultCatLocalId is first written from the caller's value, because the
                    // category's local id is only known after its insert below.
                    string sql = "INSERT INTO User(username, password, userEmail, nickname, defaultCatLocalId, userId, syncState, revision, syncRevision, status, emailVerify, preCode )VALUES ( @Username, @Password, @UserEmail, @Nickname, @DefaultCatLocalId, @UserId, @SyncState, @Revision, @SyncRevision, @Status, @EmailVerify, @PreCode ) ";
                    this.mDbTools.AddParam("@Username", user.Username.Trim().ToLower());
                    this.mDbTools.AddParam("@UserEmail", user.UserEmail.Trim().ToLower());
                    this.mDbTools.AddParam("@Password", user.Password.Trim());
                    this.mDbTools.AddParam("@Nickname", user.Nickname.Trim());
                    this.mDbTools.AddParam("@DefaultCatLocalId", user.DefaultCatLocalId);
                    this.mDbTools.AddParam("@UserId", user.UserId);
                    this.mDbTools.AddParam("@SyncState", (int)user.State);
                    this.mDbTools.AddParam("@Revision", user.Revision);
                    this.mDbTools.AddParam("@SyncRevision", user.SyncRevision);
                    this.mDbTools.AddParam("@Status", user.Status);
                    this.mDbTools.AddParam("@EmailVerify", user.EmailVerify);
                    this.mDbTools.AddParam("@PreCode", user.PreCode);

                    // The new row id becomes the user's UserLocalId right away, because the
                    // category insert needs it as its owner key.
                    user.UserLocalId = this.mDbTools.ExecSQLReturnLastInserId(sql, trans, true);

                    /////////////////////// 更新用户下分类的userLocalId
                    sql = " INSERT INTO Category(catName, userLocalId, syncState, catId, trash, revision) VALUES (@CatName, @UserLocalId, @SyncState, @CatId, @Trash, @Revision) ";
                    //分类信息
                    this.mDbTools.AddParam("@CatName", cat.CatName);
                    // The category is tied to the user by the id just generated, not by any value
                    // the caller supplied.
                    this.mDbTools.AddParam("@UserLocalId", user.UserLocalId);
                    this.mDbTools.AddParam("@SyncState", (int)cat.State);
                    this.mDbTools.AddParam("@CatId", cat.CatId);
                    this.mDbTools.AddParam("@Trash", cat.Trash);
                    this.mDbTools.AddParam("@Revision", cat.Revision);
                    // The generated catLocalId is written back into cat and then used to point the
                    // user at its default category.
                    int catLocalId = this.mDbTools.ExecSQLReturnLastInserId(sql, trans, true);
                    cat.CatLocalId = catLocalId;
                    cat.UserLocalId = user.UserLocalId;

                    // This closes the chain user insert, then category insert, then user update.
                    // The order is needed because each step uses the id produced by the one
                    // before.
                    sql = "UPDATE User SET defaultCatLocalId = @DefaultCatLocalId WHERE userLocalId = @UserLocalId  ";
                    this.mDbTools.AddParam("@DefaultCatLocalId", catLocalId);
                    this.mDbTools.AddParam("@UserLocalId", user.UserLocalId);
                    this.mDbTools.ExecSQL(sql, trans, true);
                    
                    // The in-memory user is updated only after all three statements succeeded, so
                    // it matches what the commit stores.
                    user.UserCatList.Add(cat);
                    user.DefaultCatLocalId = cat.CatLocalId;
                }
                catch (System.Data.SQLite.SQLiteException se)
                {
                    trans.RollBack();
                    throw new TNException("添加用户失败", se, "ImplementIUser", "BaseInfo");
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 完成在线更新
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public void Finish_Update_User(TNDataUser user)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            try
            {
                // Only syncState and revision change. The row is found by userLocalId, and the
                // values come from the user object unchanged.
                string sql = " UPDATE User SET syncState = @SyncState, revision = @Revision WHERE userLocalId = @UserLocalId  ";
                this.mDbTools.AddParam("@UserLocalId", user.UserLocalId);
                this.mDbTools.AddParam("@SyncState", (int)user.State);
                this.mDbTools.AddParam("@Revision", user.Revision);
                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("更新同步状态失败", se, "ImplementISyncCategory", "Db");
            }
        }

        /// <summary>
        /// 完成在线同步
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public void Finish_Sync_User(TNDataUser user)
        {

            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }
            using (TNTrans trans = new TNTrans(TNGobalDb.DbPath, TNGobalDb.DbPassword))
            { 
                try
                {
                    // The server catId of the default category arrives as text in
                    // user.ExpandObject and is parsed with long.Parse. A non-numeric value raises
                    // FormatException, which is not a SQLiteException, so it passes by this catch
                    // without RollBack.
                    string sql = " SELECT catLocalId, trash FROM Category WHERE userLocalId = @UserLocalId AND catId = @CatId ";
                    this.mDbTools.AddParam("@CatId", long.Parse(user.ExpandObject.ToString().Trim()));
                    this.mDbTools.AddParam("@UserLocalId", user.UserLocalId);
                    // The read runs inside the transaction and keeps its parameters, because the
                    // trash update below reuses @UserLocalId and @CatId.
                    DataTable catDt = this.mDbTools.ExecSQLReturnTable(sql, trans, false);
                    if (catDt == null || catDt.Rows.Count == 0)
                    {
                        // When the default category is not stored locally, the user is handed to
                        // TNFactory.WaitSyncUser with Revision -1 on the same helper and
                        // transaction. That work is committed, and the profile update below is
                        // skipped.
                        user.Revision = -1;
                        TNFactory.WaitSyncUser(this.mDbTools, user, trans);
                        trans.Commit();
                        return;
                    }

                    int trash = 0;
                    // TryParse leaves 0 when the trash value is empty or non-numeric, so such a
                    // category is treated as not in the recycle bin.
                    int.TryParse(catDt.Rows[0]["trash"].ToString().Trim(), out trash);
                    // A default category found in the recycle bin is restored to ECatTrash.Normol
                    // and marked NoChange before the user is pointed at it.
                    if (trash == (int)ECatTrash.Recycle)
                    {
                        sql = " UPDATE Category SET trash = @Trash, syncState = @SyncState WHERE userLocalId = @UserLocalId AND catId = @CatId ";
                        this.mDbTools.AddParam("@Trash", (int)ECatTrash.Normol);
                        this.mDbTools.AddParam("@SyncState", (int)ESyncState.NoChange);
                        this.mDbTools.ExecSQL(sql, trans, false);
                    }

                    long catLocalId = -1;
                    // TryParse writes 0 whenever parsing fails, so the -1 start value never
                    // remains; a missing or bad id takes the branch below.
                    long.TryParse(catDt.Rows[0]["catLocalId"].ToString().Trim(), out catLocalId);
                    // A zero local id cannot serve as the default category, so this takes the same
                    // WaitSyncUser fallback as a missing row.
                    if (catLocalId == 0)
                    {
                        user.Revision = -1;
                        TNFactory.WaitSyncUser(this.mDbTools, user, trans);
                        trans.Commit();
                        return;
                    }
                    // The update is keyed by the server userId and copies the server profile,
                    // space and contribution values. defaultCatLocalId is set to the local id of
                    // the category found above.
                    sql = " UPDATE User SET nickname = @Nickname, userEmail = @UserEmail, syncState = @SyncState, revision = @Revision, defaultCatLocalId = @DefaultCatLocalId, emailVerify = @EmailVerify, totalSpace = @TotalSpace, usedSpace = @UsedSpace, contribution = @Contribution , conRank = @ConRank WHERE userId = @UserId ";
                    this.mDbTools.AddParam("@UserId", user.UserId);
                    this.mDbTools.AddParam("@Nickname", user.Nickname);
                    this.mDbTools.AddParam("@UserEmail", user.UserEmail.Trim().ToLower());
                    this.mDbTools.AddParam("@SyncState", (int)user.State);
                    this.mDbTools.AddParam("@Revision", user.Revision);
                    this.mDbTools.AddParam("@EmailVerify", user.EmailVerify);
                    this.mDbTools.AddParam("@DefaultCatLocalId", catLocalId);
                    this.mDbTools.AddParam("@TotalSpace", user.TotalSpace);
                    this.mDbTools.AddParam("@UsedSpace", user.UsedSpace);
                    this.mDbTools.AddParam("@Contribution", user.Contribution);
                    this.mDbTools.AddParam("@ConRank", user.ConRank);
                    // The in-memory user is pointed at the same local category id that the
                    // statement writes.
                    user.DefaultCatLocalId = catLocalId;

                    this.mDbTools.ExecSQL(sql, trans, true);
                }
                catch (System.Data.SQLite.SQLiteException se)
                {
                    // Rolling back also discards the trash restore, so the category and the user
                    // row stay consistent.
                    trans.RollBack();
                    throw new TNException("Sync_User失败!", se, "ImplementISyncUser", "Db");
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 设置密码
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="flag"> 是否重置标志</param>
        public void Set_Password(string username, string password, bool flag)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }
            // The account is located by either e-mail or username, the same rule used at login.
            string sql = " UPDATE User SET password = @Password WHERE ( userEmail = @Username OR username = @Username ); ";
            // Both parameters are registered before the transaction is opened; the preCode
            // statement below reuses @Username.
            this.mDbTools.AddParam("@Username", username.ToLower());
            this.mDbTools.AddParam("@Password", password);
            using (TNTrans trans = new TNTrans(TNGobalDb.DbPath, TNGobalDb.DbPassword))
            { 
                try
                {

                    this.mDbTools.ExecSQL(sql, trans, false);
                    // preCode is emptied only when flag is true and the password differs from the
                    // fixed value compared here. In every other case the pending @Username
                    // parameter is dropped with Clear instead.
                    if (password != "D4E9C8094CB7F4A938E044D1DD0C1117" && flag != false)
                    {
                        sql = " UPDATE User SET preCode = '' WHERE ( userEmail = @Username OR username = @Username ); ";
                        // True ends the parameter list after the second statement; the else branch
                        // clears it because no second statement consumes it.
                        this.mDbTools.ExecSQL(sql, trans, true);
                    }
                    else
                    {
                        this.mDbTools.Clear();
                    }
                }
                catch (System.Data.SQLite.SQLiteException se)
                {
                    trans.RollBack();
                    throw new TNException("SetPassword 失败!", se, "ImplementISyncUser", "Db");
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 设置邮箱
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public void Set_Email(string username, string email)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            try
            {
                // Both the lookup name and the new e-mail are lower-cased, as other methods store
                // e-mails lower-cased.
                string sql = string.Format(" UPDATE User SET userEmail = @UserEmail WHERE ({0} = @Username OR {1} = @Username) ", "userEmail", "username");
                this.mDbTools.AddParam("@Username", username.ToLower());
                this.mDbTools.AddParam("@UserEmail", email.ToLower());
                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("SetEmail失败！", se, "ImplementISyncUser", "Db");
            }
        }

        /// <summary>
        /// 重新设置最小同步游标
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <param name="syncRevision"></param>
        public void ChangeMinRevision(long userLocalId, long syncRevision)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            // These four Change…MinRevision methods share one pattern: each writes a single sync
            // cursor column of one user, found by userLocalId, outside any transaction.
            string sql = " UPDATE User SET syncRevision = @SyncRevision WHERE userLocalId = @UserLocalId ";
            this.mDbTools.AddParam("@UserLocalId", userLocalId);
            this.mDbTools.AddParam("@SyncRevision", syncRevision);
            try
            {
                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("ChangeMinRevision 失败!", se, "ImplementISyncUser", "Db");
            }
        }

        /// <summary>
        /// Stores the category sync cursor in catSyncRevision for one user.
        /// </summary>
        public void ChangeCatMinRevision(long userLocalId, long catSyncRevision)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            string sql = " UPDATE User SET catSyncRevision = @CatSyncRevision WHERE userLocalId = @UserLocalId ";
            this.mDbTools.AddParam("@UserLocalId", userLocalId);
            this.mDbTools.AddParam("@CatSyncRevision", catSyncRevision);
            try
            {
                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("ChangeCatMinRevision 失败!", se, "ImplementISyncUser", "Db");
            }
        }


        /// <summary>
        /// Stores the tag sync cursor in tagSyncRevision for one user.
        /// </summary>
        public void ChangeTagMinRevision(long userLocalId, long tagSyncRevision)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            string sql = " UPDATE User SET tagSyncRevision = @TagSyncRevision WHERE userLocalId = @UserLocalId ";
            this.mDbTools.AddParam("@UserLocalId", userLocalId);
            this.mDbTools.AddParam("@TagSyncRevision", tagSyncRevision);
            try
            {
                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("ChangeTagMinRevision 失败!", se, "ImplementISyncUser", "Db");
            }
        }


        /// <summary>
        /// Stores the proSyncRevision cursor for one user.
        /// </summary>
        public void ChangeProMinRevision(long userLocalId, long proSyncRevision)
        {
            if (this.mDbTools == null)
            {
                this.mDbTools = new TNDbTools(TNGobalDb.DbPath, TNGobalDb.DbPassword);
            }

            string sql = " UPDATE User SET proSyncRevision = @ProSyncRevision WHERE userLocalId = @UserLocalId ";
            try
            {
                this.mDbTools.AddParam("@UserLocalId", userLocalId);
                this.mDbTools.AddParam("@ProSyncRevision", proSyncRevision);
                this.mDbTools.ExecSQL(sql, null, true);
            }
            catch (System.Data.SQLite.SQLiteException se)
            {
                throw new TNException("ChangeProMinRevision 失败!", se, "ImplementISyncUser", "Db");
            }
        }

        /// <summary>
        /// 封装User
        /// </summary>
        /// <param name="dr"></param>
        /// <returns> 封装好的User</returns>
        private TNDataUser EncapUser(DataRow dr)
        {
            TNDataUser user = new TNDataUser();
            // The key is read as "UserLocalId" while the other columns use their SQL spelling.
            user.UserLocalId = long.Parse(dr["UserLocalId"].ToString().Trim());
            user.Username = dr["username"].ToString().Trim();
            user.Password = dr["password"].ToString().Trim();
            user.UserEmail = dr["userEmail"].ToString().Trim();
            user.Nickname = dr["nickname"].ToString().Trim();
            user.UserId = long.Parse(dr["userId"].ToString().Trim());
            user.DefaultCatLocalId = long.Parse(dr["defaultCatLocalId"].ToString().Trim());
            // The stored integer is cast straight to ESyncState, so a number outside the enum
            // still produces an unnamed enum value without an error.
            user.State = (ESyncState)int.Parse(dr["syncState"].ToString().Trim());
            user.Revision = long.Parse(dr["revision"].ToString().Trim());
            user.SyncRevision = long.Parse(dr["syncRevision"].ToString().Trim());
            // Passing these members as out arguments means they are fields of TNDataUser, not
            // properties; C# does not allow properties here.
            int.TryParse(dr["status"].ToString().Trim(), out user.Status);
            int.TryParse(dr["emailVerify"].ToString().Trim(), out user.EmailVerify);
            long.TryParse(dr["totalSpace"].ToString().Trim(), out user.TotalSpace);
            long.TryParse(dr["usedSpace"].ToString().Trim(), out user.UsedSpace);
            int.TryParse(dr["contribution"].ToString().Trim(), out user.Contribution);
            long.TryParse(dr["conRank"].ToString().Trim(), out user.ConRank);
            long.TryParse(dr["catSyncRevision"].ToString().Trim(), out user.CatSyncRevision);
            user.TagSyncRevision = long.Parse(dr["tagSyncRevision"].ToString().Trim());
            long.TryParse(dr["proSyncRevision"].ToString().Trim(), out user.ProSyncRevision);
            int.TryParse(dr["newDataPathFlag"].ToString().Trim(), out user.NewDataPathFlag);
            // preCode is read as text, and NULL becomes an empty string, so callers see an empty
            // string rather than null.
            user.PreCode = dr["preCode"].ToString().Trim();

            return user;
        }
    }
}
