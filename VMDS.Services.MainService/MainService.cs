/*
 * Implements the service contract by passing task, VM, OS and client PC operations to a SQL data
 * gateway, and most methods log any exception and rethrow it. Client PCs poll GetMyTasks with
 * their name. A PC found in the database is tracked in OnlinePCs and gets its uncompleted tasks
 * back; an unknown name is tracked in UnknownOnlinePCs and added to the database. A timer started
 * by the first poll removes entries that have not polled for about a minute. Both lists and the
 * timer are static, so all service instances share them, and one lock guards them. Deleting an OS
 * or VM first removes its folder under the share, through SharePath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VMDS.Business.Entities;
using VMDS.Business.Processes;
using VMDS.Data;
using VMDS.Services.Contracts;
using VMDS.Security;
using VMDS.Settings;

namespace VMDS.Services.MainService
{
    /// <summary>
    /// Service-ul Principal
    /// </summary>
    public class MainService : IMainServiceContract
    {
        #region Attributes
        //Server share and Update path directory
        public string Share = ServerConfiguration.Share;
        /// <summary>
        /// Both paths are read from ServerConfiguration when an instance is created, and SharePath
        /// builds every OS and VM folder path from Share.
        /// </summary>
        public string UpdPath = ServerConfiguration.UpdatePath;

        //Data
        private static SqlDataGateway _GW = null;
        //Online pcs
        private static System.Timers.Timer timer;
        /// <summary>
        /// Shared by GetMyTasks, timer_Elapsed, GetOnlinePCs and GetUnknownPCs, so the timer's
        /// pruning never runs while a poll is updating or reading the lists.
        /// </summary>
        private static readonly object _lock = new object();
        #endregion

        #region Properties
        public static SqlDataGateway GW
        {
            get
            {
                // While _GW is null, each read of GW builds a new SqlDataGateway, so two GW calls
                // in one method may use different gateway objects.
                return _GW != null ? _GW : new SqlDataGateway();
            }
        }
        #endregion

        /// <summary>
        /// Taskurile 
        /// </summary>
        public List<Task> GetAllTasks()
        {
            try
            {
                return GW.GetTasks();
            }
            catch (Exception e)
            {
                // The full exception text is logged, and the bare throw passes the original
                // exception and stack trace on to the caller.
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }
        /// <summary>
        /// Complete Task
        /// </summary>
        public void CompleteTask(int Id)
        {
            try
            {
                // Loads the task, sets Completed, and writes the whole entity back through
                // UpdateTask.
                Task t = GW.GetTask(Id);
                t.Completed = true;
                GW.UpdateTask(t);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// Check rights
        /// </summary>
        public bool TestRights()
        {
            return VmdsRoleProvider.IsManager;
        }



        #region Client Side

        /// <summary>
        /// Each entry pairs a PC record from the database with the time it last polled, and entries
        /// are matched by database Id.
        /// </summary>
        private static List<RegPc> OnlinePCs { get; set; } = new List<RegPc>();
        /// <summary>
        /// Holds names that polled but had no database record at the time, and entries are matched
        /// by exact name.
        /// </summary>
        private static List<RegPc> UnknownOnlinePCs { get; set; } = new List<RegPc>();

        /// <summary>
        /// Returneaza Taskurile asignate unui PC specific,
        /// daca exista in baza de date.
        /// </summary>
        /// <param name="MyName">Numele PC-ului curent</param>
        public List<Task> GetMyTasks(string MyName)
        {
            try
            {
                // Lookup, timer creation and list updates happen as one step, so two polls at once
                // cannot both create the timer or add the same entry twice.
                lock (_lock)
                {
                    ClientPC pc = GetPcByName(MyName);
                    // The timer is created only on the first poll from any client, so no pruning
                    // runs before that, and no code here stops it.
                    if (timer == null)
                    {
                        timer = new System.Timers.Timer();
                        // The interval is 10000 ms. With the one-minute thresholds below, an entry
                        // is removed roughly 60 to 70 seconds after its last poll.
                        timer.Interval = 10000;//10 seconds
                        timer.Elapsed += timer_Elapsed;
                        timer.Enabled = true;
                    }
                    if (pc == null)
                    {
                        if (UnknownOnlinePCs == null) UnknownOnlinePCs = new List<RegPc>();
                        // A name already in the list keeps its first LastConnect, so it is pruned
                        // about a minute after it first appeared, even if it polls again.
                        if (!UnknownOnlinePCs.Any(x => x.PC.Name == MyName))
                        {
                            UnknownOnlinePCs.Add(new RegPc { LastConnect = DateTime.Now, PC = new ClientPC { Name = MyName } });
                        }
                        // AddPCs skips the insert when a case-insensitive match already exists.
                        // After the insert, the next poll from this name normally finds a record
                        // and takes the known branch.
                        AddPCs(new List<ClientPC>() { new ClientPC() { Name = MyName } });
                        return new List<Task>();
                    }
                    else
                    {
                        if (OnlinePCs == null) OnlinePCs = new List<RegPc>();
                        // A PC seen for the first time is added with the current time, and a PC
                        // already listed only has its timestamp refreshed.
                        RegPc known = OnlinePCs.FirstOrDefault(x => x.PC.Id == pc.Id);
                        if (known == null)
                        {
                            OnlinePCs.Add(new RegPc { LastConnect = DateTime.Now, PC = pc });
                        }
                        else
                        {
                            known.LastConnect = DateTime.Now;
                        }
                        // All tasks are fetched and then filtered in memory to this PC's
                        // uncompleted ones, and the lock is still held while this runs.
                        return GetAllTasks().Where(x => x.ClientPCId == pc.Id && !x.Completed).ToList();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this handler takes the
        /// same lock as the polling methods before it touches the lists.
        /// </summary>
        void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                lock (_lock)
                {
                    if (UnknownOnlinePCs == null)
                    {
                        return;
                    }
                    if (OnlinePCs == null)
                    {
                        return;
                    }
                    // The loop runs over a copy, so calling Remove on the live list does not break
                    // the enumeration.
                    var unreachables = new List<RegPc>(UnknownOnlinePCs);
                    // A PC whose last poll was 65 s ago gives 1.08 minutes and is removed. One at
                    // 55 s gives 0.92 minutes and stays. The match is made again by name in the
                    // live list.
                    foreach (var regPc in unreachables.Select(regPc => new { regPc, timeout = DateTime.Now - regPc.LastConnect }).Where(t => t.timeout.TotalMinutes > 1)
                        .Select(t => UnknownOnlinePCs.SingleOrDefault(x => x.PC.Name == t.regPc.PC.Name)).Where(todelete => todelete != null))
                    {
                        UnknownOnlinePCs.Remove(regPc);
                    }
                    unreachables = new List<RegPc>(OnlinePCs);
                    // The test here is in seconds, and a last poll exactly 60 s ago already
                    // exceeds 59, so known PCs drop out at about the same age as unknown ones.
                    foreach (var regPc in unreachables.Select(regPc => new { regPc, timeout = DateTime.Now - regPc.LastConnect }).Where(t => t.timeout.TotalSeconds > 59)
                        .Select(t => OnlinePCs.SingleOrDefault(x => x.PC.Name == t.regPc.PC.Name)).Where(todelete => todelete != null))
                    {
                        OnlinePCs.Remove(regPc);
                    }
                }
            }
            catch (Exception exception)
            {

                Logger.WriteLog(exception.ToString(), true, true);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Returneaza toate vm-urile
        /// </summary>
        public List<VM> GetVMs()
        {
            try
            {
                return GW.GetVMs();
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// Returneaza toate os-urile
        /// </summary>
        public List<OS> GetOSs()
        {
            try
            {
                return GW.GetOSs();
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// Returneaza locatia share-ului in format UNC
        /// </summary>
        public string GetShareUNC()
        {
            try
            {
                // Returns the share path read from configuration when this instance was created.
                return Share;
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// Returneaza locatia directorului cu update-ul pentru client in format UNC
        /// </summary>
        public string GetUpdateUNC()
        {
            return UpdPath;
        }



        /// <summary>
        /// Adauga OS 
        /// </summary>
        public void AddOs(string name)
        {
            try
            {
                // A new OS record always starts at Version 0.
                GW.AddOS(new OS() { Name = name, Version = 0 });
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }
        /// <summary>
        /// Sterge OS
        /// </summary>
        public void DeleteOS(int OsId)
        {
            try
            {
                // All OSs are loaded and one is picked by Id. An unknown Id throws before the
                // share or the database is touched.
                OS os = GW.GetOSs().SingleOrDefault(x => x.Id == OsId);
                if (os == null)
                    throw new Exception("Os not found");

                try
                {
                    // The folder is removed before the record. Any failure here, including
                    // SharePath rejecting the name, replaces the original error with a generic
                    // message and leaves the database record in place.
                    string ospath = SharePath("OS", os.Name);
                    if (System.IO.Directory.Exists(ospath))
                        (new System.IO.DirectoryInfo(ospath)).Delete(true);
                }
                catch (Exception)
                {
                    throw new Exception("Cannot delete " + os.Name + " from share");
                }
                GW.DeleteOS(os);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// Adauga o lista de taskuri
        /// </summary>
        public void AddTasks(List<Task> list)
        {
            try
            {
                // Each task is added in its own gateway call, so a failure partway leaves the
                // earlier tasks stored.
                foreach (Task task in list)
                {
                    GW.AddTask(task);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// Sterge taskul
        /// </summary>
        public void DeleteTask(Task t)
        {
            try
            {
                GW.DeleteTask(t);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }
        /// <summary>
        /// Adauga un vm
        /// </summary>
        public int AddVm(VM vm)
        {
            try
            {
                return GW.AddVM(vm);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }
        /// <summary>
        /// Modifica un vm
        /// </summary>
        public void UpdateVm(VM vm)
        {
            try
            {
                GW.UpdateVM(vm);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// Sterge un vm
        /// </summary>
        public void DeleteVM(int VmId)
        {
            try
            {
                // An unknown Id throws before anything is deleted.
                VM vm = GW.GetVMs().SingleOrDefault(x => x.Id == VmId);
                if (vm == null)
                    throw new Exception("Vm Not Found");

                try
                {
                    // If removing the folder fails, the tasks and the VM record stay untouched and
                    // only the generic message reaches the caller.
                    string vmpath = SharePath("VM", vm.Name);
                    if (System.IO.Directory.Exists(vmpath))
                        (new System.IO.DirectoryInfo(vmpath)).Delete(true);
                }
                catch (Exception)
                {
                    throw new Exception("Cannot delete " + vm.Name + " from share");
                }
                // Tasks that point at this VM are deleted before the VM record itself.
                foreach (Task t in GW.GetTasks())
                {
                    if(t.VMId == vm.Id)
                        GW.DeleteTask(t);
                }
                GW.DeleteVM(vm);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        /// <summary>
        /// Returneaza toate pc-urile
        /// </summary>
        public List<ClientPC> GetPCs()
        {
            try
            {
                return GW.GetClientPCs();
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }

        public void AddPC(ClientPC pc)
        {
            // Always throws; PCs are added only through AddPCs.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Sterge un pc
        /// </summary>
        public void RemovePC(ClientPC pc)
        {
            try
            {
                GW.DeleteClientPC(pc);
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }
        /// <summary>
        /// Adauga o lista de pc-uri
        /// </summary>
        public void AddPCs(List<ClientPC> pcs)
        {
            try
            {
                // Existing PCs are loaded once before the loop, so two entries in pcs whose names
                // differ only by case are both passed to AddClientPC.
                List<ClientPC> existing = GW.GetClientPCs();
                foreach (ClientPC pc in pcs)
                {
                    // Names are compared case-insensitively through ToLower, so "PC1" is not added
                    // when "pc1" exists.
                    if (!existing.Any(x => x.Name.ToLower() == pc.Name.ToLower()))
                    {
                        //not existing
                        GW.AddClientPC(pc);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }


        #region Online Pcs

        /// <summary>
        /// Returneaza lista de pc-uri online
        /// </summary>
        public List<ClientPC> GetOnlinePCs()
        {
            try
            {
                // Returns a new list of the PC entities, taken while the lock is held, so callers
                // do not hold the live list.
                lock (_lock)
                    return OnlinePCs.Select(pc => pc.PC).ToList();
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }
        /// <summary>
        /// Returneaza toatea pc-urile online care nu sunt in baza de date
        /// </summary>
        public List<String> GetUnknownPCs()
        {
            try
            {
                // Returns only the names, copied into a new list while the lock is held.
                lock (_lock)
                    return UnknownOnlinePCs.Select(pc => pc.PC.Name).ToList();
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Returneaza calea folderului "name" din folderul "folder" al share-ului,
        /// daca nu iese din acesta
        /// </summary>
        private string SharePath(string folder, string name)
        {
            // GetFullPath resolves any ".." in name. With Share S, folder VM and name "win7", root
            // is S\VM\ and the result is S\VM\win7. A name like "..\OS" resolves to S\OS, fails
            // StartsWith and throws. A name that resolves to root itself fails the length test, so
            // the whole VM or OS folder can never be deleted.
            string root = System.IO.Path.GetFullPath(Share + @"\" + folder + @"\");
            string path = System.IO.Path.GetFullPath(root + name);
            if (!path.StartsWith(root, StringComparison.Ordinal) || path.Length == root.Length)
                throw new Exception(name + " is outside " + root);
            return path;
        }

        /// <summary>
        /// Returneaza pc-ul care are numele "name"
        /// </summary>
        private ClientPC GetPcByName(string name)
        {
            try
            {
                // Matching is case-insensitive, and SingleOrDefault throws if two database PCs
                // have names that differ only by case.
                return GW.GetClientPCs().SingleOrDefault(x => x.Name.ToLower() == name.ToLower());
            }
            catch (Exception e)
            {
                Logger.WriteLog(e.ToString(), true, true);
                throw;
            }
        }
    }
}
