/*
 * Collapsing after InitializeComponent overrides any Visibility set in XAML, so the dialog starts
 * hidden and takes no layout space.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace VMDS.GUIClient.Views
{
    public partial class MyModalDialog : UserControl
    {
        public MyModalDialog()
        {
            InitializeComponent();
            Visibility = Visibility.Collapsed;
        }
    }
}
