/*
 * Builds an in-memory table of Simplified Chinese interface strings keyed by integer ids and
 * exposes it through the IWord Words property. The constructor creates the dictionary and fills it
 * at once, so Words is complete as soon as an instance exists. Ids are grouped by screen area with
 * gaps between groups, and several ids carry the same text.
 */
using System.Collections.Generic;

namespace ZenvaNia.Common.Res
{
    /// <summary>
    /// 简体中文
    /// </summary>
    public class TNWord_Zh_Cn : IWord
    {
        private Dictionary<int, string> m_Word;
        /// <summary>
        /// Returns the same dictionary instance held in m_Word, not a copy, so a caller that adds
        /// or removes entries changes the table for every user of this object.
        /// </summary>
        public Dictionary<int, string> Words
        {
            get { return m_Word; }
        }

        public TNWord_Zh_Cn()
        {
            m_Word = new Dictionary<int, string>();
            InitWord();
        }

        /// <summary>
        /// Uses Dictionary.Add, which throws ArgumentException on a repeated key, so each new id
        /// must be unused in this method or construction fails; the same text under different ids,
        /// such as 12 and 40, is allowed.
        /// </summary>
        private void InitWord()
        {
            m_Word.Add(0, "逻辑错误!");

            m_Word.Add(1, "轻笔记");

            m_Word.Add(2, "同步未能完成!");

            m_Word.Add(3, "升级数据库失败,您是否需要删除现有的旧数据库并生成新的数据库?");

            m_Word.Add(4, "登录中");

            m_Word.Add(5, "升级数据库失败!");
            m_Word.Add(6, "轻笔记版本过低，请先升级轻笔记!");
            m_Word.Add(7, "配置文件升级失败!");
            // Some entries, such as 8, 60 and 61, begin with a '$' character that is part of the
            // stored text; this class neither strips nor interprets it.
            m_Word.Add(8, "$用户名或密码错误!");
            m_Word.Add(9, "请输入用户名!");
            m_Word.Add(10, "请输入密码!");
            m_Word.Add(11, "用户名过长!");

            #region//left-panel
            m_Word.Add(12, "前进");
            m_Word.Add(13, "后退");
            m_Word.Add(14, "新建笔记");
            m_Word.Add(15, "删除");
            m_Word.Add(16, "新建项");
            #endregion

            // Id 17 is never added, so reading key 17 through the indexer throws
            // KeyNotFoundException; TryGetValue avoids that.
            m_Word.Add(18, "笔记");
            m_Word.Add(19, "编辑");
            m_Word.Add(20, "保存");
            m_Word.Add(21, "最小化");
            m_Word.Add(22, "最大化");
            m_Word.Add(23, "还原");
            m_Word.Add(24, "关闭");

            m_Word.Add(25, "概览");
            m_Word.Add(26, "我的笔记");
            m_Word.Add(27, "分类整理");
            m_Word.Add(28, "群组合作");
            m_Word.Add(29, "设置");
            m_Word.Add(30, "同步");
            m_Word.Add(31, "浏览笔记");
            m_Word.Add(32, "登录");
            m_Word.Add(33, "继续体验");

            #region//categroy-panel
            m_Word.Add(34, "分类整理");
            m_Word.Add(35, "文件夹");
            m_Word.Add(36, "标签");
            m_Word.Add(37, "日历");
            m_Word.Add(38, "新建文件夹");
            m_Word.Add(39, "新建标签");
            m_Word.Add(40, "前进");
            m_Word.Add(41, "后退");
            m_Word.Add(42, "上一级");
            m_Word.Add(43, "更多");
            m_Word.Add(44, "回收站");
            #endregion

            #region//浏览器
            m_Word.Add(45, "正在获取消息推送(已完成50%)");
            m_Word.Add(46, "正在连接服务器");
            m_Word.Add(47, "正在登录服务器");

            m_Word.Add(48, "同步个人文件夹……");
            m_Word.Add(49, "同步个人标签……");
            m_Word.Add(50, "同步个人笔记……");
            m_Word.Add(51, "同步个人附件……");

            m_Word.Add(52, "同步群组文件夹……");
            m_Word.Add(53, "同步群组笔记……");
            m_Word.Add(54, "同步群组评论……");
            m_Word.Add(55, "同步群组更新日志……");
            m_Word.Add(56, "同步群组附件……");
            m_Word.Add(57, "同步群组列表……");
            m_Word.Add(58, "正在下载附件……");
            m_Word.Add(59, "正在同步，请稍候重试！");
            m_Word.Add(60, "$网络异常，下载附件失败, 请重试！");
            m_Word.Add(61, "$登录网盘时无法获取访问权限，下载附件失败！");
            // Entries 62 to 65 hold composite-format placeholders, so the caller must supply {0}
            // and {1}; formatting 64 with a name and 50 puts 50 in as the completed percentage.
            m_Word.Add(62, "正在验证{0}数据(已完成{1}%)");
            m_Word.Add(63, "正在同步{0}文件夹(已完成{1}%)");
            m_Word.Add(64, "正在同步{0}笔记(已完成{1}%)");
            m_Word.Add(65, "正在同步{0}附件(已完成{1}%)");
            #endregion

            #region//preview
            // Ids jump from 65 to 100 and later to 1000, 1500, 2500, 3500 and 4000; they are keys
            // only and need not be contiguous.
            m_Word.Add(100, "下载iPhone客户端");
            m_Word.Add(101, "登录轻笔记Web版");
            m_Word.Add(102, "下载Android客户端");
            m_Word.Add(103, "意见反馈");
            #endregion

            #region//reading-panel
            m_Word.Add(104, "评论");
            m_Word.Add(105, "展开评论");
            m_Word.Add(106, "收起评论");
            m_Word.Add(107, "大图标");
            m_Word.Add(108, "小图标");
            m_Word.Add(109, "分享笔记");
            m_Word.Add(110, "请选择其他文件夹");
            m_Word.Add(111, "名称");
            m_Word.Add(112, "创建时间");
            m_Word.Add(113, "最近更新时间");
            m_Word.Add(114, "创建者");
            m_Word.Add(115, "笔记内容还未下载，正在为您努力加载中…");
            m_Word.Add(116, "详细信息");
            m_Word.Add(117, "更新提醒");
            m_Word.Add(118, "退出编辑");
            m_Word.Add(119, "第三方账户登录");
            m_Word.Add(120, "返  回");
            m_Word.Add(121, "百度");
            m_Word.Add(122, "360");
            m_Word.Add(123, "微博");
            m_Word.Add(124, "QQ");
            m_Word.Add(125, "人人");
            m_Word.Add(126, "查看、修改用户信息");
            m_Word.Add(127, "导出word");

            m_Word.Add(128, "三栏列表");
            m_Word.Add(129, "锁定");
            m_Word.Add(1000, "自动隐藏");
            m_Word.Add(1500, "设置常用文件夹");
            m_Word.Add(2500, "我的公开笔记");
            m_Word.Add(2501, "文件夹");
            m_Word.Add(2502, "标签");
            m_Word.Add(2503, "分类整理");
            m_Word.Add(2504, "同步此笔记");
            m_Word.Add(2505, "同步此文件夹下的笔记");
            #endregion

            m_Word.Add(3500, "同步即将中止,请稍候!");
            m_Word.Add(3501, "成功同步一篇笔记!");
            m_Word.Add(4000, "天翼");
        }
    }
}
