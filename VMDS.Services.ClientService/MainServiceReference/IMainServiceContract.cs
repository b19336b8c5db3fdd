#pragma warning disable 1591

namespace VMDS.Services.ClientService.MainServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MainServiceReference.IMainServiceContract")]
    public interface IMainServiceContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetAllTasks", ReplyAction="http://tempuri.org/IMainServiceContract/GetAllTasksResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.Task> GetAllTasks();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/CompleteTask", ReplyAction="http://tempuri.org/IMainServiceContract/CompleteTaskResponse")]
        void CompleteTask(int Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/TestRights", ReplyAction="http://tempuri.org/IMainServiceContract/TestRightsResponse")]
        bool TestRights();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetMyTasks", ReplyAction="http://tempuri.org/IMainServiceContract/GetMyTasksResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.Task> GetMyTasks(string MyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetVMs", ReplyAction="http://tempuri.org/IMainServiceContract/GetVMsResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.VM> GetVMs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetOSs", ReplyAction="http://tempuri.org/IMainServiceContract/GetOSsResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.OS> GetOSs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetShareUNC", ReplyAction="http://tempuri.org/IMainServiceContract/GetShareUNCResponse")]
        string GetShareUNC();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetUpdateUNC", ReplyAction="http://tempuri.org/IMainServiceContract/GetUpdateUNCResponse")]
        string GetUpdateUNC();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddOs", ReplyAction="http://tempuri.org/IMainServiceContract/AddOsResponse")]
        void AddOs(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/DeleteOS", ReplyAction="http://tempuri.org/IMainServiceContract/DeleteOSResponse")]
        void DeleteOS(int OsId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddTasks", ReplyAction="http://tempuri.org/IMainServiceContract/AddTasksResponse")]
        void AddTasks(System.Collections.Generic.List<VMDS.Business.Entities.Task> list);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/DeleteTask", ReplyAction="http://tempuri.org/IMainServiceContract/DeleteTaskResponse")]
        void DeleteTask(VMDS.Business.Entities.Task t);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddVm", ReplyAction="http://tempuri.org/IMainServiceContract/AddVmResponse")]
        int AddVm(VMDS.Business.Entities.VM vm);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/UpdateVm", ReplyAction="http://tempuri.org/IMainServiceContract/UpdateVmResponse")]
        void UpdateVm(VMDS.Business.Entities.VM vm);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/DeleteVM", ReplyAction="http://tempuri.org/IMainServiceContract/DeleteVMResponse")]
        void DeleteVM(int VmId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetPCs", ReplyAction="http://tempuri.org/IMainServiceContract/GetPCsResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> GetPCs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddPC", ReplyAction="http://tempuri.org/IMainServiceContract/AddPCResponse")]
        void AddPC(VMDS.Business.Entities.ClientPC pc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/RemovePC", ReplyAction="http://tempuri.org/IMainServiceContract/RemovePCResponse")]
        void RemovePC(VMDS.Business.Entities.ClientPC pc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/AddPCs", ReplyAction="http://tempuri.org/IMainServiceContract/AddPCsResponse")]
        void AddPCs(System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> pcs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetOnlinePCs", ReplyAction="http://tempuri.org/IMainServiceContract/GetOnlinePCsResponse")]
        System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> GetOnlinePCs();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMainServiceContract/GetUnknownPCs", ReplyAction="http://tempuri.org/IMainServiceContract/GetUnknownPCsResponse")]
        System.Collections.Generic.List<string> GetUnknownPCs();
    }
}
