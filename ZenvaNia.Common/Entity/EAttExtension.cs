/*
 * Integer codes for attachment kinds and for the source of forwarded content. Each EAttExtension
 * number is also a resource name, and its range marks whether it is an image. Renumbering a member
 * therefore changes both its thumbnail lookup and how it is displayed.
 */
namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 附件类型。名称（去掉前导下划线）与大写文件名的后缀比较，按数值顺序先匹配者为准。
    /// 10000-19999 为图片（_SVG、_ICO、_TIF 除外，用缩略图显示）；其余非图片类型 >= 20000。
    /// 数值同时是内嵌缩略图资源 ZenvaNia.Client.ConfigFile.n / MinAttConfig.n 的名称。
    /// </summary>
    public enum EAttExtension
    {
        None = 0,
        _JPG = 10000,
        _JPEG = 10001,
        _PNG = 10002,
        _GIF = 10003,
        _BMP = 10004,
        _SVG = 10005,
        _ICO = 10006,
        _TIF = 10007,
        UNKONW = 20000,
        OTHER = 20001,
        _TXT = 20002,
        _DOC = 20003,
        _DOCX = 20004,
        _XLS = 20005,
        _XLSX = 20006,
        _PPT = 20007,
        _PPTX = 20008,
        _PDF = 20009,
        _ZIP = 20010,
        _RAR = 20011,
        _MP3 = 20012,
        _WAV = 20013,
        _HTML = 20014
    }

    /// <summary>
    /// 转发内容的来源，对应 TNSendtoTools 写入的键。
    /// </summary>
    public enum ESourceType
    {
        FILELIST = 0,
        HTML = 1,
        URL = 2,
        OPEN = 3
    }
}
