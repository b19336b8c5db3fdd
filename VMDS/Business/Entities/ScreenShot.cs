/*
 * Record holding a FileName, owned by one VM, keeping VMId, the VM reference and that VM's
 * ScreenShots collection in agreement. Setting VM stores the new reference, then FixupVM detaches
 * the record from the old VM's ScreenShots, attaches it to the new one's and copies that VM's Id
 * into VMId.
 */
namespace VMDS.Business.Entities
{
    using System;
    using System.Collections.Generic;
    
    public class ScreenShot
    {
        private int _vMId;

        #region Primitive Properties
    
        public virtual int Id
        {
            get;
            set;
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
                    // A VMId that differs from the attached VM's Id drops the reference first.
                    if (VM != null && VM.Id != value)
                    {
                        VM = null;
                    }
                    _vMId = value;
                }
            }
        }
    
        public virtual string FileName
        {
            get;
            set;
        }

        #endregion
        #region Navigation Properties
    
        internal virtual VM VM
        {
            get
            {
                return _vM;
            }
            set
            {
                // _vM is assigned before FixupVM, so when the old VM's FixupScreenShots handles
                // the removal, it sees this record no longer points to it and does not clear the
                // reference again.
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
    
        private void FixupVM(VM previousValue)
        {
            if (previousValue != null && previousValue.ScreenShots.Contains(this))
            {
                previousValue.ScreenShots.Remove(this);
            }
    
            if (VM != null)
            {
                if (!VM.ScreenShots.Contains(this))
                {
                    VM.ScreenShots.Add(this);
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
