namespace ZenvaNia.TagControlsList
{
    partial class TagControlItem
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
            this.txtTag = new System.Windows.Forms.TextBox();
            this.lblDel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtTag
            // 
            this.txtTag.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTag.Location = new System.Drawing.Point(2, 4);
            this.txtTag.Name = "txtTag";
            this.txtTag.Size = new System.Drawing.Size(80, 16);
            // 
            // lblDel
            // 
            this.lblDel.AutoSize = true;
            this.lblDel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblDel.Location = new System.Drawing.Point(84, 4);
            this.lblDel.Name = "lblDel";
            this.lblDel.Text = "×";
            this.lblDel.Visible = false;
            // 
            // TagControlItem
            // 
            this.Controls.Add(this.txtTag);
            this.Controls.Add(this.lblDel);
            this.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.Name = "TagControlItem";
            this.Size = new System.Drawing.Size(100, 24);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtTag;
        private System.Windows.Forms.Label lblDel;
    }
}
