/*
 * Frames sync traffic for the socket layer and hands decoded replies to a receiver. GetSendBuffers
 * writes an outgoing TNSocketData as a 4-byte type, then, for package frames, a 4-byte length and
 * the payload. EncapNetData reads that same layout back out of an accumulating receive buffer, one
 * frame per call, and leaves any trailing bytes in a fresh stream for the next call.
 * TransactNetDataFactory and SendSyncNoteByIdData both require a TNAction and share one lazily
 * created TNSyncReceiver. The factory picks the receiver's handler from the command type of the
 * action's task.
 */
using System;
using ZenvaNia.Common.Entity;
using ZenvaNia.SyncBase;
using System.IO;
using ZenvaNia.Common.Framework;
using System.Windows.Forms;

namespace ZenvaNia.Sync
{
    public class TNIDataPackagerImp : IDataPackager
    {
        #region IDataPackager 成员
        /// <summary>
        /// Created on first use by TransactNetDataFactory or SendSyncNoteByIdData, then reused by
        /// every later call on this instance.
        /// </summary>
        private TNSyncReceiver mReceive;
        /// <summary>
        /// Takes the receive buffer by ref because, on success, it replaces the caller's stream
        /// with one holding only the unconsumed bytes; a null result means no complete frame is
        /// available yet.
        /// </summary>
        public TNSocketData EncapNetData(ref MemoryStream ms)
        {
            try
            {
                // Parsing always starts at offset 0, so the buffer must begin at a frame boundary
                // whatever its current position.
                ms.Seek(0, SeekOrigin.Begin);
                // Fewer than 8 bytes cannot hold the type and length header, so the caller gets
                // null and must wait for more data.
                if (ms.Length < 8)
                {
                    return null;
                }
                Byte[] buffer = new byte[4];
                ms.Read(buffer, 0, 4);//定位头type
                int type = System.BitConverter.ToInt32(buffer, 0);
                buffer = new byte[4];
                ms.Read(buffer, 0, 4);//定位头len
                int len = System.BitConverter.ToInt32(buffer, 0);
                // This exception is caught below and rethrown wrapped in a TNException.
                if (len < 0)
                {
                    throw new InvalidDataException(" package length is negative ");
                }
                // The header is present but the payload is incomplete, so the position is reset to
                // 0 and the stream is left intact; the frame is parsed again from the start once
                // more bytes arrive.
                if (ms.Length - 8 < len)
                {
                    ms.Seek(0, SeekOrigin.Begin);
                    return null;
                }
                buffer = new byte[len];
                ms.Read(buffer, 0, len);
                // These are the bytes past this frame: a 30-byte buffer with len 12 leaves 30 - 8
                // - 12 = 10 bytes that belong to the next frame.
                int leftLen = (int)ms.Length - 8 - len;
                if (leftLen > 0)
                {
                    byte[] trimNet = new byte[leftLen + 1];
                    int trimLen = ms.Read(trimNet, 0, leftLen);
                    // Reassigning the ref parameter hands the caller a new stream holding just the
                    // trailing bytes, with its position at their end.
                    ms = new MemoryStream();
                    ms.Write(trimNet, 0, trimLen);
                }
                else
                {
                    // Exactly one frame filled the buffer, so the caller gets an empty stream.
                    ms = new MemoryStream();
                }
                return new TNSocketData(type, buffer);

            }
            catch (Exception e)
            {
                // Every failure, including a negative length, reaches the caller as a TNException
                // that carries the inner exception.
                throw new TNException(" EncapNetData Error ", e, "TNIDataPackagerImp", "Db");
            }

        }
        /// <summary>
        /// obj must be the TNAction behind the request: Inputs[0] is its TNTaskInfo and Inputs[1]
        /// is the TNSocketData that was sent. Both are logged with the reply, and the task's
        /// CmdType picks the handler.
        /// </summary>
        public void TransactNetDataFactory(TNSocketData receiveData, object obj)
        {
            if (mReceive == null)
            {
                mReceive = new TNSyncReceiver();
            }
            TNAction tnAction = obj as TNAction;
            if (tnAction == null)
            {

                throw new NullReferenceException(" action is null ");

            }
            // Any other input count is rejected before the casts, so the two indexes below are
            // always in range.
            if (tnAction.Inputs.Count != 2)
            {

                throw new ArgumentException(" action'count is not 2 ");
            }
            TNTaskInfo task = tnAction.Inputs[0] as TNTaskInfo;
            if (task == null)
            {

                throw new NullReferenceException(" task is null ");

            }
            TNSocketData sendData = tnAction.Inputs[1] as TNSocketData;
            if (sendData == null)
            {

                throw new NullReferenceException(" sendData is null ");

            }
            // Each exchange is logged once before dispatch, whatever its command type.
            TNSyncCenter.S.WriteLog(task, sendData, receiveData);
            switch (task.CmdType)
            {
                case ECmdType.App_Un_Bingding:
                    mReceive.ReceiveUn_Binding(receiveData, tnAction);
                    break;
                case ECmdType.App_Get_Binding_List:
                    mReceive.ReceiveGet_Binding_List(receiveData, tnAction);
                    break;
                case ECmdType.App_Upload_Att_Netdisk:
                    mReceive.ReceiveUpload_Att_Netdisk(receiveData, tnAction);
                    break;
                case ECmdType.App_Update_Token:
                    mReceive.ReceiveUpdate_Token(receiveData, tnAction);
                    break;
                case ECmdType.App_Other_Login:
                    mReceive.ReceiveOther_LoginMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Add_Comment:
                    mReceive.ReceiveAdd_CommentMsg(receiveData, tnAction);
                    break;

                case ECmdType.Add_Cat:
                    mReceive.ReceiveADD_CATMsg(receiveData, tnAction);
                    break;
                case ECmdType.Add_Note:
                    mReceive.ReceiveADD_NOTEMsg(receiveData, tnAction);
                    break;
                case ECmdType.Add_Tag:
                    mReceive.ReceiveADD_TAGMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Reg:
                    mReceive.ReceiveApp_RegMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Change_Email:
                    mReceive.ReceiveChangeEmail(receiveData, tnAction);
                    break;
                case ECmdType.App_Change_Password:
                    mReceive.ReceiveChangePassword(receiveData, tnAction);
                    break;
                case ECmdType.App_Check_Email:
                    mReceive.ReceiveCheckEmail(receiveData, tnAction);
                    break;
                case ECmdType.App_Forget_Pwd:
                    mReceive.ReceiveForgetPwd(receiveData, tnAction);
                    break;
                case ECmdType.App_Get_Unread_List:
                    mReceive.ReceiveGet_Unread_ListMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Login:
                    mReceive.ReceiveLoginMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Logout:
                    mReceive.ReceiveLogoutMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Reg_Rand:
                    mReceive.ReceiveRegMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Set_Note_Readed:
                    mReceive.ReceiveSet_Note_ReadedMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Share_Email:
                    mReceive.ReceiveShareEmail(receiveData, tnAction);
                    break;
                case ECmdType.App_Sync_Att_Data_By_ID:
                    mReceive.ReceiveSync_Att_Data_By_Id(receiveData, tnAction);
                    break;
                case ECmdType.App_Sync_Cat:
                    mReceive.ReceiveSync_CatMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Sync_Comment:
                    mReceive.ReceiveSync_CommentMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Sync_Note:
                    mReceive.ReceiveSync_NoteMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Sync_Note_By_ID:
                    mReceive.ReceiveSync_Note_By_IDMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Sync_Project:
                    mReceive.ReceiveSync_ProjectMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Sync_Tag:
                    mReceive.ReceiveSync_TagMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Sync_User:
                    mReceive.ReceiveSync_UserMsg(receiveData, tnAction);
                    break;
                case ECmdType.Update_Cat:
                    mReceive.ReceiveUpdate_CatMsg(receiveData, tnAction);
                    break;
                case ECmdType.Update_Note:
                    mReceive.ReceiveUpdate_NoteMsg(receiveData, tnAction);
                    break;
                case ECmdType.Update_Note_Att:
                    mReceive.ReceiveUpdate_Note_AttMsg(receiveData, tnAction);
                    break;
                case ECmdType.Update_Note_Prepare:
                    mReceive.ReceiveUpdate_Note_PrepareMsg(receiveData, tnAction);
                    break;
                case ECmdType.Update_Note_Tag:
                    mReceive.ReceiveUpdate_Note_TagMsg(receiveData, tnAction);
                    break;
                // Encrypt updates go to the same handler as plain note updates.
                case ECmdType.Udpate_Note_Encrypt:
                    mReceive.ReceiveUpdate_NoteMsg(receiveData, tnAction);
                    break;
                case ECmdType.Update_Tag:
                    mReceive.ReceiveUpdate_TagMsg(receiveData, tnAction);
                    break;
                case ECmdType.Update_User:
                    mReceive.ReceiveUpdate_UserMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Upload_Att:
                    mReceive.ReceiveUpload_AttMsg(receiveData, tnAction);
                    break;
                case ECmdType.App_Upload_Att_File:
                    mReceive.ReceiveUpload_Att_FileMsg(receiveData, tnAction);
                    break;

                case ECmdType.App_Get_Project:
                    mReceive.ReceiveGetProject(receiveData, tnAction);
                    break;
                case ECmdType.App_Join_Project:
                    mReceive.ReceiveJoinProject(receiveData, tnAction);
                    break;
                // These command types, like any type not listed in the switch, are accepted
                // without passing the reply to the receiver.
                case ECmdType.App_Set_Pin:
                    break;

                case ECmdType.Http_Get_Push_Info:
                    break;
                case ECmdType.Http_Set_Remind_Time:
                    break;

            }
            // When the shared sync error flag is set after dispatch, the exchange is logged a
            // second time.
            if (TNDataSync.S.IsSyncError)
            {
                TNSyncCenter.S.WriteLog(task, sendData, receiveData);
            }




        }
        /// <summary>
        /// Produces the wire bytes for one outgoing frame; only package frames get the length
        /// prefix that EncapNetData expects when reading.
        /// </summary>
        public Byte[] GetSendBuffers(TNSocketData data)
        {
            if (data == null)
            {
                throw new TNSocketExecption("the date is null!", null);
            }
            using (MemoryStream ms = new MemoryStream())
            {
                // BitConverter uses the machine's byte order, which is the same order EncapNetData
                // reads with.
                Byte[] buffer = BitConverter.GetBytes(data.Type);
                ms.Write(buffer, 0, buffer.GetLength(0));
                // For example, a package frame with a 5-byte payload becomes 4 + 4 + 5 = 13 bytes.
                if (data.Type == (int)ECmdFlag.PACKAGE_HEAD)
                {
                    buffer = BitConverter.GetBytes(data.Data.GetLength(0));
                    ms.Write(buffer, 0, buffer.GetLength(0));
                    ms.Write(data.Data, 0, data.Data.GetLength(0));
                }
                else if (data.Type == (int)ECmdFlag.OPTION_HEAD || data.Type == (int)ECmdFlag.ERROR_HEAD)
                {
                    // Option and error frames put their payload directly after the type, with no
                    // length field.
                    ms.Write(data.Data, 0, data.Data.Length);
                }
                // For any other type the result is just the 4-byte type, and data.Data is not
                // written.
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Checks that obj is a TNAction, then passes a note-sync result and its task straight to
        /// the shared receiver; unlike TransactNetDataFactory, it does not check the action's input
        /// count.
        /// </summary>
        public void SendSyncNoteByIdData(TNDataReceiveSyncNote syncNote, Object obj, TNTaskInfo task)
        {
            TNAction tnAction = obj as TNAction;
            if (tnAction == null)
            {

                throw new NullReferenceException(" action is null ");

            }
            if (mReceive == null)
            {
                mReceive = new TNSyncReceiver();
            }
            mReceive.SendSyncNoteByIdData(syncNote, tnAction, task);
        }

        #endregion
    }
}
