/*
 * Runs a connection check on a background worker while a cancellable progress dialog with an
 * indeterminate bar is shown. When the check finishes, it tests the user's rights and loads the
 * manager data. The worker only records whether a service call succeeded in _connectResult. The
 * completion handler reads that flag and either hides the dialog or switches it to an error
 * message with only an OK button. OK and Cancel both end by running the main window's VmSelect
 * command.
 */
using System;
using System.ComponentModel;
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.MainServiceReference;
using VMDS.GUIClient.Model;

namespace VMDS.GUIClient.ViewModels
{
    class ConnectionDialog : DialogViewModel
    {
        private BackgroundWorker _worker;


        public ConnectionDialog()
        {
            Message = "Подождите, пожалуйста, идет подключение... ";
            ProgressBar = true;
            Progress = 0;

            IsIndeterminate = true;

            OkButton = false;
            CancelButton = true;

            // The worker is started in the constructor, so the check begins as soon as the dialog
            // is created.
            _worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            _worker.DoWork += _worker_DoWork;
            _worker.RunWorkerCompleted += _worker_RunWorkerCompleted;
            _worker.RunWorkerAsync();
        }

        private void GetData()
        {
            ManagerDataStore.Instance.LoadData();
        }

        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // After Cancel neither the rights check nor the data load runs.
            if (_worker.CancellationPending) return;
            if (_connectResult)
            {
                // From here the bar is determinate at 40 while the rights check and the data load
                // run.
                Progress = 40;
                IsIndeterminate = false;

                try
                {
                    ServiceLocator.MainService.TestRights();
                }
                catch
                {
                    Message = "Недостаточно прав.\nДанный раздел будет недоступен";
                    ProgressBar = false;

                    OkButton = true;
                    CancelButton = false;

                    return;
                }

                Message = "Получение данных...";
                GetData();

                // Hiding the dialog is the success outcome, reached only after the data has
                // loaded.
                Visible = false;
            }
            else
            {
                Message = "Не удалось подключиться.\nДанный раздел будет недоступен";
                ProgressBar = false;

                OkButton = true;
                CancelButton = false;

            }
        }

        /// <summary>
        /// Written by the worker in DoWork and read by the completion handler after DoWork has
        /// returned.
        /// </summary>
        private bool _connectResult;

        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var serviceProxy = ServiceLocator.MainService;

            try
            {
                // The call's return value is not used; any exception counts as a failed
                // connection.
                serviceProxy.GetShareUNC();

                _connectResult = true;
            }
            catch (Exception)
            {
                _connectResult = false;
            }
        }

        protected override void OkClickAction()
        {
            // Nothing happens when no main view is registered; otherwise the cast requires it to
            // be a MainWindowViewModel.
            if (CrossWindowConnector.MainView != null)
            {
                ((MainWindowViewModel)CrossWindowConnector.MainView).VmSelect.Execute(null);
            }
        }

        protected override void CancelClickAction()
        {
            // Cancel stops the rest of the connection, then behaves like OK.
            _worker.CancelAsync();
            OkClickAction();
        }
    }
}
