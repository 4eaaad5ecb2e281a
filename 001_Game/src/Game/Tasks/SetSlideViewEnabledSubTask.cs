/*
 * Enables or disables the slide view on the active MainScreen, recording its earlier state first.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;

namespace Game.Tasks
{
    public class SetSlideViewEnabledSubTask : AbstractSubTask
    {
        public SetSlideViewEnabledSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            var enable = GetParameterValue<bool>("enable");
            // If no active screen is found under "MainScreen", or it is not a MainScreen, the cast
            // gives null and nothing changes.
            var mainScreen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen("MainScreen") as MainScreen;

            if (mainScreen != null)
            {
                // The old value is saved under "prevState" before the change, so a later step
                // reading that parameter can restore it.
                TrySetParameterValue("prevState", mainScreen.GetSlideViewEnabled());
                mainScreen.SetSlideViewEnabled(enable);
            }

            yield return null;
        }
    }
}
