/*
 * A Windows Forms user control whose fields hold its child controls: panels, split containers, a
 * category tree view, a list view, a document preview, several view buttons and three context
 * menus with their items. It also keeps a few state fields (an active button, a dragged tree node,
 * a loaded flag, two refresh flags and three handler delegates). Its Dispose override releases the
 * shared components container before base cleanup.
 */
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using ZenvaNia.Common;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;
using ZenvaNia.TagControlsList;

namespace ZenvaNia.Client
{
    public partial class PageCat : UserControl
    {
        /// <summary>
        /// Container for designer-created components; it stays null if none were added, which is
        /// why Dispose checks it before use.
        /// </summary>
        private IContainer components;
        private Panel pnlCatMain;
        private Panel pnlCatRight;
        private Panel pnlCatToolBar;
        private TNPanel btnCatDel;
        private TNPanel btnCatNewNote;
        private Panel pnlCatTop;
        private TNBorder pnlCatLeft;
        private TNLine linePageCat;
        private TNListView iconPageCat;
        private TNPanel btnCatNewCatTag;
        private TNProjectButton btnViewCat;
        private TNProjectButton btnViewTop;
        private TNProjectButton btnViewTag;
        private Panel pnlCatLeftBottom;
        /// <summary>
        /// Three separate context menus are declared (cms, cmsRecycle, cmsCategory), each with its
        /// own menu items, so the same action can appear as distinct items in more than one menu.
        /// </summary>
        private ContextMenuStrip cms;
        private ToolStripMenuItem tsmRename;
        private ToolStripMenuItem tsmMoveNoteTo;
        private ToolStripMenuItem tsmMoveCatTo;
        private ContextMenuStrip cmsRecycle;
        private ToolStripMenuItem tsmRevert;
        private Panel pnlCatList;
        private ToolStripMenuItem tsmClearRecycle;
        private ToolStripMenuItem tsmNewNote;
        private ToolStripMenuItem tsmNewCatAndTag;
        private ToolStripMenuItem tsmDel;
        private ToolStripMenuItem tsmSetDefault;
        private TNTreeView tvCat;
        private TNPanel btnSmall;
        private TNPanel btnBig;
        private ComboBox combRank;
        private ImageList imgList;
        private PreViewDocument preViewDocument;
        private TNPanel btnList;
        private SplitContainer split;
        private TNPanelEx tnPanelEx;
        private ToolStripMenuItem tsmRecycleViewNote;
        private ToolStripSeparator tssRecycle;
        private ToolStripMenuItem tsmItemViewNote;
        private ToolStripMenuItem tsmItemEditNote;
        private ToolStripSeparator tssIcon1;
        private ToolStripSeparator tssIcon2;
        private ToolStripMenuItem tsmCopyNoteLink;
        private ToolStripMenuItem tsmNoteProperty;
        private ToolStripMenuItem tsmShareNoteToGroup;
        private TNPanel btnThreeCol;
        private SplitContainer splitMain;
        private ContextMenuStrip cmsCategory;
        private ToolStripMenuItem tsmNewNoteCat;
        private ToolStripSeparator tssCat1;
        private ToolStripMenuItem tsmNewCatCat;
        private ToolStripMenuItem tsmNewChildCat;
        private ToolStripMenuItem tsmMoveCatToCat;
        private ToolStripMenuItem tsmUpdateCatCat;
        private ToolStripMenuItem tsmRemoveCatCat;
        private ToolStripMenuItem tsmSyncSingleCatCat;
        private ToolStripSeparator tssCat2;
        private ToolStripMenuItem tsmSetDefaultCat;
        private ToolStripMenuItem tsmRecycleNoteProperty;
        private ToolStripMenuItem tsmShareNote;
        private ToolStripMenuItem tsmShareNoteToQZone;
        private ToolStripMenuItem tsmShareNoteToSWeibo;
        private ToolStripMenuItem tsmShareNoteToQWeibo;
        private ToolStripMenuItem tsmShareNoteToRenren;
        private ToolStripMenuItem tsmShareNoteToPublic;
        private ToolStripMenuItem tsmShareNoteToEmail;
        private ToolStripMenuItem tsmSync;
        private TNProjectButton btnViewPublic;
        private ToolStripMenuItem tsmSendToDesktop;
        private ToolStripMenuItem tsmExport;
        private ToolStripMenuItem tsmExportToChm;
        private ToolStripMenuItem tsmExportToZip;
        private ToolStripMenuItem tsmTvCatHide;
        private ToolStripMenuItem tsmIconNoteHide;
        private ToolStripMenuItem tsmIconCatHide;
        /// <summary>
        /// Holds a TNProjectButton, the same type as the four view buttons below, so it can refer
        /// to any one of them.
        /// </summary>
        private TNProjectButton m_ActiveButton;
        /// <summary>
        /// Tree node reference kept across events; it is null until assigned.
        /// </summary>
        private TreeNode m_DragNode;
        /// <summary>
        /// Defaults to false as a field initialiser-free bool.
        /// </summary>
        private bool m_Loaded;
        /// <summary>
        /// Both refresh flags start true, unlike m_Loaded, so each list is treated as needing a
        /// refresh until the flag is cleared.
        /// </summary>
        private bool m_RefreshIconList = true;
        private bool m_RefreshLineList = true;
        /// <summary>
        /// Delegate fields are null until a handler is assigned, so invoking them needs a null
        /// check.
        /// </summary>
        private AddNoteHandler m_AddNoteHandler;
        private DeleteNoteHandler m_DeleteNoteHandler;
        private CopyNoteHandler m_CopyNoteHandler;

        /// <summary>
        /// Standard dispose pattern: managed resources are released only when disposing is true,
        /// meaning a call through Dispose() rather than the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Skipping the container when disposing is false avoids touching other managed objects
            // during finalisation.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            // Base cleanup runs last so the control's own components are released first.
            base.Dispose(disposing);
        }
    }
}
