/*
 * Builds the request that asks the server for the next block of one attachment, resuming right
 * after the bytes already saved locally.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 按ID下载附件数据命令：从 OFFSET（本地已下载的字节数）处取下一块
    /// </summary>
    public class TNCmd_SYNC_ATT_DATA_BY_ID
    {
        public string CMD;
        public Int64 ATT_ID;
        public Int64 OFFSET;

        public TNCmd_SYNC_ATT_DATA_BY_ID(TNDataAttachment att)
        {
            CMD = "SYNC_ATT_DATA_BY_ID";
            ATT_ID = att.AttId;
            // A fresh attachment with DownloadSize 0 asks from the start; one with 4096 bytes
            // saved asks from byte 4096.
            OFFSET = att.DownloadSize;
        }
    }
}
