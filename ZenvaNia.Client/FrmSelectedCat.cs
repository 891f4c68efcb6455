/*
 * Shows a tree with each user project as a root and its categories nested by parent local id.
 * Categories without CreatePriv == 1 are grayed. OK is enabled only when the selected node holds
 * such a category, and the caller reads SelectedCat after OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 选择群组中的文件夹（复制笔记到群组），只有有创建权限的文件夹可以选
    /// </summary>
    public partial class FrmSelectedCat : Form
    {
        public TNDataCategory SelectedCat
        {
            // Project nodes carry a TNDataProject in Tag, so the "as" cast gives null for them.
            get { return tvCat.SelectedNode == null ? null : tvCat.SelectedNode.Tag as TNDataCategory; }
        }

        public FrmSelectedCat()
        {
            InitializeComponent();
            tvCat.AfterSelect += (sender, e) => btnOK.Enabled = SelectedCat != null && SelectedCat.CreatePriv == 1;
            foreach (TNDataProject pro in TNDataUser.S.UserProjectList)
            {
                TreeNode node = new TreeNode(pro.ProjectName) { Tag = pro };
                // Parent id 0 starts at the project's top-level categories.
                AddCatNodes(node.Nodes, pro.ProjectLocalId, 0);
                tvCat.Nodes.Add(node);
            }
            tvCat.ExpandAll();
        }

        private void AddCatNodes(TreeNodeCollection nodes, long projectLocalId, long pCatLocalId)
        {
            // A positive parent id matches its direct children, and otherwise categories with
            // PCatLocalId below 1 match. For example, 0 picks categories whose parent is 0 or -1,
            // and recursing with id 5 picks those whose parent is 5. Categories with a null
            // Project are skipped.
            List<TNDataCategory> ls = TNDataUser.S.ProCatList.FindAll(cat => cat.Project != null && cat.Project.ProjectLocalId == projectLocalId
                && (pCatLocalId > 0 ? cat.PCatLocalId == pCatLocalId : cat.PCatLocalId < 1));
            foreach (TNDataCategory cat in ls)
            {
                TreeNode node = new TreeNode(cat.CatName) { Tag = cat };
                // Categories without create permission stay visible, so their children can still
                // be reached, but they are drawn gray.
                if (cat.CreatePriv != 1)
                {
                    node.ForeColor = SystemColors.GrayText;
                }
                AddCatNodes(node.Nodes, projectLocalId, cat.CatLocalId);
                nodes.Add(node);
            }
        }
    }
}
