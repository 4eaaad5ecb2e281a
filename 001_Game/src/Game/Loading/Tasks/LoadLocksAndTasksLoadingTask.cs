/*
 * Loading step: reads the task data (configured tasks and their triggers) and registers, under
 * their ids, the locks the triggers are conditioned on, with the game's own lock checkers.
 */
using System.Collections;
using Garvotor.Game.Locks;
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings;
using Garvotor.Tasks;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class LoadLocksAndTasksLoadingTask : LoadingTask
    {
        public LoadLocksAndTasksLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            var triggers = TaskConfiguredManager.Instance.Triggers;
            var locks = 0;
            foreach (var trigger in triggers)
            {
                var condition = LockHelper.GetLock(trigger["condition"]);
                if (condition != null && condition.Id != Lock.PublicId && !LockSettings.Instance.HasLock(condition.Id))
                {
                    LockSettings.Instance.AddLock(condition);
                    locks++;
                }
            }

            Debug.LogFormat("Task data loaded: {0} triggers, {1} locks", triggers.Count, locks);
            yield break;
        }
    }
}
