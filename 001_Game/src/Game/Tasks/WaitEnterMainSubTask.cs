/*
 * Polls GameLogic once per frame until the main game state exists, ending at once when it already
 * does.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;

namespace Game.Tasks
{
    public class WaitEnterMainSubTask : AbstractSubTask
    {
        public WaitEnterMainSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            while (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain() == null)
                yield return null;
        }
    }
}
