/*
 * Packs a category into a flat serializable command tagged "ADD_CAT", copying its name and depth
 * and turning both timestamps into long values through TNTimeConverter.
 */
using System;
using ZenvaNia.Common.Tools;
 
namespace ZenvaNia.Common.Entity
{
    [Serializable]
    public class TNCmd_ADD_CAT
    {
        public string CMD;

        public string CAT_NAME;
        public int DEEP;
        public long PARENT_CAT_ID;
        public int IS_LEAF;
        public long PROJECT_ID;
        public long CREATE_TIME;
        public long LAST_UPDATE;
        public TNCmd_ADD_CAT(TNDataCategory cat, long pCatId = 0, long projectId = 0)
        {
            CMD = "ADD_CAT";
            CAT_NAME = cat.CatName;
            DEEP = cat.Deep;
            PARENT_CAT_ID = pCatId;
            // Every category built here starts as a leaf, and omitted parent and project ids stay
            // 0.
            IS_LEAF = 1;
            PROJECT_ID = projectId;
            CREATE_TIME = TNTimeConverter.DateTimeToTicks(cat.CreateTime);
            LAST_UPDATE = TNTimeConverter.DateTimeToTicks(cat.LastUpdate);
        }
    }
}
