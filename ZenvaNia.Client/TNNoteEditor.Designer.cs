namespace ZenvaNia.Client
{
    partial class TNNoteEditor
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
            this.pnlEditorMain = new System.Windows.Forms.Panel();
            this.pnlEditor = new System.Windows.Forms.Panel();
            this.pnlEditorBottom = new System.Windows.Forms.Panel();
            this.htmlEditor = new ZenvaNia.HtmlEditor.HtmlEditorControl();
            this.pnlEditorToolbar = new System.Windows.Forms.Panel();
            this.btnTest = new ZenvaNia.Common.TNControl.TNButton();
            this.btnSaveAsWord = new ZenvaNia.Common.TNControl.TNButton();
            this.btnShareEmail = new ZenvaNia.Common.TNControl.TNButton();
            this.btnExitEdit = new ZenvaNia.Common.TNControl.TNButton();
            this.btnExpandCommon = new ZenvaNia.Common.TNControl.TNButton();
            this.btnEditor = new ZenvaNia.Common.TNControl.TNButton();
            this.pnlCommon = new System.Windows.Forms.Panel();
            this.tnCommentList = new ZenvaNia.Common.TNControl.TNCommentList();
            this.tnBorderCommon = new ZenvaNia.Common.TNControl.TNBorder();
            this.txtComment = new ZenvaNia.Common.TNControl.TNTextBox();
            this.pnlCommonToolBar = new System.Windows.Forms.Panel();
            this.btnCloseCommon = new ZenvaNia.Common.TNControl.TNButton();
            this.btnCommit = new ZenvaNia.Common.TNControl.TNButton();
            this.tagControls = new ZenvaNia.TagControlsList.TagControls();
            this.pnlNoteTitle = new System.Windows.Forms.Panel();
            this.tnUpDownTagControls = new ZenvaNia.Common.TNControl.TNUpDown();
            this.combCat = new TreeComboBox.TreeComboBox();
            this.txtTitle = new ZenvaNia.Common.TNControl.TNTextBox();
            this.timerAutoSave = new System.Windows.Forms.Timer(this.components);
            this.pnlMain = new System.Windows.Forms.Panel();
            this.timerReceiveSendTo = new System.Windows.Forms.Timer(this.components);
            this.cmsShareNote = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmShareNoteToGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToQZone = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToSWeibo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToTWeibo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToRenren = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShareNoteToPublic = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlEditorMain.SuspendLayout();
            this.pnlEditor.SuspendLayout();
            this.pnlEditorBottom.SuspendLayout();
            this.pnlEditorToolbar.SuspendLayout();
            this.pnlCommon.SuspendLayout();
            this.tnBorderCommon.SuspendLayout();
            this.pnlCommonToolBar.SuspendLayout();
            this.pnlNoteTitle.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.cmsShareNote.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlEditorMain
            // 
            this.pnlEditorMain.BackColor = System.Drawing.SystemColors.Control;
            this.pnlEditorMain.Controls.Add(this.pnlEditor);
            this.pnlEditorMain.Controls.Add(this.tagControls);
            this.pnlEditorMain.Controls.Add(this.pnlNoteTitle);
            this.pnlEditorMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlEditorMain.Location = new System.Drawing.Point(0, 0);
            this.pnlEditorMain.Name = "pnlEditorMain";
            this.pnlEditorMain.Size = new System.Drawing.Size(950, 650);
            this.pnlEditorMain.TabIndex = 2;
            // 
            // pnlEditor
            // 
            this.pnlEditor.Controls.Add(this.pnlEditorBottom);
            this.pnlEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlEditor.Location = new System.Drawing.Point(0, 59);
            this.pnlEditor.Name = "pnlEditor";
            this.pnlEditor.Size = new System.Drawing.Size(950, 591);
            this.pnlEditor.TabIndex = 2;
            // 
            // pnlEditorBottom
            // 
            this.pnlEditorBottom.Controls.Add(this.htmlEditor);
            this.pnlEditorBottom.Controls.Add(this.pnlEditorToolbar);
            this.pnlEditorBottom.Controls.Add(this.pnlCommon);
            this.pnlEditorBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlEditorBottom.Location = new System.Drawing.Point(0, 0);
            this.pnlEditorBottom.Name = "pnlEditorBottom";
            this.pnlEditorBottom.Size = new System.Drawing.Size(950, 591);
            this.pnlEditorBottom.TabIndex = 2;
            // 
            // htmlEditor
            // 
            this.htmlEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlEditor.ImgId = null;
            this.htmlEditor.IsImg = false;
            this.htmlEditor.IsLink = false;
            this.htmlEditor.IsTable = false;
            this.htmlEditor.LinkHref = null;
            this.htmlEditor.Location = new System.Drawing.Point(0, 30);
            this.htmlEditor.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.htmlEditor.Name = "htmlEditor";
            this.htmlEditor.Size = new System.Drawing.Size(610, 561);
            this.htmlEditor.TabIndex = 0;
            this.htmlEditor.TNEditorEvent += new System.EventHandler<ZenvaNia.HtmlEditor.TNEditorEventArgs>(this.htmlEditor_TNEditorEvent);
            // 
            // pnlEditorToolbar
            // 
            this.pnlEditorToolbar.Controls.Add(this.btnTest);
            this.pnlEditorToolbar.Controls.Add(this.btnSaveAsWord);
            this.pnlEditorToolbar.Controls.Add(this.btnShareEmail);
            this.pnlEditorToolbar.Controls.Add(this.btnExitEdit);
            this.pnlEditorToolbar.Controls.Add(this.btnExpandCommon);
            this.pnlEditorToolbar.Controls.Add(this.btnEditor);
            this.pnlEditorToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEditorToolbar.Location = new System.Drawing.Point(0, 0);
            this.pnlEditorToolbar.Name = "pnlEditorToolbar";
            this.pnlEditorToolbar.Size = new System.Drawing.Size(610, 30);
            this.pnlEditorToolbar.TabIndex = 1;
            // 
            // btnTest
            // 
            this.btnTest.CanSelected = false;
            this.btnTest.Location = new System.Drawing.Point(278, 4);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(63, 23);
            this.btnTest.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnTest.TabIndex = 6;
            this.btnTest.Text = "测试";
            this.btnTest.Visible = false;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // btnSaveAsWord
            // 
            this.btnSaveAsWord.CanSelected = false;
            this.btnSaveAsWord.Location = new System.Drawing.Point(209, 4);
            this.btnSaveAsWord.Name = "btnSaveAsWord";
            this.btnSaveAsWord.Size = new System.Drawing.Size(63, 23);
            this.btnSaveAsWord.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnSaveAsWord.TabIndex = 5;
            this.btnSaveAsWord.Click += new System.EventHandler(this.btnSaveAsWord_Click);
            // 
            // btnShareEmail
            // 
            this.btnShareEmail.CanSelected = false;
            this.btnShareEmail.Location = new System.Drawing.Point(140, 4);
            this.btnShareEmail.Name = "btnShareEmail";
            this.btnShareEmail.Size = new System.Drawing.Size(63, 23);
            this.btnShareEmail.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnShareEmail.TabIndex = 4;
            this.btnShareEmail.Click += new System.EventHandler(this.btnShareEmail_Click);
            // 
            // btnExitEdit
            // 
            this.btnExitEdit.CanSelected = false;
            this.btnExitEdit.Location = new System.Drawing.Point(71, 4);
            this.btnExitEdit.Name = "btnExitEdit";
            this.btnExitEdit.Size = new System.Drawing.Size(63, 23);
            this.btnExitEdit.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnExitEdit.TabIndex = 3;
            this.btnExitEdit.Click += new System.EventHandler(this.btnExitEdit_Click);
            // 
            // btnExpandCommon
            // 
            this.btnExpandCommon.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnExpandCommon.CanSelected = false;
            this.btnExpandCommon.Location = new System.Drawing.Point(541, 4);
            this.btnExpandCommon.Name = "btnExpandCommon";
            this.btnExpandCommon.Size = new System.Drawing.Size(63, 23);
            this.btnExpandCommon.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnExpandCommon.TabIndex = 1;
            this.btnExpandCommon.Visible = false;
            this.btnExpandCommon.Click += new System.EventHandler(this.btnExpandCommon_Click);
            // 
            // btnEditor
            // 
            this.btnEditor.CanSelected = false;
            this.btnEditor.Location = new System.Drawing.Point(3, 4);
            this.btnEditor.Name = "btnEditor";
            this.btnEditor.Size = new System.Drawing.Size(63, 23);
            this.btnEditor.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnEditor.TabIndex = 0;
            this.btnEditor.Click += new System.EventHandler(this.btnEditor_Click);
            // 
            // pnlCommon
            // 
            this.pnlCommon.BackColor = System.Drawing.SystemColors.Control;
            this.pnlCommon.Controls.Add(this.tnCommentList);
            this.pnlCommon.Controls.Add(this.tnBorderCommon);
            this.pnlCommon.Controls.Add(this.pnlCommonToolBar);
            this.pnlCommon.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlCommon.Location = new System.Drawing.Point(610, 0);
            this.pnlCommon.Name = "pnlCommon";
            this.pnlCommon.Size = new System.Drawing.Size(340, 591);
            this.pnlCommon.TabIndex = 1;
            this.pnlCommon.Visible = false;
            // 
            // tnCommentList
            // 
            this.tnCommentList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tnCommentList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tnCommentList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.tnCommentList.FormattingEnabled = true;
            this.tnCommentList.ItemHeight = 17;
            this.tnCommentList.Location = new System.Drawing.Point(0, 126);
            this.tnCommentList.MinimumSize = new System.Drawing.Size(120, 20);
            this.tnCommentList.Name = "tnCommentList";
            this.tnCommentList.Size = new System.Drawing.Size(340, 465);
            this.tnCommentList.TabIndex = 2;
            // 
            // tnBorderCommon
            // 
            this.tnBorderCommon.Controls.Add(this.txtComment);
            this.tnBorderCommon.Dock = System.Windows.Forms.DockStyle.Top;
            this.tnBorderCommon.Location = new System.Drawing.Point(0, 30);
            this.tnBorderCommon.Name = "tnBorderCommon";
            this.tnBorderCommon.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.tnBorderCommon.Size = new System.Drawing.Size(340, 96);
            this.tnBorderCommon.TabIndex = 1;
            // 
            // txtComment
            // 
            this.txtComment.BackColor = System.Drawing.Color.White;
            this.txtComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtComment.EmptyTip = "请输入评论内容";
            this.txtComment.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.txtComment.GetHalf = true;
            this.txtComment.Location = new System.Drawing.Point(0, 0);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtComment.Size = new System.Drawing.Size(340, 95);
            this.txtComment.TabIndex = 0;
            // 
            // pnlCommonToolBar
            // 
            this.pnlCommonToolBar.Controls.Add(this.btnCloseCommon);
            this.pnlCommonToolBar.Controls.Add(this.btnCommit);
            this.pnlCommonToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCommonToolBar.Location = new System.Drawing.Point(0, 0);
            this.pnlCommonToolBar.Name = "pnlCommonToolBar";
            this.pnlCommonToolBar.Size = new System.Drawing.Size(340, 30);
            this.pnlCommonToolBar.TabIndex = 0;
            // 
            // btnCloseCommon
            // 
            this.btnCloseCommon.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCloseCommon.CanSelected = false;
            this.btnCloseCommon.Location = new System.Drawing.Point(273, 4);
            this.btnCloseCommon.Name = "btnCloseCommon";
            this.btnCloseCommon.Size = new System.Drawing.Size(63, 23);
            this.btnCloseCommon.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnCloseCommon.TabIndex = 3;
            this.btnCloseCommon.Click += new System.EventHandler(this.btnCloseCommon_Click);
            // 
            // btnCommit
            // 
            this.btnCommit.CanSelected = false;
            this.btnCommit.Location = new System.Drawing.Point(5, 4);
            this.btnCommit.Name = "btnCommit";
            this.btnCommit.Size = new System.Drawing.Size(63, 23);
            this.btnCommit.State = ZenvaNia.Common.TNControl.EButtonState.Normal;
            this.btnCommit.TabIndex = 2;
            this.btnCommit.Click += new System.EventHandler(this.btnCommit_Click);
            // 
            // tagControls
            // 
            this.tagControls.BackColor = System.Drawing.SystemColors.Control;
            this.tagControls.CurrentTagControlItem = null;
            this.tagControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.tagControls.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tagControls.ITransact = null;
            this.tagControls.Location = new System.Drawing.Point(0, 33);
            this.tagControls.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tagControls.MaxNoteTagNum = 20;
            this.tagControls.Name = "tagControls";
            this.tagControls.Size = new System.Drawing.Size(950, 26);
            this.tagControls.TabIndex = 2;
            this.tagControls.UserLocalId = 0L;
            // 
            // pnlNoteTitle
            // 
            this.pnlNoteTitle.Controls.Add(this.tnUpDownTagControls);
            this.pnlNoteTitle.Controls.Add(this.combCat);
            this.pnlNoteTitle.Controls.Add(this.txtTitle);
            this.pnlNoteTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlNoteTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlNoteTitle.Name = "pnlNoteTitle";
            this.pnlNoteTitle.Size = new System.Drawing.Size(950, 33);
            this.pnlNoteTitle.TabIndex = 3;
            // 
            // tnUpDownTagControls
            // 
            this.tnUpDownTagControls.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.tnUpDownTagControls.DownTip = null;
            this.tnUpDownTagControls.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tnUpDownTagControls.Location = new System.Drawing.Point(922, 4);
            this.tnUpDownTagControls.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tnUpDownTagControls.Name = "tnUpDownTagControls";
            this.tnUpDownTagControls.Size = new System.Drawing.Size(24, 24);
            this.tnUpDownTagControls.TabIndex = 2;
            this.tnUpDownTagControls.TxtTip = "";
            this.tnUpDownTagControls.UpDown = ZenvaNia.Common.TNControl.EUpDownType.UpDown;
            this.tnUpDownTagControls.UpTip = null;
            this.tnUpDownTagControls.UpDownValueChanged += new ZenvaNia.Common.TNControl.UpDownValueChangedHandler(this.tnUpDownTagControls_UpDownValueChanged);
            // 
            // combCat
            // 
            this.combCat.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.combCat.ImageList = null;
            this.combCat.Location = new System.Drawing.Point(717, 4);
            this.combCat.MaxDropDownItems = 15;
            this.combCat.Name = "combCat";
            this.combCat.SelectedNode = null;
            this.combCat.ShowLines = true;
            this.combCat.ShowNodeToolTips = false;
            this.combCat.ShowPlusMinus = true;
            this.combCat.ShowRootLines = true;
            this.combCat.Size = new System.Drawing.Size(200, 23);
            this.combCat.TabIndex = 1;
            this.combCat.TreeViewIndent = 13;
            this.combCat.TreeViewWidth = 200;
            this.combCat.PreSelected += new TreeComboBox.PreSelectedNode(this.combCat_PreSelected);
            // 
            // txtTitle
            // 
            this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.txtTitle.BackColor = System.Drawing.Color.White;
            this.txtTitle.EmptyTip = "";
            this.txtTitle.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtTitle.GetHalf = false;
            this.txtTitle.Location = new System.Drawing.Point(3, 4);
            this.txtTitle.MaxLength = 100;
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(704, 23);
            this.txtTitle.TabIndex = 0;
            this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
            this.txtTitle.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtTitle_KeyUp);
            // 
            // timerAutoSave
            // 
            this.timerAutoSave.Interval = 1000;
            this.timerAutoSave.Tick += new System.EventHandler(this.timerAutoSave_Tick);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.SystemColors.Control;
            this.pnlMain.Controls.Add(this.pnlEditorMain);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(950, 650);
            this.pnlMain.TabIndex = 2;
            // 
            // timerReceiveSendTo
            // 
            this.timerReceiveSendTo.Interval = 1500;
            this.timerReceiveSendTo.Tick += new System.EventHandler(this.timerReceiveSendTo_Tick);
            // 
            // cmsShareNote
            // 
            this.cmsShareNote.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmShareNoteToGroup,
            this.tsmShareNoteToQZone,
            this.tsmShareNoteToSWeibo,
            this.tsmShareNoteToTWeibo,
            this.tsmShareNoteToRenren,
            this.tsmShareNoteToEmail,
            this.tsmShareNoteToPublic});
            this.cmsShareNote.Name = "cms";
            this.cmsShareNote.Size = new System.Drawing.Size(171, 158);
            this.cmsShareNote.Opening += new System.ComponentModel.CancelEventHandler(this.cmsShareNote_Opening);
            // 
            // tsmShareNoteToGroup
            // 
            this.tsmShareNoteToGroup.Name = "tsmShareNoteToGroup";
            this.tsmShareNoteToGroup.Size = new System.Drawing.Size(170, 22);
            this.tsmShareNoteToGroup.Text = "将笔记复制到群组";
            this.tsmShareNoteToGroup.Click += new System.EventHandler(this.tsmShareNoteToGroup_Click);
            // 
            // tsmShareNoteToQZone
            // 
            this.tsmShareNoteToQZone.Name = "tsmShareNoteToQZone";
            this.tsmShareNoteToQZone.Size = new System.Drawing.Size(170, 22);
            this.tsmShareNoteToQZone.Text = "分享到QQ空间";
            this.tsmShareNoteToQZone.Click += new System.EventHandler(this.tsmShareNoteToQZone_Click);
            // 
            // tsmShareNoteToSWeibo
            // 
            this.tsmShareNoteToSWeibo.Name = "tsmShareNoteToSWeibo";
            this.tsmShareNoteToSWeibo.Size = new System.Drawing.Size(170, 22);
            this.tsmShareNoteToSWeibo.Text = "分享到新浪微博";
            this.tsmShareNoteToSWeibo.Click += new System.EventHandler(this.tsmShareNoteToSWeibo_Click);
            // 
            // tsmShareNoteToTWeibo
            // 
            this.tsmShareNoteToTWeibo.Name = "tsmShareNoteToTWeibo";
            this.tsmShareNoteToTWeibo.Size = new System.Drawing.Size(170, 22);
            this.tsmShareNoteToTWeibo.Text = "分享到腾讯微博";
            this.tsmShareNoteToTWeibo.Click += new System.EventHandler(this.tsmShareNoteToTWeibo_Click);
            // 
            // tsmShareNoteToRenren
            // 
            this.tsmShareNoteToRenren.Name = "tsmShareNoteToRenren";
            this.tsmShareNoteToRenren.Size = new System.Drawing.Size(170, 22);
            this.tsmShareNoteToRenren.Text = "分享到人人网";
            this.tsmShareNoteToRenren.Click += new System.EventHandler(this.tsmShareNoteToRenren_Click);
            // 
            // tsmShareNoteToEmail
            // 
            this.tsmShareNoteToEmail.Name = "tsmShareNoteToEmail";
            this.tsmShareNoteToEmail.Size = new System.Drawing.Size(170, 22);
            this.tsmShareNoteToEmail.Text = "分享到邮件";
            this.tsmShareNoteToEmail.Click += new System.EventHandler(this.tsmShareNoteToEmail_Click);
            // 
            // tsmShareNoteToPublic
            // 
            this.tsmShareNoteToPublic.Name = "tsmShareNoteToPublic";
            this.tsmShareNoteToPublic.Size = new System.Drawing.Size(170, 22);
            this.tsmShareNoteToPublic.Text = "设置此笔记为公开";
            this.tsmShareNoteToPublic.Click += new System.EventHandler(this.tsmShareNoteToPublic_Click);
            // 
            // TNNoteEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TNNoteEditor";
            this.Size = new System.Drawing.Size(950, 650);
            this.Load += new System.EventHandler(this.FrmNoteEditor_Load);
            this.SizeChanged += new System.EventHandler(this.TNNoteEditor_SizeChanged);
            this.pnlEditorMain.ResumeLayout(false);
            this.pnlEditor.ResumeLayout(false);
            this.pnlEditorBottom.ResumeLayout(false);
            this.pnlEditorToolbar.ResumeLayout(false);
            this.pnlCommon.ResumeLayout(false);
            this.tnBorderCommon.ResumeLayout(false);
            this.tnBorderCommon.PerformLayout();
            this.pnlCommonToolBar.ResumeLayout(false);
            this.pnlNoteTitle.ResumeLayout(false);
            this.pnlNoteTitle.PerformLayout();
            this.pnlMain.ResumeLayout(false);
            this.cmsShareNote.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlEditorMain;
        private ZenvaNia.Common.TNControl.TNTextBox txtTitle;
        private System.Windows.Forms.Panel pnlEditor;
        private System.Windows.Forms.Panel pnlEditorBottom;
        private System.Windows.Forms.Panel pnlEditorToolbar;
        private ZenvaNia.HtmlEditor.HtmlEditorControl htmlEditor;
        private ZenvaNia.TagControlsList.TagControls tagControls;
        private TreeComboBox.TreeComboBox combCat;
        private System.Windows.Forms.Timer timerAutoSave;
        private System.Windows.Forms.Panel pnlNoteTitle;
        private System.Windows.Forms.Panel pnlCommon;
        private System.Windows.Forms.Panel pnlCommonToolBar;
        private ZenvaNia.Common.TNControl.TNBorder tnBorderCommon;
        private ZenvaNia.Common.TNControl.TNCommentList tnCommentList;
        private ZenvaNia.Common.TNControl.TNTextBox txtComment;
        private ZenvaNia.Common.TNControl.TNUpDown tnUpDownTagControls;
        private ZenvaNia.Common.TNControl.TNButton btnEditor;
        private ZenvaNia.Common.TNControl.TNButton btnExpandCommon;
        private ZenvaNia.Common.TNControl.TNButton btnCloseCommon;
        private ZenvaNia.Common.TNControl.TNButton btnCommit;
        private System.Windows.Forms.Timer timerReceiveSendTo;
        private ZenvaNia.Common.TNControl.TNButton btnShareEmail;
        private ZenvaNia.Common.TNControl.TNButton btnExitEdit;
        private ZenvaNia.Common.TNControl.TNButton btnSaveAsWord;
        private System.Windows.Forms.ContextMenuStrip cmsShareNote;
        private System.Windows.Forms.ToolStripMenuItem tsmShareNoteToGroup;
        private System.Windows.Forms.ToolStripMenuItem tsmShareNoteToQZone;
        private System.Windows.Forms.ToolStripMenuItem tsmShareNoteToSWeibo;
        private System.Windows.Forms.ToolStripMenuItem tsmShareNoteToTWeibo;
        private System.Windows.Forms.ToolStripMenuItem tsmShareNoteToRenren;
        private System.Windows.Forms.ToolStripMenuItem tsmShareNoteToEmail;
        private System.Windows.Forms.ToolStripMenuItem tsmShareNoteToPublic;
        private ZenvaNia.Common.TNControl.TNButton btnTest;

        

    }
}
