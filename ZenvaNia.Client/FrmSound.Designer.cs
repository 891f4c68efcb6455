namespace ZenvaNia.Client
{
    partial class FrmSound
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSound));
            this.gBoxWAV = new System.Windows.Forms.GroupBox();
            this.lvWav = new System.Windows.Forms.ListView();
            this.gBoxMp3 = new System.Windows.Forms.GroupBox();
            this.lvMp3 = new System.Windows.Forms.ListView();
            this.gBoxWave = new System.Windows.Forms.GroupBox();
            this.lblTip = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.btnWaveResume = new System.Windows.Forms.Button();
            this.btnWaveStart = new System.Windows.Forms.Button();
            this.gBoxPlay = new System.Windows.Forms.GroupBox();
            this.pnlMp3 = new System.Windows.Forms.Panel();
            this.txtFileNameMp3 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.axPlayer = new AxWMPLib.AxWindowsMediaPlayer();
            this.timerSound = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmPlay = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDleAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmAddAtt = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmConvert = new System.Windows.Forms.ToolStripMenuItem();
            this.btnMp3Resume = new System.Windows.Forms.Button();
            this.btnMp3Play = new System.Windows.Forms.Button();
            this.btnMp3Stop = new System.Windows.Forms.Button();
            this.gBoxWAV.SuspendLayout();
            this.gBoxMp3.SuspendLayout();
            this.gBoxWave.SuspendLayout();
            this.gBoxPlay.SuspendLayout();
            this.pnlMp3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axPlayer)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // gBoxWAV
            // 
            this.gBoxWAV.BackColor = System.Drawing.Color.Transparent;
            this.gBoxWAV.Controls.Add(this.lvWav);
            this.gBoxWAV.Location = new System.Drawing.Point(10, 135);
            this.gBoxWAV.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxWAV.Name = "gBoxWAV";
            this.gBoxWAV.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxWAV.Size = new System.Drawing.Size(399, 339);
            this.gBoxWAV.TabIndex = 0;
            this.gBoxWAV.TabStop = false;
            this.gBoxWAV.Text = "WAV格式";
            // 
            // lvWav
            // 
            this.lvWav.Location = new System.Drawing.Point(8, 19);
            this.lvWav.MultiSelect = false;
            this.lvWav.Name = "lvWav";
            this.lvWav.Size = new System.Drawing.Size(385, 313);
            this.lvWav.TabIndex = 0;
            this.lvWav.UseCompatibleStateImageBehavior = false;
            this.lvWav.View = System.Windows.Forms.View.List;
            this.lvWav.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvWav_MouseClick);
            this.lvWav.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvWav_MouseDoubleClick);
            // 
            // gBoxMp3
            // 
            this.gBoxMp3.BackColor = System.Drawing.Color.Transparent;
            this.gBoxMp3.Controls.Add(this.lvMp3);
            this.gBoxMp3.Location = new System.Drawing.Point(415, 135);
            this.gBoxMp3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxMp3.Name = "gBoxMp3";
            this.gBoxMp3.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxMp3.Size = new System.Drawing.Size(399, 339);
            this.gBoxMp3.TabIndex = 1;
            this.gBoxMp3.TabStop = false;
            this.gBoxMp3.Text = "MP3格式";
            // 
            // lvMp3
            // 
            this.lvMp3.Location = new System.Drawing.Point(8, 19);
            this.lvMp3.MultiSelect = false;
            this.lvMp3.Name = "lvMp3";
            this.lvMp3.Size = new System.Drawing.Size(383, 313);
            this.lvMp3.TabIndex = 1;
            this.lvMp3.UseCompatibleStateImageBehavior = false;
            this.lvMp3.View = System.Windows.Forms.View.List;
            this.lvMp3.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvMp3_MouseClick);
            this.lvMp3.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvMp3_MouseDoubleClick);
            // 
            // gBoxWave
            // 
            this.gBoxWave.BackColor = System.Drawing.Color.Transparent;
            this.gBoxWave.Controls.Add(this.lblTip);
            this.gBoxWave.Controls.Add(this.txtName);
            this.gBoxWave.Controls.Add(this.lblName);
            this.gBoxWave.Controls.Add(this.btnWaveResume);
            this.gBoxWave.Controls.Add(this.btnWaveStart);
            this.gBoxWave.Location = new System.Drawing.Point(11, 6);
            this.gBoxWave.Name = "gBoxWave";
            this.gBoxWave.Size = new System.Drawing.Size(398, 125);
            this.gBoxWave.TabIndex = 2;
            this.gBoxWave.TabStop = false;
            this.gBoxWave.Text = "录音";
            // 
            // lblTip
            // 
            this.lblTip.BackColor = System.Drawing.Color.Transparent;
            this.lblTip.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.lblTip.Location = new System.Drawing.Point(73, 54);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(253, 21);
            this.lblTip.TabIndex = 5;
            this.lblTip.Text = "录音准备就绪";
            this.lblTip.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(56, 17);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(324, 23);
            this.txtName.TabIndex = 3;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Location = new System.Drawing.Point(8, 20);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(44, 17);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "文件名";
            // 
            // btnWaveResume
            // 
            this.btnWaveResume.Location = new System.Drawing.Point(237, 90);
            this.btnWaveResume.Name = "btnWaveResume";
            this.btnWaveResume.Size = new System.Drawing.Size(87, 27);
            this.btnWaveResume.TabIndex = 1;
            this.btnWaveResume.Text = "暂停";
            this.btnWaveResume.UseVisualStyleBackColor = true;
            this.btnWaveResume.Click += new System.EventHandler(this.btnWaveResume_Click);
            // 
            // btnWaveStart
            // 
            this.btnWaveStart.Location = new System.Drawing.Point(71, 90);
            this.btnWaveStart.Name = "btnWaveStart";
            this.btnWaveStart.Size = new System.Drawing.Size(87, 27);
            this.btnWaveStart.TabIndex = 0;
            this.btnWaveStart.Text = "开始";
            this.btnWaveStart.UseVisualStyleBackColor = true;
            this.btnWaveStart.Click += new System.EventHandler(this.btnWaveStart_Click);
            // 
            // gBoxPlay
            // 
            this.gBoxPlay.BackColor = System.Drawing.Color.Transparent;
            this.gBoxPlay.Controls.Add(this.pnlMp3);
            this.gBoxPlay.Controls.Add(this.txtFileNameMp3);
            this.gBoxPlay.Controls.Add(this.label1);
            this.gBoxPlay.Controls.Add(this.axPlayer);
            this.gBoxPlay.Location = new System.Drawing.Point(415, 6);
            this.gBoxPlay.Name = "gBoxPlay";
            this.gBoxPlay.Size = new System.Drawing.Size(399, 125);
            this.gBoxPlay.TabIndex = 3;
            this.gBoxPlay.TabStop = false;
            this.gBoxPlay.Text = "播放";
            // 
            // pnlMp3
            // 
            this.pnlMp3.Controls.Add(this.btnMp3Stop);
            this.pnlMp3.Controls.Add(this.btnMp3Resume);
            this.pnlMp3.Controls.Add(this.btnMp3Play);
            this.pnlMp3.Location = new System.Drawing.Point(13, 67);
            this.pnlMp3.Name = "pnlMp3";
            this.pnlMp3.Size = new System.Drawing.Size(369, 55);
            this.pnlMp3.TabIndex = 8;
            // 
            // txtFileNameMp3
            // 
            this.txtFileNameMp3.Location = new System.Drawing.Point(58, 17);
            this.txtFileNameMp3.Name = "txtFileNameMp3";
            this.txtFileNameMp3.ReadOnly = true;
            this.txtFileNameMp3.Size = new System.Drawing.Size(324, 23);
            this.txtFileNameMp3.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(10, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 17);
            this.label1.TabIndex = 6;
            this.label1.Text = "文件名";
            // 
            // axPlayer
            // 
            this.axPlayer.Enabled = true;
            this.axPlayer.Location = new System.Drawing.Point(13, 54);
            this.axPlayer.Name = "axPlayer";
            this.axPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axPlayer.OcxState")));
            this.axPlayer.Size = new System.Drawing.Size(369, 45);
            this.axPlayer.TabIndex = 0;
            this.axPlayer.Visible = false;
            // 
            // timerSound
            // 
            this.timerSound.Interval = 1000;
            this.timerSound.Tick += new System.EventHandler(this.timerSound_Tick);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmPlay,
            this.tsmDel,
            this.tsmDleAll,
            this.tsmAddAtt,
            this.tsmConvert});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(137, 114);
            // 
            // tsmPlay
            // 
            this.tsmPlay.Name = "tsmPlay";
            this.tsmPlay.Size = new System.Drawing.Size(136, 22);
            this.tsmPlay.Text = "播放";
            this.tsmPlay.Click += new System.EventHandler(this.tsmPlay_Click);
            // 
            // tsmDel
            // 
            this.tsmDel.Name = "tsmDel";
            this.tsmDel.Size = new System.Drawing.Size(152, 22);
            this.tsmDel.Text = "删除";
            this.tsmDel.Click += new System.EventHandler(this.tsmDel_Click);
            // 
            // tsmDleAll
            // 
            this.tsmDleAll.Name = "tsmDleAll";
            this.tsmDleAll.Size = new System.Drawing.Size(152, 22);
            this.tsmDleAll.Text = "全部删除";
            this.tsmDleAll.Click += new System.EventHandler(this.tsmDleAll_Click);
            // 
            // tsmAddAtt
            // 
            this.tsmAddAtt.Name = "tsmAddAtt";
            this.tsmAddAtt.Size = new System.Drawing.Size(152, 22);
            this.tsmAddAtt.Text = "存为附件";
            this.tsmAddAtt.Click += new System.EventHandler(this.tsmAddAtt_Click);
            // 
            // tsmConvert
            // 
            this.tsmConvert.Name = "tsmConvert";
            this.tsmConvert.Size = new System.Drawing.Size(136, 22);
            this.tsmConvert.Text = "转为Mp3格式";
            this.tsmConvert.Click += new System.EventHandler(this.tsmConvert_Click);
            // 
            // btnMp3Resume
            // 
            this.btnMp3Resume.Location = new System.Drawing.Point(164, 23);
            this.btnMp3Resume.Name = "btnMp3Resume";
            this.btnMp3Resume.Size = new System.Drawing.Size(87, 27);
            this.btnMp3Resume.TabIndex = 7;
            this.btnMp3Resume.Text = "暂停";
            this.btnMp3Resume.UseVisualStyleBackColor = true;
            this.btnMp3Resume.Click += new System.EventHandler(this.btnMp3Resume_Click);
            // 
            // btnMp3Play
            // 
            this.btnMp3Play.Location = new System.Drawing.Point(45, 23);
            this.btnMp3Play.Name = "btnMp3Play";
            this.btnMp3Play.Size = new System.Drawing.Size(87, 27);
            this.btnMp3Play.TabIndex = 6;
            this.btnMp3Play.Text = "播放";
            this.btnMp3Play.UseVisualStyleBackColor = true;
            this.btnMp3Play.Click += new System.EventHandler(this.btnMp3Play_Click);
            // 
            // btnMp3Stop
            // 
            this.btnMp3Stop.Location = new System.Drawing.Point(282, 23);
            this.btnMp3Stop.Name = "btnMp3Stop";
            this.btnMp3Stop.Size = new System.Drawing.Size(87, 27);
            this.btnMp3Stop.TabIndex = 8;
            this.btnMp3Stop.Text = "停止";
            this.btnMp3Stop.UseVisualStyleBackColor = true;
            this.btnMp3Stop.Click += new System.EventHandler(this.btnMp3Stop_Click);
            // 
            // FrmSound
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(823, 487);
            this.Controls.Add(this.gBoxPlay);
            this.Controls.Add(this.gBoxWave);
            this.Controls.Add(this.gBoxMp3);
            this.Controls.Add(this.gBoxWAV);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "FrmSound";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "录音";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmSound_FormClosing);
            this.Load += new System.EventHandler(this.FrmSound_Load);
            this.gBoxWAV.ResumeLayout(false);
            this.gBoxMp3.ResumeLayout(false);
            this.gBoxWave.ResumeLayout(false);
            this.gBoxWave.PerformLayout();
            this.gBoxPlay.ResumeLayout(false);
            this.gBoxPlay.PerformLayout();
            this.pnlMp3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axPlayer)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gBoxWAV;
        private System.Windows.Forms.GroupBox gBoxMp3;
        private System.Windows.Forms.GroupBox gBoxWave;
        private System.Windows.Forms.GroupBox gBoxPlay;
        private System.Windows.Forms.Button btnWaveStart;
        private System.Windows.Forms.Button btnWaveResume;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.Timer timerSound;
        private System.Windows.Forms.ListView lvWav;
        private System.Windows.Forms.ListView lvMp3;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem tsmPlay;
        private System.Windows.Forms.ToolStripMenuItem tsmDel;
        private System.Windows.Forms.ToolStripMenuItem tsmDleAll;
        private System.Windows.Forms.ToolStripMenuItem tsmAddAtt;
        private System.Windows.Forms.ToolStripMenuItem tsmConvert;
        private AxWMPLib.AxWindowsMediaPlayer axPlayer;
        private System.Windows.Forms.TextBox txtFileNameMp3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlMp3;
        private System.Windows.Forms.Button btnMp3Resume;
        private System.Windows.Forms.Button btnMp3Play;
        private System.Windows.Forms.Button btnMp3Stop;
    }
}
