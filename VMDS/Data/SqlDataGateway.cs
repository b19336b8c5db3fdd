/*
 * Implements IEntityCrud over a single Entity Framework ObjectContext that belongs to the gateway
 * instance and is shared by all of its methods. Every write calls SaveChanges at once, so each
 * call commits on its own. The update and delete methods look up the tracked row by the Id of the
 * argument through the matching Get method. Updates then copy a fixed set of fields onto that row,
 * so the argument only needs an Id and the new values.
 */
using System.Collections.Generic;
using System.Linq;
using VMDS.Business.Entities;
using System.Threading;

namespace VMDS.Data
{
    /// <summary>
    /// Реализация сервиса на SQL
    /// </summary>
    public class SqlDataGateway : IEntityCrud
    {
        // Entities cross WCF as plain objects: the serializer does not know EF's proxy types.
        private ModelContainer _db = new ModelContainer { ContextOptions = { ProxyCreationEnabled = false } };

        /// <summary>
        /// Wrapping the set in a List runs the query and materializes all rows, so the caller gets
        /// a filled list rather than a deferred query.
        /// </summary>
        public List<VM> GetVMs()
        { 
            return new List<VM>(_db.VMs); 
        }

        public int AddVM(VM vm) 
        {
            // Builds a new entity in the context instead of attaching the caller's object. Only
            // the fields copied below are kept. CreatedBy and Date come from the calling thread's
            // principal and the server clock, not from the client.
            VM newVM = _db.VMs.CreateObject();
            newVM.Name = vm.Name;
            newVM.OSId = vm.OSId;
            newVM.SubjectId = vm.SubjectId;
            newVM.Description = vm.Description;
            newVM.CreatedBy = Thread.CurrentPrincipal.Identity.Name;
            newVM.Date = System.DateTime.Now;
            newVM.Version = vm.Version;

            _db.VMs.AddObject(newVM);
            _db.SaveChanges();

            // Read after SaveChanges, so any key the store assigned on insert is the one returned.
            return newVM.Id;
        }

        public void UpdateVM(VM vm) 
        {
            // If no VM has this Id, GetVM returns null and the next assignment throws. CreatedBy
            // is not copied, so the creator recorded by AddVM is kept, while Date is reset to the
            // current time.
            VM v = GetVM(vm.Id);
            v.Name = vm.Name;
            v.OSId = vm.OSId;
            v.Description = vm.Description;
            v.Date = System.DateTime.Now;
            v.SubjectId = vm.SubjectId;

            v.Version = vm.Version;

            _db.SaveChanges();
        }

        public VM GetVM(int id) 
        {
            // Returns null when nothing matches and throws InvalidOperationException if more than
            // one row matches.
            return _db.VMs.SingleOrDefault(m => m.Id == id);
        }

        public VM GetVM(string Name) 
        {
            // Compares both sides in lower case, so "WinXP" matches a stored "winxp".
            return _db.VMs.SingleOrDefault(m => m.Name.ToLower() == Name.ToLower());
        }

        public void DeleteVM(VM vm) 
        {
            // Only the argument's Id is used, so the argument need not be attached to this
            // context.
            _db.VMs.DeleteObject(GetVM(vm.Id));
            _db.SaveChanges();
        }

        public List<OS> GetOSs() 
        { 
            return new List<OS>(_db.OSs); 
        }

        public void AddOS(OS os) 
        {
            // Unlike AddVM, this attaches the caller's object directly, so every field it carries
            // is stored as sent.
            _db.OSs.AddObject(os);
            _db.SaveChanges();
        }

        public void UpdateOS(OS os) 
        {
            // Only Name and Version are copied. Other OS fields stay as stored.
            OS o = GetOS(os.Id);
            o.Name = os.Name;
            o.Version = os.Version;
            _db.SaveChanges();
        }

        public OS GetOS(int id) 
        {
            return _db.OSs.SingleOrDefault(m => m.Id == id);
        }

        public void DeleteOS(OS os) 
        {
            _db.OSs.DeleteObject(GetOS(os.Id));
            _db.SaveChanges();
        }

