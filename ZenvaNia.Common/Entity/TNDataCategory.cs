using System;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// Folder record; CatLocalId is the local key and CatId the server's, with -1 meaning
    /// unassigned.
    /// </summary>
    public class TNDataCategory
    {
        /// <summary>
        /// 本地文件夹id
        /// </summary>
        public long CatLocalId;
        /// <summary>
        /// 文件夹ID
        /// </summary>
        public long CatId;
        /// <summary>
        /// 文件夹名称
        /// </summary>
        private string m_CatName;
        /// <summary>
        /// 新建时间
        /// </summary>
        public DateTime CreateTime;
        /// <summary>
        /// 最近修改时间
        /// </summary>
        public DateTime LastUpdate;
        /// <summary>
        /// 所属用户ID
        /// </summary>
        public long UserLocalId;
        /// <summary>
        /// 文件夹笔记数
        /// </summary>
        private int m_CatNoteNum;
        /// <summary>
        /// 所属项目
        /// </summary>
        public TNDataProject Project;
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
        /// 同步状态
        /// </summary>
        public ESyncState State;
        /// <summary>
        /// 文件夹列表里的界面顺序
        /// </summary>
        public int Index;
        /// <summary>
        /// 文件夹的深度
        /// 0为根文件夹
        /// 依次递增
        /// </summary>
        public int Deep;
        /// <summary>
        /// 子文件夹笔记数之和
        /// 包括孙文件夹
        /// 只做界面显示
        /// 不建立数据库字段
        /// </summary>
        private int m_TotalNoteNum;
        /// <summary>
        /// 标记笔记数是否更新
        /// </summary>
        private bool m_NumChanged;
        /// <summary>
        /// 父文件夹本地id
        /// </summary>
        public long PCatLocalId;
        /// <summary>
        /// 是否是叶子节点
        /// 0否 1是
        /// </summary>
        public int IsLeaf;
        /// <summary>
        /// 删除标志
        /// 0 未删除
        /// 1 已删除
        /// </summary>
        public int Trash;
        /// <summary>
        /// 同步版本号
        /// </summary>
        public long Revision;

        public string CatName
        {
            get { return m_CatName; }
            set
            {
                bool changed = m_CatName != value;
                m_CatName = value;
                if (changed && IsTriggerEvent && CategoryDBValueChanged != null) CategoryDBValueChanged(this, EventArgs.Empty);
            }
        }

        public int CatNoteNum
        {
            get { return m_CatNoteNum; }
            set
            {
                bool changed = m_CatNoteNum != value;
                m_CatNoteNum = value;
                if (changed && IsTriggerEvent && CategoryCacheValueChanged != null) CategoryCacheValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 名称（存库的值）改变；旧一代界面 TNLeftControl 据此改名入库
        /// </summary>
        public event EventHandler CategoryDBValueChanged;
        /// <summary>
        /// 笔记数（只用于显示的值）改变
        /// </summary>
        public event EventHandler CategoryCacheValueChanged;
        /// <summary>
        /// 为 false 时改值不发出上面两个事件（同步写入服务器的值时）
        /// </summary>
        public bool IsTriggerEvent = true;

        /// <summary>
        /// TotalNoteNum is for display only and has no database field.
        /// </summary>
        public int TotalNoteNum
        {
            get { return m_TotalNoteNum; }
            set
            {
                // Setting 0 always flags a change, even when the total is already 0, so an empty
                // folder still gets redrawn.
                if (value != m_TotalNoteNum || value == 0)
                {
                    m_TotalNoteNum = value;
                    // TotalNumChanged stays true until a caller resets it.
                    TotalNumChanged = true;
                }
            }
        }

        public bool TotalNumChanged
        {
            get { return m_NumChanged; }
            set { m_NumChanged = value; }
        }

        /// <summary>
        /// 需要同步下载的笔记数
        /// 0表示文件夹下的笔记已同步
        /// 大于零表示后台同步
        /// </summary>
        public int NeedDownloadNote;

        public object ExpandObject;

        /// <summary>
        /// Ids and revision start at -1 to mark a folder not yet saved or synced; state starts as
        /// Update.
        /// </summary>
        public TNDataCategory()
        {
            this.CatId = -1;
            this.m_CatName = "";
            this.m_CatNoteNum = 0;
            this.m_TotalNoteNum = 0;
            this.CatLocalId = -1;
            this.Revision = -1;
            this.State = ESyncState.Update;
            this.Trash = 0;
            this.Index = -1;
            this.Deep = 0;
            this.IsLeaf = 0;
            // PCatLocalId 0 together with Deep 0 marks a root folder.
            this.PCatLocalId = 0;
            // Each folder gets its own default project, so Project is never null after
            // construction.
            this.Project = new TNDataProject();
            this.CreatePriv = 1;
            this.ReadPriv = 1;
            this.WritePriv = 1;
            this.DeletePriv = 1;
            this.ManagePriv = 1;
        }
    }
}
