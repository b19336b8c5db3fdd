using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace VMDS.GUIClient.ViewModels
{
    /// <summary>
    /// Base of the view models: change notification by property expression, e.g.
    /// OnPropertyChanged(() => Name), and a message box.
    /// </summary>
    class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        protected void ShowMessageBox(string text)
        {
            MessageBox.Show(text);
        }
    }
}
