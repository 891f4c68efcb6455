/*
 * Hands out lazily created data-access implementations and holds static helpers built on them:
 * storing attachment files, seeding a new user's categories, tags and first note, matching a
 * loaded note's category to the current user's cached lists, and clearing the trash flag up a
 * category's ancestors. Attachments are added in two phases: a trashed placeholder row is inserted
 * to get AttLocalId, the file is written to AttPath\(AttLocalId/1000)\AttLocalId, then the row is
 * updated to live. The static helpers build a new TNFactory for each use, so they don't share
 * cached implementations.
 */
#region using

using System;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.DbBase;

using System.Data;
using System.IO;
using System.Text;
using ZenvaNia.Common.TNControl;

#endregion

namespace ZenvaNia.Db
{
    public class TNFactory
    {
        /// <summary>
        /// Each field caches the object returned by its getter; it starts null and is filled on the
        /// first request, separately for each factory instance.
        /// </summary>
        private ICategory iCategory;
        private IUser iUser;
        private ITag iTag;
        private IAttachment iAttachmentInDB;
        private INote iNote;
        private INoteTag iNoteTag;
        private IStatistics iCalculate;
        private IDb iDb;
        private IDownLoad iDownload;
        private IProject iPro;
        private IBinding iBinding;
        private IMoving iMoving;

        public IDownLoad GetIDownLoad()
        {
            if (iDownload == null)
            {
                iDownload = new TNIDownLoadImp();
            }
            return iDownload;
        }

        public IMoving GetIMoving()
        {
            if (iMoving == null)
            {
                iMoving = new TNIMovingImp();
            }
            return iMoving;
        }

        public IProject GetIProject()
        {
            if (iPro == null)
            {
                iPro = new TNIProjectImp();
            }
            return iPro;
        }

        public IBinding GetIBinding()
        {
            if (iBinding == null)
            {
                iBinding = new TNIBindingImp();
            }
            return iBinding;
        }

        public ICategory GetICategory()
        {
            if (iCategory == null)
            {
                iCategory = new TNICategoryImp();
            }
            return iCategory;
        }

        public IUser GetIUser()
        {
            if (iUser == null)
            {
                iUser = new TNIUserImp();
            }
            return iUser;
        }

        public ITag GetITag()
        {
            if (iTag == null)
            {
                iTag = new TNITagImp();
            }
            return iTag;
        }

        public IAttachment GetIAttachment()
        {
            if (iAttachmentInDB == null)
            {
                iAttachmentInDB = new TNIAttachmentImp();
            }
            return iAttachmentInDB;
        }

        public INoteTag GetINoteTag()
        {
            if (iNoteTag == null)
            {
                iNoteTag = new TNINoteTagImp();
            }
            return iNoteTag;
        }

        public INote GetINote()
        {
            if (iNote == null)
            {
                iNote = new TNINoteImp();
            }
            return iNote;
        }

        public IStatistics GetICalculate()
        {
            if (iCalculate == null)
            {
                iCalculate = new TNIStatisticsImp();
            }
            return iCalculate;
        }

        /// <summary>
        /// Unlike the other getters, this builds a new TNIDbImp on every call and overwrites the
        /// field.
        /// </summary>
        public IDb GetIDb()
        {
            iDb = new TNIDbImp();
            return iDb;
        }

        /// <summary>
        /// Walks up from pCatLocalId through parent links inside the caller's transaction, setting
        /// trash to 0 on each category whose trash is 1. It stops at the first category whose trash
        /// isn't 1, at one with no parent, or at a missing row. Example: 7 (trash 1, parent 3) and
        /// 3 (trash 1, parent 0): 7 is cleared, 3 is read and cleared, then the loop breaks because
        /// 3's parent is 0.
        /// </summary>
        public static void ResetTrash(long pCatLocalId, TNTrans t, TNDbTools tools)
        {
            // Zero or negative ids stand for no category, so nothing is read.
            if (pCatLocalId <= 0)
            {
                return;
            }

            DataTable dt = null;
            String strTrashCatP = " SELECT pCatLocalId, trash FROM Category WHERE catLocalId = @CatLocalId  ";
            String strTrashCatU = " UPDATE Category SET trash = 0 WHERE catLocalId = @CatLocalId  ";
            tools.AddParam("@CatLocalId", pCatLocalId);
            dt = tools.ExecSQLReturnTable(strTrashCatP, t, false);

            long catLevelTemp = pCatLocalId;
            int trash = 0;

            // Reset so that a missing row ends the walk; TryParse also leaves 0 when a value
            // doesn't parse.
            pCatLocalId = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                long.TryParse(dt.Rows[0]["pCatLocalId"].ToString().Trim(), out pCatLocalId);
                int.TryParse(dt.Rows[0]["trash"].ToString().Trim(), out trash);
            }

