namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// Moving 表的一行：被移动的标签或笔记
    /// </summary>
    public class TNMoving
    {
        public int Id;
        public string Tag;
        public string Text;
        /// <summary>
        /// 1 快捷链接，0 剪贴
        /// </summary>
        public int IsLink;
    }
}
