/*
 * Backs the VM management screen. It exposes the shared store's VM list and selection and keeps an
 * editable copy of the selected VM's name and description. It offers commands to save a changed
 * description, delete the selected VM and open the add-screenshot dialog. The selection lives in
 * ManagerDataStore.Instance, so other views using the store see the same current VM. Any property
 * change on the store is relayed so that bindings re-read the list and the selection.
 */
using System;
using System.Collections.ObjectModel;
using VMDS.GUIClient.Helper;
using VMDS.Settings;
using VMDS.Business.Entities;
using VMDS.GUIClient.Model;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using System.Linq;

namespace VMDS.GUIClient.ViewModels.Management.VMs
{
    class VmManagementViewModel : BaseViewModel
    {
        #region props

        public ObservableCollection<VM> VMs
        {
            get {return ManagerDataStore.Instance.VMs;}
        }

        public VM CurrentVM
        {
            get { return ManagerDataStore.Instance.CurrentVM; }
            // Copies the selected VM's name and description into the edit fields, or clears them
            // when nothing is selected. It raises Change so the save command's enabled state is
            // rebuilt against the new values.
            set
            {
                ManagerDataStore.Instance.CurrentVM = value;
                OnPropertyChanged(() => DeleteRequest);
                OnPropertyChanged(() => Change);

                if (CurrentVM != null)
                {
                    VmDescr = CurrentVM.Description;
                    VmName = CurrentVM.Name;
                }
                else
                {
                    VmDescr = "";
                    VmName = "";
                }

                OnPropertyChanged(() => CurrentVM);

                OnPropertyChanged(() => Change);
            }
        }

        private string _vmn;
        public string VmName
        {
            get { return _vmn; }
            set { _vmn = value; OnPropertyChanged(() => VmName); OnPropertyChanged(() => Change); }
        }

        private string _vmd;
        public string VmDescr
        {
            get { return _vmd; }
            // Null or empty input is stored as "", so the description stays non-null once set; the
            // ToLower comparison in CreateChangeCommand relies on this.
            set { _vmd = value; if (String.IsNullOrEmpty(value)) { _vmd = ""; } OnPropertyChanged(() => VmDescr); OnPropertyChanged(() => Change); }
        }


        private ObservableCollection<ScreenShot> _scr; 

        private void SelectScr()
        {
            Screenshots = new ObservableCollection<ScreenShot>();

            if (CurrentVM == null)
            {
                return;
            }

            foreach (var screenShot in ManagerDataStore.Instance.ScreenShots.Where(screenShot => screenShot.VMId==CurrentVM.Id))
            {
                Screenshots.Add(screenShot);
            }
        }

        public ObservableCollection<ScreenShot> Screenshots
        {
            get { return _scr; }
            set { _scr = value; OnPropertyChanged(() => Screenshots); }
        }

        private ScreenShot _cscr;

        public ScreenShot CurrentScreenShot
        {
            get { return _cscr; }
            set { _cscr = value; OnPropertyChanged(() => CurrentScreenShot); }
        }
        #endregion property

        #region add screens

        private bool _addscr;

        public bool AddScrVisible
        {
            get { return _addscr; }
            set { _addscr = value; OnPropertyChanged(() => AddScrVisible); }
        }

        private AddScrDialogViewModel _addscrdialog;

        public AddScrDialogViewModel AddScrDialog
        {
            get { return _addscrdialog; }
            set { _addscrdialog = value; OnPropertyChanged(() => AddScrDialog); }
        }

        public ICommand AddScr
        {
            // Each execution creates a fresh dialog view model and then shows it.
            get { return new BaseCommand(() => { AddScrDialog = new AddScrDialogViewModel(); AddScrVisible = true; }); }
        }
        #endregion

        #region commands

        public ICommand Change
        {
            // Rebuilt on every read, so its enabled state reflects the values at the time of the
            // read; each setter that can change it raises Change so bindings read it again.
            get { return CreateChangeCommand(); }
        }

        private BaseCommand CreateChangeCommand()
        {
            bool hasVm = CurrentVM != null;
            bool descriptionChanged = false;
            if (hasVm)
            {
                string odescr = CurrentVM.Description;
                if (odescr == null)
                {
                    odescr = "";
                }

                // The comparison ignores case: with a stored "Server" and an edited "server"
                // nothing counts as changed and save stays disabled. A null stored description
                // compares as "".
                descriptionChanged = odescr.ToLower() != VmDescr.ToLower();
            }

            return new BaseCommand(change, () => hasVm && descriptionChanged);
        }

        private void change()
        {
            // Writes the edit into the selected VM, sends it to the service, then reloads the
            // whole store from the service.
            CurrentVM.Description = VmDescr;
            ServiceLocator.MainService.UpdateVm(CurrentVM);
            ManagerDataStore.Instance.LoadData();
        }

        #endregion
        #region constr.
        public VmManagementViewModel()
        {
            VmName = "";
            VmDescr = "";

            AddScrVisible = false;

            // Subscribes to the shared store so that a reload there refreshes this view's
            // bindings.
            ManagerDataStore.Instance.PropertyChanged+=Instance_PropertyChanged;
        }
        #endregion

        #region delete
        public ICommand DeleteRequest
        {
            get { return new BaseCommand(Delete, () => (CurrentVM != null)); }
        }

        private void Delete()
        {
            if (MessageBox.Show("Удалить?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                try
                {
                    ServiceLocator.MainService.DeleteVM(CurrentVM.Id);
                    // The local list is updated only after the service call returns. If the call
                    // throws, the list is left as it is and the full exception text is shown.
                    VMs.Remove(CurrentVM);
                }
                catch (Exception e)
                {

                    ShowMessageBox(e.ToString());

                }
            }
        }
        #endregion

        void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised whichever property changed on the store.
            OnPropertyChanged(()=>VMs);
            OnPropertyChanged(()=>CurrentVM);
        }
    }
}
