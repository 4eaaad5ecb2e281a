/*
 * Either pauses notifications on the active MainScreen or refreshes the counters named in a
 * comma-separated "counter" parameter, in one frame.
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
    public class SetStateNotificationsCounterSubTask : AbstractSubTask
    {
        public SetStateNotificationsCounterSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            var pause = TryGetParameterValue("pause", false);
            var mainScreen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen("MainScreen") as MainScreen;

            // When "pause" is true, "counter" is not read at all.
            if (pause)
            {
                mainScreen.PauseNotifications();
            }
            else
            {
                var counter = GetParameterValue<string>("counter");
                var counters = counter.Split(',');

                foreach (var c in counters)
                {
                    // Only the exact, case-sensitive entry "Inventory" has an effect; other names
                    // are ignored, so "Inventory,Mail" refreshes only the map inventory
                    // notification.
                    if (c.Equals("Inventory"))
                    {
                        mainScreen.RefreshMapInventoryNotification();
                    }
                }
            }

            yield return null;
        }
    }
}
