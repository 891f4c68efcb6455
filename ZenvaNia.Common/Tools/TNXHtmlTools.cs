/*
 * Converts note HTML between the saved form, where an attachment is an img carrying only its md5
 * id, and the displayed form, which adds a src and a double-click handler. It also cleans pasted
 * HTML, builds a mail body, and rewrites img tags for export, import and Evernote content. Each
 * public method parses the string with Load and walks a ToList snapshot of the nodes, so nodes can
 * be changed, removed or replaced during the loop. It then writes the serialised document back.
 * Attachment lookups go through the four delegate fields, which the caller sets beforehand; GetAtt
 * turns a missing handler or an empty key into null, so an unset handler just leaves images
 * unchanged.
 */
using System.ComponentModel;
using System.Linq;
using HtmlAgilityPack;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 笔记内容的保存格式(TNML)与显示格式之间的转换。
    /// 保存格式中附件为 &lt;img id="附件md5" /&gt;；显示格式再加上附件的 src 与双击打开附件的脚本。
    /// </summary>
    public class TNXHtmlTools
    {
        /// <summary>
        /// Runs from the displayed img's ondblclick; inside an inline handler the bare id resolves
        /// to the element's own id attribute, which SetShowAtt sets to the attachment digest.
        /// </summary>
        private const string DoubleClickScript = "window.external.DoubleClickImg(id);";

        /// <summary>
        /// 根据md5取本笔记的附件
        /// </summary>
        public GetAttByStringDelegate GetAttByDigestHandler;

        /// <summary>
        /// 下载网络图片(或读取本地图片)成为本笔记的附件
        /// </summary>
        public GetAttByStringDelegate DownLoadAttHandler;

        /// <summary>
        /// 把其他笔记的附件(按md5)复制为本笔记的附件
        /// </summary>
        public DownLoadAttDelegate DownLoadTNAttHandler;

        /// <summary>
        /// 把附件标记为使用中，返回附件(已标记过的返回null)
        /// </summary>
        public GetAttByStringDelegate SetAttUseingHandler;

        /// <summary>
        /// 保存格式 → 显示格式
        /// </summary>
        public void SaveTNMLToShowTNML(ref string strContent)
        {
            HtmlDocument doc = Load(strContent);
            foreach (HtmlNode img in doc.DocumentNode.Descendants("img").ToList())
            {
                // An img with no id, or one whose digest the handler does not know (for example an
                // external picture), is left exactly as it is.
                TNDataAttachment att = GetAtt(GetAttByDigestHandler, img.GetAttributeValue("id", ""));
                if (att != null)
                {
                    SetShowAtt(img, att);
                }
            }
            strContent = doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// 显示格式 → 保存格式，同时标记用到的附件；返回笔记摘要
        /// </summary>
        public string ShowTNMLToSaveTNML(ref string strContent)
        {
            HtmlDocument doc = Load(strContent);
            foreach (HtmlNode img in doc.DocumentNode.Descendants("img").ToList())
            {
                string id = img.GetAttributeValue("id", "");
                // SetAttUseingHandler is tried first so that each attachment still referenced gets
                // marked in use; it returns null for one already marked, so the digest lookup then
                // confirms it still belongs to the note. Only matched images lose their
                // display-only attributes; other images keep their src.
                if (GetAtt(SetAttUseingHandler, id) != null || GetAtt(GetAttByDigestHandler, id) != null)
                {
                    img.Attributes.Remove("src");
                    img.Attributes.Remove("ondblclick");
                }
            }
            strContent = doc.DocumentNode.OuterHtml;
            // The summary is computed from the saved form, after src and ondblclick were stripped.
            return TNUtils.ReplaceHTML(strContent, false);
        }

        /// <summary>
        /// 整理粘贴(或抓取)的html：去掉脚本等，图片下载为本笔记的附件；需要时在末尾加上来源链接
        /// </summary>
        public void LoadStringAsXml(BackgroundWorker worker, DoWorkEventArgs e, ref string strHtml, string strSourceUrl, bool isNeedLink)
        {
            // With null input, strHtml stays null and no handler is called.
            if (strHtml == null)
            {
                return;
            }
            HtmlDocument doc = Load(strHtml);
            // Comments, scripts, styles, head and iframes are dropped before images are resolved,
            // so images inside them are never downloaded.
            foreach (HtmlNode node in doc.DocumentNode.Descendants().Where(n => n.NodeType == HtmlNodeType.Comment
                || n.Name == "script" || n.Name == "style" || n.Name == "head" || n.Name == "iframe").ToList())
            {
                node.Remove();
            }
            foreach (HtmlNode img in doc.DocumentNode.Descendants("img").ToList())
            {
                // Cancellation is checked once per image, since each one may trigger a download;
                // on cancel strHtml becomes null, so the caller gets no partial result.
                if (worker != null && worker.CancellationPending)
                {
                    e.Cancel = true;
                    strHtml = null;
                    return;
                }
                string id = img.GetAttributeValue("id", "");
                string src = HtmlEntity.DeEntitize(img.GetAttributeValue("src", ""));
                // Lookup order: an attachment already in this note by id, then a copy of another
                // note's attachment with that id, then a download from src. For example, a picture
                // pasted from another note keeps its md5 id and is copied rather than fetched
                // again.
                TNDataAttachment att = GetAtt(GetAttByDigestHandler, id);
                if (att == null && id != "" && DownLoadTNAttHandler != null)
                {
                    att = DownLoadTNAttHandler(src, id, null);
                }
                if (att == null && src != "")
                {
                    att = GetAtt(DownLoadAttHandler, src);
                }
                if (att != null)
                {
                    SetShowAtt(img, att);
                }
            }
            // For a full page, only the body's inner html is kept; a fragment has no body and is
            // returned whole.
            HtmlNode body = doc.DocumentNode.Descendants("body").FirstOrDefault();
            strHtml = body != null ? body.InnerHtml : doc.DocumentNode.OuterHtml;
            if (isNeedLink && !string.IsNullOrEmpty(strSourceUrl))
            {
                // The source url fills both placeholders of TNConst.PDTURLString.
                strHtml += string.Format(TNConst.PDTURLString, strSourceUrl, strSourceUrl);
            }
        }

        /// <summary>
        /// 作为邮件正文(mailto 的 body)：笔记 html 的纯文本，已转义
        /// </summary>
        public void GetEmailBody(ref string strBody)
        {
            HtmlDocument doc = Load(strBody);
            // InnerText drops all tags, DeEntitize turns entities such as &amp; into characters,
            // and EscapeDataString percent-encodes the result so it can go into a mailto body.
            strBody = System.Uri.EscapeDataString(HtmlEntity.DeEntitize(doc.DocumentNode.InnerText));
        }

        /// <summary>
        /// 导出：附件指向导出目录中的文件(exportNote.AttList，先于内容导出)
        /// </summary>
        public string ExportToHtml(TNDataNote note, TNDataExportNote exportNote, TNDataExportLog log)
        {
            HtmlDocument doc = Load(note.Content);
            foreach (HtmlNode img in doc.DocumentNode.Descendants("img").ToList())
            {
                string id = img.GetAttributeValue("id", "");
                // Images are matched by md5 id against exportNote.AttList, so that list must be
                // filled before the content is exported; unmatched images keep their original src.
                TNDataExportAtt att = exportNote.AttList.Find(a => a.Md5 == id);
                if (att != null)
                {
                    img.SetAttributeValue("src", att.FileName);
                }
            }
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// 导入(ExportToHtml 的逆转换)：指向导出附件的图片还原为保存格式
        /// </summary>
        public string ImportFromHtml(string html, TNDataExportNote exportNote, TNDataImportLog log)
        {
            HtmlDocument doc = Load(html);
            foreach (HtmlNode img in doc.DocumentNode.Descendants("img").ToList())
            {
                string src = HtmlEntity.DeEntitize(img.GetAttributeValue("src", ""));
                // The src is de-entitized before comparing with FileName; each match gets its md5
                // id back, loses its src and adds one to log.ImportAttNum.
                TNDataExportAtt att = exportNote.AttList.Find(a => a.FileName == src);
                if (att != null)
                {
                    img.SetAttributeValue("id", att.Md5);
                    img.Attributes.Remove("src");
                    log.ImportAttNum++;
                }
            }
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// 印象笔记(ENML) → 保存格式：en-media 为附件(hash 即附件md5)，en-todo 为复选框
        /// </summary>
        public string ImportEvernote(string strContent)
        {
            HtmlDocument doc = Load(strContent);
            foreach (HtmlNode node in doc.DocumentNode.Descendants().ToList())
            {
                if (node.Name == "en-media" || node.Name == "en-todo")
                {
                    HtmlNode newNode = doc.CreateElement(node.Name == "en-media" ? "img" : "input");
                    if (node.Name == "en-media")
                    {
                        // The hash is upper-cased to become the id, so hash "9f0a" becomes id
                        // "9F0A".
                        newNode.SetAttributeValue("id", node.GetAttributeValue("hash", "").ToUpper());
                    }
                    else
                    {
                        newNode.SetAttributeValue("type", "checkbox");
                        if (node.GetAttributeValue("checked", "") == "true")
                        {
                            newNode.SetAttributeValue("checked", "checked");
                        }
                    }
                    node.ParentNode.ReplaceChild(newNode, node);
                }
                else if (node.Name == "en-crypt" || node.NodeType == HtmlNodeType.Comment || node.Name == "?xml")
                {
                    // Encrypted blocks, comments and the xml declaration are dropped.
                    node.Remove();
                }
            }
            HtmlNode enNote = doc.DocumentNode.Descendants("en-note").FirstOrDefault();
            // The en-note's content is wrapped in a div; without an en-note, the whole document is
            // returned.
            return enNote != null ? string.Format("<div>{0}</div>", enNote.InnerHtml) : doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Every method parses through here: null becomes an empty document, and
        /// OptionWriteEmptyNodes makes empty elements such as img serialise self-closed.
        /// </summary>
        private static HtmlDocument Load(string html)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.OptionWriteEmptyNodes = true;
            doc.LoadHtml(html ?? "");
            return doc;
        }

        private static TNDataAttachment GetAtt(GetAttByStringDelegate handler, string str)
        {
            // A missing handler or an empty key yields null without calling the handler, so
            // callers treat all of these as no attachment.
            return handler == null || string.IsNullOrEmpty(str) ? null : handler(str);
        }

        private static void SetShowAtt(HtmlNode img, TNDataAttachment att)
        {
            // Sets id to att.Digest, src to att.GetSrcPath() and the double-click script;
            // ShowTNMLToSaveTNML removes the last two again.
            img.SetAttributeValue("id", att.Digest);
            img.SetAttributeValue("src", att.GetSrcPath());
            img.SetAttributeValue("ondblclick", DoubleClickScript);
        }
    }
}
