using System.Collections.Generic;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    /// <summary>
    /// Category storage operations keyed on TNDataCategory instances.
    /// </summary>
    public interface ICategory
    {
        /// <summary>
        /// 新增分组
        /// </summary>
        /// <param name="category"></param>
        void AddCategory(TNDataCategory category);

        /// <summary>
        /// 重命名分组
        /// </summary>
        /// <param name="category"></param>
        void RenameCategory(TNDataCategory category);

        /// <summary>
        /// 设置默认分组
        /// </summary>
        /// <param name="newCategory"></param>
        void SetDefaultCategory(TNDataCategory newCategory);

        /// <summary>
        /// Takes the user's default category alongside the one being removed, so callers must
        /// supply both.
        /// </summary>
        void RemoveCategory(TNDataCategory category, TNDataCategory catDefault);

        /// <summary>
        /// 按用户ID搜索分组
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        List<TNDataCategory> GetTrueCategoryList(long userId);
    }
}
