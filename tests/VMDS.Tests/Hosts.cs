/*
 * Starts the built hosts program as two separate mono processes, one as main service and one as
 * client service, and hands tests proxies to both. The constructor copies the build output into a
 * fresh temp folder, creates the SQLite database from Model.sql and writes server_config.ini with
 * the share and update folders. It then starts main and client and polls each until a call
 * answers. Every proxy handed out is recorded so that AbortChannels can abort it after each test,
 * and Dispose kills whichever processes are still running.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using VMDS.Services.ClientService.MainServiceReference;
using Xunit;

namespace VMDS.Tests
{
    /// <summary>
    /// Tests in the hosts collection share one Hosts instance, so both processes and the database
    /// outlive each single test.
    /// </summary>
    [CollectionDefinition("hosts")]
    public class HostsCollection : ICollectionFixture<Hosts>
    {
    }

    /// <summary>
    /// The main service and this PC's client service, started as the README starts them
    /// (mono VMDS.Services.Hosts.exe main|client) from a copy of the hosts' output folder. The test
    /// run itself goes inside the stand-in server host (stubs/vmhost), so vmhost.example resolves.
    /// </summary>
    public class Hosts : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "vmds-" + Guid.NewGuid());
        public readonly string Share, Upd, ClientDir, Stubs;
        private readonly string exe;
        private Process main, client;
        private readonly List<ICommunicationObject> channels = new List<ICommunicationObject>();

        public Hosts()
        {
            string output = Path.GetDirectoryName(typeof(Hosts).Assembly.Location);
            // Five levels up from the test output folder; the stubs folder is taken from there.
            string root = Path.GetFullPath(Path.Combine(output, "../../../../.."));
            Stubs = Path.Combine(root, "stubs");
            Share = Path.Combine(Dir, "share");
            Upd = Path.Combine(Dir, "upd");
            ClientDir = Path.Combine(Dir, "client");
            foreach (string d in new[] { Share, Upd, ClientDir, Path.Combine(Dir, "host") })
                Directory.CreateDirectory(d);
            // Finds the hosts' output by swapping tests/VMDS.Tests for VMDS.Services.Hosts in this
            // output path, so both projects must be built to the same layout.
            string built = output.Replace(Path.Combine("tests", "VMDS.Tests"), "VMDS.Services.Hosts");
            foreach (string f in Directory.GetFiles(built))
                File.Copy(f, Path.Combine(Dir, "host", Path.GetFileName(f)));
            exe = Path.Combine(Dir, "host", "VMDS.Services.Hosts.exe");

            using (var c = new SQLiteConnection("data source=" + Path.Combine(Dir, "vmds.db")))
            {
                c.Open();
                new SQLiteCommand(File.ReadAllText(Path.Combine(output, "Model.sql")), c).ExecuteNonQuery();
            }
            File.WriteAllText(Path.Combine(Dir, "host") + "\\server_config.ini",
                "[Directories]\nShare=" + Share + "\nUpdatePath=" + Upd + "\n");
            StartMain();
            StartClient();
        }

        public void StartMain()
        {
            main = Start("main", Dir);
            // Polls GetShareUNC for up to 60 seconds; the first call that does not throw shows the
            // service is listening.
            Wait(() => { MainService().GetShareUNC(); return true; }, 60);
        }

        public void StartClient()
        {
            // The client runs from its own folder, so its relative d:\virtual\... files land under
            // ClientDir.
            client = Start("client", ClientDir);
            Wait(() => { ClientService().GetOfflineVMs(); return true; }, 60);
        }

        public void Stop(bool mainService)
        {
            Process p = mainService ? main : client;
            // WaitForExit ensures the process is gone before a following StartMain or StartClient
            // launches a new one.
            p.Kill();
            p.WaitForExit();
        }

        private Process Start(string mode, string dir)
        {
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + mode)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Stubs comes first on PATH, so programs the hosts launch by name are found there
            // before system ones.
            info.EnvironmentVariables["PATH"] = Stubs + ":" + Environment.GetEnvironmentVariable("PATH");
            var p = Process.Start(info);
            // Append keeps earlier output across restarts; the writer is synchronized because
            // output and error events arrive on different threads.
            var log = TextWriter.Synchronized(new StreamWriter(new FileStream(Path.Combine(Dir, mode + ".log"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true });
            p.OutputDataReceived += (s, e) => log.WriteLine(e.Data);
            p.ErrorDataReceived += (s, e) => log.WriteLine(e.Data);
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        public MainServiceContractClient MainService()
        {
            // The message size limit is raised to int.MaxValue so that large lists do not exceed
            // WCF's default limit.
            return Track(new MainServiceContractClient(new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue },
                new EndpointAddress("net.tcp://vmhost.example:1234/vmds")));
        }

        /// <summary>
        /// A duplex channel to the client service at its configured address, with the given
        /// callback, on a default NetTcpBinding as the GUI connects.
        /// </summary>
        public Services.Contracts.IClientServiceContract ClientService(Services.Contracts.IClientCallBack callback = null)
        {
            // Under Mono the backslashed name is relative, so this reads the config.ini the client
            // service wrote under ClientDir.
            var address = new Business.Processes.IniFile(Path.Combine(ClientDir, @"d:\virtual\data\config.ini")).IniReadValue("Connection", "LocalAddress");
            return Track(new DuplexChannelFactory<Services.Contracts.IClientServiceContract>(new InstanceContext(callback ?? new Callback()),
                new NetTcpBinding(), address).CreateChannel());
        }

        private T Track<T>(T channel)
        {
            // Locked because tests may create channels from several threads; the cast throws for a
            // channel that is not an ICommunicationObject.
            lock (channels)
                channels.Add((ICommunicationObject)channel);
            return channel;
        }

        /// <summary>
        /// Ends every channel handed out so far; each test calls it when it is done. Under Mono an
        /// open session holds a thread of the service until its receive timeout, and Close of a
        /// duplex channel hangs, so they are aborted.
        /// </summary>
        public void AbortChannels()
        {
            lock (channels)
            {
                foreach (var channel in channels)
                    channel.Abort();
                channels.Clear();
            }
        }

        public static void Wait(Func<bool> done, int seconds)
        {
            // Retries every half second until done returns true; exceptions are swallowed until
            // the deadline and then rethrown, while a false result past the deadline ends in a
            // TimeoutException.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                try
                {
                    if (done())
                        return;
                }
                catch (Exception)
                {
                    if (DateTime.Now > end)
                        throw;
                }
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Thread.Sleep(500);
            }
        }

        public void Dispose()
        {
            // Kills only processes that were started and are still running; open channels are left
            // to AbortChannels.
            foreach (var p in new[] { main, client })
                if (p != null && !p.HasExited)
                    p.Kill();
        }
    }
}
