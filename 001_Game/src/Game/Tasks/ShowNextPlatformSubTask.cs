/*
 * Asks the gameplay state's constructor to show the next platform, completing in one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks
{
    public class ShowNextPlatformSubTask : AbstractSubTask
    {
        public ShowNextPlatformSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // The gameplay state is looked up when Update runs; WaitEnterGameplaySubTask polls the
            // same getter until it returns a state.
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Constructor.ShowNextPlatform();
            yield return null;
        }
    }
}
