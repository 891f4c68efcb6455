namespace ZenvaNia.TagControlsList
{
    partial class TagControls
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagControls));
            this.flowLayPnl = new System.Windows.Forms.FlowLayoutPanel();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.panel = new System.Windows.Forms.Panel();
            this.pnlAdd = new ZenvaNia.Common.TNControl.TNClickPanel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayPnl
            // 
            this.flowLayPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayPnl.Location = new System.Drawing.Point(24, 0);
            this.flowLayPnl.Margin = new System.Windows.Forms.Padding(2);
            this.flowLayPnl.Name = "flowLayPnl";
            this.flowLayPnl.Size = new System.Drawing.Size(651, 24);
            this.flowLayPnl.TabIndex = 0;
            this.flowLayPnl.Paint += new System.Windows.Forms.PaintEventHandler(this.FlowLayPnl_Paint);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            // 资源中没有图片时用两张空白图片占位
            this.imgList.Images.AddRange(new System.Drawing.Image[] { new System.Drawing.Bitmap(16, 16), new System.Drawing.Bitmap(16, 16) });
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "Add.jpg");
            this.imgList.Images.SetKeyName(1, "SelectTag.png");
            // 
            // panel
            // 
            this.panel.Controls.Add(this.pnlAdd);
            this.panel.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(24, 24);
            this.panel.TabIndex = 2;
            // 
            // pnlAdd
            // 
            this.pnlAdd.Location = new System.Drawing.Point(1, 2);
            this.pnlAdd.Name = "pnlAdd";
            this.pnlAdd.Size = new System.Drawing.Size(24, 24);
            this.pnlAdd.TabIndex = 1;
            this.pnlAdd.Click += new System.EventHandler(this.pnlAdd_Click);
            // 
            // TagControls
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayPnl);
            this.Controls.Add(this.panel);
            this.Name = "TagControls";
            this.Size = new System.Drawing.Size(675, 24);
            this.Load += new System.EventHandler(this.TagControlsList_Load);
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayPnl;
        private ZenvaNia.Common.TNControl.TNClickPanel pnlAdd;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
