/*
 * Log record holding KbPerSec and Date strings, belonging to one ClientPC. Its ClientPCId key, its
 * ClientPC reference and the PC's PcNetSpeedLogs list are kept consistent. Setting ClientPC stores
 * the reference before calling FixupClientPC. That method removes the record from the previous
 * PC's list, adds it to the new PC's list if absent, and aligns ClientPCId with the new PC's Id.
 */
namespace VMDS.Business.Entities
{
    using System;
    using System.Collections.Generic;
    
    public class PcNetSpeedLog
    {
        private int _clientPCId;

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
                    // When the new key disagrees with the attached PC, the reference is dropped
                    // before the key is stored, which also pulls this record out of that PC's
                    // PcNetSpeedLogs.
                    if (ClientPC != null && ClientPC.Id != value)
                    {
                        ClientPC = null;
                    }
                    _clientPCId = value;
                }
            }
        }
    
        public virtual string KbPerSec
        {
            get;
            set;
        }
    
        public virtual string Date
        {
            get;
            set;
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

        #endregion
        #region Association Fixup
    
        private void FixupClientPC(ClientPC previousValue)
        {
            // Clearing ClientPC only removes the record from the old list; ClientPCId keeps its
            // last value.
            if (previousValue != null && previousValue.PcNetSpeedLogs.Contains(this))
            {
                previousValue.PcNetSpeedLogs.Remove(this);
            }
    
            if (ClientPC != null)
            {
                if (!ClientPC.PcNetSpeedLogs.Contains(this))
                {
                    ClientPC.PcNetSpeedLogs.Add(this);
                }
                if (ClientPCId != ClientPC.Id)
                {
                    ClientPCId = ClientPC.Id;
                }
            }
        }

        #endregion
    }
}
