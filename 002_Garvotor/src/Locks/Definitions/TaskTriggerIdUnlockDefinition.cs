/*
 * Requires that the stored task trigger value for TaskTriggerId equals IsEquals. A null IsEquals
 * means only an ID is given, and the checker then passes.
 */
namespace Garvotor.Locks.Definitions
{
    public class TaskTriggerIdUnlockDefinition : IUnlockDefinition
    {
        public TaskTriggerIdUnlockDefinition(string taskTriggerId, int? isEquals)
        {
            TaskTriggerId = taskTriggerId;
            IsEquals = isEquals;
        }

        /// <summary>
        /// Must match the name under which a checker for this definition is registered in
        /// LockService, or checking it throws.
        /// </summary>
        public string Name => "taskTriggerId";

        public string TaskTriggerId { get; protected set; }
        public int? IsEquals { get; protected set; }

        public string ParamsStr => $"TaskTriggerId {TaskTriggerId} - IsEquals {IsEquals}";
    }
}
