/*
 * Holds a progress value, current operation text and the VM's id and name; each instance gets a
 * new Guid when constructed.
 */
using System;

namespace VMDS.Business.Entities
{
    public class TaskDataPack
    {
        public int CurrentProgress 
        { 
            get; 
            set; 
        }

        public String CurrentOperation 
        {
            get; 
            set; 
        }

        public int VmID { get; set; }
        public String VmName { get; set; }
        public Guid ID { get; set; }

        public TaskDataPack()
        {
            ID = Guid.NewGuid();
        }

    }
}
