namespace TreeComboBox
{
    partial class TreeComboBox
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
            this.txtSelected = new System.Windows.Forms.TextBox();
            this.btnDrop = new System.Windows.Forms.Button();
            this.tvNodes = new System.Windows.Forms.TreeView();
            this.dropDown = new System.Windows.Forms.Form();
            this.dropDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSelected
            // 
            this.txtSelected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSelected.Name = "txtSelected";
            this.txtSelected.ReadOnly = true;
            // 
            // btnDrop
            // 
            this.btnDrop.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDrop.Name = "btnDrop";
            this.btnDrop.Size = new System.Drawing.Size(20, 23);
            this.btnDrop.Text = "▼";
            // 
            // tvNodes
            // 
            this.tvNodes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvNodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvNodes.HideSelection = false;
            this.tvNodes.Name = "tvNodes";
            // 
            // dropDown
            // 
            this.dropDown.ControlBox = false;
            this.dropDown.Controls.Add(this.tvNodes);
            this.dropDown.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.dropDown.Name = "dropDown";
            this.dropDown.ShowInTaskbar = false;
            this.dropDown.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.dropDown.Text = "";
            // 
            // TreeComboBox
            // 
            this.Controls.Add(this.txtSelected);
            this.Controls.Add(this.btnDrop);
            this.Name = "TreeComboBox";
            this.dropDown.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtSelected;
        private System.Windows.Forms.Button btnDrop;
        private System.Windows.Forms.TreeView tvNodes;
        private System.Windows.Forms.Form dropDown;
    }
}
