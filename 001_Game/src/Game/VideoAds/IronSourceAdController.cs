/*
 * The game's rewarded-video ads (IAdController) played through IronSourceVideoAdsService. An ad
 * counts as watched when IronSource grants the reward; a failed show, or closing the ad with no
 * reward (IronSource may report the reward just after the close, so it is given a moment), counts
 * as failed. Each PlayAd call ends in exactly one of its two callbacks.
 */
using System;
using System.Collections;
using Assets.Scripts.Game.VideoAds.Controller;
using Game.Utils;
using UnityEngine;

namespace Game.VideoAds
{
    /// <summary>
    /// Exceptions from the service calls are logged and read as no ad available or a failed show,
    /// instead of reaching the caller.
    /// </summary>
    public class IronSourceAdController : IAdController
    {
        /// <summary>
        /// Measured with WaitForSecondsRealtime, so the wait still ends while Time.timeScale is 0.
        /// </summary>
        private const float REWARD_GRACE_SECONDS = 1f;

        public bool Available()
        {
            try
            {
                return IronSourceVideoAdsService.HasAd();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        public void PlayAd(Action onFailed, Action onFinished, string placementName)
        {
            // Shared by fail and finish so that whichever runs first wins for this call and any
            // later event is ignored.
            var ended = false;
            // Set by the reward event and read by the delayed check after the close, so a reward
            // arriving within the grace time cancels the failure.
            var rewarded = false;

            Action fail = () =>
            {
                if (ended) return;
                ended = true;
                if (onFailed != null) onFailed();
            };

            Action finish = () =>
            {
                if (ended) return;
                ended = true;
                if (onFinished != null) onFinished();
            };

            // With no ad ready, the call fails at once and no events are hooked up.
            if (!Available())
            {
                Debug.LogWarningFormat("No rewarded video available for placement {0}", placementName);
                fail();
                return;
            }

            var events = new IronSourceVideoAdEvents
            {
                onRewardedVideoAdRewardedEvent = placement =>
                {
                    rewarded = true;
                    finish();
                },
                onRewardedVideoAdShowFailedEvent = error =>
                {
                    Debug.LogWarningFormat("Rewarded video failed to show: {0}", error);
                    fail();
                },
                onRewardedVideoAdClosedEvent = () =>
                {
                    if (!rewarded)
                    {
                        // The flag is passed as a getter so the coroutine reads its value after
                        // the wait, not the false it has at the close.
                        FailUnlessRewarded(() => rewarded, fail);
                    }
                }
            };

            try
            {
                // An empty or null placement uses the service's overload without a placement name.
                if (string.IsNullOrEmpty(placementName))
                {
                    IronSourceVideoAdsService.PlayVideo(events);
                }
                else
                {
                    IronSourceVideoAdsService.PlayVideo(events, placementName);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                fail();
            }
        }

        private static void FailUnlessRewarded(Func<bool> rewarded, Action fail)
        {
            var runner = GameInstances.coroutineRunner;
            // Without a coroutine runner there is no way to wait, so a close without a reward
            // fails at once even if the reward would follow.
            if (runner == null)
            {
                fail();
                return;
            }

            runner.StartCoroutine(WaitForReward(rewarded, fail));
        }

        private static IEnumerator WaitForReward(Func<bool> rewarded, Action fail)
        {
            yield return new WaitForSecondsRealtime(REWARD_GRACE_SECONDS);
            // If the reward came during the wait, finish has already ended the call; otherwise
            // this is the call's one failure.
            if (!rewarded())
            {
                fail();
            }
        }
    }
}
