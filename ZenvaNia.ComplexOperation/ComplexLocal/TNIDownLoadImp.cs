/*
 * Loads a user's categories, tags and notes from a local store through a TNFactory and attaches
 * related objects to them in memory. DownLoadFullUser fills a user object in place: its category
 * and tag lists come from the IDownLoad returned by TNDownloadFactory, and its note and trash
 * counts are set from those results and from the local calculator. Each note-list loader runs the
 * same pipeline: fetch one page of notes, look up the tag ids of those notes, and swap in the
 * caller's tag and category objects. Both factory fields are created on first use and kept for
 * later calls on the same instance. Every count assignment clears IsTriggerEvent for the write and
 * sets it back to true afterwards.
 */
using ZenvaNia.Base.Entity;
using ZenvaNia.Local;
using System;
using System.Collections.Generic;

namespace ZenvaNia.ComplexOperation.ComplexLocal
{
    public class TNIDownLoadImp:IDownLoad
    {
        /// <summary>
        /// Created lazily at the top of every public method, so whichever method runs first creates
        /// it and later calls reuse it.
        /// </summary>
        private TNFactory factory = null;
        /// <summary>
        /// Read only by DownLoadFullUser, which gets the category and tag lists through it rather
        /// than through factory.
        /// </summary>
        private TNDownloadFactory complexFactory = null;
        /// <summary>
        /// Mutates the given user in this order: categories, total note count, tags, then trash
        /// count. Any exception, including one from a null user, is rethrown as a TNException that
        /// keeps the original message and inner exception.
        /// </summary>
        public void DownLoadFullUser(TNDataUser user)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            
         
            if (complexFactory == null)
            {
                complexFactory = new TNDownloadFactory();
            }
            try
            {
                int totalNoteNum = 0;
                //下载分类列表
                if (user.UserCatList == null)
                {
                    user.UserCatList = new List<TNDataCategory>();
                }
                List<TNDataCategory> tempCats = this.complexFactory.GetIDownLoad().DownLoadFullCatList(user.UserLocalId);
                // The list is cleared before refilling, so repeated calls replace the categories
                // instead of appending to them. If the loader returns null, the list stays empty
                // and the total remains 0.
                user.UserCatList.Clear();
                if (tempCats != null)
                {
                    user.UserCatList.AddRange(tempCats);
                    foreach (TNDataCategory cat in tempCats)
                    {
                        // The total is the sum of the per-category counts. For example, categories
                        // holding 3, 0 and 5 notes give UserNoteNum 8.
                        totalNoteNum = totalNoteNum + cat.CatNoteNum;
                    }
                }

                // user下载笔记总量
                user.IsTriggerEvent = false;
                // IsTriggerEvent is false only while the count is written and ends up true,
                // whatever its value was before the call.
                user.UserNoteNum = totalNoteNum;
                user.IsTriggerEvent = true;
                //下载标签列表
                if (user.UserTagList == null)
                {
                    user.UserTagList = new List<TNDataTag>();
                }
                List<TNDataTag> tempTags = this.complexFactory.GetIDownLoad().DownLoadFullTagList(user.UserLocalId);
                user.UserTagList.Clear();
                if (tempTags!=null)
                {
                    user.UserTagList.AddRange(tempTags);
                }
                
                // 下载回收站笔记数量
                user.IsTriggerEvent = false;
                // The trash count comes straight from the local calculator, not from the IDownLoad
                // used for categories and tags.
                user.TrashNoteNum = factory.GetICalculate().CalculateTrashNoteNum(user.UserLocalId);
                user.IsTriggerEvent = true;
            }
            catch (Exception ex)
            {
                throw new TNException(ex.Message, ex, "ImplementIDownLoad", "Client");
            }
        }

