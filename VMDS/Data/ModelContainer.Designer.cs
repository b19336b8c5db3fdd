namespace VMDS.Data {
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    
    /// <summary>
    /// There are no comments for ModelContainer in the schema.
    /// </summary>
    public class ModelContainer : ObjectContext {
        public const string ConnectionString = "name=ModelContainer";
        public const string ContainerName = "ModelContainer";
        
        private ObjectSet<VMDS.Business.Entities.ClientPC> _clientPCs;
        private ObjectSet<VMDS.Business.Entities.Subject> _subjects;
        private ObjectSet<VMDS.Business.Entities.OS> _oSs;
        private ObjectSet<VMDS.Business.Entities.VM> _vMs;
        private ObjectSet<VMDS.Business.Entities.Task> _tasks;
        private ObjectSet<VMDS.Business.Entities.ScreenShot> _screenShots;
        private ObjectSet<VMDS.Business.Entities.PcHDDstateLog> _pcHDDstateLogs;
        private ObjectSet<VMDS.Business.Entities.PcNetSpeedLog> _pcNetSpeedLogs;
        
        #region Constructors
        
        /// <summary>
        /// Initializes a new ModelContainer object using the connection string found in the 'ModelContainer' section of the application configuration file.
        /// </summary>
        public ModelContainer() : 
                base(ConnectionString, ContainerName) {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        /// <summary>
        /// Initialize a new ModelContainer object.
        /// </summary>
        public ModelContainer(string connectionString) : 
                base(connectionString, ContainerName) {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        /// <summary>
        /// Initialize a new ModelContainer object.
        /// </summary>
        public ModelContainer(EntityConnection connection) : 
                base(connection, ContainerName) {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        #endregion
        
        #region ObjectSet Properties
        
        /// <summary>
        /// There are no comments for ClientPCs in the schema.
        /// </summary>
        public ObjectSet<VMDS.Business.Entities.ClientPC> ClientPCs {
            get {
                return ((this._clientPCs) ?? (this._clientPCs = this.CreateObjectSet<VMDS.Business.Entities.ClientPC>("ClientPCs")));
            }
        }
        
        /// <summary>
        /// There are no comments for Subjects in the schema.
        /// </summary>
        public ObjectSet<VMDS.Business.Entities.Subject> Subjects {
            get {
                return ((this._subjects) ?? (this._subjects = this.CreateObjectSet<VMDS.Business.Entities.Subject>("Subjects")));
            }
        }
        
        /// <summary>
        /// There are no comments for OSs in the schema.
        /// </summary>
        public ObjectSet<VMDS.Business.Entities.OS> OSs {
            get {
                return ((this._oSs) ?? (this._oSs = this.CreateObjectSet<VMDS.Business.Entities.OS>("OSs")));
            }
        }

        public ObjectSet<VMDS.Business.Entities.VM> VMs {
            get {
                return ((this._vMs) ?? (this._vMs = this.CreateObjectSet<VMDS.Business.Entities.VM>("VMs")));
            }
        }

        public ObjectSet<VMDS.Business.Entities.Task> Tasks
        {
            get
            {
                return ((this._tasks) ?? (this._tasks = this.CreateObjectSet<VMDS.Business.Entities.Task>("Tasks")));
            }
        }

        public ObjectSet<VMDS.Business.Entities.ScreenShot> ScreenShots
        {
            get {
                return ((this._screenShots) ?? (this._screenShots = this.CreateObjectSet<VMDS.Business.Entities.ScreenShot>("ScreenShots")));
            }
        }

        public ObjectSet<VMDS.Business.Entities.PcHDDstateLog> PcHDDstateLogs {
            get {
                return ((this._pcHDDstateLogs) ?? (this._pcHDDstateLogs = this.CreateObjectSet<VMDS.Business.Entities.PcHDDstateLog>("PcHDDstateLogs")));
            }
        }

        public ObjectSet<VMDS.Business.Entities.PcNetSpeedLog> PcNetSpeedLogs {
            get {
                return ((this._pcNetSpeedLogs) ?? (this._pcNetSpeedLogs = this.CreateObjectSet<VMDS.Business.Entities.PcNetSpeedLog>("PcNetSpeedLogs")));
            }
        }
        
        #endregion
        
    }
}
