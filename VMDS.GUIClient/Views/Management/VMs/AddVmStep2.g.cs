#pragma warning disable 1591

namespace VMDS.GUIClient.Views.Management.VMs {
    
    
    /// <summary>
    /// AddVmStep2
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class AddVmStep2 : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector {
        
        
        #line 52 "..\..\..\..\Views\Management\VMs\AddVmStep2.xaml"
        internal System.Windows.Controls.Button BrowseButton;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\..\..\Views\Management\VMs\AddVmStep2.xaml"
        internal System.Windows.Controls.TextBox PathBox;
        
        #line default
        #line hidden
        
        
        #line 62 "..\..\..\..\Views\Management\VMs\AddVmStep2.xaml"
        internal System.Windows.Controls.Button BrowseButton1;
        
        #line default
        #line hidden
        
        
        #line 63 "..\..\..\..\Views\Management\VMs\AddVmStep2.xaml"
        internal System.Windows.Controls.TextBox LogoBox;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        public AddVmStep2() {
            this.InitializeComponent();
        }
        
        private void BrowseButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "Изображения|*.jpg;*.bmp;*.png;*.gif";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                this.PathBox.Text = dialog.FileName;
            }
        }
        
        private void BrowseButton1_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "Изображения|*.jpg;*.bmp;*.png;*.gif";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                this.LogoBox.Text = dialog.FileName;
            }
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
            System.Uri resourceLocater = new System.Uri("/VMDS.GUIClient;component/views/management/vms/addvmstep2.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Views\Management\VMs\AddVmStep2.xaml"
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
            this.BrowseButton = ((System.Windows.Controls.Button)(target));
            
            #line 52 "..\..\..\..\Views\Management\VMs\AddVmStep2.xaml"
            this.BrowseButton.Click += new System.Windows.RoutedEventHandler(this.BrowseButton_Click);
            
            #line default
            #line hidden
            return;
            case 2:
            this.PathBox = ((System.Windows.Controls.TextBox)(target));
            return;
            case 3:
            this.BrowseButton1 = ((System.Windows.Controls.Button)(target));
            
            #line 62 "..\..\..\..\Views\Management\VMs\AddVmStep2.xaml"
            this.BrowseButton1.Click += new System.Windows.RoutedEventHandler(this.BrowseButton1_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.LogoBox = ((System.Windows.Controls.TextBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
