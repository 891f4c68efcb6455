/*
 * Imports notes from an Evernote export file: it loads the XML, turns each note element into a
 * note in the given folder, and saves notes and their resources through caller-supplied delegates.
 * The content converter, note saver and attachment saver must all be set before the call. A note
 * is saved first and its attachments after, and only notes the saver accepts end up in lsNote. A
 * false return comes with a message in strMsg.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 印象笔记导出文件（.enex）导入工具：每个 note 新建一篇笔记，resource 作为笔记的附件
    /// </summary>
    public class TNImportEvernoteTools
    {
        /// <summary>
        /// 添加附件
        /// </summary>
        public AddAttachmentHandler AddAttachment { get; set; }

        /// <summary>
        /// 添加笔记
        /// </summary>
        public AddNoteHandler AddNote { get; set; }

        /// <summary>
        /// 把印象笔记的内容（ENML）转换为笔记内容
        /// </summary>
        public GetTNNoteContentHandler GetTNNoteContent { get; set; }

        /// <summary>
        /// 从印象笔记文件读取笔记并加入数据库
        /// </summary>
        /// <param name="strFilePath">印象笔记文件全路径</param>
        /// <param name="catDefault">笔记所在的文件夹</param>
        /// <param name="strMsg">失败时的提示信息</param>
        /// <param name="lsNote">导入成功的笔记</param>
        /// <returns>是否导入</returns>
        public bool GetTNDataNoteFromENFile(string strFilePath, TNDataCategory catDefault, ref string strMsg, List<TNDataNote> lsNote)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                // An empty file gets its own message before loading; a missing file makes Length
                // throw and ends as unreadable.
                if (new FileInfo(strFilePath).Length == 0)
                {
                    strMsg = "文件内容为空";
                    return false;
                }
                // DTD processing is ignored and no resolver is set, so the DOCTYPE line is skipped
                // and nothing external is loaded.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(strFilePath, settings))
                {
                    doc.Load(reader);
                }
            }
            catch (XmlException)
            {
                strMsg = "文件格式不正确";
                return false;
            }
            catch (Exception)
            {
                strMsg = "文件无法读取";
                return false;
            }

            XmlNodeList notes = doc.SelectNodes("/en-export/note");
            if (notes == null || notes.Count == 0)
            {
                strMsg = "没有可以导入的笔记";
                return false;
            }
            foreach (XmlNode item in notes)
            {
                TNDataNote note = new TNDataNote(true);
                note.BelongCat = catDefault;
                string title = GetText(item, "title");
                if (!string.IsNullOrEmpty(title))
                {
                    note.Title = title;
                }
                // A missing or malformed created time keeps the value the note constructor set;
                // updated falls back to the creation time already resolved, so a note with only a
                // created stamp gets equal created, updated and access times.
                note.CreateTime = GetTime(item, "created", note.CreateTime);
                note.LastUpdate = GetTime(item, "updated", note.CreateTime);
                note.LastAccess = note.LastUpdate;
                // With no content element GetText gives null, and that null is passed to the
                // converter unchanged.
                note.Content = GetTNNoteContent(GetText(item, "content"));
                note.ContentDigest = TNDataConverter.GetMD5String(note.Content);
                // A note the saver rejects is skipped with all its resources and stays out of
                // lsNote, while the method still returns true.
                if (!AddNote(note))
                {
                    continue;
                }
                // 附件要在笔记入库之后添加，它们引用笔记的本地ID
                foreach (XmlNode res in item.SelectNodes("resource"))
                {
                    string data = GetText(res, "data");
                    if (string.IsNullOrEmpty(data))
                    {
                        continue;
                    }
                    // Data that isn't valid Base64 throws FormatException here, outside the try
                    // above, so the exception leaves the method.
                    byte[] buffer = Convert.FromBase64String(data);
                    string fileName = GetText(res, "resource-attributes/file-name");
                    if (string.IsNullOrEmpty(fileName))
                    {
                        // 没有文件名时用内容的MD5加上MIME子类型，如 image/png 得到 xxx.png
                        string mime = GetText(res, "mime") ?? "";
                        // mime "image/png" gives "<md5>.png"; with no mime element IndexOf returns
                        // -1, so Substring(0) returns the empty string and the name ends in a dot.
                        fileName = string.Format("{0}.{1}", TNDataConverter.GetFileMD5String(buffer), mime.Substring(mime.IndexOf('/') + 1));
                    }
                    AddAttachment(buffer, fileName, note);
                }
                // The note is listed only after all its attachments were handed to the saver.
                lsNote.Add(note);
            }
            return true;
        }

        /// <summary>
        /// Evaluates path as XPath relative to node and returns the trimmed text, or null when
        /// nothing matches, so callers can tell a missing element from an empty one.
        /// </summary>
        private static string GetText(XmlNode node, string path)
        {
            XmlNode child = node.SelectSingleNode(path);
            return child == null ? null : child.InnerText.Trim();
        }

        /// <summary>
        /// 印象笔记的时间是UTC，格式如 20120727T073542Z
        /// </summary>
        private static DateTime GetTime(XmlNode node, string path, DateTime defaultTime)
        {
            DateTime time;
            // AssumeUniversal with AdjustToUniversal gives a UTC-kind value that ToLocalTime then
            // converts; a null or differently shaped text fails the parse and returns defaultTime.
            if (DateTime.TryParseExact(GetText(node, path), "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time))
            {
                return time.ToLocalTime();
            }
            return defaultTime;
        }
    }
}
