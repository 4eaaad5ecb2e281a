/*
 * What a caller of TaskConfiguredManager.Execute keeps to know when the task has run all its steps.
 */
namespace Garvotor.Tasks
{
    public class TaskStatus
    {
        public bool Completed { get; set; }
    }
}
