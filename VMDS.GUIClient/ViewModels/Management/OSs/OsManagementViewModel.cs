/*
 * Backs the OS management page: it lists OSs from ManagerDataStore, deletes the selected one after
 * confirmation and adds a new one from a .vmx or .zip file through a dialog. Adding runs on a
 * BackgroundWorker: Deployer uploads the file under the OS subdirectory while its message and
 * progress are mirrored here, then the name is registered with the main service and the shared
 * store is reloaded. CanAdd both validates the dialog and sets the status message shown in it. One
 * shared instance is exposed through Instance and is replaced by ReInit when no add is running.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using VMDS.Business.Entities;
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.Model;

namespace VMDS.GUIClient.ViewModels.Management.OSs
{
    class OsManagementViewModel:BaseViewModel
    {
        public System.Collections.ObjectModel.ObservableCollection<OS> OSs 
        {
            get { return ManagerDataStore.Instance.OSs; }
        }
        private OS _os;
        public OS CurrentOS
        {
            get { return _os; }
            set { _os = value; 
            OnPropertyChanged(()=>CurrentOS);
            // DeleteRequest is re-raised so the binding fetches a new command whose enabled check
            // sees the new selection.
            OnPropertyChanged(()=>DeleteRequest);
            }
        }
        
        private string _opmsg = "";
        public string OperMessage
        {
            get { return _opmsg; }
            set { _opmsg = value; OnPropertyChanged(()=>OperMessage); }
        }
        private int _opprg;
        public int OperProgress
        {
            get { return _opprg; }
            set { _opprg = value; OnPropertyChanged(()=>OperProgress); }
        }
        private bool _addDialog;
        public bool AddDialog
        {
            get { return _addDialog; }
            set { _addDialog = value; OnPropertyChanged(()=>AddDialog); }
        }

private BackgroundWorker _worker;
        public ICommand AddOsShow
        {
            get
            {
                return new BaseCommand(() =>
                                           {AddDialog = true;
                                               
                                           });
            }
        }

        void ReInitDialog( )
        {
            // Clearing the inputs through their properties also re-raises AddOs.
            NewOsPath="";NewOsName = "";
            OperProgress = 0;
        }
        public ICommand Cancel
        {
            get { return new BaseCommand(cancel); }
        }
        void deleteOs()
        {
          if (MessageBox.Show("Удалить " + CurrentOS.Name + "?", "", 
                           MessageBoxButton.YesNo) == MessageBoxResult.Yes)
          {
            // The service call comes first; if it throws, the item stays in the local list.
            ServiceLocator.MainService.DeleteOS(CurrentOS.Id);
              OSs.Remove(CurrentOS);
          }
        }

        public ICommand DeleteRequest
        {
            get
            {
                return new BaseCommand(deleteOs, () => CurrentOS != null);
            }
        }

        private string _newName;
        private string _newPath;
        Thread _uploadThread;
        void cancel()
        {
            // _uploadThread is set only while DoWork runs and is cleared on completion, so the cancel
            // happens only during an upload. The running archive or copy still ends, and DoWork then
            // skips the registration.
            if (_uploadThread!=null)
            {
                _worker.CancelAsync();
            }
            OperMessage = "Отмена...";
            ReInitDialog();
            AddDialog = false;
        }
        public string NewOsName
        {
            get { return _newName; }
            // Each change to an input re-raises AddOs, so CanAdd runs again and the status message
            // updates.
            set { _newName = value; OnPropertyChanged(()=>NewOsName); OnPropertyChanged(()=>AddOs); }
        }
        public string NewOsPath
        {
            get { return _newPath; }
            set { _newPath = value; OnPropertyChanged(()=>NewOsPath); OnPropertyChanged(()=>AddOs);}
        }
bool CanAdd()
        {
            bool wrongname = string.IsNullOrWhiteSpace(NewOsName), namemathes;
            if (OSs !=null)
            {
                // The name is compared without regard to case, and a null name counts as empty;
                // for example, "Win7" is rejected when "win7" already exists. When OSs is null,
                // the name check is skipped.
                namemathes = OSs.Any(oS => oS.Name.ToLower() == (NewOsName??"").ToLower());
                if (wrongname || namemathes)
                {
                    OperMessage = "Введите корректное название";
                    return false;
                }
            }
            if (!File.Exists(NewOsPath))
            {
                OperMessage = "Укажите путь к файлу";
                return false;
            }
            // Extension includes the leading dot and is compared in lower case, so "IMAGE.ZIP"
            // passes.
            string extension = new FileInfo(NewOsPath).Extension;
            if (extension.ToLower() != ".vmx" && extension.ToLower() != ".zip")
            {
                OperMessage = "Неверный тип файла";
                return false;
            }
            // While an earlier add is still running, a second one is refused without changing the
            // message.
            if (_worker != null
                &&_worker.IsBusy)
            {
                return false;      
            }
            OperMessage = "";
            return true;
        }

        void addOs()
        {
// Every add gets a new worker with fresh handlers; CanAdd reports false while the previous worker
// is busy.
_worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            
            _worker.DoWork += _worker_DoWork;
            _worker.RunWorkerCompleted += _worker_RunWorkerCompleted;
            _worker.RunWorkerAsync();
        }
  
        

        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _uploadThread = null;
            // A failed upload or registration leaves the dialog open and is reported.
            if (e.Error != null)
            {
                ShowMessageBox("Ошибка добавления ОС: " + e.Error.Message);
            }
        }

        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Recorded so that cancel knows an upload is running.
            _uploadThread = Thread.CurrentThread;
            // Re-raised so the add command is queried again while the worker is busy.
            OnPropertyChanged(()=>AddOs);
            var deployer = new Deployer()
                               {SubDirectory = "OS", TargetName = NewOsName, LocalPath = NewOsPath, CacheDirectory = Environment.GetEnvironmentVariable("VMDSACTUALSOURCE") + "\\cache"};
            deployer.PropertyChanged += deployer_PropertyChanged;
            // Start runs synchronously on the worker thread, so registration waits for the upload
            // to end.
            deployer.Start();
            // A cancelled upload is not registered.
            if (_worker.CancellationPending) return;
            OperMessage = "Регистрация";
            // If this throws, DoWork ends and the exception reaches RunWorkerCompleted as e.Error.
            ServiceLocator.MainService.AddOs(NewOsName);
            // The whole store is reloaded rather than the new entry inserted locally, so the list
            // shows what the service now holds.
            ManagerDataStore.Instance.LoadData();
            OnPropertyChanged(()=>OSs);
            AddDialog = false;
            ReInitDialog();
        }

        /// <summary>
        /// Forwards only the Deployer's message and progress; any other property name is ignored.
        /// </summary>
        void deployer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OperMessage")
                OperMessage = ((VMDS.GUIClient.Model.Deployer)sender).OperMessage;
            if (e.PropertyName == "OperProgress")
                OperProgress = ((VMDS.GUIClient.Model.Deployer)sender).OperProgress;

        }
    
    public ICommand AddOs
        {
            get
            {
                return new BaseCommand(addOs, CanAdd);
            }
        }

        public void ReInit()
        {
            // Replacing the instance during an upload would leave the running worker updating an
            // instance the page no longer uses.
            if (_worker!=null && _worker.IsBusy)return;
            _inst = new OsManagementViewModel();
            ManagerDataStore.Instance.LoadData();
        }
        static OsManagementViewModel _inst;
        public static OsManagementViewModel Instance
        {
            // Created on first access.
            get { return _inst??(_inst = new OsManagementViewModel()); }
        }
    }

}
