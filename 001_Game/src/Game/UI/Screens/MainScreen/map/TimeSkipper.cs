/*
 * Shows a button that speeds up producing spots in exchange for a rewarded ad. The button is
 * visible only when an ad is available, BaseFacade enables the feature, and the Configure callback
 * returns true; while hidden it rechecks every three seconds. A click logs analytics, opens
 * TimeSkipperPopup with this component, and registers a first-time skip if needed. PlayAd runs the
 * ad; once it is watched, AccelerateSpots is sent and, on success, the caller's callback runs.
 * Closing the popup animates every producing spot.
 */
using Assets.Scripts.Game.VideoAds.Controller;
using Garvotor.Game.UI.Popups;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api;
using Game.Base;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Metrics;
using Game.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Screens.MainScreen.map
{
    public class TimeSkipper : MonoBehaviour
    {
        public Button button;

        /// <summary>
        /// Read once, when the component is constructed.
        /// </summary>
        private readonly IAdController _adController = GameInstances.adController;
        /// <summary>
        /// Must be set through Configure before UpdateActive is called, because UpdateActive
        /// invokes it.
        /// </summary>
        private Func<bool> _isInBaseScreen;
        private UIPopup _popUp;

        private void Awake()
        {
            button.onClick.AddListener(Execute);
        }

        public void Configure(Func<bool> isInBaseScreen)
        {
            _isInBaseScreen = isInBaseScreen;
        }

        public void UpdateActive()
        {
            var timeSkipperActive = _adController.Available()
                                    && BaseFacade.Instance.IsTimeSkipperEnabled()
                                    && _isInBaseScreen();
            gameObject.SetActive(timeSkipperActive);
            UpdateText();

            if (!timeSkipperActive)
            {
                // Runs on the shared CoroutineRunner because the object was just deactivated, and
                // Unity cannot start coroutines on an inactive object.
                MonoBehaviourSingleton<CoroutineRunner>.Instance.StartCoroutine(CheckActiveStatusInAWhile());
            }
        }

        private System.Collections.IEnumerator CheckActiveStatusInAWhile()
        {
            yield return new WaitForSeconds(3);
            // Unity's null check is false once the component has been destroyed, which ends the
            // recheck loop.
            if (this)
            {
                UpdateActive();
            }
        }

        private void UpdateText()
        {
            var seconds = BaseFacade.Instance.GetTimeSkipperAccelerationTime();
            // Values below 60 are labelled "m"; larger values are divided by 60 and labelled "h".
            // For example, 45 shows as 45 m and 120 shows as 2 h.
            var unit = seconds < 60 ? "m" : "h";

            seconds = seconds < 60 ? seconds : seconds / 60;
            var args = new System.Collections.Generic.Dictionary<string, object>
            {
                { "time", seconds },
                { "unit", unit }
            };

            LocalizationHelper.RefreshTemplateLabels(button.gameObject, args);
        }

        void Execute()
        {
            TrackClicked();
            ShowPopUp();
            SendFirstTimeEvent();
        }

        private void ShowPopUp()
        {
            var parameters = new TimeSkipperPopupParameters(this);
            _popUp = MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("TimeSkipperPopup",
                parameters, OnClosePopup, UIPopupShowMode.IMMEDIATELY_EXCLUSIVE);
        }

        private void SendFirstTimeEvent()
        {
            // Registers only while stats report no earlier skip. The success callback then sets
            // that flag so the event is not sent again.
            if (!PlayerFacade.Instance.GetStats().HasEverTimeSkipped)
            {
                var manager = GameInstances.commandsManager;
                manager.RegisterTimeSkippedFirstTime(
                    () => PlayerFacade.Instance.GetStats().HasEverTimeSkipped = true,
                    null);
            }
        }

        private void OnClosePopup(UIPopup popup, UIPopupResult result)
        {
            // Animates all producing spots whatever result the popup closed with.
            BaseFacade.Instance.GetSpotsControllers(spot => spot.IsProducing)
                .ForEach(c => c.AnimateTimeSkipped());
        }

        private void ClosePopup()
        {
            if (_popUp != null)
            {
                _popUp.Close();
            }
        }
        
        private void ExecuteCommand(Action onAdWatched)
        {
            var manager = GameInstances.commandsManager;
            manager.AccelerateSpots(validation => OnValidated(validation, onAdWatched), null, null);
        }

        private void OnValidated(Validation validation, Action onAdWatched)
        {
            // The watch is reported as shown even when the validation failed.
            TrackAdWatched(true);
            UpdateActive();
            if (!validation.Success)
            {
                ClosePopup();
                return;
            }

            onAdWatched();
        }

        public void PlayAd(Action onAdWatched)
        {
            // Closing without finishing the ad logs a failed watch and closes the popup.
            Action onClose = CloseWithFailed;
            Action onWatch = delegate { ExecuteCommand(onAdWatched); };
            _adController.PlayAd(onClose, onWatch, "AccelerateSpots");
        }

        private void CloseWithFailed()
        {
            TrackAdWatched(false);
            ClosePopup();
        }

        private static void TrackClicked()
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance
                .SendEvent(MetricEvents.EVENT_BB_TIME_SKIPPER_REQUEST,
                    MetricsDataGenerator.DataForTimeSkipperClicked());
        }

        private static void TrackAdWatched(bool showed)
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance
                .SendEvent(MetricEvents.EVENT_BB_TIME_SKIPPER_WATCHED,
                    MetricsDataGenerator.DataForTimeSkipperAdWatched(showed));
        }

        void OnDestroy()
        {
            button.onClick.RemoveAllListeners();
        }
    }
}
