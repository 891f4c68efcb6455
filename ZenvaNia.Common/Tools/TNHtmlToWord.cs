/*
 * Converts an HTML file into a single-file web archive by running Microsoft Word through COM
 * interop. It starts Word, opens the file, switches the active window to print layout, saves in
 * the web-archive format, and quits Word in the finally block whether or not the work succeeded.
 * The paths are typed as object because the interop methods take ref object arguments, and
 * Missing.Value fills every optional parameter.
 */
using System;
using Microsoft.Office.Interop.Word;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Tools
{
    public class TNHtmlToWord
    {
        /// <summary>
        /// .net winform 用Word打开HTML格式文件，并另存为单个网页文件。
        /// </summary>
        /// <param name="htmlFile">HTML文件名字含全路径。</param>
        /// <param name="saveAsWord">转换后保存的文件名字含全路径。</param>
        /// <returns>1 表示转换完成，0 转换错误。</returns>
        public static int ConvertToWord(object htmlFile, object saveAsWord)
        {
            // Word is started before the try, so if it cannot be created the exception reaches the
            // caller instead of returning 0, and Quit is never called.
            Microsoft.Office.Interop.Word.ApplicationClass objWordApp = new Microsoft.Office.Interop.Word.ApplicationClass();
            Microsoft.Office.Interop.Word.Document objWordDoc;
            try
            {
                object objMissing = System.Reflection.Missing.Value;

                objWordDoc = objWordApp.Documents.Open(ref htmlFile, ref objMissing,
                ref objMissing,
                ref objMissing, ref objMissing,
                ref objMissing, ref objMissing,
                ref objMissing, ref objMissing,
                ref objMissing, ref objMissing,
                ref objMissing, ref objMissing,
                ref objMissing, ref objMissing);
                if (objWordDoc != null)
                {
                    // 切换到页面视图后再保存
                    objWordApp.ActiveWindow.ActivePane.View.Type = WdViewType.wdPrintView;
                    object format = WdSaveFormat.wdFormatWebArchive;
                    objWordDoc.SaveAs(ref saveAsWord, ref format, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing,
                                                ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing,
                                                 ref objMissing, ref objMissing, ref objMissing);
                }
                // Returns 1 whenever no exception occurred, including the case where Open gave
                // null and nothing was saved.
                return 1;
            }
            catch (Exception ex)
            {
                new TNUtils().WriteLog(ex, ELogType.EXCEPTION, "ConvertToWord");
                return 0;
            }
            finally
            {
                object Nothing = System.Reflection.Missing.Value;
                objWordApp.Quit(ref Nothing, ref Nothing, ref Nothing);
            }
        }
    }
}
