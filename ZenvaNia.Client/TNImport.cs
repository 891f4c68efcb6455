/*
 * Imports notes into the local store from an Evernote file, from plain text files or from a zip
 * backup. Evernote parsing is delegated to TNImportEvernoteTools, which the constructor wires back
 * to this class's AddNote and to TNFactory.AddAttachment. The text and zip paths build TNDataNote
 * objects, insert them through AddNote, and tally successes and failures in one TNDataImportLog.
 * They then call DownLoadFullUser. When a finished callback is given, it receives the log with
 * Result 0 before any work and the same log again with Result 1 when the run reaches its end. Zip
 * imports are guarded by the static mImporting flag, which is shared by every instance and cleared
 * by SetError or on completion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 导入管理器
    /// </summary>
    public class TNImport
    {
        /// <summary>
        /// 正在导入
        /// </summary>
        private static bool mImporting;

        /// <summary>
        /// 印象笔记导入工具
        /// </summary>
        private readonly TNImportEvernoteTools mEvernoteTools;

        /// <summary>
        /// 数据工厂
        /// </summary>
        private readonly TNFactory mFacotry;

        /// <summary>
        /// 初始化
        /// </summary>
        public TNImport()
        {
            // The delegates route notes parsed from Evernote through the same AddNote and
            // attachment logic as other imports, with content converted by
            // TNXHtmlTools.ImportEvernote.
            mEvernoteTools = new TNImportEvernoteTools();
            mEvernoteTools.AddAttachment = TNFactory.AddAttachment;
            mEvernoteTools.AddNote = AddNote;
            mEvernoteTools.GetTNNoteContent = new TNXHtmlTools().ImportEvernote;
            mFacotry = new TNFactory();
        }

        /// <summary>
        /// 从印象笔记文件导入笔记
        /// </summary>
        /// <param name="strFilePath">印象笔记文件全路径</param>
        /// <param name="catDefault">默认文件夹</param>
        /// <param name="strMsg">导入时的提示信息</param>
        /// <param name="lsNote">导入笔记</param>
        /// <returns></returns>
        public bool ImportFromEvernote(string strFilePath, TNDataCategory catDefault, ref string strMsg,
            List<TNDataNote> lsNote)
        {
            bool bRet = mEvernoteTools.GetTNDataNoteFromENFile(strFilePath, catDefault, ref strMsg, lsNote);
            // The default category's count is raised by the number of notes returned, so 12 parsed
            // notes add 12. This happens only on success with a non-null list and category.
            if (bRet && lsNote != null && catDefault != null)
            {
                TNDataUser.S.AddCatNum(ref catDefault, lsNote.Count);
            }
            return bRet;
        }

        /// <summary>
        /// 从Txt导入
        /// </summary>
        /// <param name="fileList">文件全路径列表</param>
        /// <param name="catDefault">默认文件夹</param>
        /// <param name="finished">完成时把导入结果传递给调用者</param>
        public void ImportFromTxt(string[] fileList, TNDataCategory catDefault, Action<TNDataImportLog> finished)
        {
            var log = new TNDataImportLog();
            // Result is set to 1 right after the start callback, so the final callback reports
            // completion through the same log object the caller already holds.
            if (finished != null)
            {
                log.Result = 0;
                finished(log);
                log.Result = 1;
            }
            TNFileTools tNFileTools = new TNFileTools();

            foreach (var file in fileList)
            {
                var content = tNFileTools.ReadFile(file);
                // Unreadable or zero-length files are skipped silently and are not counted in
                // ErrorTimes.
                if (content == null || content.Length == 0)
                {
                    continue;
                }
                // 判断编码
                Encoding code = TNUtils.GetEncodingType(content);
                string title = Path.GetFileNameWithoutExtension(file);
                // Long file names are cut to their first 100 characters; for example, a
                // 130-character name keeps 100. An empty name leaves the note's default title.
                if (!string.IsNullOrEmpty(title) && title.Length > 100)
                {
                    title = title.Substring(0,100);
                }
                var note = new TNDataNote(true);
                note.BelongCat = catDefault;
                if (!string.IsNullOrEmpty(title))
                {
                    note.Title = title;
                }
                // The bytes are decoded with the encoding detected from the same bytes, and the
                // MD5 digest is taken of the decoded text.
                note.Content = code.GetString(content);
                note.ContentDigest = TNDataConverter.GetMD5String(note.Content);
                // Each file adds one to either ImportNoteNum or ErrorTimes, depending on whether
                // AddNote reports success.
                if (AddNote(note))
                {
                    log.ImportNoteNum++;
                }
                else
                {
                    log.ErrorTimes += 1;
                }
            }
            mFacotry.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 1);

            if (finished != null)
            {
                finished(log);
            }
        }

        /// <summary>
        /// 导入轻笔记备份文件
        /// </summary>
        /// <param name="fileZip">文件名称</param>
        /// <param name="finished">执行结束
        ///     log.Result = 0,开始导入
        ///     log.Result = 1,导入结束     
        /// </param>
        public void ImportFromZip(string fileZip, Action<TNDataImportLog> finished)
        {
            // 检查是否开始导入
            if (mImporting)
            {
                // A second zip import while one is running only shows a message. It returns
                // without invoking finished.
                FrmMsg.ShowNormal("正在导入笔记,请稍后重试.");
                return;
            }
            // Each error return after this point goes through SetError, which clears the flag; a
            // normal run clears it at the end.
            mImporting = true;

            // 开始
            var log = new TNDataImportLog
            {
                Type = 1
            };
            if (finished != null)
            {
                log.Result = 0;
                finished(log);
                log.Result = 1;
            }

            // 初始化导入目录
            try
            {
                // The import directory is deleted recursively and recreated, so files left from an
                // earlier import cannot be matched by the manifest.
                if (Directory.Exists(TNAppParam.ImportPath))
                {
                    Directory.Delete(TNAppParam.ImportPath, true);
                }
                Directory.CreateDirectory(TNAppParam.ImportPath);
            }
            catch (IOException)
            {
                // delFlag is false because the directory could not be touched. Only IOException is
                // handled here.
                SetError("目录正在被占用!导入笔记失败", false);
                return;
            }

            //解压文件
            var zip = new ZipDirectory();
            try
            {
                zip.UnZipFileToPath(TNAppParam.ImportPath, fileZip);
            }
            catch (Exception)
            {
                // Any unzip exception aborts the import, and SetError attempts to remove the
                // import directory.
                SetError("解压文件失败，导入笔记失败!");
                return;
            }

            // 重要说明.txt必须存在，且符合格式
            string catName = "";
            List<TNDataExportNote> lsExportNote = null;
            // GetInfoFromBackupFile already reports its own errors through SetError, so this
            // method only returns.
            if (!GetInfoFromBackupFile(ref catName, ref lsExportNote))
            {
                return;
            }

            //新建文件夹
            var catImport = new TNDataCategory
            {
                CatName = catName,
                UserLocalId = TNDataUser.S.UserLocalId
            };

            try
            {
                mFacotry.GetICategory().AddCategory(catImport);
            }
            catch (TNException)
            {
                SetError("新建文件夹失败!");
                return;
            }

            //导入文件
            var fileTools = new TNFileTools();
            var xHtmlTools = new TNXHtmlTools();
            TNDataNote noteTem;

            foreach (var exportNote in lsExportNote)
            {
                try
                {
                    // 只有有实际插入的笔记才记录多媒体信息
                    noteTem = new TNDataNote();
                    // ImportContent returns false for notes that are outside the import path,
                    // unreadable, without a body, too long or rejected by AddNote. Such notes are
                    // skipped without counting an error, and attachments are added only for
                    // inserted notes.
                    if (!ImportContent(log, catImport, fileTools, xHtmlTools, exportNote, out noteTem)
                        || noteTem == null)
                    {
                        continue;
                    }
                    //  依附多媒体文件
                    foreach (var attItem in exportNote.AttList)
                    {
                        // Names from the manifest are appended to ImportPath. Any that resolve
                        // outside it, or point to missing files, are skipped without notice.
                        string itemFile = string.Format("{0}{1}", TNAppParam.ImportPath, attItem.FileName);
                        if (IsInImportPath(itemFile) && File.Exists(itemFile))
                        {
                            TNFactory.AddAttachment(itemFile, noteTem, false, attItem.AttName);
                        }
                    }
                    log.ImportNoteNum++;
                }
                catch (Exception)
                {
                    // An exception for one note adds one error, and the loop moves on to the next
                    // note.
                    log.ErrorTimes += 1;
                }
            }

            mFacotry.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 1);

            //完成
            if (finished != null)
            {
                finished(log);
            }
            // The flag is cleared only after the final callback has run.
            mImporting = false;
            return;
        }

        /// <summary>
        /// 从备份文件中获取文件名称以及需要导入的笔记列表
        /// </summary>
        /// <param name="catName">文件名称</param>
        /// <param name="list">列表</param>
        /// <returns></returns>
        private static bool GetInfoFromBackupFile(ref string catName, ref List<TNDataExportNote> list)
        {
            const string firstLine = "重要说明.txt";
            // The manifest is read as UTF-8 and split into non-empty lines. Index 1 holds the
            // version, index 2 the category name and index 3 a JSON note list. Index 0 is never
            // read.
            string filePath = string.Format("{0}{1}", TNAppParam.ImportPath, firstLine);
            bool noError = false;
            TNFileTools fileTools = new TNFileTools();
            byte[] content = fileTools.ReadFile(filePath);
            if (content == null)
            {
                SetError("文件格式不合法,导入笔记失败!");
                return false;
            }
            string all = Encoding.UTF8.GetString(content);
            // RemoveEmptyEntries means blank lines do not shift these positions.
            string[] strs = all.Split(new[] { "\r\n", "\n" },
                StringSplitOptions.RemoveEmptyEntries);

            if (strs != null && strs.Length >= 4)
            {
                int ver = 0;
                // A version that does not parse as an integer skips the version check and the
                // import continues.
                if (int.TryParse(strs[1].Trim(), out ver))
                {
                    // 版本过高，不处理
                    if (ver > TNAppParam.ExportRevision)
                    {
                        SetError("您的轻笔记版本过低，无法导入较高版本所导出的笔记!");
                        return false;
                    }
                }

                // 把文件夹名称返回
                catName = strs[2].Trim();
                if (string.IsNullOrEmpty(catName))
                {
                    catName = "无名称";
                }
                if (catName.Length > 50)
                {
                    catName = catName.Substring(0, 50);
                }

                // 把笔记列表返回到调用者
                list = TNDataConverter.JsonConverterToTFromString<List<TNDataExportNote>>(strs[3]);
                // A list that fails to deserialize, or has no entries, counts as nothing to
                // import.
                if (list == null || list.Count == 0)
                {
                    SetError("没有可以导入的笔记!");
                    return false;
                }
                noError = true;
            }

            // This is reached when the manifest has fewer than four non-empty lines.
            if (!noError)
            {
                SetError("文件格式不合法,导入笔记失败!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 导入内容
        /// </summary>
        /// <param name="log">导入日志记录</param>
        /// <param name="catImport">依附文件夹</param>
        /// <param name="fileTools">文件工具</param>
        /// <param name="xHtmlTools">xhtml工具</param>
        /// <param name="exportNote">导出笔记对象</param>
        /// <param name="note">导入成功的笔记对象值</param>
        /// <returns></returns>
        private bool ImportContent(TNDataImportLog log,
            TNDataCategory catImport, TNFileTools fileTools,
            TNXHtmlTools xHtmlTools, TNDataExportNote exportNote,
            out TNDataNote note)
        {
            note = null;

            // 读取笔记文本
            string filePath = string.Format("{0}{1}", TNAppParam.ImportPath, exportNote.FileName);

            // 读不出来就自结
            if (!IsInImportPath(filePath))
            {
                return false;
            }
            byte[] content = fileTools.ReadFile(filePath);
            if (content == null)
            {
                return false;
            }

            //取出body
            string importStr = Encoding.UTF8.GetString(content);
            string html = "";
            // The opening tag is matched lazily and the body greedily up to the last </body>. The
            // whole match, tags included, is wrapped, so "<head/><body x>Hi</body>" becomes
            // "<html><body x>Hi</body></html>".
            Match matchHead = Regex.Match(importStr,
                @"<body[\s\S]*?>(?<body>[\s\S]*)</body>", RegexOptions.IgnoreCase);
            if (matchHead.Success)
            {
                html = string.Format("<html>{0}</html>", matchHead.Value);
            }
            else //不成功就自结
            {
                return false;
            }
            // The length limit is checked on the wrapped HTML before resource references are
            // rewritten.
            if (html.Length > TNAppParam.MaxContentLen)
            {
                return false;
            }

            // 检查源文件资源并替换,还要记录笔记信息
            // 不考虑Link
            html = xHtmlTools.ImportFromHtml(html, exportNote, log);

            // 插入数据库,边插入边记录导入了哪个笔记
            note = new TNDataNote(true);

            // A title of 100 characters or more is dropped rather than cut, which differs from the
            // text import.
            if (!string.IsNullOrEmpty(exportNote.Title) && exportNote.Title.Length < 100)
            {
                note.Title = exportNote.Title;
            }
            if (exportNote.CreateTime > 0)
            {
                // Times are absolute tick counts added to the zero DateTime. Zero or negative
                // values keep the note's default.
                note.CreateTime = new DateTime().AddTicks(exportNote.CreateTime);
            }
            if (exportNote.LastUpdate > 0)
            {
                note.LastUpdate = new DateTime().AddTicks(exportNote.LastUpdate);
            }
            // LastAccess mirrors LastUpdate, whether that value was imported or left as the
            // default.
            note.LastAccess = note.LastUpdate;
            note.BelongCat = catImport;
            note.Content = html;
            note.ContentDigest = TNDataConverter.GetMD5String(html);
            return AddNote(note);
        }

        /// <summary>
        /// 文件是否位于导入目录内
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns></returns>
        private static bool IsInImportPath(string path)
        {
            // Both paths are resolved to full form, so ".." segments are collapsed before the
            // case-insensitive prefix test.
            string root = Path.GetFullPath(TNAppParam.ImportPath);
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 导入错误
        /// </summary>
        /// <param name="msg">错误信息</param>
        /// <param name="delFlag">是否删除临时目录</param>
        private static void SetError(string msg, bool delFlag = true)
        {
            // The message is shown first. The flag is then cleared so a new import can start, and
            // any failure of the non-recursive directory delete is ignored.
            FrmMsg.ShowNormal(msg);
            mImporting = false;
            if (delFlag)
            {
                try
                {
                    Directory.Delete(TNAppParam.ImportPath);
                }
                catch
                {
                    //忽略
                }
            }
        }

        /// <summary>
        /// 添加笔记
        /// </summary>
        /// <param name="note">笔记</param>
        /// <returns>是否添加成功</returns>
        private bool AddNote(TNDataNote note)
        {
            try
            {
                // Only TNException is turned into false, after its message is written to the
                // console. Other exceptions propagate to the caller.
                mFacotry.GetINote().AddNote(note);
            }
            catch (TNException e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
            return true;
        }
    }
}
