/*
 * Simulates a tap on a registered animable component after an optional delay in seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.TaskTriggers;
using UnityEngine;

namespace Game.Tasks
{
    public class TapAnimableObjSubTask : AbstractSubTask
    {
        public TapAnimableObjSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            float startTime = Time.time;
            var delay = TryGetParameterValue<float>("delay", 0f);
            var id = GetParameterValue<string>("id");
            
            // The delay defaults to 0, which still waits one frame because the check is elapsed <=
            // delay.
            while (Time.time - startTime <= delay)
            {
                yield return null;
            }
            
            // The lookup happens after the wait, so a component registered during the delay is
            // found; an unknown id ends the subtask without tapping or logging.
            IAnimableComponent animable = GameTaskTriggersManager.GetInstance().GetAnimableComponent(id);
            if (animable != null)
            {
                Debug.LogFormat("Tap object {0}", id);
                animable.OnTap();
            }
        }
    }
}
