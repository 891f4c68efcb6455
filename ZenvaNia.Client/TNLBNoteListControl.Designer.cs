namespace ZenvaNia.Client
{
	partial class TNLBNoteListControl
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


		#region 组件设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.pnlPageInfo = new System.Windows.Forms.Panel();
            this.lblPageNums = new System.Windows.Forms.Label();
            this.txtPageIndex = new System.Windows.Forms.TextBox();
            this.lLblLast = new System.Windows.Forms.LinkLabel();
            this.lLblUp = new System.Windows.Forms.LinkLabel();
            this.lLblFirst = new System.Windows.Forms.LinkLabel();
            this.lLblDown = new System.Windows.Forms.LinkLabel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.tnListBox = new ZenvaNia.Common.TNControl.TNListBox();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.combRank = new System.Windows.Forms.ComboBox();
            this.cmsNoteFalse = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmRestore = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmClearRecycle = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmNoteProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmTrueNewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmMoveTo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmTrueNoteProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsNoteTrue = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmAddTag = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsNewNote = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmNewNote = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlPageInfo.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.cmsNoteFalse.SuspendLayout();
            this.cmsNoteTrue.SuspendLayout();
            this.cmsNewNote.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPageInfo
            // 
            this.pnlPageInfo.Controls.Add(this.lblPageNums);
            this.pnlPageInfo.Controls.Add(this.txtPageIndex);
            this.pnlPageInfo.Controls.Add(this.lLblLast);
            this.pnlPageInfo.Controls.Add(this.lLblUp);
            this.pnlPageInfo.Controls.Add(this.lLblFirst);
            this.pnlPageInfo.Controls.Add(this.lLblDown);
            this.pnlPageInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPageInfo.Location = new System.Drawing.Point(0, 465);
            this.pnlPageInfo.Name = "pnlPageInfo";
            this.pnlPageInfo.Size = new System.Drawing.Size(246, 26);
            this.pnlPageInfo.TabIndex = 2;
            this.pnlPageInfo.Visible = false;
            // 
            // lblPageNums
            // 
            this.lblPageNums.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPageNums.AutoSize = true;
            this.lblPageNums.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblPageNums.Location = new System.Drawing.Point(123, 5);
            this.lblPageNums.Name = "lblPageNums";
            this.lblPageNums.Size = new System.Drawing.Size(39, 17);
            this.lblPageNums.TabIndex = 5;
            this.lblPageNums.Text = "共0页";
            // 
            // txtPageIndex
            // 
            this.txtPageIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPageIndex.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPageIndex.Location = new System.Drawing.Point(85, 2);
            this.txtPageIndex.Name = "txtPageIndex";
            this.txtPageIndex.Size = new System.Drawing.Size(35, 23);
            this.txtPageIndex.TabIndex = 3;
            this.txtPageIndex.Text = "1";
            this.txtPageIndex.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPageIndex_KeyPress);
            // 
            // lLblLast
            // 
            this.lLblLast.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lLblLast.AutoSize = true;
            this.lLblLast.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lLblLast.Location = new System.Drawing.Point(210, 5);
            this.lLblLast.Name = "lLblLast";
            this.lLblLast.Size = new System.Drawing.Size(32, 17);
            this.lLblLast.TabIndex = 5;
            this.lLblLast.TabStop = true;
            this.lLblLast.Text = "末页";
            this.lLblLast.Click += new System.EventHandler(this.lLblLast_Click);
            
            
            // 
            // lLblUp
            // 
            this.lLblUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lLblUp.AutoSize = true;
            this.lLblUp.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lLblUp.Location = new System.Drawing.Point(40, 5);
            this.lLblUp.Name = "lLblUp";
            this.lLblUp.Size = new System.Drawing.Size(44, 17);
            this.lLblUp.TabIndex = 2;
            this.lLblUp.TabStop = true;
            this.lLblUp.Text = "上一页";
            this.lLblUp.Click += new System.EventHandler(this.lLblUp_Click);
            // 
            // lLblFirst
            // 
            this.lLblFirst.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lLblFirst.AutoSize = true;
            this.lLblFirst.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lLblFirst.Location = new System.Drawing.Point(8, 5);
            this.lLblFirst.Name = "lLblFirst";
            this.lLblFirst.Size = new System.Drawing.Size(32, 17);
            this.lLblFirst.TabIndex = 1;
            this.lLblFirst.TabStop = true;
            this.lLblFirst.Text = "首页";
            this.lLblFirst.Click += new System.EventHandler(this.lLblFirst_Click);
            // 
            // lLblDown
            // 
            this.lLblDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lLblDown.AutoSize = true;
            this.lLblDown.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lLblDown.Location = new System.Drawing.Point(168, 5);
            this.lLblDown.Name = "lLblDown";
            this.lLblDown.Size = new System.Drawing.Size(44, 17);
            this.lLblDown.TabIndex = 4;
            this.lLblDown.TabStop = true;
            this.lLblDown.Text = "下一页";
            this.lLblDown.Click += new System.EventHandler(this.lLblDown_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.tnListBox);
            this.pnlMain.Controls.Add(this.pnlTop);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(246, 491);
            this.pnlMain.TabIndex = 6;
            // 
            // tnListBox
            // 
            this.tnListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tnListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.tnListBox.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tnListBox.FormattingEnabled = true;
            this.tnListBox.ItemHeight = 74;
            this.tnListBox.Location = new System.Drawing.Point(0, 34);
            this.tnListBox.Name = "tnListBox";
            this.tnListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.tnListBox.Size = new System.Drawing.Size(246, 457);
            this.tnListBox.TabIndex = 0;
            this.tnListBox.SelectedIndexChanged += new System.EventHandler(this.tnListBox_SelectedIndexChanged);
            this.tnListBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tnListBox_KeyUp);
            this.tnListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tnListBox_MouseDown);
            this.tnListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tnListBox_MouseMove);
            this.tnListBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tnListBox_MouseUp);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.combRank);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(246, 34);
            this.pnlTop.TabIndex = 2;
            // 
            // combRank
            // 
            this.combRank.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.combRank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combRank.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.combRank.FormattingEnabled = true;
            this.combRank.Items.AddRange(new object[] {
            "标题 ↑ ",
            "标题 ↓",
            "创建时间 ↑",
            "创建时间 ↓",
            "最近更新时间 ↑",
            "最近更新时间 ↓",
            "最近访问时间 ↑",
            "最近访问时间 ↓"});
            this.combRank.Location = new System.Drawing.Point(0, 5);
            this.combRank.Name = "combRank";
            this.combRank.Size = new System.Drawing.Size(246, 25);
            this.combRank.TabIndex = 1;
            // 
            // cmsNoteFalse
            // 
            this.cmsNoteFalse.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmRestore,
            this.tsmRemove,
            this.toolStripSeparator3,
            this.tsmClearRecycle,
            this.toolStripSeparator4,
            this.tsmNoteProperty});
            this.cmsNoteFalse.Name = "cmsNoteFalse";
            this.cmsNoteFalse.Size = new System.Drawing.Size(137, 104);
            // 
            // tsmRestore
            // 
            this.tsmRestore.Name = "tsmRestore";
            this.tsmRestore.Size = new System.Drawing.Size(136, 22);
            this.tsmRestore.Text = "还原笔记";
            this.tsmRestore.Click += new System.EventHandler(this.tsmRestore_Click);
            
            // 
            // tsmRemove
            // 
            this.tsmRemove.Name = "tsmRemove";
            this.tsmRemove.Size = new System.Drawing.Size(136, 22);
            this.tsmRemove.Text = "彻底删除";
            this.tsmRemove.Click += new System.EventHandler(this.tsmRemove_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(133, 6);
            // 
            // tsmClearRecycle
            // 
            this.tsmClearRecycle.Name = "tsmClearRecycle";
            this.tsmClearRecycle.Size = new System.Drawing.Size(136, 22);
            this.tsmClearRecycle.Text = "清空回收站";
            this.tsmClearRecycle.Click += new System.EventHandler(this.tsmClearRecycle_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(133, 6);
            // 
            // tsmNoteProperty
            // 
            this.tsmNoteProperty.Name = "tsmNoteProperty";
            this.tsmNoteProperty.Size = new System.Drawing.Size(136, 22);
            this.tsmNoteProperty.Text = "笔记属性";
            this.tsmNoteProperty.Click += new System.EventHandler(this.tsmNoteProperty_Click);
            // 
            // tsmOpen
            // 
            this.tsmOpen.Name = "tsmOpen";
            this.tsmOpen.Size = new System.Drawing.Size(136, 22);
            this.tsmOpen.Text = "新窗口打开";
            this.tsmOpen.Click += new System.EventHandler(this.tsmOpen_Click);
            // 
            // tsmTrueNewNote
            // 
            this.tsmTrueNewNote.Name = "tsmTrueNewNote";
            this.tsmTrueNewNote.Size = new System.Drawing.Size(136, 22);
            this.tsmTrueNewNote.Text = "新建笔记";
            this.tsmTrueNewNote.Click += new System.EventHandler(this.tsmNewNote_Click);
            // 
            // tsmMoveTo
            // 
            this.tsmMoveTo.Name = "tsmMoveTo";
            this.tsmMoveTo.Size = new System.Drawing.Size(136, 22);
            this.tsmMoveTo.Text = "移动到";
            this.tsmMoveTo.DropDownOpening += new System.EventHandler(this.tsmMoveTo_DropDownOpening);
            this.tsmMoveTo.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsmMoveTo_DropDownItemClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(133, 6);
            // 
            // tsmDelete
            // 
            this.tsmDelete.Name = "tsmDelete";
            this.tsmDelete.Size = new System.Drawing.Size(136, 22);
            this.tsmDelete.Text = "删除笔记";
            this.tsmDelete.Click += new System.EventHandler(this.tsmDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(133, 6);
            // 
            // tsmTrueNoteProperty
            // 
            this.tsmTrueNoteProperty.Name = "tsmTrueNoteProperty";
            this.tsmTrueNoteProperty.Size = new System.Drawing.Size(136, 22);
            this.tsmTrueNoteProperty.Text = "笔记属性";
            this.tsmTrueNoteProperty.Click += new System.EventHandler(this.tsmNoteProperty_Click);
            // 
            // cmsNoteTrue
            // 
            this.cmsNoteTrue.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmOpen,
            this.tsmTrueNewNote,
            this.tsmMoveTo,
            this.tsmAddTag,
            this.toolStripSeparator2,
            this.tsmDelete,
            this.toolStripSeparator1,
            this.tsmTrueNoteProperty});
            this.cmsNoteTrue.Name = "cmsNoteTrue";
            this.cmsNoteTrue.Size = new System.Drawing.Size(137, 148);
            // 
            // tsmAddTag
            // 
            this.tsmAddTag.Name = "tsmAddTag";
            this.tsmAddTag.Size = new System.Drawing.Size(136, 22);
            this.tsmAddTag.Text = "添加标签";
            this.tsmAddTag.DropDownOpening += new System.EventHandler(this.tsmAddTag_DropDownOpening);
            this.tsmAddTag.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsmAddTag_DropDownItemClicked);
            // 
            // cmsNewNote
            // 
            this.cmsNewNote.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNewNote});
            this.cmsNewNote.Name = "cmsNewNote";
            this.cmsNewNote.Size = new System.Drawing.Size(125, 26);
            // 
            // tsmNewNote
            // 
            this.tsmNewNote.Name = "tsmNewNote";
            this.tsmNewNote.Size = new System.Drawing.Size(124, 22);
            this.tsmNewNote.Text = "新建笔记";
            this.tsmNewNote.Click += new System.EventHandler(this.tsmNewNote_Click);
            // 
            // TNLBNoteListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlPageInfo);
            this.Controls.Add(this.pnlMain);
            this.Name = "TNLBNoteListControl";
            this.Size = new System.Drawing.Size(246, 491);
            this.pnlPageInfo.ResumeLayout(false);
            this.pnlPageInfo.PerformLayout();
            this.pnlMain.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.cmsNoteFalse.ResumeLayout(false);
            this.cmsNoteTrue.ResumeLayout(false);
            this.cmsNewNote.ResumeLayout(false);
            this.ResumeLayout(false);

		}

        #endregion

        private System.Windows.Forms.Panel pnlPageInfo;
		private System.Windows.Forms.Label lblPageNums;
		private System.Windows.Forms.TextBox txtPageIndex;
		
		private System.Windows.Forms.LinkLabel lLblLast;
		private System.Windows.Forms.LinkLabel lLblUp;
		private System.Windows.Forms.LinkLabel lLblFirst;
		private System.Windows.Forms.LinkLabel lLblDown;
		private System.Windows.Forms.Panel pnlMain;
		private ZenvaNia.Common.TNControl.TNListBox tnListBox;
		private System.Windows.Forms.ContextMenuStrip cmsNoteFalse;
		private System.Windows.Forms.ToolStripMenuItem tsmRestore;
		private System.Windows.Forms.ToolStripMenuItem tsmRemove;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem tsmClearRecycle;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem tsmNoteProperty;
		private System.Windows.Forms.ToolStripMenuItem tsmOpen;
		private System.Windows.Forms.ToolStripMenuItem tsmTrueNewNote;
		private System.Windows.Forms.ToolStripMenuItem tsmMoveTo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem tsmDelete;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem tsmTrueNoteProperty;
		private System.Windows.Forms.ContextMenuStrip cmsNoteTrue;
		private System.Windows.Forms.ToolStripMenuItem tsmAddTag;
		private System.Windows.Forms.ContextMenuStrip cmsNewNote;
		private System.Windows.Forms.ToolStripMenuItem tsmNewNote;
		private System.Windows.Forms.ComboBox combRank;
		private System.Windows.Forms.Panel pnlTop;
	}

}
