/*
 * A user control that shows a read-only text box beside a drop button; clicking either one opens a
 * small owned form holding a tree view, placed just below the control. A left click on a node's
 * text asks PreSelected whether the node may be chosen, records it as the selection if so, and
 * closes the drop-down either way. The drop-down form also hides itself whenever it loses
 * activation. Most appearance properties pass straight through to the inner tree view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TreeComboBox
{
    /// <summary>
    /// 选择节点前调用，返回 false 则不选择该节点
    /// </summary>
    public delegate bool PreSelectedNode(TreeNode node);

    /// <summary>
    /// 下拉框，下拉部分为一棵树
    /// </summary>
    public partial class TreeComboBox : UserControl
    {
        /// <summary>
        /// The accepted selection, changed only through SelectedNode, so a node that PreSelected
        /// rejects never lands here.
        /// </summary>
        private TreeNode mSelectedNode;

        public event PreSelectedNode PreSelected;

        public TreeNodeCollection Nodes
        {
            get { return tvNodes.Nodes; }
        }

        public TreeNode SelectedNode
        {
            get { return mSelectedNode; }
            set
            {
                mSelectedNode = value;
                tvNodes.SelectedNode = value;
                // A null value clears the text box instead of reading Text from the node.
                txtSelected.Text = value == null ? "" : value.Text;
            }
        }

        public ImageList ImageList
        {
            get { return tvNodes.ImageList; }
            set { tvNodes.ImageList = value; }
        }

        public int MaxDropDownItems { get; set; }

        public bool ShowLines
        {
            get { return tvNodes.ShowLines; }
            set { tvNodes.ShowLines = value; }
        }

        public bool ShowNodeToolTips
        {
            get { return tvNodes.ShowNodeToolTips; }
            set { tvNodes.ShowNodeToolTips = value; }
        }

        public bool ShowPlusMinus
        {
            get { return tvNodes.ShowPlusMinus; }
            set { tvNodes.ShowPlusMinus = value; }
        }

        public bool ShowRootLines
        {
            get { return tvNodes.ShowRootLines; }
            set { tvNodes.ShowRootLines = value; }
        }

        public int TreeViewIndent
        {
            get { return tvNodes.Indent; }
            set { tvNodes.Indent = value; }
        }

        public int TreeViewWidth { get; set; }

        public TreeComboBox()
        {
            InitializeComponent();
            MaxDropDownItems = 8;
            TreeViewWidth = 200;
            dropDown.Deactivate += (s, e) => dropDown.Hide();

            btnDrop.Click += (s, e) => ShowDropDown();
            txtSelected.Click += (s, e) => ShowDropDown();
            tvNodes.NodeMouseClick += (s, e) =>
            {
                // 只响应点在节点文字上的单击，点加减号只展开/折叠
                if (e.Button != MouseButtons.Left || (e.Node.Bounds.Width > 0 && !e.Node.Bounds.Contains(e.Location)))
                {
                    return;
                }
                // With no handler attached, every clicked node is accepted.
                if (PreSelected == null || PreSelected(e.Node))
                {
                    SelectedNode = e.Node;
                }
                dropDown.Hide();
            };
        }

        private void ShowDropDown()
        {
            // The height fits MaxDropDownItems rows, never fewer than one, plus 4 pixels: 8 items
            // at ItemHeight 16 give 8*16+4 = 132.
            dropDown.ClientSize = new Size(TreeViewWidth, Math.Max(1, MaxDropDownItems) * tvNodes.ItemHeight + 4);
            dropDown.Location = PointToScreen(new Point(0, Height));
            tvNodes.ExpandAll();
            // Showing it with the host form as owner keeps the drop-down above that form.
            dropDown.Show(FindForm());
        }
    }
}
