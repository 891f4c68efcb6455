/*
 * Frames messages for the sync socket and routes received commands to their handlers. EncapNetData
 * takes one frame off the front of a receive buffer. A frame is a 4-byte type, a 4-byte length and
 * that many payload bytes, and the call swaps the caller's stream for one holding only the unread
 * rest. GetSendBuffers writes the same type-and-length layout for type 1, so the two mirror each
 * other. TransactNetDataFactory reads only the command name already held in the shared sync data,
 * then passes the socket and that data to one lazily created TNSyncReceiver.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using ZenvaNia.SyncBase;
using ZenvaNia.Base.Entity;

namespace ZenvaNia.ComplexOperation.ComplexSync
{
    public class TNIDataPackagerImp : IDataPackager
    {
        /// <summary>
        /// Created on the first dispatch and reused afterwards, so all commands handled by one
        /// packager share one receiver.
        /// </summary>
        private TNSyncReceiver receiveMsg;

        /// <summary>
        /// Returns null without consuming anything when fewer than 8 header bytes, or only part of
        /// the payload, have arrived, so the caller can append more data and call again. Because
        /// the stream is passed by ref, a successful call replaces the caller's stream with a new
        /// one.
        /// </summary>
        public TNSocketData EncapNetData(ref MemoryStream ms)
        {
            try
            {
                // Parsing starts from the front whatever position earlier writes left. The new
                // stream built below is left positioned at its end, and this seek is what makes it
                // readable on the next call.
                ms.Seek(0, SeekOrigin.Begin);

                if (ms.Length < 8)
                    return null;

                byte[] buffer = new byte[4];

                ms.Read(buffer, 0, 4);
                // BitConverter uses the machine's byte order, so the header must be written in
                // that same order, as GetSendBuffers does.
                Int32 type = BitConverter.ToInt32(buffer, 0);

                buffer = new byte[4];
                ms.Read(buffer, 0, 4);
                Int32 length = BitConverter.ToInt32(buffer, 0);

                // A negative length can't be a payload size. The exception is caught below and
                // rethrown wrapped in TNException.
                if (length < 0)
                    throw new InvalidDataException("Invalid packet length: " + length);

                // Example: a 15-byte buffer whose header gives length 10 holds only 7 payload
                // bytes, so the frame waits for more data and the stream is rewound.
                if (ms.Length - 8 < length)
                {
                    ms.Seek(0, SeekOrigin.Begin);
                    return null;
                }

                buffer = new byte[length];
                ms.Read(buffer, 0, length);

                // Bytes after this frame belong to the next frame. Example: 20 bytes with length
                // 10 leave 20 - 8 - 10 = 2 bytes, which are copied into a new stream for the next
                // call.
                int lastLength = (int)ms.Length - 8 - length;
                if (lastLength > 0)
                {
                    byte[] newBuffer = new byte[lastLength + 1];
                    int lastsUsedSize = ms.Read(newBuffer, 0, lastLength);
                    ms = new MemoryStream();
                    // Only the count actually read is written, not the full size of newBuffer.
                    ms.Write(newBuffer, 0, lastsUsedSize);
                }
                else
                {
                    ms = new MemoryStream();
                }
                
                TNSocketData data = new TNSocketData(type, buffer);

                return data;
            }
            catch (Exception e)
            {
                // Any failure, including the negative-length check, reaches the caller as
                // TNException with the original exception inside it.
                throw new TNException(" ", e, "ImplementISyncCommon", "Client");
            }
        }

        /// <summary>
        /// Matching on CurrentSyncCommand is exact and case-sensitive. A name not listed falls to
        /// default and is ignored without error or reply.
        /// </summary>
        public void TransactNetDataFactory(TNSocketClient socketClient,TNSyncShareData shareParam)
        {
            if (receiveMsg == null)
                receiveMsg = new TNSyncReceiver();

            switch (shareParam.CurrentSyncCommand)
            {
                case "APP_REG": 
                receiveMsg.ReceiveApp_RegMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "REG": 
                receiveMsg.ReceiveRegMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "LOGIN": 
                receiveMsg.ReceiveLoginMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "OTHER_LOGIN": 
                receiveMsg.ReceiveOther_LoginMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "LOGOUT": 
                receiveMsg.ReceiveLogoutMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "CHECK_USERNAME": 
                receiveMsg.ReceiveCheckUsername(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "CHECK_EMAIL": 
                receiveMsg.ReceiveCheckEmail(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "CHANGE_PWD": 
                receiveMsg.ReceiveChangePassword(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "CHANGE_EMAIL": 
                receiveMsg.ReceiveChangeEmail(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "FORGET_PWD": 
                receiveMsg.ReceiveForgetPwd(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "ADD_TAG": 
                receiveMsg.ReceiveADD_TAGMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "ADD_CAT": 
                receiveMsg.ReceiveADD_CATMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "ADD_NOTE": 
                receiveMsg.ReceiveADD_NOTEMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "UPDATE_TAG": 
                receiveMsg.ReceiveUpdate_TagMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "UPDATE_CAT": 
                receiveMsg.ReceiveUpdate_CatMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "UPDATE_USER": 
                receiveMsg.ReceiveUpdate_UserMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "UPDATE_NOTE_PREPARE": 
                receiveMsg.ReceiveUpdate_Note_PrepareMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "UPDATE_NOTE": 
                receiveMsg.ReceiveUpdate_NoteMsg(socketClient, (TNSyncShareData)shareParam); 
                return;

                case "UPDATE_NOTE_TAG": 
                receiveMsg.ReceiveUpdate_Note_TagMsg(socketClient, (TNSyncShareData)shareParam); 
                return;

                case "UPDATE_NOTE_ATT": 
                receiveMsg.ReceiveUpdate_Note_AttMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "SYNC_CAT": 
                receiveMsg.ReceiveSync_CatMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "SYNC_USER": 
                receiveMsg.ReceiveSync_UserMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "SYNC_TAG": 
                receiveMsg.ReceiveSync_TagMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "SYNC_NOTE": 
                receiveMsg.ReceiveSync_NoteMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "SYNC_NOTE_BY_ID": 
                receiveMsg.ReceiveSync_Note_By_IDMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "UPLOAD_ATT": 
                receiveMsg.ReceiveUpload_AttMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "UPLOAD_ATT_FILE": 
                receiveMsg.ReceiveUpload_Att_FileMsg(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                case "SYNC_ATT_DATA_BY_ID": 
                receiveMsg.ReceiveSync_Att_Data_By_Id(socketClient, (TNSyncShareData)shareParam); 
                return;
                
                default: 
                return;

            }
        }

        /// <summary>
        /// Builds the outgoing bytes. Type 1 gets the type, length and payload layout that
        /// EncapNetData parses. Type 2 gets the type followed by the raw payload with no length.
        /// Any other type yields only the 4 type bytes.
        /// </summary>
        public byte[] GetSendBuffers(TNSocketData data)
        {
            if (null==data) throw new TNSocketExecption("发送的数据不许为!",null);
            using(MemoryStream ms=new MemoryStream())
            {
                byte[] type = BitConverter.GetBytes(data.Type);
                ms.Write(type, 0, type.GetLength(0));

                if (data.Type == 1)
                {
                    byte[] length = BitConverter.GetBytes(data.Data.GetLength(0));
                    ms.Write(length, 0, length.GetLength(0));
                    ms.Write(data.Data, 0, data.Data.GetLength(0));
                }
                else if(data.Type==2)
                {
                    ms.Write(data.Data, 0, data.Data.Length);
                }

                return ms.ToArray();

            }
        }  
    }
}
