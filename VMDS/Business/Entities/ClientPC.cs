/*
 * Part of the ClientPC entity: a PC's Id, IP and Name, plus its tasks, disk-state logs and
 * network-speed logs. Each collection is made on first read as a FixupCollection. Its
 * CollectionChanged handler keeps the ClientPC back-reference of each item the collection reports
 * as added or removed pointing at this PC. When Tasks reports a new task, that task's ClientPC
 * becomes this PC without a separate assignment.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;

namespace VMDS.Business.Entities {
    public partial class ClientPC {
        public virtual int Id { get; set; }
        public virtual string IP { get; set; } // не является первичным ключем
        public virtual string Name { get; set; }

        internal virtual ICollection<Task> Tasks {
            get {
                // Lazily created, so the getter never returns null, even after the setter stored
                // null; the handler is hooked before the collection is stored and handed out.
                if (_tasks == null) {
                    var newCollection = new FixupCollection<Task>();
                    newCollection.CollectionChanged += FixupTasks;
                    _tasks = newCollection;
                }
                return _tasks;
            }
            set {
                // Assigning the same instance does nothing, so its handler is never hooked twice.
                // The handler moves from the old collection to the new one only when they are
                // FixupCollections; any other ICollection is stored without fixup. Items already
                // in the new collection are not touched, since only later changes reach
                // FixupTasks.
                if (!ReferenceEquals(_tasks, value)) {
                    var previousValue = _tasks as FixupCollection<Task>;
                    if (previousValue != null) {
                        previousValue.CollectionChanged -= FixupTasks;
                    }
                    _tasks = value;
                    var newValue = value as FixupCollection<Task>;
                    if (newValue != null) {
                        newValue.CollectionChanged += FixupTasks;
                    }
                }
            }
        }
        private ICollection<Task> _tasks;

        /// <summary>
        /// Same lazy creation and handler swap as Tasks, for the disk-state log entries.
        /// </summary>
        internal virtual ICollection<PcHDDstateLog> PcHDDstateLogs {
            get {
                if (_pcHDDstateLogs == null) {
                    var newCollection = new FixupCollection<PcHDDstateLog>();
                    newCollection.CollectionChanged += FixupPcHDDstateLogs;
                    _pcHDDstateLogs = newCollection;
                }
                return _pcHDDstateLogs;
            }
            set {
                if (!ReferenceEquals(_pcHDDstateLogs, value)) {
                    var previousValue = _pcHDDstateLogs as FixupCollection<PcHDDstateLog>;
                    if (previousValue != null) {
                        previousValue.CollectionChanged -= FixupPcHDDstateLogs;
                    }
                    _pcHDDstateLogs = value;
                    var newValue = value as FixupCollection<PcHDDstateLog>;
                    if (newValue != null) {
                        newValue.CollectionChanged += FixupPcHDDstateLogs;
                    }
                }
            }
        }
        private ICollection<PcHDDstateLog> _pcHDDstateLogs;

        /// <summary>
        /// Same lazy creation and handler swap as Tasks, for the network-speed log entries.
        /// </summary>
        internal virtual ICollection<PcNetSpeedLog> PcNetSpeedLogs {
            get {
                if (_pcNetSpeedLogs == null) {
                    var newCollection = new FixupCollection<PcNetSpeedLog>();
                    newCollection.CollectionChanged += FixupPcNetSpeedLogs;
                    _pcNetSpeedLogs = newCollection;
                }
                return _pcNetSpeedLogs;
            }
            set {
                if (!ReferenceEquals(_pcNetSpeedLogs, value)) {
                    var previousValue = _pcNetSpeedLogs as FixupCollection<PcNetSpeedLog>;
                    if (previousValue != null) {
                        previousValue.CollectionChanged -= FixupPcNetSpeedLogs;
                    }
                    _pcNetSpeedLogs = value;
                    var newValue = value as FixupCollection<PcNetSpeedLog>;
                    if (newValue != null) {
                        newValue.CollectionChanged += FixupPcNetSpeedLogs;
                    }
                }
            }
        }
        private ICollection<PcNetSpeedLog> _pcNetSpeedLogs;

        /// <summary>
        /// Added items are pointed at this PC; a removed item is cleared only if it still points
        /// here, so an item already moved to another PC keeps that PC. Example: a task added to PC
        /// B's list and then removed from PC A's list keeps ClientPC = B.
        /// </summary>
        private void FixupTasks(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null) {
                foreach (Task item in e.NewItems) {
                    item.ClientPC = this;
                }
            }
            if (e.OldItems != null) {
                foreach (Task item in e.OldItems) {
                    if (ReferenceEquals(item.ClientPC, this)) {
                        item.ClientPC = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as FixupTasks, for disk-state log entries.
        /// </summary>
        private void FixupPcHDDstateLogs(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null) {
                foreach (PcHDDstateLog item in e.NewItems) {
                    item.ClientPC = this;
                }
            }
            if (e.OldItems != null) {
                foreach (PcHDDstateLog item in e.OldItems) {
                    if (ReferenceEquals(item.ClientPC, this)) {
                        item.ClientPC = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as FixupTasks, for network-speed log entries.
        /// </summary>
        private void FixupPcNetSpeedLogs(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null) {
                foreach (PcNetSpeedLog item in e.NewItems) {
                    item.ClientPC = this;
                }
            }
            if (e.OldItems != null) {
                foreach (PcNetSpeedLog item in e.OldItems) {
                    if (ReferenceEquals(item.ClientPC, this)) {
                        item.ClientPC = null;
                    }
                }
            }
        }
    }
}
