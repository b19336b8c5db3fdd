namespace VMDS.GUIClient.ServiceReference {
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference.IClientServiceContract", CallbackContract=typeof(VMDS.GUIClient.ServiceReference.IClientServiceContractCallback))]
    public interface IClientServiceContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientServiceContract/Register", ReplyAction="http://tempuri.org/IClientServiceContract/RegisterResponse")]
        void Register();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientServiceContract/GetOnlineVMs", ReplyAction="http://tempuri.org/IClientServiceContract/GetOnlineVMsResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.VM> GetOnlineVMs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientServiceContract/GetOfflineVMs", ReplyAction="http://tempuri.org/IClientServiceContract/GetOfflineVMsResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.VM> GetOfflineVMs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientServiceContract/Deploy", ReplyAction="http://tempuri.org/IClientServiceContract/DeployResponse")]
        void Deploy(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientServiceContract/GetCurrentOperations", ReplyAction="http://tempuri.org/IClientServiceContract/GetCurrentOperationsResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.TaskDataPack> GetCurrentOperations();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientServiceContract/CheckUpdate", ReplyAction="http://tempuri.org/IClientServiceContract/CheckUpdateResponse")]
        bool CheckUpdate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClientServiceContract/Update", ReplyAction="http://tempuri.org/IClientServiceContract/UpdateResponse")]
        void Update();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IClientServiceContractCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IClientServiceContract/OnTaskChanged")]
        void OnTaskChanged(VMDS.Business.Entities.TaskDataPack task);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IClientServiceContract/OnTaskAdded")]
        void OnTaskAdded(VMDS.Business.Entities.TaskDataPack task);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IClientServiceContract/OnTaskCmpleted")]
        void OnTaskCmpleted(VMDS.Business.Entities.TaskDataPack task);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ClientServiceContractClient : System.ServiceModel.DuplexClientBase<VMDS.GUIClient.ServiceReference.IClientServiceContract>, VMDS.GUIClient.ServiceReference.IClientServiceContract {
        
        public ClientServiceContractClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public void Register() {
            base.Channel.Register();
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.VM> GetOnlineVMs() {
            return base.Channel.GetOnlineVMs();
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.VM> GetOfflineVMs() {
            return base.Channel.GetOfflineVMs();
        }
        
        public void Deploy(int id) {
            base.Channel.Deploy(id);
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.TaskDataPack> GetCurrentOperations() {
            return base.Channel.GetCurrentOperations();
        }
        
        public bool CheckUpdate() {
            return base.Channel.CheckUpdate();
        }
        
        public void Update() {
            base.Channel.Update();
        }
    }
}
