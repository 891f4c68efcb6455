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
    public class FrmSelectedCat : Form
    {
        private TreeView tvCat = new TreeView();
        private Button btnOK = new Button();

        public TNDataCategory SelectedCat
        {
            get { return tvCat.SelectedNode == null ? null : tvCat.SelectedNode.Tag as TNDataCategory; }
        }

        public FrmSelectedCat()
        {
            Text = "选择文件夹";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 360);
            tvCat.SetBounds(10, 10, 300, 300);
            tvCat.HideSelection = false;
            btnOK.Text = "确定";
            btnOK.Location = new Point(150, 322);
            btnOK.Enabled = false;
            btnOK.DialogResult = DialogResult.OK;
            Button btnCancel = new Button() { Text = "取消", Location = new Point(235, 322), DialogResult = DialogResult.Cancel };
            tvCat.AfterSelect += (sender, e) => btnOK.Enabled = SelectedCat != null && SelectedCat.CreatePriv == 1;
            Controls.AddRange(new Control[] { tvCat, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            foreach (TNDataProject pro in TNDataUser.S.UserProjectList)
            {
                TreeNode node = new TreeNode(pro.ProjectName) { Tag = pro };
                AddCatNodes(node.Nodes, pro.ProjectLocalId, 0);
                tvCat.Nodes.Add(node);
            }
            tvCat.ExpandAll();
        }

        private void AddCatNodes(TreeNodeCollection nodes, long projectLocalId, long pCatLocalId)
        {
            List<TNDataCategory> ls = TNDataUser.S.ProCatList.FindAll(cat => cat.Project != null && cat.Project.ProjectLocalId == projectLocalId
                && (pCatLocalId > 0 ? cat.PCatLocalId == pCatLocalId : cat.PCatLocalId < 1));
            foreach (TNDataCategory cat in ls)
            {
                TreeNode node = new TreeNode(cat.CatName) { Tag = cat };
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
