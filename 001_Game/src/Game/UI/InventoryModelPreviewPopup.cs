/*
 * Shows an inventory model in the shared preview popup and adds Sell and Place actions, each
 * visible only while its feature flag is on. A sale runs as a chain: a confirmation showing the
 * sell reward, a SellModel command, then stats and analytics on success, and a coroutine that
 * slides the currency header, refreshes the HUD and reloads or drops the model. Placing sends
 * analytics, closes the main screen's sub-screens, passes the model id to the OnPlace callback and
 * closes the popup. The _actionsEnabled flag is shared by sell, place and continue, so none of
 * them can start while another is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.Sound;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Logic;
using Game.Logic.FreeMode;
using Game.Metrics;
using Game.PlayerData;
using Game.Trades;
using Game.Utils;
using Game.UI.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class InventoryModelPreviewPopup : ModelPreviewPopup
    {
        public const string POPUP_NAME = "InventoryModelPreviewPopup";

        public GameObject CurrenciesHeader;

        public GameObject ExceptionalImages;

        public Button BtnPlace;
        public Button BtnSell;

        public List<ButtonEnablable> buttonsViews;
        public UserUI Hud;

        /// <summary>
        /// Cleared when a sale or placement starts and set again when the sale is cancelled, fails
        /// or finishes its animation; while false, OnSell, OnPlace and onContinue return early,
        /// which also blocks the back button and the Android back key.
        /// </summary>
        private bool _actionsEnabled;

        private int modelCost;
        private int modelQty;

        private Action<string> _onPlace;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);
            _onPlace = ((InventoryModelPreviewPopupParameters)parameters).OnPlace;
        }

        protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            _actionsEnabled = true;
            var isSellEnable = FeatureService.Instance.IsFeatureEnable("sellModels");
            BtnSell.gameObject.SetActive(isSellEnable);

            var isFreeSpotEnable = FeatureService.Instance.IsFeatureEnable("freeSpots");
            BtnPlace.gameObject.SetActive(isFreeSpotEnable);
            BtnSell.onClick.AddListener(OnSell);
            BtnPlace.onClick.AddListener(OnPlace);
        }

        private void SetButtonsEnabled(bool isInteractable)
        {
            BtnPlace.interactable = isInteractable;
            BtnSell.interactable = isInteractable;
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

        protected override void SetButtonsEnable()
        {
            var isFreeSpotEnable = FeatureService.Instance.IsFeatureEnable("freeSpots");
            BtnPlace.gameObject.SetActive(isFreeSpotEnable);
            var isSellEnable = FeatureService.Instance.IsFeatureEnable("sellModels");
            BtnSell.gameObject.SetActive(isSellEnable);

            // The enablable views are enabled only while at least one copy is owned; a quantity of
            // 0 disables all of them.
            buttonsViews.ForEach(btn => btn.SetEnabled(modelQty > 0));
        }

        protected override void GetModelData(string blueprintName)
        {
            var item = InventoryFacade.Instance.GetItemByModelId(blueprintName);
            // bpName is set even when the item is missing, so the sell and place handlers target
            // the requested id while the quantity, name, rarity and cost keep the previous model's
            // values.
            bpName = blueprintName;
            if (item == null)
                return;

            modelQty = item.Quantity;
            modelName = item.DisplayName;
            modelRarity = item.Rarity.ToString();
            // Cost is the soft-currency part of the sell reward for this rarity, the same figure
            // the sell confirmation shows.
            modelCost = RewardHelper.GetScAmount(InventoryFacade.Instance.GetItemSellReward(item.Rarity));
        }

        protected override void SetImagesData(InventoryItem item)
        {
            if (item == null)
                return;

            var isEmpty = IsItemEmpty(item);
            GetComponent<RarityHexUIGradient>().SetImagesGradients(item.Rarity, !isEmpty);
            ExceptionalImages.SetActive(item.Rarity == ModelRarity.EXCEPTIONAL && !isEmpty);
        }

        private void OnSell()
        {
            if (!_actionsEnabled)
                return;

            Debug.Log("Sell");
            OnSellItem(bpName);
        }

        private void OnPlace()
        {
            if (!_actionsEnabled)
                return;

            Debug.Log("Place");
            OnPlaceItem(bpName);
            // Cleared after OnPlaceItem has already closed the popup, so further clicks are
            // ignored.
            _actionsEnabled = false;
        }


        protected override void onContinue()
        {
            if (!_actionsEnabled)
                return;

            base.onContinue();
        }


        private void OnSellItem(string modelId)
        {
            // Cleared before the confirmation opens; every branch below either sets it back or
            // leaves that to ShowCoinAnimationHeader.
            _actionsEnabled = false;
            var item = InventoryFacade.Instance.GetItemByModelId(modelId);
            var possibleReward = InventoryFacade.Instance.GetItemSellReward(item.Rarity);
            var amount = RewardHelper.GetScAmount(possibleReward);
            // The amount is the confirmation's single text argument; RIGHT confirms, and any other
            // result only restores the flag because the buttons have not been disabled yet.
            ConfirmationPopup.Show("SELL", "TID_popup_sell_text", new[]
            {
                amount.ToString()
            }, (popup, result) =>
            {
                if (result == UIPopupResult.RIGHT)
                {
                    // Buttons become non-interactable only once the command is sent, and are made
                    // interactable again here only if the command fails.
                    SetButtonsEnabled(false);
                    GameInstances.commandsManager.SellModel(modelId, validation =>
                    {
                        if (validation.Success)
                        {
                            UpdateStats(modelId);
                            var dataForSellItem = MetricsDataGenerator.DataForSellItem(modelId, "inventory");
                            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(
                                MetricEvents.EVENT_INV_SELL_MODEL, dataForSellItem);
                            StartCoroutine(ShowCoinAnimationHeader(item));
                        }
                        else
                        {
                            SetButtonsEnabled(true);
                            _actionsEnabled = true;
                        }
                    });
                }
                else
                    _actionsEnabled = true;
            });
        }

        private bool IsItemEmpty(InventoryItem item)
        {
            return item.Quantity == 0;
        }

        /// <summary>
        /// Timeline: the header tween lasts 0.5 s, the HUD refreshes 1 s after start, and the
        /// header slides back at 3 s before the model is reloaded.
        /// </summary>
        private IEnumerator ShowCoinAnimationHeader(InventoryItem item)
        {
            var tweener = Tweener.Begin<TweenRectPosition>(CurrenciesHeader, 0.5f);
            tweener.PlayForward();
            yield return new WaitForSeconds(1.0f);
            Hud.Refresh();
            yield return new WaitForSeconds(2.0f);
            tweener.PlayReverse();
            // IsItemEmpty reads the Quantity of the item object fetched before the sale; when it
            // is 0 and hideEmptyModels is on, empty entries are pruned and the popup advances or
            // closes, otherwise the same model is reloaded.
            if (IsItemEmpty(item) && FeatureService.Instance.IsFeatureEnable("hideEmptyModels"))
                RefreshBlueprintsIds();
            else
                RefreshCurrentModel();

            SetButtonsEnable();
            _actionsEnabled = true;
        }

        private void UpdateStats(string modelId)
        {
            RegisterModelSold(modelId);
        }

        private bool IsFirstModelSold(int statsSoldModelsCount)
        {
            return statsSoldModelsCount == 0;
        }

        private void OnPlaceItem(string modelId)
        {
            var dataForInventoriedItem = MetricsDataGenerator.DataForInventoriedItem(modelId);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_INV_SELECT_MODEL, dataForInventoriedItem);
            // Direct cast: the visible screen must be a MainScreen or this throws.
            var mainScreen = (MainScreen) MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
            mainScreen.CloseSubScreens();

            _onPlace(modelId);
            Close();
        }

        private void RegisterModelSold(string modelId)
        {
            // Must run before IncrementSoldModels: the first-sale check reads SoldModelsCount, so
            // a count of 0 fires the event and then becomes 1, while later sales see 1 or more and
            // return early.
            RegisterFirstModelSoldIfMust(modelId);
            PlayerFacade.Instance.GetStats().IncrementSoldModels();
        }

        private void RegisterFirstModelSoldIfMust(string modelId)
        {
            var statsSoldModelsCount = PlayerFacade.Instance.GetStats().SoldModelsCount;
            if (!IsFirstModelSold(statsSoldModelsCount))
                return;

            var maxIslandReached = MapFacade.Instance.GetMaxIslandReached();
            var softCurrency = WalletFacade.Instance.GetSoftCurrency();
            var dataForFirstModelSold =
                MetricsDataGenerator.DataForFirstModelSold(maxIslandReached, modelId, softCurrency);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_FIRST_MODEL_SOLD, dataForFirstModelSold);
        }
    }
}
