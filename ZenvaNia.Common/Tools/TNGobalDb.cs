/*
 * Holds the shared database path and password as empty strings; the two other classes expose these
 * same constants under their own names.
 */
namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 所有表都在同一个库文件中：空串即 TNDbTools/TNTrans 的默认值（TNAppParam.DbFile 与默认密码），
    /// 因此各处的连接与共享的事务都指向同一个文件
    /// </summary>
    public static class TNGobalDb
    {
        public const string DbPath = "";
        public const string DbPassword = "";
    }

    public static class ETNDbFileName
    {
        public const string C_N_DB_MASTERDBNAME = TNGobalDb.DbPath;
    }

    public static class ETNDbFilePassword
    {
        public const string C_N_DB_MASTERDBPASS = TNGobalDb.DbPassword;
    }
}
