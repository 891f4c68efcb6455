/*
 * Collects helpers for the note application: a lock-guarded daily log writer, a reversible mapping
 * of ids to 17-digit codes by modular multiplication, and per-user autostart through the registry
 * Run key. Text helpers cover tag boxes, file names, HTML and encodings. The folder helpers build
 * TreeNode and menu trees from a flat category list by matching each folder's parent id to
 * another's id recursively, and sum note counts the same way. The log lock is the only state
 * shared between calls, so instances can be made freely, as RunProcess does to log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 通用工具：日志、id 编码、开机启动、HTML 文本处理、文件夹树与菜单
    /// </summary>
    public class TNUtils
    {
        private const long HashMod = 10000000000000000;   // 10^16
        private const long HashKey = 3141592653589793;    // 与 10^16 互素
        /// <summary>
        /// EHash17 multiplies by HashKey and DHash17 by this value, so their product must stay 1
        /// modulo HashMod for codes to decode back to ids.
        /// </summary>
        private const long HashKeyInv = 4376242271442657; // HashKey 模 10^16 的逆元
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string RunName = "ZenvaNia";
        /// <summary>
        /// A single static lock serializes appends from all instances in this process, so lines
        /// don't interleave.
        /// </summary>
        private static readonly object s_LogLock = new object();
        /// <summary>
        /// Elements that never get a closing tag; CheckHtmlTag copies them without tracking them as
        /// open.
        /// </summary>
        private static readonly HashSet<string> s_VoidTags = new HashSet<string> { "br", "img", "hr", "input", "meta", "link", "col", "area", "base", "param", "wbr" };

        #region 日志

        /// <summary>
        /// 追加一行到 LogPath 下当天的日志文件；非字符串、非异常的对象写成 JSON
        /// </summary>
        public void WriteLog(object msg, ELogType type = ELogType.Log, string title = "")
        {
            try
            {
                // Strings and exceptions go through Convert.ToString, so an exception logs its
                // type, message and stack trace.
                string text = msg is string || msg is Exception ? Convert.ToString(msg) : TNDataConverter.SerializeToString(msg);
                string line = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] [{1}] [{2}] {3}{4}", DateTime.Now, type, title, text, Environment.NewLine);
                lock (s_LogLock)
                {
                    Directory.CreateDirectory(TNAppParam.LogPath);
                    // LogPath is joined by concatenation and needs a trailing separator; each
                    // local date gets its own yyyyMMdd.log file.
                    File.AppendAllText(string.Format("{0}{1:yyyyMMdd}.log", TNAppParam.LogPath, DateTime.Now), line, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                // A logging failure only goes to the console, so logging never throws to the
                // caller.
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region id 编码

        /// <summary>
        /// 把 0 到 10^16 之间的 id 编成 17 位数，用于链接与快捷方式；DHash17 还原
        /// </summary>
        public long EHash17(long id)
        {
            // id must lie in [0, 10^16). MulMod returns less than 10^16, so adding HashMod puts
            // every code in [10^16, 2·10^16), which always has 17 digits; id 0 encodes to 10^16.
            return MulMod(id, HashKey) + HashMod;
        }

        public long DHash17(long code)
        {
            // % HashMod drops the leading 1 that EHash17 added, and the inverse undoes HashKey;
            // 10^16 decodes to 0.
            return MulMod(code % HashMod, HashKeyInv);
        }

        /// <summary>
        /// a*b 模 10^16，按 10^8 拆开相乘以免溢出
        /// </summary>
        private static long MulMod(long a, long b)
        {
            const long half = 100000000;
            // Each operand splits into high and low halves below 10^8, which needs a and b below
            // 10^16.
            long ah = a / half, al = a % half, bh = b / half, bl = b % half;
            // a·b = ah·bh·10^16 + (ah·bl + al·bh)·10^8 + al·bl. The first term is 0 modulo 10^16.
            // The middle sum is reduced modulo 10^8 before scaling, so it stays below 10^16, and
            // al·bl is below 10^16 as well. The total therefore stays under 2·10^16 and fits in a
            // long.
            return (al * bl + (ah * bl + al * bh) % half * half) % HashMod;
        }

        #endregion

        #region 开机启动

        public bool GetSelfStart(ref string e)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey))
                {
                    // Autostart counts as on when the value exists, whatever path it holds; a
                    // missing key gives false without setting e.
                    return key != null && key.GetValue(RunName) != null;
                }
            }
            catch (Exception ex)
            {
                e = ex.Message;
                return false;
            }
        }

        public bool SetSelfStart(ref string e)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    // The path is quoted in case it has spaces; the /start switch is not an
                    // existing file, so WriteFileList filters it out.
                    key.SetValue(RunName, string.Format("\"{0}\" /start", Application.ExecutablePath));
                }
                return true;
            }
            catch (Exception ex)
            {
                e = ex.Message;
                return false;
            }
        }

        public bool RemoveSelfStart(ref string e)
        {
            try
            {
                // Opened writable; DeleteValue with false ignores a missing value, so removing
                // twice still gives true.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, true))
                {
                    if (key != null)
                    {
                        key.DeleteValue(RunName, false);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                e = ex.Message;
                return false;
            }
        }

        #endregion

        #region 文本

        /// <summary>
        /// 标签名去掉分隔符与开头的空白
        /// </summary>
        public string GetTagString(TextBox txt)
        {
            // Removes ASCII and full-width commas and semicolons anywhere, then only leading
            // whitespace: " a，b;" becomes "ab".
            return Regex.Replace(txt.Text, "[,，;；]", "").TrimStart();
        }

        /// <summary>
        /// 输入时即时去掉标签名中不允许的字符，光标留在原处
        /// </summary>
        public void SetTagString(TextBox txt)
        {
            string text = GetTagString(txt);
            // Text is reassigned only when something was removed, so calling this from a
            // text-changed handler settles after one extra pass.
            if (text != txt.Text)
            {
                // Moves the caret left by the number of characters removed, taken as lying before
                // it: "ab," with the caret at 3 becomes "ab" with the caret at 2; clamped to 0 and
                // the new length.
                int pos = Math.Max(0, txt.SelectionStart - (txt.Text.Length - text.Length));
                txt.Text = text;
                txt.SelectionStart = Math.Min(pos, text.Length);
            }
        }

        public string GetWeiboContent(string content, int len)
        {
            // Cuts at len UTF-16 code units; a null content throws.
            return content.Length > len ? content.Substring(0, len) : content;
        }

        /// <summary>
        /// 去掉文件名中不合法的字符
        /// </summary>
        public static void FilterFilename(ref string name)
        {
            // Removes \ / : * ? " < > | and control characters 0 to 31, then trims; null becomes
            // an empty string.
            name = Regex.Replace(name ?? "", "[\\\\/:*?\"<>|\\x00-\\x1f]", "").Trim();
        }

        /// <summary>
        /// HTML 转纯文本；块标记与 br 变成换行，oneLine 为 true 时空白与换行合成一个空格
        /// </summary>
        public static string ReplaceHTML(string html, bool oneLine)
        {
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }
            // Script, style and head blocks go with their content, since their text isn't shown;
            // \1 makes the closing tag match the opening name.
            string s = Regex.Replace(html, @"<(script|style|head)[^>]*>[\s\S]*?</\1\s*>", "", RegexOptions.IgnoreCase);
            // Source line breaks are dropped before tags turn into breaks, so only br and block
            // ends make newlines: "<p>a\nb</p>c" gives "ab\r\nc".
            s = Regex.Replace(s, @"[\r\n]+", "");
            s = Regex.Replace(s, @"<br\s*/?>|</(p|div|li|tr|h\d)\s*>", "\r\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, "<[^>]*>", "");
            // Entities are decoded after tags are stripped, so an encoded "&lt;b&gt;" survives as
            // the text "<b>"; non-breaking spaces become ordinary spaces.
            s = HttpUtility.HtmlDecode(s).Replace('\u00A0', ' ');
            if (oneLine)
            {
                s = Regex.Replace(s, @"\s+", " ");
            }
            return s.Trim();
        }

        /// <summary>
        /// 还原被转义的 HTML（编辑器 textarea 中的内容）
        /// </summary>
        public static string RestoreHtml(string html)
        {
            return HttpUtility.HtmlDecode(html);
        }

        /// <summary>
        /// 补齐未闭合的标记，去掉多余的结束标记
        /// </summary>
        public static string CheckHtmlTag(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            List<string> open = new List<string>();
            StringBuilder sb = new StringBuilder();
            int last = 0;
            // Group 1 is "/" on closing tags, group 2 the name, group 3 "/" when self-closed;
            // quoted attribute values may hold ">" without ending the match. Comments, doctype and
            // text don't match and are copied unchanged.
            foreach (Match m in Regex.Matches(html, @"<(/?)([a-zA-Z][a-zA-Z0-9]*)(?:[^>""']|""[^""]*""|'[^']*')*?(/?)>"))
            {
                string name = m.Groups[2].Value.ToLower();
                // Copies the text between the previous tag and this one.
                sb.Append(html, last, m.Index - last);
                last = m.Index + m.Length;
                // Self-closed tags and void tags such as <br> are copied without being tracked.
                if (m.Groups[1].Value == "" && (m.Groups[3].Value == "/" || s_VoidTags.Contains(name)))
                {
                    sb.Append(m.Value);
                }
                else if (m.Groups[1].Value == "")
                {
                    open.Add(name);
                    sb.Append(m.Value);
                }
                else
                {
                    // A closing tag pairs with the most recent open tag of the same name; one with
                    // no open partner, such as a stray </b>, is left out by the continue.
                    int i = open.LastIndexOf(name);
                    if (i < 0)
                    {
                        continue;
                    }
                    // Tags opened after it are closed first, innermost first: "<b><i>x</b>"
                    // becomes "<b><i>x</i></b>".
                    for (int j = open.Count - 1; j > i; j--)
                    {
                        sb.AppendFormat("</{0}>", open[j]);
                    }
                    open.RemoveRange(i, open.Count - i);
                    sb.Append(m.Value);
                }
            }
            sb.Append(html, last, html.Length - last);
            // Tags still open at the end are closed in reverse order with lowercased names:
            // "<DIV><p>x" ends in "</p></div>".
            for (int j = open.Count - 1; j >= 0; j--)
            {
                sb.AppendFormat("</{0}>", open[j]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 取 body 部分：type 0 只要 body 内的 HTML，type 1 包成 UTF-8 的完整页面
        /// </summary>
        public static string GetContent(string html, int type)
        {
            // The greedy group runs from the first body tag to the last closing one; without a
            // body element the whole input is the body.
            Match m = Regex.Match(html ?? "", @"<body[^>]*>([\s\S]*)</body\s*>", RegexOptions.IgnoreCase);
            string body = m.Success ? m.Groups[1].Value : html ?? "";
            if (type == 0)
            {
                return body;
            }
            return string.Format("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head><body>{0}</body></html>", body);
        }

        /// <summary>
        /// 全角转半角
        /// </summary>
        public static string ToDBC(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // U+3000 becomes an ASCII space. U+FF01 to U+FF5E map to U+0021 to U+007E by
                // subtracting 0xFEE0, e.g. full-width "Ａ" U+FF21 becomes "A" U+0041.
                if (c[i] == '\u3000')
                {
                    c[i] = ' ';
                }
                else if (c[i] > '\uFF00' && c[i] < '\uFF5F')
                {
                    c[i] = (char)(c[i] - 0xFEE0);
                }
            }
            return new string(c);
        }

        public static string UrlEncode(string str)
        {
            return HttpUtility.UrlEncode(str);
        }

        /// <summary>
        /// 读入内存再生成图片，不占用文件；失败返回 null
        /// </summary>
        public static Image ImageFromFile(string path)
        {
            try
            {
                // The MemoryStream is left open because GDI+ needs the stream for the image's
                // lifetime; reading the bytes first leaves the file itself unlocked.
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 文本文件的编码：有 BOM 按 BOM，合法 UTF-8 为 UTF-8，否则 GBK
        /// </summary>
        public static Encoding GetEncodingType(byte[] buffer)
        {
            // Only UTF-16 byte order marks are tested; a UTF-8 BOM passes the strict decode below
            // and still gives UTF-8, and an empty buffer does too.
            if (buffer.Length >= 2 && buffer[0] == 0xFF && buffer[1] == 0xFE)
            {
                return Encoding.Unicode;
            }
            if (buffer.Length >= 2 && buffer[0] == 0xFE && buffer[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode;
            }
            try
            {
                // The true argument makes invalid bytes throw instead of being replaced, and
                // DecoderFallbackException is an ArgumentException, so the catch below sees it.
                new UTF8Encoding(false, true).GetString(buffer);
                return Encoding.UTF8;
            }
            catch (ArgumentException)
            {
                return Encoding.GetEncoding(936);
            }
        }

        public static void RunProcess(string url)
        {
            try
            {
                // Opens a URL or path with its default handler; a failure is logged as an error
                // instead of thrown.
                Process.Start(url);
            }
            catch (Exception ex)
            {
                new TNUtils().WriteLog(ex, ELogType.Error, "RunProcess");
            }
        }

        #endregion

        #region 文件夹

        /// <summary>
        /// 每个文件夹的 TotalNoteNum = 自身笔记数 + 所有子孙文件夹的笔记数
        /// </summary>
        public static void CalculateTotalNums(List<TNDataCategory> cats)
        {
            if (cats == null)
            {
                return;
            }
            foreach (TNDataCategory cat in cats)
            {
                // Each folder sums its own subtree: A with 2 notes, child B with 3 and grandchild
                // C with 1 give totals 6, 4 and 1.
                cat.TotalNoteNum = SumNotes(cats, cat);
            }
        }

        private static int SumNotes(List<TNDataCategory> cats, TNDataCategory cat)
        {
            int sum = cat.CatNoteNum;
            foreach (TNDataCategory child in cats)
            {
                // child != cat skips a folder listed as its own parent.
                if (child.PCatLocalId == cat.CatLocalId && child != cat)
                {
                    sum += SumNotes(cats, child);
                }
            }
            return sum;
        }

        public static TreeNode Search(TreeNodeCollection nodes, TNDataCategory cat)
        {
            // A null cat gives null without searching.
            return cat == null ? null : Find(nodes, cat.CatLocalId);
        }

        private static TreeNode Find(IEnumerable nodes, long catLocalId)
        {
            foreach (TreeNode node in nodes)
            {
                // Depth-first, each node before its children; nodes whose Tag isn't a category are
                // still searched below.
                if (node.Tag is TNDataCategory && (node.Tag as TNDataCategory).CatLocalId == catLocalId)
                {
                    return node;
                }
                TreeNode found = Find(node.Nodes, catLocalId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// 文件夹树（带笔记数），默认文件夹排在最前并标红；selNode 为 selCatLocalId 的节点
        /// </summary>
        public static List<TreeNode> GetTreeNodeList(List<TNDataCategory> cats, TNDataCategory defCat, long selCatLocalId, out TreeNode selNode)
        {
            selNode = null;
            return GetTreeNodeList(cats, defCat, selCatLocalId, ref selNode, true);
        }

        public static List<TreeNode> GetTreeNodeList(List<TNDataCategory> cats, TNDataCategory defCat, long selCatLocalId, ref TreeNode selNode, bool showNum)
        {
            if (cats == null)
            {
                return null;
            }
            List<TreeNode> nodes = CreateCatNodes(cats, 0, selCatLocalId, ref selNode, showNum);
            // The default folder is sought only among top-level nodes; when nested it stays in
            // place and isn't colored.
            TreeNode defNode = defCat == null ? null : nodes.Find(n => (n.Tag as TNDataCategory).CatLocalId == defCat.CatLocalId);
            if (defNode != null)
            {
                defNode.ForeColor = Color.Red;
                nodes.Remove(defNode);
                nodes.Insert(0, defNode);
            }
            return nodes;
        }

        /// <summary>
        /// 群组的文件夹树：projectLocalId 的文件夹，名称含 keyWords 的（为空时全部）；
        /// 选中 selProjectLocalId 中的 selCatLocalId
        /// </summary>
        public static List<TreeNode> GetProTreeNodeList(List<TNDataProject> projects, List<TNDataCategory> cats, long projectLocalId, long selCatLocalId, long selProjectLocalId, ref TreeNode selNode, bool showNum, string keyWords)
        {
            if (projects == null || cats == null || !projects.Exists(p => p.ProjectLocalId == projectLocalId))
            {
                return null;
            }
            // The keyword test is a case-sensitive Contains. A filtered-out parent lifts its
            // matching children to the top level, because CreateCatNodes treats folders whose
            // parent isn't in the list as roots.
            List<TNDataCategory> proCats = cats.FindAll(c => c.Project != null && c.Project.ProjectLocalId == projectLocalId
                && (string.IsNullOrEmpty(keyWords) || c.CatName.Contains(keyWords)));
            // Only the project that holds the selection passes the selected id; the others pass
            // -1.
            return CreateCatNodes(proCats, 0, projectLocalId == selProjectLocalId ? selCatLocalId : -1, ref selNode, showNum);
        }

        private static List<TreeNode> CreateCatNodes(List<TNDataCategory> cats, long pCatLocalId, long selCatLocalId, ref TreeNode selNode, bool showNum)
        {
            List<TreeNode> nodes = new List<TreeNode>();
            foreach (TNDataCategory cat in cats)
            {
                // At the top level (pCatLocalId 0 or less) a folder is a root when no listed
                // folder has its parent id, which covers parent 0 and filtered-out parents; below
                // that only direct children match. With A (parent 0) and B (parent A), A is a root
                // and B its child.
                if (pCatLocalId <= 0 ? cats.Exists(c => c.CatLocalId == cat.PCatLocalId) : cat.PCatLocalId != pCatLocalId)
                {
                    continue;
                }
                // With showNum the label reads like "Work(12)" using TotalNoteNum, so
                // CalculateTotalNums has to run before the tree is built.
                TreeNode node = new TreeNode(showNum ? string.Format("{0}({1})", cat.CatName, cat.TotalNoteNum) : cat.CatName);
                node.Tag = cat;
                node.ToolTipText = cat.CatName;
                node.ImageKey = node.SelectedImageKey = "category.png";
                node.Nodes.AddRange(CreateCatNodes(cats, cat.CatLocalId, selCatLocalId, ref selNode, showNum).ToArray());
                if (cat.CatLocalId == selCatLocalId)
                {
                    selNode = node;
                }
                nodes.Add(node);
            }
            return nodes;
        }

        /// <summary>
        /// “移动到”菜单：群组 proLocalId 的文件夹树，无新建权限的不可点，exceptCatLocalId 及其子文件夹不列出
        /// </summary>
        public static List<ToolStripMenuItem> GetCreatePrivItem(List<TNDataCategory> cats, EventHandler click, long proLocalId, long exceptCatLocalId = -1)
        {
            if (cats == null)
            {
                return null;
            }
            // Only the excepted folder is filtered here. Its children still name it as parent, so
            // they are not roots, and no item recurses into it. The whole subtree therefore drops
            // out.
            List<TNDataCategory> proCats = cats.FindAll(c => c.Project != null && c.Project.ProjectLocalId == proLocalId && c.CatLocalId != exceptCatLocalId);
            return CreatePrivItems(proCats, 0, click);
        }

        private static List<ToolStripMenuItem> CreatePrivItems(List<TNDataCategory> cats, long pCatLocalId, EventHandler click)
        {
            List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();
            foreach (TNDataCategory cat in cats)
            {
                // Unlike CreateCatNodes, roots are only folders whose parent id is 0 or less, so a
                // folder whose parent is missing from the list never shows.
                if (pCatLocalId <= 0 ? cat.PCatLocalId > 0 : cat.PCatLocalId != pCatLocalId)
                {
                    continue;
                }
                ToolStripMenuItem item = new ToolStripMenuItem(cat.CatName);
                item.Tag = cat;
                // CreatePriv must be exactly 1 for the item to be enabled.
                item.Enabled = cat.CreatePriv == 1;
                // Every item, parents included, shares the one click handler, which can read the
                // folder from Tag.
                item.Click += click;
                item.DropDownItems.AddRange(CreatePrivItems(cats, cat.CatLocalId, click).ToArray());
                items.Add(item);
            }
            return items;
        }

        #endregion
    }
}
