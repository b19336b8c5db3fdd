/*
 * Splash window code-behind: its constructor only loads the XAML-defined content.
 */
using System.Windows;

namespace VMDS.GUIClient.Views
{
    public partial class VmdsSplashScreen : Window
    {
        public VmdsSplashScreen()
        {
            InitializeComponent();
        }
    }
}
