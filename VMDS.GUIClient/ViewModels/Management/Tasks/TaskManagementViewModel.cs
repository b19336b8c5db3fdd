/*
 * Lets a manager assign VM images to client PCs as install tasks, view the tasks already pending
 * or completed for one PC, and stop a pending task. Lists and tasks come from the shared
 * ManagerDataStore; adding and deleting go through ServiceLocator.MainService, after which the
 * store is reloaded. Choosing a PC and then a VM selects at most one pending task, whose details
 * fill the Current* properties. Changes to the multi-selection collections or to ExpDate raise a
 * change for Add, so the view fetches a new command and checks CanAdd again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using VMDS.Business.Entities;
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.Model;

namespace VMDS.GUIClient.ViewModels.Management.Tasks
{
    class TaskManagementViewModel : BaseViewModel
    {
        private string _pcf;
        public string PcFilter
        {
            get
            {
                return _pcf;
            }
            set
            {
                _pcf = value;
                pcfilter(value);
            }
        }

        private string _vmf;
        public string VmFilter
        {
            get
            {
                return _vmf;
            }
            set
            {
                _vmf = value;
                vmfilter(value);
            }
        }
        /// <summary>
        /// Matching is a case-insensitive substring test on Name. For example, "win" matches
        /// "Windows7", and an empty filter matches every PC.
        /// </summary>
        private void pcfilter(string f)
        {
            // A new collection is built each time, and assigning it raises FilteredPCs, so the
            // view rebinds without PCs being changed.
            FilteredPCs = new ObservableCollection<ClientPC>(PCs.Where(pc => pc.Name.ToLower().Contains(f.ToLower())));
        }
        private void vmfilter(string f)
        {
            FilteredVMs = new ObservableCollection<VM>(VMs.Where(vm => vm.Name.ToLower().Contains(f.ToLower())));
        }

        ObservableCollection<ClientPC> _fpcs;
        public ObservableCollection<ClientPC> FilteredPCs
        {
            get
            {
                return _fpcs;
            }
            set
            {
                _fpcs = value;
                OnPropertyChanged(() => FilteredPCs);
            }
        }
        ObservableCollection<VM> _fvms;
        public ObservableCollection<VM> FilteredVMs
        {
            get
            {
                return _fvms;
            }
            set
            {
                _fvms = value;
                OnPropertyChanged(() => FilteredVMs);
            }
        }
        ObservableCollection<ClientPC> _pcs;
        public ObservableCollection<ClientPC> PCs
        {
            get
            {
                return _pcs;
            }
            set
            {
                _pcs = value;
                OnPropertyChanged(() => PCs);
            }
        }
        ObservableCollection<ClientPC> _selPcs;
        public ObservableCollection<ClientPC> SelectedPCs
        {
            get
            {
                return _selPcs;
            }
            set
            {
                _selPcs = value;
                OnPropertyChanged(() => SelectedPCs);
            }
        }

        ObservableCollection<String> _cl;
        public ObservableCollection<String> CompletedLog
        {
            get
            {
                return _cl;
            }
            set
            {
                _cl = value;
                OnPropertyChanged(() => CompletedLog);
            }
        }

        /// <summary>
        /// While a PC is selected, FilteredVMs holds only that PC's pending images. Typing a VM
        /// filter replaces it with matches from the full list. With no PC selected both lists are
        /// left empty.
        /// </summary>
        private void FillVms()
        {
            // The store is reloaded first, so the lists below reflect tasks added or deleted
            // elsewhere.
            ManagerDataStore.Instance.LoadData();
            FilteredVMs = new ObservableCollection<VM>();
            // With no PC selected the predicate is false for every task, so both lists stay empty.
            // This query is deferred and is evaluated again by each Where below.
            var tasks = ManagerDataStore.Instance.Tasks.Where(x => SelectedPC != null && x.ClientPCId == SelectedPC.Id);
            CompletedLog.Clear();
            var vms = ManagerDataStore.Instance.VMs;

            var comp = tasks.Where(x => x.Completed);

            // A completed task whose VM is no longer in the store is dropped from the log.
            var log = comp.Select(task => vms.SingleOrDefault(x => x.Id == task.VMId)).Where(b => b != null);
            foreach (var vm in log)
            {
                CompletedLog.Add(vm.Name + " установлена");
            }

            var result = tasks.Where(x => !x.Completed).Select(task => vms.SingleOrDefault(x => x.Id == task.VMId));
            foreach (var vm in result)
            {
                FilteredVMs.Add(vm);
            }
        }

        ClientPC _spc;
        public ClientPC SelectedPC
        {
            get
            {
                return _spc;
            }
            set
            {
                _spc = value;
                // SelectTask reads the store before FillVms reloads it, so the task details come
                // from the data already loaded.
                SelectTask();
                FillVms();
            }
        }

        VM _svm;
        public VM SelectedVM
        {
            get
            {
                return _svm;
            }
            set
            {
                _svm = value;
                SelectTask();
            }
        }

        private int _p;
        public int CurrentProgress
        {
            get
            {
                return _p;
            }
            set
            {
                _p = value;
                OnPropertyChanged(() => CurrentProgress);
            }
        }
        private string _user;
        public string CurrentUser
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                OnPropertyChanged(() => CurrentUser);
            }
        }
        private string _curOp;
        public string CurrentOperation
        {
            get
            {
                return _curOp;
            }
            set
            {
                _curOp = value;
                OnPropertyChanged(() => CurrentOperation);
            }
        }
        private string _expdate;
        public string CurrentExpDate
        {
            get
            {
                return _expdate;
            }
            set
            {
                _expdate = value;
                OnPropertyChanged(() => CurrentExpDate);
            }
        }
        private string _speed;
        public string CurrentSpeed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
                OnPropertyChanged(() => CurrentSpeed);
            }
        }
        Task CurrentTask;
        private void SelectTask()
        {
            Task task = null;
            if (SelectedVM != null && SelectedPC != null)
            {
                // SingleOrDefault returns null when the pair has no pending task and throws when
                // it has more than one.
                task = ManagerDataStore.Instance.Tasks.SingleOrDefault(x => x.VMId == SelectedVM.Id && x.ClientPCId == SelectedPC.Id && !x.Completed);
            }
            CurrentTask = task;

            // Raising StopTask makes the view fetch a fresh command, so its enabled state follows
            // the new CurrentTask.
            OnPropertyChanged(() => StopTask);
            if (task != null)
            {
                // Tasks created by add always have ExpDate set, because it is copied from the
                // non-nullable ExpDate property.
                CurrentExpDate = task.ExpDate.Value.ToString();
                CurrentUser = task.CreatedBy;
                CurrentOperation = task.State.ToString();
            }
            else
            {
                CurrentExpDate = "";
                CurrentUser = "";
                CurrentOperation = "";
            }
        }
        void stop()
        {
            // After deletion and reload, FilteredPCs is reset to the full PC list, which drops any
            // PC filter. SelectTask then searches again, so CurrentTask becomes null if the task
            // is gone.
            ServiceLocator.MainService.DeleteTask(CurrentTask);
            ManagerDataStore.Instance.LoadData();
            FilteredPCs = ManagerDataStore.Instance.ClientPCs;
            SelectTask();
            ShowMessageBox("Задание остановлено");
        }
        public ICommand StopTask
        {
            get
            {
                // A new command is built on every read. It can run only while a pending task is
                // selected.
                return new BaseCommand(stop, () =>
            {
                return CurrentTask != null;
            });
            }
        }


        ObservableCollection<VM> _vms;
        public ObservableCollection<VM> VMs
        {
            get
            {
                return _vms;
            }
            set
            {
                _vms = value;
                OnPropertyChanged(() => this.VMs);
            }
        }
        ObservableCollection<VM> _svms;
        public ObservableCollection<VM> SelectedVMs
        {
            get
            {
                return _svms;
            }
            set
            {
                _svms = value;
                OnPropertyChanged(() => SelectedVMs);
            }
        }

        public TaskManagementViewModel()
        {
            SelectedPCs = new ObservableCollection<ClientPC>();
            // Both selection collections share one handler, so adding or removing either a PC or a
            // VM makes the view check Add again.
            SelectedPCs.CollectionChanged += Selection_CollectionChanged;
            SelectedVMs = new ObservableCollection<VM>();
            SelectedVMs.CollectionChanged += Selection_CollectionChanged;
            PCs = ManagerDataStore.Instance.ClientPCs;
            VMs = ManagerDataStore.Instance.VMs;
            // FilteredPCs starts as the same instance as PCs, so the full list is shown until a
            // filter is typed.
            FilteredPCs = PCs;
            CompletedLog = new ObservableCollection<string>();
        }

        string _assigned;
        /// <summary>
        /// Shows a message for the first conflict only and then stops looking. CanAdd calls this
        /// whenever Add's availability is checked, so the same conflict is shown only once, until
        /// it changes.
        /// </summary>
        bool AlreadyAssigned()
        {
            foreach (var pc in SelectedPCs)
            {
                // A conflict is any selected VM that already has a pending task on a selected PC.
                // For example, if PC "A" has a pending install of "X", selecting both A and X
                // shows one message and returns true.
                var tasks = ManagerDataStore.Instance.Tasks.Where(x => x.ClientPCId == pc.Id && !x.Completed);
                foreach (var vm in SelectedVMs.Where(vm => tasks.Any(t => t.VMId == vm.Id)))
                {
                    string msg = "Компьютеру " + pc.Name + " уже назначена установка " + vm.Name;
                    if (msg != _assigned)
                        ShowMessageBox(msg);
                    _assigned = msg;
                    return true;
                }
            }
            // Clearing the remembered message lets the same conflict show its message again after
            // it has been resolved and then recreated.
            _assigned = null;
            return false;
        }

        private bool CanAdd()
        {
            bool hasSelection = SelectedPCs.Count > 0;
            bool hasVms = SelectedVMs.Count > 0;
            // The ExpDate field starts at DateTime.MinValue, so Add stays disabled until a date no
            // earlier than now is chosen.
            bool correctDate = ExpDate >= DateTime.Now;
            // All four values are computed before they are combined, so AlreadyAssigned runs, and
            // may show its message, even when another condition already fails.
            bool notAssigned = !AlreadyAssigned();

            return hasSelection && hasVms && correctDate && notAssigned;
        }
        private void add()
        {
            // One task is made for every pair of selected PC and selected VM. For example, 2 PCs
            // and 3 VMs give 6 tasks, each with the current Windows user name and the chosen
            // expiry.
            var tasks = SelectedPCs.SelectMany(pc => SelectedVMs, (pc, vm) => new Task()
            {
                ClientPCId = pc.Id,
                VMId = vm.Id,
                CreatedBy = Environment.UserName,
                ExpDate = ExpDate
            }).ToList();

            ServiceLocator.MainService.AddTasks(tasks.ToArray());
            // PCs and VMs are first set to empty collections and then to the reloaded store
            // collections. Each assignment raises a change, so bound lists are refreshed even if
            // the store returns the same instances.
            PCs = new ObservableCollection<ClientPC>();
            VMs = new ObservableCollection<VM>();
            ManagerDataStore.Instance.LoadData();
            PCs = ManagerDataStore.Instance.ClientPCs;
            VMs = ManagerDataStore.Instance.VMs;
            ShowMessageBox("Задание добавлено");
        }
        public ICommand Add
        {
            get
            {
                return new BaseCommand(add, CanAdd);
            }
        }
        public DateTime MinDate
        {
            get
            {
                // The value is the current time at each read, so the earliest date that can be
                // picked keeps moving forward.
                return DateTime.Now;
            }
        }

        private DateTime _d;
        public DateTime ExpDate
        {
            get
            {
                return _d;
            }
            set
            {
                _d = value;
                // Raising Add rather than ExpDate makes the view check CanAdd again, since the
                // date is part of its test.
                OnPropertyChanged(() => Add);
            }
        }

        private void Selection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(() => Add);
        }
    }
}
