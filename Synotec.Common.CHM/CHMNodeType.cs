/*
 * Lists the four node kinds that the summary above sorts by destination.
 */
namespace Synotec.Common.CHM
{
    /// <summary>
    /// 节点类型：笔记页面进入目录和索引，图片和文件只列入工程文件，附件不进入工程文件
    /// </summary>
    public enum CHMNodeType
    {
        Note,
        Image,
        File,
        Att
    }
}
