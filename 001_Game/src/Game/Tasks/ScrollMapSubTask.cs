/*
 * Scrolls the main-state map to an island and stage, then keeps the subtask running until the
 * scroll's duration has passed. islandNumber and duration are required parameters, while
 * stageNumber defaults to 1 and forceXToZero to false.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using Game.Map;
using UnityEngine;

namespace Game.Tasks
{
    public class ScrollMapSubTask : AbstractSubTask
    {
        public ScrollMapSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            var startTime = Time.time;
            var mapScroll = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().MapController;
            var targetIslandNumber = GetParameterValue<int>("islandNumber");
            var targetStageNumber = TryGetParameterValue("stageNumber", 1);
            var duration = GetParameterValue<float>("duration");
            bool forceXToZero = TryGetParameterValue("forceXToZero", false);
            mapScroll.ScrollToStage(targetIslandNumber, targetStageNumber, duration, forceXToZero);
            // Time.time is Unity's scaled clock; with duration 2 the loop yields each frame until
            // more than 2 seconds have passed since startTime.
            while (Time.time - startTime <= duration)
            {
                yield return null;
            }
        }
    }
}
