// Stand-in for the system-wide named kernel event of Windows that TNMain uses as the single-instance
// lock and hand-over signal (EventWaitHandle "ZENVANIA_FOR_WINDOWS"). Mono keeps named events inside
// one process, so this type (found before System.Threading's by the code of namespace ZenvaNia.Client)
// adds the cross-process part: the process that creates the event also locks a file in the temp folder
// (one per user and X display) and writes into it a loopback port it listens on; a later process finds
// the file locked, reports createdNew = false, and its Set() connects to that port, which sets the
// event in the running process.
// Within one process (and on Windows) the named event itself does the work.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ZenvaNia.Client
{
    internal class EventWaitHandle : System.Threading.EventWaitHandle
    {
        private FileStream mLock;
        private TcpListener mListener;
        /// <summary>
        /// Port of the running instance in another process; 0 when the event is this process's own
        /// </summary>
        private int mPort;

        public EventWaitHandle(bool initialState, EventResetMode mode, string name, out bool createdNew)
            : base(initialState, mode, name, out createdNew)
        {
            if (!createdNew)
            {
                return;
            }
            // Like a Windows session's own (Local\) names: one per user and X display
            string file = string.Format("{0}.{1}{2}", name, System.Environment.UserName, System.Environment.GetEnvironmentVariable("DISPLAY")).Replace(':', '_').Replace('/', '_');
            FileStream fs = new FileStream(Path.Combine(Path.GetTempPath(), file), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                fs.Lock(0, 1);
            }
            catch (IOException)
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    int.TryParse(reader.ReadToEnd(), out mPort);
                }
                createdNew = false;
                return;
            }
            mLock = fs;
            mListener = new TcpListener(IPAddress.Loopback, 0);
            mListener.Start();
            byte[] port = Encoding.ASCII.GetBytes(((IPEndPoint)mListener.LocalEndpoint).Port.ToString());
            fs.SetLength(0);
            fs.Write(port, 0, port.Length);
            fs.Flush();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public new bool Set()
        {
            if (mPort == 0)
            {
                return base.Set();
            }
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, mPort);
                }
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private void Listen()
        {
            try
            {
                while (true)
                {
                    mListener.AcceptTcpClient().Close();
                    base.Set();
                }
            }
            catch (System.Exception)
            {
                // the listener was stopped when the event was closed
            }
        }

        protected override void Dispose(bool explicitDisposing)
        {
            if (mListener != null)
            {
                mListener.Stop();
                mLock.Close();
                mListener = null;
            }
            base.Dispose(explicitDisposing);
        }
    }
}
