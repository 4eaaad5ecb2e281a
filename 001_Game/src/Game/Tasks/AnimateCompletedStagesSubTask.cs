/*
 * A post-challenge step on the world map: the stages completed in the challenge play their
 * completion and show their grade (MapController.AnimateCompletedStages); the step lasts "duration"
 * seconds, the time the animation takes.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using UnityEngine;

namespace Game.Tasks
{
    public class AnimateCompletedStagesSubTask : AbstractSubTask
    {
        public AnimateCompletedStagesSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override IEnumerator Update()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().MapController.AnimateCompletedStages();
            yield return new WaitForSeconds(TryGetParameterValue("duration", 0f));
        }
    }
}
