/*
 * Bundles the server address and the shared sync data handed to a sync thread; the constructor
 * builds a fresh TNServerInfo from the host and port.
 */
using ZenvaNia.Common.Entity;

namespace ZenvaNia.ComplexOperation.ComplexSync
{
    /// <summary>
    /// TNSync 交给同步线程的参数：服务器信息与共享的同步数据
    /// </summary>
    public class SocketAsyncParam
    {
        public TNServerInfo Server;
        public TNSyncShareData ShareParam;

        public SocketAsyncParam(string hostName, int port, TNSyncShareData shareParam)
        {
            Server = new TNServerInfo();
            Server.HostName = hostName;
            Server.Port = port;
            ShareParam = shareParam;
        }
    }
}
