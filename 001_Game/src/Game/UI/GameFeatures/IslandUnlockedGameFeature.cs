/*
 * Island-unlock version of the feature view. It looks up the highest island reached, then uses
 * that island's number and id to pick the text colour, the popup sprite, the localized island name
 * and the background gradient. Confirming calls back with null, so the popup has no extra callback
 * to run after closing.
 */
using Garvotor.Localization;
using Garvotor.Utils;
using Game.Facades;
using Game.Localization;
using Game.PlayerData;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.GameFeatures
{
    public class IslandUnlockedGameFeature : GameFeatureView
    {
        public TextMeshProUGUI MessageText;
        public List<Color> MessageTextColorPerIsland;

        private Island _nextIsland;

        public override void Initialize()
        {
            // Must be set before base.Initialize, because the SetSprite, SetLayerData and
            // SetBackgroundGradient overrides all read it.
            _nextIsland = MapFacade.Instance.GetIsland(MapFacade.Instance.GetMaxIslandReached());

            SetMessageTextColor();

            base.Initialize();
        }

        private void SetMessageTextColor()
        {
            // Island numbers map to index Number - 1. For example, with two colours, island 2 uses
            // index 1 and island 3 keeps the text's current colour.
            if (_nextIsland.Number <= MessageTextColorPerIsland.Count)
            {
                MessageText.color = MessageTextColorPerIsland[_nextIsland.Number - 1];
            }
        }

        public override void SetOnConfirmCallback(Action<Action> onConfirmCallback)
        {
            ConfirmButton.onClick.AddListener(() => onConfirmCallback.Invoke(null));
        }

        protected override void SetSprite()
        {
            // Produces "Textures/Popups/UnlockedGameFeaturePopup/" followed by the feature name, a
            // slash and the island id.
            var spritePath = string.Format("{0}{1}/{2}/{3}", "Textures/Popups/", UnlockedGameFeaturePopup.POPUP_NAME, GameFeature.ToString(), _nextIsland.Id);

            SetImageSprite(spritePath);
        }

        protected override void SetLayerData()
        {
            // Fills the "island-name" placeholder with the localized text for key "tid_<island
            // id>_name" before the base tints the button.
            var data = new Dictionary<string, object>() { { "island-name", MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("tid_" + _nextIsland.Id + "_name") } };
            LocalizationHelper.RefreshDynamicLabels(MessageText.gameObject, data);

            base.SetLayerData();
        }

        protected override void SetBackgroundGradient()
        {
            // Uses the same 1-based mapping as the text colour, and islands past the end of the
            // list keep the current gradient.
            if (_nextIsland.Number <= BackgroundGradientColors.Count)
            {
                BackgroundGradient.EffectGradient = BackgroundGradientColors[_nextIsland.Number - 1];
            }
        }
    }
}
