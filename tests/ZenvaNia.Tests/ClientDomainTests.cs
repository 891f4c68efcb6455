/*
 * Base for tests that need the client executable as the entry assembly. Each instance starts a
 * stub server on two free ports and keeps its files under a fresh temporary directory. NewDomain
 * writes a config that points a client at that server and data directory, then creates a domain
 * for it. Launch runs the exe in that domain, and Runner creates helper objects inside it. Dispose
 * stops the server, unloads every domain and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ZenvaNia.Client;
using ZenvaNia.StubServer;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// 需要 ZenvaNia.Client.exe 作入口程序集的测试类共用：本测试自己端口上的替身服务器，每个安装一个程序域
    /// </summary>
    public abstract class ClientDomainTests : IDisposable
    {
        /// <summary>
        /// Location of the client assembly, used both as the exe to execute and as the template for
        /// config files.
        /// </summary>
        protected static readonly string mExe = typeof(FrmMain).Assembly.Location;
        protected readonly string mDir;
        protected TNStubServer mServer = new TNStubServer();
        /// <summary>
        /// Two ports: the first goes to the client's Port setting, the second to its HTTP base URL.
        /// </summary>
        protected readonly int mPort = PageTestEnv.FreePort(), mHttpPort = PageTestEnv.FreePort();
        protected readonly List<AppDomain> mDomains = new List<AppDomain>();

        protected ClientDomainTests(string name)
        {
            // A GUID keeps concurrent or leftover runs with the same name apart.
            mDir = Path.Combine(Path.GetTempPath(), "zn_" + name + "_" + Guid.NewGuid().ToString("N"));
            mServer.Start(mPort, mHttpPort, Path.Combine(mDir, "server"));
        }

        public virtual void Dispose()
        {
            mServer.Stop();
            foreach (AppDomain domain in mDomains)
            {
                // Failures while unloading domains or deleting files are ignored, so the rest of
                // the cleanup still runs.
                try { AppDomain.Unload(domain); } catch (Exception) { }
            }
            try { Directory.Delete(mDir, true); } catch (Exception) { }
        }

        /// <summary>
        /// 新程序域 client：配置指向替身服务器，数据目录 dataPath（默认 mDir/client）
        /// </summary>
        protected AppDomain NewDomain(string client, string dataPath = null, string updateUrl = null)
        {
            // Each client gets its own config file at mDir/<client>.config, so several domains can
            // point at different data directories.
            string file = PageTestEnv.WriteConfig(mExe, Path.Combine(mDir, client + ".config"), dataPath ?? Path.Combine(mDir, client), mPort, mHttpPort, updateUrl);
            // ApplicationBase is the exe's directory, so the client's assemblies and
            // ZenvaNia.Update.exe resolve from there.
            AppDomain domain = AppDomain.CreateDomain(client, null, new AppDomainSetup() { ApplicationBase = Path.GetDirectoryName(mExe), ConfigurationFile = file });
            mDomains.Add(domain);
            return domain;
        }

        /// <summary>
        /// 在 domain 里从头启动 exe：本进程先占住单实例事件，TNMain.Main 按“第二个实例”交接后返回；返回它是否通知了运行中的实例
        /// </summary>
        protected static bool Launch(AppDomain domain, params string[] args)
        {
            bool created;
            // This process creates the named event first, so when the exe's Main runs it finds the
            // event already present and takes the second-instance path.
            using (EventWaitHandle wait = new EventWaitHandle(false, EventResetMode.AutoReset, "ZENVANIA_FOR_WINDOWS", out created))
            {
                domain.ExecuteAssembly(mExe, args);
                // The event is auto-reset. WaitOne(0) is true only if Main set the event after
                // this handle was created, which means it signalled the running instance.
                return wait.WaitOne(0);
            }
        }

        protected static T Runner<T>(AppDomain domain)
        {
            // Creates T inside the domain. For a MarshalByRefObject such as AccountRunner the
            // result is a proxy, so its methods run in that domain.
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }
    }
}
