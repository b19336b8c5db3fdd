/*
 * Gives the GUI's windows and view models one shared place to reach each other and to get the
 * paths of their XAML pages. CrossWindowConnector holds a single PageStorage, which its static
 * constructor creates, plus four untyped slots that other code fills with its view objects.
 * PageStorage only joins two static prefixes with page names, so callers compare and navigate by
 * string value.
 */
namespace VMDS.GUIClient.Helper
{
    static class CrossWindowConnector
    {
        /// <summary>
        /// The static constructor assigns this once, so Pages never returns null and every caller
        /// gets the same instance.
        /// </summary>
        private static PageStorage _pages;
        public static PageStorage Pages
        {
            get
            {
                return _pages;
            }
        }

        /// <summary>
        /// These slots are typed object, so readers must cast. ManagementConsoleViewModel stores
        /// itself in ManagerView when it is constructed, and any slot stays null until something
        /// sets it.
        /// </summary>
        public static object MainView { get; set; }
        public static object ManagerView { get; set; }
        public static object VmAdmNavigation { get; set; }
        public static object VmLib { get; set; }

        static CrossWindowConnector()
        {
            _pages = new PageStorage();
        }
    }

    class PageStorage
    {
        static string _pref = "/VMDS.GUIClient;component/Views";
        /// <summary>
        /// Static initializers run in textual order, so _pref must stay above this line. Otherwise
        /// _pref would still be null here and this prefix would be just "/Management".
        /// </summary>
        static string _managementPrefix = _pref + "/Management";


        public string VmLibrary
        {
            get { return _pref + "/VmLibrary.xaml"; }
        }
        public string Operations
        {
            get { return _pref + "/Downloads.xaml"; }
        }
        public string TaskLibrary
        {
            get { return _pref + "/Tasks.xaml"; }
        }
        public string Management
        {
            get { return _managementPrefix + "/ManagementConsole.xaml"; }
        }
        public string ClientsManagement
        {
            get { return _managementPrefix + "/Clients/ClientsManagement.xaml"; }
        }
        public string OsManagement
        {
            get { return _managementPrefix + "/OSs/OsManagement.xaml"; }
        }
        public string TaskManagement
        {
            get { return _managementPrefix + "/Tasks/TaskManagement.xaml"; }
        }
        public string VmManagement
        {
            get { return _managementPrefix + "/VMs/VmManagement.xaml"; }
        }
        public string VmAdmHost
        {
            get { return _managementPrefix + "/VMs/VmAdmHost.xaml"; }
        }
        public string VmWizard
        {
            get { return _managementPrefix + "/VMs/VmWizard.xaml"; }
        }

        public string AddVmStep1
        {
            get { return _managementPrefix + "/VMs/AddVmStep1.xaml"; }
        }
        public string AddVmStep2
        {
            get { return _managementPrefix + "/VMs/AddVmStep2.xaml"; }
        }
        public string AddVmStep3
        {
            get { return _managementPrefix + "/VMs/AddVmStep3.xaml"; }
        }
        public string AddVmStep4
        {
            get { return _managementPrefix + "/VMs/AddVmStep4.xaml"; }
        }
        public string SubjectsManagement
        {
            get { return _managementPrefix + "/Subjects/SubjectsManagement.xaml"; }
        }
    }
}
