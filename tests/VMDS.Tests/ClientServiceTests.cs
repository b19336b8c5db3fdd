/*
 * Tests the client service's deploy jobs against an in-process WCF service that answers the two
 * main-service calls they make, with BITS doing the downloads. Each test gets a fresh temp folder
 * as its current directory, so the code's Windows-style relative paths land inside it, and Logger
 * output is routed into a list the test can search. The fake service's static Share, Tasks and
 * ShareGate are the tests' levers: Share points at the temp share, Tasks feeds priority updates,
 * and ShareGate can stall GetShareUNC. FIFOs made with mkfifo keep a download pending until the
 * test feeds the zip from another process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Transactions;
using ICSharpCode.SharpZipLib.Zip;
using SharpBits.Base;
using VMDS.Business.Entities;
using VMDS.Business.Processes;
using VMDS.Services.ClientService;
using VMDS.Settings;
using Xunit;

namespace VMDS.Tests
{
    /// <summary>
    /// The main service as the client service's MainServiceContractClient reaches it (App.config):
    /// the operations these tests need, with the same names.
    /// </summary>
    [ServiceContract(Name = "IMainServiceContract", Namespace = "http://tempuri.org/")]
    public interface IFakeMainService
    {
        [OperationContract] string GetShareUNC();
        [OperationContract] List<Task> GetMyTasks(string MyName);
    }

    /// <summary>
    /// One instance serves every call, and calls may run concurrently, so a GetShareUNC held on
    /// ShareGate does not block other calls such as GetMyTasks.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FakeMainService : IFakeMainService
    {
        /// <summary>
        /// Static so tests can set it on the single service instance; the constructor sets it after
        /// Start, since Start opens the host only once per process.
        /// </summary>
        public static string Share;
        public static List<Task> Tasks = new List<Task>();
        /// <summary>Holds GetShareUNC until a test has subscribed to what it starts.</summary>
        public static ManualResetEvent ShareGate = new ManualResetEvent(true);
        private static ServiceHost host;

        public static void Start()
        {
            // The host stays open once started, so every later test instance reuses the endpoint
            // on port 18235 instead of opening it again.
            if (host != null)
                return;
            host = new ServiceHost(new FakeMainService());
            host.AddServiceEndpoint(typeof(IFakeMainService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:18235/vmds");
            // Opened on a thread of its own: see Dispose.
            var thread = new Thread(() => host.Open());
            thread.Start();
            // Join makes Start return only after Open has finished, so the endpoint already
            // accepts calls when the test's constructor goes on.
            thread.Join();
        }

        /// <summary>
        /// Blocks while a test holds the gate reset; the event starts set, so calls normally pass
        /// straight through.
        /// </summary>
        public string GetShareUNC() { ShareGate.WaitOne(); return Share; }
        public List<Task> GetMyTasks(string MyName) { return Tasks; }
    }

    public class ClientServiceTests : IDisposable, ILogger
    {
        /// <summary>
        /// Restored in Dispose, because the constructor changes the process-wide current directory.
        /// </summary>
        private readonly string old = Directory.GetCurrentDirectory();
        // Paths in the code are Windows paths: under Mono "share\VM\Lab1" is one folder name here.
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        /// <summary>
        /// Filled from the jobs' threads through ILogger.Write, so every read takes the same lock.
        /// </summary>
        private readonly List<string> log = new List<string>();

        public ClientServiceTests()
        {
            Directory.CreateDirectory(dir + "share");
            // Relative paths such as d:\virtual\... then resolve inside this test's own folder.
            Directory.SetCurrentDirectory(dir);
            FakeMainService.Start();
            FakeMainService.Share = dir + "share";
            Logger.Output = this;
        }

        public void Dispose()
        {
            // Mono's WCF leaves an ambient transaction on a thread that opens a host or calls a
            // service; SQLite connections opened later on it (DataGatewayTests) would enlist and
            // lock the database.
            Transaction.Current = null;
            // Puts logging back on the console so later tests do not write into this instance's
            // list.
            Logger.Output = new ConsoleLogger();
            Directory.SetCurrentDirectory(old);
        }

        void ILogger.Write(string msg)
        {
            lock (log)
                log.Add(msg);
        }

        /// <summary>
        /// Builds an in-memory zip archive with one entry holding the UTF-8 bytes of the text.
        /// </summary>
        private static byte[] Zip(string name, string text)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipOutputStream(stream))
            {
                zip.PutNextEntry(new ZipEntry(name));
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                zip.Write(bytes, 0, bytes.Length);
            }
            // Read after the using block, once disposing the zip stream has written the archive's
            // closing records; MemoryStream.ToArray still works on the closed stream.
            return stream.ToArray();
        }

        /// <summary>
        /// Creates the folder under the temp folder and returns the file path inside it; the file
        /// itself is not created.
        /// </summary>
        private string ShareFile(string folder, string file)
        {
            Directory.CreateDirectory(dir + folder);
            return dir + folder + "/" + file;
        }

        /// <summary>
        /// Starts an external tool without the shell, waits for it and fails the test unless it
        /// exits with 0.
        /// </summary>
        private static void Run(string exe, string args)
        {
            var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        /// <summary>A share file that BITS can read only once the test feeds it, after subscribing.</summary>
        private static void Fifo(string path)
        {
            // The path is quoted for the tool's command line; reading the FIFO blocks until some
            // writer opens it.
            Run("mkfifo", "\"" + path + "\"");
        }

        /// <summary>Written by another process: Mono refuses this one a file that BITS has open.</summary>
        private static void Feed(string fifo, byte[] bytes)
        {
            // The bytes go through a temporary file so that cp, a separate process, is the FIFO's
            // writer.
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, bytes);
            Run("cp", "\"" + file + "\" \"" + fifo + "\"");
        }

        private static BitsJob Bits(string name)
        {
            // Looks the BITS job up by display name: null when there is none, and SingleOrDefault
            // throws if two jobs share the name.
            return new BitsManager().EnumJobs().Values.SingleOrDefault(x => x.DisplayName == name);
        }

        private static void Until(Func<bool> condition)
        {
            // Polls at most 200 times at 100 ms, about 20 seconds, then asserts the condition once
            // more so a timeout fails the test.
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void VmJobWithoutShareFolderOrWithBrokenZipInstallsNothing()
        {
            // Without share\VM\Gone the constructor is expected to throw, and no BITS job named
            // VMDS_ plus the VM name may be left behind.
            Assert.Throws<DirectoryNotFoundException>(() => new DeployJob(new VM { Id = 4, Name = "Gone" }, new Task(), dir + "share", dir, false));
            Assert.Null(Bits("VMDS_Gone"));

            // A file that is not a zip: the download can succeed, but unpacking it must fail.
            File.WriteAllText(ShareFile(@"share\VM\Bad", "VM.zip"), "not a zip");
            var job = new DeployJob(new VM { Id = 5, Name = "Bad" }, new Task(), dir + "share", dir, false);
            bool completed = false;
            job.Completed += (s, e) => completed = true;
            // The job is expected to end as completed without ever raising Completed, with the
            // unpack error text in Message, no vm folder and no cache* entries left.
            Until(() => job.IsCompleted);

            Assert.False(completed);
            Assert.Equal("Ошибка распаковки", job.Message);
            Assert.False(Directory.Exists(dir + @"vm\Bad"));
            Assert.Empty(Directory.GetFileSystemEntries(dir, "cache*"));
        }

        [Fact]
        public void BitsPriorityFollowsTheTaskPriority()
        {
            string zip = ShareFile(@"share\VM\Lab2", "VM.zip");
            // The FIFO keeps the download pending, so the BITS job stays in place while its
            // priority is changed.
            Fifo(zip);
            var job = new DeployJob(new VM { Id = 6, Name = "Lab2" }, new Task { Id = 21, VMId = 6, Priority = TaskPriorities.High }, dir + "share", dir, false);
            Assert.Equal(JobPriority.High, Bits("VMDS_Lab2").Priority);

            // Same task Id and VMId, now Low: UpdatePriority is expected to carry the fake
            // service's new priority over to the BITS job.
            FakeMainService.Tasks = new List<Task> { new Task { Id = 21, VMId = 6, Priority = TaskPriorities.Low } };
            job.UpdatePriority();
            Assert.Equal(JobPriority.Low, Bits("VMDS_Lab2").Priority);

            // Feeding the zip lets the download finish, and the test waits until the job reports
            // completion.
            Feed(zip, Zip("Lab2.vmx", ""));
            Until(() => job.IsCompleted);
        }

        [Fact]
        public void OsJobInstallsThroughUserDownloaderAndRefusesANameLeavingTheOsFolder()
        {
            File.WriteAllBytes(ShareFile(@"share\OS\WinXP", "OS.zip"), Zip("winxp.vmdk", "disk"));
            var done = new ManualResetEvent(false);
            // With the gate reset, the job stalls on GetShareUNC until Completed is subscribed, so
            // the event cannot fire before the handler exists.
            FakeMainService.ShareGate.Reset();
            var job = new DeployJob(new OS { Id = 2, Name = "WinXP" }, dir + "share", dir);
            job.Completed += (s, e) => done.Set();
            FakeMainService.ShareGate.Set();

            // Allows 20 seconds; the unpacked disk is then read back from the job's relative
            // d:\virtual\OS path under the temp folder.
            Assert.True(done.WaitOne(20000));
            Assert.True(job.IsCompleted);
            Assert.Equal("disk", File.ReadAllText(@"d:\virtual\OS\WinXP/winxp.vmdk"));

            // Under Mono share\OS\../../evil is the folder evil here.
            File.WriteAllBytes(ShareFile("evil", "OS.zip"), Zip("evil.vmdk", ""));
            var bad = new DeployJob(new OS { Id = 3, Name = "../../evil" }, dir + "share", dir);
            // The bad name is expected to be refused with a log line: nothing is unpacked, the
            // evil folder keeps only OS.zip, and no cache entry is left.
            Until(() => { lock (log) return log.Any(x => x.Contains("Invalid OS name ../../evil")); });
            Assert.False(bad.IsCompleted);
            Assert.Equal(new[] { "OS.zip" }, Directory.GetFiles(dir + "evil").Select(Path.GetFileName));
            Assert.DoesNotContain(Directory.GetFileSystemEntries(dir), x => x.Contains(@"d:\virtual\cache\"));
        }
    }
}
