/*
 * Copies a user-chosen file into the application's attachment store and links it to a note.
 * AddAttachment checks the path, the derived name, that the file exists and its size. It then
 * stores a trashed placeholder row through TNFactory's attachment access. Using the AttLocalId the
 * row then holds, it copies the file to AttPath\<id/1000>\<id>, updates the row to a live, new
 * state and adds it to the note's list. GetFileName turns the full path into the stored name or
 * null.
 */
using System;
using System.IO;

using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.SyncBase;
using ZenvaNia.Db;

namespace ZenvaNia.ComplexOperation
{
    public class TNComplexUtils
    {
        /// <summary>
        /// Returns null for a null path, a rejected name, a missing file, an oversize or unreadable
        /// file, or any error while storing or copying. Messages are shown only when
        /// boCurrentThread is true, and a missing file never shows one.
        /// </summary>
        public  TNDataAttachment AddAttachment(string strFormerFilePath, TNDataNote note, bool boCurrentThread,string oldFileName) {
            if (strFormerFilePath == null)
                return null; 

            string fileName = GetFileName(strFormerFilePath);
            if (fileName == null)
            {
                if (boCurrentThread)
                    FrmMsg.ShowNormal(string.Format("添加附件失败,文件名异常！\r\n{0}", strFormerFilePath));
                return null;
            }

            if (!File.Exists(strFormerFilePath))
                return null;

            TNDataAttachment tda = new TNDataAttachment();
            try
            {
                using (FileStream stmOld = new System.IO.FileStream(
                      strFormerFilePath, FileMode.Open, FileAccess.Read))
                {
                    // TNAppParam.MaxAttSize is in bytes; the message divides it by 1024 twice to
                    // show megabytes.
                    if (stmOld.Length > TNAppParam.MaxAttSize)
                    {
                        if (boCurrentThread)
                            FrmMsg.ShowNormal(string.Format("添加附件失败\n附件过大,超过{0}M的限制！\r\n文件名:{1}",TNAppParam.MaxAttSize / 1024/1024, fileName));
                        return null; 
                    }
                    // The stream is opened only to read the length and is closed before the copy
                    // below.
                    tda.Size = (int)stmOld.Length;
                }
            }
            catch (Exception ex)
            {
                if (boCurrentThread)
                    FrmMsg.ShowNormal(ex.Message);
                return null;
            }

            try
            {
                tda.NoteLocalId = note.NoteLocalId;
                tda.AttLocalId = -1;
                tda.AttId = -1;
                tda.AttName = "";
                tda.CreateTime = DateTime.Now;
                tda.LastAccess = DateTime.Now;
                tda.Path = "zenvania.tn";
                tda.Digest = TNDataConverter.GetFileMD5String(strFormerFilePath);
                tda.Trash = 1;
                tda.Revision = -1;
                tda.UploadFlag = -1;
                tda.ServerUploadFlag = -1;
                // This first insert stores a placeholder marked as trash with a fixed Path. The
                // folder and file name below are computed from tda.AttLocalId as it stands after
                // this call.
                new TNFactory().GetIAttachment().AddAttachment(tda);

                tda.AttId = -1;
                tda.AttName = fileName;

                if (oldFileName != null)
                {
                    // A supplied oldFileName replaces the derived name, so it also decides the
                    // extension type matched below.
                    tda.AttName = oldFileName;
                }

                tda.CreateTime = DateTime.Now;
                tda.LastAccess = DateTime.Now;
                // Example: AttLocalId 12345 gives Path 12\12345, so each folder holds the files
                // for a block of 1000 ids.
                tda.Path = string.Format("{0}\\{1}", tda.AttLocalId / 1000, tda.AttLocalId);
                tda.State = ESyncState.SS_NEW;
                tda.Trash = 0;

                bool boContain = false;
                // The uppercased name is compared with each enum name, without its leading
                // underscore, in declared order, and the first suffix match wins. A file with no
                // match is typed as _TXT.
                foreach (string s in Enum.GetNames(typeof(EAttExtension)))
                {
                    if (tda.AttName.ToUpper().EndsWith(s.TrimStart(new char[] { '_' })))
                    {
                        tda.Type = (EAttExtension)Enum.Parse(typeof(EAttExtension), s);
                        boContain = true;
                        break;
                    }
                }
                if (!boContain)
                    tda.Type = EAttExtension._TXT;

                string attPath = TNAppParam.AttPath + "\\" + (tda.AttLocalId / 1000).ToString();
                if (!System.IO.Directory.Exists(attPath))
                {
                    System.IO.Directory.CreateDirectory(attPath);
                }
                // The copy is named by the id alone, and an existing file of the same id is
                // overwritten.
                File.Copy(strFormerFilePath, attPath + "\\" + tda.AttLocalId.ToString(), true);

                // The row leaves its trashed placeholder state only once the file is in place, so
                // a failed copy leaves no live row without its file.
                new TNFactory().GetIAttachment().UpdateAttachment(tda);

                note.NoteAttList.Add(tda);
            }
            catch (Exception ex)
            {
                // On failure the caller gets null, not the partly filled attachment.
                tda = null;
                System.Console.WriteLine(ex.Message);
                if (boCurrentThread)
                    FrmMsg.ShowNormal(ex.Message);
            }

            return tda;
        }
        

        /// <summary>
        /// Example: C:\docs\report.pdf has its last backslash at 7 and last dot at 14, so pre is
        /// report, ext is pdf and the result is report.pdf. A path with no dot yields null: ext
        /// becomes the whole path and pre stays empty, so either no branch applies or the generated
        /// name exceeds 100 characters. A trailing dot leaves ext empty and also yields null.
        /// </summary>
        private string GetFileName(string strFormerFilePath)
        {
            string result = "";
            string pre = "";
            string ext = "";
            int preIndex = strFormerFilePath.LastIndexOf(".");
            int extIndex = strFormerFilePath.LastIndexOf("\\");


            if (preIndex > 0 && extIndex > 0 && preIndex > extIndex)
            {
                pre = strFormerFilePath.Substring(extIndex + 1, preIndex - extIndex - 1);
            }

            if ((preIndex + 1) < strFormerFilePath.Length)
            {
                ext = strFormerFilePath.Substring(preIndex + 1);
            }

            // A name of 100 or more characters that has an extension is replaced by a timestamped
            // name keeping only the extension. A name of exactly 100 matches neither branch and
            // ends as null.
            if (pre != "" && ext != "" && pre.Length + 1 + ext.Length < 100)
            {
                result = string.Format("{0}.{1}", pre, ext);
            }
            else if (ext != "" && pre.Length + 1 + ext.Length > 100)
            {
                result = string.Format("附件{0}.{1}", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"), ext);
            }

            if (result.Length > 100 || result == "")
            {
                return null;
            }

            return result;
        }
    }
}
