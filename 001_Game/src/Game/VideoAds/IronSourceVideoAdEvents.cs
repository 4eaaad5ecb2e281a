/*
 * Holds one caller's rewarded-video handlers, which IronSourceVideoAdsService.PlayVideo
 * subscribes.
 */
using System;

namespace Game.VideoAds
{
    public class IronSourceVideoAdEvents
    {
        /// <summary>
        /// Each field starts as a no-op, so a caller sets only the handlers it needs.
        /// </summary>
        public Action onRewardedVideoAdOpenedEvent = () => { };
        public Action onRewardedVideoAdClosedEvent = () => { };
        public Action<bool> onRewardedVideoAvailabilityChangedEvent = a => { };
        public Action onRewardedVideoAdStartedEvent = () => { };
        public Action onRewardedVideoAdEndedEvent = () => { };
        public Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent = a => { };
        public Action<IronSourceError> onRewardedVideoAdShowFailedEvent = a => { };
    }
}
