namespace ZenvaNia.TagControlsList
{
    partial class FrmAwaitWord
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAwaitWord));
            this.LVAwaitWord = new System.Windows.Forms.ListView();
            this.ColHeader = new System.Windows.Forms.ColumnHeader();
            this.colHeaderNum = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // LVAwaitWord
            // 
            this.LVAwaitWord.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColHeader,
            this.colHeaderNum});
            this.LVAwaitWord.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LVAwaitWord.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LVAwaitWord.Location = new System.Drawing.Point(0, 0);
            this.LVAwaitWord.Name = "LVAwaitWord";
            this.LVAwaitWord.Size = new System.Drawing.Size(196, 262);
            this.LVAwaitWord.TabIndex = 0;
            this.LVAwaitWord.UseCompatibleStateImageBehavior = false;
            this.LVAwaitWord.View = System.Windows.Forms.View.Details;
            this.LVAwaitWord.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.LVAwaitWord_ItemSelectionChanged);
            this.LVAwaitWord.KeyUp += new System.Windows.Forms.KeyEventHandler(this.LVAwaitWord_KeyUp);
            this.LVAwaitWord.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LVAwaitWord_MouseDoubleClick);
            // 
            // ColHeader
            // 
            this.ColHeader.Text = "候选标签";
            this.ColHeader.Width = 135;
            // 
            // colHeaderNum
            // 
            this.colHeaderNum.Text = "";
            this.colHeaderNum.Width = 37;
            // 
            // FrmAwaitWord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(196, 262);
            this.ControlBox = false;
            this.Controls.Add(this.LVAwaitWord);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAwaitWord";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "侯选标签";
            this.Load += new System.EventHandler(this.FrmAwaitWord_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView LVAwaitWord;
        private System.Windows.Forms.ColumnHeader ColHeader;
        private System.Windows.Forms.ColumnHeader colHeaderNum;
    }
}
