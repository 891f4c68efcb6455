/*
 * A find-and-replace dialog that gathers the search text, the replacement and the options, then
 * hands all matching to the SearchableBrowser passed to its constructor. The tab strip only
 * switches a replace row on and off inside one shared panel, and Load sets the find-tab state
 * first. Editing either box toggles the buttons and resets mHaveSearchTimes, which Find and single
 * Replace both raise on a hit and read on a miss to pick their message. Each result is reported
 * through FrmMsg.ShowNormal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.HtmlEditor
{
    /// <summary>
    /// The dialog does no matching itself. Search and ReplaceOne report whether a match was found,
    /// and ReplaceAll reports how many places were replaced.
    /// </summary>
    public interface SearchableBrowser
    {
        /// <summary>
        /// Find passes the Down radio button as forward, so true means searching downward.
        /// </summary>
        bool Search(string text, bool forward, bool matchWholeWord, bool matchCase);

        /// <summary>
        /// The replacement arrives trimmed as well, so a replacement made only of spaces arrives
        /// empty even though typing it enabled the buttons.
        /// </summary>
        bool ReplaceOne(string text, string strReplace, bool forward, bool matchWholeWord, bool matchCase);
        /// <summary>
        /// Unlike the other two calls, this one takes no direction.
        /// </summary>
        int ReplaceAll(string findText,string replaceText, bool matchWhole, bool matchCase);
    }
    public class FrmFind : Form
    {
        private IContainer components;
        private Label label1;
        private TextBox txtSearch;
        private Button btnFind;
        private Button btnCancel;
        private GroupBox groupBox1;
        private RadioButton rbtnUp;
        private RadioButton rbtnDown;
        private CheckBox chkMatchWhole;
        private CheckBox chkMathCase;
        private Label lblReplace;
        private TextBox txtReplace;
        private Button btnReplaceAll;
        private Button btnReplaceOne;
        private Label label3;
        private TabControl tabControl;
        private TabPage tabPageFind;
        private TabPage tabPageReplace;
        private Panel pnlMain;
        private Panel pnlForm;

        /// <summary>
        /// Set only by the constructor and read by the Find handler and both Replace handlers.
        /// </summary>
        private SearchableBrowser search = null;
        private int mHaveSearchTimes = 0;  // 编辑搜索框后已经找到的次数，编辑时重置为0；已找到过时若再未找到，提示搜索完成

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both tab pages are 5 pixels tall, so the tab strip acts as a switch while every control
        /// lives in pnlMain and the handlers show or hide the replace row. Setting CancelButton
        /// makes the Escape key act as btnCancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmFind));
            this.label1 = new Label();
            this.txtSearch = new TextBox();
            this.btnFind = new Button();
            this.btnCancel = new Button();
            this.groupBox1 = new GroupBox();
            this.rbtnDown = new RadioButton();
            this.rbtnUp = new RadioButton();
            this.chkMathCase = new CheckBox();
            this.chkMatchWhole = new CheckBox();
            this.lblReplace = new Label();
            this.txtReplace = new TextBox();
            this.btnReplaceAll = new Button();
            this.btnReplaceOne = new Button();
            this.label3 = new Label();
            this.tabControl = new TabControl();
            this.tabPageFind = new TabPage();
            this.tabPageReplace = new TabPage();
            this.pnlMain = new Panel();
            this.pnlForm = new Panel();
            this.groupBox1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.pnlForm.SuspendLayout();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(7, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x20, 0x11);
            this.label1.TabIndex = 0;
            this.label1.Text = "查找";
            this.txtSearch.Location = new Point(0x2f, 10);
            this.txtSearch.Margin = new Padding(3, 4, 3, 4);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new Size(0x19f, 0x17);
            this.txtSearch.TabIndex = 1;
            this.txtSearch.TextChanged += new EventHandler(this.txtSearch_TextChanged);
            this.btnFind.Location = new Point(0x110, 0x7a);
            this.btnFind.Margin = new Padding(3, 4, 3, 4);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new Size(0x57, 0x1b);
            this.btnFind.TabIndex = 2;
            this.btnFind.Text = "查找下一个";
            this.btnFind.UseVisualStyleBackColor = true;
            this.btnFind.Click += new EventHandler(this.btnFind_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(0x176, 0x7a);
            this.btnCancel.Margin = new Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x57, 0x1b);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.groupBox1.Controls.Add(this.rbtnDown);
            this.groupBox1.Controls.Add(this.rbtnUp);
            this.groupBox1.Controls.Add(this.chkMathCase);
            this.groupBox1.Controls.Add(this.chkMatchWhole);
            this.groupBox1.Location = new Point(0x2f, 0x40);
            this.groupBox1.Margin = new Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(3, 4, 3, 4);
            this.groupBox1.Size = new Size(0x19f, 0x31);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.rbtnDown.AutoSize = true;
            this.rbtnDown.Location = new Point(0x57, 0x11);
            this.rbtnDown.Margin = new Padding(3, 4, 3, 4);
            this.rbtnDown.Name = "rbtnDown";
            this.rbtnDown.Size = new Size(0x2f, 0x10);
            this.rbtnDown.TabIndex = 1;
            this.rbtnDown.TabStop = true;
            this.rbtnDown.Text = "向下";
            this.rbtnDown.UseVisualStyleBackColor = true;
            this.rbtnUp.AutoSize = true;
            this.rbtnUp.Location = new Point(0x19, 0x12);
            this.rbtnUp.Margin = new Padding(3, 4, 3, 4);
            this.rbtnUp.Name = "rbtnUp";
            this.rbtnUp.Size = new Size(0x2f, 0x10);
            this.rbtnUp.TabIndex = 0;
            this.rbtnUp.TabStop = true;
            this.rbtnUp.Text = "向上";
            this.rbtnUp.UseVisualStyleBackColor = true;
            this.chkMathCase.AutoSize = true;
            this.chkMathCase.Location = new Point(300, 0x12);
            this.chkMathCase.Margin = new Padding(3, 4, 3, 4);
            this.chkMathCase.Name = "chkMathCase";
            this.chkMathCase.Size = new Size(84, 0x10);
            this.chkMathCase.TabIndex = 6;
            this.chkMathCase.Text = "区分大小写";
            this.chkMathCase.UseVisualStyleBackColor = true;
            this.chkMatchWhole.AutoSize = true;
            this.chkMatchWhole.Location = new Point(0xaf, 0x12);
            this.chkMatchWhole.Margin = new Padding(3, 4, 3, 4);
            this.chkMatchWhole.Name = "chkMatchWhole";
            this.chkMatchWhole.Size = new Size(0x60, 0x10);
            this.chkMatchWhole.TabIndex = 5;
            this.chkMatchWhole.Text = "匹配完整单词";
            this.chkMatchWhole.UseVisualStyleBackColor = true;
            this.lblReplace.AutoSize = true;
            this.lblReplace.Location = new Point(7, 0x2d);
            this.lblReplace.Name = "lblReplace";
            this.lblReplace.Size = new Size(0x20, 0x11);
            this.lblReplace.TabIndex = 7;
            this.lblReplace.Text = "替换";
            this.txtReplace.Location = new Point(0x2f, 0x29);
            this.txtReplace.Margin = new Padding(3, 4, 3, 4);
            this.txtReplace.Name = "txtReplace";
            this.txtReplace.Size = new Size(0x19f, 0x17);
            this.txtReplace.TabIndex = 8;
            this.txtReplace.TextChanged += new EventHandler(this.txtReplace_TextChanged);
            this.btnReplaceAll.Location = new Point(0x2f, 0x7a);
            this.btnReplaceAll.Margin = new Padding(3, 4, 3, 4);
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Size = new Size(0x57, 0x1b);
            this.btnReplaceAll.TabIndex = 10;
            this.btnReplaceAll.Text = "全部替换";
            this.btnReplaceAll.UseVisualStyleBackColor = true;
            this.btnReplaceAll.Click += new EventHandler(this.btnReplaceAll_Click);
            this.btnReplaceOne.Location = new Point(0x93, 0x7a);
            this.btnReplaceOne.Margin = new Padding(3, 4, 3, 4);
            this.btnReplaceOne.Name = "btnReplaceOne";
            this.btnReplaceOne.Size = new Size(0x57, 0x1b);
            this.btnReplaceOne.TabIndex = 9;
            this.btnReplaceOne.Text = "替换";
            this.btnReplaceOne.UseVisualStyleBackColor = true;
            this.btnReplaceOne.Click += new EventHandler(this.btnReplaceOne_Click);
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 0x53);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x20, 0x11);
            this.label3.TabIndex = 11;
            this.label3.Text = "参数";
            this.tabControl.Controls.Add(this.tabPageFind);
            this.tabControl.Controls.Add(this.tabPageReplace);
            this.tabControl.Location = new Point(11, 0x0f);
            this.tabControl.Margin = new Padding(3, 4, 3, 4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(0x1e5, 0x23);
            this.tabControl.TabIndex = 12;
            this.tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
            this.tabPageFind.Location = new Point(4, 0x1a);
            this.tabPageFind.Margin = new Padding(3, 4, 3, 4);
            this.tabPageFind.Name = "tabPageFind";
            this.tabPageFind.Padding = new Padding(3, 4, 3, 4);
            this.tabPageFind.Size = new Size(0x1dd, 5);
            this.tabPageFind.TabIndex = 0;
            this.tabPageFind.Text = "查找";
            this.tabPageFind.UseVisualStyleBackColor = true;
            this.tabPageReplace.Location = new Point(4, 0x1a);
            this.tabPageReplace.Margin = new Padding(3, 4, 3, 4);
            this.tabPageReplace.Name = "tabPageReplace";
            this.tabPageReplace.Padding = new Padding(3, 4, 3, 4);
            this.tabPageReplace.Size = new Size(0x1dd, 5);
            this.tabPageReplace.TabIndex = 1;
            this.tabPageReplace.Text = "替换";
            this.tabPageReplace.UseVisualStyleBackColor = true;
            this.pnlMain.BackColor = Color.White;
            this.pnlMain.Controls.Add(this.groupBox1);
            this.pnlMain.Controls.Add(this.label1);
            this.pnlMain.Controls.Add(this.label3);
            this.pnlMain.Controls.Add(this.txtSearch);
            this.pnlMain.Controls.Add(this.btnReplaceAll);
            this.pnlMain.Controls.Add(this.btnFind);
            this.pnlMain.Controls.Add(this.btnReplaceOne);
            this.pnlMain.Controls.Add(this.btnCancel);
            this.pnlMain.Controls.Add(this.txtReplace);
            this.pnlMain.Controls.Add(this.lblReplace);
            this.pnlMain.Location = new Point(11, 40);
            this.pnlMain.Margin = new Padding(3, 4, 3, 4);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new Size(0x1e5, 0x9e);
            this.pnlMain.TabIndex = 0;
            this.pnlForm.BackColor = SystemColors.Control;
            this.pnlForm.Controls.Add(this.pnlMain);
            this.pnlForm.Controls.Add(this.tabControl);
            this.pnlForm.Dock = DockStyle.Fill;
            this.pnlForm.Location = new Point(0, 0);
            this.pnlForm.Margin = new Padding(3, 4, 3, 4);
            this.pnlForm.Name = "pnlForm";
            this.pnlForm.Size = new Size(0x200, 0xcd);
            this.pnlForm.TabIndex = 13;
            this.pnlForm.Tag = "PnlForm";
            base.AutoScaleDimensions = new SizeF(7f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(0x200, 0xcd);
            base.Controls.Add(this.pnlForm);
            this.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.Margin = new Padding(3, 4, 3, 4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FrmFind";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "查找替换";
            base.Load += new EventHandler(this.FrmFind_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.pnlForm.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Down is the default direction. Find stays disabled until txtSearch_TextChanged sees some
        /// text.
        /// </summary>
        public FrmFind(SearchableBrowser search)
        {
            this.InitializeComponent();
            this.search = search;
            this.rbtnDown.Checked = true;
            this.btnFind.Enabled = false;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // When the form is shown modally, the DialogResult on btnCancel already closes it;
            // Close also covers a form shown without ShowDialog.
            base.Close();
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            // The search text is passed as typed, while both replace paths trim it first.
            if (!this.search.Search(this.txtSearch.Text, this.rbtnDown.Checked, this.chkMatchWhole.Checked, this.chkMathCase.Checked))
            {
                // Example: after two hits the counter is 2, so a third, failing click shows the
                // finished message; typing in either box sets the counter back to 0, and a miss
                // then says nothing was found.
                string msg = "没有找到关键字";
                // A miss after at least one hit since the last edit means the matches are used up,
                // so the message says the search finished instead of saying nothing was found.
                if (mHaveSearchTimes > 0)
                {
                    msg = "搜索已完成!";
                }
                FrmMsg.ShowNormal(msg);
            }
            else
            {
                mHaveSearchTimes++;    // 找到内容，继续记录
            }
        }

        private void btnReplaceOne_Click(object sender, EventArgs e)
        {
            // A successful single replace counts as a hit, so it shares the counter with Find.
            if (!this.search.ReplaceOne(this.txtSearch.Text.Trim(), this.txtReplace.Text.Trim(), rbtnDown.Checked, chkMatchWhole.Checked, chkMathCase.Checked))
            {
                string msg = "没有找到关键字";
                if (mHaveSearchTimes > 0)
                {
                    msg = "搜索已完成!";
                }
                FrmMsg.ShowNormal(msg);
            }
            else
            {
                mHaveSearchTimes++;    // 找到内容，继续记录
            }

        }

        private void btnReplaceAll_Click(object sender, EventArgs e)
        {
            // Replace all ignores the direction and leaves the hit counter untouched.
            int replacedTimes = this.search.ReplaceAll(this.txtSearch.Text.Trim(), this.txtReplace.Text.Trim(), this.chkMatchWhole.Checked, this.chkMathCase.Checked);
            // The count is shown even when it is 0, and the dialog stays open afterwards.
            FrmMsg.ShowNormal(string.Format("共替换{0}处", replacedTimes));  
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // Any character, a space included, is enough to enable Find.
            this.btnFind.Enabled = (this.txtSearch.Text.Length > 0);
            this.mHaveSearchTimes = 0;     // 编辑一次，重置查找的次数
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the find tab and 1 the replace tab, following the order the pages were
            // added.
            int selectedIndex = this.tabControl.SelectedIndex;
            if (selectedIndex == 0)
            { // 查找页面选中
                this.lblReplace.Visible = false;
                this.txtReplace.Visible = false;
                this.btnReplaceAll.Visible = false;
                this.btnReplaceOne.Visible = false;
                this.btnReplaceAll.Enabled = false;
                this.btnReplaceOne.Enabled = false;
                return;
            }
            // Only two pages exist, so no other index reaches this point.
            if (selectedIndex == 1)
            {
                // 替换页面选中
                this.lblReplace.Visible = true;
                this.txtReplace.Visible = true;
                this.btnReplaceAll.Visible = true;
                this.btnReplaceOne.Visible = true;
                // Both replace buttons stay disabled after this until a replacement is typed,
                // because showing the find tab had disabled them.
                this.txtReplace.Text = "";
            }
        }

        /// <summary>
        /// This sets the same state as the find tab, because SelectedIndexChanged does not fire for
        /// the initial selection.
        /// </summary>
        private void FrmFind_Load(object sender, EventArgs e)
        {
            this.lblReplace.Visible = false;
            this.txtReplace.Visible = false;
            this.btnReplaceAll.Visible = false;
            this.btnReplaceOne.Visible = false;
            this.btnReplaceAll.Enabled = false;
            this.btnReplaceOne.Enabled = false;
        }

        private void txtReplace_TextChanged(object sender, EventArgs e)
        {
            // The two replace buttons are always enabled or disabled together, and only while the
            // replacement box holds text.
            this.btnReplaceAll.Enabled = (this.btnReplaceOne.Enabled = (this.txtReplace.Text.Length > 0));
            // Editing only the replacement also clears the counter, so a later miss reports that
            // nothing was found.
            this.mHaveSearchTimes = 0;     // 编辑一次，重置查找的次数
        }
    }
}
