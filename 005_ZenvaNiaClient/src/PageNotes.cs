using System.Windows.Forms;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 打开笔记页：承载 ValdeRixUtils 用来打开笔记的 TNTabControl
    /// </summary>
    public class PageNotes : UserControl
    {
        private TNTabControl tabNotes;

        public PageNotes()
        {
            InitializeComponent();
            ValdeRixUtils.S.SetTabControl(tabNotes);
        }

        private void InitializeComponent()
        {
            this.tabNotes = new TNTabControl();
            this.SuspendLayout();
            this.tabNotes.Dock = DockStyle.Fill;
            this.tabNotes.Name = "tabNotes";
            this.Controls.Add(this.tabNotes);
            this.Name = "PageNotes";
            this.ResumeLayout(false);
        }
    }
}
