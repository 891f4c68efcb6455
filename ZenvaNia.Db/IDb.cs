/*
 * Declares loading settings from the database, creating it and updating it.
 */
#region using

using System;
using ZenvaNia.Common.Entity;

#endregion

namespace ZenvaNia.Db
{
    public interface IDb
    {
        void GetDbSettings(TNSetting set);

        void CreateDb(String str);

        int UpdateDb(TNSetting set);
    }
}
