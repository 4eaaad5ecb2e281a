/*
 * Runs tasks as coroutines: each task's steps in order, a step that is not AtOnce holding the task
 * until its Update ends. ClearAllTasks stops every running task and cancels its running steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Utils;

namespace Garvotor.Tasks
{
    public class TaskManager : MonoBehaviourSingleton<TaskManager>
    {
        /// <summary>
        /// Steps whose Update is under way, across all tasks; ClearAllTasks needs it because
        /// stopped coroutines never reach their Remove.
        /// </summary>
        private readonly List<AbstractSubTask> running = new List<AbstractSubTask>();

        public TaskStatus Run(IEnumerable<Func<AbstractSubTask>> steps)
        {
            var status = new TaskStatus();
            StartCoroutine(RunSteps(steps, status));
            return status;
        }

        private IEnumerator RunSteps(IEnumerable<Func<AbstractSubTask>> steps, TaskStatus status)
        {
            foreach (var step in steps)
            {
                var subTask = step();
                if (subTask == null)
                {
                    continue;
                }

                if (subTask.AtOnce())
                {
                    // An AtOnce step is started beside the task and not waited for, so the task
                    // can report Completed while it still runs.
                    StartCoroutine(RunStep(subTask));
                }
                else
                {
                    yield return RunStep(subTask);
                }
            }

            // A task stopped by ClearAllTasks never gets here, so its status stays not completed.
            status.Completed = true;
        }

        private IEnumerator RunStep(AbstractSubTask subTask)
        {
            running.Add(subTask);
            yield return subTask.Update();
            running.Remove(subTask);
        }

        public void ClearAllTasks()
        {
            StopAllCoroutines();
            // The list is copied and cleared first, so a Cancel that starts new steps adds them to
            // a fresh list, not to the one being walked.
            var cancelled = running.ToArray();
            running.Clear();
            foreach (var subTask in cancelled)
            {
                subTask.Cancel();
            }
        }
    }
}
