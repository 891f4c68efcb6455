/*
 * Declares four status values an automatic update check can report: UpdateError, NewRevision,
 * NoNewRevision and None.
 */
using System.Net.Sockets;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.IO.Compression;
using ZenvaNia.Common.Entity;
using ZenvaNia.DbBase;

namespace ZenvaNia.Client
{
    public enum EAutoUpdateStatus { UpdateError, NewRevision, NoNewRevision, None }
}
