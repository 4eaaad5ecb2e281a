/*
 * Starts configured tasks on game events. Each trigger of the task data names a condition (a Lock:
 * task trigger counters, session flags, ...) and a task; CheckTriggers runs the first trigger whose
 * condition holds and, once its task is over, counts it up ("taskTrigger-<id>", kept by the game and
 * mirrored to PlayerPrefs for TaskTriggerIdUnlockChecker) and checks again; a task cut short by a
 * restart is not counted, so it runs again. Nothing runs before Init, while paused, or while a
 * triggered task is still running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.Locks;
using Garvotor.Locks;
using Garvotor.Locks.Definitions;
using Garvotor.Tasks;
using Garvotor.Utils;
using UnityEngine;

namespace Garvotor.TaskTriggers
{
    public abstract class TaskTriggersService
    {
        private const string CounterPrefix = "taskTrigger-";

        protected static TaskTriggersService instance;

        private class Trigger
        {
            public string Id;
            public Lock Condition;
            public string Task;
        }

        private List<Trigger> triggers;
        private bool paused = true;
        private TaskStatus runningTask;

        public static TaskTriggersService Instance
        {
            get { return instance; }
        }

        protected abstract int GetInt(string key, int defaultValue);

        protected abstract void SetInt(string key, int value);

        public void Init()
        {
            triggers = TaskConfiguredManager.Instance.Triggers.Select(t => new Trigger
            {
                Id = (string)t["id"],
                Condition = LockHelper.GetLock(t["condition"]),
                Task = (string)t["task"]
            }).ToList();

            Resume();
        }

        public void Pause()
        {
            paused = true;
        }

        /// <summary>
        /// Goes on after a restart of the game (whose tasks were cleared): the counters are read again
        /// from the player's and nothing is taken as still running.
        /// </summary>
        public void Resume()
        {
            foreach (var trigger in triggers ?? new List<Trigger>())
            {
                PlayerPrefs.SetInt(CounterPrefix + trigger.Id, GetInt(CounterPrefix + trigger.Id, 0));
            }

            runningTask = null;
            paused = false;
            CheckTriggers();
        }

        public void CheckTriggers()
        {
            if (paused || triggers == null || (runningTask != null && !runningTask.Completed))
            {
                return;
            }

            var trigger = triggers.FirstOrDefault(t => LockService.Instance.CheckLock(t.Condition));
            if (trigger == null)
            {
                return;
            }

            runningTask = TaskConfiguredManager.Instance.Execute(trigger.Task, null);
            MonoBehaviourSingleton<TaskManager>.Instance.StartCoroutine(CountAndCheckAfter(runningTask, CounterPrefix + trigger.Id));
        }

        private IEnumerator CountAndCheckAfter(TaskStatus task, string key)
        {
            while (!task.Completed)
            {
                yield return null;
            }

            var count = PlayerPrefs.GetInt(key, 0) + 1;
            PlayerPrefs.SetInt(key, count);
            SetInt(key, count);
            CheckTriggers();
        }
    }
}
