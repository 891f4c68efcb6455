/*
 * Creates one TNIDownLoadImp on the first call and returns that same object on every later call to
 * this factory instance.
 */
using ZenvaNia.Db;

namespace ZenvaNia.ComplexOperation.ComplexLocal
{
    public class TNDownloadFactory
    {
        private IDownLoad iDownLoad;

        public IDownLoad GetIDownLoad()
        {
            return iDownLoad == null ? iDownLoad = new TNIDownLoadImp() : iDownLoad;
        }
    }
}
