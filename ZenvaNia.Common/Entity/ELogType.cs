/*
 * Log type tags with fixed numbers. The upper-case aliases equal their mixed-case twins, so once a
 * value is stored, Error and ERROR can't be told apart.
 */
namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 日志类型，写在日志行首；大写名与首字母大写名为同一类型
    /// </summary>
    public enum ELogType
    {
        Log = 0,
        Info = 1,
        INFO = Info,
        Debug = 2,
        DEBUG = Debug,
        Error = 3,
        ERROR = Error,
        Exception = 4,
        EXCEPTION = Exception,
        Warring = 5,
        Other = 6,
        LOGIN = 7,
        TAG = 8,
        CRATER = 9,
        UNKNOWN = 10,
        UNKNOWNERROR = 11,
        BugReport = 12,
        ExportLogInfo = 13,
        Parameter = 14,
        SyncLog = 15,
        TxtLog = 16
    }
}
