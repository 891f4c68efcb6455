using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenvaNia.HtmlEditor
{
    partial class FrmSelectTable
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmSelectTable));
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.pnlTables = new System.Windows.Forms.Panel();
            this.labelWidth = new System.Windows.Forms.Label();
            this.numericTableWidth = new System.Windows.Forms.NumericUpDown();
            this.groupPercentPixel = new System.Windows.Forms.Panel();
            this.rbtnWidthPixel = new System.Windows.Forms.RadioButton();
            this.rbtnWidthPercent = new System.Windows.Forms.RadioButton();
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTableWidth)).BeginInit();
            this.groupPercentPixel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.pnlTables);
            this.groupBox.Location = new System.Drawing.Point(2, -4);
            this.groupBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox.Name = "groupBox";
            this.groupBox.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox.Size = new System.Drawing.Size(197, 169);
            this.groupBox.TabIndex = 0;
            this.groupBox.TabStop = false;
            // 
            // pnlTables
            // 
            this.pnlTables.BackColor = System.Drawing.Color.White;
            this.pnlTables.Location = new System.Drawing.Point(7, 16);
            this.pnlTables.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlTables.Name = "pnlTables";
            this.pnlTables.Size = new System.Drawing.Size(182, 146);
            this.pnlTables.TabIndex = 0;
            this.pnlTables.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlTables_Paint);
            this.pnlTables.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlTables_MouseClick);
            this.pnlTables.MouseLeave += new System.EventHandler(this.pnlTables_MouseLeave);
            this.pnlTables.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlTables_MouseMove);
            // 
            // labelWidth
            // 
            this.labelWidth.AutoSize = true;
            this.labelWidth.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelWidth.Location = new System.Drawing.Point(5, 173);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Size = new System.Drawing.Size(56, 17);
            this.labelWidth.TabIndex = 9;
            this.labelWidth.Text = "表格宽度";
            // 
            // numericTableWidth
            // 
            this.numericTableWidth.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numericTableWidth.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericTableWidth.Location = new System.Drawing.Point(63, 170);
            this.numericTableWidth.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.numericTableWidth.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericTableWidth.Name = "numericTableWidth";
            this.numericTableWidth.Size = new System.Drawing.Size(125, 23);
            this.numericTableWidth.TabIndex = 10;
            this.numericTableWidth.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // groupPercentPixel
            // 
            this.groupPercentPixel.Controls.Add(this.rbtnWidthPixel);
            this.groupPercentPixel.Controls.Add(this.rbtnWidthPercent);
            this.groupPercentPixel.Location = new System.Drawing.Point(9, 196);
            this.groupPercentPixel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupPercentPixel.Name = "groupPercentPixel";
            this.groupPercentPixel.Size = new System.Drawing.Size(182, 32);
            this.groupPercentPixel.TabIndex = 11;
            // 
            // rbtnWidthPixel
            // 
            this.rbtnWidthPixel.BackColor = System.Drawing.SystemColors.Control;
            this.rbtnWidthPixel.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbtnWidthPixel.Location = new System.Drawing.Point(93, 4);
            this.rbtnWidthPixel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rbtnWidthPixel.Name = "rbtnWidthPixel";
            this.rbtnWidthPixel.Size = new System.Drawing.Size(61, 22);
            this.rbtnWidthPixel.TabIndex = 1;
            this.rbtnWidthPixel.Text = "像素";
            this.rbtnWidthPixel.UseVisualStyleBackColor = false;
            this.rbtnWidthPixel.CheckedChanged += new System.EventHandler(this.rbtnWidthPixel_CheckedChanged);
            // 
            // rbtnWidthPercent
            // 
            this.rbtnWidthPercent.BackColor = System.Drawing.SystemColors.Control;
            this.rbtnWidthPercent.Checked = true;
            this.rbtnWidthPercent.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbtnWidthPercent.Location = new System.Drawing.Point(13, 4);
            this.rbtnWidthPercent.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rbtnWidthPercent.Name = "rbtnWidthPercent";
            this.rbtnWidthPercent.Size = new System.Drawing.Size(73, 22);
            this.rbtnWidthPercent.TabIndex = 0;
            this.rbtnWidthPercent.TabStop = true;
            this.rbtnWidthPercent.Text = "百分比";
            this.rbtnWidthPercent.UseVisualStyleBackColor = false;
            // 
            // FrmSelectTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(201, 235);
            this.Controls.Add(this.groupPercentPixel);
            this.Controls.Add(this.labelWidth);
            this.Controls.Add(this.numericTableWidth);
            this.Controls.Add(this.groupBox);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FrmSelectTable";
            this.ShowInTaskbar = false;
            this.Text = "插入表格";
            this.Deactivate += new System.EventHandler(this.FrmSelectTable_Deactivate);
            this.Load += new System.EventHandler(this.FrmSelectTable_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmSelectTable_KeyPress);
            this.groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericTableWidth)).EndInit();
            this.groupPercentPixel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GroupBox groupBox;
        private Panel pnlTables;
        private Label labelWidth;
        private NumericUpDown numericTableWidth;
        private Panel groupPercentPixel;
        private RadioButton rbtnWidthPixel;
        private RadioButton rbtnWidthPercent;
    }
}
