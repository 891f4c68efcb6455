using System;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    /// <summary>
    /// Database file setup and maintenance operations.
    /// </summary>
    public interface IDb
    {
        /// <summary>
        /// 取得数据库文件格式版本
        /// </summary>
        /// <param name="set"></param>
        void GetDbFormat(TNSetting set);

        /// <summary>
        /// 创建数据库文件，及相关目录，并填充默认数据
        /// </summary>
        /// <param name="str"></param>
        void CreateDb(String str);

        /// <summary>
        /// Reports through the returned bool whether the repair succeeded.
        /// </summary>
        bool RepairDb(TNSetting set);
    }
}
