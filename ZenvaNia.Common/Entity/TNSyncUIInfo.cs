/*
 * Collects what the UI must refresh after a sync: boolean refresh flags and three lists of note
 * local ids, for uploaded notes, downloaded notes and notes with downloaded attachments. The add
 * methods keep each list free of duplicates, and ResetParam starts fresh lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 界面数据信息
    /// </summary>
    public class TNSyncUIInfo
    {
        public bool IsRefreshCacheList;
        public bool IsRefreshNoteList;
        public bool IsRefreshDefaultCat;
        public bool IsRefreshAttList;
        public bool IsRefreshLeftList;
        public bool IsRefreshUserInfo;

        //上传Note记录
        private List<long> mUpNoteLocalIdList;
        //下载Note记录
        private List<long> mDownNoteLocalIdList;
        //下载专有文件Note记录
        private List<long> mDownAttNoteLocalIdList;

        public List<long> UpNoteLocalIdList
        {
            get
            {
                return mUpNoteLocalIdList;
            }
        }

        public List<long> DownNoteLocalIdList
        {
            get
            {
                return mDownNoteLocalIdList;
            }
        }

        public List<long> DownAttNoteLocalIdList
        {
            get
            {
                return mDownAttNoteLocalIdList;
            }
        }

        /// <summary>
        /// Contains scans the list, so each add takes time linear in the number of ids already
        /// recorded; a repeated id is ignored.
        /// </summary>
        public void AddUpNote(long noteLocalId)
        {
            if (!mUpNoteLocalIdList.Contains(noteLocalId))
            {
                mUpNoteLocalIdList.Add(noteLocalId);
            }
        }

        public void AddDownNote(long noteLocalId)
        {
            if (!mDownNoteLocalIdList.Contains(noteLocalId))
            {
                mDownNoteLocalIdList.Add(noteLocalId);
            }
        }

        public void AddDownAttNote(long noteLocalId)
        {
            if (!mDownAttNoteLocalIdList.Contains(noteLocalId))
            {
                mDownAttNoteLocalIdList.Add(noteLocalId);
            }
        }

        public TNSyncUIInfo()
        {
            ResetParam();
        }

        /// <summary>
        /// Only IsRefreshCacheList, IsRefreshNoteList and IsRefreshDefaultCat are cleared;
        /// IsRefreshAttList, IsRefreshLeftList and IsRefreshUserInfo keep their values.
        /// </summary>
        public void ResetParam()
        {
            IsRefreshCacheList = false;
            IsRefreshNoteList = false;
            IsRefreshDefaultCat = false;

            // New lists are assigned rather than cleared, so a list that a caller got earlier
            // through a property still holds the old ids.
            mUpNoteLocalIdList = new List<long>();
            mDownNoteLocalIdList = new List<long>();
            mDownAttNoteLocalIdList = new List<long>();
        }
    }
}
