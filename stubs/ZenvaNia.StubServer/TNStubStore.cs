// 同步服务器替身的数据（见 TNStubServer.cs）：用户、文件夹、标签、笔记、附件、评论、群组和发出的邮件，
// 每类一个 JSON 文件放在数据目录下，附件内容放在 att/ 下，重启后仍在。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace ZenvaNia.StubServer
{
    public class TNStubBinding
    {
        public int UserType;
        public string UniqueId, ShowName, AccessToken, RefreshToken;
    }

    public class TNStubUser
    {
        public long UserId, Revision, DefaultCatId, InviteId, RemindTime;
        public string Username, Nickname, Email, Password;
        public int EmailVerify = -1;
        public List<TNStubBinding> Bindings = new List<TNStubBinding>();
        public List<string> Tokens = new List<string>();
    }

    public class TNStubCat
    {
        public long CatId, UserId, ProjectId, ParentCatId, Revision, CreateTime, LastUpdate;
        public string CatName;
        public int Deep, Trash;
    }

    public class TNStubTag
    {
        public long TagId, UserId, Revision;
        public string TagName;
        public int Trash;
    }

    public class TNStubNote
    {
        // Revision 随任何变化增长（列表用）；ContentRev 只随 UPDATE_NOTE 增长（判断冲突用）
        public long NoteId, UserId, CatId, ProjectId, Revision, ContentRev, ComRevision;
        public long CreateTime, LastAccess, LastUpdate, UpdateUserId, UpdateTime;
        public string Title, Content, ContentDigest, Source, Client, LbsAddress, SharePassword;
        public int Trash, AccessTimes, IsPublic, AllowComment, LbsLongitude, LbsLatitude, LbsRadius;
        public bool Pending;
        public List<long> Tags = new List<long>();
        public Dictionary<long, long> ReadBy = new Dictionary<long, long>();
    }

    public class TNStubAtt
    {
        public long AttId, NoteId, CreateTime, LastAccess;
        public string AttName, Digest, NetdiskUrl;
        public int Type, Size, AccessTimes, Trash, Uploaded;
        public bool Described;
    }

    public class TNStubComment
    {
        public long CommentId, NoteId, UserId, Revision, PostTime;
        public string Content, Status = "active";
    }

    public class TNStubMember
    {
        // Username 为 "*" 时对所有用户生效
        public string Username;
        public int ReadPriv, WritePriv, CreatePriv, DeletePriv, ManagePriv;
    }

    public class TNStubProject
    {
        public long ProjectId, CreateTime, Revision;
        public string ProjectName, Intro, Nickname, Status = "normal";
        public List<TNStubMember> Members = new List<TNStubMember>();
        public List<string> Cats = new List<string>();
    }

    public class TNStubMail
    {
        public long Time, UserId, NoteId;
        public string Kind, From, Subject, Body;
        public List<List<string>> To = new List<List<string>>();
    }

    public class TNStubMeta
    {
        public long Revision;
        public long NextId = 1000;
    }

    public class TNStubStore
    {
        public string DataDir;
        public TNStubMeta Meta = new TNStubMeta();
        public List<TNStubUser> Users = new List<TNStubUser>();
        public List<TNStubCat> Cats = new List<TNStubCat>();
        public List<TNStubTag> Tags = new List<TNStubTag>();
        public List<TNStubNote> Notes = new List<TNStubNote>();
        public List<TNStubAtt> Atts = new List<TNStubAtt>();
        public List<TNStubComment> Comments = new List<TNStubComment>();
        public List<TNStubProject> Projects = new List<TNStubProject>();
        public List<TNStubMail> Mails = new List<TNStubMail>();

        /// <summary>
        /// 读入数据目录；目录里还没有群组时，用随程序发布的 projects.json 建群组和它们的文件夹。
        /// </summary>
        public static TNStubStore Load(string dataDir, string seedProjects)
        {
            TNStubStore s = new TNStubStore();
            s.DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Path.Combine(s.DataDir, "att"));
            s.Meta = s.Read("meta", s.Meta);
            s.Users = s.Read("users", s.Users);
            s.Cats = s.Read("cats", s.Cats);
            s.Tags = s.Read("tags", s.Tags);
            s.Notes = s.Read("notes", s.Notes);
            s.Atts = s.Read("atts", s.Atts);
            s.Comments = s.Read("comments", s.Comments);
            s.Projects = s.Read("projects", s.Projects);
            s.Mails = s.Read("mails", s.Mails);
            if (!File.Exists(s.FileOf("projects")) && File.Exists(seedProjects))
            {
                s.Projects = JsonConvert.DeserializeObject<List<TNStubProject>>(File.ReadAllText(seedProjects, Encoding.UTF8));
                foreach (TNStubProject p in s.Projects)
                {
                    p.ProjectId = s.NewId();
                    p.Revision = s.NextRevision();
                    p.CreateTime = Now();
                    foreach (string name in p.Cats)
                    {
                        s.Cats.Add(new TNStubCat { CatId = s.NewId(), ProjectId = p.ProjectId, CatName = name, Revision = p.Revision, CreateTime = p.CreateTime, LastUpdate = p.CreateTime });
                    }
                }
                s.Save();
            }
            return s;
        }

        public void Save()
        {
            Write("meta", Meta);
            Write("users", Users);
            Write("cats", Cats);
            Write("tags", Tags);
            Write("notes", Notes);
            Write("atts", Atts);
            Write("comments", Comments);
            Write("projects", Projects);
            Write("mails", Mails);
        }

        private string FileOf(string name)
        {
            return Path.Combine(DataDir, name + ".json");
        }

        private T Read<T>(string name, T empty)
        {
            string f = FileOf(name);
            return File.Exists(f) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(f, Encoding.UTF8)) : empty;
        }

        private void Write(string name, object value)
        {
            string f = FileOf(name);
            File.WriteAllText(f + ".tmp", JsonConvert.SerializeObject(value, Formatting.Indented), new UTF8Encoding(false));
            if (File.Exists(f))
            {
                File.Delete(f);
            }
            File.Move(f + ".tmp", f);
        }

        public string AttFile(long attId)
        {
            return Path.Combine(DataDir, "att", attId + ".dat");
        }

        public long NextRevision()
        {
            return ++Meta.Revision;
        }

        public long NewId()
        {
            return ++Meta.NextId;
        }

        /// <summary>按用户名或邮箱找用户（不分大小写）</summary>
        public TNStubUser FindUser(string name)
        {
            name = (name ?? "").Trim().ToLower();
            return name == "" ? null : Users.Find(u => u.Username == name || u.Email == name);
        }

        public TNStubUser FindBound(int userType, string uniqueId)
        {
            return Users.Find(u => u.Bindings.Exists(b => b.UserType == userType && b.UniqueId == uniqueId));
        }

        public TNStubCat FindCat(long id) { return Cats.Find(c => c.CatId == id); }
        public TNStubTag FindTag(long id) { return Tags.Find(t => t.TagId == id); }
        public TNStubNote FindNote(long id) { return Notes.Find(n => n.NoteId == id); }
        public TNStubAtt FindAtt(long id) { return Atts.Find(a => a.AttId == id); }
        public TNStubProject FindProject(long id) { return Projects.Find(p => p.ProjectId == id); }
        public string NicknameOf(long userId) { TNStubUser u = Users.Find(x => x.UserId == userId); return u == null ? "" : (u.Nickname ?? u.Username ?? ""); }

        /// <summary>用户在群组里的权限：先找指名的成员，再找 "*"；不是成员时为 null。</summary>
        public TNStubMember Priv(TNStubUser u, long projectId)
        {
            TNStubProject p = FindProject(projectId);
            if (p == null || u == null)
                return null;
            return p.Members.Find(m => m.Username == u.Username) ?? p.Members.Find(m => m.Username == "*");
        }

        public bool CanRead(TNStubUser u, TNStubNote n)
        {
            if (n.ProjectId > 0)
            {
                TNStubMember m = Priv(u, n.ProjectId);
                return m != null && m.ReadPriv == 1;
            }
            return n.UserId == u.UserId;
        }

        public bool CanWrite(TNStubUser u, TNStubNote n)
        {
            if (n.ProjectId > 0)
            {
                TNStubMember m = Priv(u, n.ProjectId);
                return m != null && m.WritePriv == 1;
            }
            return n.UserId == u.UserId;
        }

        /// <summary>文件夹属于这个用户（个人）或用户能读它所在的群组</summary>
        public bool CanSeeCat(TNStubUser u, TNStubCat c)
        {
            if (c.ProjectId > 0)
            {
                TNStubMember m = Priv(u, c.ProjectId);
                return m != null && m.ReadPriv == 1;
            }
            return c.UserId == u.UserId;
        }

        public bool AttComplete(TNStubAtt a)
        {
            return a.Uploaded >= a.Size && (a.Size == 0 || File.Exists(AttFile(a.AttId)));
        }

        public static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>大写十六进制 MD5，与客户端 TNDataConverter.GetMD5String / GetFileMD5String 相同</summary>
        public static string Md5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(data).Select(b => b.ToString("X2")));
            }
        }

        public static string Md5(string s)
        {
            return Md5(Encoding.UTF8.GetBytes(s ?? ""));
        }
    }
}
