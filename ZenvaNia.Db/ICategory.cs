/*
 * Declares category storage: adding, renaming, moving, deleting and choosing a default, plus calls
 * that record finished sync steps and permission failures.
 */
#region using

using System.Collections.Generic;
using ZenvaNia.Common.Entity;


#endregion

namespace ZenvaNia.Db
{
    public interface ICategory
    {
        /// <summary>
        /// CreateCat in TNFactory reads the group's CatLocalId right after this call and uses it as
        /// the child's parent id, so the new local id is expected on the passed object.
        /// </summary>
        void AddCategory(TNDataCategory category);

        void ResetDeep(long userLocalId);

        void RenameCategory(TNDataCategory category);

        void SetDefaultCategory(TNDataCategory newCategory);

        void DelCategory(TNDataCategory category, TNDataCategory catDefault);

        void DelMoreCategory(TNDataCategory category, TNDataCategory catDefault);

        void DelMoreProjectCategory(TNDataCategory category);

        List<TNDataCategory> GetCategoryListByUserLocalId(long userLocalId);

        void MoveParentID(TNDataCategory category, int deep, long pCatLocalId);

        #region
        void FinishFirstSyncProNote(long projectLocalId);

        void FinishAddCatCmd(TNDataCategory cat, TNTaskInfo task);

        List<TNDataCategory> GetUpdateCatCmdData(long userLocalId, ETNDataType dataType);

        void FinishUpdateCatCmd(TNDataCategory cat);

        /// <summary>
        /// These two map between catLocalId and catId in opposite directions; the reverse lookup is
        /// scoped to one user.
        /// </summary>
        long GetCatIdByCatLocalId(long catLocalId);

        long GetCatLocalIdByCatId(long userLocalId, long catId);

        void FinishSyncCatCmd(List<TNDataCategory> catList, TNTaskInfo task);
        #endregion

        #region 
        void ResetDownloadNoteFlag(long catLocalId);

        void AddCatCmdNoCreatePriv(long proId, long pCatId, long catLocalId, long userLocalId);

        void UpdateCatCmdNoWritePriv(long catLocalId);
        #endregion
    }
}
