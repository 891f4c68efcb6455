/*
 * Delegate signatures: one builds an attachment from a file path, MD5 and previous attachment, the
 * other from a single string.
 */
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Tools
{
    public delegate TNDataAttachment DownLoadZenvaNiaAttHandler(string strFilePath, string strMD5, TNDataAttachment attOld);
    
    public delegate TNDataAttachment ReturnAttachmentHanlder(string str);
}
