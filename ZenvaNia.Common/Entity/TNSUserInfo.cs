namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 分发的用户信息
    /// </summary>
    public class TNSUserInfo
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId;

        /// <summary>
        /// 昵称
        /// </summary>
        public string ShowName;

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name;

        /// <summary>
        /// 用户位置
        /// </summary>
        public string Location;
    }
}
