/*
 * Previews the model on a base spot in the shared preview popup, showing its quantity, sell cost,
 * rarity and name, with a Replace action. Replace either starts the base-building replace flow or,
 * when the inventory is empty, plays a blocked sound and offers a button that starts a random play
 * through the main screen.
 */
using Garvotor.Localization;
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using Game.Trades;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Game.UI
{
    public class SpotModelPreviewPopup : ModelPreviewPopup 
    {
		public const string POPUP_NAME = "SpotModelPreviewPopup";
		private const string NO_MODELS_SOUND_FX_NAME = "Stage_blocked";
		protected int modelQty;
		protected int modelCost;

        

		public Button BtnReplace;
		public GameObject rarityShines;
        
		private InventoryFacade InventoryFacade
		{
			get { return InventoryFacade.Instance; }
		}

		protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            BtnReplace.onClick.AddListener(OnReplace);
        }
	    
        private void OnReplace()
        {
            // With no inventory models there is nothing to replace with; the prompt's RIGHT result
            // calls PlayRandom on the main screen.
            if (InventoryFacade.GetInventoryCount() == 0)
			{
				var firstModelSoundFxPath = string.Format("{0}{1}", "AudioClips/Fx/", NO_MODELS_SOUND_FX_NAME);
				var firstModelAudioClip = Resources.Load<AudioClip>(firstModelSoundFxPath);
				MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(firstModelAudioClip,1.0f);
				ConfirmationPopup.ShowTextButtonsChanged("OUCH", "NO_MODELS", "TID_popup_freemode_button",
					"TID_later",
					(popup, result) =>
					{
						if (result == UIPopupResult.RIGHT)
						{
							var visibleScreen = (MainScreen) MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
							visibleScreen.PlayRandom();
						}
					});
			}
			else
			{
				// The popup closes before the base-building state is told to start the replace.
				Close();
				MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().OnReplaceItem();	
			}
        }


        protected override void FillTexts()
        {
            var parameters = new Dictionary<string, object>
            {
                {"quantity", modelQty},
                {"cost", modelCost},
                {"rarity", modelRarity},
                {"name", modelName}
            };
            LocalizationHelper.RefreshTemplateLabels(gameObject, parameters);
        }

        /// <summary>
        /// The parameter hides the inherited bpName field, so this override leaves that field
        /// unchanged; there is also no null check on the item.
        /// </summary>
        protected override void GetModelData(string bpName)
        {
            var item = InventoryFacade.GetItemByModelId(bpName);
            modelQty = item.Quantity;
            modelName = item.DisplayName;
            modelRarity = item.Rarity.ToString();
            modelCost = RewardHelper.GetScAmount(InventoryFacade.GetItemSellReward(item.Rarity));
        }

        protected override void SetImagesData(InventoryItem item)
        {
            // Unlike the inventory popup, the exceptional shines ignore quantity; the gradient
            // still receives whether the quantity is above 0.
            GetComponent<RarityHexUIGradient>().SetImagesGradients(item.Rarity,item.Quantity > 0);
            rarityShines.SetActive(item.Rarity == ModelRarity.EXCEPTIONAL);
        }
    }
}
