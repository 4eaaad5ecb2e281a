/*
 * Popup that announces a newly unlocked feature. On init it picks the GameFeatureView whose
 * GameFeature equals the parameter, shows only that view, fills the shared "level" labels,
 * initializes the view, hands it OnConfirm, and plays the feature's open animation. Confirming
 * stores the view's callback and plays the close animation. The animator's "CloseAnimEnd" event
 * closes the popup, and OnPopupClosed then runs the stored callback if there is one.
 */
using Garvotor.Localization;
using Garvotor.UI;
using Game.Facades;
using Game.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
    public class UnlockedGameFeaturePopupParameters : UIPopupParameters
    {
        public GameFeatureUnlockable GameFeatureUnlocked;
    }

    public class UnlockedGameFeaturePopup : UIPopup
    {
        public const string POPUP_NAME = "UnlockedGameFeaturePopup";

        public Animator PopupAnimator;
        public List<GameFeatureView> GameFeaturesViews;

        private GameFeatureView _currentGameFeature;
        private Action _onConfirmCallback;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // Parameters must be UnlockedGameFeaturePopupParameters, or the cast throws.
            SetCurrentGameFeature((UnlockedGameFeaturePopupParameters)parameters);
            InitializeGameFeatureLayer();
            AnimatePopupOpened();
        }

        private void SetCurrentGameFeature(UnlockedGameFeaturePopupParameters parameters)
        {
            // If several views share the feature, FirstOrDefault keeps the first one listed.
            _currentGameFeature = GameFeaturesViews.FirstOrDefault(feature => feature.GameFeature == parameters.GameFeatureUnlocked);
        }

        private void InitializeGameFeatureLayer()
        {
            SetCurrentGameFeatureActive();
            SetCommonTexts();

            _currentGameFeature.Initialize();
            _currentGameFeature.SetOnConfirmCallback(OnConfirm);
        }

        private void OnConfirm(Action onConfirmCallback)
        {
            _onConfirmCallback = onConfirmCallback;
            AnimateAndClose();
        }

        private void AnimateAndClose()
        {
            AnimatePopup("Close");
        }

        private void AnimatePopupOpened()
        {
            AnimatePopup("Open");

            // Without this registration, confirming would play the close animation but the popup
            // would never close.
            PopupAnimator.GetComponent<AnimationEventListener>().AddAction("CloseAnimEnd", Close);
        }

        protected override void OnPopupClosed()
        {
            if (_onConfirmCallback != null)
            {
                _onConfirmCallback.Invoke();
            }
        }

        private void AnimatePopup(string state)
        {
            // Trigger names are the feature name followed by the state, so the animator needs
            // separate "Open" and "Close" triggers for each feature.
            PopupAnimator.SetTrigger(string.Format("{0}{1}", _currentGameFeature.GameFeature, state));
        }

        private void SetCurrentGameFeatureActive()
        {
            // Only the chosen feature's view stays active; every other listed view is hidden.
            GameFeaturesViews.ForEach(gameFeature => gameFeature.gameObject.SetActive(gameFeature.GameFeature == _currentGameFeature.GameFeature));
        }

        private void SetCommonTexts()
        {
            var data = new Dictionary<string, object>() { { "level", PlayerFacade.Instance.GetUserLevel() } };
            LocalizationHelper.RefreshTemplateLabels(gameObject, data);
        }

        /// <summary>
        /// Closes straight away and skips the feature's close trigger.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            Close();
        }
    }
}
