/*
 * Drives the main service through its generated proxy against the processes of the shared Hosts
 * fixture, with a fresh proxy for each test and every proxy aborted after it. The database and
 * share persist across tests, so each test uses its own names and ids. Faults are caught as
 * FaultException<ExceptionDetail> and checked by message text. One test restarts both hosts to
 * check how PCs check in, show as online or unknown, and drop off once they stop polling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using VMDS.Business.Entities;
using VMDS.Services.ClientService.MainServiceReference;
using Xunit;

namespace VMDS.Tests
{
    /// <summary>
    /// The main service's operations over net.tcp, through the client service's own proxy.
    /// </summary>
    [Collection("hosts")]
    public class MainServiceTests : IDisposable
    {
        private readonly Hosts hosts;
        private MainServiceContractClient ms;

        public MainServiceTests(Hosts hosts)
        {
            this.hosts = hosts;
            ms = hosts.MainService();
        }

        public void Dispose()
        {
            hosts.AbortChannels();
        }

        private static string Fault(Action call)
        {
            // Returns the fault's message so tests can match it by substring.
            return Assert.Throws<FaultException<ExceptionDetail>>(call).Message;
        }

        [Fact]
        public void VmIsAddedUpdatedAndDeletedWithItsTasksAndShareFolder()
        {
            int id = ms.AddVm(new VM { Name = "LabVm", Description = "a" });
            VM vm = ms.GetVMs().Single(v => v.Id == id);
            Assert.NotNull(vm.CreatedBy);
            // AddVm is expected to fill CreatedBy and stamp today's date.
            Assert.Equal(DateTime.Today, vm.Date.Date);
            vm.Description = "b";
            ms.UpdateVm(vm);
            Assert.Equal("b", ms.GetVMs().Single(v => v.Id == id).Description);

            // Backslashed like the service's paths; under Mono this is a single folder name under
            // the share.
            string folder = hosts.Share + @"\VM\LabVm";
            Directory.CreateDirectory(folder);
            // A task for the VM, so that DeleteVM is checked to remove its tasks as well.
            ms.AddTasks(new List<Task> { new Task { ClientPCId = 9100, VMId = id } });
            ms.DeleteVM(id);
            Assert.DoesNotContain(ms.GetVMs(), v => v.Id == id);
            Assert.DoesNotContain(ms.GetAllTasks(), t => t.VMId == id);
            Assert.False(Directory.Exists(folder));
            // A second delete of the same id must fault with Vm Not Found.
            Assert.Contains("Vm Not Found", Fault(() => hosts.MainService().DeleteVM(id)));
        }

        [Fact]
        public void OsIsAddedAndDeletedWithItsShareFolder()
        {
            ms.AddOs("LabOs");
            OS os = ms.GetOSs().Single(o => o.Name == "LabOs");
            // A newly added OS is expected to start at version 0.
            Assert.Equal(0, os.Version);
            Directory.CreateDirectory(hosts.Share + @"\OS\LabOs");
            ms.DeleteOS(os.Id);
            Assert.DoesNotContain(ms.GetOSs(), o => o.Id == os.Id);
            Assert.False(Directory.Exists(hosts.Share + @"\OS\LabOs"));
        }

        [Fact]
        public void DeleteOsFailsForAnUnknownIdButNotForAMissingShareFolder()
        {
            // An unknown id faults, while deleting an OS that never got a share folder succeeds.
            Assert.Contains("Os not found", Fault(() => ms.DeleteOS(-1)));
            hosts.MainService().AddOs("NoFolderOs");
            OS os = hosts.MainService().GetOSs().Single(o => o.Name == "NoFolderOs");
            hosts.MainService().DeleteOS(os.Id);
            Assert.DoesNotContain(hosts.MainService().GetOSs(), o => o.Id == os.Id);
        }

        [Fact]
        public void TasksKeepStateAndPriorityAndAreCompletedAndDeleted()
        {
            var task = new Task { ClientPCId = 9300, VMId = 9301, CreatedBy = "adm", ExpDate = new DateTime(2027, 1, 2) };
            task.State = TaskStates.InProcess;
            task.Priority = TaskPriorities.High;
            ms.AddTasks(new List<Task> { task });
            Task read = ms.GetAllTasks().Single(t => t.VMId == 9301);
            // State and Priority are cast back to the enums before comparing.
            Assert.Equal(TaskStates.InProcess, (TaskStates)read.State);
            Assert.Equal(TaskPriorities.High, (TaskPriorities)read.Priority);
            Assert.Equal(new DateTime(2027, 1, 2), read.ExpDate);

            // CompleteTask only marks the task Completed, leaving it listed; DeleteTask then
            // removes it.
            ms.CompleteTask(read.Id);
            Assert.True(ms.GetAllTasks().Single(t => t.Id == read.Id).Completed);
            ms.DeleteTask(read);
            Assert.DoesNotContain(ms.GetAllTasks(), t => t.Id == read.Id);
        }

        [Fact]
        public void PcsAreAddedOnceByNameAndRemovedButNotAddedOneByOne()
        {
            ms.AddPCs(new List<ClientPC> { new ClientPC { Name = "PC-A" }, new ClientPC { Name = "PC-B" } });
            // pc-a differs from PC-A only in case, so it is expected not to add a second PC.
            ms.AddPCs(new List<ClientPC> { new ClientPC { Name = "pc-a" } });
            List<ClientPC> pcs = ms.GetPCs().Where(p => p.Name.ToLower().StartsWith("pc-")).OrderBy(p => p.Name).ToList();
            Assert.Equal(new[] { "PC-A", "PC-B" }, pcs.Select(p => p.Name));
            ms.RemovePC(pcs[0]);
            Assert.Equal("PC-B", ms.GetPCs().Single(p => p.Name.StartsWith("PC-")).Name);
            // Adding a single PC through AddPC faults with a not supported message.
            Assert.Contains("not supported", Fault(() => ms.AddPC(new ClientPC { Name = "PC-C" })));
        }

        [Fact]
        public void CheckInRegistersUnknownPcsListsKnownOnesAndDropsSilentOnes()
        {
            // A restart on a database where every PC is known: only known PCs check in.
            ms.AddPCs(new List<ClientPC> { new ClientPC { Name = "KnownPc" }, new ClientPC { Name = Environment.MachineName } });
            // The client is stopped before main and started after it, so the main service is
            // already up when the client starts.
            hosts.Stop(false);
            hosts.Stop(true);
            hosts.StartMain();
            hosts.StartClient();
            // A new proxy is taken because the old one was connected to the killed process.
            ms = hosts.MainService();
            // Both names added above are known, so after the restart no PC is unknown.
            Assert.Empty(ms.GetUnknownPCs());
            ClientPC pc = ms.GetPCs().Single(p => p.Name == "KnownPc");
            ms.AddTasks(new List<Task> { new Task { ClientPCId = pc.Id, VMId = 9501 }, new Task { ClientPCId = pc.Id, VMId = 9502, Completed = true } });
            // The lookup ignores case, and only the task not yet completed is returned.
            Assert.Equal(new[] { 9501 }, ms.GetMyTasks("knownpc").Select(t => t.VMId));
            Assert.Contains(ms.GetOnlinePCs(), p => p.Name == "KnownPc");
            // KnownPc is online right after its poll and is expected to drop off within 90 seconds
            // without further polls.
            Hosts.Wait(() => !ms.GetOnlinePCs().Any(p => p.Name == "KnownPc"), 90);

            // An unknown name gets no tasks but is registered both as a PC and as unknown, and it
            // then drops off the unknown list.
            Assert.Empty(ms.GetMyTasks("NewPc"));
            Assert.Contains("NewPc", ms.GetUnknownPCs());
            Assert.Contains(ms.GetPCs(), p => p.Name == "NewPc");
            Hosts.Wait(() => !ms.GetUnknownPCs().Contains("NewPc"), 90);

            // A new PC polling on several channels at once is registered once.
            var polls = Enumerable.Range(0, 8).Select(i => hosts.MainService()).ToList();
            // Each proxy makes a first call so its connection is already open before the race.
            polls.ForEach(c => c.GetShareUNC());
            var go = new System.Threading.ManualResetEvent(false);
            var threads = polls.Select(c => new System.Threading.Thread(() => { go.WaitOne(); c.GetMyTasks("ParallelPc"); })).ToList();
            threads.ForEach(t => t.Start());
            // All eight threads are released together, and exactly one PC named ParallelPc must
            // result.
            go.Set();
            threads.ForEach(t => t.Join());
            Assert.Single(ms.GetPCs(), p => p.Name == "ParallelPc");
            // NewPc has already dropped off by now, so ParallelPc is the only unknown name.
            Assert.Equal(new[] { "ParallelPc" }, ms.GetUnknownPCs());
        }

        [Fact]
        public void ShareAndUpdatePathsComeFromTheServerConfiguration()
        {
            // These values are the folders Hosts wrote into server_config.ini.
            Assert.Equal(hosts.Share, ms.GetShareUNC());
            Assert.Equal(hosts.Upd, ms.GetUpdateUNC());
        }

        [Fact]
        public void TestRightsRefusesACallerWithoutWindowsIdentity()
        {
            // The proxy uses SecurityMode.None, so the call carries no Windows identity.
            Assert.Contains("security", Fault(() => ms.TestRights()));
        }
    }
}
