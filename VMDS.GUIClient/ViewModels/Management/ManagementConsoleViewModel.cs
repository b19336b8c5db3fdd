/*
 * Tracks which management page is shown. NavigationLink holds the page path, the GoTo commands set
 * it from CrossWindowConnector.Pages, and each Selected flag compares it by string value with one
 * page. The constructor opens the VM host page and registers the instance as
 * CrossWindowConnector.ManagerView, so other windows can reach it.
 */
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.ViewModels.Management.OSs;

namespace VMDS.GUIClient.ViewModels.Management
{
    internal class ManagementConsoleViewModel : BaseViewModel
    {
        private string _navLink;

        public ManagementConsoleViewModel()
        {
            // Starting on VmAdmHost makes VmSelected true until another GoTo command runs.
            NavigationLink = CrossWindowConnector.Pages.VmAdmHost;
            CrossWindowConnector.ManagerView = this;
        }

        /// <summary>
        /// Every flag is re-notified on each change because any of them may flip. The five paths
        /// differ, so at most one flag is true at a time.
        /// </summary>
        public string NavigationLink
        {
            get { return _navLink; }
            set {
                _navLink = value; OnPropertyChanged(() => NavigationLink);
                OnPropertyChanged(()=>ClientsSelected);
                OnPropertyChanged(()=>OsSelected);
                OnPropertyChanged(()=>VmSelected);
                OnPropertyChanged(()=>TaskSelected);
                OnPropertyChanged(()=>SubjectsSelected);
            }
        }

        public System.Windows.Input.ICommand GoToSubjects
        {
            get
            {
                return new BaseCommand(delegate {NavigationLink = CrossWindowConnector.Pages.SubjectsManagement;});
            }
        }

        public bool SubjectsSelected
        {
            // PageStorage builds a new string on every read, so == here compares contents, as C#
            // does for strings.
            get { return NavigationLink == CrossWindowConnector.Pages.SubjectsManagement; }
        }

        public System.Windows.Input.ICommand GoToClients
        {
            get
            {
                return new BaseCommand(delegate { NavigationLink = CrossWindowConnector.Pages.ClientsManagement; });
            }
        }

        public bool ClientsSelected
        {
            get { return NavigationLink == CrossWindowConnector.Pages.ClientsManagement; }
        }

        public System.Windows.Input.ICommand GoToOs
        {
            get
            {
                // ReInit is called on the shared OsManagementViewModel instance before the link
                // changes, on each use of this command.
                return new BaseCommand(
                    delegate
                    {
                        OsManagementViewModel.Instance.ReInit();
                        NavigationLink = CrossWindowConnector.Pages.OsManagement;
                    });
            }
        }

        public bool OsSelected
        {
            get { return NavigationLink == CrossWindowConnector.Pages.OsManagement; }
        }

        public System.Windows.Input.ICommand GoToTask
        {
            get
            {
                return new BaseCommand(delegate { NavigationLink = CrossWindowConnector.Pages.TaskManagement; });
            }
        }

        public bool TaskSelected
        {
            get { return NavigationLink == CrossWindowConnector.Pages.TaskManagement; }
        }

        public System.Windows.Input.ICommand GoToVm
        {
            get
            {
                return new BaseCommand(delegate { NavigationLink = CrossWindowConnector.Pages.VmAdmHost; });
            }
        }
        public bool VmSelected
        {
            get { return NavigationLink == CrossWindowConnector.Pages.VmAdmHost; }
        }
    }
}
