/*
 * Hands out the Local library's service objects. Each getter creates its implementation on the
 * first request and keeps it in a field, so later calls on the same factory return that same
 * instance. A second TNFactory builds its own separate set, and the instances live as long as the
 * factory that made them.
 */
namespace ZenvaNia.Local
{
    /// <summary>
    /// Local库对外提供的接口
    /// </summary>
    public class TNFactory
    {
        /// <summary>
        /// Each field starts null and is filled by its getter on the first call; nothing here
        /// resets it.
        /// </summary>
        private ICategory iCategory;
        private IUser iUser;
        private ITag iTag;
        private IAttachment iAttachmentInDB;
        private INote iNote;
        private INoteTag iNoteTag;
        private IStatistics iCalculate;
        /// <summary>
        /// Holds the IDb implementation that GetIDb returns.
        /// </summary>
        private IDb iCheck;
        /// <summary>
        /// 获得文件夹功能入口
        /// </summary>
        public ICategory GetICategory()
        {
            if (iCategory == null)
            {
                iCategory = new TNICategoryImp();
            }
            return iCategory;
        }
        /// <summary>
        /// 获得用户管理功能入口
        /// </summary>
        public IUser GetIUser()
        {
            if (iUser == null)
            {
                iUser = new TNIUserImp();
            }
            return iUser;
        }
        /// <summary>
        /// 获得标签功能入口
        /// </summary>
        public ITag GetITag()
        {
            if (iTag == null)
            {
                iTag = new TNITagImp();
            }
            return iTag;
        }
        /// <summary>
        /// 获得附件功能入口
        /// </summary>
        public IAttachment GetIAttachmentInDB()
        {
            if (iAttachmentInDB == null)
            {
                iAttachmentInDB = new TNIAttachmentImp();
            }
            return iAttachmentInDB;
        }
        /// <summary>
        /// 获得笔记-标签关系功能入口
        /// </summary>
        public INoteTag GetINoteTag()
        {
            if (iNoteTag == null)
            {
                iNoteTag = new TNINoteTagImp();
            }
            return iNoteTag;
        }
        /// <summary>
        /// 获得笔记功能入口
        /// </summary>
        public INote GetINote()
        {
            if (iNote == null)
            {
                iNote = new TNINoteImp();
            }
            return iNote;
        }
        /// <summary>
        /// 获得统计功能入口
        /// </summary>
        public IStatistics GetICalculate()
        {
            if (iCalculate == null)
            {
                iCalculate = new TNIStatisticsImp();
            }
            return iCalculate;
        }
        /// <summary>
        /// 获得数据库操作功能入口
        /// </summary>
        public IDb GetIDb()
        {
            // iCheck holds the TNIDbImp whose GetDbFormat, CreateDb and RepairDb check, create and
            // upgrade the local database.
            if (iCheck == null)
            {
                iCheck = new TNIDbImp();
            }
            return iCheck;
        }
    }
}
