/*
 * The scene's face of the task triggers: the game's subclass hands it its TaskTriggersService, and
 * CheckTriggers asks the service to run what is due, unless SkipTaskTriggers.
 */
using Garvotor.Utils;

namespace Garvotor.TaskTriggers
{
    public class TaskTriggersManager : MonoBehaviourSingleton<TaskTriggersManager>
    {
        protected TaskTriggersService taskTriggersService;

        protected void Initialize(TaskTriggersService service)
        {
            taskTriggersService = service;
        }

        public virtual bool SkipTaskTriggers()
        {
            return false;
        }

        public void CheckTriggers()
        {
            if (!SkipTaskTriggers() && taskTriggersService != null)
            {
                taskTriggersService.CheckTriggers();
            }
        }
    }
}
