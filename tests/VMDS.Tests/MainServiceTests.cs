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
    /// Jobs M1-M7 of the main service over net.tcp, through the client service's own proxy.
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
            return Assert.Throws<FaultException<ExceptionDetail>>(call).Message;
        }

        [Fact]
        public void VmIsAddedUpdatedAndDeletedWithItsTasksAndShareFolder()
        {
            int id = ms.AddVm(new VM { Name = "M1vm", Description = "a" });
            VM vm = ms.GetVMs().Single(v => v.Id == id);
            Assert.NotNull(vm.CreatedBy);
            Assert.Equal(DateTime.Today, vm.Date.Date);
            vm.Description = "b";
            ms.UpdateVm(vm);
            Assert.Equal("b", ms.GetVMs().Single(v => v.Id == id).Description);

            string folder = hosts.Share + @"\VM\M1vm";
            Directory.CreateDirectory(folder);
            ms.AddTasks(new List<Task> { new Task { ClientPCId = 9100, VMId = id } });
            ms.DeleteVM(id);
            Assert.DoesNotContain(ms.GetVMs(), v => v.Id == id);
            Assert.DoesNotContain(ms.GetAllTasks(), t => t.VMId == id);
            Assert.False(Directory.Exists(folder));
            Assert.Contains("Vm Not Found", Fault(() => hosts.MainService().DeleteVM(id)));
        }

        [Fact]
        public void OsIsAddedAndDeletedWithItsShareFolder()
        {
            ms.AddOs("M2os");
            OS os = ms.GetOSs().Single(o => o.Name == "M2os");
            Assert.Equal(0, os.Version);
            Directory.CreateDirectory(hosts.Share + @"\OS\M2os");
            ms.DeleteOS(os.Id);
            Assert.DoesNotContain(ms.GetOSs(), o => o.Id == os.Id);
            Assert.False(Directory.Exists(hosts.Share + @"\OS\M2os"));
        }

        [Fact]
        public void DeleteOsFailsForAnUnknownIdButNotForAMissingShareFolder()
        {
            Assert.Contains("Os not found", Fault(() => ms.DeleteOS(-1)));
            hosts.MainService().AddOs("M2nofolder");
            OS os = hosts.MainService().GetOSs().Single(o => o.Name == "M2nofolder");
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
            Assert.Equal(TaskStates.InProcess, (TaskStates)read.State);
            Assert.Equal(TaskPriorities.High, (TaskPriorities)read.Priority);
            Assert.Equal(new DateTime(2027, 1, 2), read.ExpDate);

            ms.CompleteTask(read.Id);
            Assert.True(ms.GetAllTasks().Single(t => t.Id == read.Id).Completed);
            ms.DeleteTask(read);
            Assert.DoesNotContain(ms.GetAllTasks(), t => t.Id == read.Id);
        }

        [Fact]
        public void PcsAreAddedOnceByNameAndRemovedButNotAddedOneByOne()
        {
            ms.AddPCs(new List<ClientPC> { new ClientPC { Name = "M4-A" }, new ClientPC { Name = "M4-B" } });
            ms.AddPCs(new List<ClientPC> { new ClientPC { Name = "m4-a" } });
            List<ClientPC> pcs = ms.GetPCs().Where(p => p.Name.ToLower().StartsWith("m4-")).OrderBy(p => p.Name).ToList();
            Assert.Equal(new[] { "M4-A", "M4-B" }, pcs.Select(p => p.Name));
            ms.RemovePC(pcs[0]);
            Assert.Equal("M4-B", ms.GetPCs().Single(p => p.Name.StartsWith("M4-")).Name);
            Assert.Contains("not supported", Fault(() => ms.AddPC(new ClientPC { Name = "M4-C" })));
        }

        [Fact]
        public void CheckInRegistersUnknownPcsListsKnownOnesAndDropsSilentOnes()
        {
            // A restart on a database where every PC is known: only known PCs check in.
            ms.AddPCs(new List<ClientPC> { new ClientPC { Name = "M5PC" }, new ClientPC { Name = Environment.MachineName } });
            hosts.Stop(false);
            hosts.Stop(true);
            hosts.StartMain();
            hosts.StartClient();
            ms = hosts.MainService();
            Assert.Empty(ms.GetUnknownPCs());
            ClientPC pc = ms.GetPCs().Single(p => p.Name == "M5PC");
            ms.AddTasks(new List<Task> { new Task { ClientPCId = pc.Id, VMId = 9501 }, new Task { ClientPCId = pc.Id, VMId = 9502, Completed = true } });
            Assert.Equal(new[] { 9501 }, ms.GetMyTasks("m5pc").Select(t => t.VMId));
            Assert.Contains(ms.GetOnlinePCs(), p => p.Name == "M5PC");
            Hosts.Wait(() => !ms.GetOnlinePCs().Any(p => p.Name == "M5PC"), 90);

            Assert.Empty(ms.GetMyTasks("M5new"));
            Assert.Contains("M5new", ms.GetUnknownPCs());
            Assert.Contains(ms.GetPCs(), p => p.Name == "M5new");
            Hosts.Wait(() => !ms.GetUnknownPCs().Contains("M5new"), 90);

            // A new PC polling on several channels at once is registered once.
            var polls = Enumerable.Range(0, 8).Select(i => hosts.MainService()).ToList();
            polls.ForEach(c => c.GetShareUNC());
            var go = new System.Threading.ManualResetEvent(false);
            var threads = polls.Select(c => new System.Threading.Thread(() => { go.WaitOne(); c.GetMyTasks("M5par"); })).ToList();
            threads.ForEach(t => t.Start());
            go.Set();
            threads.ForEach(t => t.Join());
            Assert.Single(ms.GetPCs(), p => p.Name == "M5par");
            Assert.Equal(new[] { "M5par" }, ms.GetUnknownPCs());
        }

        [Fact]
        public void ShareAndUpdatePathsComeFromTheServerConfiguration()
        {
            Assert.Equal(hosts.Share, ms.GetShareUNC());
            Assert.Equal(hosts.Upd, ms.GetUpdateUNC());
        }

        [Fact]
        public void TestRightsRefusesACallerWithoutWindowsIdentity()
        {
            Assert.Contains("security", Fault(() => ms.TestRights()));
        }
    }
}
