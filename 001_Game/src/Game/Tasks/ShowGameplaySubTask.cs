/*
 * Starts the tutorial level through the base-building game state and finishes in one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks
{
    public class ShowGameplaySubTask : AbstractSubTask
    {
        public ShowGameplaySubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // The state is fetched when Update runs; WaitEnterBaseBuildingSubTask polls this same
            // getter until it returns a state.
            GameStateBaseBuilding gameState = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            gameState.PlayTutorialLevel();
            yield return null;
        }
    }
}
