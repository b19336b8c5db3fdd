/*
 * Serves as a base view model for modal dialogs. Each bindable flag (visibility, progress bar,
 * message and four buttons) raises a change notification when set. Each button exposes a command
 * that wraps a virtual action and a virtual can-execute check. Subclasses set the flags to choose
 * which buttons show and override the actions; the default actions do nothing and always allow
 * execution.
 */
using System;
using VMDS.GUIClient.Helper;
using System.Windows.Input;

namespace VMDS.GUIClient.ViewModels
{
    class DialogViewModel: BaseViewModel
    {
        #region properties

        /// <summary>
        /// Bound to the dialog's visibility; a subclass sets it false to close the dialog.
        /// </summary>
        private bool _visible;

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; OnPropertyChanged(() => Visible); }
        }

        private bool _progBar;

        public bool ProgressBar
        {
            get { return _progBar; }
            set { _progBar = value; OnPropertyChanged(() => ProgressBar); }
        }

        private int _progress;

        public int Progress
        {
            get { return _progress; }
            set { _progress = value; OnPropertyChanged(() => Progress); }
        }

        private bool _isIndeterm;

        /// <summary>
        /// True gives an indeterminate progress animation; false means Progress gives the bar's
        /// position.
        /// </summary>
        public bool IsIndeterminate
        {
            get { return _isIndeterm; }
            set { _isIndeterm = value; OnPropertyChanged(() => IsIndeterminate); }
        }


        private string _msg;

        public string Message
        {
            get { return _msg; }
            set { _msg = value; OnPropertyChanged(() => Message); }
        }


        private bool _ok;

        public bool OkButton
        {
            get { return _ok; }
            set { _ok = value; OnPropertyChanged(() => OkButton); }
        }

        public ICommand OkClick
        {
            // A new command is built on each read, pairing the overridable action with its
            // can-execute check; the other three button commands follow the same pattern.
            get { return new BaseCommand(OkClickAction, OkActionCanExecute); }
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void OkClickAction()
        { }

        protected virtual Boolean OkActionCanExecute()
        {
            return true;
        }

        private bool _cancel;

        public bool CancelButton
        {
            get { return _cancel; }
            set { _cancel = value; OnPropertyChanged(() => CancelButton); }
        }

        public ICommand CancelClick
        {
            get { return new BaseCommand(CancelClickAction, CanCancelAction); }
        }

        protected virtual void CancelClickAction()
        { }

        protected virtual Boolean CanCancelAction()
        {
            return true;
        }

        private bool _yes;

        public bool YesButton
        {
            get { return _yes; }
            set { _yes = value; OnPropertyChanged(() => YesButton); }
        }

        public ICommand YesClick
        {
            get { return new BaseCommand(YesClickAction, CanYesAction); }
        }

        protected virtual void YesClickAction()
        { }

        protected virtual Boolean CanYesAction()
        {
            return true;
        }

        private bool _no;

        public bool NoButton
        {
            get { return _no; }
            set { _no = value; OnPropertyChanged(() => NoButton); }
        }

        public ICommand NoClick
        {
            get { return new BaseCommand(NoClickAction, CanNoAction); }
        }

        protected virtual void NoClickAction()
        { }

        protected virtual Boolean CanNoAction()
        {
            return true;
        }

        #endregion




        #region constructors

        /// <summary>
        /// OK and Cancel are shown and the dialog is visible by default. Yes and No stay hidden
        /// because their fields start false. A subclass constructor runs after this one and can
        /// change any of these.
        /// </summary>
        public DialogViewModel()
        {
            OkButton = true;
            CancelButton = true;
            Visible = true;
        }

        #endregion
    }
}
