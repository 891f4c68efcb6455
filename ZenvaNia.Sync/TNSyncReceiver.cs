/*
 * Applies the server's replies to sync commands to local state. Each public Receive method gets
 * the raw socket reply and the TNAction that issued the command, and takes the originating
 * TNTaskInfo from the first element of action.Inputs. It then writes the outcome to the local
 * store through m_Factory, to the shared TNDataUser.S and TNDataSync.S state, or to
 * action.Outputs. Nearly every JSON handler starts with CheckNetData, which turns the reply into a
 * field dictionary, and then branches on its RESULT code. Failures are mostly reported through
 * TNDataSync.S.SetShowMsgParam, and conflicts set RedoInfo.IsRedo. Some handlers start follow-up
 * commands with action.RunChildAction and read their progress back from action.Outputs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZenvaNia.Db;
using System.IO;
using ZenvaNia.Common.Res;
using ZenvaNia.Common.Framework;
using System.Resources;
using Newtonsoft.Json.Linq;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Sync
{
    /// <summary>
    /// Every public handler has the same (TNSocketData, TNAction) signature. The private helpers at
    /// the end supply the shared reply parsing, the RESULT-to-tip mapping, note conflict handling
    /// and the login result check.
    /// </summary>
    class TNSyncReceiver
    {
        /// <summary>
        /// Null until CheckNetData creates it on the first reply that passes the type check, then
        /// reused for later replies on this instance. Handler paths that touch m_Factory therefore
        /// depend on CheckNetData having run on this instance at least once.
        /// </summary>
        TNFactory m_Factory;
        /// <summary>
        /// Used to append downloaded attachment blocks to their file, and to delete that file when
        /// a write fails or the finished file fails the size or MD5 check.
        /// </summary>
        TNFileTools fileTools = new TNFileTools();

        #region --- 应用 -----------------------------------------


        /// <summary>
        /// Stores the server code on the task so the caller can read it. Codes outside 0..2 show
        /// the server's message. Code 1 marks the task's note through NoteNoReadPriv, and codes 0
        /// and 2 change nothing locally.
        /// </summary>
        public void ReceiveShareEmail(TNSocketData data, TNAction action)
        {
            // The task that sent the command is always the first input of the action. Its Result
            // field is how this handler reports the server code back.
            TNTaskInfo tk = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!this.CheckNetData(data, out dic))
            {
                return;
            }
            int result = -1;
            // int.TryParse writes 0 into result when parsing fails, so the -1 above is lost and an
            // unreadable RESULT is handled like code 0.
            int.TryParse(dic["RESULT"].ToString().Trim(),out result);
            tk.Result = result;
            if (result < 0 || result > 2)
            {
                //错误请求
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }
            // Code 0 and code 2 need no local change beyond the Result already stored on the task.
            if (result == 0)
            {
                return;
            }
            else if (result == 1)
            {
                try
                {
                    // Code 1 calls NoteNoReadPriv for the task's local note with mode 1 and zero
                    // ids. A TNException from that call is shown as a message and does not
                    // propagate.
                    m_Factory.GetINote().NoteNoReadPriv(tk.LocalId, 1, 0, 0);
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                }
            }
        }
        #endregion //---

        #region --- 客户端服务器用户相关数据处理  ---
        /// <summary>
        /// 检查用户名是否被使用
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveCheckUsername(TNSocketData data, TNAction action)
        {
            // DealwithReturnIsError picks a tip by RESULT - 1. RESULT 1 gives the first entry,
            // RESULT 2 gives the second, and any other non-zero code falls back to the last entry.
            List<String> lsTip = new List<string>();
            lsTip.Add("$用户名已被使用");
            lsTip.Add("$用户名格式不正确");

            // The boolean result is ignored. A successful check changes nothing locally; only
            // failures produce a message.
            this.DealwithReturnIsError(data, lsTip);
        }

        /// <summary>
        /// 检查邮箱是否使用
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveCheckEmail(TNSocketData data, TNAction action)
        {
            // Same mapping as the username check: RESULT 1 and 2 select these tips, and any other
            // non-zero code shows the last one.
            List<String> lsTip = new List<string>();
            lsTip.Add("$邮箱已被其他人使用!");
            lsTip.Add("$邮箱格式不正确!");

            this.DealwithReturnIsError(data, lsTip);
        }

        /// <summary>
        /// 处理收到的修改密码的结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveChangePassword(TNSocketData data, TNAction action)
        {
            // The command object that carried the new password was stored in the task's
            // ExpandObject when the request was built. It is read back here because the reply
            // itself does not repeat the password.
            TNTaskInfo tk = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            List<String> lsTip = new List<string>();
            lsTip.Add("$旧密码不正确");
            lsTip.Add("$修改密码失败!");

            // Stop unless RESULT is 0. RESULT 1 reports a wrong old password; 2 and every other
            // failure code show the second tip.
            if (!this.DealwithReturnIsError(data, lsTip))
            {
                return;
            }
            TNCmd_CHANGE_PWD entity = tk.ExpandObject as TNCmd_CHANGE_PWD;
            if (entity == null)
            {
                TNDataSync.S.SetShowMsgParam("$ReceiveChangePassword:逻辑错误", null);
                return;
            }
            try
            {
                // The stored password is changed first. If Set_Password throws, the session,
                // PreCode and remembered-login updates below are skipped, so memory does not get
                // ahead of the database.
                m_Factory.GetIUser().Set_Password(entity.USERNAME, entity.NEWPWD, true);
                TNDataUser.S.Password = entity.NEWPWD;
                TNDataUser.S.PreCode = "";
                TNAppParam.UserLogin.Password = entity.NEWPWD;
                // ChangeTNUserLogin(false) is called after the remembered login's password is
                // replaced, so that the new value is the one it handles.
                TNAppParam.UserLogins.ChangeTNUserLogin(false);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 处理收到的修改Email的结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveChangeEmail(TNSocketData data, TNAction action)
        {
            TNTaskInfo tk = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            List<String> lsTip = new List<string>();
            lsTip.Add("$密码不正确!");
            lsTip.Add("$邮箱已被其他人使用!");
            lsTip.Add("$邮箱已验证!");
            lsTip.Add("$邮箱格式不正确!");
            // Four tips cover RESULT 1..4: wrong password, address taken, already verified and bad
            // format. Codes above 4 or below 0 reuse the last tip.
            if (!this.DealwithReturnIsError(data, lsTip))
            {
                return;
            }
            TNCmd_CHANGE_EMAIL entity = tk.ExpandObject as TNCmd_CHANGE_EMAIL;
            if (entity == null)
            {
                TNDataSync.S.SetShowMsgParam("$ReceiveChangeEmail:逻辑错误",null);
                return;
            }
            try
            {
                // The store is updated before the session copy, for the same reason as in the
                // password handler: a thrown TNException leaves memory unchanged.
                m_Factory.GetIUser().Set_Email(entity.USERNAME, entity.EMAIL);
                TNDataUser.S.UserEmail = entity.EMAIL;
                if (TNAppParam.UserLogin != null 
                    && TNAppParam.UserLogins != null
                    && TNAppParam.UserLogin.Username.IndexOf('@') > 0)
                {
                    TNAppParam.UserLogins.LastUsername = entity.EMAIL;
                    TNAppParam.UserLogins.ChangeTNUserLogin(false);
                }
             }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 处理收到的 用户 忘记密码的结果 -- 必须发送新的密码
        /// 这儿应该直接让用户输入验证码 和 新的密码
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveForgetPwd(TNSocketData data, TNAction action)
        {
            List<String> lsTip = new List<string>();
            lsTip.Add("$用户名或邮箱不存在");
            lsTip.Add("$重置密码失败");

            // Success needs no local change here. RESULT 1 and 2 map to the two tips, and any
            // other non-zero code shows the last one.
            this.DealwithReturnIsError(data, lsTip);
        }

        #endregion---

        #region ---  客户端服务器数据处理 --------
        /// <summary>
        /// 首先验证是否发送成功,然后转化Get_Project信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveGetProject(TNSocketData data, TNAction action)
        {
            Dictionary<String, Object> dic;
            if (!this.CheckNetData(data, out dic))
            {
                return;
            }
            int flag = 0;
            // Unlike most handlers, an unreadable RESULT ends the method silently, with no message
            // and no output.
            if (!int.TryParse(dic["RESULT"].ToString().Trim(), out flag))
            {
                return;
            }
            // Code 1 is the only code treated specially.
            if (flag == 1)
            {
                //项目被删除了
                TNDataSync.S.SetShowMsgParam("$此群组不存在!", null);
                return;
            }
            // Every code other than 1, including failure codes, reaches this conversion. The whole
            // reply dictionary is mapped onto TNDataReceiveGet_Project, and a null result is
            // reported as a conversion failure.
            TNDataReceiveGet_Project temp = TNDataConverter.JsonConverterToTFromObject<TNDataReceiveGet_Project>(dic);
            if (temp == null)
            {
                TNDataSync.S.SetShowMsgParam("$数据转化失败!", null);
                return;
            }
            // The outputs are cleared first so that the caller finds the converted project as the
            // only element, at index 0.
            action.Outputs.Clear();
            action.Outputs.Add(temp);
        }

        /// <summary>
        /// 检查是否加入项目成功
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveJoinProject(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;

            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }
            int result = 0;
            // On an unreadable RESULT the method returns before task.Result is set, so the task
            // keeps whatever Result it had before.
            if (!int.TryParse(dic["RESULT"].ToString().Trim(), out result))
            {
                return;
            }
            // The join outcome is reported to the caller only through the task's Result; nothing
            // is stored locally.
            task.Result = result;
        }


        /// <summary>
        /// 发送效验客户端版本验证后收到的返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveApp_RegMsg(TNSocketData data, TNAction action)
        {
            List<String> lsTip = new List<string>();
            lsTip.Add("$当前应用程序版本过低，您必须升级才可以继续使用!");
            lsTip.Add("$轻笔记有新版本发布，您可以升级!");
            lsTip.Add("$未知错误!");

            // RESULT 1 (must upgrade), 2 (upgrade available) and 3 select the three tips in order.
            // Other non-zero codes show the last tip, and RESULT 0 shows nothing.
            this.DealwithReturnIsError(data, lsTip);
        }

        /// <summary>
        /// 注册用户后收到的返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveRegMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo tk = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            List<String> lsTip = new List<string>();
            lsTip.Add("$注册失败：用户名已被其他人使用");
            lsTip.Add("$注册失败：Email已被其他人使用");
            lsTip.Add("$注册失败!");
            Dictionary<String, Object> dic;
            // This overload also returns the parsed dictionary, which is needed below for the ids
            // that come back with a successful registration.
            if (!this.DealwithReturnIsError(data, lsTip, out dic))
            {
                return;
            }
            // REVISION, USER_ID and DEFAULT_CAT_ID are parsed with long.Parse outside any try
            // block. A successful reply must carry all three as numbers, or the handler throws
            // before anything is stored.
            long revision = long.Parse(dic["REVISION"].ToString().Trim());
            long userId = long.Parse(dic["USER_ID"].ToString().Trim());
            long catId = long.Parse(dic["DEFAULT_CAT_ID"].ToString().Trim());
            TNCmd_REG entity = tk.ExpandObject as TNCmd_REG;
            TNDataUser dataUser = TNDataUser.S;
            if (entity == null || dataUser == null)
            {
                TNDataSync.S.SetShowMsgParam("$系统逻辑错误", null);
                return;
            }
            // The user row and its default category both take the server revision and start in
            // state NEW. SyncRevision and EmailVerify are -1 and Status is 0, and the names come
            // from the TNCmd_REG that the request left in ExpandObject.
            TNDataUser userDB = new TNDataUser();
            userDB.UserLocalId = dataUser.UserLocalId;
            userDB.Username = entity.USERNAME;
            userDB.Password = entity.PASSWORD;
            userDB.Nickname = entity.NICKNAME;
            userDB.UserEmail = entity.EMAIL;
            userDB.Revision = revision;
            userDB.UserId = userId;
            userDB.State = ESyncState.NEW;
            userDB.SyncRevision = -1;
            userDB.Status = 0;
            userDB.EmailVerify = -1;
            TNDataCategory catDB = new TNDataCategory();
            catDB.CatLocalId = dataUser.DefaultCatLocalId;
            catDB.CatName = entity.DEFAULT_CAT;
            catDB.UserLocalId = userDB.UserLocalId;
            catDB.CatId = catId;
            catDB.Revision = revision;
            catDB.Trash = 0;
            catDB.State = ESyncState.NEW;
            //因为肯定能经过本地落地,所以UserLocalId, DefaultCatLocalId一定存在.
            if (dataUser.UserLocalId > 0 && dataUser.DefaultCatLocalId > 0)
            {
                try
                {
                    m_Factory.GetIUser().Finish_UpdateReg_User(userDB, catDB);
                    // The session user gets the new server id only after the store update
                    // succeeds. A TNException skips this assignment.
                    dataUser.UserId = userId;
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                }
                return;
            }

            ////开启注册的同步功能 and 更改本地库中的关于用户的数据.
            try
            {
                // New rows are written before FillUserDefaultData is called with the same two
                // objects. If Finish_Reg_User throws, the default data is not filled.
                m_Factory.GetIUser().Finish_Reg_User(userDB, catDB);
                TNFactory.FillUserDefaultData(userDB, catDB);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 登陆验证后收到返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveLoginMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;

            Dictionary<String, Object> dic;
            if (!this.CheckNetData(data, out dic))
            {
                return;
            }
            // All login handling, including storing RESULT on the task and the messages for
            // failure codes, is done by CheckLogin. Its boolean result is not needed here.
            CheckLogin(dic, task);
        }

        /// <summary>
        /// 第三方登录发送结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveOther_LoginMsg(TNSocketData data, TNAction action)
        {
            // Login through a third-party account. After CheckLogin accepts the reply, the local
            // user is either registered or its password is updated. The session user, its category
            // list and the remembered login are then filled from the reply.
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            //验证网络数据
            Dictionary<String, Object> dic;
            if (!this.CheckNetData(data, out dic))
            {
                return;
            }
            //在客户端做登录逻辑的确认
            if (!CheckLogin(dic, task))
            {
                return;
            }
            TNDataUser userDB = new TNDataUser();
            // Username and email are trimmed and lower-cased, matching what CheckLogin stores, so
            // later lookups compare the same strings.
            userDB.Username = dic["USERNAME"].ToString().Trim().ToLower();
            userDB.Password = TNDataUser.S.Password;
            userDB.UserEmail = dic["EMAIL"].ToString().Trim().ToLower();
            userDB.PreCode = dic["PRECODE"].ToString().Trim();
            // When the server sends a non-empty PRECODE, the stored password becomes its MD5
            // string instead of the session password copied above.
            if (!string.IsNullOrEmpty(userDB.PreCode))
            {
                userDB.Password = TNDataConverter.GetMD5String(userDB.PreCode);
            }
            userDB.Nickname = "";
            userDB.Revision = -1;
            userDB.State = ESyncState.SYNCHRONIZED;
            userDB.UserId = long.Parse(dic["USER_ID"].ToString().Trim());
            userDB.SyncRevision = -1;
            userDB.Status = 0;
            userDB.EmailVerify = -1;
            // Fallback default category: server id -1 with the built-in name. The optional
            // DEFAULT_CAT_ID and DEFAULT_CAT_NAME keys override these values.
            TNDataCategory Cat = new TNDataCategory();
            Cat.Revision = -1;
            Cat.CatName = "我的文件夹";
            Cat.CatId = -1;
            Cat.State = ESyncState.SYNCHRONIZED;
            Cat.Trash = 0;
            if (dic.ContainsKey("DEFAULT_CAT_ID"))
            {
                // long.TryParse writes 0 into CatId when the value is present but unreadable, so
                // the -1 fallback only survives when the key is absent.
                long.TryParse(dic["DEFAULT_CAT_ID"].ToString().Trim(), out Cat.CatId);
            }
            if (dic.ContainsKey("DEFAULT_CAT_NAME"))
                Cat.CatName = dic["DEFAULT_CAT_NAME"].ToString().Trim();
            ///验证以是否已经注册了
            try
            {
                // A separate TNFactory is used for the existence check and for the category read
                // below. An unknown user is registered with the fallback or server category; a
                // known user only gets the new password written locally.
                TNFactory factoryTemp = new TNFactory();
                bool bTemp = factoryTemp.GetIUser().CheckExist(userDB);
                if (bTemp == false)
                    m_Factory.GetIUser().Finish_Reg_User(userDB, Cat);
                else
                {
                    //已经注册了，因为在登录时有可能更改了密码，把兑换服务器的新密码在先在本地更新
                    m_Factory.GetIUser().Set_Password(userDB.Username, userDB.Password, false);
                }

                // Categories are read for whatever UserLocalId userDB holds after the register or
                // existence call. The session list is replaced only when a list comes back.
                List<TNDataCategory> cat = factoryTemp.GetICategory().GetCategoryListByUserLocalId(userDB.UserLocalId);
                if (cat != null)
                {
                    TNDataUser.S.UserCatList.Clear();
                    TNDataUser.S.UserCatList.AddRange(cat.ToArray());
                }
                // The session user is overwritten field by field with the values just stored, and
                // is marked SYNCHRONIZED.
                TNDataUser.S.UserLocalId = userDB.UserLocalId;
                TNDataUser.S.UserId = userDB.UserId;
                TNDataUser.S.Password = userDB.Password;
                TNDataUser.S.Username = userDB.Username;
                TNDataUser.S.UserEmail = userDB.UserEmail;
                TNDataUser.S.Revision = userDB.Revision;
                TNDataUser.S.State = ESyncState.SYNCHRONIZED;
                // The remembered login is updated only when one exists, so a login without a saved
                // entry does not fail here.
                if (TNAppParam.UserLogin != null)
                {
                    TNAppParam.UserLogin.Username = userDB.Username;
                    TNAppParam.UserLogin.Password = userDB.Password;
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 处理退出账户时 服务器端返回的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveLogoutMsg(TNSocketData data, TNAction action)
        {
            // With no tip list, any non-zero RESULT shows the server's own reply through
            // SetShowMsgParam(dic).
            this.DealwithReturnIsError(data, null);
        }
        #endregion ---

        #region ---  Cmd : 增 ----------
        /// <summary>
        /// 处理增加Tag的命令
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveADD_TAGMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            // With a null tip list, any non-zero RESULT is shown from the server reply and the
            // method stops.
            if (!this.DealwithReturnIsError(data, null, out dic))
            {
                return;
            }
            //更改本地信息
            long revision = long.Parse(dic["REVISION"].ToString().Trim());
            // TAG_ID and REVISION are parsed outside the try block. A successful reply without
            // them throws instead of showing a message.
            long tagId = long.Parse(dic["TAG_ID"].ToString().Trim());
            // Only the identifying and sync fields are set on the tag. The local row is found by
            // TagLocalId, which is the task's LocalId.
            TNDataTag tag = new TNDataTag();
            tag.TagLocalId = task.LocalId;
            tag.TagId = tagId;
            tag.Revision = revision;
            tag.State = ESyncState.SYNCHRONIZED;
            try
            {
                // The session user is passed along with the tag so that the store call has the
                // current user context.
                m_Factory.GetITag().Finish_Add_Tag(tag, TNDataUser.S);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 处理增加Cat后返回的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveADD_CATMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }
            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // Code 1 is handled without creating the category on the server side: the local
            // category is passed to AddCatCmdNoCreatePriv together with the project and parent ids
            // from the original command. The cached lists are then flagged for refresh.
            if (result == 1)
            {
                TNCmd_ADD_CAT temp = task.ExpandObject as TNCmd_ADD_CAT;
                if (temp == null)
                {
                    // This exception is thrown out of the handler. It is not turned into a message
                    // like the TNException cases.
                    throw new NullReferenceException("ReceiveADD_CATMsg");
                }
                m_Factory.GetICategory().AddCatCmdNoCreatePriv(temp.PROJECT_ID,temp.PARENT_CAT_ID, task.LocalId, TNDataUser.S.UserLocalId);
                TNDataSync.S.UIInfo.IsRefreshCacheList = true;
                return;
            }
            else if (result == 0)
            {
                try
                {
                    //更改本地信息 ->得到Revision ,catid , deep . 已测试过了
                    long revision = long.Parse(dic["REVISION"].ToString().Trim());
                    long catId = long.Parse(dic["CAT_ID"].ToString().Trim());
                    int deep = 0;
                    long pCatLocalId = 0;
                    // DEEP comes from the server. PARENT_CAT_ID is read only when DEEP is above 0,
                    // so a root category never needs that key. pCatLocalId first holds the
                    // parent's server id.
                    deep = int.Parse(dic["DEEP"].ToString().Trim());
                    if (deep > 0)
                    {
                        pCatLocalId = long.Parse(dic["PARENT_CAT_ID"].ToString().Trim());
                    }
                    // The parent's server id is mapped to its local id. When no local row exists,
                    // the category is stored at root instead: deep 0, no parent and revision 1.
                    // For example, DEEP 2 with PARENT_CAT_ID 57 and no local row for 57 stores
                    // deep 0, parent 0 and revision 1.
                    if (pCatLocalId > 0)
                    {
                        long lTemp = (long)m_Factory.GetICategory().GetCatLocalIdByCatId(TNDataUser.S.UserLocalId, pCatLocalId);
                        if (lTemp < 1)
                        {
                            deep = 0;
                            pCatLocalId = 0;
                            revision = 1;
                        }
                        else
                            pCatLocalId = lTemp;
                    }
                    TNDataCategory cat = new TNDataCategory();
                    cat.CatLocalId = task.LocalId;
                    cat.CatId = catId;
                    cat.Revision = revision;
                    cat.State = ESyncState.SYNCHRONIZED;
                    cat.Deep = deep;
                    cat.PCatLocalId = pCatLocalId;
                    // ResetDeep runs after FinishAddCatCmd, so depths for all of the user's
                    // categories are recomputed with the new row already in place.
                    m_Factory.GetICategory().FinishAddCatCmd(cat, task);
                    m_Factory.GetICategory().ResetDeep(TNDataUser.S.UserLocalId);
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                }
                return;
            }
            // Any RESULT other than 0 or 1 shows the server's reply.
            TNDataSync.S.SetShowMsgParam(dic);
        }

        /// <summary>
        /// 处理增加Note后返回的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveADD_NOTEMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }
            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);

            // Only 0 (added) and 1 (no write permission) are expected; anything else shows the
            // server's reply.
            if ((result < 0) || (result > 1))
            {
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }
            if (result == 1)
            {
                // Code 1 gives the local note to Add_Note_NoWritePriv and flags the note list for
                // refresh.
                m_Factory.GetINote().Add_Note_NoWritePriv(task.LocalId);
                TNDataSync.S.UIInfo.IsRefreshNoteList = true;
                return;
            }
            // NOTE_ID is required on success and is parsed outside the try block.
            long noteId = long.Parse(dic["NOTE_ID"].ToString().Trim());
            // ATT_IDS is read as a JSON array of attachment ids, kept as strings. A value that is
            // not an array leaves the list empty.
            JArray Jarray = dic["ATT_IDS"] as JArray;
            ArrayList sttIds = new ArrayList();
            if (Jarray != null && Jarray.Count > 0)
                for (int i = 0; i < Jarray.Count; i++)
                {
                    sttIds.Add(Jarray[i].ToString());
                }

            try
            {
                // The note gets its server id before the attachments are completed, and both calls
                // use the task's LocalId as the note key.
                m_Factory.GetINote().FinishAddNoteCmd(noteId, task.LocalId);
                m_Factory.GetIAttachment().FinishAddAttCmd(task.LocalId, sttIds);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 增加评论后返回的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveAdd_CommentMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }
            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // The code is stored on the task before the range check, so the caller sees it even
            // when the reply is rejected.
            task.Result = result;

            if ((result < 0) || (result > 2))
            {
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }

            try
            {
                if (result == 1)
                {
                    // Code 1 uses the TNDataComment held in ExpandObject to find its note, which
                    // is then marked through Add_Comment_NoAllowComment.
                    m_Factory.GetINote().Add_Comment_NoAllowComment((task.ExpandObject as TNDataComment).NoteLocalId);
                    return;
                }
                else if (result == 2)
                {
                    // Code 2 marks the note through NoteNoReadPriv with mode 1. Both special codes
                    // return before any success field is read.
                    m_Factory.GetINote().NoteNoReadPriv(task.LocalId, 1, 0, 0);
                    return;
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }


            // Success fills the server id and post time into the same TNDataComment object the
            // task carries, so any holder of that object sees them. The object and the REVISION
            // value are then passed to Finish_Add_Comment.
            TNDataComment comment = (task.ExpandObject as TNDataComment);
            comment.CommentId = long.Parse(dic["COMMENT_ID"].ToString().Trim());
            comment.PostTime = TNTimeConverter.TicksToDateTime(long.Parse(dic["POST_TIME"].ToString().Trim()));
            long revision = long.Parse(dic["REVISION"].ToString().Trim());

            try
            {
                m_Factory.GetINote().Finish_Add_Comment(comment, revision);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        #endregion ---

        #region ---  Cmd : 改 ----------

        /// <summary>
        /// 收到更新Cat命令的返回
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveUpdate_CatMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            TNCmd_UPDATE_CAT cmdValue = task.ExpandObject as TNCmd_UPDATE_CAT;
            if (cmdValue == null)
            {
                TNDataSync.S.SetShowMsgParam("业务逻辑错误！", null);
                return;
            }

            // int.Parse throws on a missing or non-numeric RESULT; here it is not turned into a
            // message.
            int result = int.Parse(dic["RESULT"].ToString().Trim());

            // Codes above 7 or below 0 show the MESSAGE field. 0..7 fall through to the cases
            // below.
            if (result < 0 || result > 7)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString().Trim(), null);
                return;
            }

            try
            {
                // The default revision is the one the update command was sent with. Each code
                // below either replaces it or returns before the store call.
                TNDataCategory cat = new TNDataCategory();
                cat.CatLocalId = task.LocalId;
                cat.Revision = cmdValue.REVISION;
                cat.State = ESyncState.SYNCHRONIZED;
                if (result == 0)
                { ///处理Cat命令成功
                    // Code 0 takes the revision the server assigned to the updated category.
                    cat.Revision = long.Parse(dic["REVISION"].ToString().Trim());
                }
                else if (result == 7)
                {   ///cat不存在了
                    // Code 7 stores revision 1 with state SYNCHRONIZED.
                    cat.Revision = 1;
                    cat.State = ESyncState.SYNCHRONIZED;
                }
                else
                {
                    if (result == 3)
                    {
                        //revision冲突
                        TNDataSync.S.RedoInfo.IsRedo = true;
                        // Code 3 is a revision conflict. It requests a redo pass and returns
                        // without calling FinishUpdateCatCmd, so the local row stays as it was.
                        return;
                    }
                    else
                    {
                        // Codes 1, 2, 4, 5 and 6 differ by data type. For an enterprise category,
                        // UpdateCatCmdNoWritePriv is called. For a personal one, the user's
                        // category sync revision is set to 0 both in the session and through
                        // ChangeCatMinRevision. Either way the category is then stored with
                        // revision 1.
                        if (task.DataType == ETNDataType.ENTERPRISE)
                        {
                            m_Factory.GetICategory().UpdateCatCmdNoWritePriv(task.LocalId);
                        }
                        else
                        {
                            TNDataUser.S.CatSyncRevision = 0;
                            m_Factory.GetIUser().ChangeCatMinRevision(TNDataUser.S.UserLocalId, TNDataUser.S.CatSyncRevision);
                        }
                    }
                    cat.Revision = 1;
                }
                // Reached for codes 0, 7 and the no-permission group; code 3 never gets here.
                m_Factory.GetICategory().FinishUpdateCatCmd(cat);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }


        }

        /// <summary>
        /// 收到修改Tag命令的返回
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveUpdate_TagMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            TNCmd_UPDATE_TAG cmdValue = task.ExpandObject as TNCmd_UPDATE_TAG;
            if (cmdValue == null)
            {
                TNDataSync.S.SetShowMsgParam("业务逻辑错误！", null);
                return;
            }

            // As in the category handler, int.Parse throws on a missing or non-numeric RESULT.
            int result = int.Parse(dic["RESULT"].ToString().Trim());

            if (result < 0 || result > 3)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString().Trim(), null);
                return;
            }

            try
            {
                TNDataTag tag = new TNDataTag();
                tag.TagLocalId = task.LocalId;
                tag.Revision = cmdValue.REVISION;
                tag.State = ESyncState.SYNCHRONIZED;
                // Code 0 takes the server revision. Codes 1 and 2 reset the user's tag sync
                // revision to 0 and store the tag with revision 1. Code 3 is a conflict that only
                // requests a redo.
                if (result == 0)
                {
                    tag.Revision = long.Parse(dic["REVISION"].ToString().Trim());
                }
                else 
                {
                    ///当时删除的Tag成功时,incode == 2 表示tag不存在了直接把Tag从数据库中删除,
                    ///修改的Tag成功时,incode == 1 表示tag不存在了直接把Tag从数据库中删除
                    ///于是删除成功和修改成功都直接把Tag从数据库中删除
                    if (result == 3)
                    {
                        //revision冲突
                        TNDataSync.S.RedoInfo.IsRedo = true;
                        return;
                    }
                    // Session and stored tag sync revisions are both set to 0 before the tag row
                    // is finished.
                    TNDataUser.S.TagSyncRevision = 0;
                    m_Factory.GetIUser().ChangeTagMinRevision(TNDataUser.S.UserLocalId, TNDataUser.S.TagSyncRevision);
                    tag.Revision = 1;
                }
                // Reached for codes 0, 1 and 2; code 3 returns before it.
                m_Factory.GetITag().Finish_Update_Tag(tag);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 收到修改用户信息的命令的返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveUpdate_UserMsg(TNSocketData data, TNAction action)
        {
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            // int.Parse throws on a missing or non-numeric RESULT; codes outside 0..1 show
            // MESSAGE.
            int result = int.Parse(dic["RESULT"].ToString().Trim());

            if (result > 1 || result < 0)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString().Trim(), null);
                return;
            }

            TNDataUser user = new TNDataUser();
            user.UserLocalId = TNDataUser.S.UserLocalId;
            user.State = ESyncState.SYNCHRONIZED;

            // Code 1 is a conflict. A redo pass is requested and the user row is still finished,
            // with revision 0 and state SYNCHRONIZED.
            if (result == 1)
            {
                TNDataSync.S.RedoInfo.IsRedo = true;
                user.Revision = 0;
            }
            else if (result == 0)
            {
                // Code 0 stores the server revision, which a successful reply must carry.
                user.Revision = long.Parse(dic["REVISION"].ToString().Trim());
            }

            try
            {
                // The session copy is updated only after the store call succeeds.
                m_Factory.GetIUser().Finish_Update_User(user);

                TNDataUser.S.Revision = user.Revision;
                TNDataUser.S.State = ESyncState.SYNCHRONIZED;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 此函数用于在收到更新Note准备命令后的返回结果,从服务器下载 Note的时候,也要把Note原有的附件信息下载下来,
        ///  以便于做数据对比,执行相应的操作
        /// 如果请求下载Note的内容,这本身会有一个下载单个Note的命令.
        /// 这儿对附件的处理依据的是content中含有附件的记录
        /// 现在的情况是收到的Note的内容 -->TNUtils.DealWithXNotec  附件的命令也随着应用 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveUpdate_Note_PrepareMsg(TNSocketData data, TNAction action)
        {
            // First step of a note update. After the conflict check, the note to upload is loaded
            // and a SEND_UPDATE_NOTE command is sent as a child action. The command either carries
            // or omits the content, as decided by REQUEST_CONTENT and the task's ExpandObject.
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            // IsConflict returns true for every non-zero RESULT after handling it, so execution
            // continues only when RESULT is 0.
            if (IsConflict(task, dic, action))
            {
                return;
            }
            int flag = -1;
            // A missing or unreadable REQUEST_CONTENT is treated as 1. TryParse leaves flag at 0
            // on failure, so the explicit 1 is needed.
            if (!int.TryParse(dic["REQUEST_CONTENT"].ToString().Trim(), out flag))
            {
                flag = 1;
            }
            //把需要更新的Note取出来，在发送第二个命令
            TNDataNote note = m_Factory.GetINote().Get_Update_Note(task.LocalId);
            // A loaded note whose category has no server id (CatId <= 0) is not sent, unless its
            // Trash is 3. In that case the second command goes out anyway.
            if (note != null && note.Trash != 3 && note.BelongCat.CatId <= 0)
            {
                return;
            }
            if (note == null)
            {
                TNDataSync.S.SetShowMsgParam("UPDATE_NOTE Enterprise 文件夹丢失", null);
                return;
            }
            if (flag == 1)
            {
                int temp = 0;
                // A positive number in the task's ExpandObject turns content off even when the
                // server asked for it. For example, REQUEST_CONTENT 1 with ExpandObject "2" sends
                // TNCmd_UPDATE_NOTE_WITHOUT_CONTENT.
                int.TryParse(task.ExpandObject.ToString().Trim(), out temp);
                if (temp > 0)
                {
                    flag = 0;
                }
            }

            //发送第二个命令
            TNTaskInfo newTask = new TNTaskInfo(ECmdType.SEND_UPDATE_NOTE, task.TopCmdType, task.DataType,
                task.LocalId, task.Id, null, null);
            object cmd = null;
            // flag 0 selects the command without content; any other value sends the full note.
            if (flag == 0)
            {
                cmd = new TNCmd_UPDATE_NOTE_WITHOUT_CONTENT(note);
            }
            else 
            {
                cmd = new TNCmd_UPDATE_NOTE(note);
            }
            // The child task keeps the parent's top-level command type, data type, local id and
            // server id. Its reply is therefore handled by ReceiveUpdate_NoteMsg with the same
            // note keys.
            action.RunChildAction(ECmdType.SocketSend, new object[] {newTask,cmd});
        }

        /// <summary>
        /// 收到更新Note命令的返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveUpdate_NoteMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            // The second reply goes through the same conflict handling as the prepare step, so a
            // conflict can also be detected here.
            if (IsConflict(task, dic, action))
            {
                return;
            }

            long revision = -1;
            // long.TryParse writes 0 when REVISION is unreadable, so the -1 start value survives
            // only if parsing succeeds with -1.
            long.TryParse(dic["REVISION"].ToString().Trim(), out revision);

            try
            {
                // The note is finished with the server revision, keyed by the task's local id.
                m_Factory.GetINote().Finish_Update_Note(task.LocalId, revision);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 收到修改Note的Tag的返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveUpdate_Note_TagMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);

            // Only 0 (done) and 1 (conflicting tags) are expected; other codes show MESSAGE.
            if (result > 1 || result < 0)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString().Trim(), null);
                return;
            }

            //把返回的REVISION写入说有的Tag记录 
            if (!dic.ContainsKey("REVISION"))
                return;
            // A reply without REVISION returns silently before this point, and
            // Finish_Update_Note_Tag is not called. noteId below holds the task's local id, not a
            // server id.
            long revision = long.Parse(dic["REVISION"].ToString().Trim());
            long noteId = task.LocalId;
            ArrayList sttIds = null;
            // Code 1 collects the conflicting tag ids as strings and requests a redo. The list
            // stays null when TAG_IDS is missing or empty, and the finish call below still runs
            // with the revision.
            if (result == 1)
            {
                //Note有冲突的Tag
                if (dic.ContainsKey("TAG_IDS"))
                {
                    JArray jarray = dic["TAG_IDS"] as JArray;
                    if (jarray != null && jarray.Count > 0)
                    {
                        sttIds = new ArrayList();
                        for (int i = 0; i < jarray.Count; i++)
                        {
                            sttIds.Add(jarray[i].ToString());
                        }
                    }
                }
                //同步冲突的Tag信息
                TNDataSync.S.RedoInfo.IsRedo = true;
                //此时并未发送更新Note的附件 故而不清空当附件条目的标记信息
            }

            try
            {
                m_Factory.GetINote().Finish_Update_Note_Tag(revision, noteId, sttIds);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        /// <summary>
        /// 收到修改Note的附件的返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveUpdate_Note_AttMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);

            // Codes 0..2 continue. Each of them must carry a numeric REVISION, because it is
            // parsed with long.Parse before code 2 is split off.
            if (result > 2 || result < 0)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString().Trim(), null);
                return;

            }

            //把返回的REVISION写入说有的Tag记录 
            long revision = long.Parse(dic["REVISION"].ToString().Trim());
            long noteId = task.LocalId;
            ArrayList sttIds = null;
            // Code 1 collects the conflicting attachment ids, left null when none are listed, and
            // requests a redo. The finish call below still runs for codes 0 and 1.
            if (result == 1)
            {
                //Note有冲突的附件
                if (dic.ContainsKey("ATT_IDS"))
                {
                    JArray jarray = dic["ATT_IDS"] as JArray;
                    if (jarray != null && jarray.Count > 0)
                    {
                        sttIds = new ArrayList();
                        for (int i = 0; i < jarray.Count; i++)
                        {
                            sttIds.Add(jarray[i].ToString());
                        }
                    }
                }
                TNDataSync.S.RedoInfo.IsRedo = true;
            }
            else if (result == 2)
            {
                ///note  不存在了
                try
                {
                    // Code 2 marks the note through Update_Note_NoWritePriv and returns before the
                    // attachment update is finished.
                    m_Factory.GetINote().Update_Note_NoWritePriv(task.LocalId);
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                }

                return;
            }

            try
            {
                // The attachment update is finished with the server revision. The list of
                // conflicting ids is null unless code 1 listed some.
                m_Factory.GetIAttachment().FinishUpdateNoteAttCmd(revision, noteId, sttIds);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        #endregion ---

        #region ---  Cmd : 查 ----------

        /// <summary>
        /// 处理Sync_Cat命令发送完毕后服务器端返回的值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSync_CatMsg(TNSocketData data, TNAction action)
        {
            // Category list sync. New and changed categories from the server are mapped to local
            // parent ids and stored. Depths are then recomputed, the sync revision is advanced
            // only when every parent resolved, and a full download is started.
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }
            // int.Parse throws on a missing or non-numeric RESULT. Codes outside 0..2 show the
            // server reply.
            int result = int.Parse(dic["RESULT"].ToString().Trim());

            if (result < 0 || result > 2)
            {
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }

            // Code 1 ends the handler with no local change.
            if (result == 1)
            {
                return;
            }
            else if (result == 2)
            {
                try
                {
                    // Code 2 calls Sync_Cat_NoReadPriv for the task's local id and flags the
                    // cached lists for refresh.
                    m_Factory.GetIProject().Sync_Cat_NoReadPriv(task.LocalId);
                    TNDataSync.S.UIInfo.IsRefreshCacheList = true;
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                }
                return;
            }

            try
            {
                long revision = long.Parse(dic["REVISION"].ToString().Trim());
                JArray jarray = dic["CATS"] as JArray;
                // An empty CATS array returns without touching any stored revision.
                if (jarray == null || jarray.Count == 0)
                {
                    return;
                }
                // IsReCalculate starts true and is cleared below when a visible category's parent
                // cannot be resolved. It decides whether the category sync revision is advanced at
                // the end.
                TNDataSync.S.IsReCalculate = true;
                List<TNDataCategory> cats = new List<TNDataCategory>();
                Dictionary<long, TNDataCategory> dicCats = new Dictionary<long, TNDataCategory>();
                TNDataCategory cat = null;
                foreach (JToken jtoken in jarray)
                {
                    cat = new TNDataCategory();
                    cat.CatId = long.Parse(jtoken["CAT_ID"].ToString().Trim());
                    cat.CatName = jtoken["CAT_NAME"].ToString().Trim();
                    cat.Trash = int.Parse(jtoken["TRASH"].ToString().Trim());
                    cat.Deep = int.Parse(jtoken["DEEP"].ToString().Trim());
                    cat.CreateTime = TNTimeConverter.TicksToDateTime(long.Parse(jtoken["CREATE_TIME"].ToString().Trim()));
                    cat.LastUpdate = TNTimeConverter.TicksToDateTime(long.Parse(jtoken["LAST_UPDATE"].ToString().Trim()));
                    // Personal categories get every permission set to 1 and project local id 0.
                    if (task.DataType == ETNDataType.PERSONAL)
                    {
                        cat.ReadPriv = 1;
                        cat.WritePriv = 1;
                        cat.DeletePriv = 1;
                        cat.CreatePriv = 1;
                        cat.ManagePriv = 1;
                        cat.Project.ProjectLocalId = 0;
                        
                    }
                    else if (task.DataType == ETNDataType.ENTERPRISE && task.Cat != null && task.Cat.Project != null )
                    {
                        // Enterprise categories read their five permission fields from the item
                        // and share the project object of the task's category. This happens only
                        // when the task carries a category with a project; otherwise the
                        // permissions keep their defaults.
                        cat.ReadPriv = int.Parse( jtoken["READ_PRIV"].ToString().Trim());
                        cat.WritePriv = int.Parse(jtoken["WRITE_PRIV"].ToString().Trim());
                        cat.Project = task.Cat.Project;
                        cat.CreatePriv = int.Parse(jtoken["CREATE_PRIV"].ToString().Trim());
                        cat.DeletePriv = int.Parse(jtoken["DELETE_PRIV"].ToString().Trim());
                        cat.ManagePriv = int.Parse(jtoken["MANAGE_PRIV"].ToString().Trim());
                    }
                    // PCatLocalId temporarily holds the parent's server id, or 0 for none. It is
                    // translated to a local id in the second pass below.
                    long lTemp = long.Parse(jtoken["PARENT_CAT_ID"].ToString().Trim());
                    if (lTemp > 0)
                    {
                        cat.PCatLocalId = lTemp;
                    }
                    else
                    {
                        cat.PCatLocalId = 0;
                    }
                    cat.IsLeaf = 0;
                    cat.State = ESyncState.SYNCHRONIZED;
                    cat.Revision = revision;
                    cat.UserLocalId = TNDataUser.S.UserLocalId;
                    cats.Add(cat);
                }
                // Lookup by server id for the parent fixes below; when the server repeats a CatId,
                // the first occurrence is kept.
                foreach (TNDataCategory item in cats)
                {
                    if (!dicCats.ContainsKey(item.CatId))
                    {
                        dicCats.Add(item.CatId, item);
                    }
                }
                foreach (TNDataCategory item in cats)
                {
                    long value = item.PCatLocalId;
                    if (value != 0)
                    {
                        // The parent lookup runs before FinishSyncCatCmd stores this batch, so a
                        // parent that only arrives in this same batch has no local row yet. For
                        // example, child 12 with parent 7, both new, gives PCatLocalId < 1, and
                        // the child is stored at root with deep 0.
                        item.PCatLocalId = m_Factory.GetICategory().GetCatLocalIdByCatId(TNDataUser.S.UserLocalId, value);
                        if (item.PCatLocalId < 1)
                        {
                            //重新计算 Deep的值,
                            item.Deep = 0;
                            item.PCatLocalId = 0;
                            if (item.Trash == 0 && item.ReadPriv == 1)
                            {
                                // If a redo was already pending when another orphan is found, the
                                // category sync revision is set to 0: on the user for personal
                                // data, on the project for enterprise data.
                                if (TNDataSync.S.RedoInfo.IsRedo)
                                {
                                    if (task.DataType == ETNDataType.PERSONAL)
                                    {
                                        TNDataUser.S.CatSyncRevision = 0;
                                        m_Factory.GetIUser().ChangeCatMinRevision(TNDataUser.S.UserLocalId, 0);
                                    }
                                    else if (task.DataType == ETNDataType.ENTERPRISE)
                                    {
                                        m_Factory.GetIProject().ChangeCatSyncRevision(task.LocalId, 0);
                                    }
                                }
                                // A visible orphan stops the revision from advancing and requests
                                // a redo. If its parent is in the same batch, that parent is
                                // forced to Trash 0 and ReadPriv 1 so it is stored visible.
                                TNDataSync.S.IsReCalculate = false;
                                TNDataSync.S.RedoInfo.IsRedo = true;
                                if (dicCats.ContainsKey(value))
                                {
                                    dicCats[value].Trash = 0;
                                    dicCats[value].ReadPriv = 1;
                                }
                            }
                        }
                    }
                }
                if (cats.Count > 0)
                {
                    // The batch is stored before ResetDeep, so depths are recomputed over the new
                    // rows.
                    m_Factory.GetICategory().FinishSyncCatCmd(cats, task);

                    m_Factory.GetICategory().ResetDeep(TNDataUser.S.UserLocalId);

                    // The revision moves forward only when no orphan cleared IsReCalculate and the
                    // sync has no error: for personal data on the user (store and session),
                    // otherwise on the project by the task's local id.
                    if (TNDataSync.S.IsReCalculate && !TNDataSync.S.IsSyncError)
                    {
                        if (task.DataType == ETNDataType.PERSONAL)
                        {
                            long lrTemp = revision;
                            m_Factory.GetIUser().ChangeCatMinRevision(TNDataUser.S.UserLocalId, lrTemp);
                            TNDataUser.S.CatSyncRevision = lrTemp;
                        }
                        else if (task.DataType == ETNDataType.ENTERPRISE)
                        {
                            m_Factory.GetIProject().ChangeCatSyncRevision(task.LocalId, revision);
                        }
                    }

                    // A fresh factory starts DownLoadFullUser for the session user: argument 1 for
                    // personal data, 2 for any other data type.
                    if (task.DataType == ETNDataType.PERSONAL)
                    {
                        TNFactory factory = new TNFactory();
                        factory.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 1);
                    }
                    else
                    {
                        TNFactory factory = new TNFactory();
                        factory.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 2);
                    }
                    TNDataSync.S.UIInfo.IsRefreshCacheList = true;
                }

            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
            catch (Exception ex)
            {
                // Any other exception, including a failed int or long parse of the category
                // fields, is shown through its Message instead of propagating.
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
        }

        /// <summary>
        /// 处理Sync_Tag命令返回的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSync_TagMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            Dictionary<String, Object> dic;
            // DealWithReturnIsnew returns true when there is nothing to apply: an invalid reply,
            // code 1 or an error code. Only RESULT 0 reaches the parsing below.
            if (DealWithReturnIsnew(data, out dic))
            {
                return;
            }

            try
            {
                // Every tag in the reply gets the single list revision. REVISION is required even
                // when TAGS is empty.
                long revision = long.Parse(dic["REVISION"].ToString().Trim());

                JArray jarray = dic["TAGS"] as JArray;
                if (jarray == null || jarray.Count == 0)
                {
                    return;
                }

                List<TNDataTag> tagDBList = new List<TNDataTag>();
                TNDataTag tagDB = null;
                foreach (JToken item in jarray)
                {
                    tagDB = new TNDataTag();
                    tagDB.TagId = long.Parse(item["TAG_ID"].ToString().Trim());
                    tagDB.TagName = item["TAG_NAME"].ToString().Trim();
                    tagDB.Trash = int.Parse(item["TRASH"].ToString().Trim());
                    tagDB.State = ESyncState.SYNCHRONIZED;
                    tagDB.Revision = revision;
                    tagDB.UserLocalId = TNDataUser.S.UserLocalId;
                    tagDBList.Add(tagDB);
                }
                if (tagDBList.Count > 0)
                {
                    // The tag sync revision is advanced in the store and the session only when the
                    // sync has no error, so a failed run repeats from the old point.
                    m_Factory.GetITag().Finish_Sync_TagList(tagDBList);
                    if (!TNDataSync.S.IsSyncError)
                    {
                        long lTemp = revision;
                        m_Factory.GetIUser().ChangeTagMinRevision(TNDataUser.S.UserLocalId,lTemp);
                        TNDataUser.S.TagSyncRevision = lTemp;
                    }
                    TNDataSync.S.UIInfo.IsRefreshCacheList = true;
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
            catch (Exception ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
        }

        /// <summary>
        /// 处理Sync_User命令返回的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSync_UserMsg(TNSocketData data, TNAction action)
        {
            Dictionary<String, Object> dic;
            // Same gate as the tag sync: only RESULT 0 is applied.
            if (DealWithReturnIsnew(data, out dic))
            {
                return;
            }

            TNDataUser userDB = new TNDataUser();
            userDB.UserId = TNDataUser.S.UserId;
            userDB.UserLocalId = TNDataUser.S.UserLocalId;
            // NICKNAME, REVISION and EMAIL are required. The fields that follow are optional, and
            // their TryParse calls write 0 when a value is present but unreadable.
            userDB.Nickname = dic["NICKNAME"].ToString().Trim();
            userDB.Revision = long.Parse(dic["REVISION"].ToString().Trim());
            userDB.State = ESyncState.SYNCHRONIZED;
            userDB.UserEmail = dic["EMAIL"].ToString().Trim().ToLower();
            if (dic.ContainsKey("EMAIL_VERIFY"))
                int.TryParse(dic["EMAIL_VERIFY"].ToString().Trim(), out userDB.EmailVerify);
            else
                userDB.EmailVerify = -1;
            if (dic.ContainsKey("TOTAL_SPACE"))
                long.TryParse(dic["TOTAL_SPACE"].ToString().Trim(), out userDB.TotalSpace);
            if (dic.ContainsKey("USED_SPACE"))
                long.TryParse(dic["USED_SPACE"].ToString().Trim(), out userDB.UsedSpace);
            if (dic.ContainsKey("CONTRIBUTION"))
                int.TryParse(dic["CONTRIBUTION"].ToString().Trim(), out userDB.Contribution);
            if (dic.ContainsKey("CON_RANK"))
                long.TryParse(dic["CON_RANK"].ToString().Trim(), out userDB.ConRank);

            if (dic.ContainsKey("INVITE_NAME"))
                userDB.InviteUserName = dic["INVITE_NAME"].ToString().Trim();

            // The raw DEFAULT_CAT_ID value goes to Finish_Sync_User through ExpandObject. The key
            // is required, because the dictionary indexer throws when it is missing.
            userDB.ExpandObject = dic["DEFAULT_CAT_ID"];
            try
            {
                m_Factory.GetIUser().Finish_Sync_User(userDB);
                // A revision of -1 in the reply requests a redo and sets both the session's user
                // revision and category sync revision to -1, without copying the profile into the
                // session.
                if (userDB.Revision == -1)
                {
                    TNDataSync.S.RedoInfo.IsRedo = true;
                    TNDataUser.S.Revision = -1;
                    TNDataUser.S.CatSyncRevision = -1;
                }
                else
                {
                    TNDataUser.S.Nickname = userDB.Nickname;
                    TNDataUser.S.Revision = userDB.Revision;
                    TNDataUser.S.UserEmail = userDB.UserEmail;
                    TNDataUser.S.State = ESyncState.SYNCHRONIZED;
                    TNDataUser.S.Status = userDB.Status;
                    TNDataUser.S.EmailVerify = userDB.EmailVerify;
                    TNDataUser.S.TotalSpace = userDB.TotalSpace;
                    TNDataUser.S.UsedSpace = userDB.UsedSpace;
                    TNDataUser.S.Contribution = userDB.Contribution;
                    TNDataUser.S.ConRank = userDB.ConRank;
                    TNDataUser.S.InviteUserName = userDB.InviteUserName;
                    // The default category id that userDB holds after Finish_Sync_User is compared
                    // with the session's. When they differ, the session takes the new id and the
                    // UI is told to refresh the default category.
                    if (TNDataUser.S.DefaultCatLocalId != userDB.DefaultCatLocalId)
                    {
                        TNDataUser.S.DefaultCatLocalId = userDB.DefaultCatLocalId;
                        TNDataSync.S.UIInfo.IsRefreshDefaultCat = true;
                    }
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }

        }

        /// <summary>
        /// 处理Sync_Note命令返回的信息 -- 
        /// 同步列表回复,笔记列表,标签列表解析-->-TNUtils -->必须在此连接之前
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSync_NoteMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息
            Dictionary<String, Object> dic;
            if (!this.CheckNetData(data, out dic))
            {
                return;
            }
            // Note list sync. Code 1 means the list cannot be synced. For enterprise project syncs
            // the category's download flag is then reset.
            int result = int.Parse(dic["RESULT"].ToString().Trim());

            if (result == 1)
            {
                //通知界面不能同步
                if (task.DataType == ETNDataType.ENTERPRISE && task.TopCmdType == ECmdType.UI_SYNC_PROJECT)
                {
                    if (task.Cat != null)
                    {
                        m_Factory.GetICategory().ResetDownloadNoteFlag(task.Cat.CatLocalId);
                    }
                }
                return;
            }
            // Codes above 4 or below 0 show MESSAGE; codes 0 and 2 reach the note list processing
            // below.
            if (result < 0 || result > 4)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString(), null);
                return;

            }

            // Codes 3 and 4 call Sync_Note_NoReadPriv. When the command named a category, that
            // category id is used with isCat 1; otherwise the task's local id is used with isCat
            // 0. Code 4 with a category only adds a log entry.
            if (result == 3 || result == 4)
            {
                ///没有修改
                try
                {
                    TNCmd_SYNC_NOTE cmdValue = task.ExpandObject as TNCmd_SYNC_NOTE;
                    int isCat = 0;
                    long catId = task.LocalId;
                    if (cmdValue.CAT_ID > 0)
                    {
                        catId = cmdValue.CAT_ID;
                        isCat = 1;
                        if (result == 4)
                        {
                            //发生删除cat的冲突
                            TNUtils utils = new TNUtils();
                            utils.WriteLog("result = 4", ELogType.ERROR, "SYNC_NOTE期望结果 result = 3");
                        }
                    }
                    else
                    {
                        isCat = 0;
                    }
                    m_Factory.GetINote().Sync_Note_NoReadPriv(catId, isCat, TNDataUser.S.UserLocalId);
                    TNDataSync.S.UIInfo.IsRefreshNoteList = true;
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                }

                return;

            }
            #region 以下处理有笔记的情况
            // REVISION, LAST_NOTE_ID and NOTES are all optional. A missing NOTES leaves Notes
            // unset, which SendSyncNoteByIdData treats as an empty list.
            TNDataReceiveSyncNote receive = new TNDataReceiveSyncNote();
            if (dic.ContainsKey("REVISION"))
            {
                long.TryParse(dic["REVISION"].ToString().Trim(), out receive.Revision);
            }
            if (dic.ContainsKey("LAST_NOTE_ID"))
            {
                long.TryParse(dic["LAST_NOTE_ID"].ToString().Trim(), out receive.LastNoteId);
            }
            if (dic.ContainsKey("NOTES"))
            {
                receive.Notes = TNDataConverter.JsonConverterToTFromObject<List<TNDataSyncNote>>(dic["NOTES"]);
            }

            //处理结果
            this.SendSync_note_by_Id(receive, action);
            #endregion ---
        }

        /// <summary>
        /// 按NoteID列表获取note
        /// </summary>
        /// <param name="receive"></param>
        /// <param name="action"></param>
        private void SendSync_note_by_Id(TNDataReceiveSyncNote receive, TNAction action)
        {
            // Forwards to the public method with the task taken from the action. That method can
            // also be called directly with a saved reply and task.
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;
            this.SendSyncNoteByIdData(receive, action, task);
        }
        /// <summary>
        /// Walks the note list. Notes the local store already has in the same or a newer revision
        /// are skipped, a placeholder row is inserted for unknown notes, and a SEND_SYNC_NOTE_BY_ID
        /// child command is sent for each remaining note. The stored sync revision moves forward
        /// only after the whole list was handled without error.
        /// </summary>
        public void SendSyncNoteByIdData(TNDataReceiveSyncNote receive, TNAction action,
            TNTaskInfo task)
        {
            TNCmd_SYNC_NOTE cmdValue = task.ExpandObject as TNCmd_SYNC_NOTE;
            TNDataCategory cat = task.Cat;

            // An empty list returns before ResetRevision, so no revision moves. An enterprise
            // category sync still has its download flag reset.
            if (receive == null || receive.Notes == null || receive.Notes.Count == 0)
            {
                if (task.DataType == ETNDataType.ENTERPRISE)
                {
                    if (cmdValue.CAT_ID > 0 && cat != null && cat.CatLocalId > 0)
                    {
                        m_Factory.GetICategory().ResetDownloadNoteFlag(cat.CatLocalId);
                    }
                }
                return;
            }
            try
            {
                TNDataNote note = null;
                long noteId = -1;
                int syncContentFlag = 0;
                bool isHaveOffset = false;
                long offsetNoteId = -1;
                // A saved offset means this list was interrupted earlier. Notes before
                // OffsetNoteId are skipped, and processing resumes at that note.
                TNSyncNoteOffset offset = TNDataSync.S.SyncNoteOffsetList.Find(task);
                if (offset != null)
                {
                    isHaveOffset = true;
                    offsetNoteId = offset.OffsetNoteId;
                }
                foreach (TNDataSyncNote item in receive.Notes)
                {
                    noteId = item.NOTE_ID;
                    // The flag is reset for every note. Only a newly inserted placeholder can
                    // raise it to 1, so notes already stored locally are always requested with
                    // flag 0.
                    syncContentFlag = 0;

                    #region ---- 偏移查找--用于加快偏移值之前的查询--
                    if (isHaveOffset)
                    {
                        if (noteId != offsetNoteId)
                        {
                            continue;
                        }
                        else
                        {
                            isHaveOffset = false;
                        }
                    }
                    #endregion
                    //判断是否暂停,如果暂停
                    if (TNDataSync.S.AllowBreakTask(task))
                    {
                        //添加偏移信息
                        TNDataSync.S.SyncNoteOffsetList.Add(TNDataSync.S.CurrentSyncPhase, task, receive, noteId);
                        // The offset records the current phase, task, the whole reply and the note
                        // not yet processed. A resumed run therefore starts again at this same
                        // note.
                        return;
                    }

                    ///是否继续步骤
                    if (!ContinueNote(task, ref note, noteId, item, cmdValue))
                    {
                        //判断是否已经存在------ --不存在就进行插入，防止重复插入
                        if (note == null)
                        {
                            // ContinueNote leaves note null when the server id is unknown locally.
                            // A placeholder is inserted then, so a note that already exists is
                            // never inserted twice.
                            note = new TNDataNote(true);
                            syncContentFlag = InsertEmptyNote(task, cat, note, noteId, syncContentFlag);
                        }
                        //发送同步单个Note命令
                        TNTaskInfo tk = new TNTaskInfo(ECmdType.SEND_SYNC_NOTE_BY_ID,
                            task.TopCmdType, task.DataType, note.NoteLocalId, note.NoteId);
                        tk.Cat = cat;
                        // The content flag travels in the child task's ExpandObject.
                        // ReceiveSync_Note_By_IDMsg parses it back from there.
                        tk.ExpandObject = syncContentFlag;
                        action.RunChildAction(ECmdType.SocketSend, new object[] { tk, new TNCmd_SYNC_NOTE_BY_ID(note, syncContentFlag) });
                        // A failed send stops the walk, and it also skips ResetRevision, so the
                        // next sync starts from the old revision.
                        if (TNDataSync.S.IsSyncError)
                        {
                            //说明命令发送失败,不能插入下一条了
                            return;
                        }
                    }
                }

                //修改最终的Revision,ProRevision
                ResetRevision(receive, task, cmdValue, cat);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
            catch (Exception ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
        }

        /// <summary>
        /// 如果Note的状态已经是unsync状态,或者不满足插入的条件,就不进行下一步动作了
        /// </summary>
        /// <param name="task"></param>
        /// <param name="noteNew"></param>
        /// <param name="noteId"></param>
        /// <param name="syncNote"></param>
        /// <param name="cmdSync"></param>
        /// <returns></returns>
        private bool ContinueNote(TNTaskInfo task, ref TNDataNote noteNew, long noteId, 
            TNDataSyncNote syncNote, TNCmd_SYNC_NOTE cmdSync)
        {
            //出现数据中的Trash不合法
            if (syncNote.TRASH < 0 || syncNote.TRASH > 2)
            {
                // Returns true when the note needs no by-id request. Trash values outside 0..2 are
                // skipped.
                return true;
            }
            //由于Revision >0 说明 Note已经存取在本地中,既然存储在本地中就不用存储一次它的信息
            if (cmdSync.REVISION <= 0 && syncNote.TRASH != 0)
            {
                // When the command was sent with revision 0 or less, a note the server lists as
                // trashed (1 or 2) is skipped without being stored.
                return true;
            }

            if (syncNote.TRASH == 1 || (syncNote.TRASH == 2 && task.DataType == ETNDataType.ENTERPRISE))
            {
                // Trash 1, or Trash 2 for enterprise data, marks the local copy as trashed by
                // server id with the server revision and refreshes the note list. Personal Trash 2
                // is not handled here and continues.
                m_Factory.GetINote().SetNoteTrashByServerID(TNDataUser.S.UserLocalId, noteId, syncNote.REVISION);
                TNDataSync.S.UIInfo.IsRefreshNoteList = true;
                return true;
            }
            //通过本地主键Id获取该同步新增的Note 1.兼容旧code,修改Note主键Id在本地的值
            noteNew = m_Factory.GetINote().GetSyncNoteByIdCmdData(TNDataUser.S.UserLocalId, noteId, 0);
            // A local copy still in state NEW collides with the server version. A redo is
            // requested instead of downloading.
            if (noteNew != null && noteNew.State == ESyncState.NEW)
            {
                //冲突--
                TNDataSync.S.RedoInfo.IsRedo = true;
                return true;
            }
            //需要取到本地Note的最后变动值,只有当本地Note的Revison小于服务器Note的Revison才需要往后处理
            //否则此Note不需要同步了
            if (noteNew != null && noteNew.Revision >= syncNote.REVISION)
            {
                // Only a server revision newer than the local one leads to a download. For
                // example, local 40 and server 42 returns false, while local 42 and server 42
                // returns true.
                return true;
            }
            // False means send the by-id request; noteNew is the local copy, or null when the note
            // is new.
            return false;
        }

        /// <summary>
        /// 插入空白的Note
        /// </summary>
        /// <param name="task"></param>
        /// <param name="cat"></param>
        /// <param name="noteNew"></param>
        /// <param name="noteId"></param>
        /// <param name="syncContentFlag"></param>
        private int InsertEmptyNote(TNTaskInfo task, TNDataCategory cat, TNDataNote noteNew, long noteId, int syncContentFlag)
        {
            #region ---根据用户的设置修改当前设置--
            // Content is not requested automatically (flag 1) when the user setting for the
            // matching data type turns automatic content sync off.
            if (task.DataType == ETNDataType.PERSONAL && !TNAppParam.UserSetting.AutoSyncNoteContent)
            {
                syncContentFlag = 1;
            }
            else if (task.DataType == ETNDataType.ENTERPRISE && !TNAppParam.UserSetting.AutoSyncProNoteContent)
            {
                syncContentFlag = 1;
            }
            #endregion ---
            noteNew.UserLocalId = TNDataUser.S.UserLocalId;
            noteNew.NoteId = noteId;
            noteNew.State = ESyncState.SYNCHRONIZED;
            // The placeholder has Trash 1, ReadPriv 0 and an empty category. These values stay in
            // place until the by-id reply fills in the real fields.
            noteNew.Trash = 1;
            noteNew.BelongCat = new TNDataCategory();
            noteNew.ReadPriv = 0;
            noteNew.NeedDownloadContent = syncContentFlag;
            // Enterprise placeholders are tied to the project of the synced category when that
            // project has a local id.
            if (task.DataType == ETNDataType.ENTERPRISE 
                && cat !=null && cat.Project != null
                && cat.Project.ProjectLocalId > 0)
                noteNew.ProjectLocalId = cat.Project.ProjectLocalId;
            // The caller uses note.NoteLocalId right after this insert to build the by-id task.
            m_Factory.GetINote().AddNote(noteNew);
            return syncContentFlag;
        }

        /// <summary>
        /// 重设Revision
        /// </summary>
        /// <param name="receive"></param>
        /// <param name="task"></param>
        /// <param name="cmdSync"></param>
        /// <param name="cat"></param>
        private void ResetRevision(TNDataReceiveSyncNote receive, TNTaskInfo task, TNCmd_SYNC_NOTE cmdSync, TNDataCategory cat)
        {
            // After a sync error no revision is moved, so the next run repeats the same list.
            if (TNDataSync.S.IsSyncError)
            {
                //不修改本地的信息
                return;
            }
            // A personal sync of the whole account, with no category in the command, advances the
            // user's note sync revision in the store and the session. A personal sync limited to
            // one category moves nothing.
            if (task.DataType == ETNDataType.PERSONAL && cmdSync.CAT_ID < 1)
            {
                long lTemp = receive.Revision;
                m_Factory.GetIUser().ChangeMinRevision(TNDataUser.S.UserLocalId, lTemp);
                TNDataUser.S.SyncRevision = lTemp;
            }
            else if (task.DataType == ETNDataType.ENTERPRISE )
            {
                // An enterprise category sync only resets that category's download flag. A
                // project-wide sync advances the project's revision instead.
                if (cmdSync.CAT_ID > 0 && cat != null && cat.CatLocalId > 0)
                {
                    m_Factory.GetICategory().ResetDownloadNoteFlag(cat.CatLocalId);
                }
                else if (cmdSync.PROJECT_ID > 0 && cat != null && cat.Project != null && cat.Project.ProjectLocalId > 0)
                {
                    m_Factory.GetIProject().ChangeSyncRevision(cat.Project.ProjectLocalId, receive.Revision);
                    //Pro第一次同步完成
                    if (cmdSync.REVISION <= 0)
                    {
                        // A project sync sent with revision 0 or less is the project's first note
                        // sync, so FinishFirstSyncProNote is also called.
                        m_Factory.GetICategory().FinishFirstSyncProNote(cat.Project.ProjectLocalId);
                    }
                }
            }
        }

        /// <summary>
        /// 对单个Note的处理
        /// 处理笔记内容同步时,返回的结果 --单个Note
        /// 1.修改冲突 发生冲突之后,因为要重新下载笔记,所以说要把下载标志设置为TRUE
        /// 2.修改完毕
        /// 3.冲突且直接下载Note -- 直接替换
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSync_Note_By_IDMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息
            // The content flag is taken from the child task's ExpandObject, where
            // SendSyncNoteByIdData or SendConflict put it. int.Parse throws if it is missing or
            // not numeric.
            int syncContentFlag = int.Parse(task.ExpandObject.ToString().Trim());
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            int result = int.Parse(dic["RESULT"].ToString().Trim());
            // Every code except 1 flags the note list for refresh up front.
            if (result != 1) 
            {
                TNDataSync.S.UIInfo.IsRefreshNoteList = true;
            }
            // RESULT 0 with no other field means the server sent nothing for the note. As with
            // code 1, only the need-download flag is cleared, and only when content was requested
            // (flag other than 1).
            if (result == 0 && dic.Count == 1)
            {
                //服务器没有返回任何信息
                if (syncContentFlag != 1)
                {
                    m_Factory.GetINote().Reset_NeedDownloadContentFlag(task.LocalId);

                    TNDataSync.S.UIInfo.IsRefreshNoteList = true;
                }
                return;
            }
            else if (result == 1)
            {
                if (syncContentFlag != 1)
                {
                    m_Factory.GetINote().Reset_NeedDownloadContentFlag(task.LocalId);
                    TNDataSync.S.UIInfo.IsRefreshNoteList = true;
                }
                return;
            }
            else if (result == 2)
            {
                //Note被删除或者没有读取权限了
                try
                {
                    // Code 2 calls NoteNoReadPriv with mode 4, the server id and the session user.
                    m_Factory.GetINote().NoteNoReadPriv(task.LocalId, 4, task.Id, TNDataUser.S.UserLocalId);
                    TNDataSync.S.UIInfo.IsRefreshNoteList = true;
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                }

                return;
            }
            else if (result == 3)
            {
                ///没有文件内容, --- 
                m_Factory.GetINote().NoteNoContent(task.LocalId, task.Id, TNDataUser.S.UserLocalId);

                return;
            }


            // Only codes outside 0..3 reach this check; code 0 with data falls through to the
            // normal path.
            if (result < 0 || result > 3)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString(), null);
                return;
            }

            ////正常处理
            try
            {
                TNDataNote noteTemp = new TNDataNote();
                // The note is reported as downloaded before it is parsed and stored, so it is
                // reported even if storing then fails.
                TNDataSync.S.UIInfo.AddDownNote(task.LocalId);
                GetTNDataNote(task, syncContentFlag, dic, noteTemp);
                m_Factory.GetINote().FinishSyncNoteByIdCmd(noteTemp);
                // The need-download flag is cleared only when content was requested, which mirrors
                // the empty-reply paths above.
                if (syncContentFlag != 1)
                {
                    m_Factory.GetINote().Reset_NeedDownloadContentFlag(task.LocalId);
                }
                TNDataSync.S.UIInfo.IsRefreshNoteList = true;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
            catch (Exception ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds a note from a by-id reply. The sections are the counters, content, the metadata
        /// (present only when CAT_ID is present), the tags and the attachments. The one REVISION is
        /// stamped on the note, its tags and its attachments.
        /// </summary>
        private static void GetTNDataNote(TNTaskInfo task, int flag, Dictionary<String, Object> dic, TNDataNote noteTemp)
        {
            
            long revision = long.Parse(dic["REVISION"].ToString().Trim());
            noteTemp.UserLocalId = TNDataUser.S.UserLocalId;
            noteTemp.NoteLocalId = task.LocalId;
            noteTemp.Revision = revision;
            noteTemp.NeedDownloadContent = flag;
            // COM_COUNT and COM_LATEST_REVISION come as a pair. Without them ComCount is -1 and
            // ComLatestRevision is not set.
            if (dic.ContainsKey("COM_COUNT"))
            {
                noteTemp.ComCount = int.Parse(dic["COM_COUNT"].ToString().Trim());
                noteTemp.ComLatestRevision = long.Parse(dic["COM_LATEST_REVISION"].ToString().Trim());
            }
            else
                noteTemp.ComCount = -1;
            // Content is taken only when both CONTENT and CONTENT_DIGEST are present; otherwise
            // both fields are left null.
            if (!dic.ContainsKey("CONTENT") || !dic.ContainsKey("CONTENT_DIGEST"))
            {
                noteTemp.Content = null;
                noteTemp.ContentDigest = null;
            }
            else
            {
                noteTemp.Content = dic["CONTENT"].ToString().Trim();
                //解决旧离线客户端保存 0002840: 同步笔记到其他设备时出现异常
                noteTemp.ContentDigest = dic["CONTENT_DIGEST"].ToString().Trim();
                // A digest that is not exactly 32 characters long is replaced by a fixed
                // 32-character value, so the stored digest always has that length.
                if (noteTemp.ContentDigest.Length != 32)
                {
                    noteTemp.ContentDigest = "D4E9C8094CB7F4A938E044D1DD0C1117";
                }
            }

            // CAT_ID acts as the marker for full metadata. With it, the many required fields below
            // are parsed; without it, BelongCat is null and the metadata fields are not set.
            if (dic.ContainsKey("CAT_ID"))
            {
                noteTemp.NoteId = long.Parse(dic["NOTE_ID"].ToString().Trim());
                noteTemp.Trash = int.Parse(dic["TRASH"].ToString().Trim());
                noteTemp.BelongCat = new TNDataCategory();
                noteTemp.BelongCat.CatId = long.Parse(dic["CAT_ID"].ToString().Trim());
                if (!dic.ContainsKey("TITLE"))
                {
                    noteTemp.Title = null;
                }
                else
                {
                    noteTemp.Title = dic["TITLE"].ToString().Trim();
                }
                noteTemp.Client = dic["CLIENT"].ToString().Trim();
                noteTemp.Source = dic["SOURCE"].ToString().Trim();
                noteTemp.CreateTime = TNTimeConverter.TicksToDateTime(long.Parse(dic["CREATE_TIME"].ToString().Trim()));
                noteTemp.LastUpdate = TNTimeConverter.TicksToDateTime(long.Parse(dic["LAST_UPDATE"].ToString().Trim()));
                noteTemp.LastAccess = TNTimeConverter.TicksToDateTime(long.Parse(dic["LAST_ACCESS"].ToString().Trim()));
                noteTemp.AccessTimes = int.Parse(dic["ACCESS_TIMES"].ToString().Trim());
                noteTemp.State = ESyncState.SYNCHRONIZED;
                noteTemp.Share = int.Parse(dic["IS_PUBLIC"].ToString().Trim());
                noteTemp.AllowComment = int.Parse(dic["ALLOW_COMMENT"].ToString().Trim());
                // Permission fields are optional. Missing ones keep the values a new TNDataNote
                // starts with.
                if (dic.ContainsKey("READ_PRIV"))
                    noteTemp.ReadPriv = int.Parse(dic["READ_PRIV"].ToString().Trim());
                if (dic.ContainsKey("WRITE_PRIV"))
                    noteTemp.WritePriv = int.Parse(dic["WRITE_PRIV"].ToString().Trim());
                if (dic.ContainsKey("DELETE_PRIV"))
                    noteTemp.DeletePriv = int.Parse(dic["DELETE_PRIV"].ToString().Trim());
                if (dic.ContainsKey("MANAGE_PRIV"))
                    noteTemp.ManagePriv = int.Parse(dic["MANAGE_PRIV"].ToString().Trim());
                if (dic.ContainsKey("SHARE_PASSWORD"))
                {
                    noteTemp.SharePassword = dic["SHARE_PASSWORD"].ToString().Trim();
                }
                noteTemp.CreateUserId = long.Parse(dic["USER_ID"].ToString().Trim());
                noteTemp.CreatorNickname = dic["NICKNAME"].ToString().Trim();
                noteTemp.LbsLongitude = int.Parse(dic["LBS_LONGITUDE"].ToString().Trim());
                noteTemp.LbsLatitude = int.Parse(dic["LBS_LATITUDE"].ToString().Trim());
                noteTemp.LbsRadius = int.Parse(dic["LBS_RADIUS"].ToString().Trim());
                noteTemp.LbsAddress = dic["LBS_ADDRESS"].ToString().Trim();
                noteTemp.SourceShowText = dic["SOURCE_SHOW_TEXT"].ToString().Trim();
                noteTemp.SourceHyperLink = dic["SOURCE_HYPERLINK"].ToString().Trim();
            }
            else
            {
                noteTemp.BelongCat = null;
            }

            #region 处理标签

            // Tags are read only for personal data. When TAGS is present but empty, the tag list
            // is left as the new note built it; in every other case outside this branch it is
            // cleared.
            if (task.DataType == ETNDataType.PERSONAL && dic.ContainsKey("TAGS"))
            {
                //Note中的Tag信息
                JArray jarray = dic["TAGS"] as JArray;
                if (jarray != null && jarray.Count > 0)
                {
                    List<TNDataTag> dbList = new List<TNDataTag>();
                    TNDataTag dbTag = null;
                    foreach (JToken item in jarray)
                    {
                        dbTag = new TNDataTag();
                        dbTag.TagId = long.Parse(item["TAG_ID"].ToString().Trim());
                        dbTag.Trash = int.Parse(item["TRASH"].ToString().Trim());

                        dbTag.Revision = revision;
                        dbTag.State = ESyncState.SYNCHRONIZED;
                        dbList.Add(dbTag);
                    }
                    if (dbList.Count != 0)
                    {
                        noteTemp.NoteTagList.Clear();
                        noteTemp.NoteTagList.AddRange(dbList.ToArray());
                    }

                }
            }
            else
            {
                noteTemp.NoteTagList.Clear();
            }
            #endregion ---

            #region 处理附件信息

            // A non-empty ATTS array replaces the attachment list. An empty array leaves it
            // untouched, and a missing key clears it.
            if (dic.ContainsKey("ATTS"))
            {
                JArray jarray = dic["ATTS"] as JArray;
                if (jarray != null && jarray.Count > 0)
                {
                    List<TNDataAttachment> attDBList = new List<TNDataAttachment>();
                    TNDataAttachment att = null;
                    foreach (JToken item in jarray)
                    {
                        att = new TNDataAttachment();
                        att.AttId = long.Parse(item["ATT_ID"].ToString().Trim());
                        att.AttName = item["ATT_NAME"].ToString().Trim();
                        att.Type = (EAttExtension)int.Parse(item["TYPE"].ToString().Trim());
                        att.Trash = int.Parse(item["TRASH"].ToString().Trim());
                        att.Revision = revision;
                        att.Size = int.Parse(item["SIZE"].ToString().Trim());
                        att.CreateTime = TNTimeConverter.TicksToDateTime(long.Parse(item["CREATE_TIME"].ToString().Trim()));
                        att.LastAccess = TNTimeConverter.TicksToDateTime(long.Parse(item["LAST_ACCESS"].ToString().Trim()));
                        att.Digest = item["DIGEST"].ToString().Trim();
                        att.AccessTimes = int.Parse(item["ACCESS_TIMES"].ToString().Trim());
                        att.State = ESyncState.SYNCHRONIZED;
                        // An unreadable SERVER_UPLOAD_FLAG becomes -1, while an unreadable
                        // NETDISK_UPLOAD_FLAG becomes 0 through TryParse.
                        if (!int.TryParse(item["SERVER_UPLOAD_FLAG"].ToString().Trim(), out att.ServerUploadFlag))
                        {
                            att.ServerUploadFlag = -1;
                        }
                        int.TryParse(item["NETDISK_UPLOAD_FLAG"].ToString().Trim(), out att.NetdiskUploadFlag);
                        // NETDISK_URL is optional; the JToken indexer yields null when the key is
                        // absent.
                        if (item["NETDISK_URL"]!= null)
                            att.NetdiskUrl = item["NETDISK_URL"].ToString().Trim();
                        attDBList.Add(att);
                    }
                    noteTemp.NoteAttList.Clear();
                    if (attDBList.Count > 0)
                        noteTemp.NoteAttList.AddRange(attDBList.ToArray());
                }
            }
            else
            {
                noteTemp.NoteAttList.Clear();
            }
            #endregion ---
        }

        /// <summary>
        /// 处理Sync_Project命令返回的信息 --可能会发生和Note类似的情况
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSync_ProjectMsg(TNSocketData data, TNAction action)
        {

            Dictionary<String, Object> dic;
            if (!this.CheckNetData(data, out dic))
            {
                return;
            }
            // Project list sync: int.Parse throws on a bad RESULT, codes outside 0..1 show the
            // reply, and code 1 means there is nothing new.
            int result = int.Parse(dic["RESULT"].ToString().Trim());
            if (result < 0 || result > 1)
            {
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }
            else if (result == 1)
            {
                //找不到信息，不处理,接着向下进行发送命令
                return;
            }

            long revision = long.Parse(dic["REVISION"].ToString().Trim());

            // PROJECTS is required on success, and each entry needs all the listed fields. Parsing
            // happens outside the try block, so a malformed entry throws.
            JArray jarray = dic["PROJECTS"] as JArray;
            List<TNDataProject> result0 = new List<TNDataProject>();
            TNDataProject item = null;
            foreach (JToken jtoken in jarray)
            {
                item = new TNDataProject();

                item.ProjectId = long.Parse(jtoken["PROJECT_ID"].ToString().Trim());
                item.ProjectName = jtoken["PROJECT_NAME"].ToString().Trim();
                item.Intro = jtoken["INTRO"].ToString().Trim();
                item.ReadPriv = int.Parse(jtoken["READ_PRIV"].ToString().Trim());
                item.WritePriv = int.Parse(jtoken["WRITE_PRIV"].ToString().Trim());
                item.CreatePriv = int.Parse(jtoken["CREATE_PRIV"].ToString().Trim());
                item.DeletePriv = int.Parse(jtoken["DELETE_PRIV"].ToString().Trim());
                item.ManagePriv = int.Parse(jtoken["MANAGE_PRIV"].ToString().Trim());
                item.Nickname = jtoken["NICKNAME"].ToString().Trim();
                item.UserLocalId = TNDataUser.S.UserLocalId;
                result0.Add(item);
            }
            try
            {
                // The list is stored before the project sync revision moves. The session and the
                // store then both get the new revision.
                m_Factory.GetIProject().FinishSyncProjectListCmd(result0);
                TNDataUser.S.ProSyncRevision = revision;
                m_Factory.GetIUser().ChangeProMinRevision(TNDataUser.S.UserLocalId, revision);
                TNDataSync.S.UIInfo.IsRefreshCacheList = true;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.Message, ex);
            }
        }

        /// <summary>
        /// 处理 增量 Comment命令返回的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSync_CommentMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息
            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }
            // Comment sync: int.Parse throws on a bad RESULT, and codes outside 0..2 show the
            // reply.
            int result = int.Parse(dic["RESULT"].ToString().Trim());

            if (result < 0 || result > 2)
            {
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }

            try
            {
                // Code 1 calls RepairRevision_Sync_Comment for the note.
                if (result == 1)
                {
                    //已经是最新版本
                    m_Factory.GetINote().RepairRevision_Sync_Comment(task.LocalId);
                    return;
                }
                // Code 2 marks the note through NoteNoReadPriv with mode 1 and refreshes the note
                // list.
                if (result == 2)
                {
                    m_Factory.GetINote().NoteNoReadPriv(task.LocalId, 1, 0, 0);
                    TNDataSync.S.UIInfo.IsRefreshNoteList = true;
                    return;
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
            // REVISION and the COMMENTS array are required for code 0. Every comment is keyed to
            // the task's local note.
            long revision = long.Parse(dic["REVISION"].ToString().Trim());

            List<TNDataComment> listTemp = new List<TNDataComment>();


            JArray jarray = dic["COMMENTS"] as JArray;

            TNDataComment item = null;
            foreach (JToken jtoken in jarray)
            {
                // Status is 0 when STATUS equals "active" under a case-insensitive comparison; any
                // other value gives 1.
                item = new TNDataComment();
                item.NoteLocalId = task.LocalId;
                item.CommentId = long.Parse(jtoken["COMMENT_ID"].ToString().Trim());
                item.PostTime = TNTimeConverter.TicksToDateTime(long.Parse(jtoken["POST_TIME"].ToString().Trim()));
                item.Content = jtoken["COMMENT_CONTENT"].ToString().Trim();
                //回帖可以被删除,如果别人删除则在界面列表中不显示它,点击时做判断
                item.Status = jtoken["STATUS"].ToString().Trim().Equals("active", StringComparison.CurrentCultureIgnoreCase) ? 0 : 1;
                item.UserId = long.Parse(jtoken["USER_ID"].ToString().Trim());
                item.Username = jtoken["NICKNAME"].ToString().Trim();
                listTemp.Add(item);
            }
            try
            {
                // After storing, the note list is refreshed and the note is reported as
                // downloaded.
                m_Factory.GetINote().Finish_Sync_Comment(listTemp, revision);
                TNDataSync.S.UIInfo.IsRefreshNoteList = true;
                TNDataSync.S.UIInfo.AddDownNote(task.LocalId);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }

        #endregion ---

        #region ---  Cmd : 其他
        /// <summary>
        /// 获取未读的LIST
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveGet_Unread_ListMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息

            Dictionary<String, Object> dic;

            if (!this.CheckNetData(data, out dic))
            {
                return;
            }
            //服务器返回集合
            int result = -1;
            // Only RESULT 0 is handled. Every other code, including an unreadable one, ends the
            // method silently.
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);

            if (result != 0)
            {
                return;
            }

            //需要处理获取未读后 所以的操作,同时获取多个Pro未读只能在前端控制
            List<TNDataNote> dbList = new List<TNDataNote>();
            // A missing or empty UNREAD_NOTES leaves the list empty, but the empty list is still
            // passed to FinishGet_Unread_List for the project.
            JArray jarray = dic["UNREAD_NOTES"] as JArray;

            TNDataNote item = null;
            if (jarray != null && jarray.Count > 0)
            {
                foreach (JToken jtoken in jarray)
                {
                    item = new TNDataNote();

                    // An unreadable NOTE_ID becomes 0, while UNREAD_TIME must parse.
                    long.TryParse(jtoken["NOTE_ID"].ToString().Trim(), out item.NoteId);
                    item.UpdateNickname = jtoken["NICKNAME"].ToString().Trim();
                    item.UnreadTime = TNTimeConverter.TicksToDateTime(long.Parse(jtoken["UNREAD_TIME"].ToString().Trim()));
                    item.UserLocalId = TNDataUser.S.UserLocalId;
                    item.ProjectLocalId = task.LocalId;
                    dbList.Add(item);
                }
            }
            try
            {
                // task.LocalId is the project's local id here; it is also stamped on every unread
                // entry as ProjectLocalId.
                m_Factory.GetINote().FinishGet_Unread_List(dbList, task.LocalId);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }


        /// <summary>
        /// 设置笔记已读
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSet_Note_ReadedMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息

            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }
            //服务器返回集合
            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // Only RESULT 0 is applied; other codes return silently.
            if (result != 0)
            {
                return;
            }
            //同步该笔记的最近访问时间, 从未读列表中删除该笔记
            try
            {
                // op is 1 when the top-level command is UI_SHARE_NOTE_SAVE and 0 otherwise. The
                // note is identified by its server id, task.Id.
                int op = 0;
                if (task.TopCmdType == ECmdType.UI_SHARE_NOTE_SAVE)
                {
                    op = 1;
                }
                m_Factory.GetINote().Finish_Set_Note_Readed(task.Id, TNDataUser.S.UserLocalId, op);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }
        #endregion ---

        #region --- 附近相关 -------

        /// <summary>
        /// Starts an attachment upload. Code 1 resets the upload flags locally, and code 2 calls
        /// SetUploadFileNoWritePriv. Code 0 loops over SEND_UPLOAD_ATT_FILE child commands from the
        /// offset the server reports. The loop ends when a block finishes the file, an interrupt or
        /// sync error occurs, or the offset stops moving.
        /// </summary>
        public void ReceiveUpload_AttMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo;

            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            //服务器返回集合
            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // Codes above 2 or below 0 show MESSAGE.
            if (result > 2 || result < 0)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString().Trim(), null);
                return;
            }

            //应该增加一个命令发送数据. -- 上传命令不用开启线程？ 生成 上传数据 就容易了
            if (result == 1)
            {
                //中断数据上传 如果 已经有REVISION信息了(上传命令时不可能已经有了)

                try
                {
                    // Code 1 stores the attachment with upload flags 0 and DownloadSize 0. The
                    // revision is -1 unless the reply carries one; an unreadable value becomes 0.
                    TNDataAttachment entity = new TNDataAttachment();
                    entity.AttId = task.Id;
                    entity.AttLocalId = task.LocalId;
                    entity.Revision = -1;
                    entity.DownloadSize = 0;
                    if (dic.ContainsKey("REVISION"))
                    {
                        long.TryParse(dic["REVISION"].ToString().Trim(), out entity.Revision);
                    }

                    entity.UploadFlag = 0;
                    entity.ServerUploadFlag = 0;
                    m_Factory.GetIAttachment().SetAttParam(entity);

                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                }
                return;
            }

            //revision冲突--就当把自己设置好的信息刷新掉.由于这儿不知道Revision 所以没有办法修改Revision
            if (result == 2)
            {
                // 1.把本地附件的AttId 改为0 ,2.刷新本地Note的AttId
                try
                {
                    // Code 2 calls SetUploadFileNoWritePriv for the local attachment and stops.
                    m_Factory.GetIAttachment().SetUploadFileNoWritePriv(task.LocalId);
                }
                catch(TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                }
                return;
            }

            // UPLOAD_SIZE is the offset to resume from. It stays 0 when the key is missing or
            // unreadable.
            long uploadSize = 0;
            if (dic.ContainsKey("UPLOAD_SIZE"))
            {
                long.TryParse(dic["UPLOAD_SIZE"].ToString().Trim(), out uploadSize);

            }
            // The attachment being uploaded must travel in ExpandObject; otherwise a TNException
            // is thrown out of the handler.
            TNDataAttachment dataEntity = task.ExpandObject as TNDataAttachment;
            if (dataEntity == null)
            {
                throw new TNException("SendUpload_Att_FileMsg 逻辑错误!", null, "SyncSendMsg", "Client");
            }
            bool uploadFinish = false;

            long lastUploadSize = uploadSize;
            int repeat = 0;
            long tempSize = -1;
            // Each pass checks for an interrupt before sending, so a paused sync stops between
            // blocks.
            while (!uploadFinish)
            {
                if (TNDataSync.S.AllowBreakTask(task))
                {
                    //中断上传
                    return;
                }

                TNTaskInfo tk = new TNTaskInfo(ECmdType.SEND_UPLOAD_ATT_FILE, task.TopCmdType, task.DataType,
                    dataEntity.AttLocalId, dataEntity.AttId, null, dataEntity);
                // Each block is sent from lastUploadSize. The child's reply handler,
                // ReceiveUpload_Att_FileMsg, writes a [finished, next size] pair into outputs.
                action.RunChildAction(ECmdType.SocketSend_att, new object[] { tk, dataEntity, lastUploadSize });
                //如果存在输出值 -- 
                if (action.Outputs.Count == 2)
                {
                    // Outputs are read only when exactly two are present. Otherwise lastUploadSize
                    // keeps its old value, which the repeat check below counts as a block that did
                    // not advance.
                    bool.TryParse(action.Outputs[0].ToString().Trim(), out uploadFinish);
                    long.TryParse(action.Outputs[1].ToString().Trim(), out lastUploadSize);
                }
                // A sync error leaves the loop at once.
                if (TNDataSync.S.IsSyncError)
                {
                    break;
                }
                //当由于错误的文件块的连续发送两次相同的数据只发送一次
                if (lastUploadSize == tempSize)
                {
                    // Upload stops after two consecutive passes that report the offset already
                    // seen. For example, sizes 400, 400, 400 stop on the third reply, and the
                    // attachment is passed to AddUnDownlaod.
                    repeat++;
                    if (repeat >= 2)
                    {
                        //不能跳跃--等后续命令
                        TNDataSync.S.OffsetInfo.AddUnDownlaod(dataEntity);
                        break;
                    }
                    continue;
                }

                // Any progress resets the repeat counter and records the new offset.
                tempSize = lastUploadSize;
                repeat = 0;
            }
        }

        /// <summary>
        ///线程任务 --操作--完成文件上传操作
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveUpload_Att_FileMsg(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息

            Dictionary<String, Object> dic;
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // Codes above 1 or below 0 are errors. -114 and -113 are logged with the note and
            // report (true, 0) so the upload loop treats the file as done; other errors only show
            // the reply and leave outputs unchanged.
            if (result < 0 || result > 1)
            {
                if (result == -114 || result == -113)
                {
                    TNDataNote note = m_Factory.GetIAttachment().GetNoteByAttLocalId(task.LocalId);
                    if (note != null)
                    {
                        TNUtils utils = new TNUtils();
                        utils.WriteLog(TNDataConverter.SerializeToString(note), ELogType.ERROR, " UPLOAD_ATT_FILE Result: " + result);
                    }
                    action.Outputs.Clear();
                    action.Outputs.Add(true);
                    action.Outputs.Add(0);
                    return;
                }
                //错误处理
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }

            //如果状态成功--改为NoUpload 更改附件的条目
            if (result == 1)  //-不再发送此条附件信息 Att 附件已经上传过了
            {
                // Code 1 calls SetUploadFileNoWritePriv and reports (true, 0) so the upload loop
                // stops.
                try
                {
                    m_Factory.GetIAttachment().SetUploadFileNoWritePriv(task.LocalId);
                    action.Outputs.Clear();
                    action.Outputs.Add(true);
                    action.Outputs.Add(0);
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                }

                return;
            }

            //如果Revision冲突 --- 说明空白的文件上传了一部分，有可能已经达到文件的最后一部分.需要做文件验证
            long revision = -1;
            // REVISION and UPLOAD_SIZE are optional; a missing or unreadable UPLOAD_SIZE resumes
            // from 0.
            if (dic.ContainsKey("REVISION"))
            {
                long.TryParse(dic["REVISION"].ToString().Trim(), out revision);
            }
            long uploadSize = 0;
            if (dic.ContainsKey("UPLOAD_SIZE"))
            {
                //uploadSied可能会返回空值
                long.TryParse(dic["UPLOAD_SIZE"].ToString().Trim(), out uploadSize);

            }

            try
            {
                // Upload flags stay -1 while the file is partial and become 0 once the server has
                // at least Size bytes. The attachment row is stored either way.
                TNDataAttachment att = new TNDataAttachment();
                att.AttId = task.Id;
                att.AttLocalId = task.LocalId;
                att.DownloadSize = 0;
                att.UploadFlag = -1;
                att.ServerUploadFlag = -1;
                if (uploadSize >= (task.ExpandObject as TNDataAttachment).Size)
                {
                    att.UploadFlag = 0;
                    att.ServerUploadFlag = 0;
                }

                //由于从服务器获取的值
                att.Revision = revision;
                m_Factory.GetIAttachment().SetAttParam(att);
                // Partial progress reports (false, server size) so the loop sends the next block
                // from there. For example, Size 1000 and UPLOAD_SIZE 600 give (false, 600), while
                // 1000 gives (true, 0).
                action.Outputs.Clear();
                action.Outputs.Add(false);
                action.Outputs.Add(uploadSize);
                // On completion the attachment object the task carries also gets flags 0, so its
                // holder sees the finished state.
                if (uploadSize >= (task.ExpandObject as TNDataAttachment).Size)
                {
                    action.Outputs.Clear();
                    action.Outputs.Add(true);
                    action.Outputs.Add(0);
                    (task.ExpandObject as TNDataAttachment).UploadFlag = 0;
                    (task.ExpandObject as TNDataAttachment).ServerUploadFlag = 0;
                }
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                // A store failure reports (true, 0), which ends the upload loop instead of
                // retrying.
                action.Outputs.Clear();
                action.Outputs.Add(true);
                action.Outputs.Add(0);
            }
        }

        /// <summary>
        /// 回复服务器同步附件命令发送数据后的结果  
        /// </summary>
        /// <param name="data"></param>
        /// <param name="action"></param>
        public void ReceiveSync_Att_Data_By_Id(TNSocketData data, TNAction action)
        {
            TNTaskInfo task = ((List<object>)action.Inputs)[0] as TNTaskInfo; //附加信息

            // Handles one reply of an attachment download. A JSON reply is a status, and a binary
            // reply is the next block of file data. The attachment being downloaded must be in
            // ExpandObject; otherwise a TNException is thrown.
            TNDataAttachment entity = task.ExpandObject as TNDataAttachment;
            if (entity == null)
            {
                throw new TNException("ReceiveSync_Att_Data_By_Id 逻辑错误!", null, "SyncReceiveMsg", "Client");
            }

            Dictionary<String, Object> dic;

            ///没有有服务端返回的任何参数,得到的数据是Byte!
            if (data.Type != (int)TNCmd_SyncReturn.BinaryDataBlock)
            {
                // A non-binary reply must be JSON status data; anything else is rejected by
                // CheckNetData.
                if (!CheckNetData(data, out dic))
                {
                    return;
                }

                // -999 is kept only when RESULT is absent; an unreadable RESULT becomes 0.
                int reuslt = -999;
                if (dic.ContainsKey("RESULT"))
                {
                    int.TryParse(dic["RESULT"].ToString().Trim(), out reuslt);
                }

                // Code 1 calls NoteNoReadPriv for the attachment's local id with mode 2 and
                // reports true to the caller.
                if (reuslt == 1) //-Note没有读取权限
                {
                    m_Factory.GetINote().NoteNoReadPriv(entity.AttLocalId, 2, 0, 0);
                    action.Outputs.Clear();
                    action.Outputs.Add(true);
                    return;
                }

                // Codes -121 and -123 log the owning note and call FinishDownloadAtt for the
                // attachment.
                if (reuslt == -121 || reuslt == -123)
                {
                    //在存储附件时 条目却不存在
                    TNDataNote note = m_Factory.GetIAttachment().GetNoteByAttLocalId(entity.AttLocalId);
                    if (note != null)
                    {
                        TNUtils utils = new TNUtils();
                        utils.WriteLog(TNDataConverter.SerializeToString(note), ELogType.ERROR, string.Format("SyncAttDataById result = {0}", reuslt));
                    }
                    m_Factory.GetIAttachment().FinishDownloadAtt(entity.AttLocalId);
                }
                // Every JSON reply except code 1 ends here with the reply shown, including RESULT
                // 0.
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }

            //文件名 = @temp/idx.lh
            string path = string.Format("{0}{1}", TNAppParam.AttPath, entity.Path);
            ////更改已载大小

            entity.DownloadSize += data.Data.Length;
            // While data is arriving, DownloadSize accumulates on the attachment object from the
            // task and UploadFlag is 1. The next lines reset it to 0 only once the file is
            // verified.
            entity.UploadFlag = 1;
            entity.ServerUploadFlag = 0;
            // A failed append discards the partial file and returns without storing progress, so
            // the stored DownloadSize is not advanced.
            bool isSucess= fileTools.WriteFileAppend(path, data.Data);
            if ( !isSucess)
            {
                entity.DownloadSize = 0;
                fileTools.DelFile(path);
                TNDataSync.S.SetShowMsgParam(string.Format(" Att: 追加文件失败! [Localid :{0}] [ id :{1}]",
                    entity.AttLocalId, entity.AttId), null);
                return;
            }
            // Each branch below ends in SetAttParam, so the size, reset or finished state is
            // stored after every block. For example, Size 5000 with blocks 2048, 2048 and 904
            // stores 2048, then 4096, then verifies at 5000.
            try
            {
                ///4. --> 在DownloadSize === Size 出进行判断
                if (entity.DownloadSize > entity.Size)
                {
                    // More bytes than Size means the data is inconsistent. The file is deleted and
                    // DownloadSize goes back to 0.
                    entity.DownloadSize = 0;
                    fileTools.DelFile(path);
                    TNDataSync.S.SetShowMsgParam(string.Format(" Att: 文件长度超过数据库中保存的size字段! [DownloadSize:{0}] [DBSize:{1}] [Localid :{2}] [ id :{3}]",
                        entity.DownloadSize, entity.Size, entity.AttLocalId, entity.AttId), null);
                }
                else if (entity.DownloadSize == entity.Size)
                {
                    ///判断MD5
                    string md5 = TNDataConverter.GetFileMD5String(path);
                    // At exactly Size the file's MD5 string is compared with the stored digest
                    // using ordinal string equality. A mismatch deletes the file and resets the
                    // size.
                    if (md5 == entity.Digest)
                    {
                        // A match clears UploadFlag, reports the note, removes the attachment from
                        // the pending-download list and outputs true.
                        entity.UploadFlag = 0;
                        TNDataSync.S.UIInfo.AddDownAttNote(entity.NoteLocalId);
                        TNDataSync.S.OffsetInfo.RemoveUnDownload(entity.AttLocalId);
                        action.Outputs.Clear();
                        action.Outputs.Add(true);
                    }
                    else
                    {
                        //文件大小已经和数据库中的相同了 但是MD5不相同,说明这儿取得的数据是有误的--
                        entity.DownloadSize = 0;
                        fileTools.DelFile(path);
                        TNDataSync.S.SetShowMsgParam(string.Format(" Att: MD5 不统一 [FileMD5:{0}] [DBMD5:{1}] [Localid :{2}] [ id :{3}]",
                            md5, entity.Digest, entity.AttLocalId, entity.AttId), null);
                    }
                }

                ///存储进度
                m_Factory.GetIAttachment().SetAttParam(entity);

            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
            }
        }
        #endregion ---

        #region --- 附近相关修改和{获取附件信息,获取已绑定的第三方列表,解绑inding}
        public void ReceiveUpdate_Token(TNSocketData data, TNAction action)
        {
            Dictionary<String, Object> dic = null;
            //验证数据的合法性
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // Any non-zero or unreadable-as-non-zero RESULT is logged with the whole reply and
            // shown; success changes nothing.
            if (result != 0)
            {
                TNUtils util = new TNUtils();
                util.WriteLog(dic, ELogType.ERROR, "ReceiveUpdate_Token");
                TNDataSync.S.SetShowMsgParam(dic);
            }
        }

        public void ReceiveUpload_Att_Netdisk(TNSocketData data, TNAction action)
        {
            Dictionary<String, Object> dic = null;
            //验证数据的合法性
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // Same as the token update: failure is shown and logged, and success has no local
            // effect.
            if (result != 0)
            {
                TNDataSync.S.SetShowMsgParam(dic); 
                TNUtils util = new TNUtils(); 
                util.WriteLog(dic, ELogType.ERROR, "ReceiveUpload_Att_Netdisk");
            }
        }

        public void ReceiveGet_Binding_List(TNSocketData data, TNAction action)
        {
            Dictionary<String, Object> dic = null;
            //验证数据的合法性
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // Only RESULT 0 replaces the binding list; other codes show the reply.
            if (result != 0)
            {
                TNDataSync.S.SetShowMsgParam(dic);
                return;
            }

            List<TNDataReceiveGet_Binding_List> bindings = TNDataConverter.JsonConverterToTFromObject<List<TNDataReceiveGet_Binding_List>>(dic["BINDINGS"]);
            // The list is cleared even when BINDINGS converts to null or an empty list, so the
            // result always matches the latest successful reply.
            TNAppParam.BindingList.Clear();
            if (bindings != null && bindings.Count > 0)
            {
                TNAppParam.BindingList.AddRange(bindings.ToArray());
            }
        }

        public void ReceiveUn_Binding(TNSocketData data, TNAction action)
        {
            Dictionary<String, Object> dic = null;
            //验证数据的合法性
            if (!CheckNetData(data, out dic))
            {
                return;
            }

            int result = -1;
            // The outcome reaches the caller only through the task's Result; an unreadable RESULT
            // becomes 0.
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            ((TNTaskInfo)((List<object>)action.Inputs)[0]).Result = result;
        }
        #endregion ---

        #region ------------------- 辅助方法 -------------------------

        /// <summary>
        /// 检查验证网络返回的数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        private Boolean CheckNetData(TNSocketData data, out Dictionary<String, Object> dic)
        {
            // Only ErrorOrJsonData replies are accepted. Binary data blocks and other types are
            // rejected with dic set to null.
            if (data.Type != (int)TNCmd_SyncReturn.ErrorOrJsonData)
            {
                TNDataSync.S.SetShowMsgParam("系统逻辑错误", null);
                dic = null;
                return false;
            }
            // The factory is created here on first use; handlers use m_Factory only after this
            // check.
            if (m_Factory == null)
                m_Factory = new TNFactory();

            dic = (Dictionary<String, Object>)TNDataConverter.Deserialize(data.Data);
            // dic is null when deserialization produced nothing; callers must not read it after a
            // false return.
            if (dic == null)
            {
                TNDataSync.S.SetShowMsgParam("接收到不合法数据", null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断是否发生冲突--如果冲突开启彻底冲突线程
        /// </summary>
        /// <param name="task"></param>
        /// <param name="dic"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private Boolean IsConflict(TNTaskInfo task, Dictionary<String, Object> dic, TNAction action)
        {
            ///处理是否冲突的返回数据
            int result = int.Parse(dic["RESULT"].ToString().Trim());
            // Returns true whenever the caller must stop. Only RESULT 0 lets the note update
            // continue.
            if (result == 0)  //-没有冲突继续执行 1-冲突继续处理
            {
                return false;
            }
            //发生冲突的情况
            else if (result == 1)
            {
                // Code 1 is a content conflict. The local note becomes side A and the task's
                // server id is the conflicting note; CONFLICT_CONTENT defaults to 0 when absent.
                TNNoteConflictInfo info = new TNNoteConflictInfo();
                info.NoteLocalIdA = task.LocalId;
                info.ConflictId = task.Id;
                info.ConflictContent = 0;
                if (dic.ContainsKey("CONFLICT_CONTENT"))
                {
                    int.TryParse(dic["CONFLICT_CONTENT"].ToString().Trim(), out info.ConflictContent);
                }
                // SolveMethod 0 is the only value this path sets, and it is the value SendConflict
                // acts on.
                info.SolveMethod = 0; //如果有了解决方案,附加信息和冲突代码一起发送给服务器,服务器会在通知中告知result
                this.SendConflict(task, info, action);
                return true;
            }
            else if (result == 2)
            {
                //note 不存在 直接更新_flag_UPDATE_NOTE标志
                try
                {
                    // Code 2 calls Update_Note_NoWritePriv for the local note.
                    m_Factory.GetINote().Update_Note_NoWritePriv(task.LocalId);
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.Message, ex);
                }
                return true;
            }
            else if (result == 3)
            {
                //没有修改权限
                m_Factory.GetINote().NoteNoReadPriv(task.LocalId, 3, 0, 0);
                // Code 3 calls NoteNoReadPriv with mode 3 for the local note.
                return true;
            }
            else if (result == 4)
            {
                // Code 4 calls Update_Note_MoveCatNoWritePriv with the category from CAT_ID, which
                // is -1 when absent and 0 when unreadable.
                long catId = -1;
                if (dic.ContainsKey("CAT_ID"))
                {
                    long.TryParse(dic["CAT_ID"].ToString().Trim(), out catId);
                }
                m_Factory.GetINote().Update_Note_MoveCatNoWritePriv(task.LocalId, TNDataUser.S.UserLocalId, catId);
                return true;
            }
            else
            {
                //未知错误 
                TNDataSync.S.SetShowMsgParam(dic);
                // Every other code shows the reply and still stops the caller.
                return true;
            }
        }

        /// <summary>
        /// 前面已经遇到冲突了,这儿运行冲突线程
        /// </summary>
        /// <param name="task"></param>
        /// <param name="info"></param>
        /// <param name="action"></param>
        private void SendConflict(TNTaskInfo task, TNNoteConflictInfo info, TNAction action)
        {
            ///一旦遇到冲突就需要把应修改的笔记重做(重新下载)
            TNDataSync.S.RedoInfo.IsRedo = true;

            ////处理把本地笔记修改为UNSYNC
            if (info.SolveMethod == 0)
            {
                // Side A is reset first. Any other solve method returns right away, without
                // creating the copy.
                try
                {
                    m_Factory.GetINote().Set_ResetNote(info.NoteLocalIdA); //-note_new, note_version_digest, note_version
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                    return;
                }
            }
            else
            {
                return;
            }
            // Side B is a new placeholder for the server version: same server id, Trash 1,
            // ReadPriv 0, and NeedDownloadContent 2.
            TNDataNote note = new TNDataNote(true);

            note.UserLocalId = TNDataUser.S.UserLocalId;
            note.NoteId = info.ConflictId;
            note.BelongCat = new TNDataCategory();
            note.Trash = 1;
            note.State = ESyncState.SYNCHRONIZED;
            note.ReadPriv = 0;
            note.NeedDownloadContent = 2;    /// 需要重新下载
            // Without the stored conflict note for side A, the method requests a redo and gives up
            // before inserting side B.
            TNDataNote tempNote = m_Factory.GetINote().Get_ConflictNote(info.NoteLocalIdA);
            if (tempNote == null)
            {
                TNDataSync.S.RedoInfo.IsRedo = true;
                return;
            }
            note.ProjectLocalId = tempNote.ProjectLocalId;
            //copy mode
            if (info.ConflictContent == 0)
            {
                // When CONFLICT_CONTENT is 0, side A's title, content and digest are copied into
                // side B.
                try
                {
                    note.Title = tempNote.Title;
                    note.Content = tempNote.Content;
                    note.ContentDigest = tempNote.ContentDigest;
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                    return;
                }
            }
            m_Factory.GetINote().AddNote(note); //-新增一个冲突记录
            // AddNote has to fill NoteLocalId, because side B's local id is used both in the
            // conflict record and in the child task.
            info.NoteLocalIdB = note.NoteLocalId; //LastInsertId 插入的主键Id

            //这儿已经可以直接读出服务器上传的最新版本的笔记,然后存储在note_new中

            TNTaskInfo tk = new TNTaskInfo(ECmdType.SEND_SYNC_NOTE_BY_ID,
                    task.TopCmdType, task.DataType, note.NoteLocalId, -1, null, 0);
            TNCmd_SYNC_NOTE_BY_ID entity = null;
            // CONFLICT_CONTENT 1 requests side B with flag 0, and any other value with flag 1.
            // Flag 1 is the same value InsertEmptyNote sets when automatic content download is
            // off.
            if (info.ConflictContent == 1)
            {
                entity = new TNCmd_SYNC_NOTE_BY_ID(note, 0);
            }
            else
            {
                entity = new TNCmd_SYNC_NOTE_BY_ID(note, 1);
            }
            // The child task carries server id -1 and ExpandObject 0, which
            // ReceiveSync_Note_By_IDMsg reads as the content flag.
            action.RunChildAction(ECmdType.SocketSend, new object[] { tk, entity });
            // A failed send stops here, so no conflict record is written for it.
            if (TNDataSync.S.IsSyncError)
            {
                return;
            }

            try
            {
                //-存储冲突 在Note_conflict中插入一条记录
                m_Factory.GetINote().AddConflictInfo(info);
                // The conflict pair is logged only after AddConflictInfo succeeds.
                TNUtils utils = new TNUtils();
                utils.WriteLog(string.Format("笔记冲突啦![Update_Note] NoteLocalId : [{0}&{1}] NoteId : [{2}] ", info.NoteLocalIdA, info.NoteLocalIdB, info.ConflictId), ELogType.INFO);
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                return;
            }
        }

        /// <summary>
        ///判断该账户是否已经登录 
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private Boolean CheckLogin(Dictionary<String, Object> dic, TNTaskInfo task)
        {
            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            // RESULT is stored on the task first. Codes 1 and 2 are then overwritten with -2, so
            // the caller sees -2 for an unknown user or a wrong password.
            task.Result = result;
            if (result == 0)
            {
                // On success the server's username and email, lower-cased, are written through
                // ResetUsernameAndEmail. The session gets them even when that call throws; true is
                // returned in both cases.
                TNDataUser userDB = new TNDataUser();
                userDB.Username = dic["USERNAME"].ToString().Trim().ToLower();
                userDB.UserEmail = dic["EMAIL"].ToString().Trim().ToLower();
                userDB.UserId = long.Parse(dic["USER_ID"].ToString().Trim());
                try
                {
                    ///处理数据库中是否存在
                    m_Factory.GetIUser().ResetUsernameAndEmail(userDB);
                }
                catch (TNException ex)
                {
                    TNDataSync.S.SetShowMsgParam(ex.ShowMsg, ex);
                }
                TNDataUser.S.Username = userDB.Username;
                TNDataUser.S.UserEmail = userDB.UserEmail;
                return true;
            }
            if (result == 1 || result == 2)
            {
                task.Result = -2;
            }

            if (result == 1)
            {
                TNDataSync.S.SetShowMsgParam("$登录服务器失败:用户名不存在!", null);
            }
            else if (result == 2)
            {
                TNDataSync.S.SetShowMsgParam("$登录服务器失败:密码不正确!", null);
            }
            else if (result == -503)
            {
                TNDataSync.S.SetShowMsgParam("$邮箱格式不合法", null);
            }
            else if (result == -504)
            {
                TNDataSync.S.SetShowMsgParam("$此邮箱已被其他用户使用，请更换邮箱", null);
            }
            else if (result == -505)
            {
                TNDataSync.S.SetShowMsgParam("$登录服务器失败,验证码错误!", null);
            }
            else if (result == 5)
            {
                TNDataSync.S.SetShowMsgParam("$登录服务器失败:用户名不存在!", null);
            }
            else if (result == 6)
            {
                TNDataSync.S.SetShowMsgParam("$注册新用户失败,Email已被使用", null);
            }
            else if (result == 7)
            {
                TNDataSync.S.SetShowMsgParam("$绑定用户失败,此用户已被同类账号绑定", null);
            }
            else if (result == 8)
            {
                TNDataSync.S.SetShowMsgParam("$绑定用户失败，第三方账号已使用", null);
            }
            else
            {
                // Codes without a fixed tip show the server's MESSAGE field.
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString().Trim(), null);
            }
            try
            {
                // Every failed login overwrites the stored and session password with this fixed
                // value before returning false.
                string password = "D4E9C8094CB7F4A938E044D1DD0C1117";
                //清除本地保存的密码
                m_Factory.GetIUser().Set_Password(TNDataUser.S.Username.Trim(), password, false);
                TNDataUser.S.Password = password;
            }
            catch (TNException ex)
            {
                TNDataSync.S.SetShowMsgParam("清空密码失败", ex);
            }
            return false;
        }

        #region 已实现
        /// <summary>
        /// 判断返回数据是否合法,如果发生错误,就发送错误信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="lsTip"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        private Boolean DealwithReturnIsError(TNSocketData data, List<String> lsTip, out Dictionary<String, Object> dic)
        {
            // Returns true only for a valid reply with RESULT 0. An unreadable RESULT parses to 0
            // and so also counts as success.
            if (!CheckNetData(data, out dic))
            {
                return false;
            }

            int result = -1;
            int.TryParse(dic["RESULT"].ToString().Trim(), out result);
            if (result != 0)
            {
                // The tip is chosen by RESULT - 1 when in range, and the last tip otherwise. For
                // example, with three tips, RESULT 2 shows the second tip, while 5 or -1 shows the
                // third.
                if (lsTip != null && result > 0 && result <= lsTip.Count)
                {
                    TNDataSync.S.SetShowMsgParam(lsTip[result - 1], null);
                }
                else if (lsTip != null)
                {
                    TNDataSync.S.SetShowMsgParam(lsTip[lsTip.Count - 1], null);
                }
                else
                {
                    // Without a tip list the server's own reply is shown.
                    TNDataSync.S.SetShowMsgParam(dic);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used when the caller needs only the pass or fail answer; the parsed dictionary is
        /// dropped.
        /// </summary>
        private Boolean DealwithReturnIsError(TNSocketData data, List<String> lsTip)
        {
            Dictionary<String, Object> dic;
            return this.DealwithReturnIsError(data, lsTip, out dic);
        }

        /// <summary>
        /// 处理返回的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        private Boolean DealWithReturnIsnew(TNSocketData data, out Dictionary<String, Object> dic)
        {
            // The meaning is inverted: true tells the caller to stop, false means RESULT 0 with
            // data to apply.
            if (!CheckNetData(data, out dic))
                return true;

            // int.Parse throws on a missing or non-numeric RESULT instead of stopping quietly.
            int result = int.Parse(dic["RESULT"].ToString().Trim());

            // Code 1 means there is nothing new and stops without a message.
            if (result == 1)
            {
                return true;
            }
            // Other codes show MESSAGE and also stop the caller.
            if (result < 0 || result > 1)
            {
                TNDataSync.S.SetShowMsgParam(dic["MESSAGE"].ToString(), null);
                return true;
            }
            return false;
        }
        #endregion ---
        #endregion ---
    }
}
