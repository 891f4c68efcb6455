/*
 * Declares category sync operations: setting a server id, adding a category for a user, listing
 * categories to push, finishing one update, reading a minimum revision and applying a category
 * list.
 */
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Sync
{
    public interface ISyncCategory
    {
        void SetCatId(long catLocalId, long catId);

        void AddNewCat(TNDataCategory cat, TNDataUser user);

        List<TNDataCategory> GetUpdate_CatSyncList(long userLocalId);

        void FinishUpdate_Cat(TNDataCategory cat, TNSyncShareData shareParam);

        long GetMinRevision(long userLocalId);

        void Sync_CategoryList(List<TNDataCategory> catList, TNSyncShareData shareParam);

    }
}
