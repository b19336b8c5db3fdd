/*
 * Entity that owns a set of VMs and keeps each VM's Subject reference matching membership. Its VMs
 * collection is a FixupCollection built on first read with FixupVMs subscribed. Adding a VM makes
 * that VM's Subject this instance. Removing it sets Subject to null unless the VM already belongs
 * to another Subject. A replacement collection keeps the handler only if it is a FixupCollection.
 */
namespace VMDS.Business.Entities
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Collections;
    public class Subject
    {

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
                        // Unsubscribing the old collection stops its later changes from rewriting
                        // the Subject of its VMs after it is replaced.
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
    
        private void FixupVMs(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (VM item in e.NewItems)
                {
                    item.Subject = this;
                }
            }
    
            if (e.OldItems != null)
            {
                // A removed VM goes through VM.FixupSubject, which also clears its SubjectId
                // because the removal did not come from the key setter.
                foreach (VM item in e.OldItems)
                {
                    if (ReferenceEquals(item.Subject, this))
                    {
                        item.Subject = null;
                    }
                }
            }
        }

        #endregion
    }
}
