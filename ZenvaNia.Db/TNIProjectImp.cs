/*
 * Reads and writes the local Project table, and removes a project's local data when it loses read
 * permission. FinishSyncProjectListCmd applies a project list from sync in one transaction.
 * Readable projects are upserted with an UPDATE followed by an INSERT when no row changed.
 * Unreadable ones are deleted along with their attachments, comments, notes and categories, and
 * Sync_Cat_NoReadPriv runs a similar cascade for a single project. Other methods update single
 * columns such as sync revisions, the sync flag and the unread count, and two readers turn rows
 * into TNDataProject objects through EncapProject or EncapSyncFlag, all sharing one lazily created
 * TNDbTools.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Data;
using ZenvaNia.Common.Entity;
using ZenvaNia.DbBase;

namespace ZenvaNia.Db
{
    public class TNIProjectImp: IProject
    {
        /// <summary>
        /// Created on first use by any method and shared afterwards; parameters added to it build
        /// up until a statement runs or Clear is called.
        /// </summary>
        private TNDbTools mDbTools;

        #region Get_ProejctList 按用户本地Id 查询一个用户下面的所有可读的项目
        /// <summary>
        /// 按用户本地Id 查询一个用户下面的所有可读的项目
        /// </summary>
        /// <param name="userLocalId"></param>
        /// <returns></returns>
        public List<TNDataProject> GetProjectList(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            List<TNDataProject> result = new List<TNDataProject>();
            try
            {
                // Only projects the user can read are listed.
                string sql = " SELECT * FROM Project WHERE userLocalId = @UserLocalId AND readPriv = 1 ";
                mDbTools.AddParam("@UserLocalId", userLocalId);
                DataTable dt = mDbTools.ExecSQLReturnTable(sql,null,true);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // No rows give an empty list, unlike GetSyncFlagList, which returns null in
                    // that case.
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    result.Add(EncapProject(dr));
                }
            }
            catch (SQLiteException ex)
            {
                throw new TNException("GetProjectList 失败!", ex, "ImplementCategory", "Local");
            }
            return result;
        }
        #endregion

        #region AddProject 在local层插入一条Project 给UI用
        /// <summary>
        /// 在local层插入一条Project 给UI用
        /// </summary>
        /// <param name="project">Project对象</param>
        public void AddProject(TNDataProject project)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Only name, intro, owner, read and write rights and server id are written; the
                // other columns such as createPriv, unreadCount and the sync revisions get their
                // column defaults.
                string sql = " INSERT INTO Project ( projectName, intro, userLocalId, readPriv, writePriv, projectId ) VALUES ( @ProjectName, @Intro, @UserLocalId, @ReadPriv, @WritePriv, @ProjectId )  ";
                mDbTools.AddParam("@ProjectName", project.ProjectName);
                mDbTools.AddParam("@Intro", project.Intro);
                mDbTools.AddParam("@UserLocalId", project.UserLocalId);
                mDbTools.AddParam("@ReadPriv", project.ReadPriv);
                mDbTools.AddParam("@WritePriv", project.WritePriv);
                mDbTools.AddParam("@ProjectId", project.ProjectId);
                mDbTools.ExecSQL(sql, null,true);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("AddProject 失败!", ex,"TNIProjectImp", "Local");
            }
        }
        #endregion

        #region CalculateUnreadNotesCount  计算未读笔记的数量
        /// <summary>
        /// 计算未读笔记的数量
        /// </summary>
        /// <param name="projectLocalId"></param>
        /// <returns></returns>
        public int CalculateUnreadNotesCount(long projectLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // Two statements in one command. The UPDATE stores in unreadCount the number of
            // UnreadNote rows for this project that join to a Note with the same projectLocalId
            // and noteId and trash 0. The trailing SELECT then reads that stored value back, and
            // the single @ProjectLocalId parameter serves all three uses.
            string sql = " UPDATE Project SET unreadCount = ( SELECT COUNT(*) FROM Note, UnreadNote WHERE Note.projectLocalId = UnreadNote.projectLocalId AND Note.noteId = UnreadNote.noteId AND UnreadNote.projectLocalId = @ProjectLocalId AND Note.trash == 0 ) WHERE projectLocalId = @ProjectLocalId ; SELECT unreadCount FROM Project WHERE projectLocalId = @ProjectLocalId ";
            mDbTools.AddParam("@ProjectLocalId", projectLocalId);
            try
            {
                // Runs both statements without a transaction and returns one value, here the
                // selected unreadCount.
                Object obj = mDbTools.ExecSQLReturnObject(sql,null,true);
                int count = 0;
                // A missing project row or a value that does not parse as int yields 0, so the
                // caller cannot tell an absent project from one with no unread notes.
                if (obj == null || !int.TryParse(obj.ToString().Trim(),out count))
                {
                    return 0;
                }
                return count;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("CalculateUnreadNotesCount Error", ex, "TNIProjectImp", "Local");
            }
        }
        #endregion

        #region FinishSyncProjectListCmd SyncProjectList命令执行完成 插入或更新项目
        /// <summary>
        /// SyncProjectList命令执行完成 插入或更新项目
        /// </summary>
        /// <param name="proList"></param>
        public void FinishSyncProjectListCmd(List<TNDataProject> proList)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // The whole list is applied in one transaction; any exception, not only
            // SQLiteException, rolls back every project already processed and is wrapped in
            // TNException.
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    string strSql = "";
                    Object obj;
                    long proLocalId;
                    foreach (TNDataProject p in proList)
                    {
                        // Both keys are added for every project, since the lookup, the UPDATE and
                        // the INSERT all match on projectId together with the current user's
                        // UserLocalId.
                        mDbTools.AddParam("@ProjectId", p.ProjectId);
                        mDbTools.AddParam("@UserLocalId", TNDataUser.S.UserLocalId);
                        #region 若项目可读性判断为不可读则执行以下语句

                        // A read right of 0 means the local copy of the project and its content is
                        // removed.
                        if (p.ReadPriv == 0)
                        {
                            strSql = " SELECT projectLocalId FROM Project WHERE projectId = @ProjectId AND userLocalId = @UserLocalId ";
                            obj = mDbTools.ExecSQLReturnObject(strSql, trans,false);
                            if (obj == null)
                            {
                                // Not stored locally, so there is nothing to delete; the two key
                                // parameters are cleared before the next project.
                                mDbTools.Clear();
                                continue;
                            }
                            proLocalId = 0;
                            // When the stored id does not parse as long, no delete is run for this
                            // project.
                            if (long.TryParse(obj.ToString().Trim(),out proLocalId))
                            {
                                mDbTools.AddParam("@ProjectLocalId", proLocalId);
                                // Attachments and comments go first because their subqueries find
                                // notes through Note by projectLocalId, and removing the notes
                                // earlier would leave those rows unmatched; the project row itself
                                // is deleted last.
                                strSql = " DELETE FROM Attachment WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE projectLocalId = @ProjectLocalId ); ";
                                strSql += " DELETE FROM Comment WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE projectLocalId = @ProjectLocalId ); ";
                                strSql += " DELETE FROM NOTE WHERE projectLocalId = @ProjectLocalId ; ";
                                strSql += " DELETE FROM Category WHERE projectLocalId = @ProjectLocalId ; ";
                                strSql += " DELETE FROM Project WHERE projectLocalId = @ProjectLocalId ; ";
                                mDbTools.ExecSQL(strSql,trans,true);
                            }
                        }

                        #endregion

                        #region 否则执行以下语句
                        else
                        {
                            // unreadCount is not part of this UPDATE, so an existing row keeps its
                            // local count; @UnreadCount is added only for the INSERT below.
                            strSql = " UPDATE Project SET projectName = @ProjectName, intro = @Intro, readPriv = @ReadPriv, writePriv = @WritePriv, createPriv = @CreatePriv, deletePriv = @DeletePriv, managePriv = @ManagePriv, projectNickname = @ProjectNickname WHERE projectId = @ProjectId AND userLocalId = @UserLocalId ";
                            mDbTools.AddParam("@ProjectName", p.ProjectName);
                            mDbTools.AddParam("@Intro", p.Intro);
                            mDbTools.AddParam("@ReadPriv", p.ReadPriv);
                            mDbTools.AddParam("@WritePriv", p.WritePriv);
                            mDbTools.AddParam("@CreatePriv", p.CreatePriv);
                            mDbTools.AddParam("@DeletePriv", p.DeletePriv);
                            mDbTools.AddParam("@ManagePriv", p.ManagePriv);
                            mDbTools.AddParam("@UnreadCount", p.UnreadCount);
                            mDbTools.AddParam("@ProjectNickname", p.Nickname);
                            //更改记录数为0 则 插入
                            if (mDbTools.ExecSQL(strSql,trans,false) == 0)
                            {
                                strSql = " INSERT INTO Project (projectName, intro, userLocalId, readPriv, writePriv, createPriv, deletePriv, managePriv, projectId, unreadCount, projectNickname ) VALUES ( @ProjectName, @Intro, @UserLocalId, @ReadPriv, @WritePriv, @CreatePriv, @DeletePriv, @ManagePriv, @ProjectId, @UnreadCount, @ProjectNickname )  ";
                                // A project not yet on this device is inserted with all rights,
                                // the unread count and the nickname taken from the list entry.
                                mDbTools.ExecSQL(strSql, trans,true);
                            }
                            else
                            {
                                // The UPDATE matched, so the unused INSERT parameters are dropped
                                // before the next project.
                                mDbTools.Clear();
                            }
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    trans.RollBack();
                    throw new TNException("Sync_ProjectList 失败", ex, "TNISyncProjectImp", "Db");
                }
                trans.Commit();
            }
        }
        #endregion

        #region ChangeCatSyncRevision 改变项目类别更新时间
        /// <summary>
        /// 改变项目类别更新时间
        /// </summary>
        /// <param name="projectLocalId">项目本地Id</param>
        /// <param name="catSyncRevision">类别更新时间</param>
        public void ChangeCatSyncRevision(long projectLocalId, long catSyncRevision)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Stores the category revision reached by sync; if no project matches, nothing
                // changes and no error is raised.
                string sql = " UPDATE Project SET catSyncRevision = @CatSyncRevision WHERE projectLocalId = @ProjectLocalId ";
                mDbTools.AddParam("@ProjectLocalId", projectLocalId);
                mDbTools.AddParam("@CatSyncRevision", catSyncRevision);
                mDbTools.ExecSQL(sql,null,true);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("ChangeCatSyncRevision 失败!", ex, "ImplementISyncProject", "Db");
            }
        }
        #endregion

        #region ChangeSyncRevision 改变项目笔记更新时间 用于全部下载
        /// <summary>
        /// 改变项目笔记更新时间 用于全部下载
        /// </summary>
        /// <param name="projectLocalId">项目本地Id</param>
        /// <param name="syncRevision">更新时间</param>
        public void ChangeSyncRevision(long projectLocalId, long syncRevision)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Same pattern for the note revision; a missing project is silently ignored.
                string sql = " UPDATE Project SET syncRevision = @SyncRevision WHERE projectLocalId = @ProjectLocalId ";
                mDbTools.AddParam("@ProjectLocalId", projectLocalId);
                mDbTools.AddParam("@SyncRevision", syncRevision);
                mDbTools.ExecSQL(sql, null,true);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("ChangeSyncRevision 失败!", ex, "ImplementISyncProject", "Db");
            }
        }
        #endregion

        #region GetSyncFlagList 获得用于同步的 项目同步标志 SyncFlag = 0 不同步 = 1 同步 = 2 受邀请项目 需要同步笔记
        /// <summary>
        /// 获得用于同步的 项目同步标志 SyncFlag = 0 不同步 = 1 同步 = 2 受邀请项目 需要同步笔记
        /// </summary>
        /// <param name="userLocalId">用户本地Id</param>
        /// <returns></returns>
        public List<TNDataProject> GetSyncFlagList(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // userLocalId is a long, so formatting it into the text gives a plain number. Only
                // readable projects with a positive projectId are returned.
                string sql = string.Format(" SELECT projectLocalId, projectId, writePriv, catSyncRevision, syncRevision, syncFlag, userLocalId  FROM Project WHERE userLocalId = {0} AND readPriv = 1 AND projectId > 0 ", userLocalId);
                DataTable dt = mDbTools.ExecSQLReturnTable(sql, null, true);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // No rows give null, so callers must check for null before iterating.
                    return null;
                }
                List<TNDataProject> ls = new List<TNDataProject>();
                // EncapSyncFlag uses long.Parse and int.Parse, so an empty or non-numeric column
                // raises FormatException, which is not caught here and reaches the caller
                // unwrapped.
                EncapSyncFlag(dt, ls);//提取算法   
                return ls;
            }
            catch (SQLiteException ex)
            {
                throw new TNException("GetProSyncParamList 失败!", ex, "TNIProjectImp", "Local");
            }
        }
        #endregion

        #region ResetAllSyncFlag 将所有Project SyncFlag设为0
        /// <summary>
        /// 将所有Project SyncFlag设为0
        /// </summary>
        public void ResetAllSyncFlag(long userLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            try
            {
                // Applies only to the given user's projects, not to every row in the table.
                string sql = " UPDATE Project SET syncFlag = 0 WHERE userLocalId = @UserLocalId ";
                mDbTools.AddParam("@UserLocalId", userLocalId);
                mDbTools.ExecSQL(sql, null, true);
            }
            catch (SQLiteException ex)
            {
                throw new TNException("ResetAllSyncFlag Error", ex, "ImplementISyncProject", "Db");
            }
        }
        #endregion

        #region Sync_Cat_NoReadPriv 同步类别中执行命令删除项目 用于删除项目无读权限的情况
        /// <summary>
        /// 同步类别中执行命令删除项目 用于删除项目无读权限的情况
        /// </summary>
        /// <param name="projectLocalId"></param>
        public void Sync_Cat_NoReadPriv(long projectLocalId)
        {
            if (mDbTools == null)
            {
                mDbTools = new TNDbTools();
            }
            // Wrapped in a transaction so that a failing statement rolls back the earlier deletes
            // in the batch.
            using (TNTrans trans = new TNTrans())
            {
                try
                {
                    StringBuilder strSql = new StringBuilder();
                    // Order matters: attachments and comments find their notes through Note, and
                    // notes are found through Category, so each table is cleared before the one
                    // its subquery reads. Unlike FinishSyncProjectListCmd, notes here are chosen
                    // by category rather than by projectLocalId.
                    strSql.Append(" DELETE FROM Attachment WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE projectLocalId = @ProjectLocalId ); ");
                    strSql.Append(" DELETE FROM Comment WHERE noteLocalId IN ( SELECT noteLocalId FROM Note WHERE projectLocalId = @ProjectLocalId ); ");
                    strSql.Append(" DELETE FROM NOTE WHERE catLocalId IN ( SELECT catLocalId FROM Category WHERE projectLocalId = @ProjectLocalId ); ");
                    strSql.Append(" DELETE FROM Category WHERE projectLocalId = @ProjectLocalId; ");
                    strSql.Append(" DELETE FROM Project WHERE projectLocalId = @ProjectLocalId; ");
                    // Added once, this parameter serves all five statements.
                    mDbTools.AddParam("@ProjectLocalId", projectLocalId);
                    mDbTools.ExecSQL(strSql.ToString(), trans, true);
                }
                catch (SQLiteException ex)
                {
                    trans.RollBack();
                    throw new TNException("Sync_Cat_NoReadPriv Error", ex, "TNISyncProjectImp", "Db");
                }
                trans.Commit();
            }
        }
        #endregion

        #region EncapSyncFlag 封装DataTable为SyncFlag列表
        /// <summary>
        /// 封装项目同步标志列表
        /// </summary>
        /// <param name="dt">DataTale</param>
        /// <param name="ls">目标数据集</param>
        private static void EncapSyncFlag(DataTable dt, List<TNDataProject> ls)
        {
            // Appends to the caller's list instead of returning a new one; only the seven selected
            // columns are filled, and other TNDataProject members keep their defaults.
            foreach (DataRow dr in dt.Rows)
            {
                ls.Add(new TNDataProject()
                {
                    ProjectId = long.Parse(dr["projectId"].ToString().Trim()),
                    ProjectLocalId = long.Parse(dr["projectLocalId"].ToString().Trim()),
                    UserLocalId = long.Parse(dr["userLocalId"].ToString().Trim()),
                    CatSyncRevision = long.Parse(dr["catSyncRevision"].ToString().Trim()),
                    SyncRevision = long.Parse(dr["syncRevision"].ToString().Trim()),
                    WritePriv = int.Parse(dr["writePriv"].ToString().Trim()),
                    SyncFlag = int.Parse(dr["syncFlag"].ToString().Trim())
                });
            }
        }
        #endregion

        #region EncapProject DataRow转项目
        /// <summary>
        /// DataRow转项目
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private TNDataProject EncapProject(DataRow dr)
        {
            // Every numeric column goes through TryParse, so an empty or non-numeric value leaves
            // that member at 0 instead of throwing. For example, a projectId of 42 sets ProjectId
            // to 42, while an empty one leaves it 0. These members are fields, since they are
            // passed as out arguments. Text columns become trimmed strings, and a null column
            // gives an empty string.
            TNDataProject project = new TNDataProject();
            project.Intro = dr["intro"].ToString().Trim();
            project.ProjectName = dr["projectName"].ToString().Trim();
            project.Nickname = dr["projectNickname"].ToString().Trim();
            long.TryParse(dr["projectId"].ToString().Trim(), out project.ProjectId);
            long.TryParse(dr["projectLocalId"].ToString().Trim(), out project.ProjectLocalId);
            int.TryParse(dr["unreadCount"].ToString().Trim(), out project.UnreadCount);
            long.TryParse(dr["userLocalId"].ToString().Trim(), out project.UserLocalId);
            long.TryParse(dr["catSyncRevision"].ToString().Trim(), out project.CatSyncRevision);
            long.TryParse(dr["syncRevision"].ToString().Trim(), out project.SyncRevision);
            int.TryParse(dr["readPriv"].ToString().Trim(), out project.ReadPriv);
            int.TryParse(dr["writePriv"].ToString().Trim(), out project.WritePriv);
            int.TryParse(dr["createPriv"].ToString().Trim(), out project.CreatePriv);
            int.TryParse(dr["deletePriv"].ToString().Trim(), out project.DeletePriv);
            int.TryParse(dr["managePriv"].ToString().Trim(), out project.ManagePriv);
            return project;
        }
        #endregion
    }

}
