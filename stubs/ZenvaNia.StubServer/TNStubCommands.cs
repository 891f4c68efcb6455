// 同步服务器替身（见 TNStubServer.cs）：套接字上的 JSON 命令。请求是客户端 TNCmd_* 的大写字段，
// 回复是 TNSyncReceiver 读取的键（必有 RESULT 和 MESSAGE，0 为成功，值从不为 null）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ZenvaNia.StubServer
{
    public class TNStubSession
    {
        public bool AppReg;
        public TNStubUser User;
        // 请求里没有 OFFSET 时，按连接记下每个附件已发出的字节数
        public Dictionary<long, long> DownOffsets = new Dictionary<long, long>();
    }

    public partial class TNStubServer
    {
        /// <summary>附件下载时每个数据块的最大字节数</summary>
        private const int BlockSize = 64 * 1024;

        private static readonly string[] ReadOnlyCmds = { "APP_REG", "LOGOUT", "SYNC_CAT", "SYNC_TAG", "SYNC_USER", "SYNC_NOTE", "SYNC_NOTE_BY_ID",
            "SYNC_COMMENT", "SYNC_PROJECT", "GET_UNREAD_LIST", "GET_PROJECT", "GET_BINDING_LIST", "UPDATE_NOTE_PREPARE", "UPLOAD_ATT", "SYNC_ATT_DATA_BY_ID" };

        #region 工具
        private static Dictionary<string, object> Res(int result, string msg)
        {
            return new Dictionary<string, object> { { "RESULT", result }, { "MESSAGE", msg } };
        }

        private static Dictionary<string, object> Ok(params object[] kv)
        {
            Dictionary<string, object> r = Res(0, "OK");
            for (int i = 0; i + 1 < kv.Length; i += 2)
            {
                r[(string)kv[i]] = kv[i + 1] ?? "";
            }
            return r;
        }

        private static string S(JToken q, string key)
        {
            JToken t = q[key];
            return t == null || t.Type == JTokenType.Null ? "" : t.ToString();
        }

        private static long L(JToken q, string key)
        {
            long v;
            return long.TryParse(S(q, key), out v) ? v : 0;
        }

        private static int I(JToken q, string key)
        {
            return (int)L(q, key);
        }

        private static bool IsEmail(string s)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(s ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        private static string RandomCode(int len)
        {
            Random rnd = new Random(Guid.NewGuid().GetHashCode());
            return new string(Enumerable.Range(0, len).Select(i => (char)('0' + rnd.Next(10))).ToArray());
        }
        #endregion

        /// <summary>
        /// 处理一条 JSON 命令（按 CMD 分派）。先要 APP_REG；除注册、登录、找回密码和验证邮箱外都要先登录。
        /// 回复是字典（JSON 帧），或附件数据块 byte[]（二进制帧）。
        /// </summary>
        public object Handle(TNStubSession s, JObject q)
        {
            string cmd = S(q, "CMD");
            lock (mStore)
            {
                object r = Dispatch(s, cmd, q);
                if (!ReadOnlyCmds.Contains(cmd))
                {
                    mStore.Save();
                }
                return r;
            }
        }

        private object Dispatch(TNStubSession s, string cmd, JObject q)
        {
            if (cmd == "APP_REG")
            {
                if (S(q, "CLIENT") == "")
                    return Res(3, "APP_REG 缺少 CLIENT");
                s.AppReg = true;
                return Ok();
            }
            if (!s.AppReg)
                return Res(-101, "请先发送 APP_REG");
            switch (cmd)
            {
                case "REG": return Reg(q);
                case "LOGIN": return Login(s, q);
                case "CHECK_EMAIL": return CheckEmail(q);
                case "FORGET_PWD": return ForgetPwd(q);
            }
            TNStubUser u = s.User;
            if (u == null)
                return Res(-102, "未登录");
            switch (cmd)
            {
                case "LOGOUT": s.User = null; return Ok();
                case "CHANGE_PWD": return ChangePwd(q);
                case "CHANGE_EMAIL": return ChangeEmail(q);
                case "ADD_CAT": return AddCat(u, q);
                case "UPDATE_CAT": return UpdateCat(u, q);
                case "SYNC_CAT": return SyncCat(u, q);
                case "ADD_TAG": return AddTag(u, q);
                case "UPDATE_TAG": return UpdateTag(u, q);
                case "SYNC_TAG": return SyncTag(u, q);
                case "UPDATE_USER": return UpdateUser(u, q);
                case "SYNC_USER": return SyncUser(u, q);
                case "ADD_NOTE": return AddNote(u, q);
                case "UPDATE_NOTE_PREPARE": return UpdateNote(u, q, false, false);
                case "UPDATE_NOTE": return UpdateNote(u, q, true, true);
                case "UPDATE_NOTE_WITHOUT_CONTENT": return UpdateNote(u, q, true, false);
                case "UPDATE_NOTE_TAG": return UpdateNoteTag(u, q);
                case "UPDATE_NOTE_ATT": return UpdateNoteAtt(u, q);
                case "SYNC_NOTE": return SyncNote(u, q);
                case "SYNC_NOTE_BY_ID": return SyncNoteById(u, q);
                case "ADD_COMMENT": return AddComment(u, q);
                case "SYNC_COMMENT": return SyncComment(u, q);
                case "UPLOAD_ATT": return UploadAtt(u, q);
                case "SYNC_ATT_DATA_BY_ID": return SyncAttData(s, u, q);
                case "SYNC_PROJECT": return SyncProject(u, q);
                case "GET_PROJECT": return GetProject(u, q);
                case "JOIN_PROJECT": return JoinProject(u, q);
                case "GET_UNREAD_LIST": return GetUnreadList(u, q);
                case "SET_NOTE_READED": return SetNoteReaded(u, q);
                case "SHARE_BY_EMAIL": return ShareByEmail(u, q);
                case "GET_BINDING_LIST":
                    return Ok("BINDINGS", u.Bindings.Select(b => new Dictionary<string, object> { { "USER_TYPE", b.UserType }, { "UNIQUE_ID", b.UniqueId ?? "" }, { "SHOW_NAME", b.ShowName ?? "" }, { "ACESS_TOKEN", b.AccessToken ?? "" } }).ToList());
                case "UNBINDING":
                    return u.Bindings.RemoveAll(b => b.UserType == I(q, "USER_TYPE") && b.UniqueId == S(q, "UNIQUE_ID")) > 0 ? Ok() : Res(1, "没有这个绑定");
                case "UPDATE_TOKEN":
                    TNStubBinding bind = u.Bindings.Find(b => b.UserType == I(q, "USER_TYPE") && b.UniqueId == S(q, "UNIQUE_ID"));
                    if (bind == null)
                        return Res(1, "没有这个绑定");
                    bind.AccessToken = S(q, "ACCESS_TOKEN");
                    bind.RefreshToken = S(q, "REFRESH_TOKEN");
                    return Ok();
            }
            return Res(-100, "未知命令: " + cmd);
        }

        #region 用户
        private TNStubUser NewUser(string username, string nickname, string email, string password, string defaultCat)
        {
            TNStubUser u = new TNStubUser { UserId = mStore.NewId(), Username = username, Nickname = nickname, Email = email, Password = password, Revision = mStore.NextRevision() };
            TNStubCat cat = new TNStubCat { CatId = mStore.NewId(), UserId = u.UserId, CatName = defaultCat, Revision = u.Revision, CreateTime = TNStubStore.Now(), LastUpdate = TNStubStore.Now() };
            u.DefaultCatId = cat.CatId;
            mStore.Users.Add(u);
            mStore.Cats.Add(cat);
            return u;
        }

        private object Reg(JObject q)
        {
            string name = S(q, "USERNAME").Trim().ToLower(), email = S(q, "EMAIL").Trim().ToLower();
            if (name == "" || S(q, "PASSWORD") == "" || (email != "" && !IsEmail(email)))
                return Res(3, "用户名、密码或邮箱不合法");
            if (mStore.FindUser(name) != null)
                return Res(1, "用户名已被使用");
            if (email != "" && mStore.FindUser(email) != null)
                return Res(2, "Email已被使用");
            string cat = S(q, "DEFAULT_CAT");
            TNStubUser u = NewUser(name, S(q, "NICKNAME") == "" ? name : S(q, "NICKNAME"), email, S(q, "PASSWORD"), cat == "" ? "便签" : cat);
            u.InviteId = L(q, "INVITE_ID");
            return Ok("REVISION", u.Revision, "USER_ID", u.UserId, "DEFAULT_CAT_ID", u.DefaultCatId);
        }

        /// <summary>
        /// USER_TYPE 0 或 OPERATION 1（绑定）核对用户名和密码；USER_TYPE&gt;0 时 OPERATION 0 按绑定登录，
        /// OPERATION 2 注册新账户（USERNAME 为空时由服务器起名），PRECODE 是生成的密码明文。
        /// </summary>
        private object Login(TNStubSession s, JObject q)
        {
            int userType = I(q, "USER_TYPE"), op = I(q, "OPERATION");
            string name = S(q, "USERNAME").Trim().ToLower(), uniqueId = S(q, "UNIQUE_ID"), verify = S(q, "VERIFY_CODE");
            if (verify != "" && !verify.Equals(TNStubStore.Md5(S(q, "USERNAME") + uniqueId), StringComparison.OrdinalIgnoreCase))
                return Res(-505, "验证码错误");
            string precode = "";
            TNStubUser u;
            if (userType == 0 || op == 1)
            {
                u = mStore.FindUser(name);
                if (u == null)
                    return Res(1, "用户名不存在");
                if (!string.Equals(u.Password, S(q, "PASSWORD"), StringComparison.OrdinalIgnoreCase))
                    return Res(2, "密码不正确");
                if (userType > 0)
                {
                    TNStubUser bound = mStore.FindBound(userType, uniqueId);
                    if (bound != null && bound != u)
                        return Res(8, "第三方账号已绑定其他用户");
                    if (u.Bindings.Exists(b => b.UserType == userType && b.UniqueId != uniqueId))
                        return Res(7, "此用户已绑定同类账号");
                    if (bound == null)
                    {
                        u.Bindings.Add(new TNStubBinding { UserType = userType, UniqueId = uniqueId });
                    }
                }
            }
            else if (op == 2)
            {
                // “一键使用”（FrmLogin360）送来的 USERNAME 多为空（只有 189 带登录名），这时由服务器起用户名
                if (name == "")
                    name = string.Format("tn{0}_{1}", userType, uniqueId).ToLower();
                if (mStore.FindUser(name) != null)
                    return Res(6, "Email已被使用");
                if (mStore.FindBound(userType, uniqueId) != null)
                    return Res(8, "第三方账号已绑定其他用户");
                precode = RandomCode(6);
                u = NewUser(name, S(q, "SHOW_NAME") == "" ? name : S(q, "SHOW_NAME"), IsEmail(name) ? name : "", TNStubStore.Md5(precode), "我的文件夹");
                u.Bindings.Add(new TNStubBinding { UserType = userType, UniqueId = uniqueId });
            }
            else
            {
                u = mStore.FindBound(userType, uniqueId);
                if (u == null)
                    return Res(5, "第三方账号未绑定");
            }
            TNStubBinding bind = u.Bindings.Find(b => b.UserType == userType && b.UniqueId == uniqueId);
            if (bind != null)
            {
                bind.ShowName = S(q, "SHOW_NAME");
                bind.AccessToken = S(q, "ACCESS_TOKEN");
                bind.RefreshToken = S(q, "REFRESH_TOKEN");
            }
            s.User = u;
            TNStubCat cat = mStore.FindCat(u.DefaultCatId);
            return Ok("USERNAME", u.Username, "EMAIL", u.Email, "USER_ID", u.UserId, "PRECODE", precode,
                "DEFAULT_CAT_ID", u.DefaultCatId, "DEFAULT_CAT_NAME", cat == null ? "" : cat.CatName);
        }

        /// <summary>给这个邮箱记一封验证邮件，并把它当作已验证（替身里没有人点链接）</summary>
        private object CheckEmail(JObject q)
        {
            string email = S(q, "EMAIL").Trim().ToLower();
            if (!IsEmail(email))
                return Res(2, "邮箱格式不正确");
            TNStubUser u = mStore.Users.Find(x => x.Email == email);
            if (u == null)
                return Res(2, "没有用户使用这个邮箱");
            if (u.EmailVerify == 1)
                return Res(1, "邮箱已验证");
            mStore.Mails.Add(new TNStubMail { Time = TNStubStore.Now(), UserId = u.UserId, Kind = "verify", Subject = "验证邮箱", Body = "code " + RandomCode(6), To = { new List<string> { email } } });
            u.EmailVerify = 1;
            u.Revision = mStore.NextRevision();
            return Ok();
        }

        private object ForgetPwd(JObject q)
        {
            TNStubUser u = mStore.FindUser(S(q, "USERNAME"));
            if (u == null)
                return Res(1, "用户名或邮箱不存在");
            if (string.IsNullOrEmpty(u.Email))
                return Res(2, "用户没有邮箱，无法重置密码");
            string pwd = RandomCode(8);
            u.Password = TNStubStore.Md5(pwd);
            mStore.Mails.Add(new TNStubMail { Time = TNStubStore.Now(), UserId = u.UserId, Kind = "reset", Subject = "重置密码", Body = "新密码: " + pwd, To = { new List<string> { u.Email } } });
            return Ok();
        }

        private object ChangePwd(JObject q)
        {
            TNStubUser u = mStore.FindUser(S(q, "USERNAME"));
            if (u == null || !string.Equals(u.Password, S(q, "PASSWORD"), StringComparison.OrdinalIgnoreCase))
                return Res(1, "旧密码不正确");
            if (S(q, "NEWPWD") == "")
                return Res(2, "新密码为空");
            u.Password = S(q, "NEWPWD");
            return Ok();
        }

        private object ChangeEmail(JObject q)
        {
            TNStubUser u = mStore.FindUser(S(q, "USERNAME"));
            string email = S(q, "EMAIL").Trim().ToLower();
            if (u == null || !string.Equals(u.Password, S(q, "PASSWORD"), StringComparison.OrdinalIgnoreCase))
                return Res(1, "密码不正确");
            if (!IsEmail(email))
                return Res(4, "邮箱格式不正确");
            TNStubUser other = mStore.FindUser(email);
            if (other != null && other != u)
                return Res(2, "邮箱已被其他人使用");
            if (u.Email == email && u.EmailVerify == 1)
                return Res(3, "邮箱已验证");
            u.Email = email;
            u.EmailVerify = -1;
            u.Revision = mStore.NextRevision();
            return Ok();
        }

        private object UpdateUser(TNStubUser u, JObject q)
        {
            if (L(q, "REVISION") < u.Revision)
                return Res(1, "用户信息冲突");
            u.Nickname = S(q, "NICKNAME");
            TNStubCat cat = mStore.FindCat(L(q, "DEFAULT_CAT_ID"));
            if (cat != null && cat.ProjectId == 0 && cat.UserId == u.UserId)
            {
                u.DefaultCatId = cat.CatId;
            }
            u.Revision = mStore.NextRevision();
            return Ok("REVISION", u.Revision);
        }

        private object SyncUser(TNStubUser u, JObject q)
        {
            if (u.Revision <= L(q, "REVISION"))
                return Res(1, "没有新数据");
            HashSet<long> notes = new HashSet<long>(mStore.Notes.Where(n => n.UserId == u.UserId).Select(n => n.NoteId));
            Dictionary<string, object> r = Ok("NICKNAME", u.Nickname, "REVISION", u.Revision, "EMAIL", u.Email, "DEFAULT_CAT_ID", u.DefaultCatId,
                "EMAIL_VERIFY", u.EmailVerify, "USED_SPACE", mStore.Atts.Where(a => notes.Contains(a.NoteId)).Sum(a => (long)a.Uploaded));
            TNStubUser inviter = mStore.Users.Find(x => x.UserId == u.InviteId);
            if (inviter != null)
            {
                r["INVITE_NAME"] = inviter.Username;
            }
            return r;
        }
        #endregion

        #region 文件夹、标签
        private object AddCat(TNStubUser u, JObject q)
        {
            long pid = L(q, "PROJECT_ID");
            if (pid > 0)
            {
                TNStubMember m = mStore.Priv(u, pid);
                if (m == null || m.CreatePriv != 1)
                    return Res(1, "没有创建权限");
            }
            TNStubCat parent = mStore.FindCat(L(q, "PARENT_CAT_ID"));
            if (parent != null && (parent.ProjectId != pid || !mStore.CanSeeCat(u, parent)))
            {
                parent = null;
            }
            TNStubCat c = new TNStubCat
            {
                CatId = mStore.NewId(), UserId = u.UserId, ProjectId = pid, CatName = S(q, "CAT_NAME"),
                ParentCatId = parent == null ? 0 : parent.CatId, Deep = parent == null ? 0 : parent.Deep + 1,
                CreateTime = L(q, "CREATE_TIME"), LastUpdate = L(q, "LAST_UPDATE"), Revision = mStore.NextRevision()
            };
            mStore.Cats.Add(c);
            return Ok("REVISION", c.Revision, "CAT_ID", c.CatId, "DEEP", c.Deep, "PARENT_CAT_ID", c.ParentCatId);
        }

        private object UpdateCat(TNStubUser u, JObject q)
        {
            TNStubCat c = mStore.FindCat(L(q, "CAT_ID"));
            if (c == null || !mStore.CanSeeCat(u, c))
                return Res(7, "文件夹不存在");
            if (c.ProjectId > 0)
            {
                TNStubMember m = mStore.Priv(u, c.ProjectId);
                if (I(q, "TRASH") != 0 && m.DeletePriv != 1)
                    return Res(2, "没有删除权限");
                if (I(q, "TRASH") == 0 && m.WritePriv != 1)
                    return Res(1, "没有修改权限");
            }
            if (c.Revision > L(q, "REVISION"))
                return Res(3, "revision冲突");
            TNStubCat parent = mStore.FindCat(L(q, "PARENT_CAT_ID"));
            if (parent != null && (parent.ProjectId != c.ProjectId || parent.CatId == c.CatId || !mStore.CanSeeCat(u, parent)))
            {
                parent = null;
            }
            c.CatName = S(q, "CAT_NAME");
            c.Trash = I(q, "TRASH");
            c.ParentCatId = parent == null ? 0 : parent.CatId;
            c.Deep = parent == null ? 0 : parent.Deep + 1;
            c.LastUpdate = L(q, "LAST_UPDATE");
            c.Revision = mStore.NextRevision();
            return Ok("REVISION", c.Revision);
        }

        private object SyncCat(TNStubUser u, JObject q)
        {
            long pid = L(q, "PROJECT_ID"), rev = L(q, "REVISION");
            TNStubMember m = new TNStubMember { ReadPriv = 1, WritePriv = 1, CreatePriv = 1, DeletePriv = 1, ManagePriv = 1 };
            if (pid > 0)
            {
                m = mStore.Priv(u, pid);
                if (m == null || m.ReadPriv != 1)
                    return Res(2, "没有读取权限");
            }
            List<TNStubCat> cats = mStore.Cats.Where(c => c.ProjectId == pid && (pid > 0 || c.UserId == u.UserId) && c.Revision > rev).ToList();
            if (cats.Count == 0)
                return Res(1, "没有新数据");
            return Ok("REVISION", mStore.Meta.Revision, "CATS", cats.Select(c => new Dictionary<string, object>
            {
                { "CAT_ID", c.CatId }, { "CAT_NAME", c.CatName ?? "" }, { "TRASH", c.Trash }, { "DEEP", c.Deep }, { "CREATE_TIME", c.CreateTime },
                { "LAST_UPDATE", c.LastUpdate }, { "PARENT_CAT_ID", c.ParentCatId }, { "READ_PRIV", m.ReadPriv }, { "WRITE_PRIV", m.WritePriv },
                { "CREATE_PRIV", m.CreatePriv }, { "DELETE_PRIV", m.DeletePriv }, { "MANAGE_PRIV", m.ManagePriv }
            }).ToList());
        }

        private object AddTag(TNStubUser u, JObject q)
        {
            string name = S(q, "TAG_NAME");
            TNStubTag t = mStore.Tags.Find(x => x.UserId == u.UserId && x.Trash == 0 && x.TagName == name);
            if (t == null)
            {
                t = new TNStubTag { TagId = mStore.NewId(), UserId = u.UserId, TagName = name, Revision = mStore.NextRevision() };
                mStore.Tags.Add(t);
            }
            return Ok("TAG_ID", t.TagId, "REVISION", t.Revision);
        }

        private object UpdateTag(TNStubUser u, JObject q)
        {
            TNStubTag t = mStore.FindTag(L(q, "TAG_ID"));
            if (t == null || t.UserId != u.UserId)
                return Res(I(q, "TRASH") == 0 ? 1 : 2, "标签不存在");
            if (t.Revision > L(q, "REVISION"))
                return Res(3, "revision冲突");
            t.TagName = S(q, "TAG_NAME");
            t.Trash = I(q, "TRASH");
            t.Revision = mStore.NextRevision();
            return Ok("REVISION", t.Revision);
        }

        private object SyncTag(TNStubUser u, JObject q)
        {
            List<TNStubTag> tags = mStore.Tags.Where(t => t.UserId == u.UserId && t.Revision > L(q, "REVISION")).ToList();
            if (tags.Count == 0)
                return Res(1, "没有新数据");
            return Ok("REVISION", mStore.Meta.Revision, "TAGS", tags.Select(t => new Dictionary<string, object> { { "TAG_ID", t.TagId }, { "TAG_NAME", t.TagName ?? "" }, { "TRASH", t.Trash } }).ToList());
        }
        #endregion

        #region 笔记
        private object AddNote(TNStubUser u, JObject q)
        {
            TNStubNote n;
            if (L(q, "NOTE_ID") <= 0)
            {
                // 新笔记先占一个 id，第一次 UPDATE_NOTE 之后才进同步列表
                n = new TNStubNote { NoteId = mStore.NewId(), UserId = u.UserId, Pending = true, CreateTime = TNStubStore.Now() };
                mStore.Notes.Add(n);
            }
            else
            {
                n = mStore.FindNote(L(q, "NOTE_ID"));
                if (n == null || !mStore.CanWrite(u, n))
                    return Res(1, "没有写权限");
            }
            List<long> ids = new List<long>();
            for (int i = 0; i < I(q, "ATT_COUNT"); i++)
            {
                TNStubAtt a = new TNStubAtt { AttId = mStore.NewId(), NoteId = n.NoteId };
                mStore.Atts.Add(a);
                ids.Add(a.AttId);
            }
            return Ok("NOTE_ID", n.NoteId, "ATT_IDS", ids);
        }

        /// <summary>
        /// UPDATE_NOTE_PREPARE（apply=false）只检查并回答要不要正文；UPDATE_NOTE / _WITHOUT_CONTENT 写入。
        /// 客户端的 REVISION 比服务器上最后一次写入旧时为冲突（新笔记的 -1 不算）。
        /// </summary>
        private object UpdateNote(TNStubUser u, JObject q, bool apply, bool withContent)
        {
            TNStubNote n = mStore.FindNote(L(q, "NOTE_ID"));
            if (n == null)
                return Res(2, "笔记不存在");
            if (!mStore.CanWrite(u, n))
                return Res(3, "没有修改权限");
            string digest = S(q, "CONTENT_DIGEST");
            bool sameContent = n.Content != null && n.ContentDigest == digest;
            if (!n.Pending && L(q, "REVISION") < n.ContentRev)
            {
                Dictionary<string, object> c = Res(1, "笔记冲突");
                c["CONFLICT_CONTENT"] = sameContent ? 0 : 1;
                return c;
            }
            if (!apply)
                return Ok("REQUEST_CONTENT", sameContent ? 0 : 1);
            TNStubCat cat = mStore.FindCat(L(q, "CAT_ID"));
            if (cat != null && mStore.CanSeeCat(u, cat))
            {
                if (cat.ProjectId > 0 && mStore.Priv(u, cat.ProjectId).WritePriv != 1)
                    return Res(3, "没有修改权限");
                n.CatId = cat.CatId;
                n.ProjectId = cat.ProjectId;
            }
            n.Title = S(q, "TITLE");
            n.Source = S(q, "SOURCE");
            n.Client = S(q, "CLIENT");
            n.CreateTime = L(q, "CREATE_TIME");
            n.LastAccess = L(q, "LAST_ACCESS");
            n.LastUpdate = L(q, "LAST_UPDATE");
            n.AccessTimes = I(q, "ACCESS_TIMES");
            n.IsPublic = I(q, "IS_PUBLIC");
            n.AllowComment = I(q, "ALLOW_COMMENT");
            n.LbsLongitude = I(q, "LBS_LONGITUDE");
            n.LbsLatitude = I(q, "LBS_LATITUDE");
            n.LbsRadius = I(q, "LBS_RADIUS");
            n.LbsAddress = S(q, "LBS_ADDRESS");
            n.SharePassword = S(q, "SHARE_PASSWORD");
            n.Trash = I(q, "TRASH");
            if (withContent)
            {
                n.Content = S(q, "CONTENT");
                n.ContentDigest = digest;
            }
            n.Pending = false;
            n.UpdateUserId = u.UserId;
            n.UpdateTime = TNStubStore.Now();
            n.Revision = n.ContentRev = mStore.NextRevision();
            n.ReadBy[u.UserId] = n.ContentRev;
            return Ok("REVISION", n.Revision);
        }

        private object UpdateNoteTag(TNStubUser u, JObject q)
        {
            TNStubNote n = mStore.FindNote(L(q, "NOTE_ID"));
            if (n == null || !mStore.CanWrite(u, n))
                return Res(-2, "笔记不存在或没有修改权限");
            List<long> bad = new List<long>();
            List<long> tags = new List<long>(n.Tags);
            foreach (JToken t in (q["TAGS"] as JArray) ?? new JArray())
            {
                TNStubTag tag = mStore.FindTag(L(t, "TAG_ID"));
                if (tag == null || tag.UserId != u.UserId)
                {
                    bad.Add(L(t, "TAG_ID"));
                }
                else if (I(t, "TRASH") == 0 && !tags.Contains(tag.TagId))
                {
                    tags.Add(tag.TagId);
                }
                else if (I(t, "TRASH") != 0)
                {
                    tags.Remove(tag.TagId);
                }
            }
            if (!tags.OrderBy(x => x).SequenceEqual(n.Tags.OrderBy(x => x)))
            {
                n.Tags = tags;
                n.Revision = mStore.NextRevision();
            }
            Dictionary<string, object> r = bad.Count > 0 ? Res(1, "标签冲突") : Ok();
            r["REVISION"] = n.Revision;
            if (bad.Count > 0)
            {
                r["TAG_IDS"] = bad;
            }
            return r;
        }

        private object UpdateNoteAtt(TNStubUser u, JObject q)
        {
            TNStubNote n = mStore.FindNote(L(q, "NOTE_ID"));
            if (n == null || !mStore.CanWrite(u, n))
                return Res(2, "笔记不存在");
            List<long> bad = new List<long>();
            JArray atts = (q["ATTS"] as JArray) ?? new JArray();
            foreach (JToken t in atts)
            {
                TNStubAtt a = mStore.FindAtt(L(t, "ATT_ID"));
                if (a == null || a.NoteId != n.NoteId)
                {
                    bad.Add(L(t, "ATT_ID"));
                    continue;
                }
                if (a.Digest != S(t, "DIGEST"))
                {
                    // 内容变了：已上传的数据作废
                    a.Uploaded = 0;
                    File.Delete(mStore.AttFile(a.AttId));
                }
                a.AttName = S(t, "ATT_NAME");
                a.Type = I(t, "TYPE");
                a.Size = I(t, "SIZE");
                a.CreateTime = L(t, "CREATE_TIME");
                a.LastAccess = L(t, "LAST_ACCESS");
                a.AccessTimes = I(t, "ACCESS_TIMES");
                a.Digest = S(t, "DIGEST");
                a.Trash = I(t, "TRASH");
                a.Described = true;
            }
            if (atts.Count > bad.Count)
            {
                n.Revision = mStore.NextRevision();
            }
            Dictionary<string, object> r = bad.Count > 0 ? Res(1, "附件冲突") : Ok();
            r["REVISION"] = n.Revision;
            if (bad.Count > 0)
            {
                r["ATT_IDS"] = bad;
            }
            return r;
        }

        private object SyncNote(TNStubUser u, JObject q)
        {
            long catId = L(q, "CAT_ID"), pid = L(q, "PROJECT_ID"), rev = L(q, "REVISION");
            IEnumerable<TNStubNote> notes;
            if (catId > 0)
            {
                TNStubCat c = mStore.FindCat(catId);
                if (c == null || !mStore.CanSeeCat(u, c))
                    return Res(4, "没有读取权限");
                notes = mStore.Notes.Where(n => n.CatId == catId);
            }
            else if (pid > 0)
            {
                TNStubMember m = mStore.Priv(u, pid);
                if (m == null || m.ReadPriv != 1)
                    return Res(1, "不能同步这个群组");
                notes = mStore.Notes.Where(n => n.ProjectId == pid);
            }
            else
            {
                notes = mStore.Notes.Where(n => n.ProjectId == 0 && n.UserId == u.UserId);
            }
            List<TNStubNote> list = notes.Where(n => !n.Pending && n.Revision > rev).OrderBy(n => n.Revision).ToList();
            return Ok("REVISION", mStore.Meta.Revision, "LAST_NOTE_ID", list.Count == 0 ? -1 : list[list.Count - 1].NoteId,
                "NOTES", list.Select(n => new Dictionary<string, object> { { "NOTE_ID", n.NoteId }, { "REVISION", n.Revision }, { "TRASH", n.Trash }, { "READ_PRIV", 1 } }).ToList());
        }

        /// <summary>REQUEST_TYPE 1 只要笔记头（不带 CONTENT），其余连正文一起给。</summary>
        private object SyncNoteById(TNStubUser u, JObject q)
        {
            TNStubNote n = mStore.FindNote(L(q, "NOTE_ID"));
            if (n == null || n.Pending || !mStore.CanRead(u, n))
                return Res(2, "笔记不存在或没有读取权限");
            long rev = L(q, "REVISION");
            int type = I(q, "REQUEST_TYPE");
            if (rev > 0 && rev >= n.Revision)
                return Res(1, "笔记没有变化");
            if (type != 1 && n.Content == null)
                return Res(3, "笔记没有内容");
            TNStubMember m = n.ProjectId > 0 ? mStore.Priv(u, n.ProjectId) : new TNStubMember { ReadPriv = 1, WritePriv = 1, DeletePriv = 1, ManagePriv = 1 };
            string source = n.Source ?? "";
            bool link = source.StartsWith("http://") || source.StartsWith("https://");
            List<TNStubComment> comments = mStore.Comments.Where(c => c.NoteId == n.NoteId).ToList();
            Dictionary<string, object> r = Ok("REVISION", n.Revision, "NOTE_ID", n.NoteId, "TRASH", n.Trash, "CAT_ID", n.CatId, "TITLE", n.Title,
                "CLIENT", n.Client, "SOURCE", source, "CREATE_TIME", n.CreateTime, "LAST_UPDATE", n.LastUpdate, "LAST_ACCESS", n.LastAccess,
                "ACCESS_TIMES", n.AccessTimes, "IS_PUBLIC", n.IsPublic, "ALLOW_COMMENT", n.AllowComment, "USER_ID", n.UserId,
                "NICKNAME", mStore.NicknameOf(n.UserId), "LBS_LONGITUDE", n.LbsLongitude, "LBS_LATITUDE", n.LbsLatitude, "LBS_RADIUS", n.LbsRadius,
                "LBS_ADDRESS", n.LbsAddress, "SOURCE_SHOW_TEXT", source, "SOURCE_HYPERLINK", link ? source : "", "SHARE_PASSWORD", n.SharePassword,
                "READ_PRIV", m.ReadPriv, "WRITE_PRIV", m.WritePriv, "DELETE_PRIV", m.DeletePriv, "MANAGE_PRIV", m.ManagePriv,
                "COM_COUNT", comments.Count, "COM_LATEST_REVISION", n.ComRevision);
            if (type != 1)
            {
                r["CONTENT"] = n.Content;
                r["CONTENT_DIGEST"] = n.ContentDigest ?? "";
            }
            // 没有标签/附件时不带这个键：客户端据此清空本地列表
            if (n.Tags.Count > 0)
            {
                r["TAGS"] = n.Tags.Select(id => new Dictionary<string, object> { { "TAG_ID", id }, { "TRASH", 0 } }).ToList();
            }
            List<TNStubAtt> atts = mStore.Atts.Where(a => a.NoteId == n.NoteId && a.Described).ToList();
            if (atts.Count > 0)
            {
                r["ATTS"] = atts.Select(a =>
                {
                    Dictionary<string, object> d = new Dictionary<string, object>
                    {
                        { "ATT_ID", a.AttId }, { "ATT_NAME", a.AttName ?? "" }, { "TYPE", a.Type }, { "TRASH", a.Trash }, { "SIZE", a.Size },
                        { "CREATE_TIME", a.CreateTime }, { "LAST_ACCESS", a.LastAccess }, { "DIGEST", a.Digest ?? "" }, { "ACCESS_TIMES", a.AccessTimes },
                        { "SERVER_UPLOAD_FLAG", mStore.AttComplete(a) ? 0 : -1 }, { "NETDISK_UPLOAD_FLAG", 0 }
                    };
                    if (!string.IsNullOrEmpty(a.NetdiskUrl))
                    {
                        d["NETDISK_URL"] = a.NetdiskUrl;
                    }
                    return d;
                }).ToList();
            }
            return r;
        }
        #endregion

        #region 评论
        private object AddComment(TNStubUser u, JObject q)
        {
            TNStubNote n = mStore.FindNote(L(q, "NOTE_ID"));
            if (n == null || n.Pending || !mStore.CanRead(u, n))
                return Res(2, "没有读取权限");
            if (n.AllowComment == 0 && n.UserId != u.UserId)
                return Res(1, "笔记不允许评论");
            TNStubComment c = new TNStubComment { CommentId = mStore.NewId(), NoteId = n.NoteId, UserId = u.UserId, Content = S(q, "COMMENT_CONTENT"), PostTime = TNStubStore.Now() };
            c.Revision = n.ComRevision = n.Revision = mStore.NextRevision();
            mStore.Comments.Add(c);
            return Ok("COMMENT_ID", c.CommentId, "POST_TIME", c.PostTime, "REVISION", c.Revision);
        }

        private object SyncComment(TNStubUser u, JObject q)
        {
            TNStubNote n = mStore.FindNote(L(q, "NOTE_ID"));
            if (n == null || !mStore.CanRead(u, n))
                return Res(2, "没有读取权限");
            int max = I(q, "MAX_COUNT") > 0 ? I(q, "MAX_COUNT") : 100;
            List<TNStubComment> list = mStore.Comments.Where(c => c.NoteId == n.NoteId && c.Revision > L(q, "REVISION")).OrderBy(c => c.Revision).Take(max).ToList();
            if (list.Count == 0)
                return Res(1, "已经是最新版本");
            return Ok("REVISION", list[list.Count - 1].Revision, "COMMENTS", list.Select(c => new Dictionary<string, object>
            {
                { "COMMENT_ID", c.CommentId }, { "POST_TIME", c.PostTime }, { "COMMENT_CONTENT", c.Content ?? "" }, { "STATUS", c.Status },
                { "USER_ID", c.UserId }, { "NICKNAME", mStore.NicknameOf(c.UserId) }
            }).ToList());
        }
        #endregion

        #region 附件
        /// <summary>已有完整数据时回 1；否则回 0 和已收到的字节数，客户端从那里接着发数据块。</summary>
        private object UploadAtt(TNStubUser u, JObject q)
        {
            TNStubAtt a = mStore.FindAtt(L(q, "ATT_ID"));
            TNStubNote n = a == null ? null : mStore.FindNote(a.NoteId);
            if (n == null || !mStore.CanWrite(u, n))
                return Res(2, "没有权限");
            if (a.Digest != S(q, "DIGEST"))
            {
                a.Digest = S(q, "DIGEST");
                a.Uploaded = 0;
                File.Delete(mStore.AttFile(a.AttId));
                mStore.Save();
            }
            if (a.Described && mStore.AttComplete(a))
            {
                Dictionary<string, object> done = Res(1, "附件已上传");
                done["REVISION"] = n.Revision;
                return done;
            }
            return Ok("UPLOAD_SIZE", a.Uploaded);
        }

        /// <summary>一块上传数据（AttId, offset, bytes）。收满后核对 MD5，对了才算上传完成。</summary>
        public object HandleChunk(TNStubSession s, long attId, int offset, byte[] data)
        {
            lock (mStore)
            {
                TNStubAtt a = mStore.FindAtt(attId);
                TNStubNote n = a == null ? null : mStore.FindNote(a.NoteId);
                if (s.User == null || n == null || !mStore.CanWrite(s.User, n))
                    return Res(-113, "附件不存在或没有权限");
                if (mStore.AttComplete(a))
                    return Res(1, "附件已上传");
                if (offset != a.Uploaded)
                    return Ok("REVISION", n.Revision, "UPLOAD_SIZE", a.Uploaded);
                if ((long)offset + data.Length > a.Size)
                    return Res(-114, "数据超出附件大小");
                using (FileStream fs = new FileStream(mStore.AttFile(attId), offset == 0 ? FileMode.Create : FileMode.Append))
                {
                    fs.Write(data, 0, data.Length);
                }
                a.Uploaded += data.Length;
                Dictionary<string, object> r = Ok("REVISION", n.Revision, "UPLOAD_SIZE", a.Uploaded);
                if (a.Uploaded >= a.Size)
                {
                    if (!TNStubStore.Md5(File.ReadAllBytes(mStore.AttFile(attId))).Equals(a.Digest, StringComparison.OrdinalIgnoreCase))
                    {
                        a.Uploaded = 0;
                        File.Delete(mStore.AttFile(attId));
                        r = Res(-114, "附件 MD5 不符");
                    }
                    else
                    {
                        // 别的客户端要重新取笔记才知道附件可以下载了
                        n.Revision = mStore.NextRevision();
                        r["REVISION"] = n.Revision;
                    }
                }
                mStore.Save();
                return r;
            }
        }

        /// <summary>回下一块附件数据（二进制帧）。偏移取请求的 OFFSET，没有时取本连接记下的位置。</summary>
        private object SyncAttData(TNStubSession s, TNStubUser u, JObject q)
        {
            TNStubAtt a = mStore.FindAtt(L(q, "ATT_ID"));
            TNStubNote n = a == null ? null : mStore.FindNote(a.NoteId);
            if (n == null || !mStore.CanRead(u, n))
                return Res(1, "没有读取权限");
            if (!a.Described || !mStore.AttComplete(a))
                return Res(-123, "服务器上没有这个附件的数据");
            long offset;
            if (q["OFFSET"] != null)
            {
                offset = L(q, "OFFSET");
            }
            else
            {
                s.DownOffsets.TryGetValue(a.AttId, out offset);
            }
            byte[] block = new byte[Math.Max(0, Math.Min(BlockSize, a.Size - offset))];
            if (block.Length > 0)
            {
                using (FileStream fs = File.OpenRead(mStore.AttFile(a.AttId)))
                {
                    fs.Seek(offset, SeekOrigin.Begin);
                    fs.Read(block, 0, block.Length);
                }
            }
            s.DownOffsets[a.AttId] = offset + block.Length >= a.Size ? 0 : offset + block.Length;
            return block;
        }
        #endregion

        #region 群组、未读、分享
        private object SyncProject(TNStubUser u, JObject q)
        {
            List<TNStubProject> list = mStore.Projects.Where(p => p.Revision > L(q, "REVISION") && mStore.Priv(u, p.ProjectId) != null).ToList();
            if (list.Count == 0)
                return Res(1, "没有新数据");
            return Ok("REVISION", mStore.Meta.Revision, "PROJECTS", list.Select(p =>
            {
                TNStubMember m = mStore.Priv(u, p.ProjectId);
                return new Dictionary<string, object>
                {
                    { "PROJECT_ID", p.ProjectId }, { "PROJECT_NAME", p.ProjectName ?? "" }, { "INTRO", p.Intro ?? "" }, { "READ_PRIV", m.ReadPriv },
                    { "WRITE_PRIV", m.WritePriv }, { "CREATE_PRIV", m.CreatePriv }, { "DELETE_PRIV", m.DeletePriv }, { "MANAGE_PRIV", m.ManagePriv },
                    { "NICKNAME", p.Nickname ?? "" }
                };
            }).ToList());
        }

        private object GetProject(TNStubUser u, JObject q)
        {
            TNStubProject p = mStore.FindProject(L(q, "PROJECT_ID"));
            if (p == null)
                return Res(1, "此群组不存在");
            int members = p.Members.Exists(m => m.Username == "*") ? mStore.Users.Count : p.Members.Count;
            return Ok("PROJECT_NAME", p.ProjectName, "CREATOR_NICKNAME", p.Nickname, "CREATE_TIME", p.CreateTime, "INTRO", p.Intro,
                "MEMBER_COUNT", members, "STATUS", p.Status, "USER_STATUS", mStore.Priv(u, p.ProjectId) == null ? "none" : "member");
        }

        private object JoinProject(TNStubUser u, JObject q)
        {
            TNStubProject p = mStore.FindProject(L(q, "PROJECT_ID"));
            if (p == null)
                return Res(1, "此群组不存在");
            if (mStore.Priv(u, p.ProjectId) != null)
                return Res(2, "已经是群组成员");
            p.Members.Add(new TNStubMember { Username = u.Username, ReadPriv = 1, WritePriv = 1, CreatePriv = 1 });
            p.Revision = mStore.NextRevision();
            return Ok();
        }

        /// <summary>群组里别人改过、这个用户还没读过的笔记</summary>
        private object GetUnreadList(TNStubUser u, JObject q)
        {
            long pid = L(q, "PROJECT_ID");
            if (mStore.Priv(u, pid) == null)
                return Res(1, "不是群组成员");
            return Ok("UNREAD_NOTES", mStore.Notes.Where(n => n.ProjectId == pid && !n.Pending && n.Trash == 0 && n.UpdateUserId != u.UserId
                    && (!n.ReadBy.ContainsKey(u.UserId) || n.ReadBy[u.UserId] < n.ContentRev))
                .Select(n => new Dictionary<string, object> { { "NOTE_ID", n.NoteId }, { "NICKNAME", mStore.NicknameOf(n.UpdateUserId) }, { "UNREAD_TIME", n.UpdateTime } }).ToList());
        }

        /// <summary>NOTE_ID&gt;0 标一条笔记已读；NOTE_ID 为 0 时标 PROJECT_ID 群组的全部笔记。</summary>
        private object SetNoteReaded(TNStubUser u, JObject q)
        {
            List<TNStubNote> list;
            if (L(q, "NOTE_ID") > 0)
            {
                list = mStore.Notes.Where(n => n.NoteId == L(q, "NOTE_ID") && mStore.CanRead(u, n)).ToList();
            }
            else
            {
                list = mStore.Notes.Where(n => n.ProjectId > 0 && n.ProjectId == L(q, "PROJECT_ID") && mStore.CanRead(u, n)).ToList();
            }
            if (list.Count == 0)
                return Res(1, "没有可以标记的笔记");
            list.ForEach(n => n.ReadBy[u.UserId] = n.ContentRev);
            return Ok();
        }

        /// <summary>替身不发信：把邮件记在 mails.json 里</summary>
        private object ShareByEmail(TNStubUser u, JObject q)
        {
            TNStubNote n = mStore.FindNote(L(q, "NOTE_ID"));
            if (n == null || n.Pending || !mStore.CanRead(u, n))
                return Res(1, "没有读取权限");
            if (u.EmailVerify != 1)
                return Res(2, "邮箱尚未验证");
            TNStubMail mail = new TNStubMail { Time = TNStubStore.Now(), UserId = u.UserId, NoteId = n.NoteId, Kind = "share", From = S(q, "FROM"), Subject = S(q, "SUBJECT"), Body = S(q, "ADDITION") + "\n\n" + n.Title + "\n" + n.Content };
            foreach (JToken to in (q["TO"] as JArray) ?? new JArray())
            {
                mail.To.Add(to.Select(x => x.ToString()).ToList());
            }
            mStore.Mails.Add(mail);
            return Ok();
        }
        #endregion
    }
}
