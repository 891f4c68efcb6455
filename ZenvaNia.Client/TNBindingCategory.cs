/*
 * Wraps a category as a list item. CatName reads the wrapped category on each access, and ToString
 * returns it so a combo box displays the name.
 */
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 编辑器文件夹下拉框的一项：显示 CatName，值为 Cat
    /// </summary>
    public class TNBindingCategory
    {
        private TNDataCategory mCat;

        public TNBindingCategory(TNDataCategory cat)
        {
            mCat = cat;
        }

        public TNDataCategory Cat
        {
            get { return mCat; }
        }

        public string CatName
        {
            get { return mCat.CatName; }
        }

        public override string ToString()
        {
            return CatName;
        }
    }
}
