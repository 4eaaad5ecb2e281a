/*
 * Finishes once GameLogic reports a base-building game state, checking once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks
{
    public class WaitEnterBaseBuildingSubTask : AbstractSubTask
    {
        public WaitEnterBaseBuildingSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }
        
        public override IEnumerator Update()
        {
            // If the state already exists, the loop body never runs and Update ends without
            // yielding.
            while (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding() == null)
                yield return null;
        }
    }
}
