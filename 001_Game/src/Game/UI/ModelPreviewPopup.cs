/*
 * Base popup that renders a blueprint into a RenderTexture through an instantiated model-portrait
 * prefab. When it gets a list of at least two entries, wrapping arrows page through that list.
 * Subclasses supply model data, texts, buttons and images through virtual hooks that ShowModel
 * calls in a fixed order before it updates the 3D preview. Paging loads each blueprint definition
 * asynchronously by id and version, and a pending-item check drops results that arrive after a
 * newer request. RefreshBlueprintsIds lets a subclass prune empty models and then advance or
 * close.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Blueprints;
using Game.Facades;
using Game.GameData;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Immutable id and version pair; instances are compared by reference to detect stale loads.
    /// </summary>
    public class PreviewItemData
    {
        public PreviewItemData(string blueprintId, int blueprintVersion)
        {
            BlueprintVersion = blueprintVersion;
            BlueprintId = blueprintId;
        }

        public string BlueprintId { get; private set; }
        public int BlueprintVersion { get; private set; }
    }

    public class ModelPreviewPopup : UIPopup
    {
        public Button BtnBackToMain;
        public Button BtnNext;
        public Button BtnPrevious;
        public RawImage portrait;
        public RenderTexture texture;

        protected string modelName;
        protected string modelRarity;
		protected string bpName;
		protected int bpVersion;
	    protected ModelPortraitManager preview;

        /// <summary>
        /// Position in blueprintsList; stays 0 when there is no list.
        /// </summary>
        private int currentIdx;

        private PreviewItemData pendingPreviewItem;

        protected string CurrentBlueprintId;

        private InventoryFacade InventoryFacade
        {
            get { return InventoryFacade.Instance; }
        }

        private List<PreviewItemData> blueprintsList;

        protected override void OnPopupAwake()
        {
            BtnBackToMain.onClick.AddListener(onContinue);
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var bpDef = ((ModelPreviewPopupParameters) parameters).bpDef;

            blueprintsList = ((ModelPreviewPopupParameters)parameters).blueprintsList;
            // An id not found in the list also falls back to index 0, so CurrentBlueprintId
            // becomes the first entry while ShowModel below still shows bpDef.
            currentIdx = GetCurrentIndex(blueprintsList, bpDef.Id);

            CurrentBlueprintId = blueprintsList != null ? blueprintsList[currentIdx].BlueprintId : bpDef.Id;
            
            // Arrow listeners are attached only here, so a list that starts with a single entry
            // never gets working arrows.
            InitializeButtonsIfNeeded(IsBlueprintListWithAtLeastTwoModels());
            
            var modelPortraitPrefab = AssetsManager
                .LoadPrefab("Prefabs/Popups/Common/ModelPortrait");

            // The portrait is a separate instance; OnClosing removes it.
            var modelPortraitPrefabGameObject = Instantiate(modelPortraitPrefab);

            preview = modelPortraitPrefabGameObject.GetComponent<ModelPortraitManager>();
            preview.Initialize(texture);
            
            ShowModel(bpDef);
		    
        }

        private bool IsBlueprintListWithAtLeastTwoModels()
        {
            return blueprintsList != null && blueprintsList.Count > 1;
        }

        private void InitializeButtonsIfNeeded(bool useArrows)
        {
            if (useArrows)
            {
                BtnNext.onClick.AddListener(OnNext);
                BtnPrevious.onClick.AddListener(OnPrevious);
            }
            SetArrowsVisible(useArrows);
        }

        private void SetArrowsVisible(bool visible)
        {
            BtnNext.gameObject.SetActive(visible);
            BtnPrevious.gameObject.SetActive(visible);
        }

        private int GetCurrentIndex(List<PreviewItemData> blueprints, string currentId)
        {
            if (blueprints == null) return 0;

            for (var i = 0; i < blueprints.Count; i++)
                if (blueprints[i].BlueprintId == currentId)
                    return i;

            return 0;
        }

        protected virtual void FillTexts()
        {
        }

        protected virtual void SetButtonsEnable()
        {
        }

        protected virtual void GetModelData(string blueprintName)
        {
        }

        protected virtual void SetImagesData(InventoryItem item)
        {
        }

        /// <summary>
        /// Model data comes first because the text, button and image hooks read the fields it sets.
        /// </summary>
        protected virtual void ShowModel(BlueprintDefinition bpDef)
        {
            GetModelData(bpDef.Id);
            FillTexts();
            SetButtonsEnable();

            SetImagesData(InventoryFacade.GetItemByModelId(bpDef.Id));

            preview.ShowModel(bpDef);
            preview.Show();
            portrait.texture = texture;
		    
        }

        protected void RefreshCurrentModel()
        {
            // Re-fetches the current list entry; needs a non-null blueprintsList.
            StartCoroutine(ShowModel(blueprintsList[currentIdx]));
        }

        private void OnNext()
        {
            // Wraps around: with 3 entries, index 2 goes to 0, and OnPrevious takes 0 to 2.
            if (currentIdx < blueprintsList.Count - 1)
                currentIdx++;
            else
                currentIdx = 0;

            CurrentBlueprintId = blueprintsList[currentIdx].BlueprintId;
	        StartCoroutine(ShowModel(blueprintsList[currentIdx]));
        }

        private void OnPrevious()
        {
            if (currentIdx > 0)
                currentIdx--;
            else
                currentIdx = blueprintsList.Count - 1;

            CurrentBlueprintId = blueprintsList[currentIdx].BlueprintId;
	        StartCoroutine(ShowModel(blueprintsList[currentIdx]));
        }

        private IEnumerator ShowModel(PreviewItemData previewItemData)
        {
	        
            // Recorded before the wait so that a later OnNext or OnPrevious overwrites it; a
            // mismatch after the load means a newer request owns the popup, and this result is
            // dropped.
            pendingPreviewItem = previewItemData;
            var getBlueprint = BlueprintsManager.Instance.GetBlueprintDefinition(previewItemData.BlueprintId, previewItemData.BlueprintVersion);
            yield return getBlueprint;
            
            if (pendingPreviewItem != previewItemData)
                yield break;

            if (getBlueprint.Success)
                ShowModel(getBlueprint.Data);
            else
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", previewItemData.BlueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
        }

        protected string GetCurrentBlueprintDefinitionId()
        {
            return blueprintsList[currentIdx].BlueprintId;
        }

        protected int GetCurrentBlueprintVersion()
        {
            return blueprintsList[currentIdx].BlueprintVersion;
        }

        protected void RefreshBlueprintsIds()
        {
            // Removal leaves currentIdx unchanged, so OnNext advances from the old position in the
            // shorter list: with [A,B,C] at index 1 and B removed, it moves to index 0 (A).
            blueprintsList.RemoveAll(IsItemInvisible);
            
            SetArrowsVisible(IsBlueprintListWithAtLeastTwoModels());

            if (!IsBlueprintListEmpty())
            {
                OnNext();
            }
            else
            {
                Close();
            }
        }

        private bool IsBlueprintListEmpty()
        {
            return blueprintsList.Count == 0;
        }

        private static bool IsItemInvisible(PreviewItemData item)
        {
            // Removes entries only while hideEmptyModels is on; an entry counts as invisible when
            // its inventory quantity is 0.
            return FeatureService.Instance.IsFeatureEnable("hideEmptyModels") && InventoryFacade.Instance.GetItemByBlueprintId(item.BlueprintId).Quantity == 0;
        }

        /// <summary>
        /// Also bound to the back button and the Android back key, so an override gates all three.
        /// </summary>
        protected virtual void onContinue()
        {
            Close();
        }

        public override void OnAndroidBackKey()
        {
            onContinue();
        }

        protected override void OnClosing()
        {
	        preview.Remove();

            base.OnClosing();
        }
    }
}
