using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using VMDS.Business.Entities;
using VMDS.Services.ClientService.MainServiceReference;
using Xunit;

namespace VMDS.Tests
{
    /// <summary>
    /// Jobs M1-M7 of the main service over net.tcp, through the client service's own proxy.
    /// </summary>
    [Collection("hosts")]
    public class MainServiceTests
    {
        private readonly Hosts hosts;
        private readonly MainServiceContractClient ms = Hosts.MainService();

        public MainServiceTests(Hosts hosts)
        {
            this.hosts = hosts;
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
            Assert.Contains("Vm Not Found", Fault(() => Hosts.MainService().DeleteVM(id)));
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
        public void DeleteOsFailsForAnUnknownIdAndForAMissingShareFolder()
        {
            Assert.Contains("Os not found", Fault(() => ms.DeleteOS(-1)));
            Hosts.MainService().AddOs("M2nofolder");
            OS os = Hosts.MainService().GetOSs().Single(o => o.Name == "M2nofolder");
            Assert.Contains("Cannot delete M2nofolder from share", Fault(() => Hosts.MainService().DeleteOS(os.Id)));
            Assert.Contains(Hosts.MainService().GetOSs(), o => o.Id == os.Id);
        }

        [Fact]
        public void TasksKeepStateAndPriorityAndAreCompletedAndDeleted()
        {
            var task = new Task { ClientPCId = 9300, VMId = 9301, CreatedBy = "adm" };
            task.State = TaskStates.InProcess;
            task.Priority = TaskPriorities.High;
            ms.AddTasks(new List<Task> { task });
            Task read = ms.GetAllTasks().Single(t => t.VMId == 9301);
            Assert.Equal(TaskStates.InProcess, (TaskStates)read.State);
            Assert.Equal(TaskPriorities.High, (TaskPriorities)read.Priority);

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
            Assert.Empty(ms.GetMyTasks("M5PC"));
            Assert.Contains("M5PC", ms.GetUnknownPCs());
            ClientPC pc = ms.GetPCs().Single(p => p.Name == "M5PC");
            ms.AddTasks(new List<Task> { new Task { ClientPCId = pc.Id, VMId = 9501 }, new Task { ClientPCId = pc.Id, VMId = 9502, Completed = true } });
            Assert.Equal(new[] { 9501 }, ms.GetMyTasks("m5pc").Select(t => t.VMId));
            Assert.Contains(ms.GetOnlinePCs(), p => p.Name == "M5PC");

            Thread.Sleep(TimeSpan.FromSeconds(75));
            Assert.DoesNotContain("M5PC", ms.GetUnknownPCs());
            Assert.DoesNotContain(ms.GetOnlinePCs(), p => p.Name == "M5PC");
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
