/*
 * Shared view model that keeps the list of running deploy operations in step with the server over
 * a duplex WCF channel. Setup adds a placeholder and calls Deploy. The server's callbacks reach
 * the listener: OnAdded swaps the placeholder for the reported task by VM id, OnChanged updates a
 * task in place by task Id, and OnCompleted removes it. List changes from callbacks are marshalled
 * to the dispatcher of the thread that built the instance, and every collection change refreshes
 * the main window's task button text.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Threading;
using VMDS.Business.Entities;
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.Model;
using VMDS.GUIClient.ServiceReference;

namespace VMDS.GUIClient.ViewModels
{
    internal class OperationsViewModel : BaseViewModel
    {
        private ObservableCollection<Operation> _ops = new ObservableCollection<Operation>();
        /// <summary>
        /// Duplex client whose callbacks go to listener; it is replaced whenever it is found
        /// faulted.
        /// </summary>
        private ClientServiceContractClient client;
        private Listener listener;
        /// <summary>
        /// Thread that constructed this instance; its Dispatcher runs the collection edits that
        /// callbacks trigger.
        /// </summary>
        private Thread thread;

        public void Setup(VM vm)
        {
            // The client is still null here when the constructor's InitClient threw before
            // assigning it.
            if(client == null)
                InitClient();

            // A faulted WCF channel cannot be reused, so it is aborted, and a new client is
            // created and registered before deploying.
            if (client.State == CommunicationState.Faulted)
            {
                client.Abort();
                InitClient();
            }

            // Placeholder shown until the server reports the task. It has no Id yet, and
            // listener_OnAdded replaces it by matching the VM id. It is added before Deploy,
            // because the server may report the task before Deploy returns.
            Operation op = new Operation()
                           {
                                           VmOrOsID = vm.Id,
                               CurrentOperation = "Ожидание ответа..",
                                           Name = vm.Name
                           };
            Operations.Add(op);

            client.Deploy(vm.Id);
        }

        public ObservableCollection<Operation> Operations
        {
            get { return _ops; }
            set
            {
                _ops = value;
                OnPropertyChanged(() => Operations);
            }
        }

        private void InitClient()
        {
            // The InstanceContext wraps listener, so server callbacks raise the listener's events.
            // Register runs right after creation, so every new channel, including one made after a
            // fault, is registered.
            client = new ClientServiceContractClient(new InstanceContext(listener), new NetTcpBinding(),
                                                         new EndpointAddress(ServiceLocator.CsAddress));
            client.Register();
        }

        private static OperationsViewModel _inst;

        public OperationsViewModel()
        {
            // Subscribed before the existing operations are loaded, so the button text already
            // counts them.
            Operations.CollectionChanged += Operations_CollectionChanged;

            listener = new Listener();
            thread = Thread.CurrentThread;

            // Handlers are attached before InitClient, because callbacks can arrive as soon as the
            // client registers.
            listener.OnAdded += listener_OnAdded;
            listener.OnChanged += listener_OnChanged;
            listener.OnCompleted += listener_OnCompleted;
            try
            {
                InitClient();
                // Operations that were already running keep their name and VM id, so IsBusy sees
                // them.
                var ops = client.GetCurrentOperations();
                foreach (var operation in ops)
                {
                    var op = new Operation()
                             {
                                 CurrentOperation = operation.CurrentOperation,
                                 Id = operation.ID,
                                 Progress = operation.CurrentProgress,
                                 Name = operation.VmName,
                                 VmOrOsID = operation.VmID
                             };
                    Operations.Add(op);
                }
            }
            catch (Exception)
            {
                // The catch covers both InitClient and GetCurrentOperations; the instance is still
                // built, with whatever operations were added before the failure.
                ShowMessageBox("Сведения об операциях недоступны");
            }
        }

        private void listener_OnCompleted(object sender, TaskEventArgs e)
        {
            // Matched by task Id, so a placeholder without an Id is never removed here.
            // SingleOrDefault throws if two entries share the Id.
            var op = Operations.SingleOrDefault(x => x.Id == e.TaskInfo.ID);
            if (op != null)
            {
                Dispatcher.FromThread(thread).Invoke(new Action(() =>
                {
                    Operations.Remove(op);
                }), DispatcherPriority.Render);
            }
        }

        private void listener_OnChanged(object sender, TaskEventArgs e)
        {
            // Tasks not in the list are ignored. The existing item is edited in place on the
            // callback thread; only changes to the collection itself go through the dispatcher.
            var op = Operations.SingleOrDefault(x => x.Id == e.TaskInfo.ID);
            if (op == null) return;
            var task = e.TaskInfo;
            op.CurrentOperation = task.CurrentOperation;
            op.Id = task.ID;
            op.Progress = task.CurrentProgress;
            op.Name = task.VmName;
            op.VmOrOsID = task.VmID;

        }

        private void listener_OnAdded(object sender, TaskEventArgs e)
        {
            var task = e.TaskInfo;

            // Matches by VM id, so the placeholder from Setup, or any earlier entry for that VM,
            // is removed before the reported task is added. If more than one entry has this VM id,
            // SingleOrDefault throws.
            var op1 = Operations.SingleOrDefault(x => x.VmOrOsID == task.VmID);
            if (op1 != null)
            {
                Dispatcher.FromThread(thread).Invoke(new Action(() =>
                {
                    Operations.Remove(op1);
                }), DispatcherPriority.Render);
            }

            var op = new Operation()
            {
                CurrentOperation = task.CurrentOperation,
                Id = task.ID,
                Progress = task.CurrentProgress,
                Name = task.VmName,
                VmOrOsID = task.VmID
            };

            // Invoke is synchronous, so the removal above completes first, leaving one entry for
            // the VM.
            Dispatcher.FromThread(thread).Invoke(new Action(() =>
            {
                Operations.Add(op);
            }), DispatcherPriority.Render);
        }

        private void Operations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps the button label in step with the count, e.g. two entries give "Текущие
            // операции (2)".
            UpdateTaskLibButtonText();
            OnPropertyChanged(() => Operations);
        }

        public bool IsBusy(VM vm)
        {
            // Placeholders count too, so a VM is busy from the moment Setup adds its entry.
            return Operations.Any(op => op.VmOrOsID == vm.Id);
        }

        public int GetCount()
        {
            return Operations.Count;
        }

        public static OperationsViewModel Instance
        {
            get {
                // Created on first access, so the thread that first reads Instance becomes the
                // thread whose dispatcher handles the callbacks.
                return _inst ?? (_inst = new OperationsViewModel());
            }
        }

        private void UpdateTaskLibButtonText()
        {
            // Skipped while no main view is connected; the label then updates on the next
            // collection change.
            if (CrossWindowConnector.MainView != null)
            {
                ((MainWindowViewModel)CrossWindowConnector.MainView).TaskLibButtonText = "Текущие операции (" + Operations.Count + ")";
            }
        }
    }
}
