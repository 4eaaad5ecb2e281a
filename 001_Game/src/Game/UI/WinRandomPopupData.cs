/*
 * Fills the labels for the won model's rarity, sell value, display name and soft-currency win.
 * Initialize looks up the inventory item by the challenge's blueprint id and, when one exists,
 * fills each label from it. The stored item also answers GetBlueprintId for the popup.
 */
using Garvotor.Localization;
using Garvotor.Utils;
using Functional.Maybe;
using Game.Data.Player.Economy;
using Game.Facades;
using Game.GameData;
using Game.Localization;
using Game.PlayerData;
using Game.Trades;
using Game.Utils.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class WinRandomPopupData : MonoBehaviour
    {
        public TextMeshProUGUI ModelRarityText;
        public TextMeshProUGUI ModelCostText;
        public TextMeshProUGUI ModelNameText;
        public TextMeshProUGUI UserWinSCAmount;

        private InventoryItem _item;

        private InventoryFacade InventoryFacade
        {
            get
            {
                return InventoryFacade.Instance;
            }
        }

        public void Initialize(ChallengeDefinition challengeDefinition, List<Api.Effects.IEffect> effects)
        {
            _item = InventoryFacade.GetItemByBlueprintId(challengeDefinition.BlueprintId);
            // With no item, the error is logged and every label keeps its current text.
            if (_item != null)
            {
                SetModelRarity();
                SetModelCost();
                SetModelName();
                SetWinSoftCurrencyAmount(effects);
            }
            else
            {
                Debug.LogError("WinRandomPopupData.Initialize - _item is null for BlueprintId " + challengeDefinition.BlueprintId);
            }
        }

        private void SetModelRarity()
        {
            string modelRarity = string.Empty;
            // Rarity values outside these three cases leave the label empty.
            switch (_item.Rarity)
            {
                case Data.Player.Inventory.ModelRarity.COMMON:
                    modelRarity = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_common");
                    break;
                case Data.Player.Inventory.ModelRarity.RARE:
                    modelRarity = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_rare");
                    break;
                case Data.Player.Inventory.ModelRarity.EXCEPTIONAL:
                    modelRarity = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_exceptional");
                    break;
            }

            ModelRarityText.text = modelRarity;
        }

        private void SetModelCost()
        {
            // Shows the same sell amount that the popup's sale confirmation offers, derived from
            // the sell reward for the item's rarity.
            ModelCostText.text = RewardHelper.GetScAmount(InventoryFacade.GetItemSellReward(_item.Rarity)).ToString();
        }

        private void SetModelName()
        {
            ModelNameText.text = _item.DisplayName;
        }

        private void SetWinSoftCurrencyAmount(List<Api.Effects.IEffect> effects)
        {
            // Takes only the first AddSoftCurrency quantity, as a Maybe. The label shows that
            // Maybe's own ToString, including when no such effect exists.
            UserWinSCAmount.text = effects.OfType<Api.Effects.AddSoftCurrency>().Select(addSC => addSC.Quantity).FirstMaybe().ToString();
        }

        /// <summary>
        /// Valid only after Initialize has found an item, because _item stays null otherwise.
        /// </summary>
        public string GetBlueprintId()
        {
            return _item.BlueprintId;
        }
    }
}
