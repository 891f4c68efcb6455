/*
 * Handles deleting notes and categories, switching the icon view mode and sort order, and
 * drag-and-drop between the note list (iconPageCat) and the category tree (tvCat).
 * iconPageCat_ItemDrag packs the selected notes as a List<TNListViewItem>. tvCat_DragOver uses the
 * same checks as tvCat_DragDrop to set the cursor effect and the SetDragNode highlight. A drop on
 * a category goes through DragToCategoryEvent to ChangeBelongCat, and a drop on the recycle node
 * goes through DragToRecycleEvent to DeleteCatAndNote. Tree-to-tree drags reorder sibling
 * categories or tags. Counters live in the shared TNDataUser.S, and the recycle view is recognised
 * from linePageCat.CurrentHistory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;

namespace ZenvaNia.Client
{
    public partial class PageCat : UserControl
        {
         #region    
            /// <summary>
            /// Sorts the items by Type into categories and notes and ignores items of any other
            /// type. Because Tag is cast with "as", a Tag of the wrong type adds null to the list.
            /// </summary>
            private void DeleteCatAndNote(List<TNListViewItem> lsItem,TNFactory factory)
            {   bool isDelCat=false,isDelNote=false;
                List<TNDataNote> lsNote = new List<TNDataNote>();
                List<TNDataCategory> lsCat = new List<TNDataCategory>();
                lsItem.ForEach(delegate(TNListViewItem item)
                {   if(item.Type==EIconType.Dir)
                        lsCat.Add(item.Tag as TNDataCategory);
                    else if (item.Type == EIconType.Note)
                        lsNote.Add(item.Tag as TNDataNote);
                });
                
                // isDelNote is set before the factory call, so the forms are closed, the handler
                // runs and the view refreshes even when the delete throws and only a message is
                // shown.
                if (lsNote.Count > 0)//笔记
                {   isDelNote = true;
                    // In the recycle view the notes are removed for good; in any other view they
                    // are moved to the recycle bin.
                    TNHistory h = linePageCat.CurrentHistory;
                    try
                    {   if (h != null && h.LineType == ELineType.RecyleCat)//删除
                        {   factory.GetINote().RemoveNoteList(lsNote);


                            // For example, with 10 notes in the trash, removing 3 leaves
                            // TrashNoteNum at 7.
                            TNDataUser.S.TrashNoteNum -= lsNote.Count;
                        }
                        else
                        {   
                            factory.GetINote().SetFalseNoteList(lsNote);//放回收箱
                            // Each note lowers its own category's count by one, so two notes from
                            // the same category lower it by two.
                            lsNote.ForEach(delegate(TNDataNote note)
                            {   TNDataUser.S.AddCatNum(ref note.BelongCat, -1,false);
                            });
                            TNDataUser.S.TrashNoteNum += lsNote.Count;
                        }
                    }
                    catch (TNException ex)
                    {   FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
                    }
                    // Open forms are closed by note id.
                    List<long> lsIdNoteDel = lsNote.ConvertAll(temp => temp.NoteLocalId);
                   ValdeRixUtils.S.CloseForm(lsIdNoteDel);
                   if (m_DeleteNoteHandler!=null)
                       m_DeleteNoteHandler(lsNote, -1, ETNDataType.Category);
                }
                if (lsCat.Count > 0)
                {
                    // The default category is the second argument to DelMoreCategory. If it is
                    // null, no category is deleted and isDelCat stays false.
                    TNDataCategory catRecycle = TNDataUser.S.GetDefaultCat();
                    if (catRecycle != null)
                    {   isDelCat = true;
                        foreach (TNDataCategory catDel in lsCat)
                        {   
                            // Each category has its own try, so one failure does not stop the
                            // rest. The tree node is removed only when DelMoreCategory did not
                            // throw.
                            try
                            {   factory.GetICategory().DelMoreCategory(catDel, catRecycle);
                                TreeNode nodeDel = TNUtils.Search(tvCat.Nodes, catDel);
                                if (nodeDel != null)
                                    nodeDel.Remove();
                            }
                            catch (TNException ex)
                            {   FrmMsg.ShowNormal(ex.ShowMsg.TrimStart('$'));
                            }
                        }
                        // Runs once after the loop, even if every category deletion failed.
                        factory.GetIDownLoad().DownLoadFullUser(TNDataUser.S, 1);
                    }
                }
                
                // The list, the preview and the category counts are refreshed once for the whole
                // batch.
                if (isDelCat || isDelNote)
                {
                    ReDownload();
                    SetNextNotePreView();
                    
                        TNDataUser.S.NotifyCatNumChanged(1);

                }
               
            }
        #endregion
        #region  内部事件
            //图标类型
            private void btnSmall_Click(object sender, EventArgs e)
            {   TNHistory h = linePageCat.CurrentHistory;
                if (h == null)
                    return;
                // Small is the fallback, so any sender other than btnBig, btnList or btnThreeCol
                // selects Small.
                EIconMode mode = EIconMode.Small;
                if (sender.Equals(btnBig))
                    mode = EIconMode.Big;
                else if (sender.Equals(btnList))
                    mode = EIconMode.List;
                else if (sender.Equals(btnThreeCol))
                    mode = EIconMode.ThreeCol;
                // Clicking the current mode again does nothing. The third argument tells SetMode
                // whether the tag view is showing.
                if (mode != iconPageCat.IconMode)
                {   
                    SetMode(mode, false, h.LineType == ELineType.Tag);
                    ReDownload();
                    SetFirstNotePreView();
                    iconPageCat.Focus();
                }
            }
          
            private void combRank_SelectedIndexChanged(object sender, EventArgs e)
            {
               // Each field takes two combo entries, so index = field * 2 + direction. For
               // example, index 5 gives mod 1 and multi 2, which is field 2 with sort type 1. This
               // needs the combo order to match the enum values.
               int index =(sender as ComboBox).SelectedIndex ;
               int mod = index % 2;
               int multi = (index-mod) / 2;
               TNAppParam.UserSetting.SortFieldNoteList =(ESortField)multi;
               TNAppParam.UserSetting.SortTypeNoteList =(ESortType)mod;
               ReDownload();
               iconPageCat.Focus();
            }
     #endregion
          
        #region  拖放--列表=>树
        /// <summary>
        /// Accepts either selected notes from the list or a dragged tree node.
        /// </summary>
        private void tvCat_DragDrop(object sender, DragEventArgs e)
        {
              if (e.Data.GetDataPresent(typeof(List<TNListViewItem>))||e.Data.GetDataPresent(typeof(TreeNode)))
              {   Point clientPoint = (sender as TreeView).PointToClient(new Point(e.X, e.Y));
                  TreeNode nodeNew = (sender as TreeView).GetNodeAt(clientPoint);
                  // A drop that misses every node returns here, before SetDragNode(null) at the
                  // end.
                  if (nodeNew == null)
                      return;
                  // Notes dropped on a category are moved there, and notes dropped on the node
                  // whose Tag text is "Recycle" are recycled. Other targets, tag nodes included,
                  // match neither branch and change nothing.
                  if (e.Data.GetDataPresent(typeof(List<TNListViewItem>)))
                  {   if(nodeNew.Tag is TNDataCategory)
                         DragToCategoryEvent(nodeNew.Tag as TNDataCategory, e.Data.GetData(typeof(List<TNListViewItem>)) as List<TNListViewItem>);
                      else if ((!(nodeNew.Tag is TNDataTag))&&nodeNew.Tag!=null&&nodeNew.Tag.ToString() == "Recycle")
                          DragToRecycleEvent(e.Data.GetData(typeof(List<TNListViewItem>)) as List<TNListViewItem>);
                  }
                  else
                  {     //从树图上移动到树图
                      TreeNode nodeSel=e.Data.GetData(typeof(TreeNode)) as TreeNode;
                      try
                      {  if(nodeNew.Tag is TNDataCategory)
                          {   if (nodeSel != null && nodeSel.Tag is TNDataCategory && (nodeSel.Tag as TNDataCategory).CatLocalId != (nodeNew.Tag as TNDataCategory).CatLocalId && (nodeSel.Tag as TNDataCategory).PCatLocalId == (nodeNew.Tag as TNDataCategory).PCatLocalId)
                              {    if(nodeSel.TreeView==null||!object.ReferenceEquals(tvCat,nodeSel.TreeView))
                                      FrmMsg.ShowNormal("移动的数据已发生更改，请重新移动!");
                                  else
                                  {   tvCat.SuspendLayout();
                                      // The index is read after the removal, so the dragged node
                                      // always lands just before the target. With siblings A, B,
                                      // C: dragging A onto C leaves B, C, so index 1 gives B, A,
                                      // C. Dragging C onto A gives index 0, so C, A, B.
                                      nodeSel.Remove();
                                      int index = nodeNew.Index;
                                      if (nodeNew.Parent != null)
                                      {
                                          nodeNew = nodeNew.Parent;
                                          nodeNew.Nodes.Insert(index, nodeSel);
                                      }
                                      else
                                          tvCat.Nodes.Insert(index, nodeSel);
                                      tvCat.ResumeLayout(true);
                                      tvCat.SelectedNode = nodeSel;
                                      tvCat.SetLastSelectedNode(nodeSel, true);
                                      // The new category order is stored both in the user data and
                                      // in the user settings, and then the category lists are
                                      // refreshed.
                                      TNDataUser.S.CatIndex=GetCatIndex();
                                      TNAppParam.UserSetting.CatIndex = TNDataUser.S.CatIndex;
                                      ValdeRixUtils.S.RefreshCatList(ETNDataType.Category);
                                  }
                              }
                          }
                          else if (nodeNew.Tag is TNDataTag && nodeSel != null && nodeSel.Tag is TNDataTag && (nodeSel.Tag as TNDataTag).TagLocalId != (nodeNew.Tag as TNDataTag).TagLocalId)
                          {   if(!tvCat.Nodes[1].Nodes.Contains(nodeSel))
                              FrmMsg.ShowNormal("移动的数据已发生更改，请重新移动!");
                              else
                              {   nodeSel.Remove();
                                  // The same just-before-the-target rule as for categories
                                  // applies, because the removal happens before the index is read.
                                  tvCat.Nodes[1].Nodes.Insert(nodeNew.Index, nodeSel);
                                  tvCat.SelectedNode = nodeSel;
                                  tvCat.SetLastSelectedNode(nodeSel, true);
                              }
                          }
                      }
                      catch (Exception ex)
                      {   Console.WriteLine(ex.Message);
                      }

                
                  }
                  // Clears the drop highlight after every drop that reaches this point.
                  SetDragNode(null);
              }
        }
        private void tvCat_DragLeave(object sender, EventArgs e)
        {     
                // Removes the highlight when the cursor leaves the tree.
                SetDragNode(null);
        }
        private void tvCat_DragOver(object sender, DragEventArgs e)
        {   Point clientPoint = (sender as TreeView).PointToClient(new Point(e.X, e.Y));
            // The outcome depends on the node under the cursor, turned from screen to tree
            // coordinates.
            TreeNode nodeNew = (sender as TreeView).GetNodeAt(clientPoint);
            if (nodeNew == null)
            {   e.Effect = DragDropEffects.None;
                return;
            }

            if (e.Data.GetDataPresent(typeof(List<TNListViewItem>)))
            {   if ((nodeNew.Tag is TNDataCategory)||(nodeNew.Tag is TNDataTag)||(nodeNew.Tag!=null&&nodeNew.Tag.ToString()=="Recycle"))
                {   e.Effect = DragDropEffects.Move;
                    SetDragNode(nodeNew);
                }
                else
                {   e.Effect = DragDropEffects.None;
                    SetDragNode(null);
                }
            }
            else if( e.Data.GetDataPresent(typeof(TreeNode)))
            {  TreeNode nodeSel = e.Data.GetData(typeof(TreeNode)) as TreeNode;
               // A dragged node is allowed only over a sibling category or another tag. Every
               // other case shows no effect and clears the highlight.
               if (nodeNew.Tag is TNDataCategory)
               { if(nodeSel != null && nodeSel.Tag is TNDataCategory&&((nodeSel.Tag as TNDataCategory).CatLocalId!=(nodeNew.Tag as TNDataCategory).CatLocalId&&(nodeSel.Tag as TNDataCategory).PCatLocalId==(nodeNew.Tag as TNDataCategory).PCatLocalId))
                   {    e.Effect=DragDropEffects.Move;
                        SetDragNode(nodeNew);
                   }
                   else
                   {    e.Effect = DragDropEffects.None;
                        SetDragNode(null);
                   }
               }
               else  if (nodeNew.Tag is TNDataTag )
               {  if(nodeSel != null && nodeSel.Tag is TNDataTag&& (nodeSel.Tag as TNDataTag).TagLocalId != (nodeNew.Tag as TNDataTag).TagLocalId)
                   {    e.Effect=DragDropEffects.Move;
                        SetDragNode(nodeNew);
                   }
                   else
                   {    e.Effect = DragDropEffects.None;
                        SetDragNode(null);
                   }
               }
               else
               {  e.Effect = DragDropEffects.None;
                  SetDragNode(null);
               }

            }
            else
            {   e.Effect = DragDropEffects.None;
                SetDragNode(null);
            }
                 
        }

        /// <summary>
        /// Only left-button drags of tag or category nodes start. The payload is the TreeNode
        /// itself, which the drop handlers read by type.
        /// </summary>
        private void tvCat_ItemDrag(object sender, ItemDragEventArgs e)
        {   if (e.Button == MouseButtons.Left && e.Item is TreeNode)
            {   if ((e.Item as TreeNode).Tag is TNDataTag || (e.Item as TreeNode).Tag is TNDataCategory)
                    (sender as TreeView).DoDragDrop(e.Item as TreeNode, DragDropEffects.All);
            }
        }
        private void iconPageCat_ItemDrag(object sender, ItemDragEventArgs e)
        {   TNHistory h = linePageCat.CurrentHistory;
            // No drag starts in the recycle view, when there is no current history, or when
            // nothing is selected.
            if (e.Button == MouseButtons.Left && (iconPageCat as TNListView).SelectedItems.Count > 0 && h != null && h.LineType != ELineType.RecyleCat)
            {
                List<TNListViewItem> lsCat = new List<TNListViewItem>();
                 List<TNListViewItem> lsNote = new List<TNListViewItem>();
                foreach (TNListViewItem item in iconPageCat.SelectedItems)
                {
                    if (item != null)
                    {
                        if (item.Type == EIconType.Note)
                            lsNote.Add(item);
                        else  if(item.Type==EIconType.Dir)
                            lsCat.Add(item);
                    }
                }
               // If the selection holds any folder, the whole drag is refused, notes included.
               if(lsCat.Count>0)
               {   FrmMsg.ShowNormal("不可以移动文件夹!");
                   return;
               }
                if (lsNote.Count >0)
                   iconPageCat.DoDragDrop(lsNote, DragDropEffects.Move);
            }
        }
        #endregion
      #region   普通函数
        /// <summary>
        /// Asks for confirmation first, then checks whether the list has changed, and then deletes
        /// using a new factory.
        /// </summary>
        private void DragToRecycleEvent(List<TNListViewItem> itemList)
        {      
                if (itemList == null || itemList.Count == 0)
                    return;
                DialogResult dr = FrmMsg.ShowYesNo(string.Format("您是否要将{0}条笔记放置到回收站?", itemList.Count));
                if (dr != DialogResult.Yes)
                    return;
                // Only the first item is checked, as a sign that the list has not been reloaded
                // since the drag.
                if (!iconPageCat.Items.Contains(itemList[0]))
                {   FrmMsg.ShowNormal("移动的数据已发生更改，请重新移动!");
                    return;
                }

                TNFactory factory = new TNFactory();
                DeleteCatAndNote(itemList, factory);
         }
        /// <summary>
        /// The checks run in order: the folder's write permission, then whether the list changed,
        /// then the user's confirmation. Only after all three is ChangeBelongCat called.
        /// </summary>
        private void DragToCategoryEvent(TNDataCategory catNew, List<TNListViewItem> itemList)
        {                   
                if (itemList == null || itemList.Count == 0 || catNew == null)
                    return;
                // A WritePriv of zero blocks the move and shows the folder name in the message.
                if (catNew.WritePriv == 0)
                {   FrmMsg.ShowNormal(string.Format("不能移动笔记\r\n您在文件夹[{0}]中没有修改权限!", catNew.CatName));
                    return;
                }
                if (!iconPageCat.Items.Contains(itemList[0]))
                {   FrmMsg.ShowNormal("移动的数据已发生更改，请重新移动!");
                    return;
                }
                DialogResult dr = FrmMsg.ShowYesNo(string.Format("您是否要移动{0}条笔记到[{1}]文件夹?", itemList.Count, catNew.CatName));
                if (dr != DialogResult.Yes)
                    return;
                ChangeBelongCat(itemList, catNew);
          }
      #endregion
        #region   //选中时预览//编辑(选中时)
        private void preViewDocument_EditNoteEvent(object sender, EventArgs e)
        {
            // The event's sender is the note itself; any other sender is ignored.
            TNDataNote note = sender as TNDataNote;
            if (note != null)
            {
                ValdeRixUtils.S.ShowNote(note.NoteLocalId, true, 0, 0);
            }
        }
        #endregion
      
    }
}
