/*
 * A WPF page whose code-behind only loads the layout declared in its XAML.
 */
namespace VMDS.GUIClient.Views.Management.VMs
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using VMDS.Business.Processes;
    using VMDS.GUIClient.Model;
    
    /// <summary>
    /// Interaction logic for AddVmStep3.xaml
    /// </summary>
    public partial class AddVmStep3 : Page
    {
       
        
        public AddVmStep3()
        {
            // Builds the XAML-declared controls; they do not exist until this runs.
            InitializeComponent();
        }
    }
}
