namespace VMDS.Services.ClientService.MainServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class MainServiceContractClient : System.ServiceModel.ClientBase<IMainServiceContract>, IMainServiceContract
    {
        
        public MainServiceContractClient()
        {
        }
        
        public MainServiceContractClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public MainServiceContractClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public MainServiceContractClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public MainServiceContractClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.Task> GetAllTasks()
        {
            return base.Channel.GetAllTasks();
        }
        
        public void CompleteTask(int Id)
        {
            base.Channel.CompleteTask(Id);
        }
        
        public bool TestRights()
        {
            return base.Channel.TestRights();
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.Task> GetMyTasks(string MyName)
        {
            return base.Channel.GetMyTasks(MyName);
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.VM> GetVMs()
        {
            return base.Channel.GetVMs();
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.OS> GetOSs()
        {
            return base.Channel.GetOSs();
        }
        
        public string GetShareUNC()
        {
            return base.Channel.GetShareUNC();
        }
        
        public string GetUpdateUNC()
        {
            return base.Channel.GetUpdateUNC();
        }
        
        public void AddOs(string name)
        {
            base.Channel.AddOs(name);
        }
        
        public void DeleteOS(int OsId)
        {
            base.Channel.DeleteOS(OsId);
        }
        
        public void AddTasks(System.Collections.Generic.List<VMDS.Business.Entities.Task> list)
        {
            base.Channel.AddTasks(list);
        }
        
        public void DeleteTask(VMDS.Business.Entities.Task t)
        {
            base.Channel.DeleteTask(t);
        }
        
        public int AddVm(VMDS.Business.Entities.VM vm)
        {
            return base.Channel.AddVm(vm);
        }
        
        public void UpdateVm(VMDS.Business.Entities.VM vm)
        {
            base.Channel.UpdateVm(vm);
        }
        
        public void DeleteVM(int VmId)
        {
            base.Channel.DeleteVM(VmId);
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> GetPCs()
        {
            return base.Channel.GetPCs();
        }
        
        public void AddPC(VMDS.Business.Entities.ClientPC pc)
        {
            base.Channel.AddPC(pc);
        }
        
        public void RemovePC(VMDS.Business.Entities.ClientPC pc)
        {
            base.Channel.RemovePC(pc);
        }
        
        public void AddPCs(System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> pcs)
        {
            base.Channel.AddPCs(pcs);
        }
        
        public System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> GetOnlinePCs()
        {
            return base.Channel.GetOnlinePCs();
        }
        
        public System.Collections.Generic.List<string> GetUnknownPCs()
        {
            return base.Channel.GetUnknownPCs();
        }
    }
}
