/*
 * Hands startup input on through small JSON files. Each write stores a single key and value, with
 * the key taken from the four names below, and replaces the whole file. Each read parses the file
 * and deletes it, so the content is taken only once. A numeric type picks either the send-to file
 * or the open-note file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 启动参数（发送到、插件、打开笔记）与运行中实例之间的交接文件：JSON 字典，
    /// 键为 SendTo_FileList / SendTo_HTML / SendTo_URL / SendTo_OpenNote。
    /// </summary>
    public class TNSendtoTools
    {
        /// <summary>
        /// Order matters: sourceType values and ESourceType.FILELIST index straight into this
        /// array.
        /// </summary>
        private static readonly string[] mKeys = { "SendTo_FileList", "SendTo_HTML", "SendTo_URL", "SendTo_OpenNote" };

        public bool WriteSendToContent(string content, string file, int sourceType)
        {
            // sourceType 0 to 3 selects the key; any other value throws outside the try in Write.
            return Write(file, mKeys[sourceType], content);
        }

        /// <summary>
        /// 外壳“发送到”传入的文件列表：只取存在的文件（/start 等开关不算）；没有文件时不写。
        /// </summary>
        public bool WriteFileList(string[] files)
        {
            // FindAll with File.Exists drops switches and vanished paths: { "/start", "a.txt" }
            // with a.txt present keeps only a.txt.
            files = files == null ? null : System.Array.FindAll(files, File.Exists);
            if (files == null || files.Length == 0)
            {
                return false;
            }
            return Write(TNAppParam.TempSendToFile, mKeys[(int)ESourceType.FILELIST], files);
        }

        /// <summary>
        /// type 0 读取发送到文件，1 读取打开笔记文件；读后删除，文件不存在或无法解析时返回null。
        /// </summary>
        public Dictionary<string, object> ReadInfo(int type)
        {
            // Any type other than 1 reads the send-to file.
            string file = type == 1 ? TNAppParam.TempOpenNoteFile : TNAppParam.TempSendToFile;
            try
            {
                if (!File.Exists(file))
                {
                    return null;
                }
                string json = File.ReadAllText(file, Encoding.UTF8);
                // The file is deleted before parsing, so malformed JSON is still taken and then
                // yields null.
                File.Delete(file);
                // Values come back as Json.NET objects, e.g. the file list as a JArray rather than
                // a string array.
                return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 发送到文件中的文件列表（读后删除）；没有时返回null。
        /// </summary>
        public Newtonsoft.Json.Linq.JArray ReadInfo()
        {
            Dictionary<string, object> dic = ReadInfo(0);
            object files = null;
            if (dic != null)
            {
                dic.TryGetValue(mKeys[(int)ESourceType.FILELIST], out files);
            }
            // The as cast gives null when the key is missing or holds something other than an
            // array.
            return files as Newtonsoft.Json.Linq.JArray;
        }

        private bool Write(string file, string key, object value)
        {
            try
            {
                // file needs a directory part; Path.GetDirectoryName of a bare name is empty,
                // which CreateDirectory rejects.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, JsonConvert.SerializeObject(new Dictionary<string, object> { { key, value } }), Encoding.UTF8);
                return true;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
