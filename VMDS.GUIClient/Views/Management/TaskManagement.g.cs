#pragma warning disable 1591

namespace VMDS.GUIClient.Views.Management {
    
    
    /// <summary>
    /// TaskManagement
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class TaskManagement : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector {
        
        
        #line 42 "..\..\..\Views\Management\TaskManagement.xaml"
        internal System.Windows.Controls.Button AssignButton;
        
        #line default
        #line hidden
        
        
        #line 51 "..\..\..\Views\Management\TaskManagement.xaml"
        internal System.Windows.Controls.Button StopTaskButton;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        public TaskManagement() {
            this.InitializeComponent();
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
            System.Uri resourceLocater = new System.Uri("/VMDS.GUIClient;component/views/management/tasks/taskmanagement.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\Management\TaskManagement.xaml"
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
            this.AssignButton = ((System.Windows.Controls.Button)(target));
            return;
            case 2:
            this.StopTaskButton = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
