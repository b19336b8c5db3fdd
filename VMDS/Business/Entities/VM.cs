/*
 * Entity linked to an optional Subject and OS through nullable keys and references, and owning
 * Tasks and ScreenShots collections whose items point back to it. Setting Subject or Os stores the
 * reference, then a fixup moves this VM between the old and new owner's VMs collections and copies
 * the owner's Id into the key. Adding to or removing from Tasks or ScreenShots sets or clears each
 * item's VM. The _settingFK flag tells the fixups whether a reference was cleared by a key setter,
 * so only a direct clear also nulls the key.
 */
namespace VMDS.Business.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Collections.Specialized;

    public class VM
    {
        private Nullable<int> _subjectId;
        private int _version;
        private Nullable<int> _oSId;
        /// <summary>
        /// True only while SubjectId or OSId is being set. FixupSubject and FixupOs read it to
        /// decide whether a null reference should also null the key.
        /// </summary>
        private bool _settingFK = false;

        #region Primitive Properties
    
        public virtual int Id
        {
            get;
            set;
        }
    
        public virtual Nullable<int> SubjectId
        {
            get
            {
                return _subjectId;
            }
            set
            {
                // The finally block resets the flag even if detaching the Subject throws, so later
                // direct clears still null the key.
                try
                {
                    _settingFK = true;
                    if (_subjectId != value)
                    {
                        // value is nullable, so assigning null with a Subject attached counts as a
                        // mismatch and detaches it. The flag then stops FixupSubject from writing
                        // null back through this setter, and _subjectId becomes null here.
                        if (Subject != null && Subject.Id != value)
                        {
                            Subject = null;
                        }
                        _subjectId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
    
        public virtual string Name
        {
            get;
            set;
        }
    
        public virtual string Description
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
    
        public virtual Nullable<int> OSId
        {
            get
            {
                return _oSId;
            }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_oSId != value)
                    {
                        // Example: with an Os of Id 3 attached, setting OSId to 8 clears Os, which
                        // removes this VM from that OS's VMs without touching the key, then stores
                        // 8.
                        if (Os != null && Os.Id != value)
                        {
                            Os = null;
                        }
                        _oSId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
    
        public virtual string CreatedBy
        {
            get;
            set;
        }
    
        public virtual DateTime Date
        {
            get;
            set;
        }

        #endregion
        #region Navigation Properties
    
        internal virtual Subject Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                if (!ReferenceEquals(_subject, value))
                {
                    var previousValue = _subject;
                    _subject = value;
                    FixupSubject(previousValue);
                }
            }
        }
        private Subject _subject;
    
        internal virtual OS Os
        {
            get
            {
                return _os;
            }
            set
            {
                // The reference is stored before FixupOs runs, so the old OS's FixupVMs sees this
                // VM no longer pointing to it and leaves Os alone.
                if (!ReferenceEquals(_os, value))
                {
                    var previousValue = _os;
                    _os = value;
                    FixupOs(previousValue);
                }
            }
        }
        private OS _os;
    
        internal virtual ICollection<Task> Tasks
        {
            get
            {
                // Created on first read so FixupTasks is attached before any task is added.
                if (_tasks == null)
                {
                    var newCollection = new FixupCollection<Task>();
                    newCollection.CollectionChanged += FixupTasks;
                    _tasks = newCollection;
                }
                return _tasks;
            }
            set
            {
                // Only a FixupCollection gets the handler. Any other ICollection assigned here is
                // stored without fixup, so tasks added to it keep their old VM.
                if (!ReferenceEquals(_tasks, value))
                {
                    var previousValue = _tasks as FixupCollection<Task>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupTasks;
                    }
                    _tasks = value;
                    var newValue = value as FixupCollection<Task>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupTasks;
                    }
                }
            }
        }
        private ICollection<Task> _tasks;
    
        internal virtual ICollection<ScreenShot> ScreenShots
        {
            get
            {
                if (_screenShots == null)
                {
                    var newCollection = new FixupCollection<ScreenShot>();
                    newCollection.CollectionChanged += FixupScreenShots;
                    _screenShots = newCollection;
                }
                return _screenShots;
            }
            set
            {
                if (!ReferenceEquals(_screenShots, value))
                {
                    var previousValue = _screenShots as FixupCollection<ScreenShot>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupScreenShots;
                    }
                    _screenShots = value;
                    var newValue = value as FixupCollection<ScreenShot>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupScreenShots;
                    }
                }
            }
        }
        private ICollection<ScreenShot> _screenShots;

        #endregion
        #region Association Fixup
    
        private void FixupSubject(Subject previousValue)
        {
            if (previousValue != null && previousValue.VMs.Contains(this))
            {
                previousValue.VMs.Remove(this);
            }
    
            if (Subject != null)
            {
                if (!Subject.VMs.Contains(this))
                {
                    Subject.VMs.Add(this);
                }
                // SubjectId is int?, so a null key compares unequal to the Id and is filled in.
                // The nested setter sees the matching Subject and keeps it.
                if (SubjectId != Subject.Id)
                {
                    SubjectId = Subject.Id;
                }
            }
            else if (!_settingFK)
            {
                // Reached when Subject is cleared directly or by the old Subject's FixupVMs, so
                // the key follows the reference to null.
                SubjectId = null;
            }
        }
    
        private void FixupOs(OS previousValue)
        {
            if (previousValue != null && previousValue.VMs.Contains(this))
            {
                previousValue.VMs.Remove(this);
            }
    
            if (Os != null)
            {
                if (!Os.VMs.Contains(this))
                {
                    // Adding runs the OS's FixupVMs, which assigns this same OS back to Os and so
                    // changes nothing.
                    Os.VMs.Add(this);
                }
                if (OSId != Os.Id)
                {
                    OSId = Os.Id;
                }
            }
            else if (!_settingFK)
            {
                OSId = null;
            }
        }
    
        private void FixupTasks(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Setting item.VM to this runs Task.FixupVM, which removes the task from its
                // previous VM's Tasks and sets its VMId to this Id.
                foreach (Task item in e.NewItems)
                {
                    item.VM = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Task item in e.OldItems)
                {
                    if (ReferenceEquals(item.VM, this))
                    {
                        item.VM = null;
                    }
                }
            }
        }
    
        private void FixupScreenShots(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ScreenShot item in e.NewItems)
                {
                    item.VM = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ScreenShot item in e.OldItems)
                {
                    // A screenshot already moved to another VM keeps that link.
                    if (ReferenceEquals(item.VM, this))
                    {
                        item.VM = null;
                    }
                }
            }
        }

        #endregion
    }
}
