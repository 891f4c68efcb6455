/*
 * Collects a name for a new category or tag in a small dialog, validates it, builds the matching
 * entity and hands it to the caller through an event. The caller picks the mode with the
 * operateObject string ("Category", "Tag" or "Group"), plus an optional parent category and
 * project, so the same form serves every case. The create button, or Enter in the text box, runs
 * Check, then GetCategory or GetTag, then raises AppendCatEvent or AppendTagEvent. Only after the
 * handler returns without throwing does the form set DialogResult.OK, which closes it when it is
 * shown modally.
 */
using System;
using System.Windows.Forms;
using ZenvaNia.Common.Tools;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.Client
{
    public partial class FrmNewCatAndTag : Form
    {
        /// <summary>
        /// Top-level mode with no parent and no project, so a category built here gets depth 0 and
        /// parent id 0.
        /// </summary>
        public FrmNewCatAndTag(string operateObject)
        {
            InitializeComponent();
            this.mType = operateObject;
            this.mProject = null;
            this.mParentCat = null;
        }

        /// <summary>
        /// Builds under a parent category; its depth and local id become the new category's parent
        /// data.
        /// </summary>
        public FrmNewCatAndTag(string operateObject, TNDataCategory pCat)
        {
            InitializeComponent();
            this.mType = operateObject;
            this.mProject = null;
            this.mParentCat = pCat;
        }

        public FrmNewCatAndTag(string operateObject, TNDataCategory pCat, TNDataProject project)
        {
            InitializeComponent();
            this.mType = operateObject;
            this.mParentCat = pCat;
            this.mProject = project;
        }

        #region  属性

        /// <summary>
        /// Used only by the TextChanged handler; GetTag creates its own TNUtils instance.
        /// </summary>
        private TNUtils mUtils = new TNUtils();

        /// <summary>
        /// Compared against "Category", "Tag" and "Group"; any other value makes the create button
        /// do nothing but set DialogResult.OK.
        /// </summary>
        private string mType;

        private TNDataCategory mParentCat;

        private TNDataProject mProject;

        #endregion

        #region  委托及事件

        /// <summary>
        /// Raised with the new category and the parent passed to the constructor, which may be
        /// null.
        /// </summary>
        public event AppendCatHandler AppendCatEvent;

        public event AppendTagHandler AppendTagEvent;

        #endregion

       



        #region  私有方法

        /// <summary>
        /// The new category gets -1 for its local id, server id and revision, and state add. Its
        /// creation and update times are set to the same instant.
        /// </summary>
        private TNDataCategory GetCategory()
        {
            TNDataCategory newCat = new TNDataCategory();
            newCat.CatLocalId = -1;
            newCat.CatName = this.txtName.Text.Trim();
            newCat.State = ESyncState.add;
            newCat.UserLocalId = TNDataUser.S.UserLocalId;
            newCat.CatNoteNum = 0;
            newCat.CatId = -1;
            newCat.Trash = 0;
            newCat.Revision = -1;
            newCat.CreateTime = DateTime.Now;
            newCat.LastUpdate = newCat.CreateTime;
            // Depth is one more than the parent's, e.g. a parent at depth 2 gives 3; without a
            // parent, depth and parent id are both 0.
            if (mParentCat != null)
            {
                newCat.Deep = mParentCat.Deep + 1;
                newCat.PCatLocalId = mParentCat.CatLocalId;
            }
            else
            {
                newCat.Deep = 0;
                newCat.PCatLocalId = 0;
            }
            // The project is only assigned when one was given, so otherwise it keeps whatever
            // TNDataCategory sets by default.
            if (mProject != null)
            {
                newCat.Project = mProject;
            }
            newCat.ReadPriv = 1;
            newCat.WritePriv = 1;
            newCat.DeletePriv = 1;
            newCat.CreatePriv = 1;
            newCat.ManagePriv = 1;
            return newCat;
        }

      

        private TNDataTag GetTag()
        {
            TNDataTag newTag = new TNDataTag();
            newTag.TagLocalId = -1;
            // TrimEnd with an empty char array removes trailing whitespace.
            newTag.TagName = new TNUtils().GetTagString(this.txtName).TrimEnd(new char[0]);
            newTag.State = ESyncState.add;
            newTag.TagNoteNum = 0;
            newTag.UserLocalId = TNDataUser.S.UserLocalId;
            newTag.TagId = -1;
            newTag.Trash = 0;
            newTag.Revision = -1;
            return newTag;
        }

        /// <summary>
        /// Empty or whitespace-only names are always rejected. The duplicate rules depend on the
        /// mode, and every name comparison trims both sides and is case-sensitive.
        /// </summary>
        private bool Check()
        {
            if (this.txtName.Text.Trim() == "")
            {
                FrmMsg.ShowNormal("名称不允许为空!");
                return false;
            }
            if (this.mType == "Category")
            {
                // A missing project, or a project local id below 1, is treated as the user's own
                // space and checked against the user's category list.
                if (this.mProject == null || this.mProject.ProjectLocalId < 1)
                {
                    foreach (TNDataCategory parentCat in TNDataUser.S.UserCatList)
                    {
                        // The first name match asks the user, and Yes allows the duplicate name;
                        // the scan stops at that match either way.
                        if (parentCat.CatName.Trim() == this.txtName.Text.Trim())
                        {

                            DialogResult result = FrmMsg.ShowYesNo("名称为[" + this.txtName.Text.Trim() + "]的文件夹已经存在!\r\n您是否需要新建此文件夹？");
                            if (result == DialogResult.Yes)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // Inside a project, a name only counts as a duplicate when the matching
                    // category belongs to the same project local id.
                    foreach (TNDataCategory parentCat in TNDataUser.S.ProCatList)
                    {
                        if (parentCat.CatName.Trim() == this.txtName.Text.Trim() && parentCat.Project.ProjectLocalId == this.mProject.ProjectLocalId)
                        {
                            DialogResult result = FrmMsg.ShowYesNo(string.Format("名称为[{0}]的文件夹已经存在!\r\n您是否需要新建此文件夹？", this.txtName.Text.Trim()));
                            if (result == DialogResult.Yes)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }


            }
            else if (this.mType == "Tag")
            {
                // Unlike categories, a duplicate tag name is refused outright, with no option to
                // go ahead.
                foreach (TNDataTag parentCat in TNDataUser.S.UserTagList)
                {
                    if (parentCat.TagName.Trim() == this.txtName.Text.Trim())
                    {
                        FrmMsg.ShowNormal("名称为[" + this.txtName.Text.Trim() + "]的标签已经存在!");
                        return false;
                    }
                }
            }
            // Also reached by "Group" and other modes, which are checked only for an empty name.
            return true;
        }

        #endregion

        #region  UI事件处理

        /// <summary>
        /// The maximum length of 50 is set again here, although the designer already sets it. Tag
        /// mode also subscribes TextChanged so the tag text is reformatted as the user types.
        /// </summary>
        private void FrmAppendCategoryAndTag_Load(object sender, EventArgs e)
        {
            TNControlTools.SetIme(this);
            //窗口属性
            Icon = new System.Drawing.Icon(System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(string.Format("ZenvaNia.Client.ConfigFile.{0}", "logo_form.ico")));
            //设置最大长度
            this.txtName.MaxLength = 50;
            if (this.mType == "Tag")
            {
                this.Text = "新建标签";
                this.LblName.Text = "标签名称";
                this.txtName.EmptyTip = "新标签名称";
                this.txtName.TextChanged += new EventHandler(this.txtName_TextChanged);
            }
            else if (this.mType == "Category")
            {
                this.Text = "新建文件夹";
                this.LblName.Text = "文件夹名称";
                this.txtName.EmptyTip = "新文件夹名称";
            }

            this.txtName.Focus();
        }

        /// <summary>
        /// If an event handler throws, the exception is caught, a failure message is shown and the
        /// dialog stays open. If nothing is subscribed, the dialog still closes with OK.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            //检查
            if (!Check())
            {
                return;
            }
            try
            {
                // "Group" builds a category the same way, although Check gives it no duplicate
                // test.
                if (mType == "Category" || mType == "Group")
                {
                    TNDataCategory newCat = GetCategory();
                    if (AppendCatEvent != null) AppendCatEvent(newCat, mParentCat);
                }
                else if (mType == "Tag")
                {
                    TNDataTag newTag = GetTag();
                    if (AppendTagEvent != null) AppendTagEvent(newTag);
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                FrmMsg.ShowNormal("添加失败!");
            }
        }

        /// <summary>
        /// The designer also makes this the form's CancelButton, so Escape ends up with the same
        /// result.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Subscribed only in Tag mode; the mode test is repeated here as a second guard.
        /// </summary>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
            if (this.mType == "Tag")
            {
                mUtils.SetTagString(this.txtName);
            }
        }

        /// <summary>
        /// Enter calls the create handler directly with null arguments, which it never reads.
        /// </summary>
        private void txtName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                btnCreate_Click(null, null);
            }
        }

        #endregion

       
    }
}
