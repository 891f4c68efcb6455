/*
 * Wraps SharpZipLib's FastZip to pack a whole directory tree into one zip file and to unpack a zip
 * into a directory.
 */
using ICSharpCode.SharpZipLib.Zip;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// 目录打包与解压（SharpZipLib）
    /// </summary>
    public class ZipDirectory
    {
        /// <summary>
        /// 把目录下的所有文件（含子目录）打包到文件，已有文件被覆盖
        /// </summary>
        public void ZipPathToFile(string strPath, string strZipFile)
        {
            // true recurses into subfolders; the null file filter includes every file.
            new FastZip().CreateZip(strZipFile, strPath, true, null);
        }

        /// <summary>
        /// 把压缩文件解压到目录
        /// </summary>
        public void UnZipFileToPath(string strPath, string strZipFile)
        {
            new FastZip().ExtractZip(strZipFile, strPath, null);
        }
    }
}
