/*
 * Lets the user rename a category or a tag held in a TNListViewItem. The constructor sets mType
 * from the runtime type of item.Tag, and Load copies the current name into both text boxes.
 * btnUpdate_Click, reached by the button or by Enter, runs Check, saves the rename through
 * TNFactory, copies the new name into the cached entry in TNDataUser.S, refreshes the list item
 * and closes with OK. The methods share mType, m_item, mCat and a lazily created mUtils.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 重命名分类和标签
    /// </summary>
    public partial class FrmUpdateCategoryAndTag : Form
    {
        /// <summary>
        /// Stays empty when the item is null or its Tag is neither type; Check then returns true
        /// and btnUpdate_Click sets OK without renaming anything.
        /// </summary>
        private String mType = "";
        /// <summary>
        /// Created on first use by txtNewName_TextChanged or btnUpdate_Click in tag mode, then
        /// reused.
        /// </summary>
        private TNUtils mUtils;
        private TNListViewItem m_item;
        /// <summary>
        /// Set only in category mode; Check reads its Project to pick which cached folder list to
        /// search.
        /// </summary>
        private TNDataCategory mCat;

        public FrmUpdateCategoryAndTag(TNListViewItem item)
        {
            InitializeComponent();
            // A null item leaves m_item null and mType empty after the controls are built.
            if (item == null) { return; }
            if (item.Tag is TNDataTag)
            {
                mType = "Tag";
                // The handler is attached only for tags, so SetTagString runs on every edit only
                // in tag mode.
                txtNewName.TextChanged += txtNewName_TextChanged;
            }
            else if (item.Tag is TNDataCategory)
            {
                mType = "Category";
                mCat = item.Tag as TNDataCategory;
            }
            this.m_item = item;
        }

        /// <summary>
        /// 旧一代左侧树（TNLeftControl）：type 为 "Category" 或 "Tag"，node.Tag 是要重命名的文件夹或标签
        /// </summary>
        public FrmUpdateCategoryAndTag(String type, TreeNode node)
            : this(new TNListViewItem(node.Tag, type == "Tag" ? EIconType.Tag : EIconType.Category))
        {
        }
        /// <summary>
        /// 监测新名称是一个有效值
        /// </summary>
        /// <returns>是否可以使用新名称</returns>
        private Boolean Check()
        {
            // A name of only spaces passes this test, because this comparison does not trim.
            if (txtNewName.Text == "")
            {
                FrmMsg.ShowNormal("请输入名称!");
                return false;
            }
            if (mType == "Category")
            {
                // Returns false without any message when the category has no project.
                if (mCat == null || mCat.Project == null) { return false; }
                // An id below 1 (for example 0) searches the user's own folders; otherwise only
                // ProCatList entries with the same ProjectLocalId count as clashes.
                if (mCat.Project.ProjectLocalId < 1)
                {
                    foreach (TNDataCategory cat in TNDataUser.S.UserCatList)
                    {
                        if (cat.CatName.Trim() == txtNewName.Text.Trim())
                        {
                            // Duplicate folder names are allowed if the user answers Yes, and the
                            // first match decides. If the list holds the category being renamed,
                            // keeping its current name also raises this prompt.
                            DialogResult b = FrmMsg.ShowYesNo(string.Format("文件夹[{0}]已经存在!\r\n您是否继续使用此名称？ ", cat.CatName));
                            if (b == DialogResult.Yes) { return true; }
                            else return false;
                        }
                    }
                }
                else
                {
                    foreach (TNDataCategory cat in TNDataUser.S.ProCatList)
                    {
                        if (cat.CatName.Trim() == txtNewName.Text.Trim()
                            && cat.Project != null && mCat != null
                            && mCat.Project != null
                            && cat.Project.ProjectLocalId == mCat.Project.ProjectLocalId)
                        {
                            DialogResult b = FrmMsg.ShowYesNo(string.Format("文件夹[{0}]已经存在!\r\n您是否继续使用此名称？ ", cat.CatName));
                            if (b == DialogResult.Yes) { return true; }
                            else return false;
                        }
                    }
                }
            }
            else if (mType == "Tag")
            {
                // Unlike folders, a clashing tag name is always refused. The comparison trims both
                // sides and is case-sensitive.
                foreach (TNDataTag tag in TNDataUser.S.UserTagList)
                {
                    if (tag.TagName.Trim() == txtNewName.Text.Trim())
                    {
                        FrmMsg.ShowNormal("标签已经存在，请选用其他名称! ");
                        return false;
                    }
                }
            }

            return true;
        }


        private void FrmUpdateCategoryAndTag_Load(object sender, EventArgs e)
        {
            /*加载插入法，以适应不同的操作系统*/
            TNControlTools.SetIme(this);
            // Replaces the icon set in InitializeComponent with one read from an embedded resource
            // of the entry assembly.
            this.Icon = new Icon(Assembly.GetEntryAssembly().GetManifestResourceStream(string.Format("ZenvaNia.Client.ConfigFile.{0}", "logo_form.ico")));
            if (mType == "Category")
            {
                txtOldName.Text = ((TNDataCategory)m_item.Tag).CatName;
                txtNewName.Text = ((TNDataCategory)m_item.Tag).CatName;
                if (mType == "Category")
                {
                    this.Text = "重命名文件夹";
                }
                else
                {
                    this.Text = "重命名文件夹组";
                }
            }
            else if (mType == "Tag")
            {
                txtOldName.Text = ((TNDataTag)m_item.Tag).TagName;
                txtNewName.Text = ((TNDataTag)m_item.Tag).TagName;
                this.Text = "重命名标签";
            }
            // Selecting the prefilled old name lets the first keystroke replace it.
            txtNewName.Focus();
            txtNewName.SelectAll();
            txtNewName.MaxLength = 50;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            if (!Check())
            {
                return;
            }
            try
            {
                TNFactory factory = new TNFactory();
                if (mType == "Category")
                {
                    TNDataCategory cat = (TNDataCategory)m_item.Tag;
                    // Folder names are trimmed on both ends, while tag names below get only
                    // TrimEnd.
                    String bb = txtNewName.Text.Trim();
                    cat.CatName = bb;
                    // The entity is marked Modify before RenameCategory so the change is picked up
                    // for sync.
                    cat.State = ESyncState.Modify;
                    factory.GetICategory().RenameCategory(cat);
                    // Looks in UserCatList first, then ProCatList, by CatLocalId, and writes the
                    // new name into the cached instance so other views see it. If neither list
                    // holds it, the edited object itself refreshes the item.
                    TNDataCategory ss = TNDataUser.S.UserCatList.Find(temp => temp.CatLocalId == cat.CatLocalId);
                    if (ss == null)
                        ss = TNDataUser.S.ProCatList.Find(temp => temp.CatLocalId == cat.CatLocalId);
                    if (ss != null)
                    {
                        ss.CatName = bb;
                        m_item.UpdateContent(ss);
                    }
                    else
                    {
                        m_item.UpdateContent(cat);
                    }
                }
                else if (mType == "Tag")
                {
                    TNDataTag tag = (TNDataTag)m_item.Tag;
                    if (mUtils == null)
                    {
                        mUtils = new TNUtils();
                    }

                    // GetTagString builds the name from the text box content rather than reading
                    // Text directly.
                    String bb = mUtils.GetTagString(txtNewName).TrimEnd();
                    tag.TagName = bb;
                    tag.State = ESyncState.Modify;
                    factory.GetITag().RenameTag(tag);
                    TNDataTag ss = TNDataUser.S.UserTagList.Find(temp => temp.TagLocalId == tag.TagLocalId);
                    if (ss != null)
                    {
                        ss.TagName = bb;
                        m_item.UpdateContent(ss);
                    }
                    else
                    {
                        m_item.UpdateContent(tag);
                    }

                }
                // OK is set only after the rename call returns. A TNException shows its message
                // and leaves the dialog open, and other exceptions are not caught here.
                DialogResult = DialogResult.OK;

            }
            catch (TNException wrong)
            {
                FrmMsg.ShowNormal(wrong.ShowMsg);
            }
        }
        /// <summary>
        /// 文本框内容发生变化时，监测文本框内输入的是否为虚拟符
        /// </summary>
        private void txtNewName_TextChanged(Object sender, EventArgs e)
        {
            if (mType == "Tag")
            {
                if (mUtils == null)
                {
                    mUtils = new TNUtils();
                }
                mUtils.SetTagString(txtNewName);
            }
        }

        private void txtNewName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyChar 13 is Enter, which reuses the button path; the null arguments are never read
            // by btnUpdate_Click.
            if (e.KeyChar == 13)
            {
                btnUpdate_Click(null, null);
            }
        }
    }
}
