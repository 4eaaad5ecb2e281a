/*
 * Base class for the state-check steps. It runs them only in debug builds when the SkipCheckStates
 * cheat is off. On a failed check it shows an error popup that carries the current and expected
 * state strings the subclass supplies.
 */
using System.Collections.Generic;
using Garvotor.Tasks.Parameter;
using Game.UI;
using Newtonsoft.Json;
using UnityEngine;

namespace Garvotor.Tasks
{
    public abstract class AbstractVoxsyCheckStateSubTask : CheckStateAbstractSubTask
    {
        public AbstractVoxsyCheckStateSubTask(Dictionary<string, ITaskParameter> parameters)
        : base(parameters)
        {
        }

        protected override bool CheckStateEnabled()
        {
            // The global:: prefix picks the top-level CheatTool and not any type of that name in
            // the Garvotor namespaces.
            var checkStateDisabled = global::CheatTool.Instance.SkipCheckStates;
            return Debug.isDebugBuild && !checkStateDisabled;
        }

        /// <summary>
        /// CurrentState and ExpectedState are read here, so subclasses must fill them in CheckState
        /// before this runs.
        /// </summary>
        protected override void OnError()
        {
            var variables = new Dictionary<string, object>()
            {
                { "current", CurrentState() },
                { "expected", ExpectedState() }
            };
            MessagePopup.Show("ERROR", "CHECK_STATE_FAIL", variables);
        }
    }
}
