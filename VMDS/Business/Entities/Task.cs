/*
 * Entity that links a job to a ClientPC and a VM through paired keys and references, and carries
 * CreatedBy, Completed, ExpDate and IsManual values. Each link follows one pattern. Setting the
 * reference stores it, then a fixup method moves this task between the old and new owner's Tasks
 * collections and copies the owner's Id into the key. Setting a key that disagrees with the
 * attached owner drops that owner. State and Priority wrap enums and start as fresh wrappers, so
 * they are non-null until a null is assigned.
 */
namespace VMDS.Business.Entities
{
    using System;
    using System.Collections.Generic;

    public class Task
    {
        private int _clientPCId;
        private int _vMId;
        private bool _completed;

        /// <summary>
        /// Both wrappers start at their enum's zero value, since their inner fields are left at
        /// default.
        /// </summary>
        TaskState _state = new TaskState();
        TaskPriority _priority = new TaskPriority();

        #region Primitive Properties
    
        public virtual int Id
        {
            get;
            set;
        }
    
        public virtual int ClientPCId
        {
            get
            {
                return _clientPCId;
            }
            set
            {
                if (_clientPCId != value)
                {
                    // Example: with a ClientPC of Id 2 attached, setting ClientPCId to 7 sets
                    // ClientPC to null, which removes this task from that PC's Tasks, then stores
                    // 7; no PC is attached here for the new key.
                    if (ClientPC != null && ClientPC.Id != value)
                    {
                        ClientPC = null;
                    }
                    _clientPCId = value;
                }
            }
        }
    
        public virtual int VMId
        {
            get
            {
                return _vMId;
            }
            set
            {
                if (_vMId != value)
                {
                    if (VM != null && VM.Id != value)
                    {
                        VM = null;
                    }
                    _vMId = value;
                }
            }
        }
    
        public virtual string CreatedBy
        {
            get;
            set;
        }
    
        public virtual bool Completed
        {
            get
            {
                return _completed;
            }
            set
            {
                _completed = value;
            }
        }
    
        public virtual Nullable<DateTime> ExpDate
        {
            get;
            set;
        }

        public virtual bool IsManual { get; set; }

        public virtual TaskState State { 
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        public virtual TaskPriority Priority 
        {
            get
            {
                return _priority;
            }
            set
            {
                _priority = value;
            }
        }

        #endregion
        #region Navigation Properties
    
        internal virtual ClientPC ClientPC
        {
            get
            {
                return _clientPC;
            }
            set
            {
                if (!ReferenceEquals(_clientPC, value))
                {
                    var previousValue = _clientPC;
                    _clientPC = value;
                    FixupClientPC(previousValue);
                }
            }
        }
        private ClientPC _clientPC;
    
        internal virtual VM VM
        {
            get
            {
                return _vM;
            }
            set
            {
                // Assigning _vM before FixupVM matters. The old VM's FixupTasks then finds the
                // task already pointing elsewhere and skips resetting it. The new VM's handler
                // assigns the same VM, which is a no-op.
                if (!ReferenceEquals(_vM, value))
                {
                    var previousValue = _vM;
                    _vM = value;
                    FixupVM(previousValue);
                }
            }
        }
        private VM _vM;

        #endregion
        #region Association Fixup
    
        private void FixupClientPC(ClientPC previousValue)
        {
            if (previousValue != null && previousValue.Tasks.Contains(this))
            {
                previousValue.Tasks.Remove(this);
            }
    
            // A null ClientPC does not reset ClientPCId, which is a non-nullable int.
            if (ClientPC != null)
            {
                if (!ClientPC.Tasks.Contains(this))
                {
                    ClientPC.Tasks.Add(this);
                }
                // Assigning the key here passes the mismatch check in its setter, because the
                // reference already points at the PC with that Id.
                if (ClientPCId != ClientPC.Id)
                {
                    ClientPCId = ClientPC.Id;
                }
            }
        }
    
        private void FixupVM(VM previousValue)
        {
            if (previousValue != null && previousValue.Tasks.Contains(this))
            {
                previousValue.Tasks.Remove(this);
            }
    
            if (VM != null)
            {
                if (!VM.Tasks.Contains(this))
                {
                    VM.Tasks.Add(this);
                }
                if (VMId != VM.Id)
                {
                    VMId = VM.Id;
                }
            }
        }

        #endregion
    }
}
