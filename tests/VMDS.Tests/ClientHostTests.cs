/*
 * Integration tests that call the client service of this PC as the GUI would, against a running
 * main service, through the shared hosts fixture. Each test prepares data on the main service and
 * the share, then waits on polled conditions or on events that Callback records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using VMDS.Business.Entities;
using VMDS.Services.ClientService.MainServiceReference;
using VMDS.Services.Contracts;
using Xunit;

namespace VMDS.Tests
{
    /// <summary>
    /// Multiple concurrency lets the service call back while a test's own call on the same channel
    /// is still running; the lock guards the list against callbacks arriving on several threads at
    /// once.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class Callback : IClientCallBack
    {
        private readonly List<string> events = new List<string>();

        public bool Has(string e)
        {
            lock (events)
                return events.Contains(e);
        }

        private void Add(string e)
        {
            lock (events)
                events.Add(e);
        }

        /// <summary>
        /// Each event is stored as its kind and VM id, such as "added 5", which is the text the
        /// tests pass to Has.
        /// </summary>
        public void OnTaskChanged(TaskDataPack task) { Add("changed " + task.VmID); }
        public void OnTaskAdded(TaskDataPack task) { Add("added " + task.VmID); }
        public void OnTaskCmpleted(TaskDataPack task) { Add("completed " + task.VmID); }
    }

    /// <summary>
    /// The client service of this PC (vmhost) against the running main service.
    /// </summary>
    [Collection("hosts")]
    public class ClientHostTests : IDisposable
    {
        private readonly Hosts hosts;
        private readonly MainServiceContractClient ms;

        public ClientHostTests(Hosts hosts)
        {
            this.hosts = hosts;
            ms = hosts.MainService();
        }

        public void Dispose()
        {
            hosts.AbortChannels();
        }

        /// <summary>
        /// A VM on the main service with its share folder holding VM.zip (one .vmx of the given
        /// size, stored uncompressed so that BITS copies that much), as the GUI's Deployer
        /// uploads it.
        /// </summary>
        private int AddVm(string name, int size)
        {
            // The main service assigns the VM's id; the zip goes to Share\VM\name, the folder
            // DeployJob downloads from.
            int id = ms.AddVm(new VM { Name = name });
            string folder = hosts.Share + @"\VM\" + name;
            Directory.CreateDirectory(folder);
            using (var zip = new ZipOutputStream(File.Create(Path.Combine(folder, "VM.zip"))))
            {
                zip.SetLevel(0);
                zip.PutNextEntry(new ZipEntry(name + ".vmx"));
                // The entry is size zero bytes, so 300 * 1000 * 1000 gives the installed .vmx
                // length that the manual deploy test checks.
                zip.Write(new byte[size], 0, size);
            }
            return id;
        }

        private string Installed(string name)
        {
            return Path.Combine(hosts.ClientDir, @"d:\virtual\vm\" + name, name + ".vmx");
        }

        [Fact]
        public void AssignedVmIsInstalledByTheTimerAndReportedToSubscribers()
        {
            var callback = new Callback();
            IClientServiceContract cs = hosts.ClientService(callback);
            // Register subscribes this callback before the VM and the task exist, so the added
            // event cannot be missed.
            cs.Register();
            // Big enough that the job cannot end before ClientServiceLogic subscribes to it.
            int id = AddVm("AssignedVm", 1000 * 1000);
            int pc = ms.GetPCs().Single(p => p.Name == Environment.MachineName).Id;
            // Assigning the task to this PC by its id lets the client service's timer find and
            // start it without any Deploy call.
            ms.AddTasks(new List<Task> { new Task { ClientPCId = pc, VMId = id, CreatedBy = "adm" } });

            // Polls until the completed event arrives, with 150 as the limit; the added and
            // changed events must have come before it.
            Hosts.Wait(() => callback.Has("completed " + id), 150);
            Assert.True(callback.Has("added " + id));
            Assert.True(callback.Has("changed " + id));
            Assert.True(File.Exists(Installed("AssignedVm")));
            Assert.True(ms.GetAllTasks().Single(t => t.VMId == id).Completed);
            Assert.Contains(cs.GetOfflineVMs(), v => v.Id == id);
        }

        [Fact]
        public void DeployInstallsAnUnassignedVmThroughAManualTaskAndShowsItsOperation()
        {
            var callback = new Callback();
            IClientServiceContract cs = hosts.ClientService(callback);
            cs.Register();
            // 300 MB keeps the job running long enough for the operation to be seen in
            // GetCurrentOperations.
            int id = AddVm("ManualVm", 300 * 1000 * 1000);
            // A second click while the first is being set up adds no second task or job.
            cs.Deploy(id);
            cs.Deploy(id);

            Hosts.Wait(() => cs.GetCurrentOperations().Any(o => o.VmID == id && o.VmName == "ManualVm"), 60);
            Hosts.Wait(() => callback.Has("completed " + id), 120);
            Assert.Equal(300 * 1000 * 1000, new FileInfo(Installed("ManualVm")).Length);
            Task task = ms.GetAllTasks().Single(t => t.VMId == id);
            // Deploy creates exactly one task on the main service, as Single checks, and marks it
            // manual.
            Assert.True(task.IsManual);
            Assert.True(task.Completed);
            Assert.DoesNotContain(cs.GetCurrentOperations(), o => o.VmID == id);
        }

        [Fact]
        public void OnlineVmsComeFromTheCacheAndDeployFailsQuietlyWhileTheMainServiceIsDown()
        {
            int id = ms.AddVm(new VM { Name = "CachedVm" });
            // This first call succeeds while the main service is up, which fills the client
            // service's cache for the call after the stop.
            Assert.Contains(hosts.ClientService().GetOnlineVMs(), v => v.Id == id);
            hosts.Stop(true);
            try
            {
                Assert.Contains(hosts.ClientService().GetOnlineVMs(), v => v.Id == id);
                // The deploy fails on its own thread; the client service goes on answering.
                hosts.ClientService().Deploy(id);
                Thread.Sleep(3000);
                Assert.NotNull(hosts.ClientService().GetOfflineVMs());
            }
            finally
            {
                // Mono's channel to the stopped main service never becomes Faulted, so the client
                // service does not connect again by itself (README): it is started again too.
                hosts.StartMain();
                hosts.Stop(false);
                hosts.StartClient();
            }
        }

        [Fact]
        public void UpdateRunsSetupFromTheUpdateShareWhenItsMsiIsNewer()
        {
            // Mono checks hosts.Upd\setup.exe as one file name and starts hosts.Upd/setup.exe.
            File.WriteAllText(hosts.Upd + @"\setup.exe", "");
            // The script writes the arguments it is started with to the file updated, so the final
            // wait proves that Update ran it with the single argument x.
            string setup = Path.Combine(hosts.Upd, "setup.exe");
            File.WriteAllText(setup, "#!/bin/sh\necho \"$@\" > \"" + hosts.Dir + "/updated\"\n");
            Process.Start("chmod", "+x \"" + setup + "\"").WaitForExit();
            IClientServiceContract cs = hosts.ClientService();
            Msi("1.1.0");
            // No VMDS installed: nothing to update.
            Assert.False(cs.CheckUpdate());

            const string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\VMDS.HostTests";
            // A temporary uninstall entry named VMDS at 1.0.0 is what the update check compares
            // with the package's ProductVersion; the finally removes it again.
            using (var entry = Registry.LocalMachine.CreateSubKey(key))
            {
                entry.SetValue("DisplayName", "VMDS");
                entry.SetValue("DisplayVersion", "1.0.0");
            }
            try
            {
                // Equal versions give false and 1.1.0 over 1.0.0 gives true, so only a newer
                // package triggers an update.
                Msi("1.0.0");
                Assert.False(cs.CheckUpdate());
                Msi("1.1.0");
                Assert.True(cs.CheckUpdate());
                cs.Update();
                Hosts.Wait(() => File.ReadAllText(hosts.Dir + "/updated") == "x\n", 30);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }

        private void Msi(string version)
        {
            string idt = Path.Combine(hosts.Dir, "Property.idt");
            // Writes a Property table in the installer's tab-separated .idt text form: column
            // names, column types, the table name with its key, then the ProductName and
            // ProductVersion rows.
            File.WriteAllText(idt, "Property\tValue\ns72\tl0\nProperty\tProperty\nProductName\tVMDS\nProductVersion\t" + version + "\n");
            // The old package is deleted first so that msibuild builds a fresh one instead of
            // importing into the previous database.
            File.Delete(hosts.Upd + @"\wixsetup.msi");
            var p = Process.Start(new ProcessStartInfo("msibuild", "\"" + hosts.Upd + "\\wixsetup.msi\" -i \"" + idt + "\"") { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }
    }
}
