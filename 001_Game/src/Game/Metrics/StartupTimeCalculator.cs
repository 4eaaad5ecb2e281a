/*
 * Measures how long the game took to start, from launch to the first time the map is shown, and
 * sends it once (as a first launch on a device that has never started the game).
 */
using Garvotor.Utils;
using UnityEngine;

namespace Game.Metrics
{
    public class StartupTimeCalculator : MonoBehaviourSingleton<StartupTimeCalculator>
    {
        private const string LaunchedKey = "StartupTimeCalculator.launched";
        private bool sent;

        public void SendEventTimeToStartApplication()
        {
            if (sent)
            {
                return;
            }

            sent = true;
            var firstLaunch = PlayerPrefs.GetInt(LaunchedKey, 0) == 0;
            PlayerPrefs.SetInt(LaunchedKey, 1);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_TIME_TO_START_APPLICATION,
                MetricsDataGenerator.DataForStartupApplication(firstLaunch, Time.realtimeSinceStartup));
        }
    }
}
