/*
 * Win popup after the tutorial challenge. It shows the earned model's portrait with the
 * exceptional rarity styling, saves a thumbnail, and names the model from the inventory entry for
 * its blueprint. The place button closes the popup with OK, and the OnContinue callback then runs.
 */
using System;
using System.Collections.Generic;
using Garvotor.Sound;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.GameData;
using Game.Metrics;
using Game.PlayerData;
using Game.UI.Utils;
using Game.Utils;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ModelRarity = Game.Data.Player.Inventory.ModelRarity;
using Object = UnityEngine.Object;
using Garvotor.UI;
using Game.Inputs;

namespace Game.UI
{
	public class WinTutorialChallengePopup : UIPopup
	{
		public const string POPUP_NAME = "WinTutorialChallengePopup";

		public TextMeshProUGUI ModelNameText;
		public Button PlaceModelButton;
		public List<GameObject> exceptionalUI;
		public RawImage Portrait;
		public RenderTexture Texture;
		private ModelPortraitManager _preview;

		private SoundChannel _coinSoundChannel;
		private System.Action _onContinue;
			
		protected override void OnPopupInit(UIPopupParameters parameters)
		{
			WinPopupParameters winPopupParameters = (WinPopupParameters) parameters;

			SetPlaceModelBtnState();
			_onContinue = winPopupParameters.OnContinue;

			// Rarity is fixed to EXCEPTIONAL here, so the exceptional UI objects are always shown.
			SetHexUIByRarity(ModelRarity.EXCEPTIONAL);
			CreateModelPortraitManager(winPopupParameters.BpDef);
			
			// The displayed name comes from the player's inventory item for the blueprint, not
			// from the challenge definition.
			var inventoryItem = InventoryFacade.Instance.GetItemByBlueprintId(winPopupParameters.ChallengeDef.BlueprintId);
			ModelNameText.text = inventoryItem.DisplayName;
		}

		public void OnPlace()
		{
			CloseOk();
		}

		private void SetPlaceModelBtnState()
		{
			PlaceModelButton.onClick.AddListener(() =>
			{
				OnPlace();
			});
		}

		private void SetHexUIByRarity(global::Game.Data.Player.Inventory.ModelRarity rarity)
		{
			exceptionalUI.ForEach(go => go.SetActive(rarity == global::Game.Data.Player.Inventory.ModelRarity.EXCEPTIONAL));
			GetComponent<RarityHexUIGradient>().SetImagesGradients(rarity, true);
		}
		
		private void CreateModelPortraitManager(BlueprintDefinition bpDef)
		{
			_preview = ModelPortraitManager.Create(bpDef, Texture);
			_preview.Show();
			Portrait.texture = Texture;
			// Thumbnail generation runs right after the portrait is shown, on the same preview.
			_preview.GenerateAndSaveThumb();
		}


		private void CloseOk()
		{
			ClosePopup(UIPopupResult.OK);
		}
		
		protected override void OnPopupClosed()
		{
			base.OnPopupClosed();
			// The stored OnContinue runs only after the base close handling has completed.
			_onContinue();
		}

		protected override void OnClosing()
		{
			_preview.Remove();
			base.OnClosing();
		}
	}
}
