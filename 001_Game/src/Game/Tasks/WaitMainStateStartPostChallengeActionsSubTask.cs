/*
 * Waits until post-challenge actions have started in the main state and in the base-building
 * state, checking only the states that exist.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks
{
    public class WaitMainStateStartPostChallengeActionsSubTask : AbstractSubTask
    {
        public WaitMainStateStartPostChallengeActionsSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // Both states are read once when Update begins, so a state created afterwards is
            // ignored and a null one is skipped.
            var gameStateMain = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain();
            var gameStateBase = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();

            if (gameStateMain != null)
            {
                // The main state is waited on first; the base state is checked only after that.
                while (!gameStateMain.PostChallengeActionsStarted)
                {
                    yield return null;
                }
            }
            
            if (gameStateBase != null)
            {
                while (!gameStateBase.PostChallengeActionsStarted)
                {
                    yield return null;
                }
            }
        }
    }
}
