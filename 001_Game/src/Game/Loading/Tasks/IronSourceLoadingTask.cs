/*
 * Loading step (after the game has started): starts the rewarded video ads with the ad network's
 * app key from the local properties (ironSource.appKey); without a key, ads stay off.
 */
using System.Collections;
using Game.Settings;
using Game.VideoAds;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class IronSourceLoadingTask : LoadingTask
    {
        public const string APP_KEY_PROPERTY = "ironSource.appKey";

        public IronSourceLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            var appKey = LocalProperties.GetString(APP_KEY_PROPERTY);
            if (string.IsNullOrEmpty(appKey))
            {
                Debug.LogWarning("No " + APP_KEY_PROPERTY + " in the local properties: video ads are off");
                yield break;
            }

            IronSourceVideoAdsService.GetAdvertisingIdAndTryToInit(appKey);
        }
    }
}
