/*
 * Turns the UIManager's back-key closing on or off from the required boolean "enable" parameter,
 * finishing in one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Tasks
{
    public class SetBackKeyEnabledSubTask : AbstractSubTask
    {
        public SetBackKeyEnabledSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // Read with GetParameterValue rather than a TryGet call, so no default value is
            // supplied here.
            var enable = GetParameterValue<bool>("enable");
            MonoBehaviourSingleton<UIManager>.Instance.SetBackKeyCloseEnabled(enable);
            yield return null;
        }
    }
}
