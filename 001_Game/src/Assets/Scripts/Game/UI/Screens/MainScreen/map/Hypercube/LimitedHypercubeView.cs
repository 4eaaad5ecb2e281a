/*
 * Shows and enforces a limited number of hypercube tries, with status taken from the shared
 * hypercube service on start, each frame while loading, and after a challenge starts. A click
 * sends an analytics event, then either spends a try through the service and runs the play action,
 * or opens a popup whose left button leads to the play action whether or not an ad can be shown.
 * The tries count and an mm:ss countdown are pushed into localized template labels.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Hypercube;
using Assets.Scripts.Game.VideoAds.Controller;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Events;
using Game.Events;
using Game.Facades;
using Game.Metrics;
using Game.Utils;
using Game.Utils.Infrastructure;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube
{
    public class LimitedHypercubeView : HypercubeView
    {
        private const int ONE_MINUTE_IN_SECONDS = 60;
        
        public TextMeshProUGUI triesText;
        public TextMeshProUGUI remainingLoadingTimeText;
        
        private HypercubeStatus _hypercubeStatus;
        private IAdController _adController;
        private LabelLocalization[] _textFields;
      
        /// <summary>
        /// Read once when the component is constructed, before OnStart runs.
        /// </summary>
        private readonly HypercubeService _hypercubeService = GameInstances.hypercubeService;
        private readonly IClock _clock = new SystemClock();

        protected override void OnStart()
        {
            _adController = GameInstances.adController;
            ReloadHypercube();
        }

        /// <summary>
        /// Polls the clock only while the status says it is loading. When the remaining time
        /// reaches 0, the status is fetched again, which refreshes the tries and stops the polling
        /// if loading has ended.
        /// </summary>
        private void Update()
        {
            if (_hypercubeStatus.IsLoading)
            {
                int remainingLoadingTime = GetRemainingLoadingTime();
                if (HasFinishedLoading(remainingLoadingTime))
                {
                    ReloadHypercube();
                }
                else
                {
                    UpdateTexts(remainingLoadingTime);
                }
            }
        }

        private static bool HasFinishedLoading(int remainingLoadingTime)
        {
            return remainingLoadingTime == 0;
        }

        public override void StartChallenge()
        {
            SendPlayHypercubeEvent();
            // The event above is sent with the tries count from before this check, whether or not
            // a try is available.
            if (_hypercubeStatus.HasTries())
            {
                var newHypercubeStatus = _hypercubeService.StartChallenge();
                ReloadHypercube(newHypercubeStatus);
                
                // Requires SetPlayAction to have been called, because invoking a null delegate
                // throws.
                _playRandom();
            }
            else
            {
                ShowNoMoreHypercubesPopUp();
            }
        }

        private void SendPlayHypercubeEvent()
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance
                .SendEvent(MetricEvents.EVENT_GP_HYPERCUBE,
                    MetricsDataGenerator.DataForPlayLimitedHypercube(_hypercubeStatus.Tries));
        }

        private void ShowNoMoreHypercubesPopUp()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("NoMoreHypercubesPopup", null,
                (UIPopup popup, UIPopupResult result) =>
                {
                    if (result == UIPopupResult.LeftButton)
                    {
                        PlayFromAd();
                    }
                }, UIPopupShowMode.BLOCK_PARENT_AND_HIDE_PARENT);
        }

        private void PlayFromAd()
        {
            if (!_adController.Available())
            {
                _playRandom();
                return;
            }

            // _playRandom is passed for both callbacks, so the play starts on either outcome the
            // ad controller reports.
            _adController.PlayAd(_playRandom, _playRandom, "HypercubeTrie");
        }

        private void ReloadHypercube(HypercubeStatus hypercubeStatus = null)
        {
            // With no argument the status is re-read from the service; StartChallenge passes the
            // status the service returned instead.
            _hypercubeStatus = hypercubeStatus ?? _hypercubeService.Get();
            
            UpdateTexts(GetRemainingLoadingTime());
        }

        private int GetRemainingLoadingTime()
        {
            return _hypercubeStatus.GetRemainingLoadingTime(_clock.Now());
        }

        private void UpdateTexts(float remainingLoadingTime)
        {
            // Example: 125 seconds gives minutes 2 and seconds 5, shown as 02:05. The input is
            // always a whole number, so Ceiling leaves seconds unchanged.
            int minutes = (int)Math.Floor(remainingLoadingTime / ONE_MINUTE_IN_SECONDS);
            int seconds = (int)Math.Ceiling(remainingLoadingTime % ONE_MINUTE_IN_SECONDS);

            var arguments = new Dictionary<string, object>();
            
            // Zero or less remaining selects the full template, and any positive time selects the
            // countdown.
            arguments["status"] = remainingLoadingTime < 0.001 ? "full" : "time";
            arguments["time"] = TwoDigitsNumber(minutes) + ":" + TwoDigitsNumber(seconds);
            arguments["tries"] = _hypercubeStatus.Tries.ToString();
            
            // The first call passes the game object and caches the returned labels; later calls
            // refresh the cached array.
            if (_textFields == null)
            {
                _textFields = LocalizationHelper.RefreshTemplateLabels(gameObject, arguments);
            }
            else
            {
                LocalizationHelper.RefreshTemplateLabels(_textFields, arguments);
            }
        }

        private static string TwoDigitsNumber(int number)
        {
            return number >= 10 ? number.ToString() : "0" + number;
        }
    }
}
