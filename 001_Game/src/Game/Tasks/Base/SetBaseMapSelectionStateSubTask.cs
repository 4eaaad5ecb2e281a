/*
 * Turns map selection on or off in the base-building game state, using the required state
 * parameter. If no base-building state exists it does nothing and finishes after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using Game.Utils;
using JetBrains.Annotations;

namespace Game.Tasks.Base
{
    [UsedImplicitly]
    public class SetBaseMapSelectionStateSubTask : AbstractSubTask
    {
        public SetBaseMapSelectionStateSubTask(Dictionary<string, ITaskParameter> parameters)
            : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            bool state = GetParameterValue<bool>("state");
            // GetGameStateBaseBuilding can return null when base building is not the active state;
            // that case is skipped.
            var gameState = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();

            if (gameState != null)
            {
                gameState.SetMapSelectionState(state);
            }

            yield return null;
        }
    }
}
