/*
 * Declares local user-record operations: an existence check, lookups by local id or by username
 * and password, registration and sync completion, password and email setting, and per-user minimum
 * revisions for notes, categories, tags and projects.
 */
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    //用户相关操作接口
    public interface IUser
    {
        /// <summary>
        /// Takes a whole TNDataUser, so which fields decide whether the user exists is left to the
        /// implementation.
        /// </summary>
        bool CheckExist(TNDataUser User);

        void ResetUsernameAndEmail(TNDataUser user);

        /// <summary>
        /// Looks up by local id. The overload below takes a username and password, and the compiler
        /// chooses between them by argument types, one long against two strings.
        /// </summary>
        TNDataUser GetUser(long userLocalId);

        TNDataUser GetUser(string username, string PassWord);

        /// <summary>
        /// Takes no user id, while ResetNewDataPathFlag below takes one, so this signature does not
        /// scope the flag to a single user.
        /// </summary>
        void SetNewDataPathFlag();

        /// <summary>
        /// Clears the flag for one user, identified by local id.
        /// </summary>
        void ResetNewDataPathFlag(long userLocalId);

        #region 更新用户
        /// <summary>
        /// 完成用户注册更新
        /// </summary>
        void Finish_UpdateReg_User(TNDataUser user, TNDataCategory cat);

        /// <summary>
        /// 完成用户注册
        /// </summary>
        void Finish_Reg_User(TNDataUser user, TNDataCategory cat);
        #endregion

        #region 更新用户
        /// <summary>
        /// 完成更新
        /// </summary>
        void Finish_Update_User(TNDataUser user);
        #endregion

        #region 同步用户
        /// <summary>
        /// 完成同步
        /// </summary>
        void Finish_Sync_User(TNDataUser user);
        #endregion

        #region 用户密码
        /// <summary>
        /// 设置密码状态
        /// </summary>
        void Set_Password(string username, string password, bool flag);
        #endregion

        #region 设置邮箱
        /// <summary>
        /// 设置邮箱
        /// </summary>
        void Set_Email(string username, string email);
        #endregion

        #region 最小版本号设置
        /// <summary>
        /// 设置笔记最小版本号
        /// </summary>
        void ChangeMinRevision(long userLocalId, long syncRevision);

        /// <summary>
        /// 设置分类最小版本号
        /// </summary>
        void ChangeCatMinRevision(long userLocalId, long syncRevision);

        /// <summary>
        /// 设置标签最小版本号
        /// </summary>
        void ChangeTagMinRevision(long userLocalId, long syncRevision);

        /// <summary>
        /// 设置群组最小版本号
        /// </summary>
        void ChangeProMinRevision(long userLocalId, long proProjectSyncRevision);
        #endregion
    }
}
