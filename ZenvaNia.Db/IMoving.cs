/*
 * Declares reading a TNMoving list and handing a downloaded list back.
 */
using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    public interface IMoving
    {
        void FinishDownloadMoving(List<TNMoving> ls);

        List<TNMoving> GetMovingList();
    }
}
