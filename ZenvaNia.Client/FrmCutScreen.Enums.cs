/*
 * Declares the private enums a screen-capture form uses. They track the selection state, which
 * edge or corner of the selection is being dragged, and how the finished capture is delivered.
 */
namespace ZenvaNia.Client
{
    public partial class FrmCutScreen
    {
        /// <summary>
        /// 截图状态：未选择、正在选择、选择完成、调整中
        /// </summary>
        private enum State
        {
            None,
            Select,
            Selected,
            Move
        }

        /// <summary>
        /// 选区的边角：四角、四边、整体移动
        /// </summary>
        private enum BorderCornerType
        {
            None,
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight,
            Top,
            Bottom,
            Left,
            Right,
            All
        }

        /// <summary>
        /// 截图完成方式，名称与工具条按钮的 Tag 一致
        /// </summary>
        private enum EFinishType
        {
            Attachment,
            Memory,
            File,
            MemoryAndAttachment
        }
    }
}
