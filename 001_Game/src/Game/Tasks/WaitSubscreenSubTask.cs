/*
 * Waits until the visible MainScreen shows a subscreen whose name equals the "subscreen"
 * parameter.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.UI.Events;
using Garvotor.Utils;
using Game.UI;

namespace Game.Tasks
{
    public class WaitSubscreenSubTask : AbstractSubTask
    {
        private MainScreen mainScreen;

        public WaitSubscreenSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public bool Completed { get; protected set; }
        public string SubscreenName { get; protected set; }

        public override IEnumerator Update()
        {
            SubscreenName = GetParameterValue<string>("subscreen");
            mainScreen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen() as MainScreen;
            // The handler is attached to the screen visible at start; the handler and Cancel
            // detach it from that same stored instance.
            mainScreen.OnShowSubScreen += OnShowSubscreen;

            while (!Completed)
                yield return null;
        }

        private void OnShowSubscreen(object sender, ShowScreenEventArgs args)
        {
            // Names are compared with ==, so the match is exact and case-sensitive; any other
            // subscreen leaves the subtask waiting.
            if (args.ScreenName == SubscreenName)
            {
                Completed = true;
                mainScreen.OnShowSubScreen -= OnShowSubscreen;
            }
        }

        public override void Cancel()
        {
            mainScreen.OnShowSubScreen -= OnShowSubscreen;
        }
    }
}
