namespace ZenvaNia.Client
{
    partial class FrmLogin360
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.pnl = new System.Windows.Forms.Panel();
            this.lblTip = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnBanding = new System.Windows.Forms.Button();
            this.txt3 = new ZenvaNia.Common.TNControl.TNTextBox();
            this.txt2 = new ZenvaNia.Common.TNControl.TNTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.web = new System.Windows.Forms.WebBrowser();
            this.pnl.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // pnl
            // 
            this.pnl.Controls.Add(this.lblTip);
            this.pnl.Controls.Add(this.groupBox2);
            this.pnl.Controls.Add(this.groupBox1);
            this.pnl.Controls.Add(this.web);
            this.pnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl.Location = new System.Drawing.Point(0, 0);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(594, 571);
            this.pnl.TabIndex = 1;
            // 
            // lblTip
            // 
            this.lblTip.AutoSize = true;
            this.lblTip.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTip.Location = new System.Drawing.Point(25, 19);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(0, 17);
            this.lblTip.TabIndex = 7;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnBanding);
            this.groupBox2.Controls.Add(this.txt3);
            this.groupBox2.Controls.Add(this.txt2);
            this.groupBox2.Location = new System.Drawing.Point(12, 135);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(570, 131);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "已有轻笔记账户，进行绑定";
            // 
            // btnBanding
            // 
            this.btnBanding.Location = new System.Drawing.Point(477, 77);
            this.btnBanding.Name = "btnBanding";
            this.btnBanding.Size = new System.Drawing.Size(87, 27);
            this.btnBanding.TabIndex = 7;
            this.btnBanding.Text = "绑定账户";
            this.btnBanding.UseVisualStyleBackColor = true;
            this.btnBanding.Click += new System.EventHandler(this.btnBanding_Click);
            // 
            // txt3
            // 
            this.txt3.BackColor = System.Drawing.Color.White;
            this.txt3.EmptyTip = "请输入轻笔记密码";
            this.txt3.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.txt3.GetHalf = true;
            this.txt3.Location = new System.Drawing.Point(16, 79);
            this.txt3.MaxLength = 20;
            this.txt3.Name = "txt3";
            this.txt3.PasswordChar = '*';
            this.txt3.Size = new System.Drawing.Size(428, 23);
            this.txt3.TabIndex = 6;
            this.txt3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt3_KeyDown);
            // 
            // txt2
            // 
            this.txt2.BackColor = System.Drawing.Color.White;
            this.txt2.EmptyTip = "请输入轻笔记用户名或邮箱";
            this.txt2.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.txt2.GetHalf = true;
            this.txt2.Location = new System.Drawing.Point(16, 41);
            this.txt2.MaxLength = 50;
            this.txt2.Name = "txt2";
            this.txt2.Size = new System.Drawing.Size(428, 23);
            this.txt2.TabIndex = 5;
            this.txt2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt2_KeyDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnUpdate);
            this.groupBox1.Location = new System.Drawing.Point(12, 42);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(570, 87);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "没有轻笔记账户，一键使用";
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(477, 33);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(87, 27);
            this.btnUpdate.TabIndex = 4;
            this.btnUpdate.Text = "一键使用";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // web
            // 
            this.web.Location = new System.Drawing.Point(12, 272);
            this.web.MinimumSize = new System.Drawing.Size(20, 20);
            this.web.Name = "web";
            this.web.Size = new System.Drawing.Size(570, 287);
            this.web.TabIndex = 0;
            // 
            // FrmLogin360
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 571);
            this.Controls.Add(this.pnl);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "FrmLogin360";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "使用360账户登录";
            this.Load += new System.EventHandler(this.FrmLogin360_Load);
            this.pnl.ResumeLayout(false);
            this.pnl.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.WebBrowser web;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Panel pnl;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Button btnBanding;
        private ZenvaNia.Common.TNControl.TNTextBox txt3;
        private ZenvaNia.Common.TNControl.TNTextBox txt2;
        private System.Windows.Forms.Label lblTip;
    }
}
