/*
 * Entity whose VMs collection and each VM's Os reference are kept in step. The collection is
 * created on first read as a FixupCollection whose change event runs FixupVMs. Adding a VM points
 * that VM's Os here, and removing one clears Os only while it still points here. Replacing the
 * collection moves the handler to the new one. A collection of any other type gets no handler, so
 * changes to it are not mirrored onto the VMs.
 */
namespace VMDS.Business.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Collections;

    
    public class OS
    {
        private int _version;

        #region Primitive Properties
    
        public virtual int Id
        {
            get;
            set;
        }
    
        public virtual string Name
        {
            get;
            set;
        }
    
        public virtual int Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        #endregion
        #region Navigation Properties
        
        internal virtual ICollection<VM> VMs
        {
            get
            {
                if (_vMs == null)
                {
                    var newCollection = new FixupCollection<VM>();
                    newCollection.CollectionChanged += FixupVMs;
                    _vMs = newCollection;
                }
                return _vMs;
            }
            set
            {
                if (!ReferenceEquals(_vMs, value))
                {
                    var previousValue = _vMs as FixupCollection<VM>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupVMs;
                    }
                    _vMs = value;
                    var newValue = value as FixupCollection<VM>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupVMs;
                    }
                }
            }
        }
        private ICollection<VM> _vMs;

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// Runs after the collection has changed, so when setting item.Os triggers VM.FixupOs, the
        /// VM is already in VMs. That fixup then only syncs OSId, which ends the round trip instead
        /// of adding the VM again.
        /// </summary>
        private void FixupVMs(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (VM item in e.NewItems)
                {
                    item.Os = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (VM item in e.OldItems)
                {
                    if (ReferenceEquals(item.Os, this))
                    {
                        item.Os = null;
                    }
                }
            }
        }

        #endregion
    }
}
