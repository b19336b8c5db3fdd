using System;
using System.Windows.Input;

namespace VMDS.GUIClient.Helper
{
    /// <summary>
    /// Command from an action and an optional can-execute check (null: always enabled).
    /// </summary>
    class BaseCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public BaseCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
