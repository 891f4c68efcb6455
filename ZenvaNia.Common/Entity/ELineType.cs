/*
 * Path-bar entry kinds numbered from 0. Keywords, GroupSearch and RecyleCat are aliases that share
 * a value, so a switch can list only one name from each group.
 */
namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 目录栏(路径)项类型
    /// </summary>
    public enum ELineType
    {
        Back,
        Search,
        Keywords = Search,
        GroupSearch = Search,
        SearchCat,
        SearchTag,
        SearchNote,
        CategoryFirst,
        TagFirst,
        PublicFirst,
        Category,
        Tag,
        Recycle,
        RecyleCat = Recycle,
        Group,
        GroupProject,
        GroupCategory,
        GroupLog
    }
}