        public List<ScreenShot> GetScreenShots() 
        {
            return new List<ScreenShot>(_db.ScreenShots);
        }

        public void AddScreenShot(ScreenShot scr) 
        {
            _db.ScreenShots.AddObject(scr);
            _db.SaveChanges();
        }

        public void UpdateScreenShot(ScreenShot scr) 
        {
            ScreenShot s = GetScreenShot(scr.Id);
            // Only FileName and VMId are copied.
            s.FileName = scr.FileName;
            s.VMId = scr.VMId;

            _db.SaveChanges();
        }

        public ScreenShot GetScreenShot(int id) 
        {
            return _db.ScreenShots.SingleOrDefault(s => s.Id == id);
        }

        public void DeleteScreenShot(ScreenShot scr) 
        {
            _db.ScreenShots.DeleteObject(GetScreenShot(scr.Id));
            _db.SaveChanges();
        }

        public List<Subject> GetSubjects() 
        {
            return new List<Subject>(_db.Subjects);
        }

        public void AddSubject(Subject subj)
        {
            _db.Subjects.AddObject(subj);
            _db.SaveChanges();
        }

        public void UpdateSubject(Subject subj) 
        {
            Subject s = GetSubject(subj.Id);

            // Name is the only field that is updated.
            s.Name = subj.Name;
            _db.SaveChanges();
        }

        public Subject GetSubject(int id) 
        {
            return _db.Subjects.SingleOrDefault(s => s.Id == id);
        }

        public void DeleteSubject(Subject subj) 
        {
            _db.Subjects.DeleteObject(GetSubject(subj.Id));
            _db.SaveChanges();
        }

        public List<ClientPC> GetClientPCs() 
        {
            return new List<ClientPC>(_db.ClientPCs);
        }

        public void AddClientPC(ClientPC pc) 
        {
            ClientPC cpc = _db.ClientPCs.CreateObject();
            cpc.Name = pc.Name;

            // A null IP is stored as an empty string. For example, a client sending IP = null gets
            // "" saved.
            cpc.IP = pc.IP ?? string.Empty;
            _db.ClientPCs.AddObject(cpc);
            _db.SaveChanges();
        }

        public void UpdateClientPC(ClientPC pc) 
        {
            ClientPC cpc = GetClientPC(pc.Id);
            // Unlike AddClientPC, the IP is copied as it is, so a null IP is written as null.
            cpc.IP = pc.IP;
            cpc.Name = pc.Name;
            _db.SaveChanges();
        }

        public ClientPC GetClientPC(int id) 
        {
            return _db.ClientPCs.SingleOrDefault(s => s.Id == id);
        }

        public void DeleteClientPC(ClientPC pc) 
        {
            _db.ClientPCs.DeleteObject(GetClientPC(pc.Id));
            _db.SaveChanges();
        }

        public List<Task> GetTasks() 
        {
            return new List<Task>(_db.Tasks);
        }

        public void AddTask(Task task) 
        {
            // The Task is stored as received, including CreatedBy from the client. AddVM, by
            // contrast, sets the creator itself.
            _db.Tasks.AddObject(task);
            _db.SaveChanges();
        }

        public void UpdateTask(Task task) 
        {
            Task t = GetTask(task.Id);
            // Seven fields are copied: Priority, State, VMId, CreatedBy, Completed, ClientPCId and
            // IsManual.
            t.Priority = task.Priority;
            t.State = task.State;
            t.VMId = task.VMId;
            t.CreatedBy = task.CreatedBy;
            t.Completed = task.Completed;
            t.ClientPCId = task.ClientPCId;
            t.IsManual = task.IsManual;

            _db.SaveChanges();
        }

        public Task GetTask(int id)
        {
            return _db.Tasks.SingleOrDefault(t => t.Id == id);
        }

        public void DeleteTask(Task task) 
        {
            _db.Tasks.DeleteObject(GetTask(task.Id));
            _db.SaveChanges();
        }
    }
}
