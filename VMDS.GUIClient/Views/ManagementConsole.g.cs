#pragma warning disable 1591

namespace VMDS.GUIClient.Views {
    
    
    /// <summary>
    /// ManagementConsole
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class ManagementConsole : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector {
        
        
        #line 117 "..\..\Views\ManagementConsole.xaml"
        internal System.Windows.Controls.Grid rootGrid;
        
        #line default
        #line hidden
        
        
        #line 126 "..\..\Views\ManagementConsole.xaml"
        internal VMDS.GUIClient.Views.MyModalDialog ModalDialog;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        public ManagementConsole() {
            this.InitializeComponent();
        }
        
        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            this.ModalDialog.Visibility = System.Windows.Visibility.Visible;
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
            System.Uri resourceLocater = new System.Uri("/VMDS.GUIClient;component/views/management/managementconsole.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\Views\ManagementConsole.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 113 "..\..\Views\ManagementConsole.xaml"
            ((VMDS.GUIClient.Views.ManagementConsole)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Page_Loaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.rootGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.ModalDialog = ((VMDS.GUIClient.Views.MyModalDialog)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
