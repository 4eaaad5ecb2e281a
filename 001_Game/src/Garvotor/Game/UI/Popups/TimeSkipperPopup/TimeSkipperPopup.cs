/*
 * The base's time skipper offer: "watch a video to move every producing spot forward by the skip
 * time". Its watch button asks the time skipper that opened it to play the rewarded video; once the
 * video is watched and the spots accelerated, the popup closes with Ok (the time skipper closes it
 * itself when the video fails).
 */
using System.Collections.Generic;
using Game.Facades;
using Game.UI.Screens.MainScreen.map;
using Garvotor.Localization;
using Garvotor.UI;
using UnityEngine.UI;

namespace Garvotor.Game.UI.Popups
{
    public class TimeSkipperPopupParameters : UIPopupParameters
    {
        public TimeSkipperPopupParameters(TimeSkipper timeSkipper)
        {
            TimeSkipper = timeSkipper;
        }

        public TimeSkipper TimeSkipper { get; private set; }
    }

    public class TimeSkipperPopup : UIPopup
    {
        public const string POPUP_NAME = "TimeSkipperPopup";

        public Button WatchAdButton;

        private TimeSkipper _timeSkipper;
        private bool _waitingForAd;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var timeSkipperParameters = parameters as TimeSkipperPopupParameters;
            _timeSkipper = timeSkipperParameters != null ? timeSkipperParameters.TimeSkipper : null;
            _waitingForAd = false;

            if (WatchAdButton != null)
            {
                WatchAdButton.onClick.RemoveListener(OnWatchAd);
                WatchAdButton.onClick.AddListener(OnWatchAd);
                WatchAdButton.interactable = _timeSkipper != null;
            }

            RefreshTexts();
        }

        private void RefreshTexts()
        {
            var minutes = BaseFacade.Instance.GetTimeSkipperAccelerationTime();
            var args = new Dictionary<string, object>
            {
                { "time", minutes < 60 ? minutes : minutes / 60 },
                { "unit", minutes < 60 ? "m" : "h" }
            };
            LocalizationHelper.RefreshTemplateLabels(gameObject, args);
        }

        private void OnWatchAd()
        {
            if (_timeSkipper == null || _waitingForAd)
            {
                return;
            }

            _waitingForAd = true;
            if (WatchAdButton != null)
            {
                WatchAdButton.interactable = false;
            }

            _timeSkipper.PlayAd(OnAdWatched);
        }

        private void OnAdWatched()
        {
            _waitingForAd = false;
            ClosePopup(UIPopupResult.Ok);
        }

        public override void OnAndroidBackKey()
        {
            if (!_waitingForAd)
            {
                ClosePopup(UIPopupResult.Cancel);
            }
        }
    }
}
