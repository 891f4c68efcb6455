// 替身：轻笔记的同步服务器（产品自己的服务器无法获得）。
// Stand-in for the product's sync server, which can't be had. A small working server on 127.0.0.1 that speaks the
// client's protocol as ZenvaNia.Sync (TNSyncCenter, TNIDataPackagerImp, TNSyncReceiver, TNSyncHttpReceiver) uses it:
//  - TCP, plain (no TLS). Client -> server: int32 type (little-endian); type 1 = int32 len + UTF-8 JSON command
//    (TNCmd_* fields, dispatched on "CMD"); type 2 = attachment chunk: int64 AttId, int32 offset, int32 len, bytes.
//    Server -> client: one frame per request, int32 type, int32 len, payload; type 1 = JSON reply, type 2 = a block
//    of attachment data (reply to SYNC_ATT_DATA_BY_ID).
//  - HTTP on its own port: /open/loginV3, /open/thirdPartyLogin, /open/getPushInfo, /open/setRemindTime,
//    /open/reportInvalidUrl, /open/feedback, /open/fetch_url_content (JSON replies with resultCode, or result/message);
//    as the update host, /windows/... serves the files under update/ in its data directory.
// It stores users, folders, tags, notes, attachments, comments, groups (seeded from projects.json) and the mails it
// would have sent as JSON files in its data directory, and answers from them with revision counters.
// Usage: mono ZenvaNia.StubServer.exe [--port 8600] [--http-port 8601] [--data DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenvaNia.StubServer
{
    public partial class TNStubServer
    {
        private TNStubStore mStore;
        private TcpListener mTcp;
        private HttpListener mHttp;
        private volatile bool mRunning;
        private readonly List<TcpClient> mClients = new List<TcpClient>();

        public static void Main(string[] args)
        {
            int port = 8600, httpPort = 8601;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--http-port") httpPort = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
            }
            if (data == null)
            {
                string own = Path.Combine("stubs", "ZenvaNia.StubServer");
                data = Path.Combine(Directory.Exists(own) ? own : AppDomain.CurrentDomain.BaseDirectory, "data");
            }
            TNStubServer server = new TNStubServer();
            server.Start(port, httpPort, data);
            Console.WriteLine("ZenvaNia stub server: tcp 127.0.0.1:{0}, http://127.0.0.1:{1}/, data {2}", port, httpPort, Path.GetFullPath(data));
            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
        }

        /// <summary>在 127.0.0.1 上开始监听；dataDir 不存在时新建，群组种子取程序旁的 projects.json。</summary>
        public void Start(int tcpPort, int httpPort, string dataDir)
        {
            string seed = Path.Combine(Path.GetDirectoryName(typeof(TNStubServer).Assembly.Location), "projects.json");
            mStore = TNStubStore.Load(dataDir, seed);
            mTcp = new TcpListener(IPAddress.Loopback, tcpPort);
            mTcp.Start();
            mHttp = new HttpListener();
            mHttp.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", httpPort));
            mHttp.Start();
            mRunning = true;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(HttpLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            mRunning = false;
            mTcp.Stop();
            mHttp.Close();
            lock (mClients)
            {
                mClients.ForEach(c => c.Close());
                mClients.Clear();
            }
        }

        #region TCP
        private void AcceptLoop()
        {
            while (mRunning)
            {
                try
                {
                    TcpClient client = mTcp.AcceptTcpClient();
                    lock (mClients)
                    {
                        mClients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
                catch (Exception)
                {
                    if (!mRunning)
                        return;
                }
            }
        }

        /// <summary>一个连接：读一帧请求，回一帧答复，直到对方断开。</summary>
        private void Serve(TcpClient client)
        {
            TNStubSession session = new TNStubSession();
            try
            {
                NetworkStream ns = client.GetStream();
                BinaryReader br = new BinaryReader(ns);
                while (mRunning)
                {
                    int type = br.ReadInt32();
                    object reply;
                    if (type == 1)
                    {
                        byte[] json = ReadExactly(br, br.ReadInt32());
                        try
                        {
                            reply = Handle(session, JObject.Parse(Encoding.UTF8.GetString(json)));
                        }
                        catch (Exception ex)
                        {
                            reply = Res(-1, "服务器处理出错: " + ex.Message);
                        }
                    }
                    else if (type == 2)
                    {
                        long attId = br.ReadInt64();
                        int offset = br.ReadInt32();
                        byte[] data = ReadExactly(br, br.ReadInt32());
                        reply = HandleChunk(session, attId, offset, data);
                    }
                    else
                    {
                        break;
                    }
                    byte[] payload = reply as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                    byte[] frame = new byte[8 + payload.Length];
                    BitConverter.GetBytes(reply is byte[] ? 2 : 1).CopyTo(frame, 0);
                    BitConverter.GetBytes(payload.Length).CopyTo(frame, 4);
                    payload.CopyTo(frame, 8);
                    ns.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                // 对方断开或连接被 Stop 关闭
            }
            finally
            {
                lock (mClients)
                {
                    mClients.Remove(client);
                }
                client.Close();
            }
        }

        private static byte[] ReadExactly(BinaryReader br, int len)
        {
            byte[] data = br.ReadBytes(len);
            if (data.Length < len)
            {
                throw new EndOfStreamException();
            }
            return data;
        }
        #endregion

        #region HTTP /open/...
        private void HttpLoop()
        {
            while (mRunning)
            {
                try
                {
                    HttpListenerContext ctx = mHttp.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => ServeHttp(ctx));
                }
                catch (Exception)
                {
                    if (!mRunning)
                        return;
                }
            }
        }

        /// <summary>参数取自查询串，查询串里没有的再取表单正文（客户端把同一串参数也放进 POST 正文）。</summary>
        private void ServeHttp(HttpListenerContext ctx)
        {
            object reply;
            if (ctx.Request.Url.AbsolutePath.StartsWith("/windows/"))
            {
                ServeUpdateFile(ctx);
                return;
            }
            try
            {
                var args = System.Web.HttpUtility.ParseQueryString(ctx.Request.Url.Query);
                if (ctx.Request.HasEntityBody)
                {
                    using (StreamReader sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    {
                        var form = System.Web.HttpUtility.ParseQueryString(sr.ReadToEnd());
                        foreach (string k in form.AllKeys.Where(k => k != null && args[k] == null))
                        {
                            args[k] = form[k];
                        }
                    }
                }
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                if (path == "/open/fetch_url_content")
                {
                    reply = FetchUrl(args["url"]);
                }
                else
                {
                    lock (mStore)
                    {
                        reply = HandleHttp(path, args);
                        mStore.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                reply = new Dictionary<string, object> { { "resultCode", -1 }, { "message", ex.Message } };
            }
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // 客户端已断开
            }
        }

        /// <summary>
        /// 更新服务器（客户端 UpdateUrl）：/windows/... 取数据目录下 update/windows/... 的文件
        /// （config/version.txt、latest.txt、list.txt，changelog/ChangeLog-版本.txt，setup/compact/ZenvaNia-版本-Compact-Setup.exe），没有时回 404。
        /// </summary>
        private void ServeUpdateFile(HttpListenerContext ctx)
        {
            try
            {
                string root = Path.Combine(mStore.DataDir, "update");
                string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/')));
                if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                }
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // 客户端已断开
            }
        }

        private static Dictionary<string, object> Code(int code, string msg)
        {
            return new Dictionary<string, object> { { "resultCode", code }, { "message", msg } };
        }

        private object HandleHttp(string path, System.Collections.Specialized.NameValueCollection args)
        {
            TNStubUser u;
            switch (path)
            {
                case "/open/loginV3":
                    u = mStore.FindUser(args["username"]);
                    if (u == null)
                        return Code(1, "用户名不存在");
                    if (!string.Equals(u.Password, args["password"], StringComparison.OrdinalIgnoreCase))
                        return Code(2, "密码不正确");
                    return NewToken(u);
                case "/open/thirdPartyLogin":
                    int userType;
                    int.TryParse(args["userType"], out userType);
                    u = mStore.FindBound(userType, args["uniqueId"]);
                    return u == null ? Code(5, "第三方账号未绑定") : NewToken(u);
                case "/open/reportInvalidUrl":
                    long attId;
                    long.TryParse(args["attId"], out attId);
                    TNStubAtt att = mStore.FindAtt(attId);
                    if (att == null || string.IsNullOrEmpty(att.NetdiskUrl) || att.NetdiskUrl != args["url"])
                        return Code(1, "没有这个附件地址");
                    att.NetdiskUrl = "";
                    return Code(0, "OK");
                case "/open/feedback":
                    // 意见反馈(FrmCommitComments)：替身不转交，记在 mails.json 里
                    mStore.Mails.Add(new TNStubMail { Time = TNStubStore.Now(), Kind = "feedback", From = args["contact"], Subject = "意见反馈 " + args["username"], Body = args["content"] });
                    return Code(0, "OK");
            }
            // 以下要有效的 accessToken，否则回 300000（令牌过期），客户端会重新 loginV3
            u = mStore.Users.Find(x => x.Tokens.Contains(args["accessToken"] ?? ""));
            if (u == null || args["userId"] != u.UserId.ToString())
                return Code(300000, "accessToken 无效或已过期");
            switch (path)
            {
                case "/open/getPushInfo":
                    return PushInfo(u);
                case "/open/setRemindTime":
                    long time;
                    if (!long.TryParse(args["remindTime"], out time))
                        return Code(2, "remindTime 不合法");
                    u.RemindTime = time;
                    return Code(0, "OK");
            }
            return Code(404, "未知接口: " + path);
        }

        private Dictionary<string, object> NewToken(TNStubUser u)
        {
            string token = Guid.NewGuid().ToString("N");
            u.Tokens.Add(token);
            if (u.Tokens.Count > 10)
            {
                u.Tokens.RemoveAt(0);
            }
            Dictionary<string, object> r = Code(0, "OK");
            r["accessToken"] = token;
            r["userId"] = u.UserId;
            return r;
        }

        /// <summary>提醒：用户所在群组里别人在 RemindTime 之后改过的笔记，给出条数和最新的一条；remindTime 是最新一条的时间，
        /// 客户端点“查看”时把它传回 setRemindTime，这些提醒就不再给出。</summary>
        private object PushInfo(TNStubUser u)
        {
            List<TNStubNote> list = mStore.Notes.Where(n => n.ProjectId > 0 && !n.Pending && n.Trash == 0 && n.UpdateUserId != u.UserId
                && n.UpdateTime > u.RemindTime && mStore.CanRead(u, n)).OrderByDescending(n => n.UpdateTime).ToList();
            if (list.Count == 0)
                return Code(1, "没有提醒");
            TNStubNote last = list[0];
            TNStubProject p = mStore.FindProject(last.ProjectId);
            Dictionary<string, object> r = Code(0, "OK");
            r["data"] = new Dictionary<string, object>
            {
                { "result", 0 }, { "remindCount", list.Count }, { "remindTime", last.UpdateTime }, { "updateTime", last.UpdateTime },
                { "nickname", mStore.NicknameOf(last.UpdateUserId) }, { "title", last.Title ?? "" }, { "noteId", last.NoteId }, { "remindType", 1 },
                { "projectName", p == null ? "" : p.ProjectName }, { "projectId", last.ProjectId }, { "status", "unread" }
            };
            return r;
        }

        /// <summary>抓取网页，回标题和 body 里的 HTML。</summary>
        private static object FetchUrl(string url)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Timeout = 15000;
                req.UserAgent = "ZenvaNiaStubServer";
                string html;
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    html = sr.ReadToEnd();
                }
                Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Match body = Regex.Match(html, @"<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return new Dictionary<string, object>
                {
                    { "result", "ok" },
                    { "message", new Dictionary<string, object> { { "title", title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : url }, { "content", body.Success ? body.Groups[1].Value : html } } }
                };
            }
            catch (Exception ex)
            {
                return new Dictionary<string, object> { { "result", "error" }, { "message", ex.Message } };
            }
        }
        #endregion
    }
}
