namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// Project record kept locally and on the server; ProjectLocalId is the local key and ProjectId
    /// the server's.
    /// </summary>
    public class TNDataProject
    {
        /// <summary>
        /// 本地项目id
        /// </summary>
        public long ProjectLocalId;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long ProjectId;
        /// <summary>
        /// 未读数，群组新消息提醒。
        /// </summary>
        public int UnreadCount;
        /// <summary>
        /// 项目名称，（如果笔记在默认项目，则为用户名） 
        /// </summary>
        public string ProjectName;
        /// <summary>
        /// 备注
        /// </summary>
        public string Intro;
        /// <summary>
        /// 所属用户的ID
        /// </summary>
        public long UserLocalId;
        /// <summary>
        /// 阅读权限
        /// </summary>
        public int ReadPriv;
        /// <summary>
        /// 写权限
        /// </summary>
        public int WritePriv;
        /// <summary>
        /// 新建权限
        /// </summary>
        public int CreatePriv;
        /// <summary>
        /// 删除权限
        /// </summary>
        public int DeletePriv;
        /// <summary>
        /// 管理权限
        /// </summary>
        public int ManagePriv;
        /// <summary>
        /// 对方昵称
        /// </summary>
        public string Nickname;
        /// <summary>
        /// 分类最后一次同步的版本号
        /// </summary>
        public long CatSyncRevision;
        /// <summary>
        /// 当前项目的文件夹最后一次同步的版本号
        /// </summary>
        public long SyncRevision;
        /// <summary>
        /// 项目同步状态
        /// Update = 1;Delete = 2
        /// </summary>
        public int SyncFlag;
        /// <summary>
        /// 拓展对象
        /// </summary>
        public object ExpandOject;

        /// <summary>
        /// ProjectId -1 marks a project the server has not assigned yet; all permissions start at
        /// 1.
        /// </summary>
        public TNDataProject()
        {
            this.ProjectLocalId = 0;
            this.ProjectId = -1;
            this.ProjectName = "";
            this.Intro = "";
            this.Nickname = "";
            this.UserLocalId = -1;
            this.UnreadCount = 0;
            this.CreatePriv = 1;
            this.ReadPriv = 1;
            this.WritePriv = 1;
            this.DeletePriv = 1;
            this.ManagePriv = 1;
            // Revisions 0 mean the next folder and category sync starts from the beginning.
            this.SyncRevision = 0;
            this.CatSyncRevision = 0;
            // SyncFlag 0 is neither Update (1) nor Delete (2), so a new project carries no pending
            // change.
            this.SyncFlag = 0;
        }
    }
}
