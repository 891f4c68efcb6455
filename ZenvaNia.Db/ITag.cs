using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    /// <summary>
    /// Tags are renamed and removed here; their sync revisions are kept below.
    /// </summary>
    public interface ITag
    {
        /// <summary>
        /// 创建Tag标签
        /// </summary>
        void AddTag(TNDataTag tag);
        
        /// <summary>
        /// 重命名Tag标签
        /// </summary>
        void RenameTag(TNDataTag tag);
        
        /// <summary>
        /// 删除Tag标签
        /// </summary>
        void RemoveTagList(List<TNDataTag> tagList);

        /// <summary>
        /// Tags for one user, returned as a list.
        /// </summary>
        List<TNDataTag> GetTrueTagList(long userLocalId);

        #region 同步标签
        /// <summary>
        /// 完成添加标签
        /// </summary>
        void Finish_Add_Tag(TNDataTag tag, TNDataUser user);

        /// <summary>
        /// 获取需要修改的标签参数
        /// </summary>
        List<TNDataTag> Get_Update_TagList(long userLocalId);

        /// <summary>
        /// 完成某一个tag的修改
        /// </summary>
        void Finish_Update_Tag(TNDataTag tag);
        #endregion

        #region 同步所有标签列表
        /// <summary>
        /// 取得最小的Revision版本号
        /// </summary>
        long Get_MinRevision(long userLocalId);

        /// <summary>
        /// 完成同步，将返回的整个json进行本地更新
        /// </summary>
        void Finish_Sync_TagList(List<TNDataTag> tagList);
        #endregion
    }
}
