//
// 文件: TNExport.cs
// 创建时间: 2013/2/10 10:30:41
// 最后修改: 2016/1/26 14:56:51
// 作用: 导出笔记数据
//
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;

using Synotec.Common.CHM;

using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using ZenvaNia.Common;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    /// <summary>
    /// Exports every note of one category either as a compiled CHM (type 0) or as a zip (any other
    /// type). ExportTo runs on the caller's thread: it gathers the notes, asks for the target file
    /// and rebuilds a temp folder, then hands off to Export on a thread-pool thread. Export writes
    /// one HTML file per note plus attachments into that folder, compiles or zips it, deletes the
    /// folder and reports through the callback. A static flag shared by all instances blocks a
    /// second export until Export clears it at its very end.
    /// </summary>
    public class TNExport
    {
        /// <summary>
        /// 导出方法的委托
        /// </summary>
        private delegate void ExportHandler(TNDataCategory cat, int type, List<TNDataNote> list, string basePath, string saveFile, Action<TNDataExportLog> finished);

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="cat">要导出的分类</param>
        /// <param name="type">Chm=0,Zip=1</param>
        /// <param name="finished">导出完毕执行的函数</param>
        private static bool mExporting = false;
        /// <summary>
        /// Returns without exporting, and without calling finished, when cat is null, an export is
        /// already running, no notes are found, the dialog is cancelled or the temp folder cannot
        /// be rebuilt; each early return after the flag is set clears it again.
        /// </summary>
        public void ExportTo(TNDataCategory cat, int type,Action<TNDataExportLog> finished)
        {
            if (cat == null) { return; }

            // mExporting, declared just above under this method's summary, is static, so a request
            // from any instance shows a message and returns while another export is still inside
            // Export.
            if (mExporting)
            {
                FrmMsg.ShowNormal("正在导出笔记,请稍后重试.");
                return;
            }

            mExporting = true;

            // 获取所有的要导出的笔记
            TNFactory tnFac = new TNFactory();
            // Both a null and an empty note list abort with a message before any dialog is shown.
            List<TNDataNote> list = tnFac.GetIDownLoad().DownLoadNoteListByCat(cat, null, new TNPageInfo());
            if (list == null || list.Count == 0)
            {
                mExporting = false;
                FrmMsg.ShowNormal("没有可以导出的笔记!");
                return;
            }

            // 要导出的文件名
            string saveFile = "";
            // 保存文件
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                // Only type 0 selects the chm extension and filter; every other value is treated
                // as zip.
                sfd.DefaultExt = (type == 0) ? "chm" : "zip";
                sfd.Title = "导出笔记";
                sfd.AddExtension = true;
                sfd.Filter = (type == 0) ? "(*.chm)|*.chm" : "(*.zip)|*.zip";
                sfd.FilterIndex = 1;
                sfd.RestoreDirectory = true;
                sfd.CheckPathExists = true;
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // Suggests the category name plus extension as the default file name, cleaned in
                // place by FilterFilename; with no name the dialog starts empty.
                if (!string.IsNullOrEmpty(cat.CatName))
                {
                    string aFileName = cat.CatName + ((type == 0) ? ".chm" : ".zip");
                    TNUtils.FilterFilename(ref aFileName);
                    sfd.FileName = aFileName;
                }
                // Cancelling clears the flag; the using block disposes the dialog on every path.
                if (sfd.ShowDialog() != DialogResult.OK)
                {
                    mExporting = false;
                    return;
                }
                saveFile = sfd.FileName;
            }
            // 导出文件临时路径
            string basePath = string.Format("{0}{1}", TNAppParam.ExportPath, cat.CatLocalId);
            try
            {
                // A leftover folder from an earlier export of the same category is removed
                // recursively, so its files do not end up in the new output; a locked file makes
                // Delete or CreateDirectory throw, which is reported as the folder being in use.
                if (Directory.Exists(basePath))
                {
                    Directory.Delete(basePath, true);
                }
                Directory.CreateDirectory(basePath);
                // The trailing backslash lets every later path be built by plain concatenation
                // with a file name.
                basePath += "\\";
            }
            catch (Exception ee)
            {
                mExporting = false;
                Console.WriteLine(ee.Message);
                FrmMsg.ShowNormal("目录正在被使用中!");
                return;
            }
            // 异步导出笔记
            new ExportHandler(Export).BeginInvoke(cat, type, list, basePath, saveFile, finished, null, null);
        }

        /// <summary>
        /// 导出笔记
        /// </summary>
        /// <param name="cat"></param>
        /// <param name="type"></param>
        /// <param name="list"></param>
        /// <param name="basePath"></param>
        private void Export(TNDataCategory cat, int type, List<TNDataNote> list, string basePath, string saveFile, Action<TNDataExportLog> finished)
        {
            // The CHMDocument is filled for both types, but it is compiled only when type is 0.
            CHMDocument document = new CHMDocument();
            document.HhcExePath = string.Format("{0}{1}", TNAppParam.StartupPath, "hhc.exe");
            List<TNDataExportNote> exportList = new List<TNDataExportNote>();
            // 记录
            TNDataExportLog log = new TNDataExportLog();
            // The callback fires twice with the same log object: first with Result 0 as a start
            // signal, then at the end with Result 1 and the counters filled in.
            if (finished != null)
            {
                log.Result = 0;
                finished(log);
                log.Result = 1;
            }

            // 设置chm文件
            document.OutPath = basePath;
            document.Title = cat.CatName;

            // Notes are handled independently: an exception while building one note is logged and
            // that note skipped, while errors inside ExportAtt and ExportContent are caught there
            // and counted in ErrorTimes.
            foreach (TNDataNote note in list)
            {
                try
                {
                    // CHM的一个节点
                    CHMNode node = ConvertNoteToNode(note);
                    TNDataExportNote exportNote = new TNDataExportNote();
                    exportNote.NoteLocalId = note.NoteLocalId;
                    exportNote.Title = note.Title;
                    exportNote.FileName = node.Local;
                    exportNote.CreateTime = note.CreateTime.Ticks;
                    exportNote.LastUpdate = note.LastUpdate.Ticks;
                    // The note node is added before its attachment nodes, so each note precedes
                    // its attachments in Nodes; it stays in the document even if writing its
                    // content fails, but only notes whose HTML was written go into exportList.
                    document.Nodes.Add(node);

                    // 导出该附件
                    ExportAtt(note, exportNote, type, log, basePath, document);
                    // 导出内容
                    ExportContent(note, node, exportNote, log, basePath);
                    // Success is set only by ExportContent, after the HTML file was written.
                    if (node.Success)
                    {
                        exportList.Add(exportNote);
                    }
                }
                catch (Exception ee)
                {
                    new TNUtils().WriteLog(ee, ELogType.ERROR, "ExportNote");
                }
            }
            if (type == 0)
            {
                // A false result from Compile counts as one error; the compiler output is copied
                // into the log either way.
                if (!document.Compile(log.ExportNoteNum * 444))
                {
                    log.ErrorTimes++;
                }
                log.OutputLog = document.OutputLog;
                // 复制到目标文件
                bool isOk = new TNFileTools().CopyFile(string.Format("{0}{1}", document.OutPath, "synotec.chm"), saveFile, true);
                if (!isOk)
                {
                    log.ErrorTimes++;
                }
            }
            else
            {
                // 在打包前要先保存一个文件
                SaveNoteAtt(basePath, exportList, cat.CatName);
                // 执行打包
                try
                {
                    // Both catch blocks behave the same: one error is counted and the message
                    // printed.
                    ZipDirectory zd = new ZipDirectory();
                    zd.ZipPathToFile(basePath, saveFile);
                }
                catch (IOException ee)
                {
                    log.ErrorTimes++;
                    Console.WriteLine(ee.Message);
                }
                catch (Exception ee)
                {
                    log.ErrorTimes++;
                    Console.WriteLine(ee.Message);
                }

            }
            try
            {
                // The temp folder is deleted for both types once compile and copy or zip are done;
                // a failure here is only printed and not counted in ErrorTimes.
                Directory.Delete(basePath, true);
            }
            catch (IOException ee)
            {
                Console.WriteLine(ee.Message);
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }

            // The final callback runs before the flag is cleared, so a new export can start only
            // after the callback has returned.
            if (finished != null)
            {
                finished(log);
            }
            mExporting = false;
        }

        /// <summary>
        /// 导出附件
        /// </summary>
        /// <param name="note"></param>
        /// <param name="exportNote"></param>
        /// <param name="type"></param>
        /// <param name="log"></param>
        /// <param name="basePath"></param>
        private void ExportAtt(TNDataNote note, TNDataExportNote exportNote,int type, TNDataExportLog log, string basePath, CHMDocument document)
        {
            // For CHM only image attachments are copied, for zip all of them. The source is looked
            // up first in TempAttPath as "<AttLocalId>.<Extension>", then as AttPath plus
            // att.Path; if neither exists the attachment is skipped without counting an error.
            if (note.NoteAttList.Count == 0)
            {
                return;
            }
            foreach (TNDataAttachment att in note.NoteAttList)
            {
                try
                {
                    // 如果是Chm,则只导出图片附件
                    if (type == 0 && !att.IsImage)
                    {
                        continue;
                    }
                    // 查找附件的路径
                    string destFile = string.Format("{0}{1}.{2}", TNAppParam.TempAttPath, att.AttLocalId, att.Extension);
                    if (!File.Exists(destFile))
                    {
                        destFile = string.Format("{0}{1}", TNAppParam.AttPath, att.Path);
                        if (!File.Exists(destFile))
                        {
                            continue;
                        }
                    }
                    // 获得目标文件名
                    string fileName = att.AttName;
                    // With id 7 and Extension "pdf", AttName "report" becomes "report.pdf", is
                    // filtered and then prefixed to "7_report.pdf", while an empty AttName gives
                    // "7.pdf". The suffix check ignores case, so "Report.PDF" keeps its own
                    // extension.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        fileName = string.Format("{0}.{1}", att.AttLocalId, att.Extension);
                    }
                    else
                    {
                        if (!fileName.EndsWith("." + att.Extension, StringComparison.CurrentCultureIgnoreCase))
                        {
                            fileName = string.Format("{0}.{1}", fileName, att.Extension);
                        }
                        TNUtils.FilterFilename(ref fileName);
                        fileName = string.Format("{0}_{1}", att.AttLocalId, fileName);
                    }
                    // An existing file of the same name in basePath is overwritten.
                    File.Copy(destFile, string.Format("{0}{1}", basePath, fileName),true);

                    // AttName keeps the original unfiltered name and FileName the name on disk;
                    // both go into the zip manifest, with Md5 taken from Digest.
                    TNDataExportAtt exportAtt = new TNDataExportAtt();
                    exportAtt.AttLocalId = att.AttLocalId;
                    exportAtt.AttName = att.AttName;
                    exportAtt.FileName = fileName;
                    exportAtt.Md5 = att.Digest;
                    exportNote.AttList.Add(exportAtt);

                    // 在chm文件中加上此节点
                    CHMNode node = new CHMNode();
                    node.NodeType = att.IsImage ? CHMNodeType.Image : CHMNodeType.File;
                    node.Local = fileName;
                    node.Success = true;
                    document.Nodes.Add(node);
                    log.ExportAttNum++;
                }
                catch (IOException ee)
                {
                    log.ErrorTimes++;
                    Console.WriteLine(ee.Message);
                }
                catch (Exception ee)
                {
                    log.ErrorTimes++;
                    Console.WriteLine(ee.Message);
                }
            }
        }

        /// <summary>
        /// 导出笔记内容
        /// </summary>
        /// <param name="note"></param>
        /// <param name="node"></param>
        /// <param name="log"></param>
        /// <param name="basePath"></param>
        private void ExportContent(TNDataNote note, CHMNode node, TNDataExportNote exportNote, TNDataExportLog log, string basePath)
        {
            // The HTML is passed through GetContent and written as UTF-8 to basePath plus
            // node.Local, the name ConvertNoteToNode chose. A successful write counts the note and
            // marks the node; a failed write or an exception counts one error.
            try
            {
                // 获取笔记的内容
                string content = new TNXHtmlTools().ExportToHtml(note, exportNote, log);
                content = TNUtils.GetContent(content, 1);
                bool isOk = new TNFileTools().WriteFileCreate(
                        string.Format("{0}{1}", basePath, node.Local),
                        Encoding.UTF8.GetBytes(content));
                if (!isOk)
                {
                    log.ErrorTimes++;
                }
                else
                {
                    log.ExportNoteNum++;
                    node.Success = true;
                }
            }
            catch (IOException ee)
            {
                log.ErrorTimes++;
                Console.WriteLine(ee.Message);
            }
            catch (Exception ee)
            {
                log.ErrorTimes++;
                Console.WriteLine(ee.Message);
            }
        }

        /// <summary>
        /// 转换笔记为CHM的节点
        /// </summary>
        /// <returns></returns>
        private CHMNode ConvertNoteToNode(TNDataNote note)
        {
            // The node name is the filtered title, with a fallback for an empty one, and also
            // serves as the index keyword. The file name is prefixed with NoteLocalId, so note 15
            // titled "Plan" gives "15_Plan.html", and two notes with the same title still get
            // different files.
            CHMNode node = new CHMNode();
            node.ImageNum = "11";
            string nodeName = note.Title;
            TNUtils.FilterFilename(ref nodeName);
            if (string.IsNullOrEmpty(nodeName))
            {
                nodeName = "无标题";
            }
            node.Name = nodeName;
            node.KeyWords = node.Name;
            node.NodeType = CHMNodeType.Note;
            node.Local = string.Format("{0}_{1}.html", note.NoteLocalId, nodeName);
            return node;
        }

        /// <summary>
        /// Zip导出
        /// </summary>
        /// <param name="basePath"></param>
        /// <param name="exportList"></param>
        private void SaveNoteAtt(string basePath, List<TNDataExportNote> exportList,string name)
        {
            // The manifest holds a warning line, ExportRevision, the category name (with a
            // fallback when empty), a blank line and then the serialized exportList, written as
            // UTF-8 under a fixed name in basePath.
            if (string.IsNullOrEmpty(name))
            {
                name = "无名称";
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("轻笔记数据导出文件,请不要修改该压缩包中的任何文件!");
            sb.AppendLine(TNAppParam.ExportRevision.ToString());
            sb.AppendLine(name);
            sb.AppendLine("");
            sb.AppendLine(TNDataConverter.SerializeToString(exportList));
            new TNFileTools().WriteFileCreate(string.Format("{0}{1}", basePath, "重要说明.txt"), Encoding.UTF8.GetBytes(sb.ToString()));
        }
    }
}
