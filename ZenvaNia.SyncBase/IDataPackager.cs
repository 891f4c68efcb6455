/*
 * The contract TNSocketClient uses to frame outgoing data, cut complete frames from its receive
 * buffer and dispatch them.
 */
using System.IO;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.SyncBase
{
    /// <summary>
    /// 数据打包接口：组帧、拆帧并把收到的数据交给接收处理
    /// </summary>
    public interface IDataPackager
    {
        TNSocketData EncapNetData(ref MemoryStream ms);
        void TransactNetDataFactory(TNSocketData receiveData, object obj);
        byte[] GetSendBuffers(TNSocketData data);
        void SendSyncNoteByIdData(TNDataReceiveSyncNote syncNote, object obj, TNTaskInfo task);
    }
}