        /// <summary>
        /// Unlike the note loaders, this method has no try block, so store exceptions reach the
        /// caller unwrapped. It returns null only when the tag query yields null; otherwise it
        /// returns the queried tags with counts merged in.
        /// </summary>
        public List<TNDataTag> DownLoadFullTagList(long userId)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            // step1  本地通过userId获得所有的非删除的真实标签数据
            List<TNDataTag> tagList = this.factory.GetITag().GetTrueTagList(userId);
            if (tagList == null)
            {
                return null;
            }
            // step2  本地统计所有的非删除的标签对应的非删除的笔记数量
            Dictionary<long, int> dictionary = this.factory.GetICalculate().CalculateTagId_NoteNum(userId);
            if (dictionary == null)
            {// 如果数量大于0的标签数据全部为空 直接返回标签数据
                // With no count map, the tags are returned with whatever TagNoteNum the store gave
                // them.
                return tagList;
            }
            // step3 设置标签数据对应的笔记数量
            foreach (TNDataTag tag in tagList)
            {
                // Only tags with an entry in the map get a new count; the others keep their
                // existing value. For example, map {7: 2} with tags 7 and 9 sets tag 7 to 2 and
                // leaves tag 9 unchanged.
                if (dictionary.ContainsKey(tag.TagLocalId))
                {
                    tag.IsTriggerEvent = false;
                    tag.TagNoteNum = dictionary[tag.TagLocalId];
                    tag.IsTriggerEvent = true;
                }
            }
            return tagList;
        }

        /// <summary>
        /// Mirrors DownLoadFullTagList for categories. It returns null when the category query
        /// yields null, and otherwise merges per-category counts. Exceptions are not wrapped here
        /// either.
        /// </summary>
        public List<TNDataCategory> DownLoadFullCatList(long userId)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            // step1  本地通过userId获得所有的非删除的真实目录数据
            List<TNDataCategory> catList = this.factory.GetICategory().GetTrueCategoryList(userId);
            if (catList == null)
            {
                return null;
            }
            // step2  本地统计所有的非删除的目录对应的非删除的笔记数量
            Dictionary<long, int> dictionary = this.factory.GetICalculate().CalculateCatId_NoteNum(userId);
            if (dictionary == null)
            {// 如果数量大于0的分类数据全部为空 直接返回分类数据
                return catList;
            }
            // step3 设置分类数据对应的笔记数量
            foreach (TNDataCategory cat in catList)
            {
                // For example, map {4: 5} with categories 4 and 6 sets category 4 to 5 and leaves
                // category 6 unchanged. DownLoadFullUser sums these values.
                if (dictionary.ContainsKey(cat.CatLocalId))
                {
                    cat.IsTriggerEvent = false;
                    cat.CatNoteNum = dictionary[cat.CatLocalId];
                    cat.IsTriggerEvent = true;
                }
            }
            return catList;
        }

        /// <summary>
        /// Returns null, not an empty list, when the page holds no notes, so callers must check for
        /// null. Every returned note gets the passed category object itself as BelongCat.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByCat(TNDataCategory cat, List<TNDataTag> UserTagList, TNPageInfo pag)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            try
            {
                // step1 下载分类下所有的笔记列表
                List<TNDataNote> noteList = factory.GetINote().GetNoteListByCatID(cat.CatLocalId, pag); // 获得笔记列表
                // Returning here skips the tag-map query entirely when there are no notes.
                if (noteList == null || noteList.Count == 0)
                {
                    return null;
                }

                // 下载笔记与标签映射表
                List<long> noteLocalIdList = noteList.ConvertAll<long>(ConverterTNDataNoteToLong); // 获得id号列表
                // The same paging object is passed to both the note query and the tag-map query.
                Dictionary<long, List<long>> noteTagMap = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag); // 获得映射表

                // step2 一一赋值 直接关联 提高速度
                UniteNoteAndNoteTag(noteList, noteTagMap, UserTagList);
                // This picks the single-category overload, which assigns cat without any id
                // lookup.
                UniteNoteAndCategory(noteList, cat);
                return noteList;
            }
            catch (Exception ex)
            {
                throw new TNException("下载笔记列表失败", ex, "ImplementIDownLoad", "Local");
            }

        }

        /// <summary>
        /// Same pipeline as DownLoadNoteListByCat, but notes are selected by tag id. Each note's
        /// category is resolved against UserCatList rather than set from a single object.
        /// </summary>
        public List<TNDataNote> DownLoadNoteListByTag(TNDataTag tag, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            try
            {
                List<TNDataNote> noteList = factory.GetINote().GetNoteListByTagID(tag.TagLocalId, pag);
                if (noteList == null || noteList.Count == 0)
                {
                    return null;
                }

                // 下载笔记标签映射表
                List<long> noteLocalIdList = noteList.ConvertAll<long>(ConverterTNDataNoteToLong);
                Dictionary<long, List<long>> noteTagMap = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag);

                // step2 一一赋值 直接关联 提高速度
                UniteNoteAndNoteTag(noteList, noteTagMap, UserTagList);
                // The list overload replaces each note's BelongCat with the caller's object that
                // has the same id, or with null if UserCatList has no such id.
                UniteNoteAndCategory(noteList, UserCatList);
                return noteList;
            }
            catch (Exception ex)
            {
                throw new TNException("下载笔记列表失败", ex, "ImplementIDownLoad", "Local");
            }
        }

        // 根据userId 下载回收站笔记列表
        public List<TNDataNote> DownLoadNoteListByRecycle(long userId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            try
            {
                // step1 下载回收站的笔记列表
                List<TNDataNote> noteList = factory.GetINote().GetNoteListByRecycle(userId, pag); // 获得笔记列表
                if (noteList == null || noteList.Count == 0)
                {
                    return null;
                }

                // 下载笔记与标签映射表
                List<long> noteLocalIdList = noteList.ConvertAll<long>(ConverterTNDataNoteToLong); // 获得id号列表
                Dictionary<long, List<long>> noteTagMap = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag); // 获得映射表

                // step2 一一赋值 直接关联 提高速度
                UniteNoteAndNoteTag(noteList, noteTagMap, UserTagList);
                UniteNoteAndCategory(noteList, UserCatList);
                return noteList;
            }
            catch (Exception ex)
            {
                throw new TNException("下载笔记列表失败", ex, "ImplementIDownLoad", "Local");
            }
        }

        // 根据userId 下载所有的未删除的笔记列表
        public List<TNDataNote> DownLoadNoteListByAllCat(long userId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            try
            {
                // step1 下载所有分类下的笔记列表
                List<TNDataNote> noteList = factory.GetINote().GetNoteListByAllCat(userId, pag); // 获得笔记列表
                if (noteList == null || noteList.Count == 0)
                {
                    return null;
                }
                // 下载笔记与标签映射表
                List<long> noteLocalIdList = noteList.ConvertAll<long>(ConverterTNDataNoteToLong); // 获得id号列表
                Dictionary<long, List<long>> noteTagMap = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag); // 获得映射表

                // step2 一一赋值 直接关联 提高速度
                UniteNoteAndNoteTag(noteList, noteTagMap, UserTagList);
                UniteNoteAndCategory(noteList, UserCatList);
                return noteList;
            }
            catch (Exception ex)
            {
                throw new TNException("下载笔记列表失败", ex, "ImplementIDownLoad", "Local");
            }
        }

        public List<TNDataNote> DownLoadNoteListByKeyWords(long userLocalId, string keyWords, List<TNDataTag> userTagList, List<TNDataCategory> userCatList, TNPageInfo pag)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            try
            {
                // The keywords are wrapped in percent signs before the query. For example, "abc"
                // becomes "%abc%", and a null keyWords becomes "%%" because string concatenation
                // treats null as empty.
                keyWords = "%" + keyWords + "%";
                List<TNDataNote> noteList = factory.GetINote().GetNoteListByKeyWords(userLocalId, keyWords, pag); // 获得笔记列表
                if (noteList == null || noteList.Count == 0)
                {
                    return null;
                }
                // 下载笔记与标签映射表
                List<long> noteLocalIdList = noteList.ConvertAll<long>(ConverterTNDataNoteToLong); // 获得id号列表
                Dictionary<long, List<long>> noteTagMap = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag); // 获得映射表

                // step2 一一赋值 直接关联 提高速度
                UniteNoteAndNoteTag(noteList, noteTagMap, userTagList);
                UniteNoteAndCategory(noteList, userCatList);
                return noteList;
            }
            catch (Exception ex)
            {
                throw new TNException("下载笔记列表失败", ex, "ImplementIDownLoad", "Local");
            }

        }

        public List<TNDataNote> DownLoadNoteListByNoteLocalIdList(List<long> noteLoacalIdList, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            try
            {
                // Here the tag map is queried with the caller's id list, not with the ids of the
                // notes returned. Map entries for ids with no returned note are harmless, because
                // the merge only looks up the notes it was given.
                List<TNDataNote> noteList = factory.GetINote().GetNoteListByNoteLocalIdList(noteLoacalIdList, pag); // 获得笔记列表
                if (noteList == null || noteList.Count == 0)
                {
                    return null;
                }
                // 下载笔记与标签映射表
                Dictionary<long, List<long>> noteTagMap = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLoacalIdList, pag);// 获得映射表

                // step2 一一赋值 直接关联 提高速度
                UniteNoteAndNoteTag(noteList, noteTagMap, UserTagList);
                UniteNoteAndCategory(noteList, UserCatList);
                return noteList;
            }
            catch (Exception ex)
            {
                throw new TNException("下载笔记列表失败", ex, "ImplementIDownLoad", "Local");
            }
        }

        public List<TNDataNote> DownLoadNoteListByAllTag(long userLocalId, List<TNDataTag> UserTagList, List<TNDataCategory> UserCatList, TNPageInfo pag)
        {
            if (factory == null)
            {
                factory = new TNFactory();
            }
            try
            {
                // step1 下载所有标签下的笔记列表
                List<TNDataNote> noteList = factory.GetINote().GetNoteListByAllTag(userLocalId, pag); // 获得笔记列表
                // As in the other loaders, an empty page yields null rather than an empty list.
                if (noteList == null || noteList.Count == 0)
                {
                    return null;
                }

                // 下载笔记与标签映射表
                List<long> noteLocalIdList = noteList.ConvertAll<long>(ConverterTNDataNoteToLong); // 获得id号列表
                Dictionary<long, List<long>> noteTagMap = factory.GetINoteTag().GetNoteTagListByNoteLocalIdList(noteLocalIdList, pag); // 获得映射表

                // step2 一一赋值 直接关联 提高速度
                UniteNoteAndNoteTag(noteList, noteTagMap, UserTagList);
                UniteNoteAndCategory(noteList, UserCatList);
                return noteList;
            }
            catch (Exception ex)
            {
                throw new TNException("下载笔记列表失败", ex, "ImplementIDownLoad", "Local");
            }

        }

        #region 补充方法
        // 转换 查询id号
        private long ConverterTNDataNoteToLong(TNDataNote note)
        {
            if (note == null)
            {
                // -1 is used as the id for a null note so ConvertAll can still produce one id per
                // list element.
                return -1;
            }
            return note.NoteLocalId;
        }

        // 一一赋值 直接关联 提高速度
        private void UniteNoteAndNoteTag(List<TNDataNote> noteList, Dictionary<long, List<long>> dictionary, List<TNDataTag> UserTagList)
        {
            // If either argument is null, the method returns without changing anything, so notes
            // keep their previous NoteTagList.
            if (dictionary == null || noteList == null)
            {
                return;
            }
            ///将标签进行排序存储 方便查找
            SortedList<long, TNDataTag> sortedList = new SortedList<long, TNDataTag>();
            // When two tags share a TagLocalId, the first one in UserTagList is kept and later
            // duplicates are ignored.
            foreach (TNDataTag tag in UserTagList)
            {
                if (!sortedList.ContainsKey(tag.TagLocalId))
                {
                    sortedList.Add(tag.TagLocalId, tag);
                }
            }

            List<TNDataTag> t_noteTagList = null;
            foreach (TNDataNote t_note in noteList)
            {
                // A note with no entry in the map keeps its existing NoteTagList. A note with an
                // entry gets a new list holding only tag ids that appear in UserTagList. For
                // example, map {5: [1, 2]} with user tags {1} gives note 5 the list [tag 1].
                if (dictionary.ContainsKey(t_note.NoteLocalId))
                {
                    t_noteTagList = new List<TNDataTag>();
                    foreach (long tagId in dictionary[t_note.NoteLocalId])
                    {
                        if (sortedList.ContainsKey(tagId))
                        {
                            t_noteTagList.Add(sortedList[tagId]);
                        }
                    }
                    t_note.NoteTagList = t_noteTagList;
                }
            }
        }

        private void UniteNoteAndCategory(List<TNDataNote> noteList, TNDataCategory cat)
        {
            // A null category leaves BelongCat unchanged on every note.
            if (noteList == null || cat == null)
            {
                return;
            }
            foreach (TNDataNote note in noteList)
            {
                note.BelongCat = cat;
            }
        }

        private void UniteNoteAndCategory(List<TNDataNote> noteList, List<TNDataCategory> UserCatList)
        {
            if (noteList == null || UserCatList == null)
            {
                return;
            }
            
            ///将目录进行排序存储 方便查找
            SortedList<long, TNDataCategory> sortedList = new SortedList<long, TNDataCategory>();
            // As with tags, the first category with a given CatLocalId wins.
            foreach (TNDataCategory cat in UserCatList)
            {
                if (!sortedList.ContainsKey(cat.CatLocalId))
                {
                    sortedList.Add(cat.CatLocalId, cat);
                }
            }

            
            foreach (TNDataNote note in noteList)
            {
                // The lookup reads note.BelongCat.CatLocalId, so every note must already carry a
                // BelongCat from the note query. For example, with user categories {4, 6}, a note
                // in category 4 gets the caller's category 4 object, and a note in category 8 gets
                // null.
                if (sortedList.ContainsKey(note.BelongCat.CatLocalId))
                {
                    note.BelongCat = sortedList[note.BelongCat.CatLocalId];
                }
                else
                {
                    note.BelongCat = null;
                }
            }
        }
        #endregion
        
    }
}
