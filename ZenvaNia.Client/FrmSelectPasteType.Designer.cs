namespace ZenvaNia.Client
{
    partial class FrmSelectPasteType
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
            this.lblFile = new System.Windows.Forms.Label();
            this.rbtnAtt = new System.Windows.Forms.RadioButton();
            this.rbtnText = new System.Windows.Forms.RadioButton();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFile
            // 
            this.lblFile.Location = new System.Drawing.Point(12, 10);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(280, 20);
            // 
            // rbtnAtt
            // 
            this.rbtnAtt.Location = new System.Drawing.Point(20, 36);
            this.rbtnAtt.Name = "rbtnAtt";
            this.rbtnAtt.Size = new System.Drawing.Size(260, 22);
            this.rbtnAtt.Text = "作为附件插入";
            // 
            // rbtnText
            // 
            this.rbtnText.Location = new System.Drawing.Point(20, 60);
            this.rbtnText.Name = "rbtnText";
            this.rbtnText.Size = new System.Drawing.Size(260, 22);
            this.rbtnText.Text = "作为文本插入";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(130, 95);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.Text = "确定";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(213, 95);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "取消";
            // 
            // FrmSelectPasteType
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 130);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblFile, this.rbtnAtt, this.rbtnText, this.btnOk, this.btnCancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSelectPasteType";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择粘贴方式";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.RadioButton rbtnAtt;
        private System.Windows.Forms.RadioButton rbtnText;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
