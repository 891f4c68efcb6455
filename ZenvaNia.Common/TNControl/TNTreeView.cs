/*
 * Extends TreeView with its own selected node, LastSelectedNode, which is painted with
 * SystemColors.Highlight and is also set by a right-click. AfterSelect and the left and right
 * mouse-up handlers all go through SetLastSelectedNode, which resets the old node's color, colors
 * the new one and raises LastSelectedNodeChanged. A right-click also selects the node under the
 * pointer and raises ShowContentMenuStripEvent, and Space expands or collapses the selected
 * branch.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

namespace ZenvaNia.Common.TNControl
{
    public class TNTreeView:TreeView
    {
        /// <summary>
        ///  当前节点改变
        /// </summary>
        public event EventHandler<TreeViewEventArgs> LastSelectedNodeChanged;

        /// <summary>
        /// 右击需要现实菜单栏
        /// </summary>
        public event EventHandler<MouseEventArgs> ShowContentMenuStripEvent;

        public TreeNode LastSelectedNode { get; protected set; }

        /// <summary>
        /// Designer container, created in InitializeComponent and disposed only when disposing is
        /// true.
        /// </summary>
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public TNTreeView()
        {
            this.InitializeComponent();
            this.MouseUp += new MouseEventHandler(TNTreeView_MouseUp);
            this.AfterSelect += new TreeViewEventHandler(TNTreeView_AfterSelect);

            //添加Space事件
            this.KeyUp += new KeyEventHandler(TNTreeView_KeyUp);
        }

        /// <summary>
        /// 设置当前节点
        /// </summary>
        /// <param name="node">选择的节点</param>
        /// <param name="flag">是否发送选中事件</param>
        public void SetLastSelectedNode(TreeNode node,bool flag=true)
        {
            //如果已经选择了该节点 直接返回
            if (node!=null&&this.LastSelectedNode!=null&&node.Equals(this.LastSelectedNode))
            {
                // Choosing the node that is already current does nothing, so no second event is
                // raised when AfterSelect and MouseUp both report the same node.
                return;     
            }

            //设置颜色
            if (this.LastSelectedNode!=null&&this.LastSelectedNode.BackColor!=this.BackColor)
            {
                // The old node goes back to the tree's BackColor before the new one is colored;
                // passing null only clears the highlight.
                this.LastSelectedNode.BackColor = this.BackColor;
            }

            //设置当前节点
            this.LastSelectedNode = node;
            if (node!=null)
            {
                this.LastSelectedNode.BackColor = SystemColors.Highlight;
            }

            //向外发送事件
            if (flag && LastSelectedNodeChanged != null)
            {
                // For a null node, handlers receive null event args and must check for them.
                LastSelectedNodeChanged(this, node == null ? null : new TreeViewEventArgs(node));
            }   
        }

        private void TNTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            //改变选中节点的颜色
            this.SetLastSelectedNode(e.Node);
        }

        private void TNTreeView_MouseUp(Object sender, MouseEventArgs e)
        {
            //左击
            if (e.Button == MouseButtons.Left)
            {
                //改变选中节点的颜色
                this.SetLastSelectedNode((sender as TreeView).SelectedNode);
                return;
            }

            //像右击不会有节点被选中所以我们要判断右击是否选中节点了
            TreeNode node = (sender as TreeView).GetNodeAt(e.Location);
            // Any button other than left gets here; clicks on empty space are ignored.
            if (node==null)
            {
                return;
            }
            // Setting SelectedNode raises AfterSelect, which already calls SetLastSelectedNode, so
            // the call below then returns early.
            if (node!=(sender as TreeView).SelectedNode)
            {
                (sender as TreeView).SelectedNode = node;
            }
            
            //改变选中节点的颜色
            this.SetLastSelectedNode(node);

            //向外发送右击菜单事件
            if (ShowContentMenuStripEvent!=null)
            {
                ShowContentMenuStripEvent(this,e);
            }
        }

        private void TNTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                TreeNode node = (sender as TreeView).SelectedNode;
                // A leaf with a parent redirects to that parent, so Space on a child folds or
                // unfolds its branch; a top-level leaf has no children and nothing toggles.
                if (node !=null && node.Nodes.Count == 0 && node.Parent != null && node.Parent.Nodes.Count > 0)
                {
                    node = node.Parent;  //选择第一个节点时最上层的节点为它的父节点
                }
                if (node != null && node.Nodes.Count > 0)
                {
                    if (!node.IsExpanded)
                    {
                        //处理展开
                        node.Expand();
                    }
                    else if(node.IsExpanded)
                    {
                        //处理闭合
                        node.Collapse();
                    }
                }
            }       
        }
    }
}
