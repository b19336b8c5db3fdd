/*
 * Persists the client's lists of virtual machines, operating systems and tasks as XML files, whose
 * paths come from the configuration given to the constructor. Each property reads its file again
 * on every get and overwrites it on every set, so no list is kept in memory and changes to a
 * returned list are lost unless it is assigned back. Getters for all lists but the online VMs
 * first save an empty list when the file is missing, so the load that follows has a file to read.
 */
using System.Collections.Generic;
using System.Linq;
using VMDS.Business.Entities;
using VMDS.Business.Processes;
using VMDS.Settings;
using System.IO;

namespace VMDS.Services.ClientService
{
    class Cache
    {
        private ClientConfiguration Cfg;

        public List<VM> OnlineVMs
        {
            // Unlike the other getters, nothing is written first when this file is missing.
            get { return (List<VM>)XmlTool.Load(Cfg.VmList, typeof(List<VM>)); }
            set { XmlTool.Save(Cfg.VmList, value); }
        }

        public List<VM> InstalledVMs
        {
            get
            {
                if (!File.Exists(Cfg.InstalledVmList))
                    InstalledVMs = new List<VM>();
                return (List<VM>)XmlTool.Load(Cfg.InstalledVmList, typeof(List<VM>));
            }
            set { XmlTool.Save(Cfg.InstalledVmList, value); }
        }

        public List<OS> OnlineOSs
        {
            get
            {
                if (!File.Exists(Cfg.OsList))
                    OnlineOSs = new List<OS>();
                return (List<OS>)XmlTool.Load(Cfg.OsList, typeof(List<OS>));
            }
            set { XmlTool.Save(Cfg.OsList, value); }
        }

        public List<OS> InstalledOSs
        {
            get
            {
                if (!File.Exists(Cfg.InstalledOsList))
                    InstalledOSs = new List<OS>();
                return (List<OS>)XmlTool.Load(Cfg.InstalledOsList, typeof(List<OS>));
            }
            set { XmlTool.Save(Cfg.InstalledOsList, value); }
        }

        public List<Task> TaskList
        {
            get
            {
                if (!File.Exists(Cfg.TaskList))
                    TaskList = new List<Task>();
                return (List<Task>)XmlTool.Load(Cfg.TaskList, typeof(List<Task>));
            }
            set
            {
                XmlTool.Save(Cfg.TaskList, value);
            }
        }
        public void TestFill()
        {
            OnlineVMs = new List<VM>()
            {
                new VM(){Id=1, Description = "virtual mashine with id 1", Name = "One"},
                new VM(){Id=2, Description = "virtual mashine with id 2", Name = "two"},
                new VM(){Id=3, Description = "virtual mashine with id=3", Name = "three"}
            };
            // Reads OnlineVMs back from the file just written and picks the entry with Id 2.
            InstalledVMs = new List<VM>()
            {
                OnlineVMs.SingleOrDefault(x=>x.Id==2)
            };
        }
        public Cache(ClientConfiguration cfg)
        {
            Cfg = cfg;
        }
    }
}
