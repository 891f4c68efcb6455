namespace ZenvaNia.Client
{
    partial class FrmUpdateCategoryAndTag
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmUpdateCategoryAndTag));
            this.LblOldName = new System.Windows.Forms.Label();
            this.txtOldName = new System.Windows.Forms.TextBox();
            this.txtNewName = new ZenvaNia.Common.TNControl.TNTextBox();
            this.LblNewName = new System.Windows.Forms.Label();
            this.pnlForm = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.pnlForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblOldName
            // 
            this.LblOldName.AutoSize = true;
            this.LblOldName.BackColor = System.Drawing.Color.Transparent;
            this.LblOldName.Location = new System.Drawing.Point(22, 26);
            this.LblOldName.Name = "LblOldName";
            this.LblOldName.Size = new System.Drawing.Size(41, 12);
            this.LblOldName.TabIndex = 12;
            this.LblOldName.Text = "原名称";
            // 
            // txtOldName
            // 
            this.txtOldName.BackColor = System.Drawing.SystemColors.Control;
            this.txtOldName.Location = new System.Drawing.Point(69, 23);
            this.txtOldName.Name = "txtOldName";
            this.txtOldName.ReadOnly = true;
            this.txtOldName.Size = new System.Drawing.Size(185, 21);
            this.txtOldName.TabIndex = 3;
            this.txtOldName.TabStop = false;
            // 
            // txtNewName
            // 
            this.txtNewName.BackColor = System.Drawing.Color.White;
            this.txtNewName.EmptyTip = "新名称";
            this.txtNewName.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.txtNewName.GetHalf = true;
            this.txtNewName.Location = new System.Drawing.Point(69, 59);
            this.txtNewName.MaxLength = 50;
            this.txtNewName.Name = "txtNewName";
            this.txtNewName.Size = new System.Drawing.Size(185, 23);
            this.txtNewName.TabIndex = 0;
            this.txtNewName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNewName_KeyPress);
            // 
            // LblNewName
            // 
            this.LblNewName.AutoSize = true;
            this.LblNewName.BackColor = System.Drawing.Color.Transparent;
            this.LblNewName.Location = new System.Drawing.Point(21, 64);
            this.LblNewName.Name = "LblNewName";
            this.LblNewName.Size = new System.Drawing.Size(41, 12);
            this.LblNewName.TabIndex = 14;
            this.LblNewName.Text = "新名称";
            // 
            // pnlForm
            // 
            this.pnlForm.BackColor = System.Drawing.Color.Transparent;
            this.pnlForm.Controls.Add(this.btnCancel);
            this.pnlForm.Controls.Add(this.txtNewName);
            this.pnlForm.Controls.Add(this.btnUpdate);
            this.pnlForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlForm.Location = new System.Drawing.Point(0, 0);
            this.pnlForm.Name = "pnlForm";
            this.pnlForm.Size = new System.Drawing.Size(284, 148);
            this.pnlForm.TabIndex = 15;
            this.pnlForm.Tag = "PnlForm";
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnCancel.Location = new System.Drawing.Point(158, 103);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.BackColor = System.Drawing.Color.Transparent;
            this.btnUpdate.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnUpdate.Location = new System.Drawing.Point(44, 103);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(87, 27);
            this.btnUpdate.TabIndex = 0;
            this.btnUpdate.Text = "重命名";
            this.btnUpdate.UseVisualStyleBackColor = false;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // FrmUpdateCategoryAndTag
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 148);
            this.Controls.Add(this.LblNewName);
            this.Controls.Add(this.txtOldName);
            this.Controls.Add(this.LblOldName);
            this.Controls.Add(this.pnlForm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUpdateCategoryAndTag";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "重命名";
            this.Load += new System.EventHandler(this.FrmUpdateCategoryAndTag_Load);
            this.pnlForm.ResumeLayout(false);
            this.pnlForm.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label LblOldName;
        private System.Windows.Forms.TextBox txtOldName;
        private Common.TNControl.TNTextBox txtNewName;
        private System.Windows.Forms.Label LblNewName;
        private System.Windows.Forms.Panel pnlForm;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnUpdate;
    }
}
