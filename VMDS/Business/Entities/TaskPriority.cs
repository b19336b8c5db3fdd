/*
 * Wraps a TaskPriorities value so it can be stored through the int Value property and used as the
 * enum through implicit conversions in both directions.
 */
namespace VMDS.Business.Entities
{
    public class TaskPriority
    {
        TaskPriorities _priority;

        public int Value { get { return getValue(); } set { setValue(value); } } //For persistency

        public TaskPriorities EnumValue 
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

        int getValue()
        {
            return (int)_priority;
        }

        /// <summary>
        /// The cast accepts any int, including ones with no named TaskPriorities member.
        /// </summary>
        void setValue(int value)
        {
            _priority = (TaskPriorities)value;
        }

        static public implicit operator TaskPriority(TaskPriorities p)
        {
            return new TaskPriority() { EnumValue = p };
        }

        /// <summary>
        /// A null TaskPriority converts to TaskPriorities.Medium instead of throwing.
        /// </summary>
        static public implicit operator TaskPriorities(TaskPriority p)
        {
            if (p == null)
                return TaskPriorities.Medium;
            return p.EnumValue;
        }

    }
}
