/*
 * Backs the client-PC management page. A background load fills the AdPCs source list, the
 * registered PCs and the online and guest name lists, and a 20-second timer keeps refreshing the
 * last two. New PCs are staged in PCsToAdd, either typed by name or imported from the selected
 * AdPCs entries, and Add sends the whole staging list to ServiceLocator.MainService in one call.
 * Command properties build a new BaseCommand on each read, so setters and collection handlers
 * raise notifications for the commands whose enable conditions depend on the changed data.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using VMDS.Business.Entities;
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.Model;

namespace VMDS.GUIClient.ViewModels.Management.Clients
{
    class ClientsManagementViewModel : BaseViewModel
    {
        private readonly BackgroundWorker _loader;
        private ClientPC _addPc;
        private ClientPC _pc;
        private ObservableCollection<ClientPC> _pcs;
        /// <summary>
        /// Holds the unfiltered list from the last load. AdPCs reads it through applyFilter, while
        /// the AdPCs setter writes it directly.
        /// </summary>
        private ObservableCollection<ClientPC> _pcsad;
        private ObservableCollection<ClientPC> _pcsselected;
        private ObservableCollection<ClientPC> _pcstoadd;
        private bool _canRefresh;
        private string _filter;
        private string _newname;
        private ObservableCollection<string> _online;
        private ObservableCollection<string> _guests;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so monitoring also runs
        /// off the UI thread.
        /// </summary>
        private Timer timer;

        public ObservableCollection<string> Online
        {
            get { return _online; }
            set
            {
                _online = value; OnPropertyChanged(() => Online);
            }

        }
        public ObservableCollection<string> Guests
        {
            get { return _guests; }
            set { _guests = value; OnPropertyChanged(() => Guests); }

        }

        /// <summary>
        /// The collections and their handlers are set up before the loader starts, because DoWork
        /// begins at once on another thread. PCs stays an empty collection until getPCs replaces
        /// it.
        /// </summary>
        public ClientsManagementViewModel()
        {
        
            PCsToAdd = new ObservableCollection<ClientPC>();
            SelectedPCs = new ObservableCollection<ClientPC>();
            SelectedPCs.CollectionChanged += SelectedPCs_CollectionChanged;
            PCsToAdd.CollectionChanged += PCsToAdd_CollectionChanged;
            PCs = new ObservableCollection<ClientPC>();
            _loader = new BackgroundWorker();
            _loader.DoWork += loader_DoWork;
            _loader.RunWorkerAsync();
        }

        private void PCsToAdd_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(() => AddAllPc);
        }

        public ObservableCollection<ClientPC> SelectedPCs
        {
            get { return _pcsselected; }
            set
            {
                _pcsselected = value;
                OnPropertyChanged(() => SelectedPCs);
            }
        }

        public ObservableCollection<ClientPC> PCs
        {
            get { return _pcs; }
            set
            {
               _pcs = value;
                OnPropertyChanged(() => PCs);
            }
        }

        public ObservableCollection<ClientPC> PCsToAdd
        {
            get { return _pcstoadd; }
            set
            {
                _pcstoadd = value;
                OnPropertyChanged(() => PCsToAdd);
            }
        }

        /// <summary>
        /// The PC is removed from the local PCs list only after RemovePC returns. If RemovePC
        /// throws, an error box is shown and PCs is left unchanged.
        /// </summary>
        private void deletePc()
        {
            if (MessageBox.Show("Удалить " + CurrentPC.Name + "?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                try
                {
                    ServiceLocator.MainService.RemovePC(CurrentPC);
                    PCs.Remove(CurrentPC);
                }
                catch
                {
                    MessageBox.Show("Ошибка удаления. Возможно, данному ПК назначены задания", "",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// A fresh command is built on each read. The CurrentPC setter notifies this property
        /// because deletion needs a selected PC.
        /// </summary>
        public ICommand DeleteRequest
        {
            get
            {
                return new BaseCommand(deletePc, () => CurrentPC != null);
            }
        }


        public ClientPC CurrentPCtoADD
        {
            get { return _addPc; }
            set
            {
                _addPc = value;
                OnPropertyChanged(() => CurrentPCtoADD);
                OnPropertyChanged(() => DeletePcToAdd);
            }
        }

        /// <summary>
        /// Notifying AddNewPc lets its enable condition follow the text, which must contain a
        /// non-whitespace character.
        /// </summary>
        public string NewPcName
        {
            get { return _newname; }
            set
            {
                _newname = value;
                OnPropertyChanged(() => NewPcName);
                OnPropertyChanged(() => AddNewPc);

            }
        }

        public ICommand AddNewPc
        {
            get
            {
                return new BaseCommand(() =>
                {
                    // Only Name is set and nothing checks for duplicates, so adding "PC1" twice
                    // stages two entries. Clearing NewPcName then disables the command again.
                    PCsToAdd.Add(new ClientPC() { Name = NewPcName });
                    NewPcName = "";
                }, () => !string.IsNullOrWhiteSpace(NewPcName));
            }
        }

        /// <summary>
        /// getPCs catches its own errors, so this catch only sees a failure of AddPCs itself. In
        /// that case PCsToAdd is not cleared and can be sent again.
        /// </summary>
        private void Add()
        {
            try
            {
                ServiceLocator.MainService.AddPCs(PCsToAdd.ToArray());
                getPCs();
                PCsToAdd.Clear();
            }
            catch (Exception)
            {
                ShowMessageBox("Произошла ошибка");
            }
        }

        public ICommand AddAllPc
        {
            get
            {
                return new BaseCommand(Add, () => PCsToAdd.Count > 0);
            }
        }

        public ICommand DeletePcToAdd
        {
            get
            {
                return new BaseCommand(() => PCsToAdd.Remove(CurrentPCtoADD), () => CurrentPCtoADD != null);
            }
        }

        /// <summary>
        /// Reads and writes differ: the getter returns the filtered result of applyFilter, while
        /// the setter replaces the unfiltered _pcsad and notifies.
        /// </summary>
        public ObservableCollection<ClientPC> AdPCs
        {
            get { return applyFilter(Filter); }
            set
            {
                _pcsad = value;
                OnPropertyChanged(() => AdPCs);
            }
        }

        /// <summary>
        /// Cleared at the start of loader_DoWork and set again at its end.
        /// </summary>
        public bool CanRefesh
        {
            get { return _canRefresh; }
            set
            {
                _canRefresh = value;
                OnPropertyChanged(() => CanRefesh);
            }
        }

        public ICommand Reflesh
        {
            get
            {
                return new BaseCommand(() =>
                {
                    // With an empty Filter this clears _pcsad itself, but with a filter such as
                    // "lab" it only clears a temporary filtered copy. Either way, the restarted
                    // loader then assigns a new list.
                    AdPCs.Clear();
                    _loader.RunWorkerAsync();
                });
            }
        }

        public ICommand Import
        {
            get
            {
                return new BaseCommand(import, canImport);
            }
        }

        public string Filter
        {
            get { return _filter; }
            set { _filter = value; OnPropertyChanged(() => Filter);
                OnPropertyChanged(() => AdPCs);
            }
        }

        public ClientPC CurrentPC
        {
            get { return _pc; }
            set
            {
                _pc = value;
                OnPropertyChanged(() => CurrentPC);
                OnPropertyChanged(() => DeleteRequest);
            }
        }

        void SelectedPCs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(() => Import);
        }

        private bool canImport()
        {
            return SelectedPCs.Count > 0;
        }

        private void import()
        {
            foreach (var pc in SelectedPCs)
            {
                // Names are compared exactly, so with "LAB-1" already staged, selecting "LAB-1"
                // and "LAB-2" adds only "LAB-2".
                if (!PCsToAdd.Any(x => x.Name == pc.Name))
                {
                    PCsToAdd.Add(pc);
                }
            }
        }

        /// <summary>
        /// A null source gives a new empty list and a blank filter gives _pcsad itself. Any other
        /// filter gives a new list of the names that contain it, compared case-insensitively via
        /// ToLower, so "lab" matches "LAB-2".
        /// </summary>
        private ObservableCollection<ClientPC> applyFilter(string s)
        {
            if (_pcsad == null) return new ObservableCollection<ClientPC>();
            if (string.IsNullOrWhiteSpace(s)) return _pcsad;
            return new ObservableCollection<ClientPC>(_pcsad.Where(clientPc => clientPc.Name.ToLower().Contains(s.ToLower())));
        }

        ObservableCollection<ClientPC> GetAdPcs()
        {
            ObservableCollection<ClientPC> ads = new ObservableCollection<ClientPC>();

            // Each name from AD.GetComputers() becomes a ClientPC with only Name set.
            foreach (var item in AD.GetComputers())
            {
                ads.Add(new ClientPC(){Name = item});
            }

            return ads;
        }

        void getPCs()
        {
            try
            {
               // On failure the old PCs collection stays and only a message is shown.
               PCs= new ObservableCollection<ClientPC>(ServiceLocator.MainService.GetPCs());
            }
            catch
            {
                ShowMessageBox("ошибка получения данных");
            }
        }

        /// <summary>
        /// Two separate try blocks let the online list update even when the guest query fails. A
        /// failure is swallowed and leaves the previous list in place.
        /// </summary>
        private void monitoring()
        {
            try
            {
               Guests = new ObservableCollection<string>(ServiceLocator.MainService.GetUnknownPCs());
            }
            catch
            {
                    }
            try
            {
               Online = new ObservableCollection<string>(ServiceLocator.MainService.GetOnlinePCs().Select(x => x.Name));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on the worker thread. The timer starts before loading, so its first tick comes 20
        /// seconds (Interval 20000 ms) after the load begins, however long the load takes.
        /// </summary>
        void loader_DoWork(object sender, DoWorkEventArgs e)
        {
            CanRefesh = false;
            // A reload replaces the timer of the previous load.
            if (timer != null) timer.Dispose();
            timer = new Timer();
            timer.Elapsed +=timer_Elapsed;
            timer.Interval = 20000;
            timer.Enabled = true;
            try
            {
               
                // Both calls share one try, so if GetAdPcs throws, this run skips monitoring and
                // the two lists wait for the first timer tick.
                AdPCs = GetAdPcs();
                
                monitoring();
            }
            catch { }
            getPCs();
            CanRefesh = true;

        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            monitoring();
        }
    }
}
