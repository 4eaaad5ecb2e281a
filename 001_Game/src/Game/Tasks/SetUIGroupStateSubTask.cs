/*
 * Shows or hides one or more UI groups on the visible screen; "group" is a comma-separated list
 * and each group gets the same "visible" value.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Tasks
{
    public class SetUIGroupStateSubTask : AbstractSubTask
    {
        public SetUIGroupStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            bool visible = GetParameterValue<bool>("visible");
            string groupStr = GetParameterValue<string>("group");
            // For example "top,bottom" with visible false hides both groups; entries are not
            // trimmed, so names must be written without spaces.
            var groupsArray = groupStr.Split(',');

            UIScreen screen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
            foreach(var group in groupsArray)
                screen.SetGroupVisible(group, visible);

            yield return null;
        }
    }
}
