using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.TagControlsList
{
    /// <summary>
    /// 标签数据操作接口
    /// </summary>
    public interface ITagControls
    {
        /// <summary>
        /// 向数据库中添加一个标签
        /// </summary>
        /// <param name="tag"></param>
        void InsertintoTag(TNDataTag tag);
        /// <summary>
        /// 将标签绑到笔记
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="note"></param>
        void InsertintoNoteTag(TNDataTag tag, TNDataNote note);
        /// <summary>
        /// 将标签从笔记解绑
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="note"></param>
        void DeletefromNoteTag(TNDataTag tag, TNDataNote note);

        /// <summary>
        /// 根据参数第一个列表对该笔记执行删除操作，然后根据第二个列表对该笔记执行插入操作
        /// </summary>
        /// <param name="tagDelList">要删除的标签列表</param>
        /// <param name="tagAddList">要插入的标签列表</param>
        /// <param name="note">笔记</param>
        void InsertAndDeleteNoteTag(List<TNDataTag> tagDelList, List<TNDataTag> tagAddList, TNDataNote note);
    }
}
