using System.Windows.Forms;
namespace ZenvaNia.Client
{
    partial class FrmCalculateMD5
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCalculateMD5));
            this.gBoxText = new System.Windows.Forms.GroupBox();
            this.txt = new System.Windows.Forms.TextBox();
            this.btnCalculateTxt = new System.Windows.Forms.Button();
            this.gBoxFile = new System.Windows.Forms.GroupBox();
            this.btnCalculateFile = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.gBoxResult = new System.Windows.Forms.GroupBox();
            this.txtResult = new System.Windows.Forms.TextBox();
            this.btnCopy = new System.Windows.Forms.Button();
            this.gBoxText.SuspendLayout();
            this.gBoxFile.SuspendLayout();
            this.gBoxResult.SuspendLayout();
            this.SuspendLayout();
            // 
            // gBoxText
            // 
            this.gBoxText.BackColor = System.Drawing.Color.Transparent;
            this.gBoxText.Controls.Add(this.txt);
            this.gBoxText.Controls.Add(this.btnCalculateTxt);
            this.gBoxText.Location = new System.Drawing.Point(14, 8);
            this.gBoxText.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxText.Name = "gBoxText";
            this.gBoxText.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxText.Size = new System.Drawing.Size(436, 50);
            this.gBoxText.TabIndex = 0;
            this.gBoxText.TabStop = false;
            this.gBoxText.Text = "计算文本MD5值";
            // 
            // txt
            // 
            this.txt.Location = new System.Drawing.Point(7, 18);
            this.txt.Name = "txt";
            this.txt.Size = new System.Drawing.Size(330, 23);
            this.txt.TabIndex = 0;
            // 
            // btnCalculateTxt
            // 
            this.btnCalculateTxt.BackColor = System.Drawing.Color.Transparent;
            this.btnCalculateTxt.Location = new System.Drawing.Point(343, 16);
            this.btnCalculateTxt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCalculateTxt.Name = "btnCalculateTxt";
            this.btnCalculateTxt.Size = new System.Drawing.Size(87, 27);
            this.btnCalculateTxt.TabIndex = 4;
            this.btnCalculateTxt.Text = "计算";
            this.btnCalculateTxt.UseVisualStyleBackColor = false;
            this.btnCalculateTxt.Click += new System.EventHandler(this.btnCalculateTxt_Click);
            // 
            // gBoxFile
            // 
            this.gBoxFile.BackColor = System.Drawing.Color.Transparent;
            this.gBoxFile.Controls.Add(this.btnCalculateFile);
            this.gBoxFile.Location = new System.Drawing.Point(14, 62);
            this.gBoxFile.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxFile.Name = "gBoxFile";
            this.gBoxFile.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxFile.Size = new System.Drawing.Size(144, 50);
            this.gBoxFile.TabIndex = 1;
            this.gBoxFile.TabStop = false;
            this.gBoxFile.Text = "计算文件MD5值";
            // 
            // btnCalculateFile
            // 
            this.btnCalculateFile.BackColor = System.Drawing.Color.Transparent;
            this.btnCalculateFile.Location = new System.Drawing.Point(28, 17);
            this.btnCalculateFile.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCalculateFile.Name = "btnCalculateFile";
            this.btnCalculateFile.Size = new System.Drawing.Size(87, 27);
            this.btnCalculateFile.TabIndex = 5;
            this.btnCalculateFile.Text = "计算";
            this.btnCalculateFile.UseVisualStyleBackColor = false;
            this.btnCalculateFile.Click += new System.EventHandler(this.btnCalculateFile_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.Location = new System.Drawing.Point(363, 120);
            this.btnClose.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(87, 27);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // gBoxResult
            // 
            this.gBoxResult.BackColor = System.Drawing.Color.Transparent;
            this.gBoxResult.Controls.Add(this.txtResult);
            this.gBoxResult.Location = new System.Drawing.Point(164, 62);
            this.gBoxResult.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxResult.Name = "gBoxResult";
            this.gBoxResult.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gBoxResult.Size = new System.Drawing.Size(286, 50);
            this.gBoxResult.TabIndex = 2;
            this.gBoxResult.TabStop = false;
            this.gBoxResult.Text = "计算结果";
            // 
            // txtResult
            // 
            this.txtResult.Location = new System.Drawing.Point(6, 19);
            this.txtResult.Name = "txtResult";
            this.txtResult.ReadOnly = true;
            this.txtResult.Size = new System.Drawing.Size(274, 23);
            this.txtResult.TabIndex = 6;
            this.txtResult.TextChanged += new System.EventHandler(this.txtResult_TextChanged);
            // 
            // btnCopy
            // 
            this.btnCopy.BackColor = System.Drawing.Color.Transparent;
            this.btnCopy.Location = new System.Drawing.Point(270, 120);
            this.btnCopy.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(87, 27);
            this.btnCopy.TabIndex = 3;
            this.btnCopy.Text = "复制结果";
            this.btnCopy.UseVisualStyleBackColor = false;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // FrmCalculateMD5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 153);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.gBoxResult);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.gBoxFile);
            this.Controls.Add(this.gBoxText);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "FrmCalculateMD5";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MD5计算器";
            this.Load += new System.EventHandler(this.FrmCalculateMD5_Load);
            this.gBoxText.ResumeLayout(false);
            this.gBoxText.PerformLayout();
            this.gBoxFile.ResumeLayout(false);
            this.gBoxResult.ResumeLayout(false);
            this.gBoxResult.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private GroupBox gBoxText;
        private GroupBox gBoxFile;
        private Button btnClose;
        private GroupBox gBoxResult;
        private Button btnCopy;
        private Button btnCalculateTxt;
        private Button btnCalculateFile;
        private TextBox txt;
        private TextBox txtResult;
    }
}
