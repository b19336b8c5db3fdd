/*
 * Declares the WCF data contracts and service contracts used by this service. CommonDTO bundles a
 * list of VmDTO wrappers with lists of Subject and OS entities. Each VmDTO pairs a VM with its
 * screenshots and a VmState. IClientServiceContract is a duplex contract: the service calls back
 * to clients through the one-way task notifications in IClientCallBack. IMainServiceContract is a
 * plain request-reply contract for managing tasks, VMs, OS entries and client PCs.
 */
namespace VMDS.Services.Contracts {
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using VMDS.Business.Entities;
    
    
    [KnownTypeAttribute(typeof(Subject))]
    [KnownTypeAttribute(typeof(OS))]
    [DataContractAttribute()]
    public partial class CommonDTO {
        
        /// <summary>
        /// Backing field stays null until Data is assigned. The getter returns this same list
        /// reference, so a caller that adds to the returned list changes the DTO directly.
        /// </summary>
        private System.Collections.Generic.List<VmDTO> DataField;
        
        private System.Collections.Generic.List<VMDS.Business.Entities.Subject> SubjectsField;

        private System.Collections.Generic.List<VMDS.Business.Entities.OS> OperatingSystemsField;

        /// <summary>
        /// DataMember without a Name argument uses the property name as the wire name, so renaming
        /// Data, Subjects or OperatingSystems changes the serialized contract.
        /// </summary>
        [DataMemberAttribute()]
        public System.Collections.Generic.List<VmDTO> Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Collections.Generic.List<VMDS.Business.Entities.Subject> Subjects {
            get {
                return this.SubjectsField;
            }
            set {
                this.SubjectsField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Collections.Generic.List<VMDS.Business.Entities.OS> OperatingSystems {
            get {
                return this.OperatingSystemsField;
            }
            set {
                this.OperatingSystemsField = value;
            }
        }
    }
    
    [KnownTypeAttribute(typeof(ScreenShot))]
    [KnownTypeAttribute(typeof(VM))]
    [DataContractAttribute()]
    public partial class VmDTO {
        
        /// <summary>
        /// Mashine is also the serialized member name, so renaming it on one side alone stops the
        /// value from matching on the other side.
        /// </summary>
        private VMDS.Business.Entities.VM MashineField;
        
        private System.Collections.Generic.List<VMDS.Business.Entities.ScreenShot> ScreenShotsField;
        
        private VMDS.Business.Entities.VmState StateField;
        
        [DataMemberAttribute()]
        public VMDS.Business.Entities.VM Mashine {
            get {
                return this.MashineField;
            }
            set {
                this.MashineField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Collections.Generic.List<VMDS.Business.Entities.ScreenShot> ScreenShots {
            get {
                return this.ScreenShotsField;
            }
            set {
                this.ScreenShotsField = value;
            }
        }
        
        [DataMemberAttribute()]
        public VMDS.Business.Entities.VmState State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }
    }
    
    [DataContractAttribute()]
    public partial class TaskDTO {

        private System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> ClientPCsField;
        
        public System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> ClientPCs {
            get {
                return this.ClientPCsField;
            }
            set {
                this.ClientPCsField = value;
            }
        }
    }
    
    /// <summary>
    /// Every operation here is one-way, so the service does not wait for the client to handle a
    /// notification, and an exception raised in the client's handler is not returned to the
    /// service.
    /// </summary>
    public interface IClientCallBack {
        
        [OperationContractAttribute(IsOneWay=true)]
        void OnTaskChanged(VMDS.Business.Entities.TaskDataPack task);
        
        [OperationContractAttribute(IsOneWay=true)]
        void OnTaskAdded(VMDS.Business.Entities.TaskDataPack task);
        
        [OperationContractAttribute(IsOneWay=true)]
        void OnTaskCmpleted(VMDS.Business.Entities.TaskDataPack task);
    }
    
    /// <summary>
    /// Naming IClientCallBack as the callback contract means endpoints for this contract need a
    /// duplex-capable binding, and the service reaches a client's callbacks through the operation
    /// context of that client's call.
    /// </summary>
    [ServiceContractAttribute(CallbackContract=typeof(IClientCallBack))]
    public interface IClientServiceContract {

        [OperationContractAttribute()]
        void Register();

        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.VM> GetOnlineVMs();

        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.VM> GetOfflineVMs();
        
        [OperationContractAttribute()]
        void Deploy(int id);
        
        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.TaskDataPack> GetCurrentOperations();
        
        /// <summary>
        /// CheckUpdate answers with a bool while Update returns nothing, so a caller learns that
        /// Update failed only through a fault.
        /// </summary>
        [OperationContractAttribute()]
        bool CheckUpdate();
        
        [OperationContractAttribute()]
        void Update();
    }

    /// <summary>
    /// There is no callback contract here, so every operation is request-reply. Void operations
    /// such as CompleteTask still wait for the service's reply and surface its faults.
    /// </summary>
    [ServiceContractAttribute()]
    public interface IMainServiceContract {
        
        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.Task> GetAllTasks();
        
        [OperationContractAttribute()]
        void CompleteTask(int Id);
        
        [OperationContractAttribute()]
        bool TestRights();
        
        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.Task> GetMyTasks(string MyName);
        
        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.VM> GetVMs();
        
        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.OS> GetOSs();
        
        [OperationContractAttribute()]
        string GetShareUNC();
        
        [OperationContractAttribute()]
        string GetUpdateUNC();
        
        [OperationContractAttribute()]
        void AddOs(string name);
        
        [OperationContractAttribute()]
        void DeleteOS(int OsId);
        
        [OperationContractAttribute()]
        void AddTasks(System.Collections.Generic.List<VMDS.Business.Entities.Task> list);
        
        [OperationContractAttribute()]
        void DeleteTask(VMDS.Business.Entities.Task t);
        
        /// <summary>
        /// AddVm is the only add operation that returns a value, an int. AddOs, AddTasks, AddPC and
        /// AddPCs all return nothing.
        /// </summary>
        [OperationContractAttribute()]
        int AddVm(VMDS.Business.Entities.VM vm);
        
        [OperationContractAttribute()]
        void UpdateVm(VMDS.Business.Entities.VM vm);
        
        [OperationContractAttribute()]
        void DeleteVM(int VmId);
        
        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> GetPCs();

        [OperationContractAttribute()]
        void AddPC(VMDS.Business.Entities.ClientPC pc);
        
        [OperationContractAttribute()]
        void RemovePC(VMDS.Business.Entities.ClientPC pc);

        [OperationContractAttribute()]
        void AddPCs(System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> pcs);

        [OperationContractAttribute()]
        System.Collections.Generic.List<VMDS.Business.Entities.ClientPC> GetOnlinePCs();

        /// <summary>
        /// Returns plain strings rather than ClientPC entities, unlike GetPCs and GetOnlinePCs.
        /// </summary>
        [OperationContractAttribute()]
        System.Collections.Generic.List<string> GetUnknownPCs();
    }
}
