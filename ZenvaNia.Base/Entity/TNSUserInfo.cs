namespace ZenvaNia.Base.Entity
{
    /// <summary>
    /// Plain data fields with no checks. UserId is 0 until set.
    /// </summary>
    public class TNSUserInfo
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId;

        /// <summary>
        /// 用户昵称
        /// </summary>
        public string ShowName;

        /// <summary>
        /// 用户登录名
        /// </summary>
        public string Name;

        /// <summary>
        /// 用户地址
        /// </summary>
        public string Location;
    }
}
