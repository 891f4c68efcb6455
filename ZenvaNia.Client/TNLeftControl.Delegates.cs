using System.Collections.Generic;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 把笔记列表的若干项拖到左侧文件夹上（TNLeftControl.DragNoteListToCategoryEvent）
    /// </summary>
    public delegate void DragNoteListToCategoryHanlder(TNDataCategory catNew, List<ListViewItem> itemList);

    /// <summary>
    /// 在界面线程中重建左侧的文件夹、标签与回收站列表
    /// </summary>
    public delegate void RefreshLeftListHandler();
}
