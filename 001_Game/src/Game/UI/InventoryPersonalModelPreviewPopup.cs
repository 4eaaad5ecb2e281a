/*
 * Shows a player-made model in the shared preview popup with share, edit, rename, remove,
 * duplicate and place actions. Edit and duplicate give the main screen a loader for the current
 * list entry's id and version, then close the popup. Rename reloads the name after its popup
 * returns. Remove confirms, stops the model's spot first when the model is placed, sends the
 * remove command and closes without waiting. Place sends analytics, closes sub-screens, calls the
 * OnPlace callback and closes.
 */
using System;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Logic;
using Game.Logic.FreeMode;
using Game.Metrics;
using Game.PlayerData;
using Game.Utils;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.UI.Utils;

namespace Game.UI
{
    public class InventoryPersonalModelPreviewPopup : ModelPreviewPopup
    {
        public const string POPUP_NAME = "InventoryPersonalModelPreviewPopup";

        public Button BtnShare;
        public Button BtnEdit;
        public Button BtnRemove;
        public Button BtnRename;
        public Button BtnDuplicate;
        public Button BtnPlace;

        public List<ButtonEnablable> buttonsViews;

        private int modelQty;

        private Action<string> _onPlace;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);
            // Read after base init has already shown the first model; only needed once Place is
            // pressed.
            _onPlace = ((InventoryPersonalModelPreviewPopupParameters)parameters).OnPlace;
        }

        protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            BtnShare.onClick.AddListener(OnShareModel);
            BtnEdit.onClick.AddListener(OnEditModel);
            BtnRename.onClick.AddListener(OnRenameModel);
            BtnRemove.onClick.AddListener(OnRemoveModel);
            BtnDuplicate.onClick.AddListener(OnDuplicateModel);
            BtnPlace.onClick.AddListener(OnPlaceModel);
        }


        private void OnRenameModel()
        {
            var parameters = new RenameModelPopupParameters(bpName, modelName, bpVersion);
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("RenameModelPopup", parameters,
                OnRenameCallback);
        }

        /// <summary>
        /// Runs on any popup result, so the label is refreshed even when the rename was cancelled.
        /// </summary>
        private void OnRenameCallback(UIPopup popup, UIPopupResult popupResult)
        {
            GetModelData(bpName);
            FillTexts();
        }

        protected override void FillTexts()
        {
            var parameters = new Dictionary<string, object>
            {
                {"name", modelName}
            };
            LocalizationHelper.RefreshTemplateLabels(gameObject, parameters);
        }

        protected override void GetModelData(string blueprintName)
        {
            var item = InventoryFacade.Instance.GetItemByModelId(blueprintName);
            bpName = blueprintName;
            // No null check here: the model must exist in the inventory or this throws.
            modelName = item.DisplayName;
            bpVersion = item.BlueprintVersion;
            modelQty = item.Quantity;
        }

        protected override void SetButtonsEnable()
        {
            // Every enablable view follows one rule: enabled while at least one copy is in the
            // inventory.
            var isModelAvailable = modelQty > 0;

            buttonsViews.ForEach(btn => btn.SetEnabled(isModelAvailable));
        }



        private void OnShareModel()
        {
            preview.GenerateAndSharePersonalModelThumb();
        }

        private void OnEditModel()
        {
            var mainScreen = (MainScreen) MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
            // The direct cast throws for a non-MainScreen; this check only covers having no
            // visible screen.
            if (mainScreen == null) return;

            // The id comes from the current list entry, so this needs the blueprint list from the
            // parameters.
            var id = GetCurrentBlueprintDefinitionId();
            FreeModeEditor(mainScreen, id, modelName, ModelLoader());
        }

        private void OnRemoveModel()
        {
            ShowConfirmationPopup();
        }

        private void ShowConfirmationPopup()
        {
            var item = InventoryFacade.Instance.GetItemByBlueprintId(CurrentBlueprintId);
            // A quantity of 0 is read as the model being placed on a spot; this switches the left
            // button text and makes removal stop that spot first.
            var personalModelIsPlaced = item.Quantity == 0;
            var buttonLeftText = personalModelIsPlaced ? "REMOVE_B" : "REMOVE";
            ConfirmationPopup.ShowTextButtonsChanged("REMOVE", buttonLeftText, "tid_delete_", string.Empty, (popup, popupResult) =>
            {
                if (popupResult == UIPopupResult.RIGHT)
                {
                    if (personalModelIsPlaced)
                    {
                        var spot = BaseFacade.Instance.GetSpotWithBlueprint(CurrentBlueprintId);
                        // The spot is stopped before the model is removed; if stopping fails, the
                        // model is not removed.
                        GameInstances.commandsManager.StopSpot(spot.Id, validation =>
                        {
                            if (validation.Success)
                                RemoveUserModel(spot);
                        });
                    }
                    else
                        RemoveUserModel();

                    // Closes right after dispatching the commands, before their callbacks run;
                    // those callbacks still read CurrentBlueprintId from this instance.
                    Close();
                }
            });
        }

        private void RemoveUserModel(Spot spot = null)
        {
            GameInstances.commandsManager.RemoveUserModel(CurrentBlueprintId, validation =>
            {
                if (validation.Success)
                {
                    SendRemoveEvent();
                    // Only the placed-model path passes a spot, so only it notifies the spot
                    // controller, and then only while the base-building game state exists.
                    if (spot != null)
                        OnRemovedItem(spot);
                }
            });
        }

        private void SendRemoveEvent()
        {
            var dataForPersonalModelRemoved =
                MetricsDataGenerator.DataForPersonalModelRemoved(CurrentBlueprintId);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_INV_PERSONAL_MODEL_REMOVED,
                dataForPersonalModelRemoved);
        }

        private void OnRemovedItem(Spot spot)
        {
            if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding() != null)
                BaseFacade.Instance.GetSpotController(spot.Id).OnRemovedItem();
        }

        private void OnDuplicateModel()
        {
            var mainScreen = (MainScreen) MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
            if (mainScreen == null) return;
            
            // Same as edit, except that the id and display name are passed empty; the loader still
            // points at the current model's id and version.
            FreeModeEditor(mainScreen, string.Empty, string.Empty, ModelLoader());
        }

        private void OnPlaceModel()
        {
            var dataForInventoriedItem = MetricsDataGenerator.DataForInventoriedItem(bpName);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_INV_SELECT_MODEL, dataForInventoriedItem);
            var mainScreen = (MainScreen) MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
            mainScreen.CloseSubScreens();

            _onPlace(bpName);
            Close();
        }

        /// <summary>
        /// Builds the loader from blueprintsList at currentIdx, so it requires the list from the
        /// parameters.
        /// </summary>
        private FreeModeExistingModelLoader ModelLoader()
        {
            var blueprintVersion = GetCurrentBlueprintVersion();
            var id = GetCurrentBlueprintDefinitionId();
            return new FreeModeExistingModelLoader(id, blueprintVersion);
        }

        private void FreeModeEditor(MainScreen mainScreen, string id, string blueprintDisplayName,
            FreeModeExistingModelLoader modelLoader)
        {
            mainScreen.OnEditPersonalModelClick(id, blueprintDisplayName, modelLoader);
            mainScreen.CloseSubScreens();
            Close();
        }
    }
}
