using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using VMDS.Business.Entities;

namespace VMDS.Business.Entities
{
    /// <summary>
    /// Explicit numbers rise with priority, so Low &lt; Medium &lt; High also holds when the values
    /// are compared as integers.
    /// </summary>
    public enum TaskPriorities 
    { 
        Low = 0,
        Medium = 1,
        High = 2
    }

    public enum TaskStates { 
        /// <summary>
        /// создано
        /// </summary>
        Created = 0,
        /// <summary>
        /// выполняется
        /// </summary>
        InProcess = 1,
        /// <summary>
        /// отменено
        /// </summary>
        Cancelled = 2,
        /// <summary>
        /// завершено
        /// </summary>
        Completed = 3
    }
}
