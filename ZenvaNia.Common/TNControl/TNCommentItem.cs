/*
 * Pairs one TNDataComment with an integer height; the comment is set once in the constructor and
 * exposed read-only, while the height starts at zero and callers may change it at any time.
 */
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.TNControl
{
    /// <summary>
    /// 用于记录一个comment的数组
    /// 主要是LIST的使用不方便所以做了这个类型
    /// </summary>
    internal class TNCommentItem
    {
        private TNDataComment mComment;
        private int mHeight;

        public int Height
        {
            get
            {
                return mHeight;
            }
            set
            {
                mHeight = value;
            }
        }

        public TNDataComment Comment
        {
            get
            {
                return mComment;
            }
        }

        public TNCommentItem(TNDataComment comment)
        {
            mComment = comment;
        }
    }
}
