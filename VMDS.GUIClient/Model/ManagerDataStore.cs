/*
 * Holds the GUI's shared lists of VMs, OSs, tasks, client PCs and the share path in one
 * process-wide instance, raising PropertyChanged when a notifying property is replaced so bound
 * views refresh. LoadData fills the store from the main service by building new collections, not
 * by clearing the existing ones. ClientPCs and Subjects are auto-properties that raise no
 * notification, so bindings to them miss a replacement.
 */
namespace VMDS.GUIClient.Model
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using VMDS.Business.Entities;
    using VMDS.GUIClient;
    using Task = VMDS.Business.Entities.Task;

    public class ManagerDataStore : INotifyPropertyChanged
    {
        private ObservableCollection<VM> _vms;
        private VM _vm;
        private ObservableCollection<OS> _oses;
        private ObservableCollection<ScreenShot> _scrs;
        private string _unc;
        private static ManagerDataStore _inst = new ManagerDataStore();
        private ObservableCollection<Task> _tasks;

        public ObservableCollection<VM> VMs
        {
            get { return this._vms;}
            // Fires only when the whole collection is swapped; item adds and removes are reported
            // by the ObservableCollection itself.
            set { this._vms = value; this.OnProp("VMs"); }
        } 
        public VM CurrentVM
        {
            get { return this._vm;}
            set { this._vm = value; this.OnProp("CurrentVM"); }
        }
        public ObservableCollection<OS> OSs
        {
            get { return this._oses;}
            set { this._oses = value; this.OnProp("OSs"); }
        }
        public ObservableCollection<ScreenShot> ScreenShots
        {
            get { return this._scrs;}
            set { this._scrs = value; this.OnProp("ScreenShots"); }
        }
        public ObservableCollection<ClientPC> ClientPCs { get; set; }

        public ObservableCollection<Task> Tasks
        {
            get { return this._tasks; }
            set { this._tasks = value; this.OnProp("Tasks"); }
        }

        public ObservableCollection<Subject> Subjects { get; set; }

        public string ShareUNC
        {
            get { return this._unc; }
            set { this._unc = value; this.OnProp("ShareUNC"); }
        }

        public static ManagerDataStore Instance
        {
            get { return _inst ?? (_inst = new ManagerDataStore());}
        }

        /// <summary>
        /// Writes through Instance rather than this, so calling it on any object updates the shared
        /// store. If a service call throws, properties set before it keep their new values and
        /// later ones keep their old ones.
        /// </summary>
        public void LoadData()
        {
            var cli = ServiceLocator.MainService;
            Instance.OSs = new ObservableCollection<OS>(cli.GetOSs());
            Instance.Tasks = new ObservableCollection<Task>(cli.GetAllTasks());
            Instance.ClientPCs =new ObservableCollection<ClientPC>( cli.GetPCs());
            Instance.VMs = new ObservableCollection<VM>(cli.GetVMs());
            Instance.ShareUNC = cli.GetShareUNC();
        }

        private void OnProp(string name)
        {
            // The event is null while nobody is subscribed, so it is checked before invoking.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }


        public event PropertyChangedEventHandler PropertyChanged;

        
    }
}
