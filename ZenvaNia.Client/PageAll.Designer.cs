namespace ZenvaNia.Client
{
    partial class PageAll
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlToolBar = new System.Windows.Forms.Panel();
            this.btnNewNote = new ZenvaNia.Common.TNControl.TNPanel();
            this.btnDel = new ZenvaNia.Common.TNControl.TNPanel();
            this.split = new System.Windows.Forms.SplitContainer();
            this.iconPageAll = new ZenvaNia.Common.TNControl.TNListView();
            this.preViewDocument = new ZenvaNia.Client.PreViewDocument();
            this.cms = new System.Windows.Forms.ContextMenuStrip();
            this.tsmViewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmEditNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlToolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.cms.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlToolBar
            // 
            this.pnlToolBar.Controls.Add(this.btnDel);
            this.pnlToolBar.Controls.Add(this.btnNewNote);
            this.pnlToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlToolBar.Name = "pnlToolBar";
            this.pnlToolBar.Size = new System.Drawing.Size(960, 40);
            // 
            // btnNewNote
            // 
            this.btnNewNote.BackColor = System.Drawing.Color.Transparent;
            this.btnNewNote.Location = new System.Drawing.Point(8, 4);
            this.btnNewNote.Name = "btnNewNote";
            this.btnNewNote.Size = new System.Drawing.Size(106, 31);
            this.btnNewNote.TabStop = false;
            this.btnNewNote.Click += new System.EventHandler(this.btnNewNote_Click);
            // 
            // btnDel
            // 
            this.btnDel.BackColor = System.Drawing.Color.Transparent;
            this.btnDel.Location = new System.Drawing.Point(122, 4);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(31, 31);
            this.btnDel.TabStop = false;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // split
            // 
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.Name = "split";
            this.split.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.split.Panel1.Controls.Add(this.iconPageAll);
            this.split.Panel2.Controls.Add(this.preViewDocument);
            this.split.Size = new System.Drawing.Size(960, 560);
            this.split.SplitterDistance = 300;
            this.split.TabIndex = 0;
            // 
            // iconPageAll
            // 
            this.iconPageAll.BackColor = System.Drawing.Color.FromArgb(248, 252, 254);
            this.iconPageAll.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.iconPageAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.iconPageAll.FirstPageItemCount = 80;
            this.iconPageAll.FullRowSelect = true;
            this.iconPageAll.ItemCount = 40;
            this.iconPageAll.Name = "iconPageAll";
            this.iconPageAll.OwnerDraw = true;
            this.iconPageAll.PageEnable = true;
            this.iconPageAll.ShowItemToolTips = true;
            this.iconPageAll.TabIndex = 0;
            this.iconPageAll.SelectedIndexChanged += new System.EventHandler(this.iconPageAll_SelectedIndexChanged);
            this.iconPageAll.KeyDown += new System.Windows.Forms.KeyEventHandler(this.iconPageAll_KeyDown);
            this.iconPageAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.iconPageAll_MouseClick);
            this.iconPageAll.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.iconPageAll_MouseDoubleClick);
            // 
            // preViewDocument
            // 
            this.preViewDocument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.preViewDocument.Name = "preViewDocument";
            this.preViewDocument.TabIndex = 1;
            this.preViewDocument.EditNoteEvent += new System.EventHandler(this.preViewDocument_EditNoteEvent);
            // 
            // cms
            // 
            this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tsmViewNote, this.tsmEditNote, this.tsmDel, this.tsmShareNoteToGroup });
            this.cms.Name = "cms";
            this.tsmViewNote.Text = "查看笔记";
            this.tsmViewNote.Click += new System.EventHandler(this.tsmViewNote_Click);
            this.tsmEditNote.Text = "编辑笔记";
            this.tsmEditNote.Click += new System.EventHandler(this.tsmViewNote_Click);
            this.tsmDel.Text = "删除";
            this.tsmDel.Click += new System.EventHandler(this.btnDel_Click);
            this.tsmShareNoteToGroup.Text = "复制到群组";
            this.tsmShareNoteToGroup.Click += new System.EventHandler(this.tsmShareNoteToGroup_Click);
            // 
            // PageAll
            // 
            this.Controls.Add(this.split);
            this.Controls.Add(this.pnlToolBar);
            this.Name = "PageAll";
            this.Size = new System.Drawing.Size(960, 600);
            this.Load += new System.EventHandler(this.PageAll_Load);
            this.pnlToolBar.ResumeLayout(false);
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            this.cms.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlToolBar;
        private ZenvaNia.Common.TNControl.TNPanel btnNewNote;
        private ZenvaNia.Common.TNControl.TNPanel btnDel;
        private System.Windows.Forms.SplitContainer split;
        private ZenvaNia.Common.TNControl.TNListView iconPageAll;
        private ZenvaNia.Client.PreViewDocument preViewDocument;
        private System.Windows.Forms.ContextMenuStrip cms;
        private System.Windows.Forms.ToolStripMenuItem tsmViewNote;
        private System.Windows.Forms.ToolStripMenuItem tsmEditNote;
        private System.Windows.Forms.ToolStripMenuItem tsmDel;
        private System.Windows.Forms.ToolStripMenuItem tsmShareNoteToGroup;
    }
}
