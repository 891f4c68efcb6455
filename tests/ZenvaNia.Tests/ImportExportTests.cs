/*
 * Runs the note import and export code against the test database and reads the results back
 * through TNFactory. Each test gets a logged-in user from PageTestEnv.InitUser and its own temp
 * folder, m_Dir. It writes input files there: text in two encodings, an .enex export carrying a
 * base64 image, and empty or non-zip files. It then calls TNImport or TNExport and checks titles,
 * content and attachment digests. Png supplies one small image whose bytes serve both as an
 * attachment and as the MD5 source that the .enex content points to. One test times
 * CHMDocument.Compile against a script that writes a large amount of output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using Synotec.Common.CHM;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// Import from Txt, Zip and Evernote and export to Zip, through TNImport/TNExport on the test database.
    /// </summary>
    [Collection("Pages")]
    public class ImportExportTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so every test gets its own GUID-named folder
        /// and files from different tests never meet.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "zn_import_" + Guid.NewGuid().ToString("N"));

        public ImportExportTests()
        {
            // Runs before each test, so TNDataUser.S and the factories have a signed-in user to
            // attach categories and notes to.
            PageTestEnv.InitUser();
            Directory.CreateDirectory(m_Dir);
        }

        /// <summary>
        /// Builds an 8x8 bitmap with one red pixel and encodes it as PNG. It is internal static
        /// because MainWindowTests.DownloadedImageInTab also uses it as attachment data.
        /// </summary>
        internal static byte[] Png()
        {
            using (Bitmap bmp = new Bitmap(8, 8))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.SetPixel(1, 1, Color.Red);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads back a category's notes through the download interface with a default TNPageInfo.
        /// Callers pick a note by title, or take index 0 only where the category holds one note.
        /// </summary>
        private static List<TNDataNote> Notes(TNDataCategory cat)
        {
            return new TNFactory().GetIDownLoad().DownLoadNoteListByCat(cat, null, new TNPageInfo());
        }

        [Fact]
        public void TxtImportReadsUtf8AndGbkAndSkipsEmptyFile()
        {
            TNDataCategory cat = PageTestEnv.AddCat("txt导入");
            string utf8 = Path.Combine(m_Dir, "utf8.txt");
            string gbk = Path.Combine(m_Dir, "gbk.txt");
            string empty = Path.Combine(m_Dir, "empty.txt");
            // Encoding.GetBytes adds no byte-order mark, so this file is UTF-8 without a marker.
            // It holds a CRLF that the note content must keep as written.
            File.WriteAllBytes(utf8, Encoding.UTF8.GetBytes("第一行 UTF-8\r\n第二行"));
            // The same kind of Chinese text in code page 936. The importer has to tell this file
            // apart from the UTF-8 one to give back the identical string.
            File.WriteAllBytes(gbk, Encoding.GetEncoding(936).GetBytes("国标码的笔记内容"));
            File.WriteAllBytes(empty, new byte[0]);

            List<TNDataImportLog> logs = new List<TNDataImportLog>();
            // Three paths go in, and every progress log the importer reports is collected in
            // order.
            new TNImport().ImportFromTxt(new[] { utf8, gbk, empty }, cat, log => logs.Add(log));

            // Two logs come back for three files, and the last one reports Result 1 with
            // ImportNoteNum 2. That is how the test sees that the empty file adds no note.
            Assert.Equal(2, logs.Count);
            Assert.Equal(1, logs[1].Result);
            Assert.Equal(2, logs[1].ImportNoteNum);
            List<TNDataNote> notes = Notes(cat);
            // The importer names each note after its file without the extension, so the notes are
            // found by "utf8" and "gbk".
            Assert.Equal("第一行 UTF-8\r\n第二行", new TNFactory().GetINote().GetCompleteNote(notes.Find(n => n.Title == "utf8").NoteLocalId).Content);
            Assert.Equal("国标码的笔记内容", new TNFactory().GetINote().GetCompleteNote(notes.Find(n => n.Title == "gbk").NoteLocalId).Content);
        }

        [Fact]
        public void ZipExportImportsBackWithAttachment()
        {
            TNDataCategory cat = PageTestEnv.AddCat("导出文件夹");
            TNDataNote note = PageTestEnv.AddNote(cat, "带图片的笔记");
            // The attachment is linked from the content through <img id="digest">. The export and
            // the import rely on this link to pair the image with the note.
            TNDataAttachment att = TNFactory.AddAttachment(Png(), "图片.png", note);
            note.Content = string.Format("<p>导出内容</p><img id=\"{0}\" />", att.Digest);
            // The digest is recomputed from the changed content before UpdateNote stores it.
            note.ContentDigest = TNDataConverter.GetMD5String(note.Content);
            new TNFactory().GetINote().UpdateNote(note);

            // TNExport.ExportTo asks for the file name, then hands this work to Export
            List<TNDataNote> list = Notes(cat);
            // This is the work folder that ExportTo would build: ExportPath followed by the
            // category's local id, passed below with a trailing backslash.
            string basePath = string.Format("{0}{1}", TNAppParam.ExportPath, cat.CatLocalId);
            Directory.CreateDirectory(basePath);
            string zip = Path.Combine(m_Dir, "导出.zip");
            TNDataExportLog exportLog = null;
            // Export is non-public, so it is called by reflection. The arguments are the category,
            // 1, the note list, the work folder, the zip path and a log callback that keeps only
            // the last log.
            typeof(TNExport).GetMethod("Export", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new TNExport(), new object[] { cat, 1, list, basePath + "\\", zip, new Action<TNDataExportLog>(log => exportLog = log) });
            Assert.Equal(1, exportLog.Result);
            Assert.Equal(0, exportLog.ErrorTimes);
            Assert.Equal(1, exportLog.ExportNoteNum);
            Assert.Equal(1, exportLog.ExportAttNum);

            TNDataImportLog importLog = null;
            // Importing the zip creates a new category with the same name. FindLast picks the
            // newest one, and the NotEqual check confirms it is not the source category.
            new TNImport().ImportFromZip(zip, log => importLog = log);
            Assert.Equal(1, importLog.ImportNoteNum);
            Assert.Equal(1, importLog.ImportAttNum);
            TNDataCategory imported = new TNFactory().GetIDownLoad().DownLoadFullCatList(TNDataUser.S.UserLocalId)
                .FindLast(c => c.CatName == "导出文件夹");
            Assert.NotEqual(cat.CatLocalId, imported.CatLocalId);
            TNDataNote back = new TNFactory().GetINote().GetCompleteNote(Notes(imported)[0].NoteLocalId);
            Assert.Equal("带图片的笔记", back.Title);
            Assert.Contains("导出内容", back.Content);
            // The img id survives the round trip unchanged, and the single attachment carries the
            // same digest, so the link still resolves.
            Assert.Contains(string.Format("id=\"{0}\"", att.Digest), back.Content);
            Assert.Equal(att.Digest, Assert.Single(back.NoteAttList).Digest);
        }

        /// <summary>
        /// A compiler that prints more than a pipe holds still finishes at once, and its output is kept.
        /// </summary>
        [Fact]
        public void ChmCompilerWithLongOutputFinishesBeforeTheWait()
        {
            // A shell script acts as the compiler. It turns 300000 zero bytes into 'x' characters
            // on stdout, then exits with status 1.
            string hhc = Path.Combine(m_Dir, "hhc.sh");
            File.WriteAllText(hhc, "#!/bin/sh\nhead -c 300000 /dev/zero | tr '\\000' x\nexit 1\n");
            // Process needs the execute bit to start the script directly. WaitForExit makes sure
            // chmod has finished before Compile runs.
            Process.Start("chmod", "+x " + hhc).WaitForExit();
            CHMDocument document = new CHMDocument() { OutPath = m_Dir, HhcExePath = hhc };
            Stopwatch watch = Stopwatch.StartNew();
            // The timeout is 30000 ms. If Compile stalled on a full output pipe until then, it
            // would take about 30 s, so finishing under 15 s shows it returned when the script
            // exited. The length check shows no output was lost.
            Assert.True(document.Compile(30000));
            Assert.True(watch.ElapsedMilliseconds < 15000, watch.ElapsedMilliseconds + " ms");
            Assert.Equal(300000, document.OutputLog.Length);
        }

        [Fact]
        public void EvernoteNoteWithAttachmentIsImported()
        {
            // The en-media element refers to its resource by the lowercase hex MD5 of the bytes.
            // The stored digest and the img id are expected as the same hex in upper case.
            byte[] png = Png();
            string hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = BitConverter.ToString(md5.ComputeHash(png)).Replace("-", "").ToLower();
            }
            string enex = Path.Combine(m_Dir, "evernote.enex");
            // A minimal export: one note with an ENML body in CDATA that references the image by
            // hash, UTC timestamps in basic format, and the resource as base64 with a file name.
            File.WriteAllText(enex, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"
                + "<!DOCTYPE en-export SYSTEM \"http://xml.evernote.com/pub/evernote-export2.dtd\">\n"
                + "<en-export export-date=\"20130101T000000Z\" application=\"Evernote/Windows\" version=\"4.x\">"
                + "<note><title>印象笔记</title><content><![CDATA[<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                + "<!DOCTYPE en-note SYSTEM \"http://xml.evernote.com/pub/enml2.dtd\">"
                + "<en-note><div>正文</div><en-media type=\"image/png\" hash=\"" + hash + "\"/></en-note>]]></content>"
                + "<created>20121231T080000Z</created><updated>20130101T080000Z</updated>"
                + "<resource><data encoding=\"base64\">" + Convert.ToBase64String(png) + "</data><mime>image/png</mime>"
                + "<resource-attributes><file-name>截图.png</file-name></resource-attributes></resource></note></en-export>", Encoding.UTF8);

            TNDataCategory cat = PageTestEnv.AddCat("印象笔记导入");
            string msg = "";
            List<TNDataNote> notes = new List<TNDataNote>();
            // On failure an error text comes back through msg. On success the imported notes are
            // added to the list.
            Assert.True(new TNImport().ImportFromEvernote(enex, cat, ref msg, notes));

            TNDataNote note = new TNFactory().GetINote().GetCompleteNote(Assert.Single(notes).NoteLocalId);
            Assert.Equal("印象笔记", note.Title);
            // The created value 20121231T080000Z is UTC, and the stored CreateTime is compared
            // after conversion to local time.
            Assert.Equal(new DateTime(2012, 12, 31, 8, 0, 0, DateTimeKind.Utc).ToLocalTime(), note.CreateTime);
            Assert.Contains("正文", note.Content);
            // The en-media element is rewritten as an <img> whose id is the upper-case digest, the
            // same link form that notes created in the client use.
            Assert.Contains(string.Format("<img id=\"{0}\"", hash.ToUpper()), note.Content);
            TNDataAttachment att = Assert.Single(note.NoteAttList);
            Assert.Equal("截图.png", att.AttName);
            Assert.Equal(hash.ToUpper(), att.Digest);
        }

        [Fact]
        public void EmptyFilesShowTheirMessages()
        {
            string enex = Path.Combine(m_Dir, "empty.enex");
            string zip = Path.Combine(m_Dir, "empty.zip");
            File.WriteAllBytes(enex, new byte[0]);
            File.WriteAllBytes(zip, new byte[0]);

            string msg = "";
            // A zero-byte .enex fails with the message placed in msg, not with an exception.
            Assert.False(new TNImport().ImportFromEvernote(enex, TNDataUser.S.GetDefaultCat(), ref msg, new List<TNDataNote>()));
            Assert.Equal("文件内容为空", msg);

            // an empty zip holds no manifest; a file that is no zip at all cannot be unpacked
            Assert.Equal("文件格式不合法,导入笔记失败!", ZipImportMessage(zip));
            File.WriteAllText(zip, "no zip");
            Assert.Equal("解压文件失败，导入笔记失败!", ZipImportMessage(zip));
        }

        /// <summary>
        /// Zip import reports errors in a FrmMsg box, not through a return value. OnShown reads the
        /// tip and closes the box so the import can finish, and the last log must still show zero
        /// notes imported.
        /// </summary>
        private static string ZipImportMessage(string zip)
        {
            string tip = null;
            PageTestEnv.OnShown<FrmMsg>(frm => { tip = frm.Tip; frm.Close(); });
            TNDataImportLog last = null;
            new TNImport().ImportFromZip(zip, log => last = log);
            Assert.Equal(0, last.ImportNoteNum);
            return tip;
        }
    }
}
