/*
 * Code-behind for a resource dictionary; the constructor loads its XAML content.
 */
using System.Windows;

namespace WPF_ALVATEC {
    public partial class AutoScrollListBoxDictionary : ResourceDictionary {
        public AutoScrollListBoxDictionary() {
            InitializeComponent();
        }
    }
}
