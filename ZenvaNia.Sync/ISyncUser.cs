using ZenvaNia.Common.Entity;

namespace ZenvaNia.Sync
{
    /// <summary>
    /// Local bookkeeping for user records around registration, update and sync.
    /// </summary>
    public interface ISyncUser
    {
        void FinishRegUser(TNDataUser user);

        void AddUser(TNDataUser user, TNDataCategory cat);

        void FinishUpdate_User(TNDataUser user);

        /**
         * 完成添加更新用户数据后 更新相关参数
         */
        void FinishSync_User(TNDataUser user);

        /**
         * 设置password
         * @param username
         * @param password
         * @return
         * @throws TNException
         */
        void SetPassword(string username, string password);

        void SetEmail(string username, string email);

        /**
         * 调整MIN_REVISION_KEY
         * @param user
         * @return
         * @throws TNException
         */
        void ChangeMinRevision(long userLocalId, long syncRevision);
    }
}
