/*
 * Creates either a folder (category) or a tag for the current user, choosing which by the string
 * passed to the constructor. Load relabels the form for that kind. Check rejects blank names and
 * names already in the user's list. The create button or Enter then builds a new record and hands
 * it to TNApp.LeftManager. The dialog's DialogResult tells the caller whether an item was added.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
	public class FrmAppendCategoryAndTag : Form
	{
		private String mType;
		private IContainer components;
		private Button btnCreate;
		private Button btnCancel;
		private Label LblName;
		private TNTextBox txtName;
		private Panel pnlForm;
		TNUtils mUtils = new TNUtils();
		/// <summary>
		/// operateObject is compared to "Category" and "Tag" exactly; any other value gets folder
		/// captions, skips the duplicate scan, adds nothing, yet still closes with OK.
		/// </summary>
		public FrmAppendCategoryAndTag(String operateObject)
		{
			InitializeComponent();
			mType = operateObject;
		}

		/// <summary>
		/// The new folder belongs to the current user, starts with zero notes and not in trash, and
		/// has its ids and revision set to -1.
		/// </summary>
		private TNDataCategory GetCategory()
		{
			TNDataCategory fC = new TNDataCategory
			{
				CatLocalId = -1,
				CatName = txtName.Text.Trim(),
				State = ESyncState.StateCreated,
				UserLocalId = TNApp.Singleton().UserCurrent.UserLocalId,
				CatNoteNum = 0,
				CatId = -1,
				Trash = 0,
				Revision = -1
			};
			return fC;
		}

		/// <summary>
		/// The stored name is GetTagString's cleaned text with only trailing whitespace removed,
		/// while Check compares the trimmed raw text of the box.
		/// </summary>
		private TNDataTag GetTag()
		{
			TNDataTag fTag = new TNDataTag
			{
				TagLocalId = -1,
				TagName = new TNUtils().GetTagString(txtName).TrimEnd(),
				State = ESyncState.StateCreated,
				TagNoteNum = 0,
				UserLocalId = TNApp.Singleton().UserCurrent.UserLocalId,
				TagId = -1,
				Trash = 0,
				Revision = -1
			};
			return fTag;
		}

		/// <summary>
		/// Returns false, after showing a message, when the name is blank or already used; true
		/// lets btnCreate_Click go on to build and add the item.
		/// </summary>
		private Boolean Check()
		{
			// A name of only whitespace counts as empty.
			if (txtName.Text.Trim() == "") 
			{
				FrmMsg.ShowNormal("名称不允许为空!");
				return false;
			}
			if (mType == "Category") 
			{
                foreach (TNDataCategory fC in TNApp.Singleton().UserCurrent.UserCatList)
				{
					// Names match after trimming only, so the comparison is case-sensitive.
					if (fC.CatName.Trim() == txtName.Text.Trim()) 
					{
						FrmMsg.ShowNormal("名称为" + txtName.Text.Trim() + "的文件夹已经存在!");
						// A duplicate name also clears the box.
						txtName.Text = "";
						return false;
					}
				}
			}
			else if (mType == "Tag") 
			{

                foreach (TNDataTag fTag in TNApp.Singleton().UserCurrent.UserTagList)
				{
					if (fTag.TagName.Trim() == txtName.Text.Trim()) 
					{
						FrmMsg.ShowNormal("名称为" + txtName.Text.Trim() + "的标签已经存在!");
						txtName.Text = "";
						return false;
					}
				}
			}
			return true;
		}

		private void FrmAppendCategoryAndTag_Load(Object sender, EventArgs e)
		{
			if (mType == "Tag") 
			{
				this.Text = "新建标签";
				LblName.Text = "标签名称";
				txtName.EmptyTip = "新标签名";
				// Load runs after InitializeComponent, so this limit of 50 replaces the designer's
				// 30.
				txtName.MaxLength = 50;
				// Only tag names are cleaned while typing; folder names are kept as typed and only
				// trimmed.
				txtName.TextChanged += new EventHandler(txtName_TextChanged);
			}
			else 
			{
				this.Text = "新建文件夹";
				LblName.Text = "文件夹名称";
				txtName.EmptyTip = "新文件夹名";
				txtName.MaxLength = 50;
			}
			txtName.Focus();
		}

		private void btnCreate_Click(Object sender, EventArgs e)
		{
			if (!this.Check()) 
			{
				return;
			}
			try 
			{
				if (mType == "Category") 
				{
                    TNDataCategory category = this.GetCategory();
					TNApp.LeftManager.AddCategory(category);
				}
				else if (mType == "Tag") 
				{
                    TNDataTag tag = this.GetTag();
					TNApp.LeftManager.AddTag(tag);
				}
				// The dialog closes only when the add did not throw; after a failure it stays open
				// for another try.
				this.DialogResult = DialogResult.OK;
			}
			catch(Exception ex) 
			{
				Console.WriteLine(ex.Message);
				FrmMsg.ShowNormal("添加失败!");
			}
		}

		private void btnCancel_Click(Object sender, EventArgs e)
		{
			// Escape also ends here, because the form's CancelButton is btnCancel.
			this.DialogResult = DialogResult.Cancel;
		}

		private void txtName_TextChanged(Object sender, EventArgs e)
		{
			if (mType == "Tag") 
			{
				// Reassigning Text moves the caret to the start, so the next line puts it back at
				// the end for continued typing.
				txtName.Text = mUtils.GetTagString(txtName);
				txtName.SelectionStart = txtName.Text.Length;
			}
		}

		/// <summary>
		/// Passing null for sender and e is fine, because btnCreate_Click reads neither.
		/// </summary>
		private void txtName_KeyPress(Object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') 
			{
				// Enter goes through the same check and create path as the button.
				btnCreate_Click(null, null);
			}
		}

		protected override void Dispose(Boolean disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A panel docked to fill the 302×127 client area holds the label, text box and both
		/// buttons, so they all share its transparent background.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmAppendCategoryAndTag));
			this.btnCreate = new Button();
			this.btnCancel = new Button();
			this.LblName = new Label();
			this.pnlForm = new Panel();
			this.txtName = new TNTextBox();
			this.pnlForm.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCreate
			// 
			this.btnCreate.BackColor = Color.Transparent;
			this.btnCreate.Location = new Point(49, 80);
			this.btnCreate.Margin = new Padding(3, 4, 3, 4);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new Size(87, 27);
			this.btnCreate.TabIndex = 0;
			this.btnCreate.Text = "创建";
			this.btnCreate.UseVisualStyleBackColor = false;
			this.btnCreate.Click += new EventHandler(this.btnCreate_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = Color.Transparent;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(170, 80);
			this.btnCancel.Margin = new Padding(3, 4, 3, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(87, 27);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// LblName
			// 
			this.LblName.BackColor = Color.Transparent;
			this.LblName.Location = new Point(15, 31);
			this.LblName.Name = "LblName";
			this.LblName.Size = new Size(68, 17);
			this.LblName.TabIndex = 2;
			this.LblName.Text = "文件夹名称";
			this.LblName.TextAlign = ContentAlignment.MiddleRight;
			// 
			// pnlForm
			// 
			this.pnlForm.BackColor = Color.Transparent;
			this.pnlForm.Controls.Add(this.LblName);
			this.pnlForm.Controls.Add(this.txtName);
			this.pnlForm.Controls.Add(this.btnCancel);
			this.pnlForm.Controls.Add(this.btnCreate);
			this.pnlForm.Dock = DockStyle.Fill;
			this.pnlForm.Location = new Point(0, 0);
			this.pnlForm.Margin = new Padding(3, 4, 3, 4);
			this.pnlForm.Name = "pnlForm";
			this.pnlForm.Size = new Size(302, 127);
			this.pnlForm.TabIndex = 3;
			this.pnlForm.Tag = "PnlForm";
			// 
			// txtName
			// 
			this.txtName.EmptyTip = "新名称";
			this.txtName.Font = new Font("微软雅黑", 9F);
			this.txtName.Location = new Point(87, 28);
			this.txtName.Margin = new Padding(3, 4, 3, 4);
			this.txtName.MaxLength = 30;
			this.txtName.Name = "txtName";
			this.txtName.Size = new Size(190, 23);
			this.txtName.TabIndex = 0;
			this.txtName.KeyPress += new KeyPressEventHandler(this.txtName_KeyPress);
			// 
			// FrmAppendCategoryAndTag
			// 
			this.AutoScaleDimensions = new SizeF(7F, 17F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(302, 127);
			this.Controls.Add(this.pnlForm);
			this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new Padding(3, 4, 3, 4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmAppendCategoryAndTag";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "新建";
			this.Load += new EventHandler(this.FrmAppendCategoryAndTag_Load);
			this.pnlForm.ResumeLayout(false);
			this.pnlForm.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
