#pragma warning disable 1591

namespace VMDS.GUIClient.Views {
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 72 "..\..\..\Views\MainWindow.xaml"
        internal VMDS.GUIClient.Views.MainWindow Window;
        
        #line default
        #line hidden
        
        
        #line 78 "..\..\..\Views\MainWindow.xaml"
        internal System.Windows.Controls.Grid LayoutRoot;
        
        #line default
        #line hidden
        
        
        #line 96 "..\..\..\Views\MainWindow.xaml"
        internal System.Windows.Controls.StackPanel stackPanel;
        
        #line default
        #line hidden
        
        
        #line 110 "..\..\..\Views\MainWindow.xaml"
        internal System.Windows.Controls.Button TaskLibButton;
        
        #line default
        #line hidden
        
        
        #line 132 "..\..\..\Views\MainWindow.xaml"
        internal System.Windows.Controls.Button AdmButton;
        
        #line default
        #line hidden
        
        
        #line 139 "..\..\..\Views\MainWindow.xaml"
        internal System.Windows.Controls.Frame frmContent;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        public MainWindow() {
            this.InitializeComponent();
        }
        
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            VMDS.GUIClient.Model.Splasher.CloseSplash();
        }
        
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.DragMove();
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
            System.Uri resourceLocater = new System.Uri("/VMDS.GUIClient;component/views/mainwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\MainWindow.xaml"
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
            this.Window = ((VMDS.GUIClient.Views.MainWindow)(target));
            
            #line 70 "..\..\..\Views\MainWindow.xaml"
            this.Window.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            
            #line default
            #line hidden
            
            #line 71 "..\..\..\Views\MainWindow.xaml"
            this.Window.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Window_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.stackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 4:
            this.TaskLibButton = ((System.Windows.Controls.Button)(target));
            return;
            case 5:
            this.AdmButton = ((System.Windows.Controls.Button)(target));
            return;
            case 6:
            this.frmContent = ((System.Windows.Controls.Frame)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
#pragma warning restore 1591
