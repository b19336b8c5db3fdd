#pragma warning disable 1591

namespace VMDS.GUIClient.Views.Management.VMs {
    
    
    /// <summary>
    /// ScreenModalDialog
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class ScreenModalDialog : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal VMDS.GUIClient.Views.Management.VMs.ScreenModalDialog root;
        
        internal System.Windows.Controls.TextBlock MessageTextBlock;
        
        internal System.Windows.Controls.TextBox PathBox;
        
        internal System.Windows.Controls.Button CancelBut;
        
        private bool _contentLoaded;
        
        public ScreenModalDialog() {
            this.InitializeComponent();
        }
        
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                this.PathBox.Text = dialog.FileName;
            }
        }
        
        private void CancelBut_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.Visibility = System.Windows.Visibility.Hidden;
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/VMDS.GUIClient;component/views/management/vms/screenmodaldialog.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Views\Management\VMs\ScreenModalDialog.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.root = ((VMDS.GUIClient.Views.Management.VMs.ScreenModalDialog)(target));
            return;
            case 2:
            this.MessageTextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            
            #line 27 "..\..\..\..\Views\Management\VMs\ScreenModalDialog.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.PathBox = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.CancelBut = ((System.Windows.Controls.Button)(target));
            
            #line 33 "..\..\..\..\Views\Management\VMs\ScreenModalDialog.xaml"
            this.CancelBut.Click += new System.Windows.RoutedEventHandler(this.CancelBut_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
