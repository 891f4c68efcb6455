/*
 * Builds the client side of each sync command and sends it over a TNSocketClient, with
 * CheckAttachment as the one local-only step that merges changed temporary attachment files back
 * into their notes. A sender records the command name and the ids of the item in flight in the
 * shared TNSyncShareData, turns a command object into bytes, and passes it through
 * SendJsonMsgTransfer or SendFileMsgTransfer into SendNetDataMsgTransfer, which sends and then
 * calls ReceiveSSL with the same shared object. Loops over pending tags, categories, notes and
 * attachments stop once IsError is set. Most senders then advance CurrentSyncPhase by one, but
 * some skip several phases, step back, or leave it unchanged. The local sync factory is created on
 * first use and kept for later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvaNia.Sync;
using ZenvaNia.Db;
using ZenvaNia.SyncBase;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace ZenvaNia.ComplexOperation.ComplexSync
{
    /// <summary>
    /// Its only field is the sync factory; every other value a sender needs arrives in the
    /// TNSyncShareData passed to it.
    /// </summary>
    public class TNSyncSender
    {
        /// <summary>
        /// Whichever method first needs this factory creates it, and later calls reuse it.
        /// SendFileMsgTransfer reads it without creating it, so it depends on an earlier sender
        /// call on this instance.
        /// </summary>
        private TNSyncFactory mSyncFactory;

        #region 发送基本命令

        /// <summary>
        /// 用户名检查
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        /// <param name="strUsername"></param>
        public void SendCheckUsername(TNSocketClient socketClient, TNSyncShareData shareParam, string strUsername)
        {
            // The command name is set before the send, so it is already in shareParam when
            // ReceiveSSL is handed that object.
            shareParam.CurrentSyncCommand = "CHECK_USERNAME";
            SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_CHECK_USERNAME(strUsername));
            // The phase advances even if serialization gave no buffer or the socket failed,
            // because SendJsonMsgTransfer returns nothing and failures are only recorded in
            // shareParam.
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 邮箱检查
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        /// <param name="strEmail"></param>
        public void SendCheckEmail(TNSocketClient socketClient, TNSyncShareData shareParam, string strEmail)
        {
            // Same pattern as SendCheckUsername: set the name, send, then advance one phase.
            shareParam.CurrentSyncCommand = "CHECK_EMAIL";
            SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_CHECK_EMAIL(strEmail));
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 修改登陆密码
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        /// <param name="user"></param>
        public void SendChangePassword(TNSocketClient socketClient, TNSyncShareData shareParam, TNDataUser user)
        {
            shareParam.CurrentSyncCommand = "CHANGE_PWD";
            TNCmd_CHANGE_PWD change_pwd = new TNCmd_CHANGE_PWD(user);
            // Unlike the check commands, the command object is also kept in PhaseTempData, where
            // it stays after the send returns.
            shareParam.PhaseTempData = change_pwd;
            SendJsonMsgTransfer(socketClient, shareParam, change_pwd);
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 修改邮箱
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        /// <param name="user"></param>
        public void SendChangeEmail(TNSocketClient socketClient, TNSyncShareData shareParam, TNDataUser user)
        {
            shareParam.CurrentSyncCommand = "CHANGE_EMAIL";
            TNCmd_CHANGE_EMAIL change_email = new TNCmd_CHANGE_EMAIL(user);
            // The email change follows the password change: the command is kept in PhaseTempData,
            // sent, and the phase moves on by one.
            shareParam.PhaseTempData = change_email;
            SendJsonMsgTransfer(socketClient, shareParam, change_email);
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 忘记密码
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        /// <param name="strUsername"></param>
        public void SendForgetPwd(TNSocketClient socketClient, TNSyncShareData shareParam, string strUsername)
        {
            // Only the user name travels with this command; nothing is stored in PhaseTempData.
            shareParam.CurrentSyncCommand = "FORGET_PWD";
            SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_FORGET_PWD(strUsername));
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 检查没有关联笔记的附件
        /// </summary>
        /// <param name="shareParam"></param>
        public void CheckAttachment(TNSyncShareData shareParam, ZenvaNia.Common.Tools.Action<TNDataNote, string, string> refreshNote)
        {
            // The phase is advanced first, so every early return below still moves the sync on.
            shareParam.CurrentSyncCommand = "CheckAttachment";
            shareParam.CurrentSyncPhase++;
            // With no temporary attachment folder there is nothing to merge.
            if (!System.IO.Directory.Exists(TNAppParam.TempAttPath))
            {
                return;
            }
            string[] files = null;
            // A listing failure is only written to the console; files stays null and the method
            // returns below.
            try
            {
                files = System.IO.Directory.GetFiles(TNAppParam.TempAttPath);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            if (files == null || files.Length == 0)
            {
                return;
            }

            // Reset for each file below; 0 means the file name did not yield an id.
            long attLocalId = 0;

            int iND = 0;
            int iD = 0;
            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            // A plain factory, separate from mSyncFactory, is used to delete the old attachment
            // record once the file has been merged.
            TNFactory localfactory = new TNFactory();

            // Loads the attachment's owning note together with the user's tag and category lists.
            TNIDownLoadImp iDownLoad = new TNIDownLoadImp();
            foreach (string f in files)
            {
                #region  检查本地缓存的无效附件

                #region 提取附件的localid

                // The id is the text between the last backslash and the last dot. For tmp\123.jpg,
                // iND is the backslash position, iD is the dot position, and the substring is 123.
                iND = f.LastIndexOf('\\');
                iD = f.LastIndexOf('.');
                attLocalId = 0;
                // A name without a dot, or with its last dot before the last backslash, keeps id
                // 0. TryParse also gives 0 for text such as abc.
                if (iND > -1 && iD > -1 && iD > iND)
                {
                    long.TryParse(f.Substring(iND + 1, iD - iND - 1), out attLocalId);
                }
                #endregion

                #region 无效的附件ID

                // Files that cannot be tied to an attachment id are deleted and skipped.
                if (attLocalId == 0)
                {
                    try
                    {
                        System.IO.File.Delete(f);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                    continue;
                }
                #endregion

                #region 无效的附件内容

                // The file's MD5 is checked twice: against a fixed digest constant here, and
                // against the stored attachment digest further down.
                string strAttContentMD5 = TNDataConverter.GetFileMD5String(f);

                // A file whose digest equals this constant is discarded without a database lookup.
                if (strAttContentMD5 == "D41D8CD98F00B204E9800998ECF8427E")
                {
                    try
                    {
                        System.IO.File.Delete(f);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                    continue;
                }
                #endregion

                #endregion

                #region 提取附件的local数据
                TNDataAttachment att = null;
                try
                {
                    // A lookup failure skips the file but leaves it on disk, so a later run
                    // examines it again.
                    att = mSyncFactory.GetISyncAttachment().GetAttachmentByAttLocalId(attLocalId);
                }
                catch (TNException ex)
                {
                    System.Console.WriteLine(ex.Message);
                    continue;
                }
                // With no attachment record for this id, the file belongs to nothing and is
                // deleted.
                if (att == null)
                {
                    try
                    {
                        System.IO.File.Delete(f);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                    continue;
                }
                // If the digest matches the stored attachment, the temp file holds nothing new and
                // is dropped.
                if (att.Digest == strAttContentMD5)
                {
                    try
                    {
                        System.IO.File.Delete(f);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                    continue;
                }
                #endregion

                #region 提取附件的关联笔记

                TNDataNote noteCurrent = null;

                // The note query takes a list, so the single owning note id is wrapped in one.
                List<long> noteLocalIdList = new List<long>();
                noteLocalIdList.Add(att.NoteLocalId);

                try
                {
                    List<TNDataNote> localnoteList = new List<TNDataNote>();
                    localnoteList = iDownLoad.DownLoadNoteListByNoteLocalIdList(
                          noteLocalIdList,
                          shareParam.UserCurrent.UserTagList,
                          shareParam.UserCurrent.UserCatList,
                          new TNPageInfo());
                    // If the owning note no longer exists, the file is deleted. A TNException from
                    // the query instead leaves the file in place.
                    if (localnoteList == null || localnoteList.Count == 0)
                    {
                        try
                        {
                            System.IO.File.Delete(f);
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }
                        continue;
                    }
                    noteCurrent = localnoteList[0];
                }
                catch (TNException ex)
                {
                    System.Console.WriteLine(ex.Message);
                    continue;
                }
                #endregion

                // A new helper is created for each file that reaches the merge.
                TNComplexUtils utils = new TNComplexUtils();

                #region 合并

                // Creates a new attachment on the owning note from the changed file, keeping the
                // old attachment's name. A null result skips the file and leaves it on disk.
                TNDataAttachment attNew = utils.AddAttachment(f, noteCurrent, false, att.AttName);

                #endregion

                #region 保存合并后的数据
                if (attNew == (TNDataAttachment)null)
                {
                    continue;
                }
                try
                {
                    // Every occurrence of the old digest in the note body is replaced with the new
                    // one. The body digest is then recomputed from the edited text, and the note
                    // is flagged Add, stamped and saved.
                    noteCurrent.Content = noteCurrent.Content.Replace(att.Digest, attNew.Digest);
                    noteCurrent.ContentDigest = TNDataConverter.GetMD5String(noteCurrent.Content);
                    noteCurrent.State = ESyncState.Add;
                    noteCurrent.LastUpdate = System.DateTime.Now;
                    (new TNFactory()).GetINote().UpdateNote(noteCurrent);

                    // The in-memory note gets the new attachment, and the optional callback
                    // receives the note with the old and new digests.
                    noteCurrent.NoteAttList.Add(attNew);
                    if (refreshNote != (ZenvaNia.Common.Tools.Action<TNDataNote, string, string>)null)
                    {
                        refreshNote.Invoke(noteCurrent, att.Digest, attNew.Digest);
                    }

                    // The old record and the temp file are removed last, so a failure earlier in
                    // this block leaves both for a later pass.
                    localfactory.GetIAttachment().DelAttachment(att);
                    System.IO.File.Delete(f);
                }
                catch (TNException ex)
                {
                    // Any failure in saving skips to the next file; files already merged stay
                    // merged.
                    System.Console.WriteLine(ex.Message);
                    continue;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    continue;
                }
                #endregion
            }
        }

        /// <summary>
        /// 注册新用户
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendRegMsg(TNSocketClient socketClient, TNSyncShareData shareParam, TNDataUser user,string defaultCatName)
        {
            // The REG command is built from the user and the default category name, and kept in
            // PhaseTempData like the password and email changes.
            shareParam.CurrentSyncCommand = "REG";

            TNCmd_REG reg = new TNCmd_REG(user, defaultCatName);
            shareParam.PhaseTempData = reg;
            SendJsonMsgTransfer(socketClient, shareParam, reg);
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 发送注册码
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendApp_RegMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "APP_REG";
            SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_APP_REG());
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 发送登陆信息
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendLoginMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            // The login data comes from the current user in shareParam, not from a parameter.
            shareParam.CurrentSyncCommand = "LOGIN";
            TNCmd_LOGIN login = new TNCmd_LOGIN(shareParam.UserCurrent);
            SendJsonMsgTransfer(socketClient, shareParam, login);
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 新登陆有效通知
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendOther_LoginMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            // Sends the same login payload as SendLoginMsg, but under the OTHER_LOGIN command
            // name.
            TNCmd_LOGIN login = new TNCmd_LOGIN(shareParam.UserCurrent);
            shareParam.CurrentSyncCommand = "OTHER_LOGIN";
            SendJsonMsgTransfer(socketClient, shareParam, login);
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        ///  发送注销信息
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendLogoutMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            // The logout command carries no data; the phase advances whatever the outcome.
            shareParam.CurrentSyncCommand = "LOGOUT";
            SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_LOGOUT());
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 发送新标签
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendAdd_TagMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            // Only tags with no server id (TagId -1) and in Add state are sent, one command per
            // tag. Each tag's local id goes into CurrentSyncLocalId before its send.
            shareParam.CurrentSyncCommand = "ADD_TAG";
            TNCmd_ADD_TAG add_tag = null;
            TNDataTag data = null;
            for (int i = 0; i < shareParam.UserCurrent.UserTagList.Count; i++)
            {
                data = shareParam.UserCurrent.UserTagList[i];
                if (data.TagId == -1 && data.State == ESyncState.Add)
                {
                    add_tag = new TNCmd_ADD_TAG(data);
                    shareParam.CurrentSyncLocalId = data.TagLocalId;
                    shareParam.CurrentSyncCommand = "ADD_TAG";
                    SendJsonMsgTransfer(socketClient, shareParam, add_tag);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                    // After a send the index steps back two and is clamped at 0, so with the loop
                    // increment the scan resumes one slot earlier. A send at i=3 continues at 2,
                    // and a send at i=0 or i=1 continues at 1. A tag that still has TagId -1 and
                    // Add state when reached again is sent again.
                    i = i - 2;
                    if (i < 0)
                    {
                        i = 0;
                    }
                }
            }
            // This line is reached when the scan ends or on the first error, and the phase
            // advances in both cases.
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 发送新文件夹
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendAdd_CatMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            // Categories go through the same scan as tags: only CatId -1 in Add state, one command
            // each.
            shareParam.CurrentSyncCommand = "ADD_CAT";
            TNCmd_ADD_CAT add_cat = null;
            TNDataCategory data = null;
            for (int i = 0; i < shareParam.UserCurrent.UserCatList.Count; i++)
            {
                data = shareParam.UserCurrent.UserCatList[i];
                if (data.CatId == -1 && data.State == ESyncState.Add)
                {
                    add_cat = new TNCmd_ADD_CAT(data);
                    shareParam.CurrentSyncLocalId = data.CatLocalId;
                    shareParam.CurrentSyncCommand = "ADD_CAT";
                    SendJsonMsgTransfer(socketClient, shareParam, add_cat);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                    // Same step-back as in SendAdd_TagMsg: a send at i=3 resumes at 2, a send at
                    // i=0 resumes at 1.
                    i = i - 2;
                    if (i < 0)
                    {
                        i = 0;
                    }
                }
            }
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 发送已经新建的笔记
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendAdd_NoteMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "ADD_NOTE";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            try
            {
                // The pending data maps each note local id to a dictionary that must hold the keys
                // noteId and num. A missing key throws KeyNotFoundException, which the TNException
                // handler below does not catch.
                Dictionary<long, Dictionary<string, long>> data = mSyncFactory.GetISyncNote().GetAddNoteData(shareParam.UserCurrent.UserLocalId);
                if (data == null || data.Count == 0)
                {
                    shareParam.CurrentSyncPhase++;
                    return;
                }
                TNCmd_ADD_NOTE add_note = null;
                foreach (long noteLocalId in data.Keys)
                {
                    shareParam.CurrentSyncLocalId = noteLocalId;
                    // num is narrowed from long to int for the command.
                    add_note = new TNCmd_ADD_NOTE(data[noteLocalId]["noteId"],
                        (int)data[noteLocalId]["num"]);
                    shareParam.CurrentSyncCommand = "ADD_NOTE";
                    SendJsonMsgTransfer(socketClient, shareParam, add_note);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                }
                // The phase advances after the loop, even when the loop broke on an error.
                shareParam.CurrentSyncPhase++;

            }
            catch (TNException ex)
            {
                // A database failure records its message and leaves the phase unchanged.
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        /// 发送已经新建的附件
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendAdd_AttMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            // Attachment add data has the same shape as note add data (local id to noteId and num)
            // and goes out under the ADD_NOTE name with the ADD_NOTE command type.
            shareParam.CurrentSyncCommand = "ADD_NOTE";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            try
            {
                Dictionary<long, Dictionary<string, long>> data = mSyncFactory.GetISyncAttachment().GetAddAttachmentData(shareParam.UserCurrent.UserLocalId);
                if (data == null || data.Count == 0)
                {
                    shareParam.CurrentSyncPhase++;
                    return;
                }
                TNCmd_ADD_NOTE add_note = null;
                foreach (long noteLocalId in data.Keys)
                {
                    shareParam.CurrentSyncLocalId = noteLocalId;
                    add_note = new TNCmd_ADD_NOTE(data[noteLocalId]["noteId"],
                        (int)data[noteLocalId]["num"]);
                    shareParam.CurrentSyncCommand = "ADD_NOTE";
                    SendJsonMsgTransfer(socketClient, shareParam, add_note);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                }
                // As for notes, the phase advances even after a loop that stopped on IsError.
                shareParam.CurrentSyncPhase++;

            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        /// 发送已经修改的文件夹
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpdate_CatMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPDATE_CAT";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            List<TNDataCategory> data = null;
            try
            {
                // Categories are read from the local store here, not from the in-memory user list.
                data = mSyncFactory.GetISyncCategory().GetUpdate_CatSyncList(shareParam.UserCurrent.UserLocalId);
                if (data == null || data.Count == 0)
                {
                    shareParam.CurrentSyncPhase++;
                    return;
                }
                TNCmd_UPDATE_CAT update_cat = null;
                foreach (TNDataCategory cat in data)
                {
                    shareParam.CurrentSyncCommand = "UPDATE_CAT";
                    // Before each send, the command goes into PhaseTempData and the category's
                    // local id into CurrentSyncLocalId, so both describe the category in flight.
                    update_cat = new TNCmd_UPDATE_CAT(cat, 0);
                    shareParam.CurrentSyncLocalId = cat.CatLocalId;
                    shareParam.PhaseTempData = update_cat;
                    SendJsonMsgTransfer(socketClient, shareParam, update_cat);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                }
                shareParam.CurrentSyncPhase++;
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        /// 发送已经修改的用户
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpdate_UserMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            // A user in Idle state has no pending change, so this step is skipped.
            if (shareParam.UserCurrent.State == ESyncState.Idle)
            {
                shareParam.CurrentSyncPhase++;
                return;
            }
            long CatId = -1;
            // The default category's server id is found by matching local ids, and the update
            // needs that id.
            foreach (TNDataCategory cat in shareParam.UserCurrent.UserCatList)
            {
                if (cat.CatLocalId == shareParam.UserCurrent.DefaultCatLocalId)
                {
                    CatId = cat.CatId;
                    break;
                }
            }
            // This also fires when the default category exists but still has CatId -1, as
            // categories waiting for ADD_CAT do. The phase is not advanced.
            if (CatId == -1)
            {
                shareParam.SetShowMsgParam("默认文件夹丢失，同步失败！", (Exception)null);
                return;
            }
            TNCmd_UPDATE_USER update_user = new TNCmd_UPDATE_USER(shareParam.UserCurrent, CatId);
            shareParam.CurrentSyncCommand = "UPDATE_USER";
            SendJsonMsgTransfer(socketClient, shareParam, update_user);
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 发送已经修改的标签
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpdate_TagMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPDATE_TAG";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            List<TNDataTag> data = null;
            try
            {
                data = mSyncFactory.GetISyncTag().GetUpdate_TagSyncList(shareParam.UserCurrent.UserLocalId);
                if (data == null || data.Count == 0)
                {
                    shareParam.CurrentSyncPhase++;
                    return;
                }
                TNCmd_UPDATE_TAG update_tag = null;
                foreach (TNDataTag tag in data)
                {
                    shareParam.CurrentSyncCommand = "UPDATE_TAG";
                    // Each tag is sent on its own, with its command left in PhaseTempData and its
                    // local id in CurrentSyncLocalId.
                    update_tag = new TNCmd_UPDATE_TAG(tag);
                    shareParam.CurrentSyncLocalId = tag.TagLocalId;
                    shareParam.PhaseTempData = update_tag;
                    SendJsonMsgTransfer(socketClient, shareParam, update_tag);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                }
                shareParam.CurrentSyncPhase++;
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex.Ex);
                return;
            }
        }

        /// <summary>
        /// 发送更新笔记的准备消息
        /// 修改了内容的笔记会被发送
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpdate_Note_PrepareMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPDATE_NOTE_PREPARE";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
          


            try
            {

                // The first query is tried first. GetUpdate_Comments_Note_PrepareDate is consulted
                // only when it returns null.
                TNDataNote data = mSyncFactory.GetISyncNote().GetUpdate_Note_PrepareData(shareParam.UserCurrent.UserLocalId);
                if (data == (TNDataNote)null)
                {
                    data = mSyncFactory.GetISyncNote().GetUpdate_Comments_Note_PrepareDate(shareParam.UserCurrent.UserLocalId);
                    if (data == (TNDataNote)null)
                    {
                        // With neither query finding a note, three phases are skipped at once.
                        // When a note is found, the phase is left unchanged.
                        shareParam.CurrentSyncPhase += 3;
                        return;
                    }
                }
                    // GetUpdateNote later reads CurrentSyncId to load this same note for the
                    // update command.
                    shareParam.CurrentSyncId = data.NoteId;
                    shareParam.CurrentSyncLocalId = data.NoteLocalId;
                    TNCmd_UPDATE_NOTE_PREPARE update_note_attachment = new TNCmd_UPDATE_NOTE_PREPARE(data);
                    SendJsonMsgTransfer(socketClient, shareParam, update_note_attachment);
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        ///  发送已经修改的笔记
        ///  修改了内容的笔记会被发送
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpdate_NoteMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPDATE_NOTE";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            try
            {
                // Loads the note chosen by the prepare step. If none is found nothing is sent, and
                // in every case this method leaves the phase as it is.
                TNDataNote data = GetUpdateNote(shareParam);
                if (data != (TNDataNote)null)
                {
                    SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_UPDATE_NOTE(data));
                }
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 获取更新的笔记
        /// </summary>
        /// <param name="shareParam"></param>
        /// <returns></returns>
        private TNDataNote GetUpdateNote(TNSyncShareData shareParam)
        {
            // Depends on SendUpdate_Note_PrepareMsg having stored the note's server id in
            // CurrentSyncId.
            long noteId = shareParam.CurrentSyncId;
            TNDataNote data = mSyncFactory.GetISyncNote().GetUpdate_NoteData(noteId);
            if (data == (TNDataNote)null)
            {
                return null;
            }
            // Notes with Trash 3 are returned without resolving their category; ErrorLog writes
            // its records with Trash 3 as well.
            if (data.Trash == 3)
            {
                return data;
            }
            // The server category id is recomputed from the user's category list rather than taken
            // from the loaded note.
            data.BelongCat.CatId = -1;
            foreach (TNDataCategory cat in shareParam.UserCurrent.UserCatList)
            {
                if (cat.CatLocalId == data.BelongCat.CatLocalId)
                {
                    data.BelongCat.CatId = cat.CatId;
                    break;
                }
            }
            // No match, or a match whose CatId is still -1, moves the note to the user's default
            // category. The move happens both in this object and in the local store before the
            // note is sent.
            if (data.BelongCat.CatId == -1)
            {
                TNDataCategory cat = shareParam.UserCurrent.GetDefaultCat();
                if (cat == (TNDataCategory)null)
                {
                    // A missing default category here becomes a TNException, which the calling
                    // sender's handler turns into a message.
                    throw new TNException("业务逻辑存在缺陷", (Exception)null,
                        "SyncSendMsg", "ComplexOperation");
                }
                data.BelongCat.CatId = cat.CatId;
                List<TNDataNote> catNote = new List<TNDataNote>();
                catNote.Add(data);
                (new TNFactory()).GetINote().ChangeBelongCategory(catNote, cat);
            }
            return data;
        }

        /// <summary>
        /// 发送更新笔记的消息
        /// 没修改了内容的笔记会被发送
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpdate_Note_Without_ContentMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPDATE_NOTE";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            try
            {
                TNDataNote data = GetUpdateNote(shareParam);
                if (data != (TNDataNote)null)
                {
                    // Uses the same note lookup as SendUpdate_NoteMsg; only the command type
                    // differs, and the phase is likewise not advanced.
                    SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_UPDATE_NOTE_WITHOUT_CONTENT(data));
                }
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
            }

        }

        /// <summary>
        ///  发送已经修改的笔记标签
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpdate_Note_TagMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPDATE_NOTE_TAG";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            try
            {
                // A null list advances the phase at once. An empty list falls through the loop and
                // advances it too.
                List<TNDataNote> data = mSyncFactory.GetISyncNote().GetUpdate_Note_TagData(shareParam.UserCurrent.UserLocalId);
                if (data == null)
                {
                    shareParam.CurrentSyncPhase++;
                    return;
                }
                TNCmd_UPDATE_NOTE_TAG update_note_tag = null;
                foreach (TNDataNote note in data)
                {
                    update_note_tag = new TNCmd_UPDATE_NOTE_TAG(note);
                    shareParam.CurrentSyncCommand = "UPDATE_NOTE_TAG";
                    // Both the server and local ids are set for each note before its send.
                    shareParam.CurrentSyncId = note.NoteId;
                    shareParam.CurrentSyncLocalId = note.NoteLocalId;
                    SendJsonMsgTransfer(socketClient, shareParam, update_note_tag);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                }
                shareParam.CurrentSyncPhase++;
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        /// 发送已经修改的笔记附件
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpdate_Note_AttMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPDATE_NOTE_ATT";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            try
            {
                // Note attachment changes follow the same loop as note tag changes, including
                // advancing the phase after a break on error.
                List<TNDataNote> data = mSyncFactory.GetISyncNote().GetUpdate_Note_AttData(shareParam.UserCurrent.UserLocalId);
                if (data == null)
                {
                    shareParam.CurrentSyncPhase++;
                    return;
                }
                TNCmd_UPDATE_NOTE_ATT update_note_att = null;
                foreach (TNDataNote note in data)
                {
                    update_note_att = new TNCmd_UPDATE_NOTE_ATT(note);
                    shareParam.CurrentSyncCommand = "UPDATE_NOTE_ATT";
                    shareParam.CurrentSyncId = note.NoteId;
                    shareParam.CurrentSyncLocalId = note.NoteLocalId;
                    SendJsonMsgTransfer(socketClient, shareParam, update_note_att);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                }
                shareParam.CurrentSyncPhase++;
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        /// 同步文件夹
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendSync_CatMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "SYNC_CAT";
            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            TNCmd_SYNC_CAT cmd = null;
            try
            {
                // The request carries the lowest revision among the user's local categories. If
                // reading it fails, nothing is sent and the phase stays.
                long minRevision = mSyncFactory.GetISyncCategory().GetMinRevision(shareParam.UserCurrent.UserLocalId);
                cmd = new TNCmd_SYNC_CAT(minRevision);
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
            SendJsonMsgTransfer(socketClient, shareParam, cmd);
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 同步用户
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendSync_UserMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "SYNC_USER";
            // The user request carries the user's own Revision, while SendSync_NoteMsg uses
            // SyncRevision.
            SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_SYNC_USER(shareParam.UserCurrent.Revision));
            shareParam.CurrentSyncPhase++;
        }
        /// <summary>
        ///  同步标签
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendSync_TagMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "SYNC_TAG";
            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            TNCmd_SYNC_TAG cmd = null;
            try
            {
                // Same as the category request: the lowest local tag revision, with no send and no
                // phase change if it cannot be read.
                long minRevision = mSyncFactory.GetISyncTag().GetMinRevision(shareParam.UserCurrent.UserLocalId);
                cmd = new TNCmd_SYNC_TAG(minRevision);
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
            SendJsonMsgTransfer(socketClient, shareParam, cmd);
            shareParam.CurrentSyncPhase++;
        }

        /// <summary>
        /// 同步笔记
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendSync_NoteMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "SYNC_NOTE";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            try
            {
                // SyncRevision is the value that SendSync_Note_By_IdMsg writes back after fetching
                // notes by id.
                TNCmd_SYNC_NOTE cmd = new TNCmd_SYNC_NOTE(shareParam.UserCurrent.SyncRevision);
                SendJsonMsgTransfer(socketClient, shareParam, cmd);
                shareParam.CurrentSyncPhase++;
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        /// 按ID同步笔记
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendSync_Note_By_IdMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "SYNC_NOTE_BY_ID";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            try
            {
                // ExpandObject must hold an ArrayList of note ids. Anything else, or an empty
                // list, skips the step.
                ArrayList expandObject = shareParam.ExpandObject as ArrayList;
                if (expandObject == null || expandObject.Count == 0)
                {
                    shareParam.CurrentSyncPhase++;
                    return;
                }

                TNDataNote localData = null;
                long noteID = -1;
                foreach (object obj in expandObject)
                {
                    // Each entry is parsed from its string form. A value that does not parse gives
                    // id 0, and that 0 is then looked up as it is.
                    long.TryParse(obj.ToString().Trim(), out noteID);
                    localData = mSyncFactory.GetISyncNote().GetSyncNoteByID(noteID);
                    // A placeholder note is made when the id is unknown locally, or when the local
                    // note is only in Add state. In that second case the local note is reset
                    // first.
                    if (localData == (TNDataNote)null ||
                        (localData != (TNDataNote)null && localData.State == ESyncState.Add))
                    {
                        if (localData != (TNDataNote)null && localData.State == ESyncState.Add)
                        {
                            mSyncFactory.GetISyncNote().ResetNote(localData.NoteLocalId);
                        }
                        // The placeholder gets the server id, the current user, Idle state and the
                        // default category. It is stored so that it has a NoteLocalId before the
                        // request goes out.
                        localData = new TNDataNote(true);
                        localData.UserLocalId = shareParam.UserCurrent.UserLocalId;
                        localData.NoteId = noteID;
                        localData.State = ESyncState.Idle;
                        TNDataCategory cat = shareParam.UserCurrent.GetDefaultCat();
                        // Without a default category the step is abandoned with a redo request,
                        // and the revision update after the loop is skipped.
                        if (cat == (TNDataCategory)null)
                        {
                            (new TNUtils()).WriteLog("SYNC_NOTE_BY_ID 默认文件夹丢失!", ELogType.Error);
                            shareParam.RedoInfo.IsRedo = true;
                            shareParam.CurrentSyncPhase++;
                            return;
                        }
                        localData.BelongCat = cat;
                        mSyncFactory.GetISyncNote().Sync_AddNote(localData);
                    }
                    shareParam.CurrentSyncLocalId = localData.NoteLocalId;
                    shareParam.CurrentSyncId = noteID;
                    shareParam.CurrentSyncCommand = "SYNC_NOTE_BY_ID";
                    SendJsonMsgTransfer(socketClient, shareParam, new TNCmd_SYNC_NOTE_BY_ID(localData, 0));
                    if (shareParam.IsError)
                    {
                        break;
                    }
                }

                // After the loop, even one that broke on an error, the lowest note revision is
                // written to the stored user and the in-memory user, and the id list is cleared.
                long minSync = mSyncFactory.GetISyncNote().GetMinRevision(shareParam.UserCurrent.UserLocalId);
                mSyncFactory.GetISyncUser().ChangeMinRevision(shareParam.UserCurrent.UserLocalId, minSync);
                shareParam.UserCurrent.SyncRevision = minSync;
                shareParam.ExpandObject = null;
                shareParam.CurrentSyncPhase++;
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
            catch (Exception ex)
            {
                shareParam.SetShowMsgParam(ex.Message, ex);
                return;
            }
        }

        /// <summary>
        /// 按ID同步附件数据
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendSync_Att_Data_By_IdMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "SYNC_ATT_DATA_BY_ID";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }

            try
            {
                // Cleared first, so a failed lookup does not leave an older attachment behind.
                shareParam.ExpandObject = null;
                TNDataAttachment localData = mSyncFactory.GetISyncAttachment().GetSync_Att_Data_By_Id(shareParam.UserCurrent.UserLocalId);
                if (localData == (TNDataAttachment)null)
                {
                    shareParam.CurrentSyncPhase++;
                    return;
                }
                // The UI is flagged to refresh its attachment list only when an attachment is
                // actually transferred.
                shareParam.UIInfo.IsRefreshAttList = true;
                // The same request is rebuilt and sent for one attachment until IsSendEnd or
                // IsError is set. Within this class, IsSendEnd becomes true only in
                // SendFileMsgTransfer.
                while (!shareParam.IsSendEnd)
                {
                    TNCmd_SYNC_ATT_DATA_BY_ID att = new TNCmd_SYNC_ATT_DATA_BY_ID(localData);
                    shareParam.ExpandObject = localData;
                    shareParam.CurrentSyncCommand = "SYNC_ATT_DATA_BY_ID";
                    SendJsonMsgTransfer(socketClient, shareParam, att);
                    if (shareParam.IsError)
                    {
                        break;
                    }
                }
                // IsSendEnd is reset for the next transfer. The phase is not advanced while an
                // attachment was found; only an empty lookup moves it.
                shareParam.IsSendEnd = false;
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        /// 发送上传附件命令
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpload_AttMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPLOAD_ATT";

            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }

            try
            {
                shareParam.ExpandObject = null;
                // One attachment is handled per call.
                TNDataAttachment localAtt = mSyncFactory.GetISyncAttachment().GetUpload_AttData(shareParam.UserCurrent.UserLocalId);
                if (localAtt == (TNDataAttachment)null)
                {
                    // With nothing left to upload, two phases are skipped at once.
                    shareParam.CurrentSyncPhase += 2;
                    return;
                }
                TNCmd_UPLOAD_ATT cmd = new TNCmd_UPLOAD_ATT(localAtt);
                // The attachment is kept in ExpandObject for SendUpload_Att_FileMsg, which reads
                // it back. The phase is not advanced here.
                shareParam.CurrentSyncId = localAtt.AttId;
                shareParam.ExpandObject = localAtt;
                SendJsonMsgTransfer(socketClient, shareParam, cmd);
                return;
            }
            catch (TNException ex)
            {
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        /// 发送附件文件数据
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendUpload_Att_FileMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            shareParam.CurrentSyncCommand = "UPLOAD_ATT_FILE";
            // Requires SendUpload_AttMsg to have left the attachment in ExpandObject. Otherwise a
            // TNException is thrown, and this method does not catch it.
            TNDataAttachment localAtt = shareParam.ExpandObject as TNDataAttachment;
            if (localAtt == (TNDataAttachment)null)
            {
                throw new TNException("SendUpload_Att_FileMsg 逻辑错误!", (Exception)null,
                    "SyncSendMsg", "Client");
            }
            // Chunks are sent until IsSendEnd or IsError. If the file is missing,
            // SendFileMsgTransfer sets IsSendEnd itself after resetting the attachment's upload
            // fields.
            while (!shareParam.IsSendEnd)
            {
                SendFileMsgTransfer(socketClient, shareParam, localAtt);
                if (shareParam.IsError)
                {
                    break;
                }
            }
            shareParam.IsSendEnd = false;
            // The phase moves back by one after the transfer. SendUpload_AttMsg leaves it
            // unchanged after sending and skips two when nothing remains.
            shareParam.CurrentSyncPhase--;
        }

        /// <summary>
        /// 发送冲突的处理命令
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        public void SendConflictMsg(TNSocketClient socketClient, TNSyncShareData shareParam)
        {
            // Redo is requested and the phase rewound to BackPhase before anything else. Every
            // return below, errors included, keeps that rewind.
            shareParam.RedoInfo.IsRedo = true;
            shareParam.ConflictInfo.IsConflict = false;
            shareParam.CurrentSyncPhase = shareParam.ConflictInfo.BackPhase;
            if (mSyncFactory == null)
            {
                mSyncFactory = new TNSyncFactory();
            }
            //以远程为准，添加服务器版本笔记
            if (shareParam.ConflictInfo.SolveMethod == 0)
            {
                try
                {
                    // With SolveMethod 0, the local conflicting note A is reset before a fresh
                    // note for the server's ConflictId is built.
                    mSyncFactory.GetISyncNote().ResetNote(shareParam.ConflictInfo.NoteLocalIdA);
                }
                catch (TNException ex)
                {
                    shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                    return;
                }
                TNDataNote localData = new TNDataNote(true);
                localData.UserLocalId = shareParam.UserCurrent.UserLocalId;
                localData.NoteId = shareParam.ConflictInfo.ConflictId;
                TNDataCategory cat_ = new TNDataCategory();
                // A CatLocalId of -1 marks that no default category has been found yet by the
                // search below.
                cat_.CatLocalId = -1;
                foreach (TNDataCategory cat in shareParam.UserCurrent.UserCatList)
                {
                    if (cat.CatLocalId == shareParam.UserCurrent.DefaultCatLocalId)
                    {
                        cat_ = cat;
                        break;
                    }
                }
                if (cat_.CatLocalId == -1)
                {
                    shareParam.SetShowMsgParam("您还没有设置默认文件夹!\n请先设置默认文件夹然后才可以新建笔记!", (Exception)null);
                    return;
                }
                localData.BelongCat = cat_;
                // With ConflictContent 0, the new note copies title, content and digest from the
                // stored conflict note. If that note is missing, the method returns with redo set.
                if (shareParam.ConflictInfo.ConflictContent == 0)
                {
                    TNDataNote data = null;
                    try
                    {
                        data = mSyncFactory.GetISyncNote().GetConflictNote(shareParam.ConflictInfo.NoteLocalIdA);
                        if (data == (TNDataNote)null)
                        {
                            shareParam.RedoInfo.IsRedo = true;
                            return;
                        }
                        localData.Title = data.Title;
                        localData.Content = data.Content;
                        localData.ContentDigest = data.ContentDigest;
                    }
                    catch (TNException ex)
                    {
                        shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                        return;
                    }
                }

                // The note is stored first so that it has a NoteLocalId. That id is kept as
                // NoteLocalIdB and becomes the current sync item.
                mSyncFactory.GetISyncNote().Sync_AddNote(localData);

                shareParam.ConflictInfo.NoteLocalIdB = localData.NoteLocalId;
                shareParam.CurrentSyncLocalId = localData.NoteLocalId;
                shareParam.CurrentSyncCommand = "SYNC_NOTE_BY_ID";
                TNCmd_SYNC_NOTE_BY_ID cmd = null;
                // The second argument is 0 when ConflictContent is 1, and 1 otherwise;
                // ConflictContent 0, for example, sends 1.
                if (shareParam.ConflictInfo.ConflictContent == 1)
                {
                    cmd = new TNCmd_SYNC_NOTE_BY_ID(localData, 0);
                }
                else
                {
                    cmd = new TNCmd_SYNC_NOTE_BY_ID(localData, 1);
                }

                SendJsonMsgTransfer(socketClient, shareParam, cmd);
                if (shareParam.IsError)
                {
                    return;
                }
                try
                {
                    // The conflict record, now holding both local ids, is saved only after a send
                    // that did not set IsError.
                    mSyncFactory.GetISyncNoteConflict().AddConflictInfo(shareParam.ConflictInfo);
                }
                catch (TNException ex)
                {
                    shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                    return;
                }
            }
        }
        #endregion

        #region 命令发送工具
        /// <summary>
        /// 发送JSON命令的通用函数
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        /// <param name="json"></param>
        private void SendJsonMsgTransfer(TNSocketClient socketClient,
            TNSyncShareData shareParam, object json)
        {
            // The object goes out as socket data type 1. A null buffer returns without sending or
            // receiving anything.
            byte[] sendBuffer = TNDataConverter.SerializeToBuffer(json);
            if (sendBuffer == (byte[])null)
            {
                return;
            }
            SendNetDataMsgTransfer(socketClient, shareParam, new TNSocketData(1, sendBuffer));
        }

        /// <summary>
        /// 当数据可能出现逻辑错误的时候记录下这些数据
        /// 以便于今后研究发现逻辑漏洞
        /// </summary>
        /// <param name="shareParam"></param>
        private void ErrorLog(TNSyncShareData shareParam, string strSend)
        {
            try
            {
                // Flattens the last received payload into one line of Key/Value pairs with line
                // breaks removed.
                Dictionary<string, object> g = TNDataConverter.Deserialize(shareParam.CurrentPhaseReceiveNetData.Data);
                StringBuilder sb = new StringBuilder();
                foreach (string s in g.Keys)
                {
                    sb.AppendFormat("Key:{0} Value:{1} ", s, g[s].ToString());
                }
                string str = string.Format("Receive: {0}", sb.ToString());
                str = str.Replace("\r\n", "");
                str = str.Replace("\n", "");
                // The flattened reply and the sent text are saved as a local note with Trash 3 and
                // CatLocalId -2. Any failure, including a null value in the payload, is only
                // written to the console.
                TNDataNote data = new TNDataNote(true);
                data.UserLocalId = shareParam.UserCurrent.UserLocalId;
                data.BelongCat = new TNDataCategory();
                data.BelongCat.CatLocalId = -2;
                data.Trash = 3;
                data.Content = string.Format("{0} \r\n {1} ", strSend, str);
                data.ContentDigest = TNDataConverter.GetMD5String(data.Content);
                (new TNFactory()).GetINote().AddNote(data);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// 文件上传命令发送
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        /// <param name="att"></param>
        private void SendFileMsgTransfer(TNSocketClient socketClient, TNSyncShareData shareParam, TNDataAttachment att)
        {
            if (att == (TNDataAttachment)null)
            {
                return;
            }
            // The file path is the attachment folder and the attachment's Path joined with no
            // separator added.
            string fileName = string.Format("{0}{1}", TNAppParam.AttPath, att.Path);
            if (!File.Exists(fileName))
            {
                // A missing file resets the attachment's revision, upload flags and download size
                // in the local store. It then ends the sender's loop through IsSendEnd.
                att.Revision = 0;
                att.UploadFlag = 0;
                att.ServerUploadFlag = -1;
                att.DownloadSize = 0;
                try
                {
                    // Relies on mSyncFactory already existing, which SendUpload_AttMsg ensures
                    // when it runs first on this instance.
                    mSyncFactory.GetISyncAttachment().SetAttachmentParam(att);
                }
                catch (TNException ex)
                {
                    shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                    return;
                }
                shareParam.IsSendEnd = true;
                return;
            }

            // The read offset is the ExpandObject of the attachment held in
            // shareParam.ExpandObject, parsed as a number. Text that does not parse reads from
            // offset 0.
            TNDataAttachment expandatt = shareParam.ExpandObject as TNDataAttachment;
            string position = expandatt.ExpandObject.ToString().Trim();
            long position_ = 0;
            long.TryParse(position, out position_);
            TNFileTools filetool = new TNFileTools();
            // Reads at most TNAppParam.MaxReadLen bytes, starting at that offset.
            byte[] readBuffer = filetool.ReadFile(fileName, position_, TNAppParam.MaxReadLen);
            using (MemoryStream ms = new MemoryStream())
            {
                // The frame is the bytes of AttId, then the chunk length as a 4-byte int, then the
                // chunk; both numbers are in the platform's byte order. If AttId is a long, a
                // 100-byte chunk gives 8 + 4 + 100 = 112 bytes.
                byte[] attIdByte = BitConverter.GetBytes(att.AttId);
                ms.Write(attIdByte, 0, attIdByte.Length);
                attIdByte = BitConverter.GetBytes(readBuffer.Length);
                ms.Write(attIdByte, 0, attIdByte.Length);
                ms.Write(readBuffer, 0, readBuffer.Length);
                readBuffer = ms.ToArray();
                ms.Close();
            }

            if (readBuffer == (byte[])null)
            {
                return;
            }

            // File chunks are sent as socket data type 2, distinct from the type 1 used for JSON
            // commands.
            SendNetDataMsgTransfer(socketClient, shareParam, new TNSocketData(2, readBuffer));
        }

        /// <summary>
        /// 传送网络数据
        /// </summary>
        /// <param name="socketClient"></param>
        /// <param name="shareParam"></param>
        /// <param name="data"></param>
        private void SendNetDataMsgTransfer(TNSocketClient socketClient,
            TNSyncShareData shareParam, TNSocketData data)
        {
            try
            {
                // The counter is raised before the send, so attempts that throw are counted too.
                shareParam.SendDataNums++;
                socketClient.SendSSL(data);
                // Each send is paired with one ReceiveSSL call given shareParam before control
                // returns to the sender's loop.
                socketClient.ReceiveSSL(shareParam);
            }
            catch (TNSocketExecption ex)
            {
                // Only TNSocketExecption is handled here: its message is recorded and the client
                // stopped. Other exceptions reach the calling sender.
                shareParam.SetShowMsgParam(ex.ShowMsg, ex);
                socketClient.Stop();
                return;
            }
        }
        #endregion
    }
}