            while (trash == 1)
            {
                // catLevelTemp is the category that was just read: its own row is cleared first,
                // and then its parent is read to decide whether the walk goes on.
                tools.AddParam("@CatLocalId", catLevelTemp);
                tools.ExecSQL(strTrashCatU, t, false);
                if (pCatLocalId > 0)
                {
                    tools.AddParam("@CatLocalId", pCatLocalId);
                    dt = tools.ExecSQLReturnTable(strTrashCatP, t, false);
                    catLevelTemp = pCatLocalId;
                    // Cleared before the read so that a missing parent row leaves trash at 0 and
                    // ends the loop.
                    trash = 0;
                    pCatLocalId = 0;
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        long.TryParse(dt.Rows[0]["pCatLocalId"].ToString().Trim(), out pCatLocalId);
                        int.TryParse(dt.Rows[0]["trash"].ToString().Trim(), out trash);
                    }
                }
                else
                {
                    break;
                }
            }
        }

        #region

        /// <summary>
        /// Zeroes revision, catSyncRevision and syncState on the user's row inside transaction t,
        /// creating a TNDbTools when none is passed; the user id is formatted into the statement
        /// text.
        /// </summary>
        public static void WaitSyncUser(TNDbTools dbTools, TNDataUser user, TNTrans t)
        {
            if (dbTools == null)
            {
                dbTools = new TNDbTools("", "");
            }

            String strUpdate = String.Format(" UPDATE User SET revision = 0, catSyncRevision = 0, syncState = 0 WHERE userLocalId = {0}", user.UserLocalId);
            dbTools.ExecSQL(strUpdate, t, false);
        }

        /// <summary>
        /// Copies a file into the attachment store and appends it to note.NoteAttList, returning
        /// the attachment or null. The checks run in this order: null arguments, a usable name from
        /// GetFileName, the file exists, size within TNAppParam.MaxAttSize; then come the
        /// placeholder row, the digest, the copy and the final update. With boCurrentThread false,
        /// failures return null without a message box. A missing file returns null silently either
        /// way. oldFileName replaces only the display name, not the stored file name.
        /// </summary>
        public static TNDataAttachment AddAttachment(String strFormerFilePath, TNDataNote note, bool boCurrentThread = true, string oldFileName = null, long attCloneId = -1)
        {
            if (strFormerFilePath == null || note == null)
            {
                return null;
            }
            String strFileName = GetFileName(strFormerFilePath);
            if (strFileName == null)
            {
                if (boCurrentThread)
                {
                    FrmMsg.ShowNormal(String.Format("添加附件失败,文件名异常！\r\n{0}", strFormerFilePath));
                }
                return null;
            }
            if (!File.Exists(strFormerFilePath))
            {
                return null;
            }

            TNDataAttachment att = new TNDataAttachment();
            att.AttCloneId = attCloneId;
            try
            {
                using (FileStream fs = new FileStream(strFormerFilePath, FileMode.Open, FileAccess.Read))
                {
                    if (fs.Length > TNAppParam.MaxAttSize)
                    {
                        if (boCurrentThread)
                        {
                            // The limit is shown in whole megabytes, so a MaxAttSize of 52428800
                            // bytes appears as 50.
                            FrmMsg.ShowNormal(String.Format("添加附件失败\n附件过大,超过{0}M的限制！\r\n文件名:{1}", (TNAppParam.MaxAttSize / 1024) / 1024, strFileName));
                        }
                        return null;
                    }
                    att.Size = (int)fs.Length;
                }
            }
            catch (System.Exception e)
            {
                if (boCurrentThread)
                {
                    Console.WriteLine(e.Message);
                    FrmMsg.ShowNormal(String.Format("文件正在被使用，无法打开！\r\n{0}", strFormerFilePath));
                }
                return null;
            }
            try
            {
                att.NoteLocalId = note.NoteLocalId;
                // Inserts the placeholder row so that AttLocalId is known before the file is
                // named.
                GetAttLocalId(att);
                // Must come after GetAttLocalId, because that call overwrites AttName with a
                // placeholder.
                att.AttName = strFileName;
                if (!string.IsNullOrEmpty(oldFileName))
                {
                    att.AttName = oldFileName;
                }
                att.Digest = TNDataConverter.GetFileMD5String(strFormerFilePath);

                // Files go into folders of 1000 by local id: id 12345 goes to AttPath\12\12345,
                // matching the Path that UpdateAtt stores.
                String strSaveDir = TNAppParam.AttPath + "\\" + (att.AttLocalId / 1000).ToString();
                if (!Directory.Exists(strSaveDir))
                {
                    Directory.CreateDirectory(strSaveDir);
                }
                File.Copy(strFormerFilePath, strSaveDir + "\\" + att.AttLocalId, true);
                // The row turns live only once the file is in place. If the copy throws, the row
                // stays a trashed placeholder and null is returned.
                UpdateAtt(att);

                note.NoteAttList.Add(att);
            }
            catch (System.Exception e)
            {
                att = null;
                Console.WriteLine(e.Message);
                if (boCurrentThread)
                {
                    FrmMsg.ShowNormal(e.Message);
                }
            }

            return att;
        }

        /// <summary>
        /// The same flow as the file-path overload, but from a buffer: GetFileName2 cleans the
        /// name, the digest is taken over the bytes and TNFileTools.WriteFileCreate writes the
        /// file. The too-large message box is shown unconditionally.
        /// </summary>
        public static TNDataAttachment AddAttachment(byte[] bufferFile, String strFileName, TNDataNote note)
        {
            if (bufferFile == null || strFileName == null || note == null)
            {
                return null;
            }
            strFileName = GetFileName2(strFileName);
            if (strFileName == null)
            {
                return null;
            }

            TNDataAttachment att = new TNDataAttachment();
            int bufferFileLength;
            try
            {
                // For a one-dimensional array, GetLength(0) is its element count.
                bufferFileLength = bufferFile.GetLength(0);
                if (bufferFileLength > TNAppParam.MaxAttSize)
                {
                    FrmMsg.ShowNormal(String.Format("添加附件失败\n附件过大,超过{0}M的限制！\r\n文件名:{1}", (TNAppParam.MaxAttSize / 1024) / 1024, strFileName));
                    return null;
                }
                att.Size = bufferFileLength;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }

            try
            {
                att.NoteLocalId = note.NoteLocalId;
                GetAttLocalId(att);
                att.AttName = strFileName;
                att.Digest = TNDataConverter.GetFileMD5String(bufferFile);

                String strSaveDir = TNAppParam.AttPath + "\\" + (att.AttLocalId / 1000).ToString();
                TNFileTools tools = new TNFileTools();
                // When the write reports failure, null is returned and the placeholder row from
                // GetAttLocalId stays trashed.
                if (!tools.WriteFileCreate(strSaveDir + "\\" + att.AttLocalId, bufferFile))
                {
                    return null;
                }
                UpdateAtt(att);

                note.NoteAttList.Add(att);
            }
            catch (System.Exception e)
            {
                att = null;
                Console.WriteLine(e.Message);
            }

            return att;
        }

        /// <summary>
        /// Duplicates a stored attachment into note: it reads the file at AttPath + attOld.Path,
        /// inserts a trashed placeholder for a new AttLocalId, copies the file into that id's
        /// folder and updates the row with attOld's name and type. It sets the fields inline
        /// instead of using GetAttLocalId and UpdateAtt, keeps attOld.Type instead of deriving it
        /// from the name, and leaves AttCloneId unset.
        /// </summary>
        public static TNDataAttachment AddAttachment(TNDataAttachment attOld, TNDataNote note)
        {
            if (note == null || attOld == null)
            {
                return null;
            }
            // attOld.Path has the form folder\id and is joined to AttPath with no separator added
            // between them.
            String strFormerFilePath = String.Format("{0}{1}", TNAppParam.AttPath, attOld.Path);

            TNDataAttachment att = new TNDataAttachment();
            try
            {
                if (!File.Exists(strFormerFilePath))
                {
                    return null;
                }
                att.NoteLocalId = note.NoteLocalId;
                att.Size = attOld.Size;

                // A placeholder like GetAttLocalId's, but the real size and digest are already
                // filled in.
                att.AttLocalId = -1;
                att.AttId = -1;
                att.AttName = "";
                att.CreateTime = DateTime.Now;
                att.LastAccess = DateTime.Now;
                att.Path = "";
                att.Digest = TNDataConverter.GetFileMD5String(strFormerFilePath);
                att.Trash = 1;
                att.Revision = -1;
                att.UploadFlag = -1;
                att.ServerUploadFlag = -1;
                TNFactory factory = new TNFactory();
                // This sets att.AttLocalId, which the Path, folder and file name below are built
                // from.
                factory.GetIAttachment().AddAttachment(att);

                att.AttId = -1;
                att.AttName = attOld.AttName;
                att.CreateTime = DateTime.Now;
                att.LastAccess = DateTime.Now;
                att.Path = String.Format("{0}\\{1}", att.AttLocalId / 1000, att.AttLocalId);
                att.State = ESyncState.Update;
                att.Trash = 0;
                att.Type = attOld.Type;

                String strSaveDir = TNAppParam.AttPath + "\\" + (att.AttLocalId / 1000).ToString();
                if (!Directory.Exists(strSaveDir))
                {
                    Directory.CreateDirectory(strSaveDir);
                }
                File.Copy(strFormerFilePath, strSaveDir + "\\" + att.AttLocalId, true);
                factory.GetIAttachment().UpdateAttachment(att);

                note.NoteAttList.Add(att);
            }
            catch (System.Exception e)
            {
                att = null;
                Console.WriteLine(e.Message);
            }

            return att;
        }

        #endregion

        #region

        /// <summary>
        /// Seeds a new user with three groups of three child categories each, one top-level
        /// category, three tags and one note in catDefault. The note is tagged with the last tag
        /// and gets NoteLogo.jpg from the startup folder when that file exists. Each item is stored
        /// and also added to the user's in-memory lists, and the note is left in
        /// userTemp.ExpandObject. Content is read as UTF-8 from Note.txt; when that read returns
        /// null, this code doesn't set Content.
        /// </summary>
        public static void FillUserDefaultData(TNDataUser userTemp, TNDataCategory catDefault)
        {
            //添加分类
            TNFactory factory = new TNFactory();
            CreateOneGroupThreeCat(userTemp, factory, "工作", new String[] { "未完成工作", "已完成工作", "工作笔记" });
            CreateOneGroupThreeCat(userTemp, factory, "生活", new String[] { "日记", "照片", "常识" });
            CreateOneGroupThreeCat(userTemp, factory, "娱乐", new String[] { "电影", "游戏", "旅游" });

            TNDataCategory categoryDefault = new TNDataCategory();
            categoryDefault.CatName = "备忘";
            categoryDefault.UserLocalId = userTemp.UserLocalId;
            factory.GetICategory().AddCategory(categoryDefault);
            userTemp.UserCatList.Add(categoryDefault);

            //添加标签
            TNDataTag tag = new TNDataTag();
            AddTag(userTemp, factory, tag, "重要");
            // tag is replaced before each AddTag, so the variable ends up holding the third tag,
            // which is the one linked to the note below.
            tag = new TNDataTag();
            AddTag(userTemp, factory, tag, "待办");
            tag = new TNDataTag();
            AddTag(userTemp, factory, tag, "好用的软件");

            //添加一个笔记和标签
            TNDataNote note = new TNDataNote(true);
            note.BelongCat = catDefault;
            note.UserLocalId = userTemp.UserLocalId;
            note.Title = "从今天起，告别总是满世界找东西的日子";
            TNFileTools fileTools = new TNFileTools();
            byte[] fileBytes = fileTools.ReadFile(String.Format("{0}{1}", TNAppParam.StartupPath, "Note.txt"));
            if (fileBytes != null)
            {
                note.Content = Encoding.UTF8.GetString(fileBytes);
            }
            note.ContentDigest = TNDataConverter.GetMD5String(note.Content);
            factory.GetINote().AddNote(note);
            userTemp.ExpandObject = note;
            factory.GetINoteTag().AddNotaTag(note, tag);

            String strLogo = String.Format("{0}{1}", TNAppParam.StartupPath, "NoteLogo.jpg");
            if (File.Exists(strLogo))
            {
                // boCurrentThread is true here, so a failure shows a message box.
                AddAttachment(strLogo, note, true, null);
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Loads the note and, when it has a user (UserLocalId &gt; 0) and catFlag is 0, replaces
        /// BelongCat with the matching cached instance. The match comes from
        /// TNDataUser.S.UserCatList for ordinary notes, or ProCatList when ProjectLocalId is 1 or
        /// more. If nothing matches, the loaded BelongCat stays; any nonzero catFlag skips the
        /// swap.
        /// </summary>
        public static TNDataNote GetCompleteNote(long noteLocalId, int catFlag = 0)
        {
            TNDataCategory cat;
            TNDataNote note = new TNFactory().GetINote().GetCompleteNote(noteLocalId);
            if (note.UserLocalId > 0 && catFlag == 0)
            {
                if (note.ProjectLocalId < 1)
                {
                    cat = TNDataUser.S.UserCatList.Find(c => c.CatLocalId == note.BelongCat.CatLocalId);
                    if (cat != null) note.BelongCat = cat;
                }
                else
                {
                    cat = TNDataUser.S.ProCatList.Find(c => c.CatLocalId == note.BelongCat.CatLocalId);
                    if (cat != null) note.BelongCat = cat;
                }
            }
            return note;
        }
        #endregion

        private static void AddTag(TNDataUser userTemp, TNFactory factory, TNDataTag tag, String tagName)
        {
            tag.TagName = tagName;
            tag.UserLocalId = userTemp.UserLocalId;
            factory.GetITag().AddTag(tag);
            userTemp.UserTagList.Add(tag);
        }

        /// <summary>
        /// Stores the group first, because CreateCat reads its CatLocalId as the children's parent
        /// id. A null or empty arrCat gives just the group.
        /// </summary>
        private static void CreateOneGroupThreeCat(TNDataUser userTemp, TNFactory factory, String strGroup, String[] arrCat)
        {
            TNDataCategory group = new TNDataCategory();
            group.CatName = strGroup;
            group.UserLocalId = userTemp.UserLocalId;
            factory.GetICategory().AddCategory(group);
            userTemp.UserCatList.Add(group);

            if (arrCat != null && arrCat.Length > 0)
            {
                foreach (String strCat in arrCat)
                {
                    CreateCat(userTemp, factory, group, strCat);
                }
            }
        }

        private static TNDataCategory CreateCat(TNDataUser userTemp, TNFactory factory, TNDataCategory group, String catName)
        {
            TNDataCategory cat = new TNDataCategory();
            cat.CatName = catName;
            cat.UserLocalId = userTemp.UserLocalId;
            cat.Deep = 1;
            // Deep 1 marks a direct child of a top-level group.
            cat.PCatLocalId = group.CatLocalId;
            factory.GetICategory().AddCategory(cat);
            userTemp.UserCatList.Add(cat);
            return cat;
        }

        /// <summary>
        /// Builds the display name from a path: the base comes from between the last slash or
        /// backslash and the last dot, and the extension from after that dot. C:\docs\plan.txt
        /// gives plan.txt. A bare name without a separator, a file without an extension, or a dot
        /// only in a folder name gives null for short paths. A combined length over 100 is replaced
        /// by 附件 plus a timestamp and the extension. A length of exactly 100 matches neither branch
        /// and returns null.
        /// </summary>
        private static String GetFileName(String strFormerFilePath)
        {
            String strFileName = "";
            String strFileName2 = "";
            String strFileName3 = "";
            int indexOfPoint = strFormerFilePath.LastIndexOf(".");
            int indexOfBackV = strFormerFilePath.LastIndexOfAny(new char[] { '\\', '/' });
            if (indexOfPoint > 0 && indexOfBackV > 0 && indexOfPoint > indexOfBackV)
            {
                strFileName2 = strFormerFilePath.Substring(indexOfBackV + 1, indexOfPoint - indexOfBackV - 1);
            }
            if (indexOfPoint + 1 < strFormerFilePath.Length)
            {
                strFileName3 = strFormerFilePath.Substring(indexOfPoint + 1);
            }
            if (strFileName2 != "" && strFileName3 != "" && strFileName2.Length + 1 + strFileName3.Length < 100)
            {
                strFileName = String.Format("{0}.{1}", strFileName2, strFileName3);
            }
            else if (strFileName3 != "" && strFileName2.Length + 1 + strFileName3.Length > 100)
            {
                // The timestamp part is 20 characters before the dot, so extensions up to 79
                // characters still pass the final length check.
                strFileName = String.Format("附件{0}.{1}", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"), strFileName3);
            }

            if (strFileName.Length > 100 || strFileName == "")
            {
                return null;
            }
            return strFileName;
        }

        /// <summary>
        /// Applies GetFileName's rules to a bare name: report.final.pdf gives base report.final and
        /// extension pdf. A leading dot leaves the base empty, which gives null unless the name is
        /// over 100 characters.
        /// </summary>
        private static String GetFileName2(String strFileName)
        {
            String strNewFileName = "";
            String strFileName1 = "";
            String strFileName2 = "";
            int indexOfPoint = strFileName.LastIndexOf(".");
            if (indexOfPoint > 0)
            {
                strFileName1 = strFileName.Substring(0, indexOfPoint);
            }
            if (indexOfPoint + 1 < strFileName.Length)
            {
                strFileName2 = strFileName.Substring(indexOfPoint + 1);
            }
            if (strFileName1 != "" && strFileName2 != "" && strFileName1.Length + 1 + strFileName2.Length < 100)
            {
                strNewFileName = String.Format("{0}.{1}", strFileName1, strFileName2);
            }
            else if (strFileName2 != "" && strFileName1.Length + 1 + strFileName2.Length > 100)
            {
                strNewFileName = String.Format("附件{0}.{1}", DateTime.Now.ToString("yyyyMMdd-HHmmss-ff"), strFileName2);
            }

            if (strNewFileName.Length > 100 || strNewFileName == "")
            {
                return null;
            }
            return strNewFileName;
        }

        /// <summary>
        /// Fills att with placeholder values and inserts it, so that afterwards AttLocalId holds
        /// the new row's id, which callers use to name the file. The row stays trashed with State
        /// Normal until UpdateAtt sets Trash 0 and State Update.
        /// </summary>
        private static void GetAttLocalId(TNDataAttachment att)
        {
            att.AttLocalId = -1;
            att.AttId = -1;
            att.AttName = "空名称";
            att.CreateTime = DateTime.Now;
            att.LastAccess = att.CreateTime;
            att.Path = "0\\0";
            att.Digest = "D41D8CD98F00B204E9800998ECF8427E";
            att.Trash = 1;
            att.State = ESyncState.Normal;
            att.Revision = -1;
            att.UploadFlag = -1;
            att.ServerUploadFlag = -1;
            TNFactory fac = new TNFactory();
            fac.GetIAttachment().AddAttachment(att);
        }

        /// <summary>
        /// Makes the placeholder live: Path becomes folder\id, State is Update, Trash is 0, and
        /// Type is the first EAttExtension name, in Enum.GetNames order with leading underscores
        /// removed, that the upper-cased AttName ends with; otherwise Type is UNKONW. The test is a
        /// plain suffix match with no dot, so a longer member name can lose to a shorter one that
        /// comes earlier.
        /// </summary>
        private static void UpdateAtt(TNDataAttachment att)
        {
            att.Path = String.Format("{0}\\{1}", att.AttLocalId / 1000, att.AttLocalId);
            att.State = ESyncState.Update;
            att.Trash = 0;
            att.Type = EAttExtension.UNKONW;
            foreach (String strExtension in Enum.GetNames(typeof(EAttExtension)))
            {
                if (att.AttName.ToUpper().EndsWith(strExtension.TrimStart(new char[] { '_' })))
                {
                    att.Type = (EAttExtension)Enum.Parse(typeof(EAttExtension), strExtension);
                    break;
                }
            }
            TNFactory fac = new TNFactory();
            fac.GetIAttachment().UpdateAttachment(att);
        }
    }
}
