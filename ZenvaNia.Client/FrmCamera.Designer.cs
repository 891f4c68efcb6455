namespace ZenvaNia.Client
{
    partial class FrmCamera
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCamera));
            this.gBox = new System.Windows.Forms.GroupBox();
            this.pic = new System.Windows.Forms.PictureBox();
            this.gBoxPlayState = new System.Windows.Forms.GroupBox();
            this.btnPlay = new System.Windows.Forms.Button();
            this.lblPlayOver = new System.Windows.Forms.Label();
            this.lblPlay = new System.Windows.Forms.Label();
            this.lblPreTime = new System.Windows.Forms.Label();
            this.gBoxPlayMoreParam = new System.Windows.Forms.GroupBox();
            this.combSpeed = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.combTimes = new System.Windows.Forms.ComboBox();
            this.gBoxFilePath = new System.Windows.Forms.GroupBox();
            this.btnSelectPath = new System.Windows.Forms.Button();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.gBoxSaveMode = new System.Windows.Forms.GroupBox();
            this.rBtnSaveAtt = new System.Windows.Forms.RadioButton();
            this.rBtnSaveFile = new System.Windows.Forms.RadioButton();
            this.rBtnSaveMemory = new System.Windows.Forms.RadioButton();
            this.gBoxPlayMode = new System.Windows.Forms.GroupBox();
            this.combPreTime = new System.Windows.Forms.ComboBox();
            this.chkPreTime = new System.Windows.Forms.CheckBox();
            this.rBtnPlayMore = new System.Windows.Forms.RadioButton();
            this.rBtnPlaySingle = new System.Windows.Forms.RadioButton();
            this.timerPreTime = new System.Windows.Forms.Timer(this.components);
            this.timerPlayMore = new System.Windows.Forms.Timer(this.components);
            this.gBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic)).BeginInit();
            this.gBoxPlayState.SuspendLayout();
            this.gBoxPlayMoreParam.SuspendLayout();
            this.gBoxFilePath.SuspendLayout();
            this.gBoxSaveMode.SuspendLayout();
            this.gBoxPlayMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // gBox
            // 
            this.gBox.Controls.Add(this.pic);
            this.gBox.Location = new System.Drawing.Point(11, 6);
            this.gBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBox.Name = "gBox";
            this.gBox.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBox.Size = new System.Drawing.Size(560, 431);
            this.gBox.TabIndex = 0;
            this.gBox.TabStop = false;
            this.gBox.Text = "预览";
            // 
            // pic
            // 
            this.pic.BackColor = System.Drawing.Color.Black;
            this.pic.Location = new System.Drawing.Point(37, 39);
            this.pic.Name = "pic";
            this.pic.Size = new System.Drawing.Size(480, 360);
            this.pic.TabIndex = 0;
            this.pic.TabStop = false;
            // 
            // gBoxPlayState
            // 
            this.gBoxPlayState.Controls.Add(this.btnPlay);
            this.gBoxPlayState.Controls.Add(this.lblPlayOver);
            this.gBoxPlayState.Controls.Add(this.lblPlay);
            this.gBoxPlayState.Controls.Add(this.lblPreTime);
            this.gBoxPlayState.Location = new System.Drawing.Point(574, 310);
            this.gBoxPlayState.Name = "gBoxPlayState";
            this.gBoxPlayState.Size = new System.Drawing.Size(176, 127);
            this.gBoxPlayState.TabIndex = 4;
            this.gBoxPlayState.TabStop = false;
            this.gBoxPlayState.Text = "拍照状态";
            // 
            // btnPlay
            // 
            this.btnPlay.Location = new System.Drawing.Point(9, 83);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(157, 37);
            this.btnPlay.TabIndex = 2;
            this.btnPlay.Text = "拍照";
            this.btnPlay.UseVisualStyleBackColor = true;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // lblPlayOver
            // 
            this.lblPlayOver.Location = new System.Drawing.Point(7, 62);
            this.lblPlayOver.Name = "lblPlayOver";
            this.lblPlayOver.Size = new System.Drawing.Size(155, 17);
            this.lblPlayOver.TabIndex = 2;
            this.lblPlayOver.Text = "拍照完成";
            this.lblPlayOver.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblPlay
            // 
            this.lblPlay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.lblPlay.Location = new System.Drawing.Point(7, 41);
            this.lblPlay.Name = "lblPlay";
            this.lblPlay.Size = new System.Drawing.Size(155, 17);
            this.lblPlay.TabIndex = 1;
            this.lblPlay.Text = "正在拍照";
            this.lblPlay.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblPreTime
            // 
            this.lblPreTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.lblPreTime.Location = new System.Drawing.Point(7, 19);
            this.lblPreTime.Name = "lblPreTime";
            this.lblPreTime.Size = new System.Drawing.Size(155, 17);
            this.lblPreTime.TabIndex = 0;
            this.lblPreTime.Text = "正在延时";
            this.lblPreTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gBoxPlayMoreParam
            // 
            this.gBoxPlayMoreParam.Controls.Add(this.combSpeed);
            this.gBoxPlayMoreParam.Controls.Add(this.label2);
            this.gBoxPlayMoreParam.Controls.Add(this.label1);
            this.gBoxPlayMoreParam.Controls.Add(this.combTimes);
            this.gBoxPlayMoreParam.Enabled = false;
            this.gBoxPlayMoreParam.Location = new System.Drawing.Point(574, 76);
            this.gBoxPlayMoreParam.Name = "gBoxPlayMoreParam";
            this.gBoxPlayMoreParam.Size = new System.Drawing.Size(176, 78);
            this.gBoxPlayMoreParam.TabIndex = 3;
            this.gBoxPlayMoreParam.TabStop = false;
            this.gBoxPlayMoreParam.Text = "连拍参数";
            // 
            // combSpeed
            // 
            this.combSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combSpeed.FormattingEnabled = true;
            this.combSpeed.Items.AddRange(new object[] {
            "一秒10张",
            "一秒9张",
            "一秒8张",
            "一秒7张",
            "一秒6张",
            "一秒5张",
            "一秒4张",
            "一秒3张",
            "一秒2张",
            "一秒1张"});
            this.combSpeed.Location = new System.Drawing.Point(71, 44);
            this.combSpeed.Name = "combSpeed";
            this.combSpeed.Size = new System.Drawing.Size(96, 25);
            this.combSpeed.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 17);
            this.label2.TabIndex = 4;
            this.label2.Text = "连拍速度";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "连拍次数";
            // 
            // combTimes
            // 
            this.combTimes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combTimes.FormattingEnabled = true;
            this.combTimes.Items.AddRange(new object[] {
            "连拍2张",
            "连拍3张",
            "连拍4张",
            "连拍5张"});
            this.combTimes.Location = new System.Drawing.Point(71, 15);
            this.combTimes.Name = "combTimes";
            this.combTimes.Size = new System.Drawing.Size(96, 25);
            this.combTimes.TabIndex = 3;
            // 
            // gBoxFilePath
            // 
            this.gBoxFilePath.Controls.Add(this.btnSelectPath);
            this.gBoxFilePath.Controls.Add(this.txtPath);
            this.gBoxFilePath.Location = new System.Drawing.Point(574, 227);
            this.gBoxFilePath.Name = "gBoxFilePath";
            this.gBoxFilePath.Size = new System.Drawing.Size(176, 81);
            this.gBoxFilePath.TabIndex = 2;
            this.gBoxFilePath.TabStop = false;
            this.gBoxFilePath.Text = "照片存放路径";
            // 
            // btnSelectPath
            // 
            this.btnSelectPath.Location = new System.Drawing.Point(81, 49);
            this.btnSelectPath.Name = "btnSelectPath";
            this.btnSelectPath.Size = new System.Drawing.Size(87, 27);
            this.btnSelectPath.TabIndex = 1;
            this.btnSelectPath.Text = "设定路径";
            this.btnSelectPath.UseVisualStyleBackColor = true;
            this.btnSelectPath.Click += new System.EventHandler(this.btnSelectPath_Click);
            // 
            // txtPath
            // 
            this.txtPath.Location = new System.Drawing.Point(9, 22);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.Size = new System.Drawing.Size(158, 23);
            this.txtPath.TabIndex = 0;
            // 
            // gBoxSaveMode
            // 
            this.gBoxSaveMode.Controls.Add(this.rBtnSaveAtt);
            this.gBoxSaveMode.Controls.Add(this.rBtnSaveFile);
            this.gBoxSaveMode.Controls.Add(this.rBtnSaveMemory);
            this.gBoxSaveMode.Location = new System.Drawing.Point(574, 156);
            this.gBoxSaveMode.Name = "gBoxSaveMode";
            this.gBoxSaveMode.Size = new System.Drawing.Size(176, 70);
            this.gBoxSaveMode.TabIndex = 1;
            this.gBoxSaveMode.TabStop = false;
            this.gBoxSaveMode.Text = "照片存放形式";
            // 
            // rBtnSaveAtt
            // 
            this.rBtnSaveAtt.AutoSize = true;
            this.rBtnSaveAtt.Checked = true;
            this.rBtnSaveAtt.Location = new System.Drawing.Point(10, 18);
            this.rBtnSaveAtt.Name = "rBtnSaveAtt";
            this.rBtnSaveAtt.Size = new System.Drawing.Size(74, 21);
            this.rBtnSaveAtt.TabIndex = 2;
            this.rBtnSaveAtt.TabStop = true;
            this.rBtnSaveAtt.Text = "存为附件";
            this.rBtnSaveAtt.UseVisualStyleBackColor = true;
            // 
            // rBtnSaveFile
            // 
            this.rBtnSaveFile.AutoSize = true;
            this.rBtnSaveFile.Location = new System.Drawing.Point(9, 42);
            this.rBtnSaveFile.Name = "rBtnSaveFile";
            this.rBtnSaveFile.Size = new System.Drawing.Size(74, 21);
            this.rBtnSaveFile.TabIndex = 1;
            this.rBtnSaveFile.Text = "存为文件";
            this.rBtnSaveFile.UseVisualStyleBackColor = true;
            // 
            // rBtnSaveMemory
            // 
            this.rBtnSaveMemory.AutoSize = true;
            this.rBtnSaveMemory.Location = new System.Drawing.Point(86, 18);
            this.rBtnSaveMemory.Name = "rBtnSaveMemory";
            this.rBtnSaveMemory.Size = new System.Drawing.Size(86, 21);
            this.rBtnSaveMemory.TabIndex = 0;
            this.rBtnSaveMemory.Text = "存入剪切板";
            this.rBtnSaveMemory.UseVisualStyleBackColor = true;
            // 
            // gBoxPlayMode
            // 
            this.gBoxPlayMode.Controls.Add(this.combPreTime);
            this.gBoxPlayMode.Controls.Add(this.chkPreTime);
            this.gBoxPlayMode.Controls.Add(this.rBtnPlayMore);
            this.gBoxPlayMode.Controls.Add(this.rBtnPlaySingle);
            this.gBoxPlayMode.Location = new System.Drawing.Point(574, 6);
            this.gBoxPlayMode.Name = "gBoxPlayMode";
            this.gBoxPlayMode.Size = new System.Drawing.Size(176, 70);
            this.gBoxPlayMode.TabIndex = 0;
            this.gBoxPlayMode.TabStop = false;
            this.gBoxPlayMode.Text = "拍照模式";
            // 
            // combPreTime
            // 
            this.combPreTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combPreTime.FormattingEnabled = true;
            this.combPreTime.Items.AddRange(new object[] {
            "1秒",
            "2秒",
            "3秒",
            "4秒",
            "5秒",
            "6秒",
            "7秒",
            "8秒",
            "9秒",
            "10秒"});
            this.combPreTime.Location = new System.Drawing.Point(103, 37);
            this.combPreTime.Name = "combPreTime";
            this.combPreTime.Size = new System.Drawing.Size(64, 25);
            this.combPreTime.TabIndex = 0;
            // 
            // chkPreTime
            // 
            this.chkPreTime.AutoSize = true;
            this.chkPreTime.Location = new System.Drawing.Point(10, 39);
            this.chkPreTime.Name = "chkPreTime";
            this.chkPreTime.Size = new System.Drawing.Size(87, 21);
            this.chkPreTime.TabIndex = 2;
            this.chkPreTime.Text = "拍照前延时";
            this.chkPreTime.UseVisualStyleBackColor = true;
            // 
            // rBtnPlayMore
            // 
            this.rBtnPlayMore.AutoSize = true;
            this.rBtnPlayMore.Location = new System.Drawing.Point(107, 13);
            this.rBtnPlayMore.Name = "rBtnPlayMore";
            this.rBtnPlayMore.Size = new System.Drawing.Size(50, 21);
            this.rBtnPlayMore.TabIndex = 1;
            this.rBtnPlayMore.Text = "连拍";
            this.rBtnPlayMore.UseVisualStyleBackColor = true;
            this.rBtnPlayMore.CheckedChanged += new System.EventHandler(this.rBtnPlayMore_CheckedChanged);
            // 
            // rBtnPlaySingle
            // 
            this.rBtnPlaySingle.AutoSize = true;
            this.rBtnPlaySingle.Checked = true;
            this.rBtnPlaySingle.Location = new System.Drawing.Point(12, 15);
            this.rBtnPlaySingle.Name = "rBtnPlaySingle";
            this.rBtnPlaySingle.Size = new System.Drawing.Size(50, 21);
            this.rBtnPlaySingle.TabIndex = 0;
            this.rBtnPlaySingle.TabStop = true;
            this.rBtnPlaySingle.Text = "拍照";
            this.rBtnPlaySingle.UseVisualStyleBackColor = true;
            // 
            // timerPreTime
            // 
            this.timerPreTime.Tick += new System.EventHandler(this.timerPreTime_Tick);
            // 
            // timerPlayMore
            // 
            this.timerPlayMore.Tick += new System.EventHandler(this.timerPlayMore_Tick);
            // 
            // FrmCamera
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(755, 443);
            this.Controls.Add(this.gBoxPlayState);
            this.Controls.Add(this.gBox);
            this.Controls.Add(this.gBoxPlayMode);
            this.Controls.Add(this.gBoxFilePath);
            this.Controls.Add(this.gBoxPlayMoreParam);
            this.Controls.Add(this.gBoxSaveMode);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "FrmCamera";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "拍照";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmCamera_FormClosing);
            this.Load += new System.EventHandler(this.FrmCamera_Load);
            this.gBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pic)).EndInit();
            this.gBoxPlayState.ResumeLayout(false);
            this.gBoxPlayMoreParam.ResumeLayout(false);
            this.gBoxPlayMoreParam.PerformLayout();
            this.gBoxFilePath.ResumeLayout(false);
            this.gBoxFilePath.PerformLayout();
            this.gBoxSaveMode.ResumeLayout(false);
            this.gBoxSaveMode.PerformLayout();
            this.gBoxPlayMode.ResumeLayout(false);
            this.gBoxPlayMode.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gBox;
        private System.Windows.Forms.GroupBox gBoxPlayMode;
        private System.Windows.Forms.RadioButton rBtnPlaySingle;
        private System.Windows.Forms.RadioButton rBtnPlayMore;
        private System.Windows.Forms.GroupBox gBoxSaveMode;
        private System.Windows.Forms.RadioButton rBtnSaveFile;
        private System.Windows.Forms.RadioButton rBtnSaveMemory;
        private System.Windows.Forms.RadioButton rBtnSaveAtt;
        private System.Windows.Forms.GroupBox gBoxFilePath;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.Button btnSelectPath;
        private System.Windows.Forms.CheckBox chkPreTime;
        private System.Windows.Forms.ComboBox combPreTime;
        private System.Windows.Forms.ComboBox combTimes;
        private System.Windows.Forms.GroupBox gBoxPlayMoreParam;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox combSpeed;
        private System.Windows.Forms.Timer timerPreTime;
        private System.Windows.Forms.Timer timerPlayMore;
        private System.Windows.Forms.Button btnPlay;
        private System.Windows.Forms.PictureBox pic;
        private System.Windows.Forms.GroupBox gBoxPlayState;
        private System.Windows.Forms.Label lblPreTime;
        private System.Windows.Forms.Label lblPlay;
        private System.Windows.Forms.Label lblPlayOver;
    }
}
