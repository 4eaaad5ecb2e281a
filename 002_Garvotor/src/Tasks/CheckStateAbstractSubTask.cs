/*
 * A step that checks the game is in the state the task expects and reports a mismatch through
 * OnError, naming the current and the expected state. Checks run only while CheckStateEnabled.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using UnityEngine;

namespace Garvotor.Tasks
{
    public abstract class CheckStateAbstractSubTask : AbstractSubTask
    {
        protected CheckStateAbstractSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public abstract string CheckTaskName { get; }

        protected abstract bool CheckState();

        protected abstract string CurrentState();

        protected abstract string ExpectedState();

        protected virtual bool CheckStateEnabled()
        {
            return true;
        }

        protected virtual void OnError()
        {
            Debug.LogErrorFormat("{0} failed: current {1} - expected {2}", CheckTaskName, CurrentState(), ExpectedState());
        }

        public override IEnumerator Update()
        {
            if (CheckStateEnabled() && !CheckState())
            {
                OnError();
            }

            yield break;
        }
    }
}
