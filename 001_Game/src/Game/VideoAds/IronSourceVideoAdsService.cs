/*
 * Plays rewarded video ads through the IronSource agent and reports whether one is ready.
 * GetAdvertisingIdAndTryToInit asks Unity for the advertising id; on success, Init creates a
 * persistent receiver object and starts the agent with that id as the user id. Before showing an
 * ad, PlayVideo moves the static IronSourceEvents subscriptions over to the caller's
 * IronSourceVideoAdEvents handlers, so at most one caller's handlers are subscribed at a time. The
 * two static fields are shared by every call.
 */
using UnityEngine;

namespace Game.VideoAds
{
    public class IronSourceVideoAdsService : MonoBehaviour
    {
        /// <summary>
        /// Set only by Init; while it is null, RemoveCallbacks unsubscribes nothing.
        /// </summary>
        private static IronSourceEvents ironSourceEvents;
        /// <summary>
        /// Handlers currently subscribed; each PlayVideo call replaces them.
        /// </summary>
        private static IronSourceVideoAdEvents currentEvents;

        public static void GetAdvertisingIdAndTryToInit(string appId)
        {
            Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) =>
            {
                // Init runs only when the error equals the empty string; any other value, null
                // included, leaves ads uninitialised and only logs a warning.
                if (error == string.Empty)
                {
                    Init(appId, advertisingId);
                }
                else
                {
                    Debug.LogWarning("ADVERTISING ID NOT FOUND, VIDEO ADS WILL NOT BE AVAILABLE");
                }
            });
        }

        private static void Init(string appKey, string uniqueUserId)
        {
            ironSourceEvents = CreateSupersonicEventsGameObject();

            IronSource.Agent.setUserId(uniqueUserId);
            IronSource.Agent.init(appKey, IronSourceAdUnits.REWARDED_VIDEO);
            IronSource.Agent.shouldTrackNetworkState(true);
            IronSource.Agent.validateIntegration();
        }

        public static void PlayVideo(IronSourceVideoAdEvents events, string placementName = "DefaultRewardedVideo")
        {
            // Unsubscribing first stops handlers from an earlier PlayVideo call from also firing
            // for this ad.
            RemoveCallbacks();
            SetCallbacks(events);
            IronSource.Agent.showRewardedVideo(placementName);
        }

        public static bool HasAd()
        {
            return IronSource.Agent.isRewardedVideoAvailable();
        }

        private static IronSourceEvents CreateSupersonicEventsGameObject()
        {
            var eventsGameObject = new GameObject("SupersonicEvents");
            var events = eventsGameObject.AddComponent<IronSourceEvents>();
            // Keeps the receiver alive across scene loads, so agent callbacks still have a target
            // after a scene change.
            DontDestroyOnLoad(eventsGameObject);
            return events;
        }

        /// <summary>
        /// Unsubscribes the delegates the fields hold now, so after an events object is passed to
        /// PlayVideo its fields must not be reassigned, or the old handlers stay subscribed.
        /// </summary>
        private static void RemoveCallbacks()
        {
            if (currentEvents != null && ironSourceEvents != null)
            {
                IronSourceEvents.onRewardedVideoAdOpenedEvent -= currentEvents.onRewardedVideoAdOpenedEvent;
                IronSourceEvents.onRewardedVideoAdClosedEvent -= currentEvents.onRewardedVideoAdClosedEvent;
                IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= currentEvents.onRewardedVideoAvailabilityChangedEvent;
                IronSourceEvents.onRewardedVideoAdStartedEvent -= currentEvents.onRewardedVideoAdStartedEvent;
                IronSourceEvents.onRewardedVideoAdEndedEvent -= currentEvents.onRewardedVideoAdEndedEvent;
                IronSourceEvents.onRewardedVideoAdRewardedEvent -= currentEvents.onRewardedVideoAdRewardedEvent;
                IronSourceEvents.onRewardedVideoAdShowFailedEvent -= currentEvents.onRewardedVideoAdShowFailedEvent;
                currentEvents = null;
            }
        }

        private static void SetCallbacks(IronSourceVideoAdEvents events)
        {
            currentEvents = events;
            IronSourceEvents.onRewardedVideoAdOpenedEvent += currentEvents.onRewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += currentEvents.onRewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += currentEvents.onRewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += currentEvents.onRewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += currentEvents.onRewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += currentEvents.onRewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += currentEvents.onRewardedVideoAdShowFailedEvent;
        }

        /// <summary>
        /// Unity calls this only on an instance attached to a scene object; it forwards pause and
        /// resume to the agent.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            IronSource.Agent.onApplicationPause(isPaused);
        }
    }
}
