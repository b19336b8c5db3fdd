namespace VMDS.GUIClient.MainServiceReference {
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MainServiceReference.IMainServiceContract")]
    public interface IMainServiceContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetAllTasks", ReplyAction="http://tempuri.org/IMainServiceContract/GetAllTasksResponse")]
        VMDS.Business.Entities.Task[] GetAllTasks();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/CompleteTask", ReplyAction="http://tempuri.org/IMainServiceContract/CompleteTaskResponse")]
        void CompleteTask(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/TestRights", ReplyAction="http://tempuri.org/IMainServiceContract/TestRightsResponse")]
        bool TestRights();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetMyTasks", ReplyAction="http://tempuri.org/IMainServiceContract/GetMyTasksResponse")]
        VMDS.Business.Entities.Task[] GetMyTasks(string MyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetVMs", ReplyAction="http://tempuri.org/IMainServiceContract/GetVMsResponse")]
        VMDS.Business.Entities.VM[] GetVMs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetOSs", ReplyAction="http://tempuri.org/IMainServiceContract/GetOSsResponse")]
        VMDS.Business.Entities.OS[] GetOSs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetShareUNC", ReplyAction="http://tempuri.org/IMainServiceContract/GetShareUNCResponse")]
        string GetShareUNC();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetUpdateUNC", ReplyAction="http://tempuri.org/IMainServiceContract/GetUpdateUNCResponse")]
        string GetUpdateUNC();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddOs", ReplyAction="http://tempuri.org/IMainServiceContract/AddOsResponse")]
        void AddOs(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/DeleteOS", ReplyAction="http://tempuri.org/IMainServiceContract/DeleteOSResponse")]
        void DeleteOS(int OsId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddTasks", ReplyAction="http://tempuri.org/IMainServiceContract/AddTasksResponse")]
        void AddTasks(VMDS.Business.Entities.Task[] list);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/DeleteTask", ReplyAction="http://tempuri.org/IMainServiceContract/DeleteTaskResponse")]
        void DeleteTask(VMDS.Business.Entities.Task t);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddVm", ReplyAction="http://tempuri.org/IMainServiceContract/AddVmResponse")]
        int AddVm(VMDS.Business.Entities.VM vm);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/UpdateVm", ReplyAction="http://tempuri.org/IMainServiceContract/UpdateVmResponse")]
        void UpdateVm(VMDS.Business.Entities.VM vm);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/DeleteVM", ReplyAction="http://tempuri.org/IMainServiceContract/DeleteVMResponse")]
        void DeleteVM(int VmId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetPCs", ReplyAction="http://tempuri.org/IMainServiceContract/GetPCsResponse")]
        VMDS.Business.Entities.ClientPC[] GetPCs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddPC", ReplyAction="http://tempuri.org/IMainServiceContract/AddPCResponse")]
        void AddPC(VMDS.Business.Entities.ClientPC pc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/RemovePC", ReplyAction="http://tempuri.org/IMainServiceContract/RemovePCResponse")]
        void RemovePC(VMDS.Business.Entities.ClientPC pc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddPCs", ReplyAction="http://tempuri.org/IMainServiceContract/AddPCsResponse")]
        void AddPCs(VMDS.Business.Entities.ClientPC[] pcs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetOnlinePCs", ReplyAction="http://tempuri.org/IMainServiceContract/GetOnlinePCsResponse")]
        VMDS.Business.Entities.ClientPC[] GetOnlinePCs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetUnknownPCs", ReplyAction="http://tempuri.org/IMainServiceContract/GetUnknownPCsResponse")]
        string[] GetUnknownPCs();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IMainServiceContractChannel : VMDS.GUIClient.MainServiceReference.IMainServiceContract, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class MainServiceContractClient : System.ServiceModel.ClientBase<VMDS.GUIClient.MainServiceReference.IMainServiceContract>, VMDS.GUIClient.MainServiceReference.IMainServiceContract {
        
        public MainServiceContractClient() {
        }
        
        public MainServiceContractClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MainServiceContractClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MainServiceContractClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MainServiceContractClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public VMDS.Business.Entities.Task[] GetAllTasks() {
            return base.Channel.GetAllTasks();
        }
        
        public void CompleteTask(int Id) {
            base.Channel.CompleteTask(Id);
        }
        
        public bool TestRights() {
            return base.Channel.TestRights();
        }
        
        public VMDS.Business.Entities.Task[] GetMyTasks(string MyName) {
            return base.Channel.GetMyTasks(MyName);
        }
        
        public VMDS.Business.Entities.VM[] GetVMs() {
            return base.Channel.GetVMs();
        }
        
        public VMDS.Business.Entities.OS[] GetOSs() {
            return base.Channel.GetOSs();
        }
        
        public string GetShareUNC() {
            return base.Channel.GetShareUNC();
        }
        
        public string GetUpdateUNC() {
            return base.Channel.GetUpdateUNC();
        }
        
        public void AddOs(string name) {
            base.Channel.AddOs(name);
        }
        
        public void DeleteOS(int OsId) {
            base.Channel.DeleteOS(OsId);
        }
        
        public void AddTasks(VMDS.Business.Entities.Task[] list) {
            base.Channel.AddTasks(list);
        }
        
        public void DeleteTask(VMDS.Business.Entities.Task t) {
            base.Channel.DeleteTask(t);
        }
        
        public int AddVm(VMDS.Business.Entities.VM vm) {
            return base.Channel.AddVm(vm);
        }
        
        public void UpdateVm(VMDS.Business.Entities.VM vm) {
            base.Channel.UpdateVm(vm);
        }
        
        public void DeleteVM(int VmId) {
            base.Channel.DeleteVM(VmId);
        }
        
        public VMDS.Business.Entities.ClientPC[] GetPCs() {
            return base.Channel.GetPCs();
        }
        
        public void AddPC(VMDS.Business.Entities.ClientPC pc) {
            base.Channel.AddPC(pc);
        }
        
        public void RemovePC(VMDS.Business.Entities.ClientPC pc) {
            base.Channel.RemovePC(pc);
        }
        
        public void AddPCs(VMDS.Business.Entities.ClientPC[] pcs) {
            base.Channel.AddPCs(pcs);
        }
        
        public VMDS.Business.Entities.ClientPC[] GetOnlinePCs() {
            return base.Channel.GetOnlinePCs();
        }
        
        public string[] GetUnknownPCs() {
            return base.Channel.GetUnknownPCs();
        }
    }
}
