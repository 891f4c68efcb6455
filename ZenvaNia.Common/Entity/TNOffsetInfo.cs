/*
 * Keeps the attachments whose download is still pending during a sync, keyed by AttLocalId:
 * entries are added without duplicates, removed by id once fetched, and counted to report how many
 * remain.
 */
using System.Collections.Generic;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 偏移量信息
    /// </summary>
    public class TNOffsetInfo
    {
        private List<TNDataAttachment> m_DownloadAttList;

        /// <summary>
        /// 未下载的数量
        /// </summary>
        public int UnDownloadCount
        {
            get
            {
                return m_DownloadAttList.Count;
            }
        }

        public TNOffsetInfo()
        {
            m_DownloadAttList = new List<TNDataAttachment>();
        }

        /// <summary>
        /// 添加，未下载的
        /// </summary>
        /// <param name="att"></param>
        public void AddUnDownlaod(TNDataAttachment att)
        {
            if (att == null)
            {
                return;
            }

            // Duplicates are detected by AttLocalId, not by reference, so adding a second object
            // whose id is already present keeps the first one and ignores the new one.
            TNDataAttachment attOld = m_DownloadAttList.Find(delegate(TNDataAttachment t)
            {
                return t.AttLocalId == att.AttLocalId;
            });

            if (attOld == null)
            {
                m_DownloadAttList.Add(att);
            }
        }

        /// <summary>
        /// 删除已下载的数据
        /// </summary>
        /// <param name="attLocalId"></param>
        public void RemoveUnDownload(long attLocalId)
        {
            // RemoveAll drops every entry with that id; an id that is not in the list changes
            // nothing.
            m_DownloadAttList.RemoveAll(delegate(TNDataAttachment temp)
            {
                return temp.AttLocalId == attLocalId;
            });
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            m_DownloadAttList.Clear();
        }
    }
}
