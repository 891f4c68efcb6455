/*
 * Tells the reader which kind of frame the server sent back.
 */
namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 服务器返回帧的类型：JSON（含错误信息）或附件数据块
    /// </summary>
    public enum TNCmd_SyncReturn
    {
        ErrorOrJsonData = 1,
        BinaryDataBlock = 2
    }
}
