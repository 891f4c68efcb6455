using System.Net.Sockets;
using ZenvaNia.Base.Function;
using ZenvaNia.Base.DataProvider;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.IO.Compression;
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Client
{
    /// <summary>
    /// Result of an automatic update check; None is the state before any check has produced an
    /// outcome.
    /// </summary>
    public enum EAutoUpdateStatus { UpdateError, NewRevision, NoNewRevision, None }
}
