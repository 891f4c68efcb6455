/*
 * Outcome of a version check; None, the default value 0, means no error.
 */
namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 检查新版本失败的原因
    /// </summary>
    public enum ECheckRevisionErrorType
    {
        None,
        NetworkError,
        ProtocolError
    }
}
