/*
 * Passes task notifications from the WCF service on to local subscribers, and holds per-operation
 * progress that views can bind to. Listener implements the service's callback contract and turns
 * each callback into an event carrying the received TaskDataPack. Because
 * UseSynchronizationContext is false, WCF does not move the callbacks onto the UI thread, so
 * handlers run on a service thread. Operation is a bindable record of one VM or OS operation.
 */
using VMDS.Business.Entities;
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.Model;
using VMDS.GUIClient.ServiceReference;
using System;
using System.ServiceModel;
namespace VMDS.GUIClient.ViewModels
{
    class TaskEventArgs
    {
        public TaskDataPack TaskInfo;
    }
    /// <summary>
    /// Reentrant concurrency lets a callback arrive while this instance is already busy with
    /// another call, so handlers may be re-entered.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)] 
    class Listener : IClientServiceContractCallback
    {
        /// <summary>
        /// Each callback handler checks for subscribers first, because raising an event with no
        /// subscribers would throw on the null delegate.
        /// </summary>
        public void OnTaskChanged(TaskDataPack task)
        {
            if (OnChanged != null)
                OnChanged(this, new TaskEventArgs() { TaskInfo = task });
        }
        public void OnTaskAdded(TaskDataPack task)
        {
            if (OnAdded != null)
                OnAdded(this, new TaskEventArgs() { TaskInfo = task });
        }
        public void OnTaskCmpleted(TaskDataPack task)
        {
            if (OnCompleted != null)
                OnCompleted(this, new TaskEventArgs() { TaskInfo = task });
        }
        public event TaskEventHandler OnAdded;
        public event TaskEventHandler OnChanged;
        public event TaskEventHandler OnCompleted;
    }

    /// <summary>
    /// Only Progress and CurrentOperation raise change notification. Name, VmOrOsID, IsVm and Id
    /// are plain values that a bound view reads once.
    /// </summary>
    class Operation : BaseViewModel
    {
        private string _name;

        public int VmOrOsID
        {
            get;
            set;
        }

        public bool IsVm
        {
            get;
            set;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        private int _p;
        public int Progress
        {
            get
            {
                return _p;
            }
            set
            {
                _p = value;
                OnPropertyChanged(() => Progress);
            }
        }

        private string _oper;
        public string CurrentOperation
        {
            get
            {
                return _oper;
            }
            set
            {
                _oper = value;
                OnPropertyChanged(() => CurrentOperation);
            }
        }

        public Guid Id
        {
            get;
            set;
        }
    }
}
