/*
 * Builds in-memory user data from the local database: it loads a user's projects, categories and
 * tags, fills in per-category and per-tag note counts, and returns note lists enriched with
 * attachments, tag objects and category objects. Every public method creates the shared TNFactory
 * field on first use and reaches all data access through it. The note-list methods share one
 * sequence: query the notes, map them to local ids, fetch attachments and note-tag id lists for
 * those ids, then swap ids for the caller's own tag and category objects so that notes share those
 * instances. A null or empty query result is returned as null rather than an empty list, and
 * failures inside a try block are rethrown as TNException.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;
using ZenvaNia.DbBase;

namespace ZenvaNia.Db
{
    /// <summary>
    /// 提供粗颗粒度的进行本地数据库下载上传的服务。
    /// </summary>
    public class TNIDownLoadImp : IDownLoad
    {
        /// <summary>
        /// Created by the null check at the start of whichever public method runs first, then
        /// reused by every later call on this instance.
        /// </summary>
        private TNFactory factory;

        /// <summary>
        /// The type argument selects what is refreshed on user. 0 refreshes everything. 1 refreshes
        /// categories outside any project, tags and the note counters. 2 refreshes projects and
        /// project categories. For any other value the category list is still loaded and counted,
        /// but nothing on user is changed.
        /// </summary>
        public void DownLoadFullUser(TNDataUser user, int type)
        {
            if(factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataProject> lsProject;
                // The project list is cleared even when the query returns null or empty, so user
                // ends with an empty list rather than stale projects.
                if (type == 0 || type == 2)
                {
                    lsProject = factory.GetIProject().GetProjectList(user.UserLocalId);
                    user.UserProjectList.Clear();
                    if(lsProject != null && lsProject.Count > 0)
                        user.UserProjectList.AddRange(lsProject);
                }

                int trashNoteNum = 0;
                // This reaches DownLoadFullCatList through the factory's IDownLoad rather than
                // this instance, so each category arrives with CatNoteNum filled from the count
                // query.
                List<TNDataCategory> lsCat = factory.GetIDownLoad().DownLoadFullCatList(user.UserLocalId);
                TNUtils.CalculateTotalNums(lsCat);
                if (type == 0 || type == 1)
                {
                    user.UserCatList.Clear();
                }
                if (type == 0 || type == 2)
                {
                    user.ProCatList.Clear();
                }
                if (lsCat != null && lsCat.Count > 0)
                {
                    foreach (TNDataCategory cat in lsCat)
                    {
                        // This sums the note counts of categories whose project id is below 1,
                        // meaning they belong to no project. For example, two such categories
                        // holding 3 and 5 notes give 8. The sum is later stored in UserNoteNum,
                        // not TrashNoteNum.
                        if (cat.Project != null && cat.Project.ProjectLocalId < 1)
                        {
                            trashNoteNum += cat.CatNoteNum;
                        }
                        if (type == 0 || type == 1)
                        {
                            // A category whose Project is null fails both this test and the
                            // project test below, so it is added to neither list.
                            if (cat.Project != null && cat.Project.ProjectLocalId < 1)//不属于任何项目
                                user.AddUserCat(cat, 0);
                        }
                        
                        if(type == 0 || type == 2)
                        {
                            // Project categories are passed to AddUserCat with 1, the others with
                            // 0, and the two tests cannot both hold for one category.
                            if (cat.Project != null && cat.Project.ProjectLocalId > 0)//属于项目
                                user.AddUserCat(cat, 1);
                        }
                    }
                }

                //将分类中的项目指向为项目列表中的同一对象以便减少空间占用
                if (type == 0 || type == 2)
                {
                    // Dictionary.Add throws on a repeated ProjectLocalId, and the catch below
                    // rethrows that as TNException, so project ids in UserProjectList must be
                    // unique.
                    Dictionary<long, TNDataProject> dic = new Dictionary<long, TNDataProject>();
                    foreach (TNDataProject pro in user.UserProjectList)
                    {
                        dic.Add(pro.ProjectLocalId, pro);
                    }
                    // Each project category's Project is replaced by the matching instance from
                    // UserProjectList, so a change to one project object is seen by all its
                    // categories. Categories whose project id is not in the list keep their own
                    // object.
                    foreach (TNDataCategory cat in user.ProCatList)
                    {
                        if (cat.Project.ProjectLocalId > 0 && dic.ContainsKey(cat.Project.ProjectLocalId))
                        {
                            cat.Project = dic[cat.Project.ProjectLocalId];
                        }
                    }
                }
                

                if(type == 0 || type == 1)
                {
                    // UserNoteNum receives the sum of no-project category counts built in the loop
                    // above.
                    user.UserNoteNum = trashNoteNum;
                    List<TNDataTag> lsTag = factory.GetIDownLoad().DownLoadFullTagList(user.UserLocalId);
                    user.UserTagList.Clear();
                    if (lsTag != null && lsTag.Count > 0)
                    {
                        user.AddUserTagRange(lsTag);
                    }

                    //initialize recycle note number
                    user.TrashNoteNum = factory.GetICalculate().CalculateTrashNoteNum(user.UserLocalId,0);

                    //initialize cat index
                    user.CatIndex = user.CatIndex;
                }
            }
            catch (System.Exception t)
            {
                // Only the message and the inner exception are carried over, tagged with this
                // class name and the "Db" layer.
                throw new TNException(t.Message,t,"TNIDownLoadImp","Db");
            }
        }

        /// <summary>
        /// Returns null when the tag query returns null. If the count query returns null, the tags
        /// come back with TagNoteNum untouched. Otherwise each tag found in the count map gets its
        /// count, so a map of {7: 4} sets tag 7 to 4, and unlisted tags keep their prior value.
        /// There is no try block here, so exceptions surface unwrapped unless the caller wraps
        /// them.
        /// </summary>
        public List<TNDataTag> DownLoadFullTagList(long userLocalId)
        {
            if(factory == null)
                factory = new TNFactory();

            List<TNDataTag> lsTag = factory.GetITag().GetTrueTagList(userLocalId);
            if (lsTag == null)
            {
                return null;
            }

            Dictionary<long, int> dicTag = factory.GetICalculate().CalculateTagId_NoteNum(userLocalId);
            if (dicTag == null)
            {
                return lsTag;
            }
            foreach (TNDataTag tag in lsTag)
            {
                if (dicTag.ContainsKey(tag.TagLocalId))
                {
                    tag.TagNoteNum = dicTag[tag.TagLocalId];
                }
            }


            return lsTag;
        }

        /// <summary>
        /// Mirrors DownLoadFullTagList for categories. It returns null when the category query
        /// returns null, and returns the list with counts unchanged when the count map is null.
        /// Otherwise CatNoteNum is set only for category ids present in the map.
        /// </summary>
        public List<TNDataCategory> DownLoadFullCatList(long userId)
        {
            if (factory == null)
                factory = new TNFactory();

            List<TNDataCategory> lsCat = factory.GetICategory().GetCategoryListByUserLocalId(userId);
            if (lsCat == null)
            {
                return null;
            }

            Dictionary<long, int> dicCat = factory.GetICalculate().CalculateCatId_NoteNum(userId);
            if (dicCat == null)
            {
                return lsCat;
            }
            
            foreach (TNDataCategory cat in lsCat)
            {
                if (dicCat.ContainsKey(cat.CatLocalId))
                {
                    cat.CatNoteNum = dicCat[cat.CatLocalId];
                }
            }
            return lsCat;
        }

        /// <summary>
        /// The project listing joins attachments and categories only. No note-tag lookup is made,
        /// so NoteTagList keeps whatever the note query put there.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByProject(TNDataProject project, List<TNDataCategory> catList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByProjectLocalId(project.ProjectLocalId, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                // The converter maps a null entry to -1, so the id list always has the same length
                // and order as lsNote.
                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                // Attachments are appended to each note's existing NoteAttList before the category
                // join.
                UniteNoteAndAtt(lsNote, dicAtt);


                // Each note's BelongCat is swapped for the matching object in catList, or set to
                // null when no category in catList has that id.
                UniteNoteAndCategory(lsNote, catList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// Unlike the list-based joins, every returned note here gets the passed cat object itself
        /// as BelongCat, with no id lookup.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByCat(TNDataCategory cat, List<TNDataTag> UserTagList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByCatID(cat.CatLocalId, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                // The same paging info passed to the note query is also handed to the note-tag
                // lookup.
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                // Tag ids are resolved against UserTagList. Ids missing from that list are
                // dropped, not turned into placeholder tags.
                UniteNoteAndNoteTag(lsNote, dicNoteTag, UserTagList);

                UniteNoteAndCategory(lsNote, cat);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// Notes carrying the given tag are joined with attachments, with tags from UserTagList and
        /// with categories from UserCatList, following the shared sequence.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByTag(TNDataTag tag, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByTagID(tag.TagLocalId, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndNoteTag(lsNote, dicNoteTag, UserTagList);

                UniteNoteAndCategory(lsNote, UserCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// Lists recycled notes for userId and resolves their categories against UserCatList. A
        /// note whose category is not in that list ends with BelongCat set to null.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByRecycle(long userId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByRecycle(userId, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndNoteTag(lsNote, dicNoteTag, UserTagList);

                UniteNoteAndCategory(lsNote, UserCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// The parameter order differs from the other user-level listings: the paging info comes
        /// before the category and tag lists.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByOpen(long userId, TNPageInfo pag, List<TNDataCategory> UserCatList, List<TNDataTag> UserTagList)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                 List<TNDataNote> lsNote = factory.GetINote().GetNoteListByOpen(userId, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndNoteTag(lsNote, dicNoteTag, UserTagList);

                UniteNoteAndCategory(lsNote, UserCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// nNotes bounds the query instead of a TNPageInfo, which is why null is passed as the
        /// paging argument to the note-tag lookup.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByLastUpdate(int nNotes, long userLocalId, List<TNDataCategory> UserCatList, List<TNDataTag> UserTagList)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByLastUpdate(nNotes, userLocalId);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, null);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndNoteTag(lsNote, dicNoteTag, UserTagList);

                UniteNoteAndCategory(lsNote, UserCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// This is the same shared sequence over every category of the user, with paging applied to
        /// the note query.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByAllCat(long userLocalId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByAllCat(userLocalId, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndNoteTag(lsNote, dicNoteTag, UserTagList);

                UniteNoteAndCategory(lsNote, UserCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// This overload filters by user and is paired with a project-scoped overload further down
        /// that takes a project id.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByKeyWords(long userLocalId, string keyWords, List<TNDataTag> userTagList, List<TNDataCategory> userCatList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                // The keywords are wrapped in % wildcards for a SQL LIKE match, so "plan" becomes
                // "%plan%". A null keyWords becomes "%%", because C# concatenation treats null as
                // an empty string.
                keyWords = "%" + keyWords + "%";
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByKeyWords(userLocalId, keyWords, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndNoteTag(lsNote, dicNoteTag, userTagList);

                UniteNoteAndCategory(lsNote, userCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// The time value goes straight to the note query, and the rest follows the shared enrich
        /// sequence.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByTime(long userLocalId, DateTime time, List<TNDataTag> userTagList, List<TNDataCategory> userCatList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByTime(userLocalId, time, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndNoteTag(lsNote, dicNoteTag, userTagList);

                UniteNoteAndCategory(lsNote, userCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// Only attachments are joined here. BelongCat and NoteTagList are left as the note query
        /// set them.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByNoteLocalIdList(List<long> noteLoacalIdList, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByNoteLocalIdList(noteLoacalIdList);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                // The attachment lookup uses the caller's id list, not ids read from the returned
                // notes. Notes are matched back by NoteLocalId, so requested ids with no note are
                // ignored.
                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLoacalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// This is the same shared sequence over notes across all of the user's tags.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByAllTag(long userLocalId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByAllTag(userLocalId, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> dicNoteTag = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndNoteTag(lsNote, dicNoteTag, UserTagList);

                UniteNoteAndCategory(lsNote, UserCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }

        /// <summary>
        /// This project-scoped keyword overload joins attachments and categories but makes no
        /// note-tag lookup.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByKeyWords(long projectLocalId, string keyWords,  List<TNDataCategory> userCatList, TNPageInfo pag)
        {
            if (factory == null)
                factory = new TNFactory();

            try
            {
                // The same % wrapping as the user-level keyword search applies here.
                keyWords = "%" + keyWords + "%";
                List<TNDataNote> lsNote = factory.GetINote().GetNoteListByProKeyWords(projectLocalId, keyWords, pag);
                if (lsNote == null || lsNote.Count == 0)
                {
                    return null;
                }

                List<long> noteLocalIdList = lsNote.ConvertAll<long>(ConverterTNDataNoteToLong);


                Dictionary<long, List<TNDataAttachment>> dicAtt = factory.GetIAttachment().GetAttListByNoteLocalIdList(noteLocalIdList);
                UniteNoteAndAtt(lsNote, dicAtt);

                UniteNoteAndCategory(lsNote, userCatList);
                return lsNote;
            }
            catch (Exception e)
            {
                throw new TNException("下载笔记列表失败", e, "TNIDownLoadImp", "Local");
            }
        }
        #region 辅助方法
        /// <summary>
        /// Used as the ConvertAll delegate, so a null note yields -1 instead of throwing.
        /// </summary>
        private long ConverterTNDataNoteToLong(TNDataNote note)
        {
            if (note == null)
            {
                return -1;
            }
            else
            {
                return note.NoteLocalId;
            }
        }
        /// <summary>
        /// 将笔记列表与对应附件列表联系起来
        /// </summary>
        /// <param name="lsNote"></param>
        /// <param name="dic"></param>
        private void UniteNoteAndAtt(List<TNDataNote> lsNote, Dictionary<long, List<TNDataAttachment>> dic)
        {
            // Returns early with notes unchanged when either side is null or empty.
            if (lsNote == null || lsNote.Count == 0 || dic == null || dic.Count == 0)
            {
                return;
            }

            foreach (TNDataNote note in lsNote)
            {
                if (dic.ContainsKey(note.NoteLocalId))
                {
                    // The note's attachments are appended to its existing NoteAttList, so that
                    // list must already be non-null.
                    note.NoteAttList.AddRange(dic[note.NoteLocalId]);
                }
            }
        }

        /// <summary>
        /// 将笔记中标签id的结果换为笔记的标签链表
        /// </summary>
        /// <param name="noteList"></param>
        /// <param name="dictionary"></param>
        /// <param name="UserTagList">原始的用户所有标签列表</param>
        private void UniteNoteAndNoteTag(List<TNDataNote> noteList, Dictionary<long, List<long>> dictionary, List<TNDataTag> UserTagList)
        {
            // Returns early when any input is null or empty, leaving every note's tag list as it
            // was.
            if (dictionary == null || dictionary.Count == 0 || noteList == null || noteList.Count == 0 || UserTagList == null || UserTagList.Count == 0)
            {
                return;
            }

            // Tags are indexed by TagLocalId, and for repeated ids the first tag in UserTagList
            // wins.
            SortedList<long, TNDataTag> tempDic = new SortedList<long, TNDataTag>();
            foreach (TNDataTag tag in UserTagList)
            {
                if (!tempDic.ContainsKey(tag.TagLocalId))
                {
                    tempDic.Add(tag.TagLocalId, tag);
                }
            }

            List<TNDataTag> tempList = null;
            foreach (TNDataNote note in noteList)
            {
                if (dictionary.ContainsKey(note.NoteLocalId))
                {
                    tempList = new List<TNDataTag>();
                    // For example, if note 10 maps to tag ids [3, 9] and only tag 3 exists in
                    // UserTagList, only tag 3 is appended to that note.
                    foreach (long tagId in dictionary[note.NoteLocalId])
                    {
                        if (tempDic.ContainsKey(tagId))
                        {
                            tempList.Add(tempDic[tagId]);
                        }
                    }
                    // Resolved tags are appended to the note's existing NoteTagList, never
                    // replacing it.
                    note.NoteTagList.AddRange(tempList);
                }
            }
        }

        /// <summary>
        /// When cat is null or there are no notes, nothing is changed.
        /// </summary>
        private void UniteNoteAndCategory(List<TNDataNote> noteList, TNDataCategory cat)
        {
            if (noteList == null || noteList.Count == 0 || cat == null)
            {
                return;
            }

            foreach (TNDataNote note in noteList)
            {
                note.BelongCat = cat;
            }
        }

        /// <summary>
        /// Returns early without touching BelongCat when either list is null or empty.
        /// </summary>
        private void UniteNoteAndCategory(List<TNDataNote> noteList, List<TNDataCategory> UserCatList)
        {
            if (noteList == null || noteList.Count == 0 || UserCatList == null || UserCatList.Count == 0)
            {
                return;
            }

            // Categories are indexed by CatLocalId, and for repeated ids the first category in the
            // list wins.
            SortedList<long, TNDataCategory> tempDic = new SortedList<long, TNDataCategory>();
            foreach (TNDataCategory cat in UserCatList)
            {
                if (!tempDic.ContainsKey(cat.CatLocalId))
                {
                    tempDic.Add(cat.CatLocalId, cat);
                }
            }

            foreach (TNDataNote tNDataNote in noteList)
            {
                // The note's BelongCat must be non-null on entry, because its CatLocalId is the
                // lookup key. For example, if a note's category id 4 is in the list, BelongCat
                // becomes that shared instance; if its id 6 is absent, BelongCat is set to null.
                if (tempDic.ContainsKey(tNDataNote.BelongCat.CatLocalId))
                {
                    tNDataNote.BelongCat = tempDic[tNDataNote.BelongCat.CatLocalId];
                }
                else
                {
                    tNDataNote.BelongCat = null;
                }
            }
        }
        #endregion

    }
}
