/*
 * Runs this machine's side of VM and OS deployment. Start sets up the config, cache and
 * permissions, then starts a timer that fires every 30–59 seconds and runs a background worker.
 * Each run pulls this PC's tasks and the VM and OS lists from the main service and turns them into
 * DeployJob objects in the shared Jobs list, which is guarded by lock(Jobs). Each job's Changed
 * and Completed events are passed to the WCF callback subscribers. On completion the local cache
 * of installed VMs and OSs is updated, VM tasks are confirmed to the main service, and the job is
 * dropped. A separate path compares the installed product version with the MSI on the update share
 * and runs its setup.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceProcess;
using System.Timers;
using SharpBits.Base;
using VMDS.Business.Entities;
using VMDS.Business.Processes;
using VMDS.Services.ClientService.MainServiceReference;
using VMDS.Services.Contracts;
using VMDS.Settings;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;


namespace VMDS.Services.ClientService
{
    public static class ClientServiceLogic
    {
        #region Конфигурация

            /// <summary>
            /// Read from config.ini in Start; its LocalStorage is the target folder handed to every
            /// DeployJob.
            /// </summary>
            private static ClientConfiguration Cfg;

            /// <summary>
            /// Created in Start with a random interval of 30,000–59,000 ms; each tick only starts
            /// the updater.
            /// </summary>
            private static System.Timers.Timer timer;

            /// <summary>
            /// Runs the periodic refresh (InitJobs) off the timer thread; its IsBusy flag keeps
            /// refreshes from overlapping.
            /// </summary>
            private static BackgroundWorker updater;

            /// <summary>
            /// Callback channels added by Subscribe; a channel found not Opened during a
            /// notification is removed there.
            /// </summary>
            private static List<IClientCallBack> subscribers = new List<IClientCallBack>();

            /// <summary>
            /// Active deploy jobs; also the lock object for every change made to the list.
            /// </summary>
            private static List<DeployJob> Jobs = new List<DeployJob>();

            /// <summary>
            /// Local record of installed VMs and OSs and the last online VM list, used when the
            /// main service cannot be reached.
            /// </summary>
            private static Cache cache;

            /// <summary>
            /// This PC's id in the main service's PC list, found by machine name; stays 0 until a
            /// match is found and is then used as ClientPCId for manual tasks.
            /// </summary>
            private static int MyId;

            #endregion

            /// <summary>
            /// Replaced on every InitJobs with the tasks the main service holds for this machine
            /// name.
            /// </summary>
            private static List<Task> tasks;

            /// <summary>
            /// Latest VM list from InitJobs; job_Completed looks up the finished VM here.
            /// </summary>
            private static List<VM> vms;

            /// <summary>
            /// Latest OS list from InitJobs; compared with the cached installed OSs to decide
            /// whether OS jobs are needed.
            /// </summary>
            private static List<OS> oss;

            /// <summary>
            /// Backing field for MS; use MS instead so that a faulted proxy gets replaced.
            /// </summary>
            private static MainServiceContractClient _client;

            /// <summary>
            /// Builds a fresh snapshot on every read; changing the returned list does not change
            /// the jobs.
            /// </summary>
            public static List<TaskDataPack> TaskInfo
            {
                get
                {
                    return GetTaskInfo();
                }
            }

            public static MainServiceContractClient MS
            {
                get
                {
                    // First access creates the proxy lazily.
                    if (_client == null)
                    {
                        _client = new MainServiceContractClient();
                    }
                    else if (_client.State==CommunicationState.Faulted)
                    {
                        // A faulted proxy is closed and reopened; if either step throws, it is
                        // replaced with a new proxy.
                        try
                        {
                            _client.Close();
                            _client.Open();
                        }
                        catch (Exception)
                        {

                            _client = new MainServiceContractClient();
                        }
                    }
                    return _client;
                }
            }

            /// <summary>
            /// Copies the progress of each job that has not completed while holding the Jobs lock,
            /// so a refresh cannot change the list mid-copy; returns an empty list if there are no
            /// jobs.
            /// </summary>
            private static List<TaskDataPack> GetTaskInfo()
            {
                var res = new List<TaskDataPack>();
                lock (Jobs)
                {
                    foreach (var x in Jobs)
                    {
                        if (!x.IsCompleted)
                        {
                            var t = new TaskDataPack()
                            {
                                CurrentOperation = x.Message,
                                CurrentProgress = x.Progress,
                                ID = x.Id,
                                VmID = x.VmOrOsId,
                                VmName = x.VmOrOsName
                            };
                            res.Add(t);
                        }

                    }
                }
                return res;
            }



            /// <summary>
            /// Loops over a copy so that removing a closed channel inside the loop does not break
            /// the loop; one callback's exception is swallowed so the other subscribers are still
            /// notified.
            /// </summary>
            private static void AddTaskInfo(TaskDataPack t)
            {
                foreach (var x in subscribers.ToArray())
                {
                    try
                    {
                        if (((ICommunicationObject)x).State == CommunicationState.Opened)
                        {
                            x.OnTaskAdded(t);
                        }
                        else
                        {
                            subscribers.Remove(x);
                        }
                    }
                    catch
                    {

                    }
                }
            }

            /// <summary>
            /// Same relay pattern as AddTaskInfo, but calls OnTaskCmpleted.
            /// </summary>
            public static void CompleteOrDeleteTaskInfo(TaskDataPack t)
            {
                foreach (var x in subscribers.ToArray())
                {
                    try
                    {
                        if (((ICommunicationObject)x).State == CommunicationState.Opened)
                        {
                            x.OnTaskCmpleted(t);
                        }
                        else
                        {
                            subscribers.Remove(x);
                        }
                    }
                    catch
                    {

                    }
                }
            }

            /// <summary>
            /// Same relay pattern, but calls OnTaskChanged for progress or message updates.
            /// </summary>
            public static void ChangeTaskInfo(TaskDataPack t)
            {
                foreach (var x in subscribers.ToArray())
                {
                    try
                    {
                        if (((ICommunicationObject)x).State == CommunicationState.Opened)
                        {
                            x.OnTaskChanged(t);
                        }
                        else
                        {
                            subscribers.Remove(x);
                        }
                    }
                    catch
                    {

                    }
                }
            }



            /// <summary>
            /// Works only inside a WCF operation, because OperationContext.Current is read; outside
            /// one the exception is caught and false is returned. A channel that is already
            /// registered is not added again.
            /// </summary>
            public static bool Subscribe()
            {
                try
                {
                    IClientCallBack callback = OperationContext.Current.GetCallbackChannel<IClientCallBack>();
                    if (!subscribers.Contains(callback))
                    {
                        subscribers.Add(callback);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Removes the caller's channel if present; returns true even when it was not
            /// subscribed.
            /// </summary>
            public static bool Unsubscribe()
            {
                try
                {
                    IClientCallBack callback = OperationContext.Current.GetCallbackChannel<IClientCallBack>();

                    if (subscribers.Contains(callback))
                    {
                        subscribers.Remove(callback);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }


            /// <summary>
            /// Throws if the service does not exist or cannot be started; NeedUpdate ignores that.
            /// </summary>
            private static void CheckVmwareAuthdService()
            {
                var sc = new ServiceController("VMAuthdService");

                if (sc.Status != ServiceControllerStatus.Running)
                {
                    sc.Start();
                }
            }
            
            /// <summary>
            /// True only when setup.exe and wixsetup.msi both exist on the update share, the
            /// installed VMDS version is known, and it is not equal to the MSI's version. Any
            /// exception, including an unreachable main service, gives false.
            /// </summary>
            public static bool NeedUpdate() //должен быть вызван только сервисом, так как выполняется независимо от задания
            {
                try
                {
                    CheckVmwareAuthdService();
                }
                catch
                {
                    
                }
                
                try
                {
                    // Reapplies folder permissions on every check, before the update share is
                    // read.
                    SetPermissions();
                    string UpdUNC = MS.GetUpdateUNC();
                    string UpSetup = UpdUNC + "\\setup.exe";

                    string UpMsi = UpdUNC + "\\wixsetup.msi";

                    if (!File.Exists(UpSetup))
                        return false;

                    if (!File.Exists(UpMsi))
                        return false;

                    var SW = new SoftWare();
                    SW.Productname = "VMDS";
                    SW.Update();
                    if (string.IsNullOrWhiteSpace(SW.ProductVersion))
                        return false;

                    var newVersion = MSI.GetVersionInfo(UpMsi);

                    // Plain string inequality, so any difference counts, lower versions too:
                    // installed "2.0" against "1.9" on the share returns true.
                    if (SW.ProductVersion == newVersion)
                        return false;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            
            /// <summary>
            /// Repeats NeedUpdate's checks, but nothing catches an exception from GetUpdateUNC or
            /// the file and version reads, so it reaches the caller.
            /// </summary>
            public static void UpdateProduct()
            {
                string UpdUNC = MS.GetUpdateUNC();
                string UpSetup = UpdUNC + "\\setup.exe";

                string UpMsi = UpdUNC + "\\wixsetup.msi";

                //ignore if main server update is not found
                if (!File.Exists(UpSetup))
                    return;

                if (!File.Exists(UpMsi))
                    return;

                var SW = new SoftWare();
                SW.Productname = "VMDS";
                SW.Update();
                if (string.IsNullOrWhiteSpace(SW.ProductVersion))
                    return;

                var newVersion = MSI.GetVersionInfo(UpMsi);
                if (SW.ProductVersion == newVersion)
                    return;

                Logger.WriteLog("try to update product");
                try
                {
                    // Starts setup.exe with argument "x" and only releases the process handle; it
                    // does not wait, so setup keeps running after this returns.
                    using (Process.Start(UpSetup, "x"))
                    {
                    }
                }
                catch
                {
                    // Runs only if setup.exe could not be started.
                    FindAndKillProcess("vmds");
                }


            }

            /// <summary>
            /// ProcessName has no ".exe", and the match ignores case, so "vmds" matches "VMDS".
            /// Only the first match is killed, and true is returned right away.
            /// </summary>
            public static bool FindAndKillProcess(string name)
            {
                var currentProcesses = Process.GetProcesses();

                foreach (var process in currentProcesses)
                {
                    if (process.ProcessName.ToLower() == name.ToLower())
                    {
                        process.Kill();
                        return true;
                    }
                }

                return false;
            }

            private static void SetPermissions()
            {
                // Пользователям нужна запись только в хранилища VM и OS (запуск VM);
                // папка data с config.ini службы им не открывается.
                foreach (string SPath in new[] { "d:\\virtual\\vm", "d:\\virtual\\OS" })
                {
                    // cacls switches: /t walks the subtree, /e edits the existing ACL instead of
                    // replacing it, /g grants the named group access level c.
                    string CmdArg = SPath + " /t /e /g Все:c";

                    var PInfo = new ProcessStartInfo("cacls", CmdArg);
                    PInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    PInfo.CreateNoWindow = true;

                    // The cacls process is not waited on, so the ACL change may still be running
                    // when this method returns.
                    using (Process.Start(PInfo))
                    {
                    }
                }

            }

            /// <summary>
            /// Order matters: cache must exist before the first tick's InitJobs uses it. The timer
            /// is enabled before updater is assigned, but the first tick comes at least 30 s later.
            /// A failed first InitJobs is ignored, so the service still starts when the main
            /// service is down.
            /// </summary>
            public static void Start()
            {
                SetPermissions();
                Cfg = new ClientConfiguration("d:\\virtual\\data\\config.ini");          
                cache =new Cache(Cfg);


                Random r = new Random();

                // r.Next(0, 30) returns 0..29, so the interval is 30–59 s; a draw of 12 gives
                // 42,000 ms.
                double interval = (r.Next(0, 30) + 30) * 1000;
                Logger.WriteLog("Update interval is " + interval);
                timer = new System.Timers.Timer(interval);
                timer.Elapsed += timer_Elapsed;
                timer.Enabled = true;

                updater = new BackgroundWorker();
                updater.DoWork += updater_DoWork;
                try
                {
                    lock (Jobs)
                        InitJobs();
                }
                catch
                {
                    
                }

            }

        /// <summary>
        /// VM and OS ids can be equal, so IsOs keeps a VM job and an OS job with the same id apart.
        /// Returns null if there is no match; callers hold the Jobs lock.
        /// </summary>
        private static DeployJob GetJobById(int Id, bool IsOs)
        {
            return Jobs.FirstOrDefault(x => x.VmOrOsId == Id && x.IsOS==IsOs);
        }

        /// <summary>
        /// Callers must hold lock(Jobs). The four service calls come first, so if the main service
        /// fails, the method throws before Jobs is changed.
        /// </summary>
        private static void InitJobs()
        {
             tasks = MS.GetMyTasks(Environment.MachineName);

            oss = MS.GetOSs();

            vms = MS.GetVMs();




            string ShareUNC = MS.GetShareUNC();

            
            //удаление завершённых заданий
            var CopyJobs = new List<DeployJob>();
            // Loops over a copy because completed jobs are removed from Jobs inside the loop.
            CopyJobs.AddRange(Jobs);

            foreach (var x in CopyJobs)
            {
                if (x.IsCompleted)
                {
                    var t = Jobs.SingleOrDefault(y => y.Id == x.Id);
                    Jobs.Remove(t);      
                }
                
            }

            //добавление новых заданий на основе VM
            foreach (var x in tasks)
            {

                // A task for a VM that already has a job only raises that job's priority; it never
                // gets a second job.
                DeployJob job = GetJobById(x.VMId,false);
                if (job == null)
                {
                    
                    // A task whose VM is not in the server's VM list is skipped; it is checked
                    // again on the next refresh.
                    var vm = vms.SingleOrDefault(y => y.Id == x.VMId);
                    if (vm != null)
                    {
                        try
                        {
                            // If the constructor throws, the task is skipped without adding a job,
                            // so the next refresh tries it again.
                            job = new DeployJob(vm,x, ShareUNC, Cfg.LocalStorage,false);

                        }
                        catch
                        {
                            continue;
                        }

                        // Handlers are attached before the job is listed, so later events reach
                        // the subscribers.
                        job.Changed += job_Changed;
                        job.Completed += job_Completed;

                        Jobs.Add(job);

                        //информационное сообщение
                        var t = new TaskDataPack()
                        {
                            CurrentOperation = job.Message,
                            CurrentProgress = job.Progress,
                            ID = job.Id,
                            VmID = job.VmOrOsId,
                            VmName = job.VmOrOsName
                        };
                        AddTaskInfo(t);
                    }




                }
                else//обновление приоритета задания
                {
                    job.UpdatePriority();
                }
            }

            //и на основе OS по аналогии
            if (!IsIdentical(oss, cache.InstalledOSs))
            {
                foreach (var os in oss)
                {
                    DeployJob j = GetJobById(os.Id, true);
                    if (j == null)
                    {
                        
                        j = new DeployJob(os,ShareUNC, Cfg.LocalStorage);
                        j.Completed += job_Completed;
                        j.Changed += job_Changed;
                        Jobs.Add(j);
                        //info
                        var t = new TaskDataPack()
                        {
                            CurrentOperation = j.Message,
                            CurrentProgress = j.Progress,
                            ID = j.Id,
                            VmID = j.VmOrOsId,
                            VmName = j.VmOrOsName
                        };
                        AddTaskInfo(t);
                    }
                }
            }
            //отмена Bits загрузок с префиксом VMDS_, которые не находятся в состоянии передачи
            ClearBits();


        }

        /// <summary>
        /// Cancels every BITS job whose display name contains "VMDS_" anywhere, not only at the
        /// start, unless it is transferring at that moment.
        /// </summary>
        private static void ClearBits()
        {
            using (BitsManager manager = new BitsManager())
            {
                BitsJobs bitsJobs = manager.EnumJobs();

                var jobsToCancel = bitsJobs.Where(x => x.Value.DisplayName.Contains("VMDS_") && x.Value.State!=JobState.Transferring);

                foreach (var x in jobsToCancel)
                {
                    x.Value.Cancel();
                }
            }

        }

            /// <summary>
            /// Raised by a DeployJob. The pack is built from the job's final state before the job
            /// is removed from Jobs.
            /// </summary>
            private static void job_Completed(object sender, EventArgs e)
            {


                var job = (DeployJob)sender;
                //(на сервер)информационной сообщение 

                var t = new TaskDataPack()
                {
                    CurrentOperation = job.Message,
                    CurrentProgress = job.Progress,
                    ID = job.Id,
                    VmID = job.VmOrOsId,
                    VmName = job.VmOrOsName
                };

                if (!job.IsOS)
                {
                    //обновляем кэш VM и отправляем подтверждение
                        var installedVms = cache.InstalledVMs;
                        var vm = vms.SingleOrDefault(x => x.Id == job.VmOrOsId);
                        if (!installedVms.Any(x => x.Id == vm.Id))
                        {
                            // The VM is added to the installed cache at most once, matched by Id.
                            installedVms.Add(vm); 
                        }              
                        // The list is assigned back through the property so that the cache
                        // receives the change.
                        cache.InstalledVMs = installedVms;

                        var id = job.Task.Id;
                        // A manual job confirms the server's manual task for the same VM, found
                        // with a fresh GetMyTasks, instead of the job's own task id.
                        if (job.IsManual)
                        {
                            var myTasks = MS.GetMyTasks(Environment.MachineName);
                            var manualTask = myTasks.FirstOrDefault(x => x.VMId == job.VmOrOsId && x.IsManual);
                            id = manualTask.Id;
                        }
                        MS.CompleteTask(id);
                
                }
                else
                {
                    //обновляем кэш OS
                        var installedOss = cache.InstalledOSs;
                        var os = oss.SingleOrDefault(x => x.Id == job.VmOrOsId);
                        // OS completions update only the cache; no task is confirmed on the
                        // server.
                        if (!installedOss.Any(x => x.Id == job.VmOrOsId)) installedOss.Add(os);
                        cache.InstalledOSs = installedOss;

                   //ничего не подтверждаем
                }

                CompleteOrDeleteTaskInfo(t);


                // Removed under the lock, because the timer's InitJobs may be walking Jobs at the
                // same time.
                lock (Jobs)
                    Jobs.Remove(job);

                // Reapplies permissions so that newly written VM and OS files get the granted
                // access.
                SetPermissions();
                


            }

            private static void job_Changed(object sender, EventArgs e)
            {
                var x = (DeployJob)sender;
                //info

                var t = new TaskDataPack()
                {
                    CurrentOperation = x.Message,
                    CurrentProgress = x.Progress,
                    ID = x.Id,
                    VmID = x.VmOrOsId,
                    VmName = x.VmOrOsName
                };

                ChangeTaskInfo(t);
            }

            /// <summary>
            /// Order does not matter; lists match when counts agree and each OS in os1 has a match
            /// by Id with an equal Version in os2. For example, [A v1, B v2] and [B v2, A v1]
            /// match, but [A v1] and [A v2] do not. An id found twice in os2 makes SingleOrDefault
            /// throw.
            /// </summary>
            private static bool IsIdentical(List<OS> os1, List<OS> os2)
            {
                if (os1.Count != os2.Count) return false;
                foreach (var os in os1)
                {
                    var osc = os2.SingleOrDefault(c=>c.Id==os.Id);
                    if (osc == null)
                        return false;

                    if (osc.Version != os.Version)
                        return false;
                }
                return true;
            }


            /// <summary>
            /// Runs on the worker thread for each tick. If the probe fails, it logs and skips the
            /// refresh; otherwise MyId is refreshed and InitJobs runs under the lock, and errors
            /// are logged.
            /// </summary>
            private static void updater_DoWork(object sender, DoWorkEventArgs e)
            {
                if (!MsAvailable())
                {
                    Logger.WriteLog("Main Service is unavailable...",true);
                    return;
                }

                try
                {
                    var pc = MS.GetPCs().FirstOrDefault(x => x.Name == Environment.MachineName);
                    if (pc != null)
                        MyId = pc.Id;
                    lock (Jobs)
                        InitJobs();
                }
                catch (Exception exception)
                {
                    Logger.WriteLog(exception.ToString(),true);
                    return;
                }
            }

            private static void timer_Elapsed(object sender, ElapsedEventArgs e)
            {
                try
                {
                    // RunWorkerAsync throws while the worker is busy, so a tick that comes during
                    // a long refresh is simply skipped.
                    if (!updater.IsBusy)
                    {
                        updater.RunWorkerAsync();
                    }
                }
                catch (Exception exception)
                {
                    Logger.WriteLog(exception.Message,true);
                }
            }

            /// <summary>
            /// Refreshes cache.OnlineVMs when the main service answers; otherwise, or if GetVMs
            /// fails, the last cached list is returned.
            /// </summary>
            public static List<VM> GetOnlineVMs()
            {
                Logger.WriteLog("VMs request...");
                if (MsAvailable())
                {
                    try
                    {
                        Logger.WriteLog("Getting from MS");
                        cache.OnlineVMs = MS.GetVMs();
                    }
                    catch (Exception)
                    {
                        Logger.WriteLog("Getting from cache");
                    }

                }
                return cache.OnlineVMs;
            }

            /// <summary>
            /// Uses GetShareUNC as a connection probe, one round trip. It goes through MS, so a
            /// faulted proxy is replaced first.
            /// </summary>
            private static bool MsAvailable()
            {

                bool isConnected = false;
                try
                {
                    MS.GetShareUNC();
                    isConnected = true;
                }
                catch (Exception e)
                {
                    Logger.WriteLog(e.Message,true);
                    isConnected = false;
                }
                return isConnected;
            }

            /// <summary>
            /// Reads only the local cache and never calls the main service.
            /// </summary>
            public static List<VM> GetOfflineVMs()
            {
                return cache.InstalledVMs;
            }

            /// <summary>
            /// Thread entry point; the boxed id must be an int VM id. Under the lock it refreshes
            /// MyId and, only if no VM job exists yet, registers a manual medium-priority task. It
            /// then runs InitJobs at once, so the job is created without waiting for the next tick.
            /// </summary>
            private static void _deploy(object _id)
            {
                var id = (int)_id;

                try
                {
                    lock (Jobs)
                    {
                        var pc = MS.GetPCs().FirstOrDefault(x => x.Name == Environment.MachineName);

                        var job = GetJobById(id,false);

                        if (pc != null)
                        {
                            MyId = pc.Id;
                        }


                        if (job == null)
                        {
                            var task = new Task
                            {
                                ClientPCId = MyId,
                                CreatedBy = Environment.UserName,
                                Priority = TaskPriorities.Medium,
                                IsManual = true,
                                VMId = id
                            };

                            MS.AddTasks(new List<Task>{task});
                            InitJobs();
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Поток без обработчика: необработанное исключение остановило бы всю службу.
                    Logger.WriteLog(exception.ToString(), true);
                }
            }

            /// <summary>
            /// Returns at once; the work and its errors stay on the new thread, and errors are only
            /// logged.
            /// </summary>
            public static void Deploy(int id)
            {
                var thread = new Thread(_deploy);
                thread.Start(id);
            }
    }

}
