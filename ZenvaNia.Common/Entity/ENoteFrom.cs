using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// The source or view a note list comes from. None is a placeholder for no source.
    /// </summary>
    public enum ENoteFrom
    {
        Enterprise,// 企业版 
        Project,   // 协作版
        Personal,   // 个人版
        Category,  // 分类，可能是全部分类，分类，子分类
        Group,     // 群组，可能是订阅，也可能是群组
        AllCategory, // 全部分类
        AllTag,    // 全部标签
        Tag,       // 标签，可能是全部标签，标签
        Recycle,   // 回收站
        Search,    // 搜索
        LastUpdate, // 最近更改
        Open,      // 笔记面板, 从主界面中打开
        Time,      // 按年月查看
        None,      // 空白占位符
        CATEGORY = Category,
        BelongCat = Category,
        ALL_NOTE = AllCategory,
        AllCat = AllCategory,
        ALL_TAG = AllTag,
        TAG = Tag,
        SelectTag = Tag,
        RECYCLE = Recycle,
        SEARCH = Search,
        SearchKeyWord = Search,
    }
}
