/*
 * Compares a stored integer for a task trigger with the value the definition requires.
 */
using Garvotor.Locks.Definitions;
using UnityEngine;

namespace Garvotor.Locks.Checkers
{
    public class TaskTriggerIdUnlockChecker : UnlockChecker<TaskTriggerIdUnlockDefinition>
    {
        protected override bool CheckCondition(TaskTriggerIdUnlockDefinition definition, IOperationContext context)
        {
            // The key is "taskTrigger-" plus the ID, and an absent key reads as 0. For example, ID
            // "intro" with nothing saved gives 0, which passes IsEquals 0.
            int tasktriggerPlayerPref = PlayerPrefs.GetInt("taskTrigger-" + definition.TaskTriggerId, 0);

            // With no IsEquals value the check always passes.
            if(definition.IsEquals.HasValue)
            {
                if(tasktriggerPlayerPref != definition.IsEquals)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
