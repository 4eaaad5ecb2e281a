/*
 * Plays the glitch effect on the visible MainScreen and keeps the subtask running for the same
 * number of seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;
using UnityEngine;

namespace Game.Tasks
{
    public class ShowGlitchSubTask : AbstractSubTask
    {
        private float duration;

        public ShowGlitchSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // duration defaults to 1 second and is both passed to the screen and used to bound the
            // wait below.
            duration = TryGetParameterValue<float>("duration", 1);
            ((MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen() as MainScreen)).ShowGlitchAndContinue(duration);

            var startTime = Time.time;
            // With duration 0 the first check is 0 <= 0, so the subtask still yields for one
            // frame.
            while (Time.time - startTime <= duration)
            {
                yield return null;
            }
        }
    }
}
