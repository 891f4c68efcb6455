/*
 * Wraps file and directory operations so callers get null or false instead of exceptions: each
 * method catches any exception, prints its message to the console and returns that failure value.
 * Reads cover a whole file or a byte range opened with shared read-write access. Writes create or
 * append after making the parent directory. Delete, copy and search helpers cover single files and
 * directory trees. The instance methods keep no state, and the static directory helpers need no
 * instance.
 */
using System;
using System.IO;
using System.Threading;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 文件读写；失败时读返回 null、写返回 false，不抛异常
    /// </summary>
    public class TNFileTools
    {
        public byte[] ReadFile(string path)
        {
            try
            {
                // A missing file gives null without throwing, and an unreadable one also ends as
                // null in the catch; an empty file gives an empty array, so null always means
                // missing or unreadable.
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 从 offset 起最多读 len 个字节；offset 已到文件尾时返回 null
        /// </summary>
        public byte[] ReadFile(string path, long offset, int len)
        {
            try
            {
                // FileShare.ReadWrite lets the read open a file that another handle still has open
                // for writing.
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // An offset at or past the end gives null rather than an empty array, e.g. a
                    // 100-byte file read at offset 100, which a caller reading in chunks can use
                    // as its stop signal.
                    if (offset >= fs.Length)
                    {
                        return null;
                    }
                    fs.Seek(offset, SeekOrigin.Begin);
                    // The buffer is capped at the bytes left: a 100-byte file read at offset 90
                    // with len 50 gets a 10-byte buffer; the long from Math.Min fits the array
                    // size because it is at most len.
                    byte[] buffer = new byte[Math.Min(len, fs.Length - offset)];
                    int read = fs.Read(buffer, 0, buffer.Length);
                    // Read may return fewer bytes than asked, so the array is trimmed to what
                    // arrived instead of ending in zeros.
                    if (read < buffer.Length)
                    {
                        Array.Resize(ref buffer, read);
                    }
                    return buffer;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 新建（覆盖）文件，目录不存在时先建目录
        /// </summary>
        public bool WriteFileCreate(string path, byte[] data)
        {
            return Write(path, data, FileMode.Create);
        }

        public bool WriteFileAppend(string path, byte[] data)
        {
            return Write(path, data, FileMode.Append);
        }

        private static bool Write(string path, byte[] data, FileMode mode)
        {
            try
            {
                // GetFullPath comes first because a bare file name has an empty directory part,
                // which CreateDirectory would reject; an existing directory is left as is.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                // Create truncates an existing file, Append writes after its end or makes a new
                // one; a null data array throws inside the try and gives false.
                using (FileStream fs = new FileStream(path, mode, FileAccess.Write))
                {
                    fs.Write(data, 0, data.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        public bool CopyFile(string src, string dest, bool overwrite)
        {
            try
            {
                // The destination directory is made first; with overwrite false an existing dest
                // makes File.Copy throw, which gives false.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dest)));
                File.Copy(src, dest, overwrite);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 文件不存在也算删除成功
        /// </summary>
        public bool DelFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 删除整个目录，失败时隔 waitMs 毫秒重试，最多 times 次；目录不存在返回 true
        /// </summary>
        public static bool DelDirectory(string dir, int waitMs, int times)
        {
            // Each failure waits waitMs before the next try, after the last one too; with times of
            // zero or less the loop never runs and only the final existence check decides.
            for (int i = 0; i < times; i++)
            {
                try
                {
                    if (Directory.Exists(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    Thread.Sleep(waitMs);
                }
            }
            // After all attempts failed, true is returned only if the directory has gone anyway,
            // e.g. removed between tries.
            return !Directory.Exists(dir);
        }

        /// <summary>
        /// 在 dir 及其子目录中找文件 name，deep 为当前层数，找到 maxDeep 层为止
        /// </summary>
        public static bool ExistFileInDirectory(string name, string dir, int deep, int maxDeep)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    return false;
                }
                if (File.Exists(Path.Combine(dir, name)))
                {
                    return true;
                }
                // deep counts levels below the first call: deep 0 with maxDeep 2 checks dir, its
                // subdirectories and theirs. The search is depth-first and stops at the first hit.
                if (deep < maxDeep)
                {
                    foreach (string sub in Directory.GetDirectories(dir))
                    {
                        if (ExistFileInDirectory(name, sub, deep + 1, maxDeep))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception, such as being denied the listing of this directory, is caught at
                // this level only, so a parent call's loop goes on to the next sibling.
                Console.WriteLine(ex.Message);
            }
            return false;
        }
    }
}
