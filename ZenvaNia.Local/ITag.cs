using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    /// <summary>
    /// Tag storage operations. The tag list is returned as a traversed tree.
    /// </summary>
    public interface ITag
    {
        /// <summary>
        /// 新建标签
        /// </summary>
        /// <param name="tag"></param>
        void AddTag(TNDataTag tag);

        /// <summary>
        /// 标签改名
        /// </summary>
        /// <param name="tag"></param>
        void RenameTag(TNDataTag tag);

        /// <summary>
        /// 删除标签
        /// </summary>
        /// <param name="tagList"></param>
        void RemoveTagList(List<TNDataTag> tagList);

        /// <summary>
        /// 根据用户Id获得遍历的标签树
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        List<TNDataTag> GetTrueTagList(long userId);

        /// <summary>
        /// 改变标签的父标签
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="NewParentTagID"></param>
        void ChangeParentTagID(TNDataTag tag,string NewParentTagID);
    }
}
