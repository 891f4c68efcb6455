/*
 * Writes the send and receive data of one task's command to the sync log, but only in debug mode
 * or after a sync error, turning each frame into readable text.
 */
namespace ZenvaNia.Sync
{
    using System.Text;
    using ZenvaNia.Common.Entity;
    using ZenvaNia.Common.Tools;

    public partial class TNSyncCenter
    {
        /// <summary>
        /// 记录一次命令的收发数据（receiveData 为 null 表示未收到）；只在调试模式或同步出错时写入同步日志
        /// </summary>
        public void WriteLog(TNTaskInfo task, TNSocketData sendData, TNSocketData receiveData)
        {
            // Both flags are read on each call, so logging starts as soon as IsSyncError is set.
            if (!TNAppParam.Debug && !TNDataSync.S.IsSyncError)
            {
                return;
            }
            new TNUtils().WriteLog(string.Format("[{0}] [{1}] [{2}]\r\n 发送数据：{3}\r\n 接收数据：{4}\r\n", task.CmdType, task.TopCmdType, task.DataType,
                GetLogText(sendData), GetLogText(receiveData)), ELogType.SyncLog);
        }

        /// <summary>
        /// JSON 帧（两个方向上类型都是 1）记录文本，数据块只记录长度
        /// </summary>
        private static string GetLogText(TNSocketData data)
        {
            if (data == null || data.Data == null)
            {
                return "";
            }
            // Only JSON frames are decoded as UTF-8 text; for example, an 8192-byte data block is
            // logged as its type and "[8192 bytes]".
            if (data.Type == (int)TNCmd_SyncReturn.ErrorOrJsonData)
            {
                return Encoding.UTF8.GetString(data.Data);
            }
            return string.Format("[type:{0}] [{1} bytes]", data.Type, data.Data.Length);
        }
    }
}
