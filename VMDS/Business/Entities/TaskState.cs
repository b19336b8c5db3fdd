/*
 * Wraps a TaskStates value, exposing it as the enum and as an int Value used for persistence, with
 * implicit conversions to and from TaskStates.
 */
namespace VMDS.Business.Entities
{
    public class TaskState
    {
        private TaskStates _state;

        public TaskStates EnumValue 
        {
            get 
            { 
                return _state; 
            }
            set
            {
                _state = value;
            }
        }

        int getValue()
        {
            return (int)_state;
        }

        void setValue(int value)
        {
            _state = (TaskStates)value;
        }

        static public implicit operator TaskState(TaskStates s)
        {
            return new TaskState(){EnumValue = s};
        }

        /// <summary>
        /// Converting a null TaskState throws NullReferenceException, unlike TaskPriority, which
        /// falls back to Medium.
        /// </summary>
        static public implicit operator TaskStates(TaskState s)
        {
            return s.EnumValue;
        }

        public int Value { get { return getValue(); } set { setValue(value); } } //For persistency

    }
}
