/*
 * Hands its docked tab control to ValdeRixUtils.S in the constructor, after InitializeComponent
 * has created it.
 */
using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 打开笔记页：承载 ValdeRixUtils 用来打开笔记的 TNTabControl
    /// </summary>
    public partial class PageNotes : UserControl
    {
        public PageNotes()
        {
            InitializeComponent();
            ValdeRixUtils.S.SetTabControl(tabNotes);
        }
    }
}
