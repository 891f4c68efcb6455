/*
 * Holds one connection to the sync server. AsyncConnect opens it through TNAsyncSocket, SendSSL
 * frames and sends one TNSocketData, and ReceiveSSL reads until the packager can cut out a whole
 * frame, then hands it on. Bytes beyond that frame stay in mBuffer for the next ReceiveSSL, and a
 * reconnect starts a new buffer. Send and receive assume a successful connect; socket errors
 * surface as TNSocketExecption.
 */
using System;
using System.IO;
using System.Net.Sockets;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.SyncBase
{
    /// <summary>
    /// 同步连接：经 TNAsyncSocket 连接服务器（或 HTTP 代理），用 IDataPackager 组帧发送、拆帧接收。
    /// 明文 TCP，一个请求帧对应一个返回帧。
    /// </summary>
    public class TNSocketClient
    {
        private TNServerInfo mServer;
        private IDataPackager mDataPackager;
        private Socket mSocket;
        //未拆完的接收数据
        private MemoryStream mBuffer = new MemoryStream();

        public TNSocketClient(TNServerInfo server, IDataPackager dataPackager)
        {
            this.mServer = server;
            this.mDataPackager = dataPackager;
        }

        public IDataPackager DataPackager
        {
            get { return mDataPackager; }
        }

        public bool Connected
        {
            get { return mSocket != null && mSocket.Connected; }
        }

        /// <summary>
        /// 连接服务器，失败抛出 TNSocketExecption
        /// </summary>
        public void Connect()
        {
            string msg = "";
            if (!AsyncConnect(ref msg))
            {
                throw new TNSocketExecption(msg, null);
            }
        }

        /// <summary>
        /// 连接服务器（超时见 TNServerInfo.ConnectTimeout），失败时 msg 为错误信息
        /// </summary>
        public bool AsyncConnect(ref string msg)
        {
            // Any earlier socket is closed first, so calling this twice never leaves two
            // connections open.
            Stop();
            mSocket = new TNAsyncSocket().Connect(mServer, ref msg);
            if (mSocket == null)
            {
                return false;
            }
            // A receive that outlasts ReceiveTimeout throws a SocketException, which ReceiveSSL
            // reports as a TNSocketExecption.
            mSocket.ReceiveTimeout = mServer.ReceiveTimeout;
            // A fresh buffer drops partial bytes left from the previous connection, which would
            // otherwise shift the frame boundaries.
            mBuffer = new MemoryStream();
            return true;
        }

        public void Stop()
        {
            if (mSocket == null)
            {
                return;
            }
            try
            {
                // Shutdown can throw if the link is already gone; that is ignored so that Close
                // still runs.
                mSocket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            mSocket.Close();
            mSocket = null;
        }

        /// <summary>
        /// 发送一帧
        /// </summary>
        public void SendSSL(TNSocketData data)
        {
            byte[] buffer = mDataPackager.GetSendBuffers(data);
            try
            {
                mSocket.Send(buffer);
            }
            catch (SocketException ex)
            {
                throw new TNSocketExecption(ex.Message, ex);
            }
        }

        /// <summary>
        /// 读到一个完整的返回帧后交给 DataPackager 处理（处理中可能再次发送和接收）
        /// </summary>
        public void ReceiveSSL(object action)
        {
            // A frame already buffered by an earlier read is handled without touching the socket.
            TNSocketData data = mDataPackager.EncapNetData(ref mBuffer);
            byte[] buffer = new byte[8192];
            while (data == null)
            {
                int count = 0;
                try
                {
                    count = mSocket.Receive(buffer);
                }
                catch (SocketException ex)
                {
                    throw new TNSocketExecption(ex.Message, ex);
                }
                // Zero bytes means the server closed the connection.
                if (count == 0)
                {
                    throw new TNSocketExecption("$网络异常,请重试!", null);
                }
                // Seeking to the end makes new bytes append after any leftover data, wherever
                // EncapNetData left the stream position.
                mBuffer.Seek(0, SeekOrigin.End);
                mBuffer.Write(buffer, 0, count);
                data = mDataPackager.EncapNetData(ref mBuffer);
            }
            mDataPackager.TransactNetDataFactory(data, action);
        }
    }
}
