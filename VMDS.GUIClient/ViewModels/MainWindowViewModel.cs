/*
 * Drives the main window's navigation among three pages: the VM library, current operations and
 * management. Every command sets NavigationLink, whose setter recomputes the three Selected flags
 * from the new value, and the management flag also switches its button caption. The constructor
 * registers this instance as CrossWindowConnector.MainView, fills the operations button text with
 * the current count and reads admin availability once.
 */
using System.Windows.Input;
using VMDS.GUIClient.Helper;

namespace VMDS.GUIClient.ViewModels
{
    class MainWindowViewModel:BaseViewModel 
    {
        public MainWindowViewModel()
        {
            _admLibButText = "Управление";
            // The count is read once here; nothing in this class refreshes it.
            _taskLibButText = "Текущие операции (" + OperationsViewModel.Instance.GetCount() + ")";
            // Going through the property rather than the field also runs changeselect, so
            // VmSelected starts true.
            NavigationLink = CrossWindowConnector.Pages.VmLibrary;
            CrossWindowConnector.MainView = this;
            _admAvailable = VMDS.GUIClient.Model.Repozitory.AdmAvailable;
        }
           
        private string _link;
        private string _taskLibButText;
        private string _admLibButText;
        private bool _admAvailable;
        public string NavigationLink
        {
            get { return _link; }
            set { _link = value; OnPropertyChanged(() => NavigationLink);
            changeselect(_link);
            }
        }

        public string AdmButtonText
        {
            get { return _admLibButText; }
            set { _admLibButText = value; OnPropertyChanged(()=>AdmButtonText); }
        }

        public ICommand VmSelect
        {
            // Each read of VmSelect returns a new command object.
            get { return new BaseCommand(SelectVmLibrary); }
        }

        void SelectVmLibrary()
        {
            NavigationLink = CrossWindowConnector.Pages.VmLibrary;
        }

        private bool _vm_sel;
        public bool VmSelected
        {
            get { return _vm_sel; }
            set { _vm_sel = value; OnPropertyChanged(()=>VmSelected);} 
        }
        public string TaskLibButtonText
        {
            get { return _taskLibButText; }
            set
            {
                _taskLibButText = value;
                OnPropertyChanged(() => TaskLibButtonText);
            }
        }

        public ICommand TaskSelect
        {
            get { return new BaseCommand(
                                             () =>
                                             {
                                                 NavigationLink = CrossWindowConnector.Pages.Operations;
                                             }); }
        }

        private bool _task_sel;
        public bool TaskSelected
        {
            get { return _task_sel; }
            set { _task_sel = value; OnPropertyChanged(()=>TaskSelected);}
        }

        public bool AdmAvailable
        {
            // Has no setter and raises no change notification, so it keeps the value read in the
            // constructor.
            get { return _admAvailable; }
        }
public ICommand AdmSelect
        {
            get
            {
                return new BaseCommand(
                    () =>
                        {
                            // Works as a toggle: pressing it while management is shown returns to
                            // the VM library.
                            if (AdmSelected) NavigationLink = CrossWindowConnector.Pages.VmLibrary;
                            else NavigationLink = CrossWindowConnector.Pages.Management;
                        });
            }
        }
        private bool _adm_sel;
        public bool AdmSelected
        {
            get { return _adm_sel; }
            set { _adm_sel = value;
            // The caption follows the flag, switching between the two button texts.
            AdmButtonText = value ? "Закончить управление" : "Управление";
                OnPropertyChanged(()=>AdmSelected);
            }
        }

        /// <summary>
        /// Each flag is true only when val equals that page's value; a value matching none of the
        /// three clears all of them.
        /// </summary>
        private void changeselect(string val)
        {
            VmSelected = val == CrossWindowConnector.Pages.VmLibrary;
            TaskSelected = val == CrossWindowConnector.Pages.Operations;
            AdmSelected = val == CrossWindowConnector.Pages.Management;
        }
    }
}
