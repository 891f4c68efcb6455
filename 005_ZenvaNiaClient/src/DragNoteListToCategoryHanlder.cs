using System.Collections.Generic;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 把笔记列表的若干项拖到左侧文件夹上（TNLeftControl.DragNoteListToCategoryEvent）
    /// </summary>
    public delegate void DragNoteListToCategoryHanlder(TNDataCategory catNew, List<ListViewItem> itemList);
}
