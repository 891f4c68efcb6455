/*
 * Catches ListView begin-drag notifications that are reflected back to the control and drops them
 * when the reported item index is past the end of Items, so no drag starts for a nonexistent item.
 */
namespace ZenvaNia.Common.TNControl
{
	public partial class TNListView : System.Windows.Forms.ListView
	{
		private struct PointStruct
		{
			public long x;
			public long y;
		}
		private struct NMHDR
		{
			public System.IntPtr hwndFrom;
			public int idFrom;
			public int code;
		}
		private struct NMLISTVIEW
		{
			public TNListView.NMHDR hdr;
			public int iItem;
			public int iSubItem;
			public int uNewState;
			public int uOldState;
			public int uChanged;
			public TNListView.PointStruct ptAction;
			public System.IntPtr lParam;
		}
		private const int WM_NOTIFY = 78;
		private const int CCM_FIRST = 8192;
		private const int CCM_NOTIFY = 8270;
		private const int LVN_FIRST = -100;
		private const int LVN_BEGINDRAG = -109;
		private const int LVN_BEGINRDRAG = -111;
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			TNListView.NMHDR nMHDR = default(TNListView.NMHDR);
			TNListView.NMLISTVIEW nMLISTVIEW = default(TNListView.NMLISTVIEW);
			// 8270 is CCM_NOTIFY, CCM_FIRST (8192) plus WM_NOTIFY (78), the reflected form of the
			// notify message.
			if (m.Msg == 8270)
			{
				nMHDR = (TNListView.NMHDR)m.GetLParam(typeof(TNListView.NMHDR));
				// -109 and -111 are LVN_BEGINDRAG and LVN_BEGINRDRAG, for left-button and
				// right-button drags.
				if (nMHDR.code == -109 || nMHDR.code == -111)
				{
					nMLISTVIEW = (TNListView.NMLISTVIEW)m.GetLParam(typeof(TNListView.NMLISTVIEW));
					// Returning without calling base.WndProc swallows the notification; any index
					// equal to or above Items.Count names no item.
					if (nMLISTVIEW.iItem >= this.Items.Count)
					{
						return;
					}
				}
			}
			base.WndProc(ref m);
		}
	}
}
