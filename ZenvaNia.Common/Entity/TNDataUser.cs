/*
 * Holds the signed-in user's profile, sync revisions, space figures, and in-memory lists of
 * folders, project folders, tags and projects, all reached through the lazily created shared
 * instance S. Callers add folders and tags, change per-folder and per-tag note counts through
 * AddCatNum and AddTagNum, and then raise change events through NotifyCatNumChanged and
 * NotifyTagNumChanged. Those two methods pass the changed items as the event sender and clear
 * their change flags afterwards. Lookups match on local ids, and GetCat and AddCatNum swap in the
 * instance held in the lists for the caller's object. Setting CatIndex or TagIndex writes display
 * indexes into the items and re-sorts the user lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity {
    /// <summary>
    /// 用户数据实体类
    /// </summary>
    public class TNDataUser {
        /// <summary>
        /// Backing field for S, which stays null until S is first read.
        /// </summary>
        private static TNDataUser mCurrentUser;
        /// <summary>
        /// 获取当前操作用户
        /// </summary>
        public static TNDataUser S {
            // Creates the shared user on first access, and every later read returns that same
            // instance.
            get {
                if (mCurrentUser == null) {
                    mCurrentUser = new TNDataUser();
                }
                return mCurrentUser;
            }
        }

        /// <summary>
        /// 重设BaseUser(匿名用户)
        /// </summary>
        public void SetBaseUser(TNDataUser user) {
            // Although this is an instance method, it writes to the shared instance rather than to
            // this object; reading S here creates that instance if needed.
            if (mCurrentUser == null) {
                mCurrentUser = S;
            }
            // Fields are copied one by one into the existing object, so anyone holding S sees the
            // new values. The Username setter lower-cases the copied name. The lists, note counts,
            // index maps, InviteUserName, InviteUserId and ExpandObject are not copied.
            mCurrentUser.UserLocalId = user.UserLocalId;
            mCurrentUser.Username = user.Username;
            mCurrentUser.Password = user.Password;
            mCurrentUser.UserEmail = user.UserEmail;
            mCurrentUser.Nickname = user.Nickname;
            mCurrentUser.UserId = user.UserId;
            mCurrentUser.DefaultCatLocalId = user.DefaultCatLocalId;
            mCurrentUser.State = user.State;
            mCurrentUser.Revision = user.Revision;
            mCurrentUser.SyncRevision = user.SyncRevision;
            mCurrentUser.Status = user.Status;
            mCurrentUser.EmailVerify = user.EmailVerify;
            mCurrentUser.NewDataPathFlag = user.NewDataPathFlag;
            mCurrentUser.TotalSpace = user.TotalSpace;
            mCurrentUser.UsedSpace = user.UsedSpace;
            mCurrentUser.Contribution = user.Contribution;
            mCurrentUser.ConRank = user.ConRank;
            mCurrentUser.CatSyncRevision = user.CatSyncRevision;
            mCurrentUser.TagSyncRevision = user.TagSyncRevision;
            mCurrentUser.ProSyncRevision = user.ProSyncRevision;
            mCurrentUser.PreCode = user.PreCode;
        }

        public long UserLocalId;
        public int NewDataPathFlag;
        public long UserId;
        public long SyncRevision;
        public long CatSyncRevision;
        public long TagSyncRevision;
        public long ProSyncRevision;
        public long DefaultCatLocalId;
        public ESyncState State;
        public long Revision;
        public int EmailVerify;
        public long TotalSpace;
        public long UsedSpace;
        public int Contribution;
        public long ConRank;
        public string InviteUserName;
        public string PreCode;
        public long InviteUserId;
        public int Status;
        //用于扩展，添加该字段不会变更数据库结构
        public object ExpandObject;
        /// <summary>
        /// The string properties start as "" rather than null.
        /// </summary>
        private string m_Username = "";
        private string m_Nickname = "";
        private string m_Password = "";
        private string m_UserEmail = "";

        /// <summary>
        /// Ids start at -1 and the four lists start empty, so the Add methods work at once without
        /// null checks.
        /// </summary>
        public TNDataUser() {
            UserLocalId = -1;
            UserId = -1;
            DefaultCatLocalId = -1;
            NewDataPathFlag = 0;
            CatSyncRevision = 0;
            TagSyncRevision = 0;
            PreCode = "";
            m_UserCatList = new List<TNDataCategory>();
            m_UserTagList = new List<TNDataTag>();
            m_UserProjectList = new List<TNDataProject>();
            m_ProCatList = new List<TNDataCategory>();
        }

        /// <summary>
        /// 获取默认文件夹
        /// </summary>
        public TNDataCategory GetDefaultCat() {
            // Searches only the user's own folders by local id, one by one; project folders are
            // not searched. With the constructor's DefaultCatLocalId of -1, nothing matches unless
            // a folder also has local id -1.
            foreach (TNDataCategory i in UserCatList) {
                if (i.CatLocalId == DefaultCatLocalId) {
                    return i;
                }
            }
            // A miss is logged as UNKNOWNERROR before null is returned, so callers must handle
            // null.
            new TNUtils().WriteLog("默认文件夹丢失 - Method GetDefaultCat()", ELogType.UNKNOWNERROR);
            return null;
        }

        public string Username {
            get { return m_Username; }
            set {
                // Null is stored as "" and any other value is lower-cased, so "ABC" is stored as
                // "abc".
                if (value == null) {
                    m_Username = "";
                    return;
                }
                m_Username = value.ToLower();
            }
        }

        /// <summary>
        /// Unlike Username and Nickname, this property stores null as given.
        /// </summary>
        public string UserEmail {
            get { return m_UserEmail; }
            set {
                m_UserEmail = value;
            }
        }

        /// <summary>
        /// Stored exactly as given, null included.
        /// </summary>
        public string Password {
            get { return m_Password; }
            set {
                m_Password = value;
            }
        }

        public string Nickname {
            get { return m_Nickname; }
            set {
                m_Nickname = value;
                // Null becomes "", so the getter never returns null, and unlike Username there is
                // no case change.
                if (m_Nickname == null) {
                    m_Nickname = "";
                }
            }
        }
        private List<TNDataCategory> m_UserCatList;
        /// <summary>
        /// The setter replaces the list reference, so assigning null here makes the Add methods and
        /// lookups throw.
        /// </summary>
        public List<TNDataCategory> UserCatList {
            get { return m_UserCatList; }
            set { m_UserCatList = value; }
        }

        /// <summary>
        /// 添加用户文件夹
        /// </summary>
        /// <param name="type">0：自有文件夹；1：项目文件夹</param>
        public void AddUserCat(TNDataCategory cat, int type) {
            if (cat == null) {
                return;
            }
            // Type 0 adds to UserCatList and type 1 to ProCatList. Any other value is ignored
            // without notice, and no counts are updated.
            if (type == 0) {
                UserCatList.Add(cat);
            } else if (type == 1) {
                ProCatList.Add(cat);
            }
        }

        /// <summary>
        /// 添加用户文件夹
        /// </summary>
        public void AddUserCatRange(List<TNDataCategory> catList, int type) {
            // A null or empty list does nothing. Otherwise a copy of the elements is appended, and
            // as in AddUserCat an unknown type adds nothing.
            if (catList == null || catList.Count == 0) {
                return;
            }
            if (type == 0) {
                UserCatList.AddRange(catList.ToArray());
            } else if (type == 1) {
                ProCatList.AddRange(catList.ToArray());
            }
        }

        private List<TNDataTag> m_UserTagList;
        public List<TNDataTag> UserTagList {
            get { return m_UserTagList; }
            set { m_UserTagList = value; }
        }

        /// <summary>
        /// 添加用户标签
        /// </summary>
        public void AddUserTag(TNDataTag tag) {
            // Null tags are skipped, and there is no check for duplicates.
            if (tag == null) {
                return;
            }
            UserTagList.Add(tag);
        }

        /// <summary>
        /// 添加用户标签
        /// </summary>
        public void AddUserTagRange(List<TNDataTag> tagList) {
            if (tagList == null || tagList.Count == 0) {
                return;
            }
            // Appends a copy of the list's elements; null or empty input does nothing.
            UserTagList.AddRange(tagList.ToArray());
        }

        public event EventHandler CatNoteNumChanged;
        /// <summary>
        /// 修改文件夹笔记数量，后期可以进行权限检查
        /// </summary>
        public void AddCatNum(ref TNDataCategory cat, int num, bool notifyFlag = true) {
            if (cat == null) {
                return;
            }
            // Type 1 marks a hit in the user's folders and type 2 a hit in project folders. The
            // same value is passed to NotifyCatNumChanged to choose which lists to recalculate.
            int type = 1;
            long id = cat.CatLocalId;
            // Matches on CatLocalId, so the caller's object may be a different instance from the
            // one stored.
            TNDataCategory tDataCat = m_UserCatList.Find(temp => { return temp.CatLocalId == id; });
            if (tDataCat == null) {
                type = 2;
                tDataCat = m_ProCatList.Find(temp => { return temp.CatLocalId == id; });
            }
            if (tDataCat != null) {
                // num may be negative: CatNoteNum 5 with num -2 becomes 3.
                tDataCat.CatNoteNum += num;
                // UserNoteNum is the sum of CatNoteNum over the user's folders (see DownLoadFullUser).
                if (type == 1) {
                    UserNoteNum += num;
                }
                // The ref parameter is repointed to the stored folder, so the caller ends up with
                // the list's instance. If no folder matches, nothing changes and no event fires.
                cat = tDataCat;
                // Passing false skips notification, so NotifyCatNumChanged can be called once
                // after several changes.
                if (notifyFlag) {
                    NotifyCatNumChanged(type);
                }
            }
        }

        /// <summary>
        /// 修改标签笔记数量，后期可以进行权限检查
        /// </summary>
        public void AddTagNum(ref TNDataTag tag, int num, bool notifyFlag = true) {
            if (tag == null) {
                return;
            }
            // Only the user's tag list is searched; a tag not found there is left untouched and no
            // event fires.
            long id = tag.TagLocalId;
            TNDataTag tDataTag = UserTagList.Find(t => { return t.TagLocalId == id; });
            if (tDataTag != null) {
                // Unlike the folder version, the ref argument is not repointed to the stored tag.
                tDataTag.TagNoteNum += num;
                if (notifyFlag) {
                    NotifyTagNumChanged();
                }
            }
        }

        public event EventHandler TagNoteNumChanged;
        public void NotifyTagNumChanged() {
            // Collects every tag whose TagNoteNumChanged flag is set; if none is set, the method
            // returns without raising the event.
            List<TNDataTag> lsChanged = UserTagList.FindAll(t => { return t.TagNoteNumChanged; });
            if (lsChanged == null || lsChanged.Count == 0) {
                return;
            }
            if (TagNoteNumChanged != null) {
                // The changed list is passed as the sender instead of this user, so handlers must
                // cast the sender to List<TNDataTag>.
                TagNoteNumChanged(lsChanged, EventArgs.Empty);
            }
            // Flags are cleared after the handlers run, even when no handler is attached.
            lsChanged.ForEach(t => { t.TagNoteNumChanged = false; });
        }

        public void NotifyCatNumChanged(int type) {
            List<TNDataCategory> lsChnaged = new List<TNDataCategory>();
            // Type 0 recalculates both folder lists, type 1 only the user's, and type 2 only the
            // project folders. Any other value collects nothing and returns.
            switch (type) {
                case 0:
                    Calculate(UserCatList, lsChnaged);
                    Calculate(ProCatList, lsChnaged);
                    break;
                case 1:
                    Calculate(UserCatList, lsChnaged);
                    break;
                case 2:
                    Calculate(ProCatList, lsChnaged);
                    break;
            }
            if (lsChnaged == null || lsChnaged.Count == 0) {
                return;
            }
            if (CatNoteNumChanged != null) {
                // As with tags, the sender is the list of changed folders.
                CatNoteNumChanged(lsChnaged, EventArgs.Empty);
            }
            lsChnaged.ForEach(temp => { temp.TotalNumChanged = false; });
            // The trash flag is cleared only on this path. When no folder changed, the method
            // returns first and TrashNoteNumChanged keeps its value.
            m_TrashNoteNumChanged = false;
        }

        private void Calculate(List<TNDataCategory> catList, List<TNDataCategory> lsChnaged) {
            // TNUtils.CalculateTotalNums runs first, and the folders it leaves with
            // TotalNumChanged set are then appended to the shared result list.
            TNUtils.CalculateTotalNums(catList);
            List<TNDataCategory> lstChanged = catList.FindAll(temp => { return temp.TotalNumChanged; });
            if (lstChanged != null && lstChanged.Count > 0) {
                lsChnaged.AddRange(lstChanged.ToArray());
            }
        }

        /// <summary>
        /// 添加标签笔记数量并返回标签实体对象
        /// </summary>
        public TNDataTag AddTagNum(TNDataTag tag, int num) {
            // Changes the count of the stored tag matched by TagLocalId and returns that tag. It
            // returns null when the argument is null or no tag matches, and it raises no event.
            if (tag == null) {
                return null;
            }
            TNDataTag tempTag = m_UserTagList.Find(temp => { return temp.TagLocalId == tag.TagLocalId; });
            if (tempTag != null) {
                tempTag.TagNoteNum += num;
            }
            return tempTag;
        }

        /// <summary>
        /// 获取笔记所属的文件夹
        /// </summary>
        public TNDataCategory GetCat(TNDataNote note) {
            if (note == null || note.BelongCat == null) {
                return null;
            }
            TNDataCategory cat = null;
            // A ProjectLocalId below 1 sends the lookup to UserCatList, and any other value sends
            // it to ProCatList.
            if (note.ProjectLocalId < 1) {//非项目笔记
                cat = UserCatList.Find(t => { return t.CatLocalId == note.BelongCat.CatLocalId; });
            } else {
                cat = ProCatList.Find(t => { return t.CatLocalId == note.BelongCat.CatLocalId; });
            }
            if (cat != null) {
                note.BelongCat = cat;//同步文件夹数据；
            }
            // Returns null when no folder matches, leaving note.BelongCat as it was.
            return cat;
        }

        private List<TNDataProject> m_UserProjectList;
        /// <summary>
        /// 用户的项目列表
        /// </summary>
        public List<TNDataProject> UserProjectList {
            // Read-only reference: callers change the contents, not the list itself.
            get { return m_UserProjectList; }
        }

        private List<TNDataCategory> m_ProCatList;
        public List<TNDataCategory> ProCatList {
            get { return m_ProCatList; }
        }

        private int m_UserNoteNum;
        public int UserNoteNum {
            get { return m_UserNoteNum; }
            set {
                // The event fires only when the value actually changes; setting the same number
                // raises nothing.
                bool changed = m_UserNoteNum != value;
                m_UserNoteNum = value;
                if (changed && UserTrueNoteNumChanged != null) UserTrueNoteNumChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 笔记总数、回收站笔记数改变（旧一代界面 TNLeftControl 刷新显示）
        /// </summary>
        public event EventHandler UserTrueNoteNumChanged;
        /// <summary>
        /// Raised by the TrashNoteNum setter, and only when the value changes.
        /// </summary>
        public event EventHandler UserTrashNoteNumChanged;

        private int m_TrashNoteNum;
        /// <summary>
        /// 已删除笔记
        /// </summary>
        public int TrashNoteNum {
            get { return m_TrashNoteNum; }
            set {
                // Setting 0 always sets the TrashNoteNumChanged flag, even when the count was
                // already 0, but the event fires only on a real change. For example, 0 to 0 sets
                // the flag silently, while 3 to 5 sets it and raises UserTrashNoteNumChanged.
                if (value != m_TrashNoteNum || value == 0) {
                    bool changed = value != m_TrashNoteNum;
                    m_TrashNoteNum = value;
                    TrashNoteNumChanged = true;
                    if (changed && UserTrashNoteNumChanged != null) UserTrashNoteNumChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Cleared by NotifyCatNumChanged after it raises CatNoteNumChanged.
        /// </summary>
        private bool m_TrashNoteNumChanged = false;
        public bool TrashNoteNumChanged {
            get { return m_TrashNoteNumChanged; }
            set { m_TrashNoteNumChanged = value; }
        }


        private Dictionary<long, int> m_CatIndex;
        /// <summary>
        /// Keys are folder local ids and values are display indexes; assigning null keeps the
        /// items' current indexes.
        /// </summary>
        public Dictionary<long, int> CatIndex {
            get { return m_CatIndex; }
            set {
                m_CatIndex = value;
                if (m_CatIndex == null) {
                    return;
                }
                // Only UserCatList gets indexes and is re-sorted with ComparerCat; project folders
                // are untouched. Folders missing from the dictionary keep their old Index.
                foreach (TNDataCategory tCat in UserCatList) {
                    if (m_CatIndex.ContainsKey(tCat.CatLocalId)) {
                        tCat.Index = m_CatIndex[tCat.CatLocalId];
                    }
                }
                UserCatList.Sort(new ComparerCat());
            }
        }

        private Dictionary<long, int> m_TagIndex;
        public Dictionary<long, int> TagIndex {
            get { return m_TagIndex; }
            set {
                m_TagIndex = value;
                if (m_TagIndex == null) {
                    return;
                }
                // Works like CatIndex for tags: matching tags take their index from the
                // dictionary, then UserTagList is re-sorted with ComparerTag.
                foreach (TNDataTag tTag in UserTagList) {
                    if (m_TagIndex.ContainsKey(tTag.TagLocalId)) {
                        tTag.Index = m_TagIndex[tTag.TagLocalId];
                    }
                }
                UserTagList.Sort(new ComparerTag());
            }
        }
    }
}
