using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Transactions;
using VMDS.Business.Entities;
using VMDS.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VMDS.Tests
{
    /// <summary>
    /// SqlDataGateway on a fresh SQLite database made from the shipped DDL script (Model.sql).
    /// </summary>
    public class DataGatewayTests
    {
        private readonly SqlDataGateway gw;

        public DataGatewayTests()
        {
            // Mono's WCF leaves an ambient transaction on a thread that called a service (the hosts'
            // tests); the connections below would enlist in it and lock the database.
            Transaction.Current = null;
            File.Delete("vmds_test.db");
            using (var c = new SQLiteConnection("data source=vmds_test.db"))
            {
                c.Open();
                new SQLiteCommand(File.ReadAllText("Model.sql"), c).ExecuteNonQuery();
            }
            gw = new SqlDataGateway();
        }

        [Fact]
        public void VmsAreAddedUpdatedAndDeleted()
        {
            int id = gw.AddVM(new VM { Name = "Win7", Description = "d", OSId = 3, Version = 2 });
            int second = gw.AddVM(new VM { Name = "Xp" });
            Assert.Equal(id + 1, second);

            VM vm = new SqlDataGateway().GetVM(id);
            Assert.Equal(typeof(VM), vm.GetType());
            Assert.Equal("Win7", vm.Name);
            Assert.Equal(3, vm.OSId);
            Assert.Null(vm.SubjectId);
            Assert.NotNull(vm.CreatedBy);
            Assert.True((DateTime.Now - vm.Date).TotalMinutes < 1);

            gw.UpdateVM(new VM { Id = id, Name = "Win8", Version = 3, SubjectId = 5 });
            vm = new SqlDataGateway().GetVM("WIN8");
            Assert.Equal(3, vm.Version);
            Assert.Equal(5, vm.SubjectId);
            Assert.Null(vm.OSId);

            gw.DeleteVM(new VM { Id = id });
            Assert.Equal(new[] { second }, new SqlDataGateway().GetVMs().Select(v => v.Id));
        }

        [Fact]
        public void TaskStateAndPriorityComeBackAsSaved()
        {
            var task = new Task { ClientPCId = 1, VMId = 2, CreatedBy = "adm", ExpDate = new DateTime(2027, 1, 2), IsManual = true };
            task.State = TaskStates.InProcess;
            task.Priority = TaskPriorities.High;
            gw.AddTask(task);

            Task read = new SqlDataGateway().GetTask(task.Id);
            Assert.Equal(TaskStates.InProcess, (TaskStates)read.State);
            Assert.Equal(TaskPriorities.High, (TaskPriorities)read.Priority);
            Assert.Equal(new DateTime(2027, 1, 2), read.ExpDate);
            Assert.True(read.IsManual);

            read.State = TaskStates.Completed;
            read.Priority = TaskPriorities.Low;
            read.Completed = true;
            gw.UpdateTask(read);
            read = new SqlDataGateway().GetTasks().Single();
            Assert.Equal(TaskStates.Completed, (TaskStates)read.State);
            Assert.Equal(TaskPriorities.Low, (TaskPriorities)read.Priority);
            Assert.True(read.Completed);

            gw.DeleteTask(read);
            Assert.Empty(new SqlDataGateway().GetTasks());
        }

        [Fact]
        public void ClientPcWithoutIpIsStoredWithEmptyIp()
        {
            gw.AddClientPC(new ClientPC { Name = "LAB-01" });
            ClientPC pc = new SqlDataGateway().GetClientPCs().Single();
            Assert.Equal("", pc.IP);

            gw.UpdateClientPC(new ClientPC { Id = pc.Id, Name = "LAB-02", IP = "10.0.0.2" });
            Assert.Equal("10.0.0.2", new SqlDataGateway().GetClientPC(pc.Id).IP);
            gw.DeleteClientPC(pc);
            Assert.Empty(new SqlDataGateway().GetClientPCs());
        }

        [Fact]
        public void OsSubjectAndScreenShotRows()
        {
            gw.AddOS(new OS { Name = "WinXP", Version = 1 });
            OS os = gw.GetOSs().Single();
            gw.UpdateOS(new OS { Id = os.Id, Name = "WinXP", Version = 2 });
            Assert.Equal(2, new SqlDataGateway().GetOS(os.Id).Version);
            gw.DeleteOS(os);
            Assert.Empty(new SqlDataGateway().GetOSs());

            gw.AddSubject(new Subject { Name = "Сети" });
            Subject s = gw.GetSubjects().Single();
            gw.UpdateSubject(new Subject { Id = s.Id, Name = "ОС" });
            Assert.Equal("ОС", new SqlDataGateway().GetSubject(s.Id).Name);
            gw.DeleteSubject(s);
            Assert.Empty(new SqlDataGateway().GetSubjects());

            gw.AddScreenShot(new ScreenShot { VMId = 4, FileName = "a.png" });
            ScreenShot scr = gw.GetScreenShots().Single();
            gw.UpdateScreenShot(new ScreenShot { Id = scr.Id, VMId = 5, FileName = "b.png" });
            scr = new SqlDataGateway().GetScreenShot(scr.Id);
            Assert.Equal(5, scr.VMId);
            Assert.Equal("b.png", scr.FileName);
            gw.DeleteScreenShot(scr);
            Assert.Empty(new SqlDataGateway().GetScreenShots());
        }
    }
}
