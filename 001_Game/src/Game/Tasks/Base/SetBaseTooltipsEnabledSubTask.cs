/*
 * Turns base tooltips on or off from the required enable parameter. It only acts when a
 * base-building game state exists, and it finishes after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using Game.Utils;

namespace Game.Tasks.Base
{
    public class SetBaseTooltipsEnabledSubTask : AbstractSubTask
    {
        public SetBaseTooltipsEnabledSubTask(Dictionary<string, ITaskParameter> parameters)
            : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            bool enable = GetParameterValue<bool>("enable");

            // A null state means the player is not in base building, and the step passes without
            // changing anything.
            var gameState = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();

            if (gameState != null)
            {
                gameState.SetTooltipsEnabled(enable);
            }

            yield return null;
        }
    }
}
